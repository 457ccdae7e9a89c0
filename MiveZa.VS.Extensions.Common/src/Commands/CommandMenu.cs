using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace MiveZa.VS.Extensions.Common.Commands
{
    /// <summary>
    /// One entry of the add-in's menus, as the configuration file gives it: the command it runs
    /// (ClassName, an ICommand type) and its sub-menus.
    /// </summary>
    [XmlRoot("menu")]
    public class CommandMenu
    {
        private ICommand _command;

        public CommandMenu()
        {
            SubMenus = new List<CommandMenu>();
            CommandActionType = CommandActionType.program;
            Position = 1;
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("text")]
        public string Text { get; set; }

        [XmlAttribute("tooltip")]
        public string Tooltip { get; set; }

        /// <summary>
        /// "TypeName" from the add-in's assembly, or "TypeName,AssemblyName".
        /// </summary>
        [XmlAttribute("class")]
        public string ClassName { get; set; }

        [XmlAttribute("action")]
        public CommandActionType CommandActionType { get; set; }

        /// <summary>
        /// The command bar a button is put on; empty puts a popup on the main menu bar.
        /// </summary>
        [XmlAttribute("attachTo")]
        public string AttachTo { get; set; }

        /// <summary>
        /// Where the entry goes, counted from the end of its bar: 1 puts it last.
        /// </summary>
        [XmlAttribute("position")]
        public int Position { get; set; }

        [XmlAttribute("faceId")]
        public int FaceId { get; set; }

        [XmlAttribute("beginGroup")]
        public bool BeginGroup { get; set; }

        /// <summary>
        /// Type of the object that generates the sub-menus when they are loaded.
        /// </summary>
        [XmlAttribute("subGenerator")]
        public string SubGeneratorType { get; set; }

        /// <summary>
        /// Handed to the command when it runs.
        /// </summary>
        [XmlIgnore]
        public object Tag { get; set; }

        [XmlAttribute("tag")]
        public string TagText
        {
            get { return Tag as string; }
            set { Tag = value; }
        }

        [XmlIgnore]
        public Image Image { get; set; }

        [XmlIgnore]
        public ICommand Command
        {
            get { return _command ?? (_command = LoadInstance(ClassName) as ICommand); }
            set { _command = value; }
        }

        /// <summary>
        /// Menu elements placed directly inside a menu, with no wrapper element, become its
        /// sub-menus.
        /// </summary>
        [XmlElement("menu")]
        public List<CommandMenu> SubMenus { get; set; }

        public virtual IEnumerable<CommandMenu> GenerateSubMenus()
        {
            return null;
        }

        /// <summary>
        /// Replaces the sub-menus with generated ones when the generator gives any.
        /// </summary>
        public virtual void LoadSubMenus()
        {
            var menus = GenerateSubMenus();
            if (menus != null)
                SubMenus = menus.ToList();
        }

        /// <summary>
        /// Null for an empty name; a type that cannot be loaded throws.
        /// </summary>
        public object LoadInstance(string typeName)
        {
            return string.IsNullOrEmpty(typeName) ? null : Activator.CreateInstance(FindType(typeName));
        }

        /// <summary>
        /// "TypeName,AssemblyName" loads the type from that assembly. Without a comma the type is
        /// looked up in the assemblies already loaded.
        /// </summary>
        public static Type FindType(string typeName)
        {
            return typeName.Contains(",")
                ? Type.GetType(typeName, true)
                : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
        }
    }
}
