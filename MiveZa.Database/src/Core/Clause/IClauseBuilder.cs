/*
 * Declares what a database dialect provides to produce SQL text. Every member returns a string
 * built from table, column, index or key descriptions, or from a DataTable's rows when scripting
 * inserts. Some members take a table as a plain name and others as a Table object, so callers must
 * pass whichever form each one asks for.
 */
using System;
using MiveZa.Database.Objects;
using System.Data;

namespace MiveZa.Database.Core.Clause
{
    public interface IClauseBuilder
    {
        string AddColumnClause(string table, Column column);

        string DescTableClause(Table table);

        string DropColumnClause(string table, string column);

        string DropIndexClause(string table, string index);

        string DropTableClause(Table table);

        string CreateFKClause(ForeignKey fk);

        string CreateIndexClause(string table, Index index);

        string CreatePKClause(Table table);

        string CreateTableClause(Table table, TableParts parts);

        string DropFKClause(string table, string fk);

        string FormatObject(string objectName);

        string GenerateSelectTopSql(string table, string condition, int rows);
        
        string IdentitySwitchClause(string table, bool on);

        string LockTableClause(string table);

        string ModifyColumnClause(string table, ColumnChangeData columnChangeData);

        string RenameColumnClause(string table, Column newColumn);

        string RenameTableClause(string table, string newName);

        string ScriptDataAsInsertStatements(DataTable table);

        string TableLockXClause();

    }
}
