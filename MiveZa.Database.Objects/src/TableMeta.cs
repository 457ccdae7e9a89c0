/*
 * Extends a table description with relation lists that name master and detail tables and the
 * columns linking them, including a two-master form for many-to-many relations.
 * ClearRelationalTables empties all three lists at once.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Database.Objects
{
    public enum TableRelationType
    {
        [System.ComponentModel.Description("none")]
        None,
        [System.ComponentModel.Description("one-to-one")]
        One2One,
        [System.ComponentModel.Description("one-to-many")]
        One2Many,
        [System.ComponentModel.Description("many-to-many")]
        Many2Many
    }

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

    /// <summary>
    /// Its three relation lists start empty, so they are usable even after the parameterless
    /// constructor runs.
    /// </summary>
    public class TableMeta : Table
    {
        private List<TableRelation> detailTables = new List<TableRelation>();
        private List<TableRelation> extendedTables = new List<TableRelation>();
        private List<TableRelation> many2manyDetailTables = new List<TableRelation>();

        public TableMeta()
        {
        }

        /// <summary>
        /// Shares the given table's Columns list rather than copying it, so changes to columns show
        /// in both objects. Constraints, ForeignKeys and Indices start as new empty lists from the
        /// base constructor.
        /// </summary>
        public TableMeta(Table table)
        {
            this.Name = table.Name;
            this.Description = table.Description;
            this.Columns = table.Columns;
        }

        public List<TableRelation> DetailTables
        {
            get { return detailTables; }
            set { detailTables = value; }
        }

        public List<TableRelation> ExtendedTables
        {
            get { return extendedTables; }
            set { extendedTables = value; }
        }

        public List<TableRelation> Many2ManyDetailTables
        {
            get { return many2manyDetailTables; }
            set { many2manyDetailTables = value; }
        }


        /// <summary>
        /// Empties the lists in place, so any caller holding a reference to one of these lists sees
        /// it emptied too.
        /// </summary>
        public void ClearRelationalTables()
        {
            extendedTables.Clear();
            detailTables.Clear();
            many2manyDetailTables.Clear();
        }
    }
}
