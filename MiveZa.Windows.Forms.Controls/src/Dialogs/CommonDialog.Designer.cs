using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    partial class CommonDialog
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panelBottom;
        private Button button2;
        private Button button1;
        protected Panel panelStage;
        protected Panel panelButtons;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommonDialog));
            panelBottom = new System.Windows.Forms.Panel();
            panelButtons = new System.Windows.Forms.Panel();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            panelStage = new System.Windows.Forms.Panel();
            panelBottom.SuspendLayout();
            panelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // panelBottom
            // 
            resources.ApplyResources(panelBottom, "panelBottom");
            panelBottom.Controls.Add(panelButtons);
            panelBottom.Name = "panelBottom";
            // 
            // panelButtons
            // 
            resources.ApplyResources(panelButtons, "panelButtons");
            panelButtons.Controls.Add(button2);
            panelButtons.Controls.Add(button1);
            panelButtons.Name = "panelButtons";
            // 
            // button2
            // 
            resources.ApplyResources(button2, "button2");
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            resources.ApplyResources(button1, "button1");
            button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // panelStage
            // 
            resources.ApplyResources(panelStage, "panelStage");
            panelStage.Name = "panelStage";
            panelStage.Paint += new System.Windows.Forms.PaintEventHandler(panelStage_Paint);
            // 
            // CommonDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelStage);
            Controls.Add(panelBottom);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CommonDialog";
            ShowInTaskbar = false;
            panelBottom.ResumeLayout(false);
            panelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
