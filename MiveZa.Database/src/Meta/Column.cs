/*
 * Describes one column of a table or view and normalizes two values as they are set. A data type
 * containing the word identity is cut to its first word and marks the column auto-increment. A
 * default value loses its wrapping parentheses, and loses its quotes when the rest is an integer.
 * Equals compares these normalized values, so defaults read as "((0))" and "0" count as equal.
 * Table.Equals relies on this comparison for each column.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Column : DbObject
    {
        /// <summary>
        /// Matches a value wrapped in one outer pair of parentheses whose inner parentheses
        /// balance. The d group counts nesting depth, and quoted runs are skipped whole. Group 1 is
        /// the inside. "(0)+(1)" does not match, because its inner ")+(" would close a level that
        /// was never opened.
        /// </summary>
        private const string RegexDefaultValue = @"^\(((?>'[^']*'|[^()']+|\((?<d>)|\)(?<-d>))*(?(d)(?!)))\)$";

        private string defaultValue;
        private string dataType;

        public bool AutoIncrement { get; set; }

        public string ColumnType { get; set; }

        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
                // A match at index 0 is not counted, so the word must follow the type. For
                // example, "int identity(1,1)" becomes "int" with AutoIncrement true. The value
                // must not be null, because IndexOf is called on it. A type without identity
                // leaves AutoIncrement as it was.
                if (this.dataType.IndexOf("identity") > 0)
                {
                    this.dataType = this.dataType.Split(' ')[0];
                    this.AutoIncrement = true;
                }
            }
        }

        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
            set
            {
                // The value is normalized on every set, so the getter and Equals only ever see the
                // peeled form.
                this.defaultValue = FormatDefaultValue(value);
            }
        }

        public bool IsPrimaryKey { get; set; }

        public bool IsComputed { get; set; }

        public int Length { get; set; }

        public int No { get; set; }

        public bool Nullable { get; set; }

        public int Precision { get; set; }

        public int Scale { get; set; }
        public string Set { get; set; }

        /// <summary>
        /// This value is kept out of XML output, so it is lost in a serialize and load round trip.
        /// </summary>
        [XmlIgnore]
        public string OriginalName { get; set; }

        /// <summary>
        /// AutoIncrement, IsComputed, ColumnType, No and Alias are not compared. This overload does
        /// not override object.Equals.
        /// </summary>
        public bool Equals(Column column)
        {
            if (column == null)
                return false;

            return this.Name == column.Name
                && this.DataType == column.DataType
                && this.DefaultValue == column.DefaultValue
                && this.Description == column.Description
                && this.Nullable == column.Nullable
                && this.IsPrimaryKey == column.IsPrimaryKey
                && this.Length == column.Length
                && this.Precision == column.Precision
                && this.Scale == column.Scale
                && this.Set == column.Set;
        }

        /// <summary>
        /// Peels parentheses that wrap the whole value, so "((0))" becomes "0" and
        /// "(dateadd(day,(1),getdate()))" becomes "dateadd(day,(1),getdate())", and drops quotes
        /// when the rest is an integer, so "('5')" becomes "5".
        /// </summary>
        private static string FormatDefaultValue(string value)
        {
            // Null, empty or whitespace-only input is returned unchanged.
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            // Each pass peels one layer, so "((0))" becomes "(0)" and then "0". The loop stops
            // once no wrapping pair spans the whole value.
            while (Regex.IsMatch(value, RegexDefaultValue))
            {
                value = Regex.Match(value, RegexDefaultValue).Result("$1");
            }

            int number;
            // Quotes are removed only when the unquoted text parses as an int. "'5'" becomes "5",
            // while "'abc'" keeps its quotes.
            if (int.TryParse(value.Replace("'", ""), out number))
            {
                value = value.Replace("'", "");
            }

            return value;
        }
    }
}
