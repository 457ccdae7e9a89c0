using System.IO;
using System.Text;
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
            using (var output = new Utf8StringWriter())
            {
                transform.Transform(input, null, output);
                return output.ToString();
            }
        }

        /// <summary>
        /// Names UTF-8, in which the generated text is saved, in the encoding declarations of the output.
        /// </summary>
        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }
}
