using System;
using System.Collections.Generic;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// A DataBase View.
    /// </summary>
    [Serializable]
    public class View : DbObject
    {
        /// <summary>
        /// Unlike Table, Columns is not initialised and stays null until assigned.
        /// </summary>
        public List<Column> Columns { get; set; }
    }
}
