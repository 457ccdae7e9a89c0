/*
 * Holds shared product constants, colors and paths along with helpers for message boxes, localized
 * text, a machine identifier and culture-specific resource strings.
 */
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;
using MiveZa.Localization;
using MiveZa.WinForm.Win32;
using SqlSharp.Util;

namespace MiveZa.SqlSharper
{
    class Common
    {
        public const string DbProviderFactory = "System.Data.SqlClient";
        public const string ProductShortName = "SQL Sharper";
        public const string ProcessName = "ssms";
        public static Color SuccessColor = Color.DarkGreen;
        public static Color ErrorColor = Color.Red;
        /// <summary>
        /// Static fields, so both paths are read once when the type initializes.
        /// </summary>
        public static string AppRoot = Paths.AddinRoot;
        public static string SsmsDir = Application.StartupPath;

        public const string WebSite = "http://www.toolsite.example/";
        public const string Domain = "www.toolsite.example";

        public static DialogResult ShowErrorMessageBox(string message)
        {
            // MessageBoxIcon.Hand shows the same icon as Error.
            return MessageBox.Show(message, ProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static DialogResult ShowWarningMessageBox(string message)
        {
            return MessageBox.Show(message, ProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowInfoMessageBox(string message)
        {
            return MessageBox.Show(message, ProductShortName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        
        public static string GetLocalText(string key)
        {
            // The resource base name is this namespace plus ".Language", looked up in this
            // assembly.
            return LocalizationExtensions.GetLocalText(key, typeof (Common).Namespace + ".Language",
                Assembly.GetExecutingAssembly());
        }

        public static string GetMachineId()
        {
            // CPU ID is preferred; the disk ID is used when it is null or empty, and that result
            // is returned unchecked.
            string id = Hardware.GetCpuID();
            if (string.IsNullOrEmpty(id))
                id = Hardware.GetHardDiskID();
            return id;
        }

        public static string GetStringFromResource(string key)
        {
            // The resource base name is the CommandBar type's full name.
            ResourceManager rm = new ResourceManager(typeof(CommandBar).FullName, Assembly.GetExecutingAssembly());
            var ci = Application.CurrentCulture;
            // Chinese cultures use the parent culture's name so regional variants share strings;
            // others use the two-letter code, so key "Title" under English is looked up as
            // "enTitle".
            string region = ci.TwoLetterISOLanguageName == "zh" ? ci.Parent.Name : ci.TwoLetterISOLanguageName;
            return rm.GetString(region + key);
        }
    }
}
