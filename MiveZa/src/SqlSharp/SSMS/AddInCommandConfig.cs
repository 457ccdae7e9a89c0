/*
 * Extends the shared command configuration with a list of Object Explorer context menus, read from
 * XML with a root element named root.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharp.SSMS
{
    [XmlRoot("root")]
    public class AddInCommandConfig: CommandConfig
    {
        public AddInCommandConfig()
        {
            // Starts non-null so XML without objectContextMenus still gives an empty list, which
            // Load can iterate safely.
            ObjectContextMenus = new List<ObjectContextMenu>();
        }

        [XmlArray("objectContextMenus")]
        [XmlArrayItem("menu")]
        public List<ObjectContextMenu> ObjectContextMenus { get; set; }
    }
}
