/*
 * Holds a data type name together with default and maximum length, precision and scale values as
 * plain settable properties.
 */
using System;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class FieldDataType
    {
        public string DataType { get; set; }
        public int DefaultLength { get; set; }
        public int MaxLength { get; set; }
        public int MaxPrecision { get; set; }
        public int MaxScale { get; set; }
    }
}
