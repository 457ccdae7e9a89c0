using System.IO;
using MiveZa.VS.Extensions.Common.Commands;

namespace SqlSharp.Util
{
    /// <summary>
    /// Appends each entry, with its time, to log.txt beside the add-in.
    /// </summary>
    public class Logger : ILogger
    {
        public void WriteLog(string text)
        {
            File.AppendAllText(Path.Combine(Paths.AddinRoot, "log.txt"), string.Format("{0:s} {1}\r\n", System.DateTime.Now, text));
        }
    }
}
