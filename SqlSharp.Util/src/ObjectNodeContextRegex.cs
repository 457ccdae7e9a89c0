using System.Text.RegularExpressions;

namespace SqlSharp.Util
{
    /// <summary>
    /// Patterns for the Context of Object Explorer nodes, such as
    /// "Server[@Name='s']/Database[@Name='d']/Table[@Name='t' and @Schema='dbo']" or
    /// "Server[@Name='s']/Database[@Name='d']/Folder[@Name='Tables']".
    /// </summary>
    public static class ObjectNodeContextRegex
    {
        private const string Db = @"^Server\[@Name='(?<Server>[^']*)'\]/Database\[@Name='(?<Database>[^']*)'\]";

        public static readonly Regex TableRegex = Object("Table");
        public static readonly Regex ViewRegex = Object("View");
        public static readonly Regex SpRegex = Object("StoredProcedure");
        public static readonly Regex TableFolderRegex = Folder("Tables");
        public static readonly Regex ViewFolderRegex = Folder("Views");
        public static readonly Regex SpFolderRegex = Folder("Stored Procedures");

        /// <summary>
        /// The database node itself.
        /// </summary>
        public static readonly Regex DbRegex = new Regex(Db + "$");

        /// <summary>
        /// The database node or any node under it.
        /// </summary>
        public static readonly Regex DbRegexStart = new Regex(Db);

        private static Regex Object(string kind)
        {
            return new Regex(string.Format(@"{0}/{1}\[@Name='(?<{1}>[^']*)' and @Schema='(?<Schema>[^']*)'\]$", Db, kind));
        }

        private static Regex Folder(string name)
        {
            return new Regex(string.Format(@"{0}/Folder\[@Name='{1}'", Db, name));
        }
    }
}
