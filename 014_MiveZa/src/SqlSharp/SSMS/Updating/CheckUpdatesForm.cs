using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using MiveZa.SqlSharp.Components;
using MiveZa.SqlSharp.SSMS.Language;

namespace MiveZa.SqlSharp.SSMS.Updating
{
    /// <summary>
    /// Asks the update server (SettingItems.UpdateUrl) for the latest version when it opens, and
    /// says whether a newer one exists, this one is current, or the server can't be reached.
    /// </summary>
    public class CheckUpdatesForm : BaseDialog
    {
        private readonly Label _result = new Label {Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter};

        public CheckUpdatesForm()
        {
            Text = "Check Updates";
            Size = new Size(360, 120);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_result);
        }

        public string Result
        {
            get { return _result.Text; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Check();
        }

        /// <summary>
        /// The server answers with the version number alone.
        /// </summary>
        private void Check()
        {
            string latest;
            try
            {
                using (var client = new WebClient())
                {
                    latest = client.DownloadString(SettingItems.Instance.UpdateUrl).Trim();
                }
            }
            catch (WebException)
            {
                _result.Text = en_us.ConnectServerFailed;
                return;
            }
            _result.Text = new Version(latest) > GetType().Assembly.GetName().Version
                ? string.Format(en_us.CheckUpdates_Version, latest)
                : en_us.NoUpdates;
        }
    }
}
