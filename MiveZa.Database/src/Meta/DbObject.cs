/*
 * Base for named schema objects such as tables, views, columns, keys and scripts. The XmlInclude
 * attributes let XmlSerializer write and read these subtypes through this base type. Name is
 * normalized on set, and Alias falls back to Name, so both read consistently in lists and in
 * ToString.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace MiveZa.Database.Meta
{
    /// <summary>
    /// 数据库架构对象：如表、视图、以及相关属性
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Table))]
    [XmlInclude(typeof(View))]
    [XmlInclude(typeof(ProgramScript))]
    [XmlInclude(typeof(ForeignKey))]
    [XmlInclude(typeof(Column))]
    [XmlInclude(typeof(Key))]
    [XmlInclude(typeof(Index))]
    [XmlInclude(typeof(IndexColumn))]
    public class DbObject
    {
        string alias;

        string name;

        [Category("Descriptions")]
        [DescriptionAttribute("Alias")]
        public string Alias
        {
            get
            {
                // An unset or whitespace-only alias reads back as the current name.
                return string.IsNullOrWhiteSpace(this.alias) ? this.name : this.alias;
            }
            set
            {
                this.alias = value;
            }
        }

        [Category("Descriptions")]
        [DescriptionAttribute("Friendly description")]
        public string Description { get; set; }
        [Category("Descriptions")]
        [DescriptionAttribute("Name")]
        public string Name
        {
            get { return name; }
            set
            {
                // Null or empty input is ignored, so the previous name stays in place.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                name = value;
                //首个字符小写则转大写
                if (name[0] >= 'a' && name[0] <= 'z')
                {
                    name = name[0].ToString().ToUpper() + name.Substring(1);
                }
            }
        }

        /// <summary>
        /// Returns null when no name was ever set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
