/*
 * Marks a property as a mapped column and carries its column name, database type, key and identity
 * flags, nullability, size, precision and scale. The shorter constructors fill the values they
 * omit with false or zero.
 */
using System;
using System.Data;

namespace MiveZa.Data.ORM
{
    public class ColumnAttribute:Attribute
    {
        public ColumnAttribute(string column, DbType dbType, bool primaryKey, bool identity, bool nullable, int size, int precision, int scale)
        {
            Name = column;
            DbType = dbType;
            PrimaryKey = primaryKey;
            Identity = identity;
            Nullable = nullable;
            Size = size;
            Precision = precision;
            Scale = scale;

        }

        /// <summary>
        /// Used for a column that is neither key nor identity but needs precision and scale.
        /// </summary>
        public ColumnAttribute(string column, DbType dbType, bool nullable, int size, int precision, int scale)
            : this(column, dbType, false, false, nullable, size, precision, scale) { }

        public ColumnAttribute(string column, DbType dbType, bool nullable, int size)
            : this(column, dbType, false, false, nullable, size, 0, 0) { }

        /// <summary>
        /// Chains through the four-argument form, so the column is not nullable and size, precision
        /// and scale are all zero.
        /// </summary>
        public ColumnAttribute(string column, DbType dbType)
            : this(column, dbType, false, 0) { }

        public string Name { get; set; }

        public DbType DbType { get; set; }

        public bool PrimaryKey { get; set; }

        public bool Identity { get; set; }

        public bool Nullable { get; set; }

        public int Size { get; set; }

        public int Precision { get; set; }

        public int Scale { get; set; }
    }
}
