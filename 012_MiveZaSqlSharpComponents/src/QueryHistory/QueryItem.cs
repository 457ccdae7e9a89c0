using System.Xml;
using System.Xml.Serialization;

namespace MiveZa.SqlSharp.Components.QueryHistory
{
    public class QueryItem
    {
        /// <summary>
        /// Excluded from XML; TextCData is what gets serialized under the QueryText element.
        /// </summary>
        [XmlIgnore]
        public string QueryText
        {
            get;set;
        }
        public string Server { get; set; }

        [XmlElement("QueryText")]
        public XmlNode TextCData
        {
            get;
            set;
        }
    }
}
