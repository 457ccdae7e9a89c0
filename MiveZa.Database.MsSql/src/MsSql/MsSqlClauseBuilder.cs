/*
 * Builds SQL Server T-SQL script text for schema changes: adding, altering and renaming columns,
 * creating and dropping indexes and primary keys, table and column descriptions, identity-insert
 * switching and table locking. Each override returns a string and runs nothing itself.
 * Descriptions are stored as MS_Description extended properties and pass through the inherited
 * GetFormatedText. Default values become constraints named DF_table_column, a name shared by
 * AddColumnClause and ModifyColumnClause.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;
using MiveZa.Database.Core.Clause;
using MiveZa.Database.Core;
using MiveZa.Database.Core.Helpers;
using MiveZa.Database.Objects;

namespace MiveZa.Database.MsSql
{
    public class MsSqlClauseBuilder : CommonClauseBuilder<MsSql>
    {
        /// <summary>
        /// {0} is the table name, used both as the target and inside the constraint name PK__{0};
        /// {1} is the comma-joined list of key columns.
        /// </summary>
        const string CreatePKSql = @"ALTER TABLE {0} ADD CONSTRAINT
	PK__{0} PRIMARY KEY CLUSTERED 
	({1}) WITH( STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]";

        public override string AddColumnClause(string table, Column column)
        {

            StringBuilder stb = new StringBuilder();
            // Table Orders and column Qty of type int give "ALTER TABLE [Orders] ADD [Qty] int".
            stb.AppendFormat("ALTER TABLE [{0}] ADD [{1}] {2}", table, column.Name, column.ColumnType);
            if (column.DefaultValue != null)
            {
                // The default is placed inside single quotes exactly as given, and the constraint
                // is named DF_Orders_Qty for the example above.
                stb.AppendFormat(" CONSTRAINT [DF_{0}_{1}]  DEFAULT ('{2}')", table, column.Name, column.DefaultValue);
            }
            if (column.Description != null)
            {
                stb.AppendLine();
                // The template has no quotes around {2}, so the quoting of the description literal
                // comes from GetFormatedText's output.
                stb.AppendFormat(@" EXECUTE sp_addextendedproperty N'MS_Description', N{2}, N'user', N'dbo', N'table', N'{0}', N'column', N'{1}';", 
                    table, column.Name, GetFormatedText(column.Description));
            }
                
                return stb.ToString();
        }

        public override string CreateIndexClause(string table, Index index)
        {
            var stb = new StringBuilder();
            // Index and table names are not bracketed here; a non-unique index leaves "CREATE
            // INDEX" with two spaces.
            stb.AppendFormat("CREATE {1} INDEX {0} ON {2}(", index.Name, index.IsUnique ? "UNIQUE" : "", table);
            stb.AppendLine();
            var columns = new List<string>();
            index.Columns.ForEach(c =>
            {
                // A true SortDirection means ascending and adds nothing; columns A (true) and B
                // (false) join to "A,B DESC".
                columns.Add(string.Format("{0}{1}", c.Name, c.SortDirection ? "" : " DESC"));
            });
            stb.AppendLine(string.Join(",", columns.ToArray()));
            stb.Append(")");
            return stb.ToString();
        }

        public override string CreatePKClause(Table table)
        {
            // Key columns keep their order in table.Columns, which becomes the key order of the
            // clustered primary key.
            var columns = (from c in table.Columns
                          where c.IsPrimaryKey
                          select c.Name).ToArray();

            return string.Format(CreatePKSql, table.Name, string.Join(",", columns));
        }

        public override string DescTableClause(Table table)
        {
            // sp_addextendedproperty fails if the property already exists, so the IF EXISTS check
            // chooses between updating and adding.
            return string.Format(
                @"IF EXISTS (SELECT* FROM ::fn_listextendedproperty('MS_Description', 'user', 'dbo', 'table', N'{0}', null, default)) 
	EXECUTE sp_updateextendedproperty N'MS_Description', N{1}, N'user', N'dbo', N'table', N'{0}', NULL, NULL;
ELSE
	EXECUTE sp_addextendedproperty N'MS_Description', N{1}, N'user', N'dbo', N'table', N'{0}', NULL, NULL;
"                
                ,table.Name, GetFormatedText(table.Description));
        }

        public override string DropIndexClause(string table, string index)
        {
            return string.Format("DROP INDEX {0}.{1}", table, index);
        }

        public override string DropTableClause(Table table)
        {
            return ScriptHelper.GenerateDropTableStatement(typeof(MsSql), table);
        }

        public override string IdentitySwitchClause(string table, bool on)
        {
            // Passing true emits ON and false emits OFF for the bracketed table.
            return string.Format("SET IDENTITY_INSERT [{0}] {1}", table, on ? "ON" : "OFF");
        }

        public override string LockTableClause(string table)
        {
            return string.Format("ALTER TABLE [{0}] SET (LOCK_ESCALATION = TABLE)", table);
        }

        public override string ModifyColumnClause(string table, ColumnChangeData data)
        {
            var oldC = data.OriginalColumn;
            var newC = data.NewColumn;

            StringBuilder stb = new StringBuilder();

            // A change to either type or identity rewrites the whole column, since both come from
            // the same ALTER COLUMN statement; it names the nullability, which ALTER COLUMN
            // otherwise sets to NULL.
            if (newC.ColumnType != oldC.ColumnType || newC.AutoIncrement != oldC.AutoIncrement)
            {
                stb.AppendFormat("ALTER TABLE [{0}] ALTER COLUMN [{1}] {2} {3}{4}", 
                    table, newC.Name, newC.ColumnType, newC.AutoIncrement ? "IDENTITY" : "", newC.Nullable ? " NULL" : " NOT NULL");
            }
            // The old default constraint is dropped by its real name from data before the new one
            // is added, because a column holds only one default constraint; a null new default
            // leaves only the drop.
            if (oldC.DefaultValue != newC.DefaultValue)
            {
                if (data.DefaultValueConstraint != null)
                {
                    stb.AppendLine();
                    stb.AppendFormat("ALTER TABLE [{0}] DROP CONSTRAINT {1}", table, data.DefaultValueConstraint.Name);
                }
                if (newC.DefaultValue != null)
                {
                    stb.AppendLine();
                    stb.AppendFormat("ALTER TABLE [{0}] ADD CONSTRAINT [DF_{0}_{1}]  DEFAULT ('{2}') FOR {1}", table, newC.Name, newC.DefaultValue);
                }
            }
            // The existence check filters the column-level properties by objname, so only this
            // column's description picks update over add.
            if (oldC.Description != newC.Description)
            {
                stb.AppendLine();
                stb.AppendFormat(@"IF EXISTS(SELECT * FROM ::fn_listextendedproperty('MS_Description', 'user', 'dbo', 'table', N'{0}', 'column', default) where objname=N'{1}')
	EXECUTE sp_updateextendedproperty N'MS_Description', N{2}, N'SCHEMA', N'dbo', N'table', N'{0}', N'column', N'{1}';
ELSE
	EXECUTE sp_addextendedproperty N'MS_Description', N{2}, N'SCHEMA', N'dbo', N'table', N'{0}', N'column', N'{1}';",
                    table, newC.Name, GetFormatedText(newC.Description)); ;
            }
            return stb.ToString();
        }


        public override string RenameColumnClause(string table, Column newColumn)
        {
            // The old name comes from OriginalName and is qualified by the table, so a column
            // renamed from A to B in T gives sp_rename 'T.A','B','column'.
            return string.Format("EXEC sp_rename '{0}.{1}','{2}','column'", table, newColumn.OriginalName, newColumn.Name);
        }

        public override string RenameTableClause(string table, string newName)
        {
            return string.Format("EXEC sp_rename '{0}','{1}'", table, newName);
        }

        public override string TableLockXClause()
        {
            // Returns a table hint that takes an exclusive table lock and holds it until the
            // transaction ends.
            return "WITH (HOLDLOCK TABLOCKX)";
        }
    }
}
