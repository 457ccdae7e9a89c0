// Stand-in for JacksonSoft's CustomTabControl: a TabControl whose VS2010 style draws each tab with
// a close mark, in the DisplayStyleProvider's colours; clicking the mark raises TabClosing and,
// unless a handler cancels it, removes the tab.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JacksonSoft.TabControl
{
    /// <summary>
    /// Setting DisplayStyle to VS2010 makes the control owner-drawn, and OnDrawItem then paints
    /// each tab's background, border, text and a cross in a 12-pixel square at its right edge. A
    /// left click inside that square calls CloseTab, which removes and disposes the page unless a
    /// TabClosing handler cancels it. With None, tabs are drawn normally and clicks close nothing.
    /// </summary>
    public enum TabStyle
    {
        None,
        VS2010
    }

    public class TabStyleProvider
    {
        public Color BorderColor { get; set; } = SystemColors.ControlDark;
        public Color TextColor { get; set; } = SystemColors.ControlText;
    }

    public class CustomTabControl : System.Windows.Forms.TabControl
    {
        private const int CloseMarkSize = 12;
        private TabStyle _displayStyle;

        public CustomTabControl()
        {
            Padding = new Point(CloseMarkSize + 6, 3);
        }

        public event EventHandler<TabControlCancelEventArgs> TabClosing;

        public TabStyleProvider DisplayStyleProvider { get; } = new TabStyleProvider();

        public TabStyle DisplayStyle
        {
            get => _displayStyle;
            set
            {
                _displayStyle = value;
                DrawMode = value == TabStyle.None ? TabDrawMode.Normal : TabDrawMode.OwnerDrawFixed;
            }
        }

        /// <summary>Raises TabClosing for the tab at index and removes the tab unless it is cancelled.</summary>
        private void CloseTab(int index)
        {
            var tabPage = TabPages[index];
            var e = new TabControlCancelEventArgs(tabPage, index, false, TabControlAction.Deselecting);
            TabClosing?.Invoke(this, e);
            if (e.Cancel) return;
            TabPages.Remove(tabPage);
            tabPage.Dispose();
        }

        private Rectangle GetCloseMarkRect(int index)
        {
            var tab = GetTabRect(index);
            return new Rectangle(tab.Right - CloseMarkSize - 4, tab.Top + (tab.Height - CloseMarkSize) / 2,
                CloseMarkSize, CloseMarkSize);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var tab = GetTabRect(e.Index);
            using (var border = new Pen(DisplayStyleProvider.BorderColor))
            using (var text = new SolidBrush(DisplayStyleProvider.TextColor))
            {
                e.Graphics.FillRectangle(e.Index == SelectedIndex ? SystemBrushes.Window : SystemBrushes.Control, tab);
                e.Graphics.DrawRectangle(border, tab.X, tab.Y, tab.Width - 1, tab.Height - 1);
                TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font,
                    new Rectangle(tab.X + 4, tab.Y, tab.Width - CloseMarkSize - 8, tab.Height),
                    DisplayStyleProvider.TextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                var mark = GetCloseMarkRect(e.Index);
                mark.Inflate(-3, -3);
                using (var pen = new Pen(text, 1.5F))
                {
                    e.Graphics.DrawLine(pen, mark.Left, mark.Top, mark.Right, mark.Bottom);
                    e.Graphics.DrawLine(pen, mark.Right, mark.Top, mark.Left, mark.Bottom);
                }
            }
            base.OnDrawItem(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (DisplayStyle == TabStyle.None || e.Button != MouseButtons.Left) return;
            for (var i = 0; i < TabCount; i++)
            {
                if (GetCloseMarkRect(i).Contains(e.Location))
                {
                    CloseTab(i);
                    return;
                }
            }
        }
    }
}
