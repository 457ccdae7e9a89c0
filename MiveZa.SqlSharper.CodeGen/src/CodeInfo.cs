/*
 * Wraps one database object's metadata with author, creation date, server, database and provider
 * fields, so that the table and view menu items can serialize the whole wrapper to XML as template
 * input.
 */
using System;
using MiveZa.SqlSharp.SSMS;

namespace MiveZa.SqlSharper.CodeGen
{
    public class CodeInfo<T>
    {
        public CodeInfo()
        {
            Author =SettingItems.Instance.Author;
            CreateDate = DateTime.Now.ToShortDateString();
            DbProvider = "system.data.sqlclient";
        }

        /// <summary>
        /// Chaining to this() sets the author, date and provider defaults before the metadata and
        /// location are assigned.
        /// </summary>
        public CodeInfo(T t, string server, string db):this()
        {
            Meta = t;
            Server = server;
            Database = db;
        }

        public T Meta
        {
            get; set;
        }

        public string Author
        {
            get;
            set ;
        }

        public string CreateDate
        {
            get;
            set;
        }

        public string Copyright
        {
            get;
            set;
        }

        public string Server
        {
            get;
            set;
        }

        public string Database
        {
            get;
            set;
        }

        public string DbProvider
        {
            get;
            set;
        }
    }
}
