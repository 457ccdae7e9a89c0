/*
 * Loads the data type list of each server class from XML files under DataTypes in the application
 * base directory. It caches each list by type and main version, and formats a value with the quote
 * mark its type declares. FormatDataColumnWithQuotMarks is the caller-facing path: it fetches the
 * versioned list and then matches the column's type name in it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MiveZa.Extensions.Collections;
using MiveZa.Xml;

namespace MiveZa.Database.Core.Helpers
{
    public static class DbDataTypeHelper
    {
        /// <summary>
        /// Cache of loaded type lists keyed by server type and main version (0 for the file
        /// without a version).
        /// </summary>
        private static readonly SynchronizedDictionary<(Type, int), List<DbDataType>> dbDataTypes =
            new SynchronizedDictionary<(Type, int), List<DbDataType>>();

        /// <summary>
        /// Matches type names without regard to case; the first match wins.
        /// </summary>
        public static string FormatDataColumnWithQuotMarks(Type dbType, int mainVersion, string columnDataType, object value)
        {
            var dataTypes = GetDataTypes(dbType, mainVersion);
            foreach (DbDataType dataType in dataTypes)
            {
                if (string.Compare(dataType.Name, columnDataType, true) == 0)
                {
                    // With mark "'", O'Brien becomes 'O''Brien'. With no mark, the value is
                    // written as invariant text with nothing around it, so 3.5 stays 3.5.
                    var text = string.IsNullOrEmpty(dataType.ValueQuotMark)
                                   ? Convert.ToString(value, CultureInfo.InvariantCulture)
                                   : value.ToString().Replace(dataType.ValueQuotMark, dataType.ValueQuotMark + dataType.ValueQuotMark);
                    return string.Format("{0}{1}{0}", dataType.ValueQuotMark, text);
                }
            }
            // Types not found in the list are written as invariant text with no quotes.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static List<DbDataType> GetDataTypes(Type type, int mainVersion)
        {
            if (!dbDataTypes.ContainsKey((type, mainVersion)))
            {
                // For a type named X, main version 9 reads X09.xml, version 12 reads X12.xml, and
                // version 0 or below reads X.xml.
                var file = string.Format("{0}\\DataTypes\\{1}{2}.xml", AppDomain.CurrentDomain.BaseDirectory, type.Name, mainVersion >0?mainVersion.ToString("00"):"");
                var list = XmlSerializerHelper.LoadObjectFromXml<List<DbDataType>>(file);
                dbDataTypes.Add((type, mainVersion), list);
            }
            return dbDataTypes[(type, mainVersion)];
        }

        internal static List<DbDataType> GetDataTypes(Type type)
        {
            // Uses the same cache key and file as GetDataTypes(type, 0), so both overloads share
            // one loaded list.
            if (!dbDataTypes.ContainsKey((type, 0)))
            {
                var file = string.Format("{0}\\DataTypes\\{1}.xml", AppDomain.CurrentDomain.BaseDirectory, type.Name);
                var list = XmlSerializerHelper.LoadObjectFromXml<List<DbDataType>>(file);
                dbDataTypes.Add((type, 0), list);
            }
            return dbDataTypes[(type, 0)];
        }
    }
}
