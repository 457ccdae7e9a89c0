using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Boxes
{
    partial class BrowserBox
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBox1;
        private Button btnSelect;
        private Button btnClear;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            textBox1 = new System.Windows.Forms.TextBox();
            btnSelect = new System.Windows.Forms.Button();
            btnClear = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(0, 2);
            textBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(331, 25);
            textBox1.TabIndex = 0;
            textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
            // 
            // btnSelect
            // 
            btnSelect.AutoSize = true;
            btnSelect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            btnSelect.FlatAppearance.BorderSize = 0;
            btnSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSelect.Image = Resource.ellipsis_button;
            btnSelect.Location = new System.Drawing.Point(340, 1);
            btnSelect.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new System.Drawing.Size(28, 25);
            btnSelect.TabIndex = 1;
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += new System.EventHandler(btnSelect_Click);
            // 
            // btnClear
            // 
            btnClear.AutoSize = true;
            btnClear.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            btnClear.FlatAppearance.BorderSize = 0;
            btnClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnClear.Image = Resource.eraser_button;
            btnClear.Location = new System.Drawing.Point(376, 1);
            btnClear.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(28, 25);
            btnClear.TabIndex = 2;
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Visible = false;
            btnClear.Click += new System.EventHandler(btnClear_Click);
            btnClear.SizeChanged += new System.EventHandler(BrowserBox_SizeChanged);
            // 
            // BrowserBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnClear);
            Controls.Add(btnSelect);
            Controls.Add(textBox1);
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "BrowserBox";
            Size = new System.Drawing.Size(410, 30);
            SizeChanged += new System.EventHandler(BrowserBox_SizeChanged);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
