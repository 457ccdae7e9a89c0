using System;
using System.Net;
using MiveZa.SqlSharp.Components;
using MiveZa.SqlSharp.SSMS.Language;

namespace MiveZa.SqlSharp.SSMS.Updating
{
    /// <summary>
    /// Asks the update server (SettingItems.UpdateUrl) for the latest version when it opens, and
    /// says whether a newer one exists, this one is current, or the server can't be reached.
    /// </summary>
    public partial class CheckUpdatesForm : BaseDialog
    {
        public CheckUpdatesForm()
        {
            InitializeComponent();
        }

        public string Result
        {
            get { return lblResult.Text; }
        }

        private void CheckUpdatesForm_Load(object sender, EventArgs e)
        {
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
                lblResult.Text = en_us.ConnectServerFailed;
                return;
            }
            lblResult.Text = new Version(latest) > GetType().Assembly.GetName().Version
                ? string.Format(en_us.CheckUpdates_Version, latest)
                : en_us.NoUpdates;
        }
    }
}
