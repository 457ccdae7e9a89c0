/*
 * Checks the Format SQL and Format as IN list commands on the TextBox of a new query document.
 * Document opens a document with the given text, and Lines reads it back with \r\n turned into \n.
 * Both commands work on the selection when there is one and on the whole text otherwise.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class FormatTests : HostTest
    {
        private const string Query = "select a,b from t join u on t.id=u.id where x between 1 and 2";

        private System.Windows.Forms.TextBox Document(string text)
        {
            var editor = Host.NewQuery(null).Editor;
            editor.Text = text;
            return editor;
        }

        private static string Lines(System.Windows.Forms.TextBox editor) => editor.Text.Replace("\r\n", "\n");

        [Fact]
        public void FormatSqlRewritesTheSelection()
        {
            var editor = Document("-- kept\r\n" + Query);
            // Starts after "-- kept\r\n", which is 9 characters (7 plus CR and LF), and spans only
            // the query, so the comment line is left alone.
            editor.Select(9, Query.Length);

            Click("Format SQL");

            // Keywords are uppercased, clauses aligned under the widest keyword, JOIN becomes
            // INNER JOIN, and a semicolon is appended.
            Assert.Equal("-- kept\nSELECT a,\n       b\nFROM   t\n       INNER JOIN\n       u\n       ON t.id = u.id\nWHERE  x BETWEEN 1 AND 2;", Lines(editor));
        }

        [Fact]
        public void FormatSqlTakesTheWholeDocumentWithoutSelection()
        {
            var editor = Document("select a,b from t\r\norder by a,b");

            Click("Format SQL");

            // ORDER BY is the widest keyword here, so every item is padded to column 9 and
            // "SELECT" gets three trailing spaces.
            Assert.Equal("SELECT   a,\n         b\nFROM     t\nORDER BY a,\n         b;", Lines(editor));
        }

        [Fact]
        public void FormatAsInListQuotesUnlessAllAreNumbers()
        {
            var editor = Document("1\r\nab\r\n3\r\n");
            editor.SelectAll();
            Click("Format as IN list");
            // Because ab is not a number, every item is quoted. The trailing empty line yields no
            // item.
            Assert.Equal(" (\r\n '1',\r\n'ab',\r\n'3' \r\n)", editor.Text);

            editor.Text = "1\r\n2";
            editor.SelectAll();
            Click("Format as IN list (quoted)");
            // The quoted variant quotes items even when all of them are numbers.
            Assert.Equal(" (\r\n '1',\r\n'2' \r\n)", editor.Text);

            editor.Select(0, 0);
            Click("Format as IN list");
            // With no selection the whole text is taken, and the list already formatted comes out
            // unchanged.
            Assert.Equal(" (\r\n '1',\r\n'2' \r\n)", editor.Text);
        }

        [Fact]
        public void FormatAsInListTakesTypedLines()
        {
            var editor = Host.NewQuery(null).Editor;
            // WndProc is protected. Calling it lets the control build its own text from the
            // messages instead of the test setting Text.
            var wndProc = typeof(TextBox).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            // What typing sends the text box: each key's WM_KEYDOWN, then its WM_CHAR (the key
            // codes of digits and Enter are their characters).
            foreach (var key in "3\r5\r12")
            {
                foreach (var message in new[] {0x100, 0x102})
                {
                    wndProc.Invoke(editor, new object[] {Message.Create(editor.Handle, message, (IntPtr)key, IntPtr.Zero)});
                }
            }
            editor.SelectAll();

            Click("Format as IN list");

            // Every item is a number, so none is quoted, and lines ended by Enter are split like
            // pasted lines.
            Assert.Equal(" (\r\n 3,\r\n5,\r\n12 \r\n)", editor.Text);
        }
    }
}
