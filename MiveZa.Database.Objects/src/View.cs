/*
 * Describes a view by name and columns; Columns stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class View : DbObject
    {
        public List<Column> Columns { get; set; }
    }
}
