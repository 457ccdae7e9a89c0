/*
 * Extends Key with a referenced table and column. The referenced Column object is looked up by
 * name in the referenced table whenever either RefTable or RefColumnName is assigned, so the two
 * can be set in either order.
 */
using System;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class ForeignKey : Key
    {
        private Column refColumn;
        private string refColumnName;

        private Table refTable;

        public Column RefColumn
        {
            get { return refColumn; }
        }

        public string RefColumnName
        {
            get { return refColumnName; }
            set
            {
                refColumnName = value;
                // Resolves to null until RefTable is also set, or when the table has no column
                // with this name (compared case-insensitively).
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        public Table RefTable
        {
            get { return refTable; }
            set
            {
                refTable = value;
                // Copies the table's name, or null when the table is null. Assigning RefTableName
                // alone does not resolve RefColumn.
                RefTableName = refTable?.Name;
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        public string RefTableName
        {
            get;
            set;
        }

        public Relationship Relationship { get; set; }

        /// <summary>
        /// Compares only Name, RefTableName and RefColumnName; the table and column inherited from
        /// Key and Relationship are not compared.
        /// </summary>
        public bool Equals(ForeignKey foreignKey)
        {
            if (foreignKey == null)
                return false;

            return Name == foreignKey.Name &&
                   RefTableName == foreignKey.RefTableName &&
                   RefColumnName == foreignKey.RefColumnName;
        }
    }

    public enum Relationship
    {
        One2Many,
        One2One
    }
}
