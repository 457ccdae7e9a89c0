using System;
using System.Collections.Generic;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Represents index object in Microsoft SQL Server.
    /// </summary>
    [Serializable]
    public class Index : DbObject
    {
        /// <summary>
        /// Columns starts empty, so a new index can be compared without assigning a list first.
        /// </summary>
        public Index()
        {
            Columns = new List<IndexColumn>();
        }

        /// <summary>
        /// Gets and sets the columns of the complex key.
        /// </summary>
        public List<IndexColumn> Columns { get; set; }

        /// <summary>
        /// Gets and sets whether the index is primary key.
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Gets and sets whether the index is unique key.
        /// </summary>
        public bool IsUnique { get; set; }

        /// <summary>
        /// Tests whether the index is identical to another .
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool Equals(Index index)
        {
            if (index == null)
            {
                return false;
            }
            // Only the column lists are compared; Name, IsPrimaryKey and IsUnique are not. A null
            // list on either side counts as unequal, even when both are null.
            if (Columns == null || index.Columns == null || Columns.Count != index.Columns.Count)
            {
                return false;
            }
            var i = 0;
            // Order matters: columns (A, B) and (B, A) make different indexes.
            foreach (var col in Columns)
            {
                if (!col.Equals(index.Columns[i]))
                {
                    return false;
                }
                i++;
            }
            return true;
        }
    }

    /// <summary>
    /// Index column.
    /// </summary>
    [Serializable]
    public class IndexColumn : DbObject
    {
        public IndexColumn()
        {
            // Ascending by default. Going through the property also sets SortDirectionText to
            // "ASC".
            SortDirection = true;
        }
        /// <summary>
        /// Gets and sets order direction for indexing the column data.
        /// </summary>
        private bool sortDirection;
        public bool SortDirection
        {
            get { return sortDirection; }
            set
            {
                sortDirection = value;
                // The two direction properties stay in step, and whichever is set last updates the
                // other.
                sortDirectionText = sortDirection ? "ASC" : "DESC";
            }
        }

        private string sortDirectionText;
        public string SortDirectionText
        {
            get { return sortDirectionText; }
            set
            {
                sortDirectionText = value;
                // Any text other than "DESC", ignoring case, means ascending, including null,
                // empty or "DESC " with a trailing space. The text itself is kept as given.
                sortDirection = string.Compare(sortDirectionText, "DESC", true) != 0;
            }
        }

        /// <summary>
        /// Tests whether the column is identicial to another.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool Equals(IndexColumn column)
        {
            if (column == null)
            {
                return false;
            }
            // Compares the case-sensitive name and the direction flag; how the direction text is
            // spelled does not matter.
            return Name == column.Name
                && SortDirection == column.sortDirection;
        }
    }
}
