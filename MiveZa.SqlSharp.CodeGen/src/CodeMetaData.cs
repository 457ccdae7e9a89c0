/*
 * Holds the metadata wrapper that the commands serialize to XML for the templates: CodeInfo pairs
 * a database object with server, database, author and creation date, and takes its author from the
 * static CodeSignature setting.
 */
namespace MiveZa.SqlSharp.CodeGen
{
    using System;
    using Database.Core;

    public static class CodeSignature
    {
        public static string Author { get; set; }
    }

    public class CodeInfo<T>
    {
        /// <summary>
        /// Author is copied from CodeSignature once, here, so changing that setting later affects
        /// only CodeInfo objects created afterwards.
        /// </summary>
        public CodeInfo()
        {
            CreateDate = DateTime.Now.ToShortDateString();
            DbProvider = "system.data.sqlclient";
            Author = CodeSignature.Author;
        }

        public CodeInfo(T t, string server, string db):this()
        {
            Meta = t;
            Server = server;
            Database = db;
        }

        public T Meta { get; set; }

        public string Author { get; set; }

        public string CreateDate { get; set; }

        public string Copyright { get; set; }

        public string Server { get; set; }

        public string Database { get; set; }

        public string DbProvider { get; set; }
    }
}
