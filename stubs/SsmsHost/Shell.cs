// SSMS stand-in: the host's automation model (DTE) that the add-in receives in OnConnection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;

namespace SsmsHost
{
    public class Shell : DTE2, DTE
    {
        private readonly HostForm _host;

        public Shell(HostForm host)
        {
            _host = host;
            Windows = new WindowList(host);
            CommandBars = new Bars(host.MenuBar);
            Commands = new CommandList(this);
        }

        public Windows Windows { get; }

        public Events Events { get; } = new HostEvents();

        public AddIns AddIns { get; } = new AddInList();

        public Document ActiveDocument => _host.ActiveEditor == null ? null : new QueryDocument(_host.ActiveEditor);

        /// <summary>
        /// The host program's path; Extensions\Application lies beside it.
        /// </summary>
        public string FullName => typeof(Shell).Assembly.Location;

        public object ActiveSolutionProjects => _host.Project == null ? new object[0] : new object[] { new SolutionProject(_host.Project) };

        public DTE Application => this;

        public object CommandBars { get; }

        public Commands Commands { get; }
    }

    public class SolutionProject : Project
    {
        public SolutionProject(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }
    }

    public class HostAddIn : AddIn
    {
        public HostAddIn(string progId, object instance)
        {
            ProgID = progId;
            Object = instance;
        }

        public string ProgID { get; }

        /// <summary>
        /// The add-in's Connect object, which runs its named commands.
        /// </summary>
        public object Object { get; }
    }

    public class AddInList : List<AddIn>, AddIns
    {
        public AddIn Item(object index)
        {
            return index is int i ? this[i - 1] : this.First(a => a.ProgID == (string)index);
        }
    }

    /// <summary>
    /// Named commands "ProgID.Name"; running one asks the add-in's QueryStatus, then calls its
    /// Exec, then raises AfterExecute.
    /// </summary>
    public class CommandList : List<NamedCommand>, Commands
    {
        public const string AddInCommandGuid = "{1CE34C23-1D48-4FEA-9433-CF210FFC9EF2}";

        public CommandList(Shell shell)
        {
            Shell = shell;
        }

        public Shell Shell { get; }

        public Command Item(object index, int ID = -1)
        {
            // The ID argument is ignored, so a GUID index, which together with an ID names a
            // command in Visual Studio, matches nothing here and throws.
            var command = index is int i ? this[i - 1] : this.FirstOrDefault(c => c.Name == (string)index);
            return command ?? throw new ArgumentException("No command " + index);
        }

        public Command AddNamedCommand(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue = 16)
        {
            // Tooltip, MSOButton, Bitmap, the context GUIDs and the disabled flags are ignored;
            // only the name and the button text are kept.
            var command = new NamedCommand(this, (HostAddIn)AddInInstance, AddInInstance.ProgID + "." + Name, ButtonText, Count + 1);
            Add(command);
            return command;
        }
    }

    public class NamedCommand : Command
    {
        private readonly CommandList _list;
        private readonly HostAddIn _addIn;
        private readonly string _text;
        private readonly int _id;
        private readonly List<BarControl> _controls = new List<BarControl>();

        public NamedCommand(CommandList list, HostAddIn addIn, string name, string text, int id)
        {
            _list = list;
            _addIn = addIn;
            Name = name;
            _text = text;
            _id = id;
        }

        public string Name { get; }

        public object AddControl(object Owner, int Position = 1)
        {
            var control = ((Bar)Owner).Insert(Position, _text);
            control.Item.Click += (s, e) => Run();
            _controls.Add(control);
            return control;
        }

        public void Delete()
        {
            _controls.ForEach(c => c.Delete(null));
            _list.Remove(this);
        }

        public void Run()
        {
            var target = (IDTCommandTarget)_addIn.Object;
            var status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null, input = null, output = null;
            var handled = false;
            target.QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
            {
                // Only AfterExecute follows; no BeforeExecute is raised ahead of Exec, as Visual
                // Studio raises it.
                target.Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref input, ref output, ref handled);
                ((HostEvents)_list.Shell.Events).Raise(CommandList.AddInCommandGuid, _id);
            }
        }
    }

    public class HostEvents : Events
    {
        private readonly List<HostCommandEvents> _commandEvents = new List<HostCommandEvents>();

        public CommandEvents get_CommandEvents(string Guid = "{00000000-0000-0000-0000-000000000000}", int ID = 0)
        {
            var events = new HostCommandEvents { Guid = new Guid(Guid), ID = ID };
            _commandEvents.Add(events);
            return events;
        }

        /// <summary>
        /// Raises AfterExecute of the command for those who asked for its events or for all.
        /// </summary>
        public void Raise(string guid, int id)
        {
            foreach (var events in _commandEvents.Where(e => (e.Guid == Guid.Empty || e.Guid == new Guid(guid)) && (e.ID == 0 || e.ID == id)).ToList())
            {
                events.OnAfterExecute(guid, id);
            }
        }

        private class HostCommandEvents : CommandEvents
        {
            public Guid Guid;
            public int ID;

            public event _dispCommandEvents_AfterExecuteEventHandler AfterExecute;

            public void OnAfterExecute(string guid, int id)
            {
                AfterExecute?.Invoke(guid, id, null, null);
            }
        }
    }

    /// <summary>
    /// A query window as a document; its text model works on the editor's text.
    /// </summary>
    public class QueryDocument : Document
    {
        private readonly TextBox _box;

        public QueryDocument(SqlScriptEditorControl editor)
        {
            _box = editor.Editor;
        }

        public object Selection => new Selected(_box);

        public object Object(string ModelKind)
        {
            // ModelKind is ignored and any kind gives the text model, whereas Visual Studio
            // returns the model of the kind asked for.
            return new Text(_box);
        }

        private class Text : TextDocument
        {
            private readonly TextBox _box;

            public Text(TextBox box)
            {
                _box = box;
            }

            public TextPoint StartPoint => new Point(_box, 0);

            public TextPoint EndPoint => new Point(_box, _box.Text.Length);

            public bool ReplaceText(string FindText, string ReplaceText, int vsFindOptionsValue = 0)
            {
                // The find options are ignored and every occurrence is replaced by a
                // case-sensitive ordinal match, whereas Visual Studio applies the options and
                // matches case only with vsFindOptionsMatchCase.
                var found = _box.Text.Contains(FindText);
                _box.Text = _box.Text.Replace(FindText, ReplaceText);
                return found;
            }
        }

        private class Point : EditPoint
        {
            private readonly TextBox _box;
            private int _offset;

            public Point(TextBox box, int offset)
            {
                _box = box;
                _offset = offset;
            }

            public EditPoint CreateEditPoint()
            {
                return new Point(_box, _offset);
            }

            public void Insert(string Text)
            {
                _box.Text = _box.Text.Insert(_offset, Text);
                _offset += Text.Length;
            }

            public string GetText(object PointOrCount)
            {
                var end = End(PointOrCount);
                return _box.Text.Substring(Math.Min(_offset, end), Math.Abs(end - _offset));
            }

            public void Delete(object PointOrCount)
            {
                var end = End(PointOrCount);
                _box.Text = _box.Text.Remove(Math.Min(_offset, end), Math.Abs(end - _offset));
                _offset = Math.Min(_offset, end);
            }

            private int End(object pointOrCount)
            {
                return pointOrCount is Point point ? point._offset : _offset + Convert.ToInt32(pointOrCount);
            }
        }

        private class Selected : TextSelection
        {
            private readonly TextBox _box;

            public Selected(TextBox box)
            {
                _box = box;
            }

            public string Text
            {
                get => _box.SelectedText;
                set => _box.SelectedText = value;
            }

            public void Insert(string Text, int vsInsertFlagsCollapseToEndValue = 1)
            {
                _box.SelectedText = Text;
            }
        }
    }

    /// <summary>
    /// Opens query windows in the host; one without a connection gets Object Explorer's
    /// selected server and database.
    /// </summary>
    public class QueryWindows : ScriptFactory
    {
        private readonly HostForm _host;

        public QueryWindows(HostForm host)
        {
            _host = host;
        }

        public override WndConnectionInfo CurrentlyActiveWndConnectionInfo => _host.ActiveEditor == null ? null : new WndConnectionInfo { UIConnectionInfo = _host.ActiveEditor.Connection };

        public override void CreateNewBlankScript(ScriptType scriptType, UIConnectionInfo connection, System.Data.IDbConnection dbConnection)
        {
            _host.NewQuery(connection);
        }

        /// <summary>
        /// The Template Browser when it is the active window, else the active query window.
        /// </summary>
        protected override object GetCurrentlyActiveFrameDocView(object monitorSelection, bool checkDocView, object frame)
        {
            return _host.ActiveWindow?.ObjectKind == HostForm.TemplateBrowserKind ? _host.ActiveWindow.Object : _host.ActiveEditor;
        }
    }
}
