using System.IO;
using System.Text;

namespace MiveZa.IO
{
    /// <summary>
    /// Reads and writes whole text files, creating the folder of a file that is written.
    /// </summary>
    public static class FileIO
    {
        public static string ReadText(string path)
        {
            return File.ReadAllText(path);
        }

        public static void WriteText(string path, string text)
        {
            WriteText(path, text, Encoding.UTF8);
        }

        public static void WriteText(string path, string text, Encoding encoding)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            File.WriteAllText(path, text, encoding);
        }
    }
}
