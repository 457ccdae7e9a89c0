/*
 * Serializes an object of type T to XML and writes that text to the given path.
 */
using System.Runtime.InteropServices;
using MiveZa.IO;
using MiveZa.Xml;
namespace MiveZa.SqlSharp.SSMS
{
    /// <summary>
    /// for COM Interop
    /// </summary>
    [ComVisible(true)]
    public class Settings<T> where T:class,new ()
    {

        public void Save(T t, string storedPath)
        {
            FileIO.WriteText(storedPath, XmlSerializerHelper.GetXmlStringFromObject<T>(t));
        }
    }
}
