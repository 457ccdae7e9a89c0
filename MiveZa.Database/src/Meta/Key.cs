/*
 * Base for keys that tie a named column to a table. Assigning Table looks the column up by
 * ColumnName and stores it in Column.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Key : DbObject
    {
        private Table table;

        /// <summary>
        /// Column is skipped by XML serialization and is set only by the Table setter.
        /// </summary>
        [XmlIgnore]
        public Column Column { get; private set; }

        /// <summary>
        /// Column Name
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// The one refers to others,having the foreign key
        /// </summary>
        public Table Table
        {
            get { return table; }
            set
            {
                table = value;
                // ColumnName must be set before Table. Setting ColumnName afterwards does not
                // refresh Column.
                Column = FindColumn(ColumnName, table);
            }
        }

        /// <summary>
        /// Table name
        /// </summary>
        public string TableName { get; set; }

        protected static Column FindColumn(string columnName, Table table)
        {
            if (string.IsNullOrEmpty(columnName) || table == null)
            {
                return null;
            }
            // The lookup ignores case and takes the first match. For example, "custid" finds a
            // column named "CustId".
            return table.Columns.FirstOrDefault(col => string.Compare(col.Name, columnName, true) == 0);
        }
    }
}
