/*
 * Holds one column edit as a unit: the column before the change, the column after it, and a
 * default-value constraint. ModifyColumnStatement takes it in this form.
 */
using MiveZa.Database.Meta;

namespace MiveZa.Database.DDL
{
    public class ColumnChangeData
    {
        public Constraint DefaultValueConstraint
        {
            get;
            set;
        }

        public Column NewColumn
        {
            get;
            set;
        }

        public Column OriginalColumn
        {
            get;
            set;
        }
    }
}
