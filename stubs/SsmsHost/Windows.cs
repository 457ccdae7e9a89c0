// SSMS stand-in: the host's windows (Object Explorer, Output, query and tool windows) as DTE windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;

namespace SsmsHost
{
    /// <summary>
    /// A window shows in the document tabs when not Linkable, else floating when IsFloating, else
    /// in the tool tabs at the bottom, in front when it is shown. Object Explorer stays in its panel.
    /// </summary>
    public class Wnd : Window
    {
        private readonly HostForm _host;
        private readonly TabPage _page = new TabPage();
        private Form _floating;
        private bool _visible, _floatingState, _linkable = true;
        private int _width = 400, _height = 300;
        private readonly bool _fixed;

        public Wnd(HostForm host, string caption, string kind, Control content, object obj, bool fixedInPlace = false)
        {
            _host = host;
            _fixed = fixedInPlace;
            _page.Text = caption;
            _page.Tag = this;
            ObjectKind = kind;
            Content = content;
            Object = obj;
            content.Dock = DockStyle.Fill;
            content.Enter += (s, e) => host.ActiveWindow = this;
        }

        public Control Content { get; }

        public string ObjectKind { get; }

        public object Object { get; }

        public string Caption
        {
            get => _page.Text;
            set => _page.Text = value;
        }

        public bool Visible
        {
            get => _visible;
            set => Place(() => _visible = value);
        }

        public bool IsFloating
        {
            get => _floatingState;
            set => Place(() => _floatingState = value);
        }

        public bool Linkable
        {
            get => _linkable;
            set => Place(() => _linkable = value);
        }

        public int Width
        {
            get => _width;
            set => Place(() => _width = value);
        }

        /// <summary>
        /// A docked tool window's height is the tool tabs' height.
        /// </summary>
        public int Height
        {
            get => _height;
            set
            {
                Place(() => _height = value);
                if (_page.Parent == _host.Tools)
                {
                    _host.ToolsHeight = value;
                }
            }
        }

        /// <summary>
        /// Setting this only stores the value, unlike Visual Studio, where it collapses the tool
        /// window to a tab at the frame's edge.
        /// </summary>
        public bool AutoHides { get; set; }

        public object Picture { get; private set; }

        /// <summary>
        /// The picture is only stored here and drawn nowhere, unlike Visual Studio, which shows it
        /// on the window's tab.
        /// </summary>
        public void SetTabPicture(object Picture)
        {
            this.Picture = Picture;
        }

        public void Activate()
        {
            Visible = true;
            _host.ActiveWindow = this;
            if (_page.Parent is TabControl tabs)
            {
                tabs.SelectedTab = _page;
            }
            _floating?.Activate();
            Content.Focus();
        }

        private void Place(Action change)
        {
            change();
            if (_fixed)
            {
                return;
            }
            var floating = _visible && _linkable && _floatingState;
            var tabs = !_visible || floating ? null : _linkable ? _host.Tools : _host.Documents;
            if (_page.Parent != tabs)
            {
                (_page.Parent as TabControl)?.TabPages.Remove(_page);
                tabs?.TabPages.Add(_page);
                _page.Controls.Add(Content);
                if (tabs != null)
                {
                    tabs.SelectedTab = _page;
                }
            }
            if (!floating)
            {
                _floating?.Hide();
                return;
            }
            if (_floating == null)
            {
                _floating = new Form { Text = Caption, Owner = _host, ShowInTaskbar = false, FormBorderStyle = FormBorderStyle.SizableToolWindow };
                _floating.FormClosing += (s, e) => { e.Cancel = true; Visible = false; };
            }
            _floating.ClientSize = new System.Drawing.Size(_width, _height);
            _floating.Controls.Add(Content);
            _floating.Show();
        }
    }

    public class WindowList : List<Wnd>, Windows2
    {
        private readonly HostForm _host;

        public WindowList(HostForm host)
        {
            _host = host;
        }

        /// <summary>
        /// Takes a 1-based number, a caption or an ObjectKind.
        /// </summary>
        public Window Item(object index)
        {
            var window = index is int i ? this[i - 1] : this.FirstOrDefault(w => w.Caption == (string)index || w.ObjectKind == (string)index);
            return window ?? throw new ArgumentException("No window " + index);
        }

        /// <summary>
        /// Creates the control Class from the assembly file and puts it in a hidden tool window
        /// whose ObjectKind is GuidPosition.
        /// </summary>
        public Window CreateToolWindow2(AddIn Addin, string Assembly, string Class, string Caption, string GuidPosition, ref object ControlObject)
        {
            var control = (Control)System.Reflection.Assembly.LoadFrom(Assembly).CreateInstance(Class) ?? throw new TypeLoadException(Class);
            ControlObject = control;
            var window = new Wnd(_host, Caption, GuidPosition, control, control);
            Add(window);
            return window;
        }

        /// <summary>
        /// Docked tool windows share the tool tabs, so linking docks the second beside the first.
        /// </summary>
        public Window CreateLinkedWindowFrame(Window Window1, Window Window2, vsLinkedWindowType Link)
        {
            // This only docks Window2 and gives back Window1, unlike Visual Studio, which returns
            // a new frame window holding both.
            Window2.IsFloating = false;
            return Window1;
        }
    }

    /// <summary>
    /// The Output window: the text of its active pane.
    /// </summary>
    public class Output : OutputWindow, OutputWindowPanes
    {
        private readonly List<Pane> _panes = new List<Pane>();

        public TextBox Box { get; } = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public Window Parent { get; set; }

        public OutputWindowPanes OutputWindowPanes => this;

        public OutputWindowPane Add(string Name)
        {
            var pane = new Pane(this, Name);
            _panes.Add(pane);
            pane.Activate();
            return pane;
        }

        public OutputWindowPane Item(object index)
        {
            var pane = index is int i ? _panes[i - 1] : _panes.FirstOrDefault(p => p.Name == (string)index);
            return pane ?? throw new ArgumentException("No pane " + index);
        }

        public IEnumerator GetEnumerator()
        {
            return _panes.GetEnumerator();
        }

        public class Pane : OutputWindowPane
        {
            private readonly Output _output;
            private string _text = "";

            public Pane(Output output, string name)
            {
                _output = output;
                Name = name;
            }

            public string Name { get; }

            public string Text => _text;

            /// <summary>
            /// Appending also makes this the pane shown in the Output window, which Visual Studio's
            /// OutputString does not do.
            /// </summary>
            public void OutputString(string Text)
            {
                _text += Text;
                Activate();
            }

            public void Activate()
            {
                _output.Box.Text = _text;
            }
        }
    }
}
