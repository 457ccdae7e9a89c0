/*
 * Extends a table with three lists of relations naming its detail, extended and many-to-many
 * detail tables, each starting empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Table meta data.
    /// </summary>
    public class TableMeta : Table
    {
        List<TableRelation> detailTables = new List<TableRelation>();
        List<TableRelation> extendedTables = new List<TableRelation>();
        List<TableRelation> many2manyDetailTables = new List<TableRelation>();
        public TableMeta()
        {
        }

        /// <summary>
        /// Copies Name and Description and reuses the same Columns list object, so column edits
        /// show in both tables. Indices, keys and constraints stay as the empty lists made by the
        /// base constructor.
        /// </summary>
        public TableMeta(Table table)
        {
            Name = table.Name;
            Description = table.Description;
            Columns = table.Columns;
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
        /// Empties the current lists in place rather than replacing them.
        /// </summary>
        public void ClearRelationalTables()
        {
            extendedTables.Clear();
            detailTables.Clear();
            many2manyDetailTables.Clear();
        }
    }
}
