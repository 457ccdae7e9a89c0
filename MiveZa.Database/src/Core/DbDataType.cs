/*
 * Describes one data type of a server, as read from its DataTypes XML file: name, length limits,
 * decimals, default value and value quote mark.
 */
namespace MiveZa.Database.Core
{
    public class DbDataType
    {
        public int DefaultLength { get; set; }
        public string DefaultValue { get; set; }
       
        public bool FixedLength { get; set; }
        public int MaxDecimals { get; set; }
        public int MaxLength { get; set; }
        public string Name { get; set; }
        public string ValueQuotMark { get; set; }
        
    }
}
