// Stand-in for PoorMansTSqlFormatterLib's TSqlStandardTokenizer: reads the text into tokens with
// the served ScriptDom's T-SQL 160 lexer.
using System.IO;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using PoorMansTSqlFormatterLib.Interfaces;

namespace PoorMansTSqlFormatterLib.Tokenizers
{
    public class TSqlStandardTokenizer : ISqlTokenizer
    {
        public TokenList TokenizeSQL(string inputSQL)
        {
            var tokens = new TSql160Parser(true).GetTokenStream(new StringReader(inputSQL ?? ""), out var errors);
            return new TokenList { Text = inputSQL, Tokens = tokens, Errors = errors };
        }
    }
}
