/*
 * A view's name and description plus its columns. Columns starts null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Database.Meta
{
    /// <summary>
    /// View
    /// </summary>
    [Serializable]
    public class View : DbObject
    {
        public List<Column> Columns { get; set; }
    }
}
