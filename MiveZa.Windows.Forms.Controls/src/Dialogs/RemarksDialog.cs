/*
 * A dialog that asks for a remark in one text box with OK and Cancel. When MustInput is set, OK
 * stays disabled until the box holds non-whitespace text. Setting the box's size or the multi-line
 * flag moves the buttons below the box and resizes the form.
 */
using System;
using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    public partial class RemarksDialog : Form
    {
        /// <summary>
        /// Backs MustInput and is read on every text change to decide whether OK is enabled.
        /// </summary>
        private bool mustInput;

        public RemarksDialog()
        {
            InitializeComponent();
        }

        #region 属性

        /// <summary>
        /// 输入框高度
        /// </summary>
        public int BoxHeight
        {
            get { return txtReason.Height; }
            set
            {
                txtReason.Height = value;
                AdjustButtonPosition();
            }
        }

        /// <summary>
        /// 输入框宽度
        /// </summary>
        public int BoxWidth
        {
            get { return txtReason.Width; }
            set
            {
                txtReason.Width = value;
                AdjustButtonPosition();
            }
        }

        /// <summary>
        /// 是否多行输入
        /// </summary>
        public bool MultiLine
        {
            get { return txtReason.Multiline; }
            set
            {
                txtReason.Multiline = value;
                AdjustButtonPosition();
            }
        }

        /// <summary>
        /// 是否必须输入
        /// </summary>
        public bool MustInput
        {
            get { return mustInput; }
            set
            {
                mustInput = value;
                // Setting true disables OK even if text is already present, until the next text
                // change re-evaluates it.
                button1.Enabled = !mustInput;
            }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get { return txtReason.Text; }
            set { txtReason.Text = value; }
        }

        #endregion

        //调整按钮位置
        private void AdjustButtonPosition() {
            // Example: box Right 300, Bottom 100, buttons 75 wide gives Cancel Left 225, Top 120;
            // OK Left 130, same Top; form height becomes OK's Bottom plus 40.
            button2.Left = txtReason.Right - button2.Width;
            button2.Top = txtReason.Bottom + 20;
            button1.Left = button2.Left - 20 - button1.Width;
            button1.Top = button2.Top;
            Height = button1.Bottom + 40;
        }

        private void RemarksDialog_Load(object sender, EventArgs e)
        {
            txtReason.Focus();
        }

        private void txtReason_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter accepts only while OK is enabled; setting DialogResult on a modal form closes
            // it.
            if (e.KeyCode == Keys.Return && button1.Enabled)
                DialogResult = DialogResult.OK;
        }

        private void txtReason_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only text counts as empty, so "   " keeps OK disabled when input is
            // required.
            button1.Enabled = !mustInput || !string.IsNullOrEmpty(txtReason.Text.Trim());
        }
    }
}
