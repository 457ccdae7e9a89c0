using System.Windows.Forms;
using MiveZa.WinForm.Editor;

namespace MiveZa.SqlSharp.CodeGen.Controls
{
    /// <summary>
    /// A document window that shows generated code in an editor highlighted for its language.
    /// </summary>
    public class CodeWindow : UserControl
    {
        private readonly CodeEditor _editor = new CodeEditor {Dock = DockStyle.Fill};

        public CodeWindow()
        {
            Controls.Add(_editor);
        }

        public string CodeText
        {
            get { return _editor.Text; }
            set { _editor.Text = value; }
        }

        public void SetHighlighting(string name)
        {
            _editor.SetHighlighting(name);
        }
    }
}
