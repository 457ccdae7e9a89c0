using System;
namespace MiveZa.Database
{
    [Flags]
    public enum TableItemOptions
    {
        None = 0,
        Column = 1, 
        ForeignKey = 2, 
        /// <summary>
        /// Index is 3, the same bits as Column | ForeignKey, so flag tests for Index also match
        /// those two.
        /// </summary>
        Index = 3,
        Constraint = 4,
        All = Column | ForeignKey | Index | Constraint
    }
}
