/*
 * Names one column within an index together with its sort direction. SortDirection and
 * SortDirectionText each update the other when set, and the constructor starts them as ascending
 * ("ASC").
 */
using System;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class IndexColumn : DbObject
    {
        bool sortDirection;
        string sortDirectionText;

        public IndexColumn()
        {
            SortDirection = true;
        }

        public bool SortDirection
        {
            get { return sortDirection; }
            set
            {
                sortDirection = value;
                sortDirectionText = sortDirection ? "ASC" : "DESC";
            }
        }

        public string SortDirectionText
        {
            get { return sortDirectionText; }
            set
            {
                sortDirectionText = value;
                // Only "DESC", in any letter case, means descending; "desc" gives false, while
                // "ASC", "" or anything else gives true. The text is stored exactly as passed.
                sortDirection = !(String.Compare(sortDirectionText, "DESC", true) == 0);
            }
        }

        public bool Equals(IndexColumn column)
        {
            if (column == null)
                return false;

            // Compares only the name and the boolean direction, so "ASC" and "asc" texts are
            // treated as equal.
            return Name == column.Name && SortDirection == column.sortDirection;
        }
    }
}
