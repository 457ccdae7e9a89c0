/*
 * Value type for a server, database, schema and name path, plus the connection string that reaches
 * the object.
 */
namespace SqlSharp.Util
{
    public class DbObjectContext
    {
        public string Server { get; set; }

        public string Database { get; set; }

        public string Schema { get; set; }

        public string Name { get; set; }

        public string ConnectionString { get; set; }

        public override string ToString()
        {
            // For example, Server "srv", Database "Shop", Schema "dbo" and Name "Orders" give
            // "srv.Shop.dbo.Orders"; a null part becomes empty.
            return $"{Server}.{Database}.{Schema}.{Name}";
        }

        /// <summary>
        /// ConnectionString is left out of equality, which matches the four parts used in ToString
        /// and GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            var context = obj as DbObjectContext;
            if (null == context)
            {
                return false;
            }

            return Server == context.Server &&
                   Database == context.Database &&
                   Schema == context.Schema &&
                   Name == context.Name;
        }

        public override int GetHashCode()
        {
            // Equal contexts give the same string and therefore the same hash; the comparisons are
            // case-sensitive, so "Orders" and "orders" differ.
            return ToString().GetHashCode();
        }
    }
}
