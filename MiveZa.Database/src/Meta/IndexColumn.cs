/*
 * One column within an index, with a sort direction that is kept both as a flag and as text. Each
 * setter updates the other value, so true pairs with "ASC" and false with "DESC". Equals compares
 * the name and the flag.
 */
using System;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class IndexColumn : DbObject
    {
        private bool sortDirection;
        private string sortDirectionText;

        /// <summary>
        /// A new index column starts ascending, with its text set to "ASC".
        /// </summary>
        public IndexColumn()
        {
            SortDirection = true;
        }

        public bool SortDirection
        {
            get
            {
                return sortDirection;
            }
            set
            {
                sortDirection = value;
                sortDirectionText = sortDirection ? "ASC" : "DESC";
            }
        }

        public string SortDirectionText
        {
            get
            {
                return sortDirectionText;
            }
            set
            {
                sortDirectionText = value;
                // Only "DESC", in any case, means descending. "desc" gives false, while "asc", ""
                // or any other text gives true. The text is stored exactly as given.
                sortDirection = string.Compare(sortDirectionText, "DESC", true) != 0;
            }
        }

        public bool Equals(IndexColumn column)
        {
            if (column == null) return false;
            return Name == column.Name && SortDirection == column.sortDirection;
        }
    }
}
