using System;
using System.Collections.Generic;
using System.Data;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Program script object, representing a Stored Procedure or Function.
    /// </summary>
    [Serializable]
    public class ProgramScript : DbObject
    {
        public ProgramScript()
        {
            // Scripts default to an int return type; Parameters stays null until assigned.
            ReturnType = "int";
        }
        /// <summary>
        /// Gets and sets parameters.
        /// </summary>
        public List<SpParameter> Parameters { get; set; }

        /// <summary>
        /// Gets ans sets scalar-value return type.Default type is Int.
        /// </summary>
        public string ReturnType { get; set; }

        /// <summary>
        /// Gets and sets script while building database.
        /// </summary>
        public string Script { get; set; }
    }

    /// <summary>
    /// Stored procedure parameter.
    /// </summary>
    [Serializable]
    public class SpParameter
    {
        /// <summary>
        /// Public parameterless constructor required for XML deserialisation.
        /// </summary>
        public SpParameter()
        {
        }

        /// <summary>
        /// Copies only name, size, nullability and direction; DataType, Precision and Scale keep
        /// their defaults.
        /// </summary>
        public SpParameter(System.Data.Common.DbParameter dbParm)
        {
            Name = dbParm.ParameterName;
            Size = dbParm.Size;
            Nullable = dbParm.IsNullable;
            Direction = dbParm.Direction;
        }

        public string DataType { get; set; }

        public ParameterDirection Direction { get; set; }

        public string Name { get; set; }

        public bool Nullable { get; set; }

        public byte Precision { get; set; }

        public byte Scale { get; set; }

        public int Size { get; set; }
    }
}
