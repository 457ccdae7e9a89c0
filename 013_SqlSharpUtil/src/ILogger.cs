namespace SqlSharp.Util
{
    /// <summary>
    /// 日志对象
    /// </summary>
    public interface ILogger
    {
        void WriteLog(string text);
    }
}
