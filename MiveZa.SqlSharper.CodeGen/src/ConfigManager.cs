/*
 * Loads the template folder list from an XML config file in the executing assembly's directory. It
 * then expands the %approot% and %mydoc% placeholders in each location and calls
 * EnsureMajorGroupFolders on every folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MiveZa.SqlSharp.CodeGen;
using MiveZa.Xml;

namespace MiveZa.SqlSharper.CodeGen
{
    public class ConfigManager
    {
        private List<TemplateFolder> _folders;
        /// <summary>
        /// Assembly directory, set at the start of each load and read by FormatLocation, so it must
        /// be assigned before any location is formatted.
        /// </summary>
        private string _root;
        public List<TemplateFolder> LoadTemplateFolders()
        {
            _root = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var file = Path.Combine(_root, @"config\code templates.xml");
            // A missing config yields null rather than an empty list, and callers check for null.
            if (!File.Exists(file))
                return null;
            _folders = XmlSerializerHelper.LoadObjectFromXml<List<TemplateFolder>>(file);
            _folders.ForEach(f=>
                            {
                                f.Location = FormatLocation(f.Location);
                                f.EnsureMajorGroupFolders();
                            });
            return _folders;
        }

        private string FormatLocation(string location)
        {
            // Matching is case-sensitive: "%approot%\templates" becomes the assembly directory
            // plus "\templates", while "%AppRoot%" stays as written.
            return location.Replace("%approot%", _root).Replace("%mydoc%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
        }
    }
}
