using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    partial class RemarksDialog
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox txtReason;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemarksDialog));
            txtReason = new System.Windows.Forms.TextBox();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // txtReason
            // 
            resources.ApplyResources(txtReason, "txtReason");
            txtReason.Name = "txtReason";
            txtReason.TextChanged += new System.EventHandler(txtReason_TextChanged);
            txtReason.KeyUp += new System.Windows.Forms.KeyEventHandler(txtReason_KeyUp);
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
            // RemarksDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(txtReason);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RemarksDialog";
            ShowInTaskbar = false;
            Load += new System.EventHandler(RemarksDialog_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
