using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace MiveZa.CodeGenerator
{
    /// <summary>
    /// Applies an XSLT file to an XML document given as text.
    /// </summary>
    public class XsltGenerator : IGenerator
    {
        public string GenerateFromFile(string templateFile, string data)
        {
            var transform = new XslCompiledTransform();
            transform.Load(templateFile, new XsltSettings(true, true), new XmlUrlResolver());
            using (var input = XmlReader.Create(new StringReader(data)))
            using (var output = new StringWriter())
            {
                transform.Transform(input, null, output);
                return output.ToString();
            }
        }
    }
}
