namespace MiveZa.SSMS.Interface
{
    /// <summary>
    /// SqlScript opens a query window on the current connection, SqlPlain one without a connection.
    /// </summary>
    public enum ScriptType
    {
        SqlScript,
        SqlPlain
    }
}
