using System;
using ICSharpCode.TextEditor;

namespace MiveZa.WinForm.Editor
{
    /// <summary>
    /// A code editor that tracks unsaved edits: every change of the text sets Modified and raises
    /// CodeChanged. Whoever loads or saves the text clears Modified.
    /// </summary>
    public class CodeEditor : TextEditorControl
    {
        public bool Modified { get; set; }

        public event EventHandler CodeChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Modified = true;
            CodeChanged?.Invoke(this, e);
        }
    }
}
