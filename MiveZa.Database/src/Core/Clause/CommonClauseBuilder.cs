/*
 * Builds SQL text for schema and data operations against a server type T, without running it.
 * Members with a common form here return that text; the rest throw NotSupportedException until a
 * server-specific builder overrides them. CreateTableClause hands off to XSLT templates chosen by
 * T's type name. ScriptDataAsInsertStatements turns a DataTable into one INSERT per row, calling
 * the overridable FormatObject and IdentitySwitchClause, so a subclass changes its quoting and
 * identity handling by overriding those two members.
 */
#region

using System;
using System.Data;
using System.Globalization;
using System.Text;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;

#endregion

namespace MiveZa.Database.Core.Clause
{
    /// <summary>
    /// T is used only through typeof(T) in CreateTableClause. There its type name picks the folder
    /// under SqlTemplates.
    /// </summary>
    public class CommonClauseBuilder<T> : IClauseBuilder where T : DbBase
    {
        #region IClauseBuilder Members

        /// <summary>
        /// Each member that throws NotSupportedException here fails for the caller unless the
        /// server's own builder overrides it.
        /// </summary>
        public virtual string AddColumnClause(string table, Column column)
        {
            throw new NotSupportedException();
        }

        //some db need Constraint object to create fk,like SqlServer,Access,so they need override this method.
        public virtual string CreateFKClause(ForeignKey fk)
        {
            // Names are inserted without brackets. For example, table Orders, name FK_O_C, column
            // CustId, referenced table Customers and column Id give "ALTER TABLE Orders add
            // constraint FK_O_C foreign key(CustId) references Customers(Id)".
            return string.Format("ALTER TABLE {0} add constraint {1} foreign key({2}) references {3}({4})",
                                       fk.TableName,
                                       fk.Name, fk.ColumnName, fk.RefTableName, fk.RefColumnName);
        }

        public virtual string CreateIndexClause(string table, Index index)
        {
            throw new NotSupportedException();
        }

        public virtual string CreatePKClause(Table table)
        {
            throw new NotSupportedException();
        }

        public virtual string CreateTableClause(Table table, TableParts parts)
        {
            // For T named X, the template is SqlTemplates\X\ScriptTable.xslt,
            // ScriptTable_Basic.xslt or ScriptTable_Extend.xslt, depending on parts. ScriptHelper
            // throws NotSupportedException when that file is absent.
            return ScriptHelper.GenerateCreateTableStatement(typeof (T), table, parts);
        }

        public virtual string DescTableClause(Table table)
        {
            throw new NotSupportedException();
        }

        public virtual string DropColumnClause(string table, string column)
        {
            // Both the table and the column are wrapped in square brackets.
            return string.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]", table, column);
        }

        public virtual string DropFKClause(string table, string fk)
        {
            // The table is bracketed, but the constraint name is inserted as given.
            return string.Format("ALTER TABLE [{0}] DROP CONSTRAINT {1}", table, fk);
        }

        public virtual string DropIndexClause(string table, string index)
        {
            throw new NotSupportedException();
        }

        public virtual string DropTableClause(Table table)
        {
            return string.Format("DROP TABLE {0}", table.Name);
        }

        public virtual string FormatObject(string objectName)
        {
            var name = objectName;
            // A name that already starts with "[" is kept as it is. So "[Orders]" stays unchanged,
            // while "Order Details" becomes "[Order Details]".
            if (!name.StartsWith("["))
                name = string.Format("[{0}]", objectName);
            return name;
        }

        public virtual string GenerateSelectTopSql(string table, string condition, int rows)
        {
            table = FormatObject(table);
            // The condition is appended raw after the table, so it must carry its own WHERE. For
            // example, rows 10, table Users and "WHERE Id > 5" give "SELECT TOP 10 * FROM  [Users]
            // WHERE Id > 5".
            return string.Format("SELECT TOP {0} * FROM  {1} {2}", rows, table, condition);
        }

        public virtual string IdentitySwitchClause(string table, bool on)
        {
            // An empty string means no statement. ScriptDataAsInsertStatements then writes an
            // empty line where the switch would go.
            return string.Empty;
        }

        public virtual string LockTableClause(string table)
        {
            // An empty result means no lock text is added.
            return string.Empty;
        }

        public virtual string ModifyColumnClause(string table, ColumnChangeData columnChangeData)
        {
            throw new NotSupportedException();
        }

        public virtual string RenameColumnClause(string table, Column newColumn)
        {
            throw new NotSupportedException();
        }

        public virtual string RenameTableClause(string table, string newName)
        {
            throw new NotSupportedException();
        }

        public string ScriptDataAsInsertStatements(DataTable table)
        {
            // A null table and a blank table name are both rejected before any text is built.
            if (null == table)
                throw new Exception("table");
            if (string.IsNullOrEmpty(table.TableName.Trim()))
                throw new Exception("lack table name of DataTable");
            var identity = false;
            var tableFormat = FormatObject(table.TableName);
            var insert = new StringBuilder();
            insert.Append(string.Format("INSERT INTO {0}(", tableFormat));
            var columnIndex = 0;
            foreach (DataColumn dataColumn in table.Columns)
            {
                // One auto-increment column is enough to make the script wrap all rows in the
                // identity switch.
                if (dataColumn.AutoIncrement && !identity)
                    identity = true;

                insert.Append(FormatObject(dataColumn.ColumnName));

                // A comma goes after every column except the last.
                if (columnIndex != (table.Columns.Count - 1))
                {
                    insert.Append(",");
                }
                columnIndex++;
            }
            // The "{0}" is left in place as a format slot. Each row's value list fills it at the
            // AppendFormat call below.
            insert.Append(") \r\nVALUES({0});");
            var insertString = insert.ToString();
            var builder = new StringBuilder();
            if (identity)
                builder.AppendLine(IdentitySwitchClause(tableFormat, true));
            foreach (DataRow row in table.Rows)
            {
                var itemValues = new StringBuilder();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (i > 0)
                        itemValues.Append(", ");

                    // A DBNull cell is written as unquoted NULL.
                    if (row.IsNull(i))
                        itemValues.Append("NULL");
                    else if (table.Columns[i].DataType == typeof (int)
                             || table.Columns[i].DataType == typeof (decimal)
                             || table.Columns[i].DataType == typeof (long)
                             || table.Columns[i].DataType == typeof (double)
                             || table.Columns[i].DataType == typeof (float)
                             || table.Columns[i].DataType == typeof (byte))
                    {
                        // Numeric values are written without quotes, with the invariant culture's
                        // decimal point.
                        itemValues.Append(Convert.ToString(row[i], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Every other type is quoted with single quotes doubled, so O'Brien becomes
                        // 'O''Brien'; a backslash is no escape and stays as it is.
                        itemValues.AppendFormat("'{0}'", row[i].ToString().Replace("'", "''"));
                    }
                }
                // Example: columns Id and Name with a row of 1 and O'Brien produce "INSERT INTO
                // [T]([Id],[Name]) \r\nVALUES(1, 'O''Brien');" followed by a line break. Types
                // outside the numeric list, such as dates and booleans, go through ToString and
                // are quoted.
                builder.AppendFormat(insertString, itemValues);
                builder.AppendLine();
            }
            if (identity)
                builder.AppendLine(IdentitySwitchClause(tableFormat, false));
            return builder.ToString();
        }

        public virtual string TableLockXClause()
        {
            return string.Empty;
        }

        #endregion

        #region Help Functions

        /// <summary>
        /// Returns '' for empty input and wraps other text in quotes, doubling any quote it holds.
        /// </summary>
        protected string GetFormatedText(string description)
        {
            if (string.IsNullOrEmpty(description))
                return "''";
            // When the text has no quote, the Replace step is skipped; the result is the same
            // either way.
            if (!description.Contains("'"))
                return string.Format("'{0}'", description);
            return string.Format("'{0}'", description.Replace("'", "''"));
        }

        #endregion
    }
}
