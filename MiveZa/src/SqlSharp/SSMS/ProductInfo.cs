/*
 * Carries a settable product name and the SQL client provider name.
 */
using MiveZa.SqlSharp.Components;

namespace MiveZa.SqlSharp.SSMS
{
    public class ProductInfo
    {
        public string ProductName { get; set; }

        public const string DbProviderFactory = "System.Data.SqlClient";
    }
}
