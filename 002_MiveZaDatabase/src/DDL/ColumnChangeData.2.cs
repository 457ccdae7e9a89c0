using MiveZa.Database.Meta;

namespace MiveZa.Database.DDL
{
    /// <summary>
    /// Pairs a changed column with its original and any default constraint.
    /// </summary>
    public class ColumnChangeData
    {
        public Column NewColumn { get; set; }

        public Column OriginalColumn { get; set; }

        public Constraint DefaultValueConstraint { get; set; }
    }
}
