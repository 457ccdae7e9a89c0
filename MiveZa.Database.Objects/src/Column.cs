/*
 * Describes one table or view column and normalises some inputs as they are assigned. Setting
 * DataType strips an "identity" suffix and turns on AutoIncrement. DefaultValue is unwrapped from
 * parentheses and unquoted when numeric. LengthOrSet routes one text value to either Length or
 * Set. Equals compares a chosen subset of fields, so two columns can differ in ordinal, placement
 * or auto-increment and still match.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace MiveZa.Database.Objects
{
    [Serializable]
    public class Column : DbObject
    {
        /// <summary>
        /// Greedy match from the first "(" to the last ")", capturing what lies between them; at
        /// least one character must sit inside.
        /// </summary>
        private const string RegexDefValue = @"\((.+)\)";
        private string def;
        private string type;

        public string After { get; set; }
        public bool AutoIncrement { get; set; }
        public string ColumnType { get; set; }

        public string DataType
        {
            get { return type; }
            set
            {
                type = value;
                // Only a match after position zero counts. "int identity" becomes "int" with
                // AutoIncrement set, while "identity" on its own is stored unchanged.
                if (type.IndexOf("identity") > 0)
                {
                    type = type.Split(' ')[0];
                    AutoIncrement = true;
                }
            }
        }

        public string DefaultValue
        {
            get { return def; }
            set { def = FormatDefaultValue(value); }
        }

        public bool IsPrimaryKey { get; set; }
        public int Length { get; set; }

        public string LengthOrSet
        {
            // Set wins whenever it is non-null, so a column with Set "'a','b'" reports that even
            // if Length is also filled.
            get { return Set ?? Length.ToString(); }
            set
            {
                int length;
                // "50" stores Length 50; any non-integer such as "'S','M'" goes to Set. A numeric
                // value leaves any earlier Set in place, and the getter still prefers it.
                if (!int.TryParse(value, out length))
                {
                    Set = value;
                }
                else
                {
                    Length = length;
                }
            }
        }

        public int No { get; set; }
        public bool Nullable { get; set; }

        [XmlIgnore]
        public string OriginalName { get; set; }

        public int Precision { get; set; }
        public int Scale { get; set; }
        public string Set { get; set; }

        public bool IsComputed { get; set; }

        /// <summary>
        /// This is an overload, not an override of object.Equals, so it is used only when called
        /// with a Column-typed argument. After, AutoIncrement, ColumnType, No, Alias, OriginalName
        /// and IsComputed are not compared.
        /// </summary>
        public bool Equals(Column column)
        {
            if (column == null)
                return false;

            return Name == column.Name &&
                   DataType == column.DataType &&
                   DefaultValue == column.DefaultValue &&
                   Description == column.Description &&
                   Nullable == column.Nullable &&
                   IsPrimaryKey == column.IsPrimaryKey &&
                   Length == column.Length &&
                   Precision == column.Precision &&
                   Scale == column.Scale &&
                   Set == column.Set;
        }

        private static string FormatDefaultValue(string value)
        {
            if (value == null || value.Trim().Length == 0)
                return value;

            // Each pass keeps only the text inside the outermost parentheses. "((0))" becomes
            // "(0)" and then "0". "(getdate())" stops at "getdate()", because the empty "()"
            // cannot match.
            while (Regex.IsMatch(value, RegexDefValue))
            {
                value = Regex.Match(value, RegexDefValue).Result("$1");
            }

            int number;
            // Quotes are dropped only when the unquoted text parses as an int. "'5'" becomes "5",
            // while "'abc'" keeps its quotes.
            if (int.TryParse(value.Replace("'", ""), out number))
                value = value.Replace("'", "");

            return value;
        }
    }
}
