/*
 * Describes one table's columns, indices, foreign keys and constraints, and either compares two
 * tables structurally or joins their column names. Equality is positional: each list must match in
 * count, and each element must equal the element at the same index, using that element type's own
 * Equals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Table meta data.
    /// </summary>
    [Serializable]
    public class Table : DbObject
    {
        /// <summary>
        /// Starting with empty lists lets callers add items at once. The setters can still replace
        /// a list with null, and both Equals and GetColumnString guard against that.
        /// </summary>
        public Table()
        {
            Columns = new List<Column>();
            Indices = new List<Index>();
            ForeignKeys = new List<ForeignKey>();
            Constraints = new List<Constraint>();
        }

        /// <summary>
        /// Gets or sets table columns.
        /// </summary>
        [Category("Columns")]
        public List<Column> Columns { get; set; }

        /// <summary>
        /// Gets and sets <see cref="Constraint"/> objects of the table.
        /// </summary>
        public List<Constraint> Constraints { get; set; }

        /// <summary>
        /// Gets and sets <see cref="ForeignKey"/> objects of the table.
        /// </summary>
        public List<ForeignKey> ForeignKeys { get; set; }

        /// <summary>
        /// Gets or sets indices.
        /// </summary>
        public List<Index> Indices { get; set; }
        /// <summary>
        /// Gets and sets script.
        /// </summary>
        public string Script { get; set; }

        /// <summary>
        /// Tests whether the table is identical to another.
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool Equals(Table table)
        {
            // The same reference returns true at once, so comparing a table with itself never
            // walks the lists.
            if (ReferenceEquals(this, table))
            {
                return true;
            }
            if (table == null)
            {
                return false;
            }
           
            // A null list on either side, or differing counts, ends the comparison with false.
            // Equal counts also keep the indexed reads in the loops below within range.
            if (Columns == null
                || table.Columns == null
                || Columns.Count != table.Columns.Count)
            {
                return false;
            }
            if (Constraints == null
                || table.Constraints == null
                || Constraints.Count != table.Constraints.Count)
            {
                return false;
            }
            if (ForeignKeys == null
                || table.ForeignKeys == null
                || ForeignKeys.Count != table.ForeignKeys.Count)
            {
                return false;
            }
            if (Indices == null
                || table.Indices == null
                || Indices.Count != table.Indices.Count)
            {
                return false;
            }

            // Order matters: a table with columns A,B differs from one with B,A because element 0
            // is compared with element 0. The table's own Name and Script are not part of the
            // comparison.
            var i = 0;
            foreach (Column col in Columns)
            {
                if (!col.Equals(table.Columns[i]))
                {
                    return false;
                }
                i++;
            }
            i = 0;
            foreach (Constraint cons in Constraints)
            {
                if (!cons.Equals(table.Constraints[i]))
                {
                    return false;
                }
                i++;
            }
            i = 0;
            foreach (Index idx in Indices)
            {
                if (!idx.Equals(table.Indices[i]))
                {
                    return false;
                }
                i++;
            }
            i = 0;
            foreach (Index idx in Indices)
            {
                if (!idx.Equals(table.Indices[i]))
                {
                    return false;
                }
                i++;
            }
            i = 0;
            // Foreign keys match on Name, RefTableName and RefColumnName only, so keys whose
            // ColumnName differs still compare equal.
            foreach (ForeignKey foreign in ForeignKeys)
            {
                if (!foreign.Equals(table.ForeignKeys[i]))
                {
                    return false;
                }
                i++;
            }
            return true;
        }

        /// <summary>
        /// Gets columns of the table, sepated by ",".
        /// </summary>
        /// <returns></returns>
        public string GetColumnString()
        {
            if (Columns == null)
            {
                return string.Empty;
            }
            // Names are copied in list order into a fixed array. Columns Id and Title give
            // "Id,Title", and an empty list gives an empty string.
            var names = new string[Columns.Count];
            var i = 0;
            foreach (var col in Columns)
            {
                names[i] = col.Name;
                i++;
            }
            return string.Join(",", names);
        }
    }
}
