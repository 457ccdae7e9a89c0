/*
 * A composite input control: a text box with a browse button and an optional reset button to its
 * right. Clicks on the buttons and edits to the text are re-raised as the control's own public
 * events, so the host supplies the browse behaviour. Layout is recomputed whenever the control or
 * the reset button changes size, keeping the buttons right-aligned and the text box filling the
 * rest.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Boxes
{
    public partial class BrowserBox : UserControl
    {
        public BrowserBox()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Gap in pixels that the layout leaves between the text box and the buttons.
        /// </summary>
        [DefaultValue(4)]
        public int ButtonPadding { get; set; }

        public TextBox InnerTextBox { get { return textBox1; } }
        
        public bool ShowResetButton
        {
            get
            {
                return btnClear.Visible;
            }
            set
            {
                btnClear.Visible = value;
            }
        }

        #endregion

        /// <summary>
        /// Example with Width 410, buttons 28 wide and ButtonPadding 4: with reset shown, reset
        /// Left = 382, browse Left = 350 and the text box width is 346. With reset hidden, browse
        /// Left = 382 and the text box width is 378.
        /// </summary>
        private void BrowserBox_SizeChanged(object sender, EventArgs e)
        {
            if (btnClear.Visible)
            {
                btnClear.Left = Width - btnClear.Width;
                btnSelect.Left = btnClear.Left - ButtonPadding - btnSelect.Width;
            }
            else
            {
                btnSelect.Left = Width - btnSelect.Width;
            }
            textBox1.Width = btnSelect.Left - ButtonPadding;
        }

        #region Event

       /// <summary>
        /// 点击"重置"按钮时触发。按钮显示状态见<see cref="ShowResetButton"/>
       /// </summary>
       public event EventHandler OnResetButtonClick;

        /// <summary>
        /// 点击"浏览"按钮时触发
        /// </summary>
        public event EventHandler OnBrowserButtonClick;

        /// <summary>
        /// 点击"重置"按钮时触发。
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            textBox1.Text = string.Empty;
            // The text is cleared first, so OnBoxTextChanged fires before OnResetButtonClick
            // whenever the text was not already empty.
            if (OnResetButtonClick != null)
                OnResetButtonClick(this, e);
        }

        /// <summary>
        /// 点击"浏览"按钮时触发。
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (OnBrowserButtonClick != null)
                OnBrowserButtonClick(this, e);
        }

        /// <summary>
        /// 文本框内容发生变化触发
        /// </summary>
        public event EventHandler OnBoxTextChanged;

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Unlike the button events, this one passes the inner text box as sender rather than
            // this control.
            if (OnBoxTextChanged != null)
                OnBoxTextChanged(sender, e);
        }

        #endregion
    }
}
