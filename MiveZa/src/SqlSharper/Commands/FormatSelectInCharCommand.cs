/*
 * Formats the selected lines as an IN list with every value quoted, skipping the base Execute's
 * digit check. An empty selection does nothing.
 */
using SqlSharp.Util;

namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// format select code as   y in( 'x1','x2'...)
    /// </summary>
    public class FormatSelectInCharCommand:FormatSelectInCommand
    {
        #region Overrides of FormatSelectInCommand

        public override void Execute(object arg = null)
        {
            var selectedCode = DocumentHelper.GetActiveDocumentSelectionText();
            if (string.IsNullOrEmpty(selectedCode))
                return;
            Format(selectedCode,true);
        }

        #endregion
    }
}
