/*
 * The root of the command configuration, read from XML: three lists of entries (menus, buttons and
 * contextMenus), each under its own element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace MiveZa.VS.Extensions.Common.Commands
{
    [XmlRoot("root")]
    public class CommandConfig
    {
        /// <summary>
        /// The lists start empty, so a document that leaves out a section still gives an empty
        /// list, and CommandManager can walk all three.
        /// </summary>
        public CommandConfig()
        {
            Menus = new List<CommandMenu>();
            Buttons = new List<CommandButton>();
            ContextMenus = new List<CommandMenu>();
        }
        [XmlArray("menus"), XmlArrayItem("menu")]
        public List<CommandMenu> Menus { get; set; }
        [XmlArray("buttons"), XmlArrayItem("button")]
        public List<CommandButton> Buttons { get; set; }
        [XmlArray("contextMenus"),XmlArrayItem("menu")]
        public List<CommandMenu> ContextMenus { get; set; }
    }
}
