using System.Reflection;
using System.Resources;

namespace MiveZa.Localization
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The text of key in the resources baseName of assembly, for the current UI culture.
        /// </summary>
        public static string GetLocalText(this string key, string baseName, Assembly assembly)
        {
            return new ResourceManager(baseName, assembly).GetString(key);
        }
    }
}
