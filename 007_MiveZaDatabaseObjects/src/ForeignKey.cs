using System;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Represents foreign key attribute.
    /// </summary>
    [Serializable]
    public class ForeignKey : Key
    {
        private Column refColumn;

        private string refColumnName;

        private Table refTable;

        private string refTableName;

        /// <summary>
        /// Gets foreign key <see cref="Column"/>.
        /// </summary>
        public Column RefColumn => refColumn;

        /// <summary>
        /// Gets and sets foreign key <see cref="Column"/> name.
        /// </summary>
        public string RefColumnName
        {
            get => refColumnName;
            set
            {
                refColumnName = value;
                // Either assignment order resolves RefColumn: the name after the table, or the
                // table after the name.
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        /// <summary>
        /// Sets or gets ref table.It's not required for de-serialization.
        /// </summary>
        public Table RefTable
        {
            get => refTable;
            set
            {
                refTable = value;
                // RefTable must not be null, since its Name is read. Assigning it overwrites any
                // RefTableName set earlier.
                refTableName = refTable.Name;
                refColumn = FindColumn(refColumnName, refTable);
            }
        }

        /// <summary>
        /// Gets and sets <see cref="Table"/> name of the referenced foreign key.
        /// </summary>
        public string RefTableName
        {
            get => refTableName;
            // Setting only the name neither looks up a table nor changes RefTable or RefColumn.
            set => refTableName = value;
        }

        /// <summary>
        /// Tests whether equals to another foreign key.
        /// </summary>
        /// <param name="foreignKey"></param>
        /// <returns></returns>
        public bool Equals(ForeignKey foreignKey)
        {
            if (foreignKey == null)
            {
                return false;
            }
            // Compares only Name and the referenced table and column names, case-sensitively.
            // ColumnName and TableName inherited from Key are not compared.
            return Name == foreignKey.Name 
                && RefTableName == foreignKey.RefTableName 
                && RefColumnName == foreignKey.RefColumnName;
        }
    }
}
