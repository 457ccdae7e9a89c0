/*
 * Checks a remote version service, offers any newer release in a dialog, and then either opens the
 * download page or downloads the release zip into the pack folder under the application root.
 * CheckVersion starts an asynchronous check, and its completion handler decides which path to
 * take. A successful download and Install both end in Update, which launches the external updater
 * executable. Install reuses the newest zip already in the pack folder, so a pack downloaded
 * earlier can be applied later.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SqlSharp.Common;
using ZipUpdater.Monitor;

namespace MiveZa.SqlSharper.CheckUpdate
{
	public class UpdateHelper
	{
		private const string VersionFileUrl = "http://www.updates.example/software/getversion?id=sqlsharper2012";
		private const string UpdateLogUrl = "http://www.updates.example/software/getreleaselog?id=sqlsharper2012";
		private const string PackUrl = "http://www.updates.example/files/sqlsharper2012_{0}.zip";
		private const string DownloadPageUrl = "http://www.updates.example/Software/Download";
		public const string UpdaterExe = "zipupdater.exe";
		private FileDownloader _downloader;
		/// <summary>
		/// Blocks a second check from starting. It is set when a check starts and cleared on each
		/// early exit of the completion handler, or as soon as the download has been started rather
		/// than when it finishes.
		/// </summary>
		private bool _processing;
		private VersionChecker _versionChecker;
		private string _zipPath;

		public UpdateHelper()
		{
			// By default the helper only reminds: the dialog countdown is off, and OK opens the
			// download page instead of downloading.
			JustRemind = true;
		}

		public bool JustRemind { get; set; }

		public bool PromptWhenNoUpdate { get; set; }

		public bool PromptWhenFailed { get; set; }

		public bool IsStartup { get; set; }

		public void CheckVersion()
		{
			if (_processing)
			{
				return;
			}
			_processing = true;
			_versionChecker = new VersionChecker(VersionFileUrl, UpdateLogUrl);
			_versionChecker.CheckCompleted += VersionCheckerCheckCompleted;
			_versionChecker.Check();
		}

		public void Install()
		{
			var files = Directory.GetFiles(Path.Combine(Common.AppRoot, "pack"), "*.zip");
			if (files.Length == 0)
			{
				return;
			}
			// Picks the zip with the latest write time and takes its file name without the
			// extension as the version, so pack\1.2.0.0.zip gives 1.2.0.0.
			var time = DateTime.MinValue;
			string selectedFile = null;
			foreach (var f in files)
			{
				var fileInfo = new FileInfo(f);
				if (time < fileInfo.LastWriteTime)
				{
					time = fileInfo.LastWriteTime;
					selectedFile = fileInfo.FullName;
				}
			}
			var ver = Path.GetFileNameWithoutExtension(selectedFile);
			// Nothing is installed when the newest pack's version equals the running assembly
			// version.
			if (ver == Assembly.GetExecutingAssembly().GetName().Version.ToString())
			{
				return;
			}
			if (MessageBox.Show("SSMS will exit and  install updates for SQL Sharper", "SQL Sharper",
				MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
			{
				return;
			}
			Update(selectedFile);
		}

		private void VersionCheckerCheckCompleted(object sender, VersionEventArgs args)
		{
			if (!args.UpdateInfo.Success)
			{
				if (PromptWhenFailed)
				{
					MessageBox.Show(Common.GetLocalText("ConnectServerFailed"), "SQL Sharper", MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
				_processing = false;
				return;
			}

			if (args.UpdateInfo.Version == Assembly.GetExecutingAssembly().GetName().Version.ToString())
			{
				if (PromptWhenNoUpdate)
				{
					MessageBox.Show(Common.GetLocalText("VersionIsUpToDate"), "SQL Sharper", MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
				}
				_processing = false;
				return;
			}

			// A version the user chose to skip is suppressed only during the startup check, so a
			// manual check still shows it.
			if (SettingItems.Instance.SkipVersion == args.UpdateInfo.Version && IsStartup)
			{
				_processing = false;
				return;
			}

			var dlg = new NewVersionForm(args.UpdateInfo, true)
			{
				CountdownEnabled = !JustRemind,
				DownloadPage = DownloadPageUrl
			};

			var result = dlg.ShowDialog();
			if (result != DialogResult.OK)
			{
				_processing = false;
				return;
			}

			var url = string.Format(PackUrl, args.UpdateInfo.Version);
			if (JustRemind)
			{
				Process.Start(DownloadPageUrl);
				return;
			}

			// Kept in a field because the download completion handler needs this path to start the
			// install.
			_zipPath = Path.Combine(Common.AppRoot,
				string.Format(@"pack\{0}.zip", args.UpdateInfo.Version));

			var dir = Path.GetDirectoryName(_zipPath);
			if (dir != null)
			{
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}
			}

			_downloader = new FileDownloader(url, _zipPath);
			_downloader.DownloadCompleted += DownloaderDownloadCompleted;
			_downloader.Download();
			_processing = false;
		}

		private void DownloaderDownloadCompleted(object sender, DownEventArgs args)
		{
			if (!args.Success)
			{
				return;
			}

			var result = MessageBox.Show("Update pack download completed,close all SSMS windows and  install now?",
				"SQL Sharper", MessageBoxButtons.OKCancel,
				MessageBoxIcon.Asterisk);
			if (result != DialogResult.OK)
			{
				return;
			}

			Update(_zipPath);
		}

		private void Update(string zipPath)
		{
			// The updater gets one argument string joined with '|': the zip path, the application
			// root, a process name, and the host executable in the startup folder.
			var updaterArgs = new[] { zipPath, Common.AppRoot, "ssms", Application.StartupPath + "\\ssms.exe" };

			Process.Start(Common.AppRoot + "\\" + UpdaterExe, string.Join("|", updaterArgs));
		}
	}
}
