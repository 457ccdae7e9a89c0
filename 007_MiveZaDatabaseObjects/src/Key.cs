using System;
using System.Linq;
using System.Xml.Serialization;
namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Represents <see cref="Column"/> key. 
    /// </summary>
    [Serializable]
    public class Key : DbObject
    {
        /// <summary>
        /// Gets <see cref="Column"/> referenced by the key.
        /// </summary>
        [XmlIgnore]
        public Column Column { get; private set; }

        /// <summary>
        /// Gets ans sets <see cref="Column"/> referenced by the key.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Column is resolved only when Table is assigned, so set ColumnName first; changing
        /// ColumnName later does not re-resolve Column.
        /// </summary>
        Table table;
        /// <summary>
        /// Sets or gets column table.It's not required for de-serialization.
        /// </summary>
        public Table Table
        {
            get => table;
            set
            {
                table = value;
                Column = FindColumn(ColumnName, table);
            }
        }

        /// <summary>
        /// Gets and sets table name.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Finds column object according columnName.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        protected static Column FindColumn(string columnName, Table table)
        {
            // A missing name or table yields null rather than throwing.
            if (string.IsNullOrEmpty(columnName) || table == null)
            {
                return null;
            }
            // Case-insensitive, and the first match wins; table.Columns must not be null.
            return table.Columns.FirstOrDefault(col => string.Compare(col.Name, columnName, true) == 0);
        }
    }
}
