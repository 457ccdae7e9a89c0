using System.Drawing;

namespace SqlSharp.Util
{
    /// <summary>
    /// What the add-in shows its name and results with.
    /// </summary>
    public static class Settings
    {
        public static string ProductName { get; set; }
        public static Color SuccessColor { get; set; }
        public static Color ErrorColor { get; set; }
    }
}
