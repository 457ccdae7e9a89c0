/*
 * Holds a schema description (connection string, provider, name, tables, views and procedures) and
 * tracks whether it changed since it was last saved. Each property setter raises the modified
 * flag. Save writes the whole object as UTF-8 XML to a file and clears the flag. SetModified lets
 * callers set the flag directly. Only whole-property assignments mark a change; adding to or
 * editing items inside the lists does not. The XmlInclude attributes let the XML serializer write
 * the listed derived types.
 */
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
    [Serializable]
    [XmlInclude(typeof(Column))]
    [XmlInclude(typeof(TableMeta))]
    [XmlInclude(typeof(Table))]
    [XmlInclude(typeof(ProgramScript))]
    [XmlInclude(typeof(View))]
    public class DbMeta
    {
        private string connectionString;
        private string dbProvider;
        /// <summary>
        /// Shared dirty flag, written by every setter, by Save and by SetModified, and read through
        /// Modified.
        /// </summary>
        private bool modified;
        private string name;
        private List<ProgramScript> procedures;
        private List<TableMeta> tables;
        private List<View> views;

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Descriptions")]
        [Description("Database Connection String")]
        public string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                modified = true;
            }
        }

        [Description("Database Provider Name")]
        [Category("Descriptions")]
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
        /// Read-only, so the XML serializer, which handles only public read/write properties, does
        /// not write it to the file.
        /// </summary>
        [Browsable(false)]
        public bool Modified
        {
            get { return modified; }
        }

        [Description("Schema Name")]
        [Category("Descriptions")]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                modified = true;
            }
        }

        [Browsable(false)]
        public List<ProgramScript> Procedures
        {
            get { return procedures; }
            set
            {
                procedures = value;
                modified = true;
            }
        }

        [Browsable(false)]
        public List<TableMeta> Tables
        {
            get { return tables; }
            set
            {
                tables = value;
                modified = true;
            }
        }

        [Browsable(false)]
        public List<View> Views
        {
            get { return views; }
            set
            {
                views = value;
                modified = true;
            }
        }

        public void Save(string fileName)
        {
            // Serializes this whole instance, including the Tables, Views and Procedures lists,
            // before anything is written to disk.
            var xml = XmlSerializerHelper.GetXmlStringFromObject(this);
            FileIO.WriteText(fileName, xml, Encoding.UTF8);
            // Cleared only after the write call returns, so if serialization or the write throws,
            // the instance stays marked as modified.
            modified = false;
        }

        /// <summary>
        /// Lets callers reset the flag without saving, or force it on, since Modified has no
        /// setter.
        /// </summary>
        public void SetModified(bool hasModified)
        {
            modified = hasModified;
        }

        /// <summary>
        /// Returns the raw field, which is null until Name is assigned.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
