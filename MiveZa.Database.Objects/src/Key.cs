/*
 * Base for keys that name a table and a column. The Column object is resolved from ColumnName
 * whenever Table is assigned, and it is not written to XML.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Key : DbObject
    {
        private Table table;

        [XmlIgnore]
        public Column Column { get; private set; }

        public string ColumnName { get; set; }

        public Table Table
        {
            get { return table; }
            // ColumnName has to be set before Table, because changing ColumnName later does not
            // refresh Column. TableName is independent and is not updated here.
            set
            {
                table = value;
                Column = FindColumn(ColumnName, table);
            }
        }

        public string TableName { get; set; }

        /// <summary>
        /// Returns the first column whose name matches case-insensitively, e.g. "id" finds "Id".
        /// Returns null for an empty name, a null table or no match.
        /// </summary>
        protected static Column FindColumn(string columnName, Table table)
        {
            if (string.IsNullOrEmpty(columnName) || table == null)
                return null;
            return table.Columns.FirstOrDefault(col => String.Compare(col.Name, columnName, true) == 0);
        }
    }
}
