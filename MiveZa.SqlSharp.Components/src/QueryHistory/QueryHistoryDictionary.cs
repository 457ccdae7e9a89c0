/*
 * QueryItem pairs a server name with query text and serializes to XML with the text held in a
 * CDATA section. QueryHistoryDictionary keeps, for each server, a queue of distinct query texts
 * capped at MaxSize, evicting the oldest when a new text arrives at a full queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace MiveZa.SqlSharp.Components.QueryHistory
{
    public class QueryItem
    {
        public string Server { get; set; }

        private string _queryText;
        
        /// <summary>
        /// Hidden from XmlSerializer so the text is written only once, through TextCData.
        /// </summary>
        [XmlIgnore]
        public string QueryText
        {
            get { return _queryText; }
            set
            {
                _queryText = value;
            }
        }

        [XmlElement("QueryText")]
        public XmlNode TextCData
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                // The serializer writes this node as the QueryText element, so the query is stored
                // as CDATA and characters like < need no escaping.
                return doc.CreateCDataSection(_queryText);
            }
            set
            {
                // On deserialization the node's Value is the raw CDATA text.
                _queryText = value.Value;
            }
        }
    }

    public class QueryHistoryDictionary : Dictionary<string, Queue<string>>
    {
        static QueryHistoryDictionary _instance;

        public QueryHistoryDictionary()
        {
            MaxSize = 10;
        }

        public static QueryHistoryDictionary Instance
        {
            get { return _instance ?? (_instance = new QueryHistoryDictionary()); }
        }

        public int MaxSize { get; set; }

        public void Add(QueryItem item)
        {
            Queue<string> queue = ContainsKey(item.Server) ? this[item.Server] : null;
            if(queue == null)
            {
                queue= new Queue<string>();
                base.Add(item.Server, queue);
            }
            else if (queue.Count == MaxSize && queue.All(m => m != item.QueryText))
            {
                // Eviction happens only when the queue is full and the text is new, so a repeat
                // never drops an entry. With MaxSize 10 and 10 entries, a new text dequeues the
                // oldest and the count stays 10.
                queue.Dequeue();
            }
            // A duplicate is not re-added and keeps its original position in the queue.
            if(queue.All(m=>m!=item.QueryText) )
                queue.Enqueue(item.QueryText);
        }

        public IEnumerable<string> Select(string server)
        {
            // An empty sequence for a server with no history.
            return !ContainsKey(server) ? Enumerable.Empty<string>() : this[server];
        }
    }
}
