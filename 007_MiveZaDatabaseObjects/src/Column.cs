using System.Xml.Serialization;

namespace MiveZa.Database.Objects
{
    /// <summary>
    /// Table column object.
    /// </summary>
    [System.Serializable]
    public class Column : DbObject
    {
        /// <summary>
        /// Gets and sets an column specifing after to adjust the order.May useful to modify an exisiting table.
        /// </summary>
        public string After { get; set; }

        /// <summary>
        /// Also set by DataType when the type text carries an identity clause.
        /// </summary>
        bool auto;

        /// <summary>
        /// Gets and sets whether the column is identity or auto-increment.
        /// </summary>
        public bool AutoIncrement
        {
            get => auto;
            set => auto = value;
        }

        /// <summary>
        /// Gets and sets csharp data types of .net framework.e.g. string | int | DateTime ....
        /// </summary>
        public string ColumnType { get; set; }

        string type;

        /// <summary>
        /// Gets and sets underlying database data type.e.g. nvarchar | int | bool ...
        /// </summary>
        public string DataType
        {
            get => type;
            set
            {
                // The value must not be null, since IndexOf is called on it.
                type = value;
                // A type such as "int identity(1,1)" is cut to its first space-separated word,
                // "int", and marks the column auto-increment. A type without identity leaves
                // AutoIncrement as it was.
                if (type.IndexOf("identity") > 0)
                {
                    type = type.Split(' ')[0];
                    auto = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets default value of the column. 
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets and sets a value indicate whether the column is primary key of the table.
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Gets and sets the length.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Gets and sets the length, or the enum set when the value is not an integer.
        /// </summary>
        public string LengthOrSet
        {
            // Set wins when present; otherwise Length's text is returned, e.g. "50", and an unset
            // length reads "0".
            get => Set ?? Length.ToString();
            set
            {
                // "50" goes to Length, and anything else, e.g. "'a','b'", goes to Set. Neither
                // branch clears the other property, so once Set holds a value a later number does
                // not change what the getter returns.
                if (!int.TryParse(value, out int len))
                {
                    Set = value;
                }
                else
                {
                    Length = len;
                }
            }
        }

        /// <summary>
        /// Gets ans sets column number indicating its sequence.
        /// </summary>
        public int No { get; set; }

        /// <summary>
        /// Gets and sets whether the column is null-able.
        /// </summary>
        public bool Nullable { get; set; }

        /// <summary>
        /// Gets ans sets original name which is useful when column is re-named.
        /// </summary>
        [XmlIgnore]
        public string OriginalName { get; set; }

        /// <summary>
        /// 精度
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Gets ans sets the scale.
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// Gets ans sets a sql enum set when the column data type is enum.
        /// </summary>
        public string Set { get; set; }

        /// <summary>
        /// Tests whether the column is identical to another.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool Equals(Column column)
        {
            // This overload does not override object.Equals, so List.Contains and dictionaries
            // still compare columns by reference.
            if (column == null)
            {
                return false;
            }
            // Strings compare case-sensitively, with Name already capitalised by its setter.
            // Alias, AutoIncrement, ColumnType, No, After and OriginalName are not compared.
            return Name == column.Name
                && DataType == column.DataType
                && DefaultValue == column.DefaultValue
                && Description == column.Description
                && Nullable == column.Nullable
                && IsPrimaryKey == column.IsPrimaryKey
                && Length == column.Length
                && Precision == column.Precision
                && Scale == column.Scale
                && Set == column.Set;
        }
    }
}
