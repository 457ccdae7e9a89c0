/*
 * Base for named schema items, supplying Name, Alias and Description. Name ignores null or empty
 * assignments and capitalises a leading lowercase ASCII letter. Alias falls back to Name when no
 * alias is set.
 */
using System;
using System.ComponentModel;
using System.Data.Common;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class DbObject
    {
        private string alias;
        private string name;

        [Description("Alias")]
        [Category("Descriptions")]
        public string Alias
        {
            get
            {
                // An alias of null or "" reports the current Name instead, so clearing the alias
                // restores the name.
                if (!string.IsNullOrEmpty(alias))
                    return alias;
                return name;
            }
            set { alias = value; }
        }

        [Description("Friendly description")]
        [Category("Descriptions")]
        public string Description { get; set; }

        [Category("Descriptions")]
        [Description("Name")]
        public string Name
        {
            get { return name; }
            set
            {
                // Null or empty leaves the previous name in place rather than clearing it.
                if (string.IsNullOrEmpty(value))
                    return;
                name = value;
                // Only ASCII a to z are changed: "orders" becomes "Orders", while "_id" or
                // "Éclair" are kept as given.
                if (name[0] >= 'a' && name[0] <= 'z')
                {
                    name =
                        name[0].ToString().ToUpper() + name.Substring(1);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
