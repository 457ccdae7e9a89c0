/*
 * Describes a stored-procedure parameter and builds one from an ADO.NET DbParameter.
 */
using System;
using System.Data;
using System.Data.Common;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class SpParameter
    {
        public SpParameter()
        {
        }

        /// <summary>
        /// Copies only name, size, nullability and direction; DataType, Precision and Scale keep
        /// their defaults.
        /// </summary>
        public SpParameter(DbParameter dbParm)
        {
            this.Name = dbParm.ParameterName;
            this.Size = dbParm.Size;
            this.Nullable = dbParm.IsNullable;
            this.Direction = dbParm.Direction;
        }

        public string DataType { get; set; }
        public ParameterDirection Direction { get; set; }
        public string Name { get; set; }
        public bool Nullable { get; set; }
        public byte Precision { get; set; }
        public byte Scale { get; set; }
        public int Size { get; set; }
    }

    /// <summary>
    /// Generic form of the DbParameter constructor; it copies the same four properties and leaves
    /// the others at their defaults.
    /// </summary>
    public static class SpParameterConvertor<T> where T : DbParameter
    {
        public static SpParameter Convert(T parm)
        {
            return new SpParameter()
                       {
                           Name = parm.ParameterName,
                           Size = parm.Size,
                           Nullable = parm.IsNullable,
                           Direction = parm.Direction
                       };
        }
    }
}
