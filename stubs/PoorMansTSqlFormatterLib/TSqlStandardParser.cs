// Stand-in for PoorMansTSqlFormatterLib's TSqlStandardParser: parses the tokens with the served
// ScriptDom's T-SQL 160 parser; errors of the tokenizer or the parser leave the tree without a fragment.
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using PoorMansTSqlFormatterLib.Interfaces;

namespace PoorMansTSqlFormatterLib.Parsers
{
    public class TSqlStandardParser : ISqlTokenParser
    {
        public ParseTree ParseSQL(TokenList tokenList)
        {
            var tree = new ParseTree { Text = tokenList.Text, Errors = new List<ParseError>(tokenList.Errors) };
            if (tree.Errors.Count == 0)
            {
                tree.Fragment = new TSql160Parser(true).Parse(tokenList.Tokens, out var errors);
                foreach (var error in errors)
                    tree.Errors.Add(error);
            }
            if (tree.Errors.Count > 0)
                tree.Fragment = null;
            return tree;
        }
    }
}
