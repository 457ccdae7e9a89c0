using System.Collections.Generic;
using System.Xml.Serialization;
using SqlSharp.Framework.AddinControls;

namespace SqlSharp.Framework
{
    /// <summary>
    /// Root of the command configuration XML. The constructor creates empty lists so that a missing
    /// section still gives an empty list.
    /// </summary>
    [XmlRoot("root")]
    public class CommandConfig
    {
        public CommandConfig()
        {
            Menus = new List<CommandMenu>();
            Buttons = new List<CommandButton>();
            ContextMenus = new List<CommandMenu>();
            ObjectContextMenus = new List<ObjectContextMenu>();
        }
        [XmlArray("menus"), XmlArrayItem("menu")]
        public List<CommandMenu> Menus { get; set; }
        [XmlArray("buttons"), XmlArrayItem("button")]
        public List<CommandButton> Buttons { get; set; }
        [XmlArray("contextMenus"),XmlArrayItem("menu")]
        public List<CommandMenu> ContextMenus { get; set; }
        [XmlArray("objectContextMenus"), XmlArrayItem("menu")]
        public List<ObjectContextMenu> ObjectContextMenus { get; set; }

        /// <summary>
        /// Base name of the resource set in the entry assembly, used to load button pictures.
        /// </summary>
        [XmlElement("resource")]
        public string ResourceManager { get; set; }
    }
}
