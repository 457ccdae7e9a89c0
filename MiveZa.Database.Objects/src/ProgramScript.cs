/*
 * Describes a stored procedure or function by its script, return type and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml.Serialization;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class ProgramScript : DbObject
    {
        public ProgramScript()
        {
            // Defaults the return type to "int"; Parameters stays null until it is assigned.
            ReturnType = "int";
        }

        public List<SpParameter> Parameters { get; set; }
        public string ReturnType { get; set; }
        public string Script { get; set; }
    }
}
