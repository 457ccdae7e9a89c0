using MiveZa.Xml;

namespace MiveZa.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A deep copy of obj made by serializing it to XML and reading it back, so only what
        /// XmlSerializer writes (public read-write members) is copied.
        /// </summary>
        public static T CopyByXmlSerializer<T>(this T obj)
        {
            return XmlSerializerHelper.Copy(obj);
        }
    }
}
