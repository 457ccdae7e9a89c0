/*
 * Rewrites the selected lines of the active document as an IN list, one value per line, and quotes
 * the values when chars is true. Execute chooses quoting from the selection's content, the derived
 * class always quotes, and both pass through the shared Format.
 */
using System.Text.RegularExpressions;
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;

namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// format select code as   y in( x1,x2...)
    /// </summary>
    public class FormatSelectInCommand : ICommand
    {
        public virtual void Execute(object arg = null)
        {
            var selectedCode = DocumentHelper.GetActiveDocumentSelectionText();
            if (string.IsNullOrEmpty(selectedCode))
                return;
            // Any character other than a digit or whitespace turns quoting on: "1\r\n2" stays
            // bare, while "1\r\nA" or "1.5" is quoted.
            var hasChar = Regex.IsMatch(selectedCode, @"[^0-9\s]", RegexOptions.Compiled);
            Format(selectedCode,hasChar);
        }

        protected void Format(string selectedCode, bool chars)
        {
            //remove redundant return character
            selectedCode = selectedCode.Trim(new char[] { '\n' });
            // The two passes strip a trailing \r\n in order: "a\r\nb\r\n" loses its \n, then its
            // \r, leaving "a\r\nb".
            selectedCode = selectedCode.Trim(new char[] { '\r' });
            //replace returns
            selectedCode = selectedCode.Replace("\r\n", chars ? "'," + "\r\n'" : ",\r\n");
            if (chars)
                selectedCode = "'" + selectedCode + "'";
            // With quoting, "x1\r\ny2" becomes "'x1',\r\n'y2'" and then "IN (\r\n 'x1',\r\n'y2'
            // \r\n)". Without it, "1\r\n2" becomes "IN (\r\n 1,\r\n2 \r\n)".
            selectedCode = string.Format("IN (\r\n {0} \r\n)", selectedCode);
            var selection = (TextSelection)ServiceCache.ExtensibilityModel.ActiveDocument.Selection;
            selection.Insert(selectedCode, (int)vsInsertFlags.vsInsertFlagsCollapseToEnd);
        }
    }
}
