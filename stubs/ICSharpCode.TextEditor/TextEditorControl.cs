// Stand-in for ICSharpCode.TextEditor's TextEditorControl: the members the code calls, over a plain
// multi-line TextBox. There is no highlighting engine: SetHighlighting only records the language.
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        private readonly TextBox _textBox = new TextBox
        {
            Dock = DockStyle.Fill,
            Multiline = true,
            AcceptsReturn = true,
            AcceptsTab = true,
            WordWrap = false,
            ScrollBars = ScrollBars.Both,
            Font = new Font(FontFamily.GenericMonospace, 10F)
        };

        public TextEditorControl()
        {
            _textBox.TextChanged += (sender, e) => OnTextChanged(e);
            Controls.Add(_textBox);
        }

        public override string Text
        {
            get => _textBox.Text;
            set => _textBox.Text = value;
        }

        public bool IsReadOnly
        {
            get => _textBox.ReadOnly;
            set => _textBox.ReadOnly = value;
        }

        /// <summary>Whether tab characters are marked; a plain text box shows them as white space.</summary>
        public bool ShowTabs { get; set; }

        /// <summary>The language last passed to SetHighlighting.</summary>
        public string HighlightingName { get; private set; }

        public void SetHighlighting(string name)
        {
            HighlightingName = name;
        }

        public void SaveFile(string fileName)
        {
            File.WriteAllText(fileName, Text, Encoding.UTF8);
        }
    }
}
