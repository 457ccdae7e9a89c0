// Stand-in for SMO's ServerConnection (Microsoft.SqlServer.ConnectionInfo): runs statements on a
// System.Data.SqlClient connection, splitting scripts into batches at GO lines as SMO does.
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Microsoft.SqlServer.Management.Common
{
    /// <summary>
    /// Runs a script batch by batch on the one SqlConnection it was given, opening it on first use
    /// and leaving it open. ExecuteWithResults gathers every batch's result sets into one DataSet
    /// named Table, Table1, Table2 and so on. ExecuteNonQuery returns only the last batch's count.
    /// </summary>
    public class ServerConnection
    {
        private static readonly Regex BatchSeparator =
            new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        public ServerConnection(SqlConnection sqlConnection)
        {
            SqlConnectionObject = sqlConnection;
        }

        public SqlConnection SqlConnectionObject { get; }

        public DataSet ExecuteWithResults(string sqlCommand)
        {
            var ds = new DataSet();
            foreach (var batch in Batches(sqlCommand))
            {
                using (var adapter = new SqlDataAdapter(batch, Open()))
                {
                    var part = new DataSet();
                    adapter.Fill(part);
                    while (part.Tables.Count > 0)
                    {
                        var table = part.Tables[0];
                        part.Tables.Remove(table);
                        table.TableName = "Table" + (ds.Tables.Count == 0 ? "" : ds.Tables.Count.ToString());
                        ds.Tables.Add(table);
                    }
                }
            }
            return ds;
        }

        public int ExecuteNonQuery(string sqlCommand)
        {
            var rows = 0;
            foreach (var batch in Batches(sqlCommand))
            {
                using (var cmd = new SqlCommand(batch, Open()))
                {
                    rows = cmd.ExecuteNonQuery();
                }
            }
            return rows;
        }

        private SqlConnection Open()
        {
            if (SqlConnectionObject.State != ConnectionState.Open)
                SqlConnectionObject.Open();
            return SqlConnectionObject;
        }

        private static IEnumerable<string> Batches(string script)
        {
            foreach (var batch in BatchSeparator.Split(script))
            {
                if (batch.Trim().Length > 0)
                    yield return batch;
            }
        }
    }
}
