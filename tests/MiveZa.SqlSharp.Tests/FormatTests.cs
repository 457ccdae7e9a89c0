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
            editor.Select(9, Query.Length);

            Click("Format SQL");

            Assert.Equal("-- kept\nSELECT a,\n       b\nFROM   t\n       INNER JOIN\n       u\n       ON t.id = u.id\nWHERE  x BETWEEN 1 AND 2;", Lines(editor));
        }

        [Fact]
        public void FormatSqlTakesTheWholeDocumentWithoutSelection()
        {
            var editor = Document("select a,b from t\r\norder by a,b");

            Click("Format SQL");

            Assert.Equal("SELECT   a,\n         b\nFROM     t\nORDER BY a,\n         b;", Lines(editor));
        }

        [Fact]
        public void FormatAsInListQuotesUnlessAllAreNumbers()
        {
            var editor = Document("1\r\nab\r\n3\r\n");
            editor.SelectAll();
            Click("Format as IN list");
            Assert.Equal(" (\r\n '1',\r\n'ab',\r\n'3' \r\n)", editor.Text);

            editor.Text = "1\r\n2";
            editor.SelectAll();
            Click("Format as IN list (quoted)");
            Assert.Equal(" (\r\n '1',\r\n'2' \r\n)", editor.Text);

            editor.Select(0, 0);
            Click("Format as IN list");
            Assert.Equal(" (\r\n '1',\r\n'2' \r\n)", editor.Text);
        }
    }
}
