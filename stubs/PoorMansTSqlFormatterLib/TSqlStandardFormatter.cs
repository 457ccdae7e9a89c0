// Stand-in for PoorMansTSqlFormatterLib's TSqlStandardFormatter: writes the parse tree out with the
// served ScriptDom's Sql160ScriptGenerator, comments kept, under options that follow the ones set:
//   UppercaseKeywords       -> KeywordCasing Uppercase (else Lowercase)
//   BreakJoinOnSections     -> NewLineBeforeJoinClause, NewLineBeforeOnClause
//   ExpandBetweenConditions -> MultilineWherePredicatesList, MultilineHavingPredicatesList (ScriptDom
//                              has no option of its own for BETWEEN: its bounds stay on one line)
//   ExpandCommaLists        -> the Multiline...List options of the SELECT, GROUP BY, ORDER BY, IN,
//                              INSERT and UPDATE SET lists
//   TrailingCommas          -> CommaPlacement Trailing (else Leading)
// Text that cannot be parsed comes back unchanged, preceded by one comment line that names the
// parse errors, so the command writes it back and the user sees why it was not formatted.
using System;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using PoorMansTSqlFormatterLib.Interfaces;

namespace PoorMansTSqlFormatterLib.Formatters
{
    public class TSqlStandardFormatter : ISqlTreeFormatter
    {
        public bool UppercaseKeywords { get; set; }
        public bool BreakJoinOnSections { get; set; }
        public bool ExpandBetweenConditions { get; set; }
        public bool TrailingCommas { get; set; }
        public bool ExpandCommaLists { get; set; }

        public string FormatSQLTree(ParseTree sqlTree)
        {
            if (sqlTree.Fragment == null)
                return "-- Not formatted, parse errors: "
                       + string.Join("; ", sqlTree.Errors.Select(e => $"line {e.Line}, column {e.Column}: {e.Message}"))
                       + Environment.NewLine + sqlTree.Text;

            var options = new SqlScriptGeneratorOptions
            {
                PreserveComments = true,
                KeywordCasing = UppercaseKeywords ? KeywordCasing.Uppercase : KeywordCasing.Lowercase,
                NewLineBeforeJoinClause = BreakJoinOnSections,
                NewLineBeforeOnClause = BreakJoinOnSections,
                MultilineWherePredicatesList = ExpandBetweenConditions,
                MultilineHavingPredicatesList = ExpandBetweenConditions,
                MultilineSelectElementsList = ExpandCommaLists,
                MultilineGroupByElementsList = ExpandCommaLists,
                MultilineOrderByElementsList = ExpandCommaLists,
                MultilineInValuesList = ExpandCommaLists,
                MultilineInsertTargetsList = ExpandCommaLists,
                MultilineInsertSourcesList = ExpandCommaLists,
                MultilineSetClauseItems = ExpandCommaLists,
                CommaPlacement = TrailingCommas ? CommaPlacement.Trailing : CommaPlacement.Leading
            };
            new Sql160ScriptGenerator(options).GenerateScript(sqlTree.Fragment, out var script);
            return script.TrimEnd();
        }
    }
}
