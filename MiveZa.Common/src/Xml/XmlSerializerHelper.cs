/*
 * Converts objects to indented UTF-8 XML text and back, reads them from XML files, and deep-copies
 * them through a serialize and deserialize round trip; each call builds its own XmlSerializer, so
 * the methods share no state.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MiveZa.Xml
{
    /// <summary>
    /// Turns objects into XML text and back with XmlSerializer.
    /// </summary>
    public static class XmlSerializerHelper
    {
        public static string GetXmlStringFromObject(this object obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            // No byte order mark is written, so the returned string has no leading U+FEFF
            // character.
            var settings = new XmlWriterSettings {Indent = true, Encoding = new UTF8Encoding(false)};
            using (var stream = new MemoryStream())
            {
                // Disposing the writer flushes it, and only after that does ToArray see the whole
                // document.
                using (var writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static string GetXmlStringFromObject<T>(T obj)
        {
            return GetXmlStringFromObject((object) obj);
        }

        public static T LoadObjectFromXml<T>(string path)
        {
            using (var reader = File.OpenRead(path))
            {
                return (T) new XmlSerializer(typeof (T)).Deserialize(reader);
            }
        }

        public static T LoadObjectFromXmlString<T>(string text)
        {
            using (var reader = new StringReader(text))
            {
                return (T) new XmlSerializer(typeof (T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Only what XmlSerializer writes, the public read/write members, carries over into the
        /// copy.
        /// </summary>
        public static T Copy<T>(T obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                // Rewind the stream, or Deserialize would start reading at its end.
                stream.Position = 0;
                return (T) serializer.Deserialize(stream);
            }
        }
    }
}
