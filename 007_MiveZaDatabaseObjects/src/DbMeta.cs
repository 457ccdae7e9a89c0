using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml.Serialization;
using MiveZa.IO;
using MiveZa.Xml;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// A file base class to handle tables of a database.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(TableMeta))]
    [XmlInclude(typeof(ProgramScript))]
    [XmlInclude(typeof(View))]
    [XmlInclude(typeof(Column))]
    [XmlInclude(typeof(Table))]
    public class DbMeta
    {
        string connectionString;

        /// <summary>
        /// Sets or gets connection string of the database server.
        /// </summary>
        [Category("Descriptions")]
        [Description("Database Connection String")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public string ConnectionString
        {
            get => connectionString;
            set
            {
                connectionString = value;
                // Each setter marks the meta modified, even when the new value equals the old one.
                modified = true;
            }
        }

        string dbProvider;

        /// <summary>
        /// Sets or gets database server provider.
        /// </summary>
        [Category("Descriptions")]
        [Description("Database Provider Name")]
        public string DbProvider
        {
            get { return dbProvider; }
            set
            {
                dbProvider = value;
                modified = true;
            }
        }

        /// <summary>
        /// Cleared only by Save or SetModified. Adding to or removing from the returned lists does
        /// not set it; only assigning a whole list does.
        /// </summary>
        bool modified;

        /// <summary>
        /// Gets a value indicates whether the database has been modified since last save.
        /// </summary>
        [Browsable(false)]
        public bool Modified => modified;

        string name;

        /// <summary>
        /// Gets or sets name of the database.
        /// </summary>
        [Category("Descriptions")]
        [Description("Schema Name")]
        public string Name
        {
            get => name;
            set
            {
                name = value;
                modified = true;
            }
        }

        List<ProgramScript> procedures;

        /// <summary>
        /// Gets and sets stored procedures of a db instance.
        /// </summary>
        [Browsable(false)]
        public List<ProgramScript> Procedures
        {
            // Unlike Database, these lists are not created on demand and are null until assigned.
            get => procedures;
            set
            {
                modified = true;
                procedures = value;
            }
        }

        List<TableMeta> tables;

        /// <summary>
        /// Gets or sets tables of the database.
        /// </summary>
        [Browsable(false)]
        public List<TableMeta> Tables
        {
            get => tables;
            set
            {
                modified = true;
                tables = value;
            }
        }

        List<View> views;

        /// <summary>
        /// Gets and sets the views of a db instance;
        /// </summary>
        [Browsable(false)]
        public List<View> Views
        {
            get => views;
            set
            {
                modified = true;
                views = value;
            }
        }

        /// <summary>
        /// Save database meta to a file.
        /// </summary>
        /// <param name="fileName">file path</param>
        public void Save(string fileName)
        {
            var content = XmlSerializerHelper.GetXmlStringFromObject(this);
            FileIO.WriteText(fileName, content, Encoding.UTF8);
            // Cleared only after the file write returns, so if serialisation or writing throws,
            // the meta stays marked modified.
            modified = false;
        }

        /// <summary>
        /// Set modify status.
        /// </summary>
        /// <param name="hasModified"></param>
        public void SetModified(bool hasModified)
        {
            // Lets callers record changes made inside the lists, which no setter sees, or reset
            // the flag after loading.
            modified = hasModified;
        }

        /// <summary>
        /// Gets name of current database.
        /// </summary>
        public override string ToString()
        {
            // Returns the raw field, so an unnamed meta yields null.
            return name;
        }
    }
}
