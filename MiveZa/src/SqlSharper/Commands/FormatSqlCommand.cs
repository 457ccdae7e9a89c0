/*
 * Reformats T-SQL in the active document with the ScriptDom parser and script generator, using
 * Sql100 rules and upper-case keywords. Execute works on the selection or, when nothing is
 * selected, on the whole document. It writes any parse errors to an output pane named "Format
 * SQL".
 */
using System.IO;
using EnvDTE;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util;
using System.Collections.Generic;
using System.Text;
using System;
namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// Format Sql
    /// </summary>
    class FormatSqlCommand: ICommand
    {
        #region ICommand Members

        public void Execute(object arg = null)
        {
            // The null-conditional call yields null when there is no active document, and that
            // ends the command.
            var doc = (TextDocument) ServiceCache.ExtensibilityModel.Application.ActiveDocument?.Object(null);
            if (doc == null)
                return;
            var selectedSql = DocumentHelper.GetActiveDocumentSelectionText();
            // An empty selection switches to whole-document mode, which later also decides how the
            // result is written back.
            var wholeDocument = string.IsNullOrEmpty(selectedSql);
            if (wholeDocument)
            {
                selectedSql = DocumentHelper.GetActiveDocumentText();
            }
            if (string.IsNullOrWhiteSpace(selectedSql))
                return;
            string errorMessage;
            string output = Format(selectedSql, out errorMessage);
            if (!string.IsNullOrWhiteSpace(output))
            {
                // Only replaces text when formatting produced output: the selection, or else the
                // whole text. On a parse error, Format returns the input unchanged, so the same
                // text is rewritten.
                if (wholeDocument)
                    doc.ReplaceText(selectedSql, output, 0);
                else
                    new DocumentHelper().ReplaceSelection(output);
            }
            if (!string.IsNullOrEmpty(errorMessage))
            {
                WindowHelper.WriteToOutputWindow("Format SQL", errorMessage);
            }
        }

        /// <summary>
        /// Regenerates the script only when parsing reports no errors. Otherwise it returns the
        /// input unchanged and fills errorMessage with two lines per error, the message and "offset
        /// N". On success errorMessage is empty.
        /// </summary>
        private static string Format(string sql, out string errorMessage)
        {
            var outSql = sql;
            // The true argument turns on quoted identifiers, so double-quoted names parse as
            // identifiers, not string literals.
            TSqlParser parser = new TSql100Parser(true);
            SqlScriptGeneratorOptions scriptGeneratorOptions = new SqlScriptGeneratorOptions();
            scriptGeneratorOptions.SqlVersion = SqlVersion.Sql100;
            scriptGeneratorOptions.KeywordCasing = KeywordCasing.Uppercase;
            SqlScriptGenerator scriptGenerator = new Sql100ScriptGenerator(scriptGeneratorOptions);
            TSqlFragment fragment;
            IList<ParseError> errors;
            using (var reader = new StringReader(sql))
            {
                fragment = parser.Parse(reader, out errors);
            }
            errorMessage = string.Empty;
            // Any single error skips generation entirely, even if the parser returned a partial
            // fragment.
            if (errors != null && errors.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var error in errors)
                {
                    sb.AppendLine(error.Message);
                    sb.AppendLine("offset " + error.Offset);
                }
                errorMessage = sb.ToString();
            }
            else
            {
                string formattedText;
                scriptGenerator.GenerateScript(fragment, out formattedText);
                outSql = formattedText;
            }
            return outSql;
        }
        #endregion
    }
}
