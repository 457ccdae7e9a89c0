namespace SqlSharp.Util
{
    /// <summary>
    /// Where the add-in writes its log entries.
    /// </summary>
    public interface ILogger
    {
        void WriteLog(string text);
    }
}
