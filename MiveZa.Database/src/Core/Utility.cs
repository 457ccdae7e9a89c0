/*
 * Static helpers shared by the database code. One property creates an XsltGenerator on first use
 * and exposes it as the code generator. Another builds a list on first use that pairs database
 * display names with ADO.NET provider names. A third helper pulls one setting's value out of a
 * connection string with a case-insensitive regex.
 */
using MiveZa.CodeGenerator;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MiveZa.Database.Core
{
    public static class Utility
    {
        private static IGenerator generator;
        public static IGenerator CodeGenerator
        {
            get
            {
                if (generator == null)
                {
                    generator = new XsltGenerator();
                }
                return generator;
            }
        }

        private static List<KeyValuePair<string, string>> supportDb;
        public static List<KeyValuePair<string, string>> SupportDb
        {
            get
            {
                if (supportDb == null)
                {
                    supportDb = new List<KeyValuePair<string, string>>();
                    supportDb.Add(new KeyValuePair<string, string>("SQL Server", "System.Data.SqlClient"));
                    supportDb.Add(new KeyValuePair<string, string>("Oracle", "System.Data.OracleClient"));
                    supportDb.Add(new KeyValuePair<string, string>("MySQL", "MySql.Data.MySqlClient"));
                    supportDb.Add(new KeyValuePair<string, string>("Access", "System.Data.Oledb"));
                }
                return supportDb;
            }
        }

        public static string GetItemValueFromConnectionString(string connectionString, string itemName)
        {
            if (! connectionString.EndsWith(";"))
                connectionString += ";";
            // For "Server=a;Timeout = 30" and itemName "timeout", the lazy group stops at the next
            // semicolon and yields "30". itemName is used as regex text.
            var pattern = string.Format("{0}\\s*=\\s*(?<key>.*?);", itemName);
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            var match = regex.Match(connectionString);
            // A failed match has an empty group value, so no match also yields an empty string.
            if (match != null)
                return match.Groups["key"].Value;
            return string.Empty;
        }

    }

}
