using System;
using System.Diagnostics;
using System.Windows.Forms;
using MiveZa.SqlSharper.Dialogs;
using SqlSharp.Common;

namespace MiveZa.SqlSharper.Dialogs
{
    public class AboutForm : Form

    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private PictureBox picLogo;
        private Label lblCopyright;
        private Label lblVersion;
        private LinkLabel linkWebSite;
        private Label lblLicense;
        private LinkLabel linkActive;

        public AboutForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // ProductVersion and ProductName come from the form's own assembly metadata.
            lblVersion.Text = ProductVersion;
            lblCopyright.Text = AssemblyCopyright;

            linkWebSite.Text = @"www.dbtoolkit.example";
        }

        /// <summary>
        /// Returns the text of the first AssemblyCopyrightAttribute on the running assembly, or an
        /// empty string when there is none.
        /// </summary>
        public string AssemblyCopyright
        {
            get
            {
                //Get all Copyright attributes on this assembly
                var attributes = System.Reflection.Assembly.GetExecutingAssembly()
                    .GetCustomAttributes(typeof (System.Reflection.AssemblyCopyrightAttribute), false);
                //If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                //If there is a Copyright attribute, return its value
                return ((System.Reflection.AssemblyCopyrightAttribute) attributes[0]).Copyright;
            }
        }



        /// <summary>
        /// The form has no border or close button, so a click anywhere on its background is how it
        /// closes.
        /// </summary>
        private void FormAbout_MouseClick(object sender, MouseEventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenWeb();
        }

        private void picLogo_Click(object sender, EventArgs e)
        {
            OpenWeb();
        }

        private void OpenWeb()
        {
            // The product name is sent as a source query parameter; the dialog closes right after
            // the site is opened.
            Process.Start(string.Format("{0}?source={1}", "http://www.dbtoolkit.example/", ProductName));
            DialogResult = DialogResult.OK;
        }

        private void AboutForm_Load(object sender, EventArgs e)
        {
            ShowLicense();
        }

        private void ShowLicense()
        {
            // Without a ticket, the designer's placeholder license text stays and the activation
            // link stays hidden.
            var ticket = LoginHelper.Ticket;
            if (ticket == null)
                return;

            // Trial tickets show the days left and others show the licensed user name; both texts
            // come from localized format strings.
            lblLicense.Text = ticket.IsTrial
                ? string.Format(Common.GetLocalText("TrialVersion"), ticket.DaysLeft)
                : string.Format(Common.GetLocalText("LicenseTo"), ticket.UserName);
            if (ticket.IsExpired)
            {
                lblLicense.Text += Environment.NewLine + string.Format(Common.GetLocalText("SNExpired"), "SQL Sharper");
            }

            // Activation is offered only to trial or expired licenses.
            linkActive.Visible = ticket.IsTrial || ticket.IsExpired;
        }

        private void linkActive_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Fully qualified because inside a Form subclass a bare ActiveForm would resolve to
            // the static Form.ActiveForm property.
            var ret = MiveZa.SqlSharper.Dialogs.ActiveForm.Instance.ShowDialog();
            if (ret == DialogResult.OK)
            {
                ShowLicense();
                var ticket = LoginHelper.Ticket;
                // A restart notice appears only when the refreshed ticket still has days left.
                if (ticket != null && ticket.DaysLeft > 0)
                {
                    Common.ShowInfoMessageBox(Common.GetLocalText("NeedRestart"));
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lblCopyright = new System.Windows.Forms.Label();
            lblVersion = new System.Windows.Forms.Label();
            linkWebSite = new System.Windows.Forms.LinkLabel();
            picLogo = new System.Windows.Forms.PictureBox();
            lblLicense = new System.Windows.Forms.Label();
            linkActive = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)picLogo).BeginInit();
            SuspendLayout();
            // 
            // lblCopyright
            // 
            lblCopyright.AutoSize = true;
            lblCopyright.Location = new System.Drawing.Point(22, 199);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.Size = new System.Drawing.Size(59, 12);
            lblCopyright.TabIndex = 1;
            lblCopyright.Text = "Copyright";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new System.Drawing.Point(285, 122);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new System.Drawing.Size(47, 12);
            lblVersion.TabIndex = 2;
            lblVersion.Text = "version";
            // 
            // linkWebSite
            // 
            linkWebSite.AutoSize = true;
            linkWebSite.Location = new System.Drawing.Point(241, 199);
            linkWebSite.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            linkWebSite.Name = "linkWebSite";
            linkWebSite.Size = new System.Drawing.Size(47, 12);
            linkWebSite.TabIndex = 3;
            linkWebSite.TabStop = true;
            linkWebSite.Text = "website";
            linkWebSite.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
            // 
            // picLogo
            // 
            picLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            picLogo.Image = Resource.logo_2013;
            picLogo.Location = new System.Drawing.Point(43, 35);
            picLogo.Name = "picLogo";
            picLogo.Size = new System.Drawing.Size(299, 62);
            picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picLogo.TabIndex = 0;
            picLogo.TabStop = false;
            picLogo.Click += new System.EventHandler(picLogo_Click);
            // 
            // lblLicense
            // 
            lblLicense.AutoSize = true;
            lblLicense.Location = new System.Drawing.Point(22, 163);
            lblLicense.Name = "lblLicense";
            lblLicense.Size = new System.Drawing.Size(47, 12);
            lblLicense.TabIndex = 4;
            lblLicense.Text = "license";
            // 
            // linkActive
            // 
            linkActive.AutoSize = true;
            linkActive.Location = new System.Drawing.Point(285, 163);
            linkActive.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            linkActive.Name = "linkActive";
            linkActive.Size = new System.Drawing.Size(41, 12);
            linkActive.TabIndex = 5;
            linkActive.TabStop = true;
            linkActive.Text = "Active";
            linkActive.Visible = false;
            linkActive.LinkClicked += new LinkLabelLinkClickedEventHandler(linkActive_LinkClicked);
            // 
            // AboutForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.DarkKhaki;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(412, 228);
            Controls.Add(linkActive);
            Controls.Add(lblLicense);
            Controls.Add(linkWebSite);
            Controls.Add(lblVersion);
            Controls.Add(lblCopyright);
            Controls.Add(picLogo);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "About SQL Sharper";
            Load += new System.EventHandler(AboutForm_Load);
            MouseClick += new MouseEventHandler(FormAbout_MouseClick);
            ((System.ComponentModel.ISupportInitialize)picLogo).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
