/*
 * Keeps a newest-first list of executed SQL for one database, stored as an XML file named after
 * the database URI in a base directory. The constructor loads that file if it exists and otherwise
 * starts empty. AddQuery drops earlier entries equal to the new text, ignoring whitespace and
 * case. It then trims the oldest entry at capacity, inserts the new one at the front and rewrites
 * the whole file. GetQueriesByPage reads only the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using MiveZa.Database.Meta;

namespace MiveZa.Database.Utilities
{
    public class QueryHistoryManager
    {
        private readonly int _capacity;
        private readonly string _filePath;
        private readonly QueryHistory _queryHistory;
        /// <summary>
        /// This compiled pattern is shared by all instances and used only for comparing queries.
        /// </summary>
        private static readonly Regex WhiteSpaceRegex = new Regex(@"\s+", RegexOptions.Compiled);

        /// <summary>
        /// Capacity bounds the list; the two-argument constructor leaves it at 0, which is no bound.
        /// </summary>
        public QueryHistoryManager(string baseDir, int capacity, string databaseUri)
            : this(baseDir, databaseUri)
        {
            _capacity = capacity;
        }

        /// <summary>
        /// Without a capacity, AddQuery keeps every record.
        /// </summary>
        public QueryHistoryManager(string baseDir,string databaseUri)
        {
            // Colons and slashes become underscores, so "sqlite:/data/app.db" gives
            // "sqlite__data_app.db_history.xml". Other characters, such as backslashes, pass
            // through unchanged.
            _filePath = Path.Combine(baseDir, $"{databaseUri.Replace(":", "_").Replace("/", "_")}_history.xml");
            // A loaded history carries only Records, because the file stores just the list;
            // DatabaseUri stays null in that case.
            var history = LoadHistory();
            if (history == null)
            {
                history = new QueryHistory();
                history.DatabaseUri = databaseUri;
                history.Records = new List<QueryRecord>();
            }
            _queryHistory = history;
        }

        public void AddQuery(string sql)
        {
            // Removing equal entries first makes a repeated query move to the front with a new
            // time instead of appearing twice.
            _queryHistory.Records.RemoveAll(r => IsSqlEquals(r.Sql, sql)); // Remove duplicates
            var record = new QueryRecord {QueryTime = DateTime.Now, Sql = sql};
            // At most one entry is removed per call. A file loaded with more entries than the
            // capacity therefore stays that large.
            if (_capacity > 0 && _queryHistory.Records.Count >= _capacity)
            {
                _queryHistory.Records.RemoveAt(_queryHistory.Records.Count - 1);
            }
            _queryHistory.Records.Insert(0, record); // Insert at the beginning
            SaveHistory();
        }

        private static bool IsSqlEquals(string sql1, string sql2)
        {
            // Null or empty SQL never matches, so such entries are not deduplicated.
            if (string.IsNullOrEmpty(sql1) || string.IsNullOrEmpty(sql2))
            {
                return false;
            }

            // All whitespace is removed, not only collapsed. "SELECT *  FROM t" and "select * from
            // t" match, and so do "SELECT a" and "SELECTa".
            var s1 = WhiteSpaceRegex.Replace(sql1, "").Trim();
            var s2 = WhiteSpaceRegex.Replace(sql2, "").Trim();
            return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Pages are numbered from 1. Page 3 with size 10 skips 20 records and takes up to 10. A
        /// page past the end gives an empty list that still reports the total.
        /// </summary>
        public PagedList<QueryRecord> GetQueriesByPage(int pageNumber, int pageSize)
        {
            if (pageNumber < 1 || pageSize < 1)
            {
                throw new ArgumentException("Page number and page size must be greater than 0.");
            }

            var totalRecords = _queryHistory.Records.Count;
            var records = _queryHistory.Records
                                       .Skip((pageNumber - 1) * pageSize)
                                       .Take(pageSize)
                                       .ToList();

            return new PagedList<QueryRecord>
                   {
                       PageNumber = pageNumber,
                       PageSize = pageSize,
                       TotalRecords = totalRecords,
                       Records = records
                   };
        }


        private void SaveHistory()
        {
            // Only the record list is written, not DatabaseUri. StreamWriter replaces the existing
            // file.
            var serializer = new XmlSerializer(typeof(List<QueryRecord>));
            var directory = Path.GetDirectoryName(_filePath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (var writer = new StreamWriter(_filePath))
            {
                serializer.Serialize(writer, _queryHistory.Records);
            }
        }

        private QueryHistory LoadHistory()
        {
            // A missing file gives null, which makes the constructor start a new history.
            if (!File.Exists(_filePath))
            {
                return null;
            }

            var serializer = new XmlSerializer(typeof(List<QueryRecord>));
            using (var reader = new StreamReader(_filePath))
            {
                return new QueryHistory {Records = (List<QueryRecord>)serializer.Deserialize(reader)};
            }
        }
    }
}
