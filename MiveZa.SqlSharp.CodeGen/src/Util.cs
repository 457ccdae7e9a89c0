using System.IO;

namespace MiveZa.SqlSharp.CodeGen
{
    public static class Util
    {
        public static readonly ConfigManager ConfigManager = new ConfigManager();

        public static readonly MiveZa.CodeGenerator.IGenerator CodeGenerator = new MiveZa.CodeGenerator.XsltGenerator();

        /// <summary>
        /// The folder of the group's templates in a template folder.
        /// </summary>
        public static string GetCodeTemplateDir(string location, string group)
        {
            return Path.Combine(location, TemplateFolder.Groups[group]);
        }
    }
}
