/*
 * Holds the mapping gathered for one type: its table name, its column properties, and the property
 * types marked as extend or detail tables.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Data.ORM
{
    public class OrmMeta
    {
        public string Table { get; set; }

        private List<OrmProperty> columns;

        public List<OrmProperty> Columns
        {
            // Each list is created on first read, so callers can add to it without a null check,
            // and assigning null makes the next read start a fresh empty list.
            get { return columns ?? (columns = new List<OrmProperty>()); }
            set { columns = value; }
        }

        private List<Type> extendTables;

        public List<Type> ExtendTables
        {
            get { return extendTables ?? (extendTables = new List<Type>()); }
            set { extendTables = value; }
        }

        private List<Type> detailTables;

        public List<Type> DetailTables
        {
            get { return detailTables ?? (detailTables = new List<Type>()); }
            set { detailTables = value; }
        }


        /// <summary>
        /// Becomes true as soon as any column is a key; with no columns it is false.
        /// </summary>
        public bool HasPrimaryKey
        {
            get
            {
                foreach (var item in Columns)
                {
                    if (item.ColumnInfo.PrimaryKey)
                        return true;
                }
                return false;
            }
        }
    }
}
