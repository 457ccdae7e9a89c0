using System;
using System.ComponentModel;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// DbObject
    /// </summary>
    [Serializable]
    public class DbObject
    {
        /// <summary>
        /// Gets and sets a friendly display name; falls back to <see cref="Name"/> when empty.
        /// </summary>
        [Description("Alias")]
        [Category("Descriptions")]
        public string Alias
        {
            // An empty or null alias falls back to Name, so Alias is only null or empty when Name
            // is too.
            get => string.IsNullOrEmpty(alias) ? name : alias;
            set => alias = value;
        }

        /// <summary>
        /// Gets and sets a friendly description of the db object.
        /// </summary>
        [Description("Friendly description")]
        [Category("Descriptions")]
        public string Description { get; set; }

        /// <summary>
        /// Gets and sets db object name.
        /// </summary>
        [Description("Name")]
        [Category("Descriptions")]
        public string Name
        {
            get => name;
            set
            {
                // Null or empty input is ignored and the previous name is kept, so a name once set
                // cannot be cleared through this setter.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                name = value;
                // Only a leading ASCII lowercase letter is capitalised, e.g. "order" becomes
                // "Order"; other first characters are kept as given.
                if (name[0] >= 'a' && name[0] <= 'z')
                {
                    name = name[0].ToString().ToUpper() + name.Substring(1);
                }
            }
        }

        string alias;

        string name;

        /// <summary>
        /// Return a string represents the db object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
