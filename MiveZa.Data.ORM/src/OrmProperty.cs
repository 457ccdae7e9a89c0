namespace MiveZa.Data.ORM
{
    /// <summary>
    /// Pairs a property name with its ColumnAttribute.
    /// </summary>
    public class OrmProperty
    {
        public string Name { get; set; }
        public ColumnAttribute ColumnInfo { get; set; }
    }
}
