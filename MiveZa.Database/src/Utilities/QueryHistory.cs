/*
 * Shapes a list of executed SQL statements, each with its time, for XML serialization;
 * XmlSerializer skips Sql and writes the text through TextCData as a CDATA section in an element
 * named Sql.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace MiveZa.Database.Utilities
{
    public class QueryHistory
    {
        public string DatabaseUri { get; set; }

        public List<QueryRecord> Records { get; set; }
    }

    public class QueryRecord
    {
        public DateTime QueryTime { get; set; }

        [XmlIgnore()]
        public string Sql { get; set; }

        [XmlElement("Sql")]
        public XmlNode TextCData
        {
            get
            {
                var doc = new XmlDocument();
                // CDATA keeps characters such as < and & in the SQL as written instead of escaping
                // them.
                return doc.CreateCDataSection(Sql);
            }
            // On read, a missing node or null value becomes an empty string, never null.
            set => Sql = value?.Value ?? string.Empty;
        }
    }
}
