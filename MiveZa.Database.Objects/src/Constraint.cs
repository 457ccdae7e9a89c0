/*
 * Holds a named check or default-value constraint bound to a table and column, with field-by-field
 * equality.
 */
using System;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Constraint
    {
        public string ColumnName { get; set; }
        public string Definition { get; set; }
        public string Name { get; set; }
        public string TableName { get; set; }
        public ConstraintType Type { get; set; }

        /// <summary>
        /// Compares all five properties exactly and case-sensitively. It is an overload taking a
        /// Constraint, not an override of object.Equals.
        /// </summary>
        public bool Equals(Constraint constraint)
        {
            if (constraint == null)
                return false;

            return Name == constraint.Name &&
                   TableName == constraint.TableName &&
                   ColumnName == constraint.ColumnName &&
                   Definition == constraint.Definition &&
                   Type == constraint.Type;
        }
    }

    public enum ConstraintType
    {
        Check,
        DefaultValue
    }
}
