/*
 * Describes one named table constraint, with its table, column, definition text and type. Equals
 * compares those five fields by plain string or enum equality. Table.Equals calls it for each pair
 * of constraints, in list order.
 */
using System;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Constraint
    {
        public string ColumnName { get; set; }

        public string Definition { get; set; }

        public string Name { get; set; }

        public string TableName { get; set; }

        public ConstraintType Type { get; set; }

        public bool Equals(Constraint constraint)
        {
            if (constraint == null)
                return false;

            return this.Name == constraint.Name
                && this.TableName == constraint.TableName
                && this.ColumnName == constraint.ColumnName
                && this.Definition == constraint.Definition
                && this.Type == constraint.Type;
        }
    }
}
