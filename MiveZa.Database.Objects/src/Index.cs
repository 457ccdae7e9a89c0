/*
 * Models a database index as an ordered column list with primary-key and uniqueness flags, plus a
 * column-by-column equality check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Index : DbObject
    {
        public Index()
        {
            Columns = new List<IndexColumn>();
        }

        public List<IndexColumn> Columns { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsUnique { get; set; }

        /// <summary>
        /// Compares only the column lists, ignoring both flags and inherited members; two empty
        /// lists match, but a null list on either side gives false.
        /// </summary>
        public bool Equals(Index index)
        {
            if(index == null)
            {
                return false;
            }

            if (Columns == null || index.Columns == null || Columns.Count != index.Columns.Count)
            {
                return false;
            }

            var i = 0;
            foreach (var column in Columns)
            {
                // Columns are compared by position, so (A,B) differs from (B,A).
                if (!column.Equals(index.Columns[i]))
                {
                    return false;
                }
                i++;
            }

            return true;
        }
    }
}
