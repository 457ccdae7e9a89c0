/*
 * A stored procedure or function, with its script text, its parameters and a return type that
 * defaults to "int".
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class ProgramScript : DbObject
    {
        public string ReturnType { get; set; } = "int";

        public List<ProgramScriptParameter> Parameters { get; set; }

        public string Script { get; set; }
    }
}
