/*
 * Compares an original and an edited table definition and turns the differences into one DDL
 * script. TableChangeData holds both tables and the DbBase, and its methods find dropped, added,
 * renamed and modified columns, foreign keys and indices, mostly by name ignoring case.
 * TableModifier gets a statement builder for the DbBase. When the kept columns change position, it
 * rebuilds the table under a temporary name and copies the data across. Otherwise it emits drop,
 * add, modify and rename statements in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveZa.Database.Meta;
using MiveZa.Database.Statements;

namespace MiveZa.Database.DDL
{
    /// <summary>
    /// OrigTable and NewTable must both be set before any member here is read, because no member
    /// checks either of them for null.
    /// </summary>
    public class TableChangeData
    {
        public DbBase DbBase { get; set; }

        /// <summary>
        /// Walks the original columns, skipping dropped ones, and pairs each with the next new
        /// column by position. Example: original A,B and new B,A with different data types gives A
        /// against B at position 0, names differ and not rename-only, so true.
        /// </summary>
        public bool IsColumnIndexChanged
        {
            get
            {
                var droppingColumns = GetDroppingColumns();
                var newIndex = 0;
                foreach (var col in OrigTable.Columns)
                {
                    if (droppingColumns.Contains(col.Name)) continue;
                    // The new list ran out before the original did; columns added after the last
                    // kept column are never reached, so appending alone reports no reordering.
                    if (newIndex == NewTable.Columns.Count) return false;
                    var newCol = NewTable.Columns[newIndex];
                    if (String.Compare(col.Name, newCol.Name, true) != 0
                        && !IsColumnRenamedOnly(col, newCol)
                        )
                        return true;
                    newIndex++;
                }
                return false;
            }
        }

        /// <summary>
        /// True when a primary-key column in either table has no same-named primary-key column in
        /// the other. Matching is by Name, not OriginalName, so renaming a key column counts as a
        /// change.
        /// </summary>
        public bool IsPrimaryKeysChanged
        {
            get
            {
                foreach (var column in OrigTable.Columns)
                {
                    if (!column.IsPrimaryKey) continue;
                    var newColumn = NewTable.Columns.FirstOrDefault(c => string.Compare(column.Name, c.Name, true) == 0);
                    if (newColumn != null && newColumn.IsPrimaryKey) continue;
                    return true;
                }
                foreach (var column in NewTable.Columns)
                {
                    if (!column.IsPrimaryKey) continue;
                    var origColumn = OrigTable.Columns.FirstOrDefault(c => string.Compare(column.Name, c.Name, true) == 0);
                    if (origColumn != null && origColumn.IsPrimaryKey) continue;
                    return true;
                }
                return false;
            }
        }

        public Table NewTable { get; set; }

        public Table OrigTable { get; set; }
        public string TableName => OrigTable.Name;

        /// <summary>
        /// Exact, case-sensitive comparison of the three column and table names; the key's own name
        /// is not compared, because callers match keys by name first.
        /// </summary>
        public static bool CompareFK(ForeignKey fk1, ForeignKey fk2)
        {
            return (fk1.ColumnName == fk2.ColumnName
                    && fk1.RefTableName == fk2.RefTableName
                    && fk1.RefColumnName == fk2.RefColumnName);
        }

        /// <summary>
        /// Null when the new table has no key list, and every new key when the original has none.
        /// Otherwise a key is included when no original key has the same name (case-sensitive here)
        /// or its definition differs.
        /// </summary>
        public List<ForeignKey> GetAddingFKs()
        {
            if (NewTable.ForeignKeys == null)
                return null;
            var fks = new List<ForeignKey>();
            NewTable.ForeignKeys.ForEach(k =>
            {
                if (OrigTable.ForeignKeys == null)
                {
                    fks.Add(k);
                    return;
                }
                var origFK = OrigTable.ForeignKeys.FirstOrDefault(f => f.Name == k.Name);
                if (origFK == null || !CompareFK(k, origFK))
                    fks.Add(k);
            });
            return fks;
        }

        /// <summary>
        /// Same shape as GetAddingFKs, but names are matched ignoring case and definitions are
        /// compared with CompareIndex.
        /// </summary>
        public List<Index> GetAddingIndex()
        {
            if (NewTable.Indices == null)
                return null;
            var indexes = new List<Index>();
            NewTable.Indices.ForEach(i =>
            {
                if (OrigTable.Indices == null)
                {
                    indexes.Add(i);
                    return;
                }
                var origIndex = OrigTable.Indices.FirstOrDefault(ni => String.Compare(ni.Name, i.Name, true) == 0);
                if (origIndex == null || !CompareIndex(i, origIndex))
                    indexes.Add(i);
            });
            return indexes;
        }

        /// <summary>
        /// Unlike GetDroppingColumns this ignores OriginalName, so a renamed column's old name is
        /// listed here.
        /// </summary>
        public List<string> GetDiffColumns()
        {
            return OrigTable.Columns.Where(origColumn => NewTable.Columns.Find(c => String.Compare(c.Name, origColumn.Name, true) == 0) == null)
                .Select(origColumn => origColumn.Name).ToList();
        }

        /// <summary>
        /// An original column survives if any new column carries its name as either Name or
        /// OriginalName, ignoring case; every other original name is returned.
        /// </summary>
        public List<string> GetDroppingColumns()
        {
            var list = new List<string>();
            foreach (var origCol in OrigTable.Columns)
            {
                var newCol = NewTable.Columns.FirstOrDefault(c => String.Compare(c.Name, origCol.Name, true) == 0||
                                                              String.Compare(c.OriginalName, origCol.Name, true) == 0);
                if (newCol == null)
                    list.Add(origCol.Name);
            }
            return list;
        }

        /// <summary>
        /// A key whose definition changed is listed here and also in GetAddingFKs, so the script
        /// drops it and then re-creates it.
        /// </summary>
        public List<ForeignKey> GetDroppingFKs()
        {
            if (OrigTable.ForeignKeys == null)
                return null;
            var fks = new List<ForeignKey>();
            OrigTable.ForeignKeys.ForEach(i =>
            {
                if (NewTable.ForeignKeys == null)
                {
                    fks.Add(i);
                    return;
                }
                var newFK = NewTable.ForeignKeys.FirstOrDefault(ni => String.Compare(ni.Name, i.Name, true) == 0);
                if (newFK == null || !CompareFK(i, newFK))
                    fks.Add(i);
            });
            return fks;
        }

        /// <summary>
        /// As with foreign keys, a changed index lands both here and in GetAddingIndex, which turns
        /// a change into a drop then a create.
        /// </summary>
        public List<Index> GetDroppingIndex()
        {
            if (OrigTable.Indices == null)
                return null;
            var idx = new List<Index>();
            OrigTable.Indices.ForEach(i =>
            {
                if (NewTable.Indices == null)
                {
                    idx.Add(i);
                    return;
                }
                var newIndex = NewTable.Indices.FirstOrDefault(ni => String.Compare(ni.Name, i.Name, true) == 0);
                if (newIndex == null || !CompareIndex(i, newIndex))
                    idx.Add(i);
            });
            return idx;
        }

        /// <summary>
        /// Pairs each new column with the original column of the same name, ignoring case, that
        /// differs in type, length, default, identity flag or description. A renamed column never
        /// pairs, because the match is by Name.
        /// </summary>
        public List<ColumnChangeData> GetModifyingColumns()
        {
            var data = new List<ColumnChangeData>();
            NewTable.Columns.ForEach(newColumn =>
            {
                var origColumn = OrigTable.Columns.Find(c => IsColumnModified(c, newColumn));
                if (origColumn == null) return;
                // The original column's default-value constraint, found by exact column name,
                // travels with the pair and is null when there is none.
                var constraint = OrigTable.Constraints.Find(c => c.ColumnName == origColumn.Name &&
                                                                 c.Type == ConstraintType.DefaultValue);
                data.Add(new ColumnChangeData { OriginalColumn = origColumn, NewColumn = newColumn, DefaultValueConstraint = constraint });
            });
            return data;
        }

        /// <summary>
        /// A column counts as new only when OriginalName is null or empty. So every column carried
        /// over from the original must keep OriginalName set, even if it is not renamed, or it is
        /// added again.
        /// </summary>
        public List<Column> GetNewColumns()
        {
            return NewTable.Columns.Where(c => string.IsNullOrEmpty(c.OriginalName)).ToList();
        }

        /// <summary>
        /// Collects the columns whose data survives a rebuild: rename-only columns, plus any column
        /// whose OriginalName names an original column. Columns with no OriginalName match nothing
        /// and are left out.
        /// </summary>
        public List<Column> GetRemainColumns()
        {
            var list = new List<Column>();
            var renameOnlyColumns = GetRenameOnlyColumns();
            foreach (var newColumn in NewTable.Columns)
            {
                // Rename-only columns are copied from their original name.
                if ((from column in renameOnlyColumns
                     where String.Compare(column.Name, newColumn.Name, true) == 0
                     select column).FirstOrDefault() != null)
                {
                    list.Add(newColumn);
                }
                else
                {
                    // Matched by the original name, so a renamed column whose type changed keeps its data.
                    var oldName = newColumn.OriginalName;
                    var origColumn = OrigTable.Columns.Find(c => string.Compare(c.Name, oldName, true) == 0);
                    if (origColumn != null)
                        list.Add(newColumn);
                }
            }
            return list;
        }

        /// <summary>
        /// Example: OriginalName "id" and Name "ID" passes the case-sensitive test on the next
        /// line. IsColumnRenamedOnly then rejects the pair because the names are equal ignoring
        /// case, so a case-only rename is not returned.
        /// </summary>
        public List<Column> GetRenameOnlyColumns()
        {
            var columns = new List<Column>();
            NewTable.Columns.ForEach(c =>
            {
                if (c.OriginalName != c.Name && !string.IsNullOrEmpty(c.OriginalName))
                {
                    // Matched ignoring case, like most lookups in this class; an OriginalName that
                    // names no original column is no rename.
                    var origColumn = (from oc in OrigTable.Columns
                                      where String.Compare(oc.Name, c.OriginalName, true) == 0
                                      select oc).FirstOrDefault();
                    if (origColumn != null && IsColumnRenamedOnly(c, origColumn))
                        columns.Add(c);
                }
            });
            return columns;
        }

        /// <summary>
        /// Returns every column whose OriginalName is set and differs from Name, whether or not its
        /// type also changed or the old name still exists.
        /// </summary>
        public List<Column> GetRenamingColumns()
        {
            return NewTable.Columns.Where(c => c.OriginalName != c.Name && !string.IsNullOrEmpty(c.OriginalName)).ToList();
        }

        /// <summary>
        /// Indexes are equal when they have the same column count and, position by position, the
        /// same column name (case-sensitive) and sort direction; no other Index property is
        /// compared.
        /// </summary>
        private static bool CompareIndex(Index i1, Index i2)
        {
            if (i1.Columns.Count != i2.Columns.Count)
                return false;
            for (var index = 0; index < i1.Columns.Count; index++)
            {
                var c1 = i1.Columns[index];
                var c2 = i2.Columns[index];
                if (c1.Name != c2.Name || c1.SortDirection != c2.SortDirection)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Requires the same name ignoring case and a difference in at least one of exactly these
        /// five properties.
        /// </summary>
        private static bool IsColumnModified(Column col1, Column col2)
        {
            return String.Compare(col1.Name, col2.Name, true) == 0 &&
                   (col1.DataType != col2.DataType ||
                    col1.Length != col2.Length ||
                    col1.DefaultValue != col2.DefaultValue ||
                    col1.AutoIncrement != col2.AutoIncrement ||
                    col1.Description != col2.Description);
        }

        /// <summary>
        /// Description is not compared here, so a rename that also edits the description still
        /// counts as rename-only.
        /// </summary>
        private static bool IsColumnRenamedOnly(Column col1, Column col2)
        {
            return String.Compare(col1.Name, col2.Name, true) != 0 &&
                  col1.DataType == col2.DataType &&
                  col1.Length == col2.Length &&
                  col1.DefaultValue == col2.DefaultValue &&
                  col1.AutoIncrement == col2.AutoIncrement;
        }
    }

    /// <summary>
    /// The builder is chosen once in the constructor from data.DbBase, so DbBase must be set before
    /// a TableModifier is created.
    /// </summary>
    public class TableModifier
    {
        protected readonly TableChangeData data;
        protected readonly IStatementBuilder StatementBuilder;
        public TableModifier(TableChangeData data)
        {
            this.data = data;
            this.StatementBuilder = StatementBuilderFactory.GetBuilder(this.data.DbBase);
        }

        public virtual string GenerateScript()
        {
            // A null or empty result is returned as is. Any other result gets a trailing line
            // terminator from AppendLine.
            var sql = data.IsColumnIndexChanged ? GenerateRebuildScript() : GenerateIncrementScript();
            if (string.IsNullOrEmpty(sql)) return sql;

            var sb = new StringBuilder();
            sb.AppendLine(sql);
            return sb.ToString();
        }

        /// <summary>
        /// Builds one INSERT ... SELECT from the original table into the new one. When any copied
        /// column is auto-increment, the copy is wrapped in identity-switch on and off statements
        /// so that stored key values can be inserted.
        /// </summary>
        private IEnumerable<string> GenerateDataCopyScript()
        {
            var list = new List<string>();
            var cols = data.GetRemainColumns();
            var hasIdentity = cols.Exists(c => c.AutoIncrement);

            if (hasIdentity)
                list.Add(StatementBuilder.IdentitySwitchStatement(data.NewTable.Name, true));

            var sb = new StringBuilder();
            // Here data.NewTable.Name is still the temporary rebuild name set in
            // GenerateRebuildScript.
            sb.AppendFormat("INSERT INTO {0}({1}) ", data.NewTable.Name, string.Join(",", cols.ConvertAll(c => c.Name).ToArray()));
            // Each column is read under its OriginalName when that differs from Name, so renamed
            // columns take their data from the old column.
            sb.AppendFormat("SELECT {0} FROM {1} {2}", string.Join(",", cols.Select(column => column.Name != column.OriginalName ? column.OriginalName : column.Name).ToArray()),
                data.OrigTable.Name, StatementBuilder.TableLockXClause());
            list.Add(sb.ToString());
            if (hasIdentity)
                list.Add(StatementBuilder.IdentitySwitchStatement(data.NewTable.Name, false));

            return list;
        }

        /// <summary>
        /// Generate increment script.
        /// </summary>
        private string GenerateIncrementScript()
        {
            // Keys and indices are dropped before columns and re-created after the columns exist.
            // The primary key is handled last.
            var scripts = new List<string>();
            if (data.OrigTable.Description != data.NewTable.Description)
                scripts.Add(StatementBuilder.DescTableStatement(data.NewTable));
            //drop foreign key
            var fkList = data.GetDroppingFKs();
            if (fkList != null)
                fkList.ForEach(k => scripts.Add(StatementBuilder.DropFKStatement(data.OrigTable.Name, k.Name)));

            //drop indices
            var idxList = data.GetDroppingIndex();
            if (idxList != null)
                idxList.ForEach(i => scripts.Add(StatementBuilder.DropIndexStatement(data.OrigTable.Name, i.Name)));

            // Columns are dropped after the foreign keys and indices that may hold them, and
            // before others are added, so a dropped name can be reused by a new column.
            var droppingList = data.GetDroppingColumns();
            if (droppingList != null)
                droppingList.ForEach(c => scripts.Add(StatementBuilder.DropColumnStatement(data.TableName, c)));

            //add columns
            var newCols = data.GetNewColumns();
            if (newCols != null)
                newCols.ForEach(c => scripts.Add(StatementBuilder.AddColumnStatement(data.TableName, c)));

            //modify columns
            var chgList = data.GetModifyingColumns();
            if (chgList != null)
                scripts.AddRange(chgList.Select(c => StatementBuilder.ModifyColumnStatement(data.TableName, c)));

            //rename only columns
            var renameOnly = data.GetRenameOnlyColumns();
            if (renameOnly != null)
                scripts.AddRange(renameOnly.Select(c => StatementBuilder.RenameColumnStatement(data.TableName, c)));

            //add foreign key
            fkList = data.GetAddingFKs();
            if (fkList != null)
                fkList.ForEach(k => scripts.Add(StatementBuilder.CreateFKStatement(k)));

            //add indices
            idxList = data.GetAddingIndex();
            if (idxList != null)
                idxList.ForEach(i => scripts.Add(StatementBuilder.CreateIndexStatement(data.OrigTable.Name, i)));

            //Primary key changed
            if (data.IsPrimaryKeysChanged)
            {
                // The old primary key is dropped through the original index flagged IsPrimaryKey,
                // if one exists. The key is then re-created from the new table.
                var pk = data.OrigTable.Indices?.FirstOrDefault(i => i.IsPrimaryKey);
                if (pk != null)
                    scripts.Add(StatementBuilder.DropIndexStatement(data.OrigTable.Name, pk.Name));
                scripts.Add(StatementBuilder.CreatePKStatement(data.NewTable));
            }
            // An empty string when nothing differs. Statements are joined with a semicolon and
            // CRLF, so the last one has no semicolon.
            return scripts.Count == 0 ? string.Empty : string.Join(";\r\n", scripts.ToArray());
        }
        /// <summary>
        /// Generate re-build script.
        /// </summary>
        private string GenerateRebuildScript()
        {
            var scripts = new List<string>();
            var newName = data.NewTable.Name;
            // Appends the first 16 characters of a GUID string, which hold two hyphens. After
            // removing them, 14 hex digits remain, so "Orders" becomes "Orders" followed by those
            // 14 digits.
            data.NewTable.Name = data.NewTable.Name + Guid.NewGuid().ToString().Substring(0, 16).Replace("-", "");
            // Creates the Basic parts under the temporary name, copies the data, drops the
            // original and renames the copy to the original table's name.
            scripts.Add(StatementBuilder.CreateTableStatement(data.NewTable, TableParts.Basic));
            scripts.AddRange(GenerateDataCopyScript());
            scripts.Add(StatementBuilder.DropTableStatement(data.OrigTable));
            scripts.Add(StatementBuilder.RenameTableStatement(data.NewTable.Name, data.OrigTable.Name));
            // The name must be restored before the Extend parts are generated, so that they target
            // the final table name and not the temporary one.
            data.NewTable.Name = newName;
            scripts.Add(StatementBuilder.CreateTableStatement(data.NewTable, TableParts.Extend));
            return scripts.Count == 0 ? string.Empty : string.Join(";\r\n", scripts.ToArray());
        }
    }
}
