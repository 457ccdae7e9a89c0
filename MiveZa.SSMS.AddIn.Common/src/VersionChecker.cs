/*
 * Checks whether an SSMS version is installed by reading InstallDir from that version's config key
 * under the current user and confirming that ssms.exe exists in that folder.
 */
using Microsoft.Win32;
using System.IO;

namespace MiveZa.SSMS.AddIn.Common
{
	public class VersionChecker
	{
		private const string RegEditPath = @"Software\Microsoft\SQL Server Management Studio\{0}_Config";
		private const string Key = "InstallDir";

		private readonly string _regEditPath;

		public VersionChecker(string version)
		{
			// The version fills the {0} placeholder; for example, "11.0" gives a key ending in
			// 11.0_Config.
			_regEditPath = string.Format(RegEditPath, version);
		}
		public bool Exists()
		{
			var subkey = Registry.CurrentUser.OpenSubKey(_regEditPath);
			if (subkey == null) return false;
			var installDir = subkey.GetValue(Key);
			subkey.Close();
			if (installDir == null) return false;
			return File.Exists(Path.Combine(installDir.ToString(), "ssms.exe"));
		}
	}
}
