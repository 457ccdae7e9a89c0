/*
 * Loads the list of template folders from config\code templates.xml beside the executing assembly,
 * expands the location placeholders in each folder and caches the list for later calls.
 */
namespace MiveZa.SqlSharp.CodeGen
{
    using System.IO;
    using System.Collections.Generic;
    using System.Reflection;
    using System;
    using Xml;

    public class ConfigManager
    {
        private List<TemplateFolder> _folders;

        private string _root;

        public List<TemplateFolder> LoadTemplateFolders()
        {
            if (_folders != null)
            {
                return _folders;
            }
            _root = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var config = Path.Combine(_root, @"config\code templates.xml");
            // A missing file returns null without caching anything, so the next call looks for the
            // file again.
            if(!File.Exists(config))
            {
                return null;
            }
            _folders = XmlSerializerHelper.LoadObjectFromXml<List<TemplateFolder>>(config);
            _folders.ForEach(f =>
                                 {
                                     f.Location = FormatLocation(f.Location);
                                     f.EnsureMajorGroupFolders();
                                 });
            return _folders;
        }

        /// <summary>
        /// %approot% becomes the assembly's directory and %mydoc% the user's Personal folder; for
        /// example, %approot%\Templates becomes that directory followed by \Templates.
        /// </summary>
        private string FormatLocation(string location)
        {
            return location.Replace("%approot%", _root).Replace("%mydoc%",Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }
    }
}
