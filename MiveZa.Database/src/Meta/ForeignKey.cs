/*
 * A key that points from a column of one table to a column of a referenced table. Besides the
 * inherited Table and Column link, it keeps the referenced table and column by name and resolves
 * RefColumn with Key.FindColumn. Resolution runs whenever RefTable or RefColumnName is set, so the
 * last of the two to be set produces the match.
 */
using System;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class ForeignKey : Key
    {
        private Column refColumn;
        private string refColumnName;
        private Table refTable;
        private string refTableName;
        /// <summary>
        /// Has no setter; it is only derived from RefColumnName and RefTable.
        /// </summary>
        public Column RefColumn
        {
            get
            {
                return refColumn;
            }
        }
        /// <summary>
        /// Name of ref column
        /// </summary>
        public string RefColumnName
        {
            get
            {
                return refColumnName;
            }
            set
            {
                refColumnName = value;
                // If RefTable is still null, RefColumn stays null until RefTable is set.
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        /// <summary>
        /// Ref table, the one being refered
        /// </summary>
        public Table RefTable
        {
            get { return refTable; }
            set
            {
                // The value must not be null, because its Name is read at once. Setting it also
                // overwrites RefTableName with that name.
                refTable = value;
                refTableName = refTable.Name;
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        /// <summary>
        /// Ref table name
        /// </summary>
        public string RefTableName
        {
            get { return refTableName; }
            set { refTableName = value; }
        }

        /// <summary>
        /// Only the name, the referenced table name and the referenced column name are compared.
        /// The inherited ColumnName and TableName are not.
        /// </summary>
        public bool Equals(ForeignKey foreignKey)
        {
            if (foreignKey == null) return false;

            return Name == foreignKey.Name
                && RefTableName == foreignKey.RefTableName
                && RefColumnName == foreignKey.RefColumnName;
        }
    }
}
