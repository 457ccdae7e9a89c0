using System;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Represents data type of a db field.
    /// </summary>
    [Serializable]
    public class FieldDataType
    {
        /// <summary>
        /// Gets ans sets data type name.
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// Gets and sets default length.
        /// </summary>
        public int DefaultLength { get; set; }

        /// <summary>
        /// Gets and sets max length.
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// 精度
        /// </summary>
        public int MaxPrecision { get; set; }

        /// <summary>
        /// Gets ans sets max scale.
        /// </summary>
        public int MaxScale { get; set; }
    }
}
