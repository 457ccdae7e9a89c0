using System.Collections.Generic;
using System.Xml.Serialization;

namespace SqlSharp.Framework.AddinControls
{
    [XmlRoot("menu")]
    public class CommandMenu : CommandControl
    {
        public CommandMenu()
        {
            SubMenus = new List<CommandMenu>();
        }
        /// <summary>
        /// Menu elements placed directly inside a menu, with no wrapper element, become its
        /// sub-menus.
        /// </summary>
        [XmlElement("menu")]
        public List<CommandMenu> SubMenus { get; set; }
    }
}
