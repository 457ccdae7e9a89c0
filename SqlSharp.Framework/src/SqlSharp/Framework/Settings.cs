/*
 * Saves settings as XML: Save serializes t into a string, then writes that text to storedPath. T
 * must be a class with a public parameterless constructor.
 */
using SqlSharp.Util;

namespace SqlSharp.Framework
{
    /// <summary>
    /// 设置基类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Settings<T> where T : class, new()
    {
        public void Save(T t, string storedPath)
        {
            string xml = MiveZa.Xml.XmlSerializerHelper.GetXmlStringFromObject<T>(t);
            MiveZa.IO.FileIO.WriteText(storedPath, xml); 
        }
    }
}
