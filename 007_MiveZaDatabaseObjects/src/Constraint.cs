using System;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Constraint
    /// </summary>
    [Serializable]
    public class Constraint
    {
        /// <summary>
        /// Gets abd sets its column name.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets and sets constraint definition. e.g. CHECK ([F_ID]>(0)).
        /// </summary>
        public string Definition { get; set; }

        /// <summary>
        /// Gets and sets constraint name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets table name.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets and sets constraint type.
        /// </summary>
        public ConstraintType Type { get; set; }

        /// <summary>
        /// Tests whether the constraint is identical to another.
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        public bool Equals(Constraint constraint)
        {
            // Constraint is not a DbObject, so its Name is stored exactly as given, with no
            // capitalisation.
            if (constraint == null)
            {
                return false;
            }
            // All five fields must match and strings compare case-sensitively, so "CHECK
            // ([F_ID]>(0))" and "check ([F_ID]>(0))" are different constraints.
            return Name == constraint.Name
                && TableName == constraint.TableName
                && ColumnName == constraint.ColumnName
                && Definition == constraint.Definition
                && Type == constraint.Type;
        }
    }
}
