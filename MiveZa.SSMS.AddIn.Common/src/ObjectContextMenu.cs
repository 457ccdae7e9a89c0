/*
 * An XML-serializable context menu entry whose submenus come either from its inline children or
 * from a generator type that it loads by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SSMS.AddIn.Common
{
	[XmlRoot("menu")]
	public class ObjectContextMenu:CommandMenu
	{
		[XmlAttribute("group")]
		public ObjectContextMenuGroup Group { get; set; }

		[XmlArray("subs")]
		[XmlArrayItem("menu")]
		public List<ObjectContextMenu> Children { get; set; }

		public override IEnumerable<CommandMenu> GenerateSubMenus()
		{
			// A null, empty or all-whitespace generator type means there are no generated
			// submenus, and the caller gets null rather than an empty list.
			if (string.IsNullOrEmpty(SubGeneratorType) || SubGeneratorType.Trim().Length==0)
			{
				return null;
			}

			var generator = LoadInstance(SubGeneratorType) as IObjectContextMenuGenerator;

			// Also returns null when the loaded instance does not implement the generator
			// interface.
			return generator != null ? generator.Generate().ToList().ConvertAll(m=>(CommandMenu)m) : null;
		}

		public override void LoadSubMenus()
		{
			// Inline children take precedence, and the base class loads submenus only when none
			// are given.
			if (Children != null && Children.Count>0)
			{
				SubMenus = Children.ConvertAll(m => (CommandMenu) m).ToList();
				return;
			}
			base.LoadSubMenus();
		}
	}
}
