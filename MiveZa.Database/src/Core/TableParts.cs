/*
 * Flags that pick table items, and a level of table detail.
 */
using System;

namespace MiveZa.Database.Core
{
    [Flags]
    public enum TableItemOptions
    {
        None=0,
        Column = 1,
        ForeignKey = 2,
        /// <summary>
        /// Equals Column|ForeignKey, so All comes to 7.
        /// </summary>
        Children = 3,
        Index = 4,
        
        All=Column|ForeignKey|Children|Index
    }

    public enum TableParts
    {
        Basic,
        Extend,
        All
    }
}
