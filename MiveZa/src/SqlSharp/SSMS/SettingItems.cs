using System;
using System.IO;
using MiveZa.Xml;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.SSMS
{
    /// <summary>
    /// The user's settings, read from settings.xml beside the add-in when it is there.
    /// </summary>
    public class SettingItems
    {
        private static SettingItems _instance;

        public static SettingItems Instance
        {
            get { return _instance ?? (_instance = Load(Path.Combine(Paths.AddinRoot, "settings.xml"))); }
        }

        /// <summary>
        /// The author written into generated code.
        /// </summary>
        public string Author { get; set; } = Environment.UserName;

        /// <summary>
        /// Where the latest version number is asked for.
        /// </summary>
        public string UpdateUrl { get; set; } = "http://www.updates.example/software/getversion?id=sqlsharper2012";

        private static SettingItems Load(string file)
        {
            return File.Exists(file) ? XmlSerializerHelper.LoadObjectFromXml<SettingItems>(file) : new SettingItems();
        }
    }
}
