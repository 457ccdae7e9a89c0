/*
 * Describes one parameter of a stored procedure or function. It can be filled directly or copied
 * from an ADO.NET DbParameter.
 */
using System;
using System.Data;
using System.Data.Common;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class ProgramScriptParameter
    {
        public ProgramScriptParameter()
        {
        }

        public ProgramScriptParameter(DbParameter dbParam)
        {
            this.Name = dbParam.ParameterName;
            // DataType holds the DbType enum name, such as "Int32", not a server type name.
            this.DataType = dbParam.DbType.ToString();
            this.Size = dbParam.Size;
            this.Nullable = dbParam.IsNullable;
            this.Direction = dbParam.Direction;
            this.Precision = dbParam.Precision;
            this.Scale = dbParam.Scale;
        }

        public string DataType { get; set; }

        public ParameterDirection Direction { get; set; }

        public string Name { get; set; }

        public bool Nullable { get; set; }

        public int Precision { get; set; }

        public int Scale { get; set; }

        public int Size { get; set; }

        /// <summary>
        /// This generic helper only forwards to the DbParameter constructor.
        /// </summary>
        public static ProgramScriptParameter FromDbParameter<T>(T dbParam) where T : DbParameter
        {
            return new ProgramScriptParameter(dbParam);
        }
    }
}
