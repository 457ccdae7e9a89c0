// Stand-in for PoorMansTSqlFormatterLib's interfaces (the library is not served): the three steps
// FormatSqlCommand runs, tokenize, parse and format, and the token list and parse tree they pass on.
// The work is done by the served Microsoft.SqlServer.TransactSql.ScriptDom.
using System.Collections.Generic;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace PoorMansTSqlFormatterLib.Interfaces
{
    public interface ISqlTokenizer
    {
        TokenList TokenizeSQL(string inputSQL);
    }

    public interface ISqlTokenParser
    {
        ParseTree ParseSQL(TokenList tokenList);
    }

    public interface ISqlTreeFormatter
    {
        string FormatSQLTree(ParseTree sqlTree);
    }

    /// <summary>The text, its ScriptDom tokens and the errors found reading them.</summary>
    public class TokenList
    {
        public string Text { get; set; }
        public IList<TSqlParserToken> Tokens { get; set; }
        public IList<ParseError> Errors { get; set; }
    }

    /// <summary>The text, its ScriptDom tree (null when it could not be parsed) and the errors.</summary>
    public class ParseTree
    {
        public string Text { get; set; }
        public TSqlFragment Fragment { get; set; }
        public IList<ParseError> Errors { get; set; }
    }
}
