/*
 * Holds the Access file extension and file-dialog filter, default ports for three servers, and the
 * invariant names of four ADO.NET providers.
 */
namespace MiveZa.Database.Core
{
    public class Constants
    {
        public const string ACCESS_EXTENSION = ".mdb";
        public const string ACCESS_FILTER = "Access(.mdb)|*.mdb";
        public const int DB2_PORT = 50000;
        public const int MY_SQL_PORT = 3306;
        public const string MsSqlProviderName = "System.Data.SqlClient";
        public const string MySqlProviderName = "MySql.Data.MySqlClient";
        public const string OleDbProviderName = "System.Data.OleDb";
        public const string OracleProviderName = "System.Data.OracleClient";
        public const int SYBASE_PORT = 5000;

    }
}
