/*
 * Wraps the selected editor text in a parenthesised, comma-separated list for an IN clause, one
 * item per line. The base command quotes the items only when the selection holds a character other
 * than digits and whitespace. The derived command always quotes them. Both share Format, which
 * rewrites the text and replaces the selection.
 */
using System.Text.RegularExpressions;
using SqlSharp.Util;
using MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class FormatSelectInCommand : ICommand
    {
        public virtual void Execute(object arg=null)
        {
            string selectedCode = SsmsAccessorFactory.DocumentAccessor.GetActiveDocumentSelectionText();
            if (string.IsNullOrEmpty(selectedCode))
            {
                return;
            }
            var hasChar = Regex.IsMatch(selectedCode, @"[^0-9\s]", RegexOptions.Compiled);
            Format(selectedCode, hasChar);
        }

        protected void Format(string selectedCode,bool chars)
        {
            selectedCode = selectedCode.Trim('\n').Trim('\r');
           
            // Only CRLF breaks separate items. With quoting, a CRLF b becomes 'a', CRLF 'b' and
            // then ( 'a', 'b' ) spread over several lines.
            selectedCode = selectedCode.Replace("\r\n", chars?"',\r\n'":",\r\n");
            if (chars)
            {
                selectedCode = "'" + selectedCode + "'";
            }
            selectedCode = string.Format(" (\r\n {0} \r\n)", selectedCode);
            SsmsAccessorFactory.DocumentAccessor.ReplaceSelection(selectedCode);
           
        }
    }

    public class FormatSelectInCharCommand : FormatSelectInCommand
    {
        public override void Execute(object arg = null)
        {
            string selectedCode = SsmsAccessorFactory.DocumentAccessor.GetActiveDocumentSelectionText();
            if (string.IsNullOrEmpty(selectedCode))
            {
                return;
            }
            Format(selectedCode, true);
        }
    }
}
