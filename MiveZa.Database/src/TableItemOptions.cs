/*
 * Bit flags for kinds of table items, combined with bitwise OR; All sets all four.
 */
using System;
namespace MiveZa.Database
{
    [Flags]
    public enum TableItemOptions
    {
        None = 0,
        Column = 1, 
        ForeignKey = 2, 
        Index = 4,
        Constraint = 8,
        All = Column | ForeignKey | Index | Constraint
    }
}
