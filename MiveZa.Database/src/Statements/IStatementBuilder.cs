/*
 * Declares how schema metadata becomes SQL text. Each member returns a statement string that
 * creates, alters, renames, locks or drops tables, columns, keys and indexes, that selects a
 * limited number of rows, or that scripts table data as inserts.
 */
using MiveZa.Database.DDL;   
using MiveZa.Database.Meta;
using System.Data; 
 
namespace MiveZa.Database.Statements
{
    public interface IStatementBuilder
    {
        string AddColumnStatement(string table, Column column);
        string CreateFKStatement(ForeignKey fk);
        string CreateIndexStatement(string table, Index index);
        string CreatePKStatement(Table table);
        string CreateTableStatement(Table table, TableParts parts); 
        string DescTableStatement(Table table); 
        string DropColumnStatement(string table, string column);
        string DropFKStatement(string table, string fk);
        string DropIndexStatement(string table, string index);
        string DropTableStatement(Table table);
        string FormatObject(string objectName);
        string GenerateSelectTopSql(string table, string condition, int rows);
        string IdentitySwitchStatement(string table, bool on);
        string LockTableStatement(string table);
        string ModifyColumnStatement(string table, ColumnChangeData columnChangeData);
        string RenameColumnStatement(string table, Column newColumn);
        string RenameTableStatement(string table, string newName); 
        /// <summary>
        /// Takes a System.Data DataTable, so values come from loaded rows rather than from Table
        /// metadata.
        /// </summary>
        string ScriptDataAsInsertStatements(DataTable table); 
        string TableLockXClause();
    }
}
