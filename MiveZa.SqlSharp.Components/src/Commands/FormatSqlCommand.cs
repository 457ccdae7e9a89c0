/*
 * Formats T-SQL with the Poor Man's T-SQL Formatter library: keywords are uppercased, JOIN ON
 * sections and BETWEEN conditions are broken out, comma lists are expanded and commas trail. A
 * non-empty selection is formatted and replaced. Otherwise the whole active document is formatted
 * and overwritten. Output that is null or only whitespace is never written back, so the editor
 * text stays as it was.
 */
using System;
using SqlSharp.Util;
using PoorMansTSqlFormatterLib.Formatters;
using PoorMansTSqlFormatterLib.Parsers;
using PoorMansTSqlFormatterLib.Tokenizers;
using VsShell = MiveZa.VS.Extensions.Common.Commands;
using MiveZa.VS.Extensions.Common.Commands;


namespace MiveZa.SqlSharp.Components.Commands
{
    using PoorMansTSqlFormatterLib.Interfaces;

    internal class FormatSqlCommand : ICommand
    {
        public void Execute(object arg = null)
        {
            string selectedCode = SsmsAccessorFactory.DocumentAccessor.GetActiveDocumentSelectionText();
            if (!string.IsNullOrEmpty(selectedCode))
            {
                string s = Format(selectedCode);
                if (!IsNullOrWhiteSpace(s))
                {
                    SsmsAccessorFactory.DocumentAccessor.ReplaceSelection(s);
                }
                // Returning here stops a selection run from going on to reformat the whole
                // document, even when the formatted result was discarded.
                return;
            }
            string text = SsmsAccessorFactory.DocumentAccessor.GetActiveDocumentText();
            if (IsNullOrWhiteSpace(text))
                return;


            string sql = Format(text);
            if (!IsNullOrWhiteSpace(sql))
            {
                SsmsAccessorFactory.DocumentAccessor.Overwrite(sql);
            }
           
        }

        static bool IsNullOrWhiteSpace(string str)
        {
            // Counts null, empty, or anything that trims to zero length as blank.
            return string.IsNullOrEmpty(str) || str.Trim().Length == 0;
        }

        static string Format(string sql)
        {
            ISqlTreeFormatter sqlFormatter = new TSqlStandardFormatter()
                                                 {
                                                     UppercaseKeywords = true,
                                                     BreakJoinOnSections = true,
                                                     ExpandBetweenConditions = true,
                                                     TrailingCommas =  true,
                                                     ExpandCommaLists = true
                                                 };

            ISqlTokenizer sqlTokenizer = new TSqlStandardTokenizer();
            // Tokenize, parse into a tree, then render the tree; each step feeds the next.
            var tokenList = sqlTokenizer.TokenizeSQL(sql);
            ISqlTokenParser sqlTokenParser = new TSqlStandardParser();
            var parsedSqlTree = sqlTokenParser.ParseSQL(tokenList);
            return sqlFormatter.FormatSQLTree(parsedSqlTree);
        }
    }

   
}
