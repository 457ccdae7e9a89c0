using System;
using System.Collections.Generic;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Index : DbObject
    {
        public Index()
        {
            // Starts empty rather than null, so two new indexes compare equal.
            Columns = new List<IndexColumn>();
        }

        /// <summary>
        /// Gets or sets the columns that are indexed by this index.
        /// </summary>
        public List<IndexColumn> Columns { get; set; }

        /// <summary>
        /// Gets or sets whether this index is the primary key.
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Gets or sets whether this index is unique or not.
        /// </summary>
        public bool IsUnique { get; set; }

        /// <summary>
        /// Determines whether the two indices are equal.
        /// </summary>
        /// <remarks>
        /// This checks whether the index is on the same columns in the same order.
        /// </remarks>
        public bool Equals(Index index)
        {
            // IsPrimaryKey and IsUnique are not compared.
            if (index == null)
            {
                return false;
            }
            // Columns that are both null still compare unequal. Matching counts keep the
            // positional lookup below in range.
            if (Columns == null || index.Columns == null || Columns.Count != index.Columns.Count)
            {
                return false;
            }
            int c = 0;
            foreach (IndexColumn k in Columns)
            {
                // Columns are compared by position, so the same columns in another order are
                // unequal.
                if (!k.Equals(index.Columns[c]))
                {
                    return false;
                }
                c++;
            }
            return true;
        }
    }
}
