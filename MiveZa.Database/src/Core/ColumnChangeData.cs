/*
 * Carries a column's original and new definitions, plus its default value constraint, for
 * ModifyColumnClause.
 */
#region

using MiveZa.Database.Objects;

#endregion

namespace MiveZa.Database.Core
{
    public class ColumnChangeData
    {
        public Constraint DefaultValueConstraint{get;set;}
        public Column NewColumn { get; set; }
        public Column OriginalColumn { get; set; }
    }
}
