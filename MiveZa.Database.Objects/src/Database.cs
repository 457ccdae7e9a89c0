/*
 * Holds a whole database description: connection details, keywords, and lists of tables, views,
 * procedures and functions. The four object lists are created empty on first read, so callers can
 * add to them without a null check. Name and ProviderName reject blank values with an exception
 * instead of storing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Xml.Serialization;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Database
    {
        private string dbProviderName;
        private List<ProgramScript> functions;
        private string name;
        private List<ProgramScript> procedures;
        private List<Table> tables;
        private List<View> views;

        public string ConnectionString { get; set; }
        public string Description { get; set; }

        public List<ProgramScript> Functions
        {
            // A null list, whether never set or assigned null, is replaced with a new empty list
            // on the next read. The same applies to Procedures, Tables and Views.
            get { return functions ?? (functions = new List<ProgramScript>()); }
            set { functions = value; }
        }

        public List<string> Keywords { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                // Whitespace-only names are refused as well as null and empty ones. The exception
                // reports the parameter as "value".
                if (value == null || string.IsNullOrEmpty(value.Trim()))
                    throw new ArgumentNullException("value");
                name = value;
            }
        }

        public List<ProgramScript> Procedures
        {
            get { return procedures ?? (procedures = new List<ProgramScript>()); }
            set { procedures = value; }
        }

        public string ProviderName
        {
            get { return dbProviderName; }
            set
            {
                if (value == null || string.IsNullOrEmpty(value.Trim()))
                    throw new ArgumentNullException("value");
                dbProviderName = value;
            }
        }

        public List<Table> Tables
        {
            get { return tables ?? (tables = new List<Table>()); }
            set { tables = value; }
        }

        public List<View> Views
        {
            get { return views ?? (views = new List<View>()); }
            set { views = value; }
        }
    }
}
