/*
 * Compares an original and a new table definition and reports what differs, for use in building
 * change scripts. New columns are tied to original ones by case-insensitive name, or through
 * OriginalName when renamed. Foreign keys and indexes are paired by name, then compared by
 * definition. The column-order and primary-key properties choose between rebuilding the table and
 * altering it in place. Both OrigTable and NewTable must be set before any member is read.
 */
using System.Collections.Generic;
using System.Linq;
using MiveZa.Database.Objects;

namespace MiveZa.Database.Core
{
    public class TableChangeData
    {
        #region properties

        /// <summary>
        /// Passed to ClauseFactory.GetBuilder by TableModifier to choose the SQL dialect.
        /// </summary>
        public DbBase DbBase { get; set; }
        /// <summary>
        /// 指示表的新结构中是否引起列的顺序改变，因此需要rebuild
        /// </summary>
        public bool IsColumnIndexChanged
        {
            // Walks the original columns in order, skipping dropped ones, and pairs each with the
            // new column at the same position. For example, original [A,B,C] and new [A,C] with B
            // dropped pair A/A and C/C, so the order is unchanged.
            get
            {
                //去掉drop的列
                var drops = GetDropingColumns();
                var orgFields = OrigTable.Columns;

                var newFields = NewTable.Columns;
                int j = 0;
                foreach (Column origColumn in orgFields)
                {
                    if (drops.Contains(origColumn.Name)) continue;
                    // Surplus original columns past the end of the new list are not treated as
                    // reordering.
                    if (j == newFields.Count) return false;
                    Column newColumn = NewTable.Columns[j];
                    // A name mismatch is tolerated when the two columns agree in type, length,
                    // default and auto-increment, as this is read as a rename in place.
                    if (string.Compare(origColumn.Name, newColumn.Name, true) != 0
                        && !IsColumnRenamedOnly(origColumn,newColumn))
                        return true;
                    j++;
                }
                return false;
            }
        }

        public bool IsPrimaryKeysChanged
        {
            // Checks both directions by case-insensitive name: any original key column missing or
            // no longer a key, or any new key column missing from the original or not a key there.
            // A renamed key column therefore counts as a change.
            get
            {
                var origKeys = OrigTable.Columns.Where(c => c.IsPrimaryKey);
                foreach (Column origColumn in origKeys)
                {
                    var newColumn = NewTable.Columns.FirstOrDefault(c => string.Compare(origColumn.Name, c.Name, true) == 0);
                    if (newColumn != null && newColumn.IsPrimaryKey)
                        continue;
                    return true;
                }
                var newKeys = NewTable.Columns.Where(c => c.IsPrimaryKey);
                foreach (var newColumn in newKeys)
                {
                    var origColumn = OrigTable.Columns.FirstOrDefault(c => string.Compare(newColumn.Name, c.Name, true) == 0);
                    if (origColumn != null && origColumn.IsPrimaryKey)
                        continue;
                    return true;
                }
                return false;
            }
        }

        public Table NewTable { get; set; }
        public Table OrigTable { get; set; }

        /// <summary>
        /// Always the original table's name, so in-place clauses address the table as it exists
        /// before the script runs.
        /// </summary>
        public string TableName
        {
            get { return OrigTable.Name; }
        }

        #endregion
        #region internal methods

        /// <summary>
        /// Ignores the key names and compares column, referenced table and referenced column
        /// exactly, with case significant.
        /// </summary>
        public static bool CompareFK(ForeignKey fk1, ForeignKey fk2)
        {
            return fk1.ColumnName == fk2.ColumnName
                   && fk1.RefTableName == fk2.RefTableName
                   && fk1.RefColumnName == fk2.RefColumnName;
        }

        /// <summary>
        /// Returns null, not an empty list, when the new table has no foreign key list; callers
        /// check for that. Name matching here is case-sensitive.
        /// </summary>
        public List<ForeignKey> GetAddingFKs()
        {
            if (NewTable.ForeignKeys == null) return null;
            List<ForeignKey> fks = new List<ForeignKey>();
            NewTable.ForeignKeys.ForEach(
                k =>
                {
                   if (OrigTable.ForeignKeys == null)
                    {
                        fks.Add(k);
                        return;
                    }
                    var matchK = OrigTable.ForeignKeys.FirstOrDefault(f => f.Name == k.Name);
                    if (matchK == null||!CompareFK(k, matchK))
                        fks.Add(k);
                });
            return fks;
        }
        /// <summary>
        /// A new index counts as added when no original index has its name ignoring case, or when
        /// the matched one has different columns or sort order.
        /// </summary>
        public List<Index> GetAddingIndex()
        {
            if (NewTable.Indices == null) return null;
            var indexes = new List<Index>();
            NewTable.Indices.ForEach(
                i =>
                {
                    if (OrigTable.Indices == null)
                    {
                        indexes.Add(i);
                        return;
                    }
                    var matchI = OrigTable.Indices.FirstOrDefault(ni => string.Compare(ni.Name, i.Name, true) == 0);
                    if (matchI == null || !CompareIndex(i, matchI))
                        indexes.Add(i);
                });
            return indexes;
        }


        /// <summary>
        /// 获取旧表中需要修改的列
        /// </summary>
        /// <returns></returns>
        public List<string> GetDiffColumns()
        {
            // Unlike GetDropingColumns, a renamed column is listed here because only current names
            // are compared, not OriginalName.
            return OrigTable.Columns.Where(origColumn => NewTable.Columns.Find(
                c => string.Compare(c.Name, origColumn.Name, true) == 0) == null)
                .Select(origColumn => origColumn.Name).ToList();
        }

        /// <summary>
        /// An original column survives if any new column has its name, or carries it as
        /// OriginalName, ignoring case. Never returns null.
        /// </summary>
        public List<string> GetDropingColumns()
        {
            var drops = new List<string>();
            foreach (var origCol in OrigTable.Columns)
            {
                var matchColumn = NewTable.Columns
                    .FirstOrDefault(c=>string.Compare(c.Name,origCol.Name,true)==0||string.Compare(c.OriginalName,origCol.Name,true)==0);
                if (matchColumn == null)
                    drops.Add(origCol.Name);
            }
            return drops;
        }

        /// <summary>
        /// Mirrors GetAddingFKs from the original side, but matches names ignoring case; a key
        /// whose definition changed appears both here and among the added keys.
        /// </summary>
        public List<ForeignKey> GetDropingFKs()
        {
            if (OrigTable.ForeignKeys == null) return null;
            List<ForeignKey> fks = new List<ForeignKey>();
            OrigTable.ForeignKeys.ForEach(
                i =>
                {
                    if (NewTable.ForeignKeys == null)
                    {
                        fks.Add(i);
                        return;
                    }
                    var matchI = NewTable.ForeignKeys.FirstOrDefault(ni => string.Compare(ni.Name, i.Name, true) == 0);
                    if (matchI == null || !CompareFK(i, matchI))
                        fks.Add(i);
                });
            return fks;
        }
        /// <summary>
        /// Returns null when the original table has no index list; an index changed under the same
        /// name is both dropped and re-added.
        /// </summary>
        public List<Index> GetDropingIndex()
        {
            if (OrigTable.Indices == null) return null;
            List<Index> idx = new List<Index>();
            OrigTable.Indices.ForEach(
                i =>
                {
                    if (NewTable.Indices == null)
                    {
                        idx.Add(i);
                        return;
                    }
                    var matchI = NewTable.Indices.FirstOrDefault(ni => string.Compare(ni.Name, i.Name, true) == 0);
                    if (matchI == null || !CompareIndex(i, matchI))
                        idx.Add(i);
                });
            return idx;
        }



        /// <summary>
        /// 获取旧表相同列名但有被修改的列
        /// </summary>
        /// <returns></returns>
        public List<ColumnChangeData> GetModifyingColumns()
        {
            // Only columns that keep the same name, ignoring case, are paired, so a column that is
            // both renamed and retyped produces no entry here.
            List<ColumnChangeData> data = new List<ColumnChangeData>();
            NewTable.Columns.ForEach(
                newColumn =>
                {
                    var origColumn = OrigTable.Columns.Find(c => IsColumnModified(c, newColumn));
                    if (origColumn == null)
                        return;
                    // Stays null when the original column has no default-value constraint; the
                    // column name is matched exactly here.
                    var defaultConstraint = OrigTable.Constraints.Find(c => c.ColumnName == origColumn.Name &&
                                                                        c.Type == ConstraintType.DefaultValue);
                    data.Add(new ColumnChangeData
                    {
                        OriginalColumn = origColumn,
                        NewColumn = newColumn,
                        DefaultValueConstraint = defaultConstraint
                    });
                });
            return data;
        }

        public List<Column> GetNewColumns()
        {
            // Decided by OriginalName alone, so a column with an empty OriginalName is added even
            // if its name equals an existing column.
            return NewTable.Columns.Where(c => string.IsNullOrEmpty(c.OriginalName)).ToList();
        }

        /// <summary>
        /// 获取需要copy的列
        /// </summary>
        /// <returns></returns>
        public List<Column> GetRemainColumns()
        {
            List<Column> columns=new List<Column>();
            var renameOnlyColumns = GetRenameOnlyColumns();
            foreach (Column newColumn in NewTable.Columns)
            {
                // Renamed-only columns are copied from their original name.
                if (renameOnlyColumns.FirstOrDefault(c=>string.Compare(c.Name,newColumn.Name,true)==0)!=null)
                {
                    columns.Add(newColumn);
                    continue;
                }
                // A null or empty OriginalName matches no original column, so brand-new columns
                // are left out of the copy.
                var oldName = newColumn.OriginalName;
                // Columns whose original name is an original column are copied too, so changed-type
                // columns keep their data.
                var existing = OrigTable.Columns.Exists(c => string.Compare(c.Name, oldName, true) == 0);
                if (existing)
                    columns.Add(newColumn);
            }
            return columns;
        }

        /// <summary>
        /// 获取新表中仅作了重命名的列
        /// </summary>
        /// <returns></returns>
        public List<Column> GetRenameOnlyColumns()
        {
            var columns = new List<Column>();
            NewTable.Columns.ForEach(
                 c =>
                 {
                   
                     // The name test here is case-sensitive, but IsColumnRenamedOnly needs the
                     // names to differ ignoring case, so a change of letter case alone is not
                     // listed.
                     if (c.OriginalName != c.Name && !string.IsNullOrEmpty(c.OriginalName))
                     {
                         // Lookup ignores case, as the other column matches do; an OriginalName that
                         // names no original column is no rename.
                         var origColumn = OrigTable.Columns.FirstOrDefault(oc => string.Compare(oc.Name, c.OriginalName, true) == 0);
                         if (origColumn != null && IsColumnRenamedOnly(c, origColumn))
                             columns.Add(c);
                     }
                 });
            return columns;
        }

        /// <summary>
        /// 获取新表中作了重命名的列
        /// </summary>
        /// <returns></returns>
        public List<Column> GetRenameingColumns()
        {
            // Includes renames that also change type or other attributes, and does not check that
            // the original column exists.
            return NewTable.Columns.Where(c => c.OriginalName != c.Name && !string.IsNullOrEmpty(c.OriginalName)).ToList();
        }

        #endregion

 
        /// <summary>
        /// 比较索引是否一致
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        /// <returns></returns>
        private static  bool CompareIndex(Index i1, Index i2)
        {
            // Columns must match position by position, so (A asc, B asc) and (B asc, A asc)
            // differ; index names are not compared.
            if (i1.Columns.Count != i2.Columns.Count) return false;
            for (int i = 0; i < i1.Columns.Count; i++)
            {
                if (i1.Columns[i].Name != i2.Columns[i].Name || i1.Columns[i].SortDirection != i2.Columns[i].SortDirection)
                    return false;
            }
            return true;
        }
        private static bool IsColumnModified(Column col1, Column col2)
        {
            // True only for same-name columns where type, length, default, auto-increment or
            // description differ.
            return (string.Compare(col1.Name, col2.Name, true) == 0
                    && (col1.DataType != col2.DataType || col1.Length != col2.Length ||
                        col1.DefaultValue != col2.DefaultValue || 
                        col1.AutoIncrement != col2.AutoIncrement || col1.Description != col2.Description));
        }
        private static bool IsColumnRenamedOnly(Column col1, Column col2)
        {
            // Description is not compared, so a rename that also changes the description still
            // counts as a rename only.
            return (string.Compare(col1.Name, col2.Name, true) != 0
                    && col1.DataType == col2.DataType && col1.Length == col2.Length &&
                        col1.DefaultValue == col2.DefaultValue
                        &&  col1.AutoIncrement == col2.AutoIncrement);
        }
    }
}
