// SSMS stand-in: the host's menu bar as the command bars that add-ins put their menus into.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;

namespace SsmsHost
{
    /// <summary>
    /// "MenuBar" is the menu bar; any other name is the menu of that caption on it, e.g. "Tools".
    /// </summary>
    public class Bars : CommandBars
    {
        private readonly MenuStrip _menuBar;

        public Bars(MenuStrip menuBar)
        {
            _menuBar = menuBar;
        }

        public CommandBar this[object Index]
        {
            get
            {
                if ((string)Index == "MenuBar")
                {
                    return new Bar(_menuBar.Items);
                }
                var menu = _menuBar.Items.OfType<ToolStripMenuItem>().FirstOrDefault(i => i.Text.Replace("&", "") == (string)Index);
                return menu == null ? throw new ArgumentException("No command bar " + Index) : new Bar(menu.DropDownItems);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _menuBar.Items.OfType<ToolStripMenuItem>().Select(i => new Bar(i.DropDownItems)).GetEnumerator();
        }
    }

    /// <summary>
    /// A bar or a popup's menu; Position and Before count its controls from 1.
    /// </summary>
    public class Bar : AccessibleObject, CommandBar, CommandBarControls
    {
        private readonly ToolStripItemCollection _items;

        public Bar(ToolStripItemCollection items)
        {
            _items = items;
        }

        public CommandBarControls Controls => this;

        public int Count => _items.Count;

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            return Insert(Before is int before ? before : Count + 1, "");
        }

        public BarControl Insert(int position, string caption)
        {
            var item = new ToolStripMenuItem(caption);
            _items.Insert(Math.Max(0, Math.Min(position - 1, Count)), item);
            return BarControl.Of(item);
        }

        public IEnumerator GetEnumerator()
        {
            return _items.OfType<ToolStripMenuItem>().Select(BarControl.Of).ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// A menu item; any of them can take sub-items, so it is a popup as well as a button.
    /// </summary>
    public class BarControl : AccessibleObject, CommandBarButton, CommandBarPopup
    {
        private BarControl(ToolStripMenuItem item)
        {
            Item = item;
        }

        public ToolStripMenuItem Item { get; }

        public static BarControl Of(ToolStripMenuItem item)
        {
            return item.Tag as BarControl ?? (BarControl)(item.Tag = new BarControl(item));
        }

        public string Caption
        {
            get => Item.Text;
            set => Item.Text = value;
        }

        public bool Visible
        {
            get => Item.Available;
            set => Item.Available = value;
        }

        public bool BeginGroup { get; set; }

        public MsoButtonStyle Style { get; set; }

        public object Picture
        {
            get => Item.Image;
            set => Item.Image = value as System.Drawing.Image;
        }

        public CommandBar CommandBar => new Bar(Item.DropDownItems);

        public CommandBarControls Controls => new Bar(Item.DropDownItems);

        public void Delete(object Temporary)
        {
            Item.Owner?.Items.Remove(Item);
        }
    }
}
