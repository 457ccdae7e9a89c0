/*
 * A context menu entry read from XML, extending CommandMenu with the database object group whose
 * right-click menu it joins.
 */
using Microsoft.VisualStudio.CommandBars;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using System.Xml.Serialization;
using MiveZa.VS.Extensions.Common.Commands;

namespace SqlSharp.Framework.AddinControls
{
    public class ObjectContextMenu : CommandMenu
    {
        /// <summary>
        /// XmlSerializer writes enums by member name, e.g. group="Table".
        /// </summary>
        [XmlAttribute("group")]
        public ObjectContextMenuGroup Group { get; set; }
    }
}
