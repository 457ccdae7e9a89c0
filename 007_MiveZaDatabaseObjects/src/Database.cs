/*
 * Holds a database's connection settings and its tables, views, procedures and functions as
 * serializable lists. The four object lists are created on first read, so callers can add to them
 * without a null check. Keywords has no such default and may be null. Name and ProviderName refuse
 * null, empty or whitespace-only values.
 */
using System;
using System.Collections.Generic;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Database
    {
        public string ConnectionString { get; set; }
        public string Description { get; set; }

        List<ProgramScript> functions;

        public List<ProgramScript> Functions
        {
            // Assigning null through the setter is allowed, and the next read replaces it with a
            // fresh empty list; the same pattern holds for procedures, tables and views.
            get => functions ?? (functions = new List<ProgramScript>());
            set => functions = value;
        }

        public List<string> Keywords { get; set; }

        string name;

        public string Name
        {
            get => name;
            set
            {
                // Trim makes a value such as "   " count as empty, so it throws just as null does;
                // ProviderName applies the same rule.
                if (value == null || string.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException(nameof(value));
                }
                name = value;
            }
        }

        List<ProgramScript> procedures;

        public List<ProgramScript> Procedures
        {
            get => procedures ?? (procedures = new List<ProgramScript>());
            set => procedures = value;
        }

        string dbProviderName;

        public string ProviderName
        {
            get => dbProviderName;
            set
            {
                if (value == null || string.IsNullOrEmpty(value.Trim()))
                {
                    throw new ArgumentNullException(nameof(value));
                }
                dbProviderName = value;
            }
        }

        List<Table> tables;

        public List<Table> Tables
        {
            get => tables ?? (tables = new List<Table>());
            set => tables = value;
        }

        List<View> views;

        public List<View> Views
        {
            get => views ?? (views = new List<View>());
            set => views = value;
        }
    }
}
