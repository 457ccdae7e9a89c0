/*
 * Runs SQL through ADO.NET provider factories as non-query, scalar, reader or DataSet calls, with
 * or without parameters and transactions. A helper works in one of two modes: with a factory and
 * connection string it opens a new connection per call, and with an external connection it reopens
 * that connection when needed and leaves it open. Short overloads fill in command type, timeout or
 * an empty parameter list and fall through to the params overloads, which validate, choose the
 * connection and hand off to the private Run methods; PrepareCommand binds connection,
 * transaction, type and parameters for them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace MiveZa.Data
{
    public class DbHelper
    {
        /// <summary>
        /// Used only in factory mode, for each new connection.
        /// </summary>
        private readonly string connectionString;
        /// <summary>
        /// Set by every constructor except the parameterless one; builds connections in factory
        /// mode and data adapters in both modes.
        /// </summary>
        private readonly DbProviderFactory dbProviderFactory;
        /// <summary>
        /// When set, every call runs on this connection and none of them disposes it.
        /// </summary>
        private readonly DbConnection externalConnection;

        /// <summary>
        /// Leaves the factory, connection string and connection unset, so any call that opens a
        /// connection or creates an adapter throws.
        /// </summary>
        public DbHelper()
        {
        }

        /// <param name="connectionString">Database connection string</param>
        public DbHelper(DbProviderFactory dbProviderFactory, string connectionString)
        {
            this.dbProviderFactory = dbProviderFactory;
            this.connectionString = connectionString;
            // The framework's providers are registered under their factory's namespace, e.g. System.Data.SqlClient.
            DbProviderName = dbProviderFactory?.GetType().Namespace;
        }

        public DbHelper(string providerName, string connectionString)
            : this(DbProviderFactories.GetFactory(providerName), connectionString)
        {
            // Replaces the namespace-derived name from the chained constructor with the name the
            // caller gave.
            DbProviderName = providerName;
        }

        public DbHelper(DbConnection connection)
        {
            externalConnection = connection;
            // The factory comes from the connection, so adapters match its provider;
            // DbProviderName stays null in this mode.
            dbProviderFactory = DbProviderFactories.GetFactory(connection);
        }

        public string DbProviderName { get; }

        /// <summary>
        /// Null in external-connection mode even though the factory is set there.
        /// </summary>
        public DbProviderFactory DbProvider => externalConnection == null ? dbProviderFactory : null;

        #region Adds pameter

        public void AddInParameter(DbCommand cmd, string parameterName, DbType dbType, object value)
        {
            // Defaults nullable to true.
            AddInParameter(cmd, parameterName, dbType, true, value);
        }

        /// <summary>
        ///     Adds the in parameter.
        /// </summary>
        public void AddInParameter(DbCommand cmd, string parameterName, DbType dbType, bool nullable, object value)
        {
            if (value == null)
            {
                // Null becomes DBNull so the provider sends SQL NULL instead of getting a
                // parameter with no value.
                value = DBNull.Value;
            }

            var param = cmd.CreateParameter();
            param.DbType = dbType;
            param.ParameterName = parameterName;
            param.Value = value;
            param.Direction = ParameterDirection.Input;
            param.IsNullable = nullable;

            cmd.Parameters.Add(param);
        }

        public void AddOutParameter(DbCommand cmd, string parameterName, DbType dbType, int size)
        {
            var param = cmd.CreateParameter();
            param.DbType = dbType;
            param.ParameterName = parameterName;
            // Size bounds the value the provider returns for variable-length types such as
            // strings.
            param.Size = size;
            param.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(param);
        }

        public void AddParameterCollection(DbCommand cmd, DbParameterCollection dbParameterCollection)
        {
            foreach (DbParameter dbParameter in dbParameterCollection)
            {
                // Parameters are added as the same objects, not copies.
                cmd.Parameters.Add(dbParameter);
            }
        }

        public void AddReturnParameter(DbCommand cmd, string parameterName, DbType dbType)
        {
            var param = cmd.CreateParameter();
            param.DbType = dbType;
            param.ParameterName = parameterName;
            param.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(param);
        }

        #endregion

        public DbTransaction BeginTransaction()
        {
            // In factory mode this opens a new connection that only the transaction references;
            // the transactional overloads then run on transaction.Connection.
            return GetOpenedConnection().BeginTransaction();
        }

        #region ExecuteDataSet

        public DataSet ExecuteDataSet(DbTransaction transaction, string commandText, CommandType commandType)
        {
            // Passing null binds to the params overload with no parameters, and PrepareCommand
            // skips a null list.
            return ExecuteDataSet(transaction, commandText, commandType, null);
        }

        public DataSet ExecuteDataSet(DbTransaction transaction, string commandText)
        {
            return ExecuteDataSet(transaction, commandText, CommandType.Text);
        }

        public DataSet ExecuteDataSet(string commandText, CommandType commandType, int timeout)
        {
            return ExecuteDataSet(commandText, commandType, timeout, null);
        }

        public DataSet ExecuteDataSet(string commandText, CommandType commandType)
        {
            // Resolves to the params overload without a timeout, which passes 0, so the provider's
            // default timeout applies.
            return ExecuteDataSet(commandText, commandType, null);
        }

        public DataSet ExecuteDataSet(string commandText)
        {
            return ExecuteDataSet(commandText, CommandType.Text);
        }

        /// <summary>
        /// Uses the factory, which an external connection's helper takes from its connection.
        /// </summary>
        public DataSet ExecuteDataSet(DbCommand cmd)
        {
            // Fill opens and closes a closed connection itself and leaves an open one open;
            // commands from GetSqlStringCommand arrive already open.
            using (var da = dbProviderFactory.CreateDataAdapter())
            {
                da.SelectCommand = cmd;
                var ds = new DataSet();
                da.Fill(ds);
                return ds;
            }
        }

        public DataSet ExecuteDataSet(DbCommand cmd, DbTransaction t)
        {
            // cmd must already have a connection, or this Close throws; the rebinding matches
            // ExecuteNonQuery(DbCommand, DbTransaction).
            if (cmd.Connection != t.Connection) cmd.Connection.Close();
            cmd.Connection = t.Connection;
            cmd.Transaction = t;
            using (var da = dbProviderFactory.CreateDataAdapter())
            {
                da.SelectCommand = cmd;
                var ds = new DataSet();
                da.Fill(ds);
                return ds;
            }
        }

        #endregion

        #region ExecuteNonQuery

        public int ExecuteNonQuery(DbTransaction transaction, string commandText)
        {
            return ExecuteNonQuery(transaction, commandText, CommandType.Text);
        }

        public int ExecuteNonQuery(DbTransaction transaction, string commandText, CommandType commandType)
        {
            // Timeout 0 keeps the provider's default, since RunNonQuery only applies positive
            // values.
            return ExecuteNonQuery(transaction, commandText, commandType, 0);
        }

        public int ExecuteNonQuery(string commandText)
        {
            return ExecuteNonQuery(commandText, CommandType.Text);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType)
        {
            return ExecuteNonQuery(commandText, commandType, null);
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType, int timeout)
        {
            return ExecuteNonQuery(commandText, commandType, timeout, null);
        }

        public int ExecuteNonQuery(DbCommand cmd)
        {
            // The command's connection stays open after the call.
            return cmd.ExecuteNonQuery();
        }

        public int ExecuteNonQuery(DbCommand cmd, DbTransaction t)
        {
            // The command's own connection is closed before switching to the transaction's
            // connection, unless it is that connection, whose close would end the transaction.
            if (cmd.Connection != t.Connection) cmd.Connection.Close();
            cmd.Connection = t.Connection;
            cmd.Transaction = t;
            return cmd.ExecuteNonQuery();
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        ///     executes a transactional query and returns a forward-only IDataReader wrapper object
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="commandText">query statement</param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(DbTransaction transaction, string commandText)
        {
            return ExecuteReader(transaction, commandText, CommandType.Text);
        }

        public DbDataReader ExecuteReader(DbTransaction transaction, string commandText, CommandType commandType)
        {
            return ExecuteReader(transaction, commandText, commandType, null);
        }

        public DbDataReader ExecuteReader(string commandText, CommandType commandType)
        {
            return ExecuteReader(commandText, commandType, null);
        }

        /// <summary>
        ///     executes a query against to the default db server
        ///     and returns a forward-only IDataReader wrapper object
        /// </summary>
        /// <param name="commandText">query statement</param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string commandText)
        {
            return ExecuteReader(commandText, CommandType.Text);
        }

        public DbDataReader ExecuteReader(DbCommand cmd)
        {
            // CloseConnection ties the connection to the reader, so disposing the reader closes
            // the connection GetSqlStringCommand opened.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public DbDataReader ExecuteReader(DbCommand cmd, DbTransaction t)
        {
            if (cmd.Connection != t.Connection) cmd.Connection.Close();
            cmd.Connection = t.Connection;
            cmd.Transaction = t;
            // Without CloseConnection, closing the reader leaves the transaction's connection
            // open.
            return cmd.ExecuteReader();
        }

        #endregion

        #region ExecuteScalar

        /// <summary>
        ///     uses an existing transaction
        /// </summary>
        /// <param name="transaction"></param>
        /// <param name="commandText"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        public object ExecuteScalar(DbTransaction transaction, string commandText, CommandType commandType)
        {
            return ExecuteScalar(transaction, commandText, commandType, null);
        }

        public object ExecuteScalar(DbTransaction transaction, string commandText)
        {
            return ExecuteScalar(transaction, commandText, CommandType.Text);
        }

        public object ExecuteScalar(string commandText, CommandType commandType)
        {
            return ExecuteScalar(commandText, commandType, null);
        }

        public object ExecuteScalar(string commandText)
        {
            return ExecuteScalar(commandText, CommandType.Text);
        }

        public object ExecuteScalar(DbCommand cmd)
        {
            // The connection stays open after the value is read.
            return cmd.ExecuteScalar();
        }

        public object ExecuteScalar(DbCommand cmd, DbTransaction t)
        {
            if (cmd.Connection != t.Connection) cmd.Connection.Close();
            cmd.Connection = t.Connection;
            cmd.Transaction = t;
            return cmd.ExecuteScalar();
        }

        #endregion

        #region helper function

        public DbConnection GetOpenedConnection()
        {
            // External mode: reopens the shared connection if it was closed; it is never disposed
            // here.
            if (externalConnection != null)
            {
                if (externalConnection.State != ConnectionState.Open)
                {
                    externalConnection.Open();
                }

                return externalConnection;
            }

            // Factory mode: each call gets a brand-new open connection, and the receiver is
            // responsible for closing it.
            var conn = dbProviderFactory.CreateConnection();
            conn.ConnectionString = connectionString;
            conn.Open();
            return conn;
        }

        public DbParameter GetParameter(DbCommand cmd, string parameterName)
        {
            return cmd.Parameters[parameterName];
        }

        public DbCommand GetSqlStringCommand(string sqlText)
        {
            // The connection is already open when the command is returned; of the
            // non-transactional DbCommand overloads only ExecuteReader(DbCommand) closes it.
            var cmd = GetOpenedConnection().CreateCommand();
            cmd.CommandText = sqlText;
            cmd.CommandType = CommandType.Text;
            return cmd;
        }

        public DbCommand GetStoredProcedureCommand(string storedProcedure)
        {
            var cmd = GetOpenedConnection().CreateCommand();
            cmd.CommandText = storedProcedure;
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        #endregion

        /// <summary>
        ///     run a query
        /// </summary>
        /// <param name="commandText"></param>
        /// <param name="ds"></param>
        /// <returns>rows affected if not select statement,otherwise total rows of result</returns>
        /// <exception cref="T:System.ArgumentNullException">commandText is null.</exception>
        public int Query(string commandText, out DataSet ds)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // Stays null for non-select text, so callers get rows affected and no DataSet.
            ds = null;

            using (var conn = dbProviderFactory.CreateConnection())
            {
                conn.ConnectionString = connectionString;
                // IsSelect decides by keyword, so text such as "EXEC proc" is treated as a select
                // and returned as a DataSet.
                if (IsSelect(commandText))
                {
                    // 32767 becomes the CommandTimeout, which ADO.NET counts in seconds.
                    ds = ExecuteDataSet(commandText, CommandType.Text, 32767);
                    // Counts rows across all result tables: two result sets of 3 and 5 rows return
                    // 8.
                    return ds.Tables.Cast<DataTable>().Sum(dt => dt.Rows.Count);
                }

                return ExecuteNonQuery(commandText, CommandType.Text, 32767);
            }
        }

        /// <summary>
        ///     Execute a DbCommand that returns no resultset against the database specified in the connection string
        ///     using the provided parameters.
        /// </summary>
        /// <remarks>
        ///     This method provides no access to output parameters or the stored procedure's return value parameter.
        /// </remarks>
        /// <param name="transaction">The transaction</param>
        /// <param name="commandText">The stored procedure name or T-SQL command</param>
        /// <param name="commandParameters">An array of IDataParameters used to execute the command</param>
        /// <param name="timeout">Command execution timeout</param>
        /// <param name="commandType">The SqlCommandType</param>
        /// <returns>An int representing the number of rows affected by the command</returns>
        /// <exception cref="T:System.ArgumentNullException">transaction is null.</exception>
        /// <exception cref="T:System.ArgumentException">The transaction was rollbacked or commited, please provide an open transaction.</exception>
        public static int ExecuteNonQuery(
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            int timeout,
            params DbParameter[] commandParameters)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            if (transaction != null && transaction.Connection == null)
            {
                throw new ArgumentException(
                    "The transaction was rollbacked or commited, please provide an open transaction.",
                    nameof(transaction));
            }

            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // Runs on the transaction's own connection and leaves both open; commit and rollback
            // stay with the caller.
            return RunNonQuery(transaction.Connection, transaction, commandText, commandType, timeout, commandParameters);
        }

        /// <summary>
        ///     Execute a DbCommand that returns a resultset against the specified transaction using the provided parameters.
        ///     The returned resultset will never be null whether it's empty or not.
        /// </summary>
        /// <remarks>
        ///     This method provides no access to output parameters or the stored procedure's return value parameter.
        /// </remarks>
        /// <param name="transaction">A valid transaction</param>
        /// <param name="commandType">The SqlCommandType</param>
        /// <param name="commandText">The stored procedure name or T-SQL command</param>
        /// <param name="commandParameters">An array of IDataParameters used to execute the command</param>
        /// <returns>A DataReader that can be used to iterate through the resultset.A DataReader instance.</returns>
        /// <exception cref="T:System.ArgumentNullException">transaction is null.</exception>
        /// <exception cref="T:System.ArgumentException">The transaction was rollbacked or commited, please provide an open transaction.</exception>
        /// <exception cref="T:System.ArgumentNullException">commandText is null.</exception>
        public static DbDataReader ExecuteReader(
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            params DbParameter[] commandParameters)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            if (transaction != null && transaction.Connection == null)
            {
                throw new ArgumentException(
                    "The transaction was rollbacked or commited, please provide an open transaction.",
                    nameof(transaction));
            }

            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // false keeps the transaction's connection open when the reader closes.
            return RunReader(transaction.Connection, false, transaction, commandText, commandType, commandParameters);
        }

        /// <summary>
        ///     Execute a database query using the provided parameters,which uses an existing database transaction.
        ///     The returned result in the first column of the first row in the first resultset
        ///     returned by the query.  Extra columns or rows are ignored.
        /// </summary>
        /// <param name="transaction">A valid transaction</param>
        /// <param name="commandType">The SqlCommandType</param>
        /// <param name="commandText">The stored procedure name or T-SQL command</param>
        /// <param name="commandParameters">An array of IDataParameters used to execute the command</param>
        /// <returns></returns>
        /// <exception cref="T:System.ArgumentNullException">transaction is null.</exception>
        /// <exception cref="T:System.ArgumentException">The transaction was rollbacked or commited, please provide an open transaction.</exception>
        /// <exception cref="T:System.ArgumentNullException">commandText is null.</exception>
        public static object ExecuteScalar(
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            params DbParameter[] commandParameters)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            if (transaction != null && transaction.Connection == null)
            {
                throw new ArgumentException(
                    "The transaction was rollbacked or commited, please provide an open transaction.",
                    nameof(transaction));
            }

            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // No timeout is passed, so the provider default applies.
            return RunScalar(transaction.Connection, transaction, commandText, commandType, commandParameters);
        }

        /// <summary>
        /// Any text that has one of these keywords as a whole word followed by whitespace counts as
        /// a non-select, even inside a string.
        /// </summary>
        private static bool IsSelect(string sql)
        {
            // "select 1" is a select; "DELETE\nFROM t" is not, since \s+ matches a line break;
            // "exec proc" counts as a select because exec is not in the list.
            return !Regex.IsMatch(sql,
                @"\b(insert|update|delete|truncate|print|create|drop|alter)\s+", RegexOptions.IgnoreCase);
        }

        private static void PrepareCommand(
            DbCommand cmd,
            DbConnection conn,
            DbTransaction trans,
            CommandType cmdType,
            string cmdText,
            IEnumerable<DbParameter> parameters)
        {
            cmd.Connection = conn;
            cmd.CommandText = cmdText;

            // Transaction is only set when given, leaving the command's default otherwise.
            if (trans != null)
            {
                cmd.Transaction = trans;
            }

            cmd.CommandType = cmdType;

            if (parameters != null)
            {
                foreach (var parm in parameters)
                {
                    // Only input directions are touched, so output and return parameters keep
                    // whatever value they had.
                    if (parm.Direction == ParameterDirection.InputOutput
                        || parm.Direction == ParameterDirection.Input)
                    {
                        if (parm.Value == null)
                        {
                            parm.Value = DBNull.Value;
                        }
                    }

                    // Each parameter object joins this command's collection; RunNonQuery,
                    // RunScalar and RunDataSet clear it afterward.
                    cmd.Parameters.Add(parm);
                }
            }
        }

        private static int RunNonQuery(
            DbConnection conn,
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            int timeout,
            IEnumerable<DbParameter> commandParameters)
        {
            using var cmd = conn.CreateCommand();
            // Only a positive timeout overrides the provider default; 0 or negative keeps it.
            if (timeout > 0)
            {
                cmd.CommandTimeout = timeout;
            }

            PrepareCommand(cmd, conn, transaction, commandType, commandText, commandParameters);
            var val = cmd.ExecuteNonQuery();
            // Clearing detaches the parameter objects after execution; they keep any output values
            // and can be added to another command.
            cmd.Parameters.Clear();
            return val;
        }

        private static DbDataReader RunReader(
            DbConnection conn,
            bool closeConnectionWhenReaderClose,
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            IEnumerable<DbParameter> commandParameters)
        {
            // The command is disposed on return while the reader it produced stays open for the
            // caller.
            using var cmd = conn.CreateCommand();
            PrepareCommand(cmd, conn, transaction, commandType, commandText, commandParameters);
            // True only from the factory-mode ExecuteReader, where nothing else holds the
            // connection, so disposing the reader is what closes it.
            return closeConnectionWhenReaderClose
                ? cmd.ExecuteReader(CommandBehavior.CloseConnection)
                : cmd.ExecuteReader();
        }

        private static object RunScalar(
            DbConnection conn,
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            IEnumerable<DbParameter> commandParameters)
        {
            using var cmd = conn.CreateCommand();
            PrepareCommand(cmd, conn, transaction, commandType, commandText, commandParameters);
            var val = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return val;
        }

        public DataSet ExecuteDataSet(
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            params DbParameter[] commandParameters)
        {
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            if (transaction != null && transaction.Connection == null)
            {
                throw new ArgumentException(
                    "The transaction was rollbacked or commited, please provide an open transaction.",
                    nameof(transaction));
            }

            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // Timeout 0 keeps the provider default.
            return RunDataSet(transaction.Connection, transaction, commandText, commandType, 0, commandParameters);
        }

        public DataSet ExecuteDataSet(string commandText, CommandType commandType,
            params DbParameter[] commandParameters)
        {
            return ExecuteDataSet(commandText, commandType, 0, commandParameters);
        }

        public DataSet ExecuteDataSet(
            string commandText,
            CommandType commandType,
            int timeout,
            params DbParameter[] commandParameters)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // The external connection is not put in a using, so it survives the call; in factory
            // mode the using disposes the new connection after Fill.
            if (externalConnection != null)
            {
                return RunDataSet(GetOpenedConnection(), null, commandText, commandType, timeout, commandParameters);
            }

            using (var conn = GetOpenedConnection())
            {
                return RunDataSet(conn, null, commandText, commandType, timeout, commandParameters);
            }
        }

        public int ExecuteNonQuery(string commandText, CommandType commandType, params DbParameter[] commandParameters)
        {
            return ExecuteNonQuery(commandText, commandType, 0, commandParameters);
        }


        public int ExecuteNonQuery(string commandText, CommandType commandType, int timeout,
            params DbParameter[] commandParameters)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // Same split: the shared connection is left open, a new one is disposed after
            // execution.
            if (externalConnection != null)
            {
                return RunNonQuery(GetOpenedConnection(), null, commandText, commandType, timeout, commandParameters);
            }

            using (var conn = GetOpenedConnection())
            {
                return RunNonQuery(conn, null, commandText, commandType, timeout, commandParameters);
            }
        }

        public DbDataReader ExecuteReader(
            string commandText,
            CommandType commandType,
            params DbParameter[] commandParameters)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // false keeps the external connection open after the reader closes.
            if (externalConnection != null)
            {
                return RunReader(GetOpenedConnection(), false, null, commandText, commandType, commandParameters);
            }

            // From here the new connection belongs to the reader and stays open until the caller
            // disposes it.
            return RunReader(GetOpenedConnection(), true, null, commandText, commandType, commandParameters);
        }

        public object ExecuteScalar(string commandText, CommandType commandType,
            params DbParameter[] commandParameters)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                throw new ArgumentNullException(nameof(commandText));
            }

            // The shared connection is left open; a new one is disposed by the using below.
            if (externalConnection != null)
            {
                return RunScalar(GetOpenedConnection(), null, commandText, commandType,
                    commandParameters);
            }

            using (var conn = GetOpenedConnection())
            {
                return RunScalar(conn, null, commandText, commandType, commandParameters);
            }
        }

        private DataSet RunDataSet(
            DbConnection conn,
            DbTransaction transaction,
            string commandText,
            CommandType commandType,
            int timeout,
            IEnumerable<DbParameter> commandParameters)
        {
            using var cmd = conn.CreateCommand();
            PrepareCommand(cmd, conn, transaction, commandType, commandText, commandParameters);
            // The adapter comes from the factory, which an external connection's helper takes
            // from its connection.
            using var adapter = dbProviderFactory.CreateDataAdapter();
            var ds = new DataSet();
            adapter.SelectCommand = cmd;
            // Sets the timeout on cmd itself, and only for positive values.
            if (timeout > 0)
            {
                adapter.SelectCommand.CommandTimeout = timeout;
            }

            // Fill adds one DataTable per result set; the connection is already open here, so Fill
            // leaves it open.
            adapter.Fill(ds);
            // Clearing frees the parameter objects for reuse, as in RunNonQuery.
            cmd.Parameters.Clear();
            return ds;
        }
    }
}
