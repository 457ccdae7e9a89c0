using System;
using System.Linq;
using System.Text;
using MiveZa.Database.DDL;
using MiveZa.Database.Meta;
using MiveZa.Database.Statements;
using MiveZa.Database.Utilities;


namespace MiveZa.Database
{
    /// <summary>
    /// handles all of the data-definition statements for MS SQL
    /// </summary>
    public class MsSqlStatementBuilder : CommonStatementBuilder<MsSql>

    {
        private readonly StatementGenerator _statementGenerator;

        public MsSqlStatementBuilder(StatementGenerator statementGenerator)
        {
            _statementGenerator = statementGenerator;
        }
        /// <summary>
        /// Gets a statement to add a column to the table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public override string AddColumnStatement(string table, Column column)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("ALTER TABLE [{0}] ADD [{1}] {2}",
                table, column.Name, column.ColumnType);
            if (column.DefaultValue != null)
                sb.AppendFormat(" CONSTRAINT [DF_{0}_{1}]  DEFAULT ('{2}')", table, column.Name,
                    column.DefaultValue);
            if (column.Description != null)
            {
                sb.AppendLine();
                // The description starts on its own line after the ALTER. The caller receives both
                // statements in a single string.
                sb.AppendFormat(
                    " EXECUTE sp_addextendedproperty N'MS_Description', N{2}, N'user', N'dbo', N'table', N'{0}', N'column', N'{1}';",
                    table, column.Name, GetFormatedText(column.Description));
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Gets a statement to create an index
        /// </summary>
        /// <param name="table"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public override string CreateIndexStatement(string table, Index index)
        {
            var sb = new StringBuilder();
            // Without the unique flag, an empty string fills {1}, which leaves a double space in
            // the output. That is harmless.
            sb.AppendFormat("CREATE {1} INDEX {0} ON {2}(",
                index.Name, index.IsUnique ? "UNIQUE": "", table);
            sb.AppendLine();
            var columns = new System.Collections.Generic.List<string>();
            // A true SortDirection means ascending, so nothing is appended. False adds " DESC".
            index.Columns.ForEach(c => { columns.Add($"{c.Name}{(c.SortDirection ? "" : " DESC")}"); });
            sb.AppendLine(string.Join(",", columns.ToArray()));
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// {0} is the table name and appears both as the table and inside the constraint name. For
        /// table Orders the constraint is PK__Orders.
        /// </summary>
        private const string CreatePkSql = "ALTER TABLE {0} ADD CONSTRAINT\r\n\tPK__{0} PRIMARY KEY CLUSTERED \r\n\t({1}) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";
        /// <summary>
        /// Gets a statement to create the primary key
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public override string CreatePKStatement(Table table)
        {
            // Primary key columns keep their order in table.Columns. With no primary key columns
            // the list inside the parentheses is empty.
            var pkColumns = table.Columns.Where(c => c.IsPrimaryKey).Select(c=>c.Name).ToArray();
            return string.Format(CreatePkSql,
                table.Name, string.Join(",", pkColumns));
        }


        public override string DescTableStatement(Table table)
        {
            // Updates the table description if one already exists and adds it otherwise. The add
            // procedure fails when the property is already there.
            return string.Format("IF EXISTS (SELECT* FROM ::fn_listextendedproperty('MS_Description', 'user', 'dbo', 'table', N'{0}', null, default)) \r\n\tEXECUTE sp_updateextendedproperty N'MS_Description', N{1}, N'user', N'dbo', N'table', N'{0}', NULL, NULL;\r\nELSE\r\n\tEXECUTE sp_addextendedproperty N'MS_Description', N{1}, N'user', N'dbo', N'table', N'{0}', NULL, NULL;\r\n", 
            table.Name, GetFormatedText(table.Description));
        }

        /// <summary>
        /// Gets a statement to drop the supplied index
        /// </summary>
        /// <param name="table"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public override string DropIndexStatement(string table, string index)
        {
            return $"DROP INDEX {table}.{index}";
        }

        /// <summary>
        /// Gets a statement to drop the supplied table
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public override string DropTableStatement(Table table)
        {
            // Table drops are delegated to the shared generator, typed for MsSql.
            return _statementGenerator.GenerateDropTableStatement(typeof(MsSql), table);
        }

        /// <summary>
        /// Gets a statement to turn on or off identity insert
        /// </summary>
        /// <param name="table"></param>
        /// <param name="on"></param>
        /// <returns></returns>
        public override string IdentitySwitchStatement(string table, bool on)
        {
            return string.Format("SET IDENTITY_INSERT [{0}] {1}", table, (on) ? "ON" : "OFF");
        }

        public override string LockTableStatement(string table)
        {
            // LOCK_ESCALATION = TABLE lets SQL Server escalate row and page locks to a full table
            // lock.
            return string.Format("ALTER TABLE [{0}] SET (LOCK_ESCALATION = TABLE)", table);
        }

        /// <summary>
        /// Gets a statement to modify a column
        /// </summary>
        /// <param name="table"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string ModifyColumnStatement(string table, ColumnChangeData data)
        {
            var orgColumn = data.OriginalColumn;
            var newColumn = data.NewColumn;
            var sb = new StringBuilder();
            // ALTER COLUMN is emitted only when the type or the identity flag changes. A
            // description-only change therefore yields text starting with a line break, and no
            // change at all yields an empty string. It names the nullability, which ALTER COLUMN
            // otherwise sets to NULL.
            if (newColumn.ColumnType != orgColumn.ColumnType || newColumn.AutoIncrement != orgColumn.AutoIncrement)
                sb.AppendFormat("ALTER TABLE [{0}] ALTER COLUMN [{1}] {2} {3}{4}", 
                    table, newColumn.Name, newColumn.ColumnType, newColumn.AutoIncrement ? "IDENTITY" : "", newColumn.Nullable ? " NULL" : " NOT NULL");

            // Defaults are compared by reference equality on the values as typed. Only a real
            // change emits the drop and add pair.
            if (orgColumn.DefaultValue != newColumn.DefaultValue)
            {
                // The old default constraint is dropped before the new one is added. A column
                // carries at most one default, so the add fails while the old constraint is still
                // on it.
                if (data.DefaultValueConstraint != null)
                {
                    sb.AppendLine();
                    sb.AppendFormat("ALTER TABLE [{0}] DROP CONSTRAINT {1}", table, data.DefaultValueConstraint.Name);
                }
                // A null new default only drops the old constraint, which removes the default from
                // the column.
                if (newColumn.DefaultValue != null)
                {
                    sb.AppendLine();
                    sb.AppendFormat("ALTER TABLE [{0}] ADD CONSTRAINT [DF_{0}_{1}]  DEFAULT ('{2}') FOR {1}", 
                        table,
                        newColumn.Name, newColumn.DefaultValue);
                }
            }
            if (orgColumn.Description!=newColumn.Description)
            {
                sb.AppendLine();
                // Updates the column description when one already exists and adds it otherwise.
                // The existence check filters on objname because the property lookup lists every
                // column's description in the table.
                sb.AppendFormat("IF EXISTS(SELECT * FROM ::fn_listextendedproperty('MS_Description', 'user', 'dbo', 'table', N'{0}', 'column', default) where objname=N'{1}')\r\n\tEXECUTE sp_updateextendedproperty N'MS_Description', N{2}, N'SCHEMA', N'dbo', N'table', N'{0}', N'column', N'{1}';\r\nELSE\r\n\tEXECUTE sp_addextendedproperty N'MS_Description', N{2}, N'SCHEMA', N'dbo', N'table', N'{0}', N'column', N'{1}';", 
                    table, newColumn.Name, GetFormatedText(newColumn.Description));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets a statement to rename a column
        /// </summary>
        /// <param name="table"></param>
        /// <param name="newColumn"></param>
        /// <returns></returns>
        public override string RenameColumnStatement(string table, Column newColumn)
        {
            // Uses the column's OriginalName as the current name and Name as the target name.
            return $"EXEC sp_rename '{table}.{newColumn.OriginalName}','{newColumn.Name}','column'";
        }

        /// <summary>
        /// Gets a statement to rename a table
        /// </summary>
        /// <param name="table"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public override string RenameTableStatement(string table, string newName)
        {
            return $"EXEC sp_rename '{table}','{newName}'";
        }

        public override string TableLockXClause()
        {
            // Table hint that takes an exclusive table lock and holds it until the transaction
            // ends.
            return "WITH (HOLDLOCK TABLOCKX)";
        }
    }
}
