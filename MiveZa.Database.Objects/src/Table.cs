/*
 * Describes a table by its columns, constraints, foreign keys, indices and script. Equals compares
 * the structure list by list and in order. GetColumnString lists the column names separated by
 * commas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Table : DbObject
    {
        /// <summary>
        /// Starts four lists empty; Children is left null until assigned.
        /// </summary>
        public Table()
        {
            Columns = new List<Column>();
            Indices = new List<Index>();
            ForeignKeys = new List<ForeignKey>();
            Constraints = new List<Constraint>();
        }

        [Category("Columns")]
        public List<Column> Columns { get; set; }
    
        public List<Constraint> Constraints { get; set; }
        public List<ForeignKey> ForeignKeys { get; set; }
        public List<Index> Indices { get; set; }

        public List<ForeignKey> Children { get; set; }

        public string Script { get; set; }
        /// <summary>
        /// Tables are equal only when each of the four lists is non-null, the counts match, and the
        /// items match pairwise at the same positions. The same columns in a different order
        /// therefore count as different. Name, Description, Script and Children are not compared.
        /// </summary>
        public bool Equals(Table table)
        {
            if (ReferenceEquals(this, table))
                return true;

            if (table == null)
                return false;

            if (Columns == null || table.Columns == null || Columns.Count != table.Columns.Count)
                return false;
            if (Constraints == null || table.Constraints == null || Constraints.Count != table.Constraints.Count)
                return false;
            if (ForeignKeys == null || table.ForeignKeys == null || ForeignKeys.Count != table.ForeignKeys.Count)
                return false;
            if (Indices == null || table.Indices == null || Indices.Count != table.Indices.Count)
                return false;

            // Uses the typed Equals overloads of Column, Constraint and ForeignKey one position at
            // a time. The count checks above keep the index i within range.
            int i = 0;
            foreach (var col in Columns)
            {
                if (!col.Equals(table.Columns[i]))
                    return false;
                i++;
            }
            i = 0;
            foreach (var c in Constraints)
            {
                if (!c.Equals(table.Constraints[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var idx in Indices)
            {
                if (!idx.Equals(table.Indices[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var idx in Indices)
            {
                if (!idx.Equals(table.Indices[i]))
                    return false;
                i++;
            }
            i = 0;
            foreach (var fk in ForeignKeys)
            {
                if (!fk.Equals(table.ForeignKeys[i]))
                    return false;
                i++;
            }


            return true;
        }

        /// <summary>
        /// For columns named Id and Name, this returns "Id,Name"; a null list gives "" and an empty
        /// list also gives "".
        /// </summary>
        public string GetColumnString()
        {
            if (Columns == null)
                return string.Empty;
            var names = new string[Columns.Count];
            int i = 0;
            foreach (var c in Columns)
            {
                names[i] = c.Name;
                i ++;
            }
            return string.Join(",", names);
        }
    }
}
