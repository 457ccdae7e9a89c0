using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    partial class WizardFrame
    {
        private System.ComponentModel.IContainer components = null;
        private Button btnFinish;
        private Label lblCaption;
        private Panel panelBar;
        private Panel panelStage;
        private Button button3;
        private Button button2;
        private Button button1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardFrame));
            lblCaption = new System.Windows.Forms.Label();
            panelBar = new System.Windows.Forms.Panel();
            btnFinish = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            panelStage = new System.Windows.Forms.Panel();
            panelBar.SuspendLayout();
            SuspendLayout();
            // 
            // lblCaption
            // 
            resources.ApplyResources(lblCaption, "lblCaption");
            lblCaption.BackColor = System.Drawing.Color.Black;
            lblCaption.ForeColor = System.Drawing.Color.White;
            lblCaption.Name = "lblCaption";
            // 
            // panelBar
            // 
            resources.ApplyResources(panelBar, "panelBar");
            panelBar.Controls.Add(btnFinish);
            panelBar.Controls.Add(button3);
            panelBar.Controls.Add(button2);
            panelBar.Controls.Add(button1);
            panelBar.Name = "panelBar";
            panelBar.Paint += new System.Windows.Forms.PaintEventHandler(panelBar_Paint);
            // 
            // btnFinish
            // 
            resources.ApplyResources(btnFinish, "btnFinish");
            btnFinish.Name = "btnFinish";
            btnFinish.UseVisualStyleBackColor = true;
            btnFinish.Click += new System.EventHandler(this.BtnFinishClick);
            // 
            // button3
            // 
            resources.ApplyResources(button3, "button3");
            button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button3.Name = "button3";
            button3.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(button2_Click);
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            // 
            // panelStage
            // 
            resources.ApplyResources(panelStage, "panelStage");
            panelStage.Name = "panelStage";
            // 
            // WizardFrame
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelStage);
            Controls.Add(panelBar);
            Controls.Add(lblCaption);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WizardFrame";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new System.EventHandler(WizardFrame_Load);
            panelBar.ResumeLayout(false);
            panelBar.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
