/*
 * Builds SQL text for a generic server through virtual methods that a server-specific builder can
 * replace. The defaults quote names in square brackets through FormatObject and return empty
 * strings for identity switching and table locking. ScriptDataAsInsertStatements calls
 * FormatObject and IdentitySwitchStatement, so overriding either changes its output.
 * GetFormatedText is a protected quoting helper.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using MiveZa.Database.DDL;
using MiveZa.Database.Meta;

namespace MiveZa.Database.Statements
{
    /// <summary>
    ///     Common sql statements
    /// </summary>
    public class CommonStatementBuilder<T> : IStatementBuilder where T : DbBase
    {
        #region IStatementBuilder Members

        public virtual string AddColumnStatement(string table, Column column)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Names are inserted without brackets. For example, key FK_A on Orders(CustId) referencing
        /// Customers(Id) gives "ALTER TABLE Orders add constraint FK_A foreign key(CustId)
        /// references Customers(Id)". Only the name strings are used, not the linked Table objects.
        /// </summary>
        public virtual string CreateFKStatement(ForeignKey fk)
        {
            return string.Format("ALTER TABLE {0} add constraint {1} foreign key({2}) references {3}({4})",
                                 fk.TableName,
                                 fk.Name, fk.ColumnName, fk.RefTableName, fk.RefColumnName);
        }

        public virtual string CreateIndexStatement(string table, Index index)
        {
            throw new NotImplementedException();
        }

        public virtual string CreatePKStatement(Table table)
        {
            throw new NotImplementedException();
        }

        public virtual string CreateTableStatement(Table table, TableParts parts)
        {
            throw new NotImplementedException();
        }

        public virtual string DescTableStatement(Table table)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both names are put in brackets as given, without going through FormatObject.
        /// </summary>
        public virtual string DropColumnStatement(string table, string column)
        {
            return $"ALTER TABLE [{table}] DROP COLUMN [{column}]";
        }

        /// <summary>
        /// The table is bracketed, while the constraint name is inserted as given.
        /// </summary>
        public virtual string DropFKStatement(string table, string fk)
        {
            return $"ALTER TABLE [{table}] DROP CONSTRAINT {fk}";
        }

        public virtual string DropIndexStatement(string table, string index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only Name is used, without brackets.
        /// </summary>
        public virtual string DropTableStatement(Table table)
        {
            return $"DROP TABLE {table.Name}";
        }

        /// <summary>
        /// Brackets are added only when the name does not already start with "[". "Orders" becomes
        /// "[Orders]", "[Orders]" stays as it is, and "dbo.Orders" becomes "[dbo.Orders]" as one
        /// name. A null name throws on StartsWith.
        /// </summary>
        public virtual string FormatObject(string objectName)
        {
            var result = objectName;
            if (!result.StartsWith("["))
            {
                result = "[" + objectName + "]";
            }
            return result;
        }

        /// <summary>
        /// The condition is appended as raw text, so it must carry its own keyword. Rows 10, table
        /// Orders and condition "WHERE Id&gt;5" give "SELECT TOP 10 * FROM  [Orders] WHERE
        /// Id&gt;5".
        /// </summary>
        public virtual string GenerateSelectTopSql(string table, string condition, int rows)
        {
            table = FormatObject(table);
            return $"SELECT TOP {rows} * FROM  {table} {condition}";
        }

        /// <summary>
        /// The base version returns empty text, so ScriptDataAsInsertStatements writes a blank line
        /// where a server would switch identity inserts.
        /// </summary>
        public virtual string IdentitySwitchStatement(string table, bool on)
        {
            return string.Empty;
        }

        public virtual string LockTableStatement(string table)
        {
            return string.Empty;
        }

        public virtual string ModifyColumnStatement(string table, ColumnChangeData columnChangeData)
        {
            throw new NotImplementedException();
        }

        public virtual string RenameColumnStatement(string table, Column newColumn)
        {
            throw new NotImplementedException();
        }

        public virtual string RenameTableStatement(string table, string newName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes one INSERT statement per row, each listing every column. A statement template
        /// with a {0} slot is built once, and then each row's value list is formatted into it.
        /// </summary>
        public string ScriptDataAsInsertStatements(DataTable table)
        {
            if (table == null)
            {
                throw new Exception("table");
            }

            // A name made only of whitespace is rejected here as well.
            if (string.IsNullOrEmpty(table.TableName.Trim()))
            {
                throw new Exception("lack table name of DataTable");
            }

            bool hasIdentity = false;
            var tableName = FormatObject(table.TableName);
            var sb = new StringBuilder();
            sb.Append("INSERT INTO " + tableName + "(");
            int i = 0;
            foreach (DataColumn col in table.Columns)
            {
                // One auto-increment column is enough to wrap the output in identity switch
                // statements.
                if (col.AutoIncrement && !hasIdentity)
                {
                    hasIdentity = true;
                }
                sb.Append(FormatObject(col.ColumnName));
                if (i != table.Columns.Count - 1)
                {
                    sb.Append(",");
                }
                i++;
            }
            // The {0} slot is filled per row by AppendFormat.
            sb.Append(") \r\nVALUES({0});");

            string insertStatement = sb.ToString();

            var sbData = new StringBuilder();
            // Identity inserts are switched on before the first row and off after the last.
            if (hasIdentity)
            {
                sbData.AppendLine(IdentitySwitchStatement(tableName, true));
            }
            foreach (DataRow row in table.Rows)
            {
                var values = new StringBuilder();
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    if (j > 0)
                    {
                        values.Append(", ");
                    }
                    // A DBNull value becomes the NULL keyword, whatever the column type.
                    if (row.IsNull(j))
                    {
                        values.Append("NULL");
                    }
                    else if (table.Columns[j].DataType == typeof(int) || table.Columns[j].DataType == typeof(decimal)
                             || table.Columns[j].DataType == typeof(long) || table.Columns[j].DataType == typeof(double) ||
                             table.Columns[j].DataType == typeof(float) || table.Columns[j].DataType == typeof(byte))
                    {
                        // Only int, decimal, long, double, float and byte columns are written
                        // unquoted, using invariant culture, so 1.5 stays "1.5". Other types, such
                        // as short, bool or DateTime, go through ToString and are quoted.
                        values.Append(Convert.ToString(row[j], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Single quotes are doubled, e.g. O'Brien becomes 'O''Brien'; a backslash is
                        // no escape and stays as it is.
                        values.AppendFormat("'{0}'", row[j].ToString().Replace("'", "''"));
                    }
                }
                // A row (1, a) for table T with columns Id and Name gives "INSERT INTO
                // [T]([Id],[Name]) \r\nVALUES(1, 'a');".
                sbData.AppendFormat(insertStatement, values);
                sbData.AppendLine();
            }
            if (hasIdentity)
            {
                sbData.AppendLine(IdentitySwitchStatement(tableName, false));
            }
            return sbData.ToString();
        }

        public virtual string TableLockXClause()
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Empty or null gives '' and other text is wrapped in quotes, with any quote it holds
        /// doubled.
        /// </summary>
        protected string GetFormatedText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "''";
            }
            else if (!value.Contains("'"))
            {
                // Text without a quote skips the Replace. The result matches what the last line
                // would give.
                return "'" + value + "'";
            }
            return "'" + value.Replace("'", "''") + "'";
        }
    }
}
