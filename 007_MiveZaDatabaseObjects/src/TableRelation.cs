/*
 * Names the master and detail tables of a relation and the column joining them. The many-to-many
 * form adds a second master and its matching columns.
 */
using System;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Defines a relationship between tables.
    /// </summary>
    [Serializable]
    public class TableRelation
    {
        public string Detail { get; set; }

        public string DetailColumn { get; set; }

        public string Master { get; set; }

        public string MasterColumn { get; set; }
    }

    [Serializable]
    public class Many2ManyTableRelation : TableRelation
    {
        public string Detail2Column { get; set; }
        public string Master2 { get; set; }
        public string Master2Column { get; set; }
    }
}
