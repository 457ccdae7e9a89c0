/*
 * Gathers one database's connection details, its provider factory and lists of its objects. The
 * function, stored procedure, table and view lists start empty, while Keywords starts null until
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Database
    {
        public string ConnectionString { get; set; }

        public DbProviderFactory DbProviderFactory { get; set; }

        public string Description { get; set; }

        public List<ProgramScript> Functions { get; set; }= new List<ProgramScript>();

        public List<string> Keywords { get; set; }

        public string Name { get; set; }

        public List<ProgramScript> StoredProcedures { get; set; }= new List<ProgramScript>();

        public List<Table> Tables { get; set; }= new List<Table>();

        public List<View> Views { get; set; } = new List<View>();
    }
}
