using System.IO;

namespace MiveZa.IO
{
    public static class FilePath
    {
        /// <summary>
        /// A path in folder for a new file: name + extension, or name1, name2 … while one exists.
        /// </summary>
        public static string GetDefaultFileName(string folder, string name, string extension)
        {
            return GetFreePath(folder, name, extension, File.Exists);
        }

        /// <summary>
        /// A path in folder for a new folder: name, or name1, name2 … while one exists.
        /// </summary>
        public static string GetDefaultFolderName(string folder, string name)
        {
            return GetFreePath(folder, name, "", Directory.Exists);
        }

        private static string GetFreePath(string folder, string name, string extension, System.Func<string, bool> exists)
        {
            var path = Path.Combine(folder, name + extension);
            for (var i = 1; exists(path); i++)
            {
                path = Path.Combine(folder, name + i + extension);
            }
            return path;
        }
    }
}
