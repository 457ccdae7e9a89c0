/*
 * A wizard form that shows one page at a time from InnerControls, docked in the stage panel, with
 * Back, Next, Finish and Cancel buttons. The current step is 1-based. Next first asks
 * BeforeDoNext, which may cancel, and then advances and raises OnStepChanged. Back never raises
 * events. On the last page Next is hidden and Finish takes its place. CaptionText supplies a
 * per-step title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace MiveZa.Windows.Forms.Controls.Dialogs
{
    public partial class WizardFrame : Form
    {
        /// <summary>
        /// Inset in pixels of the separator line drawn in the button bar.
        /// </summary>
        private const int BarPadding = 10;
        private string[] captionText;
        /// <summary>
        /// Set while Next is being processed, so that a second click inside a BeforeDoNext handler
        /// is ignored.
        /// </summary>
        private bool executing;
        private IList<Control> innerControls;
        /// <summary>
        /// 1-based index of the shown page; DoStep reads InnerControls[step - 1].
        /// </summary>
        private int step = 1;

        public WizardFrame()
        {
            InitializeComponent();
        }

        #region Property

        /// <summary>
        /// 标题栏对象
        /// </summary>
        public Label CaptionLable
        {
            get { return lblCaption; }
        }

        /// <summary>
        /// 标题文本
        /// </summary>
        public string[] CaptionText
        {
            get { return captionText; }
            set
            {
                captionText = value;
                // Shows the first caption, or empty text if the array is null or empty.
                lblCaption.Text = captionText != null && captionText.Length > 0 ? captionText[0] : string.Empty;
            }
        }

        /// <summary>
        /// 组件集
        /// </summary>
        public IList<Control> InnerControls
        {
            get { return innerControls; }
            set
            {
                innerControls = value;
                // Assigning pages restarts at the first page without raising OnStepChanged; the
                // list must be non-null and non-empty because DoStep indexes it.
                step = 1;
                DoStep(false);
            }
        }

        /// <summary>
        /// 激活／禁用"下一步"
        /// </summary>
        public bool NextButtonEnable
        {
            get { return button2.Enabled; }
            set { button2.Enabled = value; }
        }

        /// <summary>
        /// 当前显示界面
        /// </summary>
        public int Step
        {
            get { return step; }
        }

        #endregion

        #region Event

        /// <summary>
        /// 点击"完成"按钮时触发（最后一步时"下一步"按钮会变为"完成"）
        /// </summary>
        public event EventHandler OnStepFinished;

        /// <summary>
        /// Finish has no DialogResult in the designer, so the form stays open unless a handler
        /// closes it.
        /// </summary>
        void BtnFinishClick(object sender, EventArgs e)
        {
            if (OnStepFinished != null)
                OnStepFinished(sender, e);
        }

        /// <summary>
        /// 步骤激活时触发
        /// </summary>
        public event EventHandler OnStepChanged;

        /// <summary>
        /// 调整窗体状态
        /// </summary>
        /// <param name="fireEvents"></param>
        private void DoStep(bool fireEvents)
        {
            //上一步按钮
            button1.Enabled = step > 1;
            // Controls.Clear removes the previous page from the panel without disposing it, so it
            // can be shown again when going back.
            panelStage.Controls.Clear();

            panelStage.Controls.Add(InnerControls[step - 1]);
            panelStage.Controls[0].Dock = DockStyle.Fill;

            button2.Visible = true;
            btnFinish.Visible = false;

            if (CaptionText != null)
            {
                // Example: with 3 captions and 4 pages, step 4 shows empty text; a null array
                // leaves the caption unchanged.
                lblCaption.Text = step <= CaptionText.Length ? CaptionText[step - 1] : string.Empty;
            }

            if (step == InnerControls.Count)
            {
                button2.Visible = false;
                btnFinish.Visible = true;
                // Finish takes Next's position, so the two appear as one button.
                btnFinish.Left = button2.Left;
                btnFinish.Top = button2.Top;
            }

            // Raised only when fireEvents is true, which happens only on a forward move from Next.
            if (this.OnStepChanged != null & fireEvents)
                this.OnStepChanged(this, EventArgs.Empty);
        }

        #endregion

        private void WizardFrame_Load(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Back stops at step 1 and redraws without raising any event.
            if (step > 1)
                step--;
            DoStep(false);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Ignored when there are no pages, when already on the last page, or while a previous
            // Next is running.
            if (InnerControls == null || InnerControls.Count == 0 || step == InnerControls.Count || executing) return;

            executing = true;

            if (BeforeDoNext != null)
            {
                var ev = new System.ComponentModel.CancelEventArgs();
                BeforeDoNext(sender, ev);
                // A cancelled move leaves step unchanged and clears the guard so Next works again.
                if (ev.Cancel)
                {
                    executing = false;
                    return;
                }
            }
            step++;
            DoStep(true);

            executing = false;
        }

        private void panelBar_Paint(object sender, PaintEventArgs e)
        {
            // Horizontal line from x = 10 to Width - 10, at panelBar.Top + 10.
            e.Graphics.DrawLine(Pens.Gray, BarPadding, panelBar.Top + BarPadding, panelBar.Width - BarPadding,
                                panelBar.Top + BarPadding);
        }

        /// <summary>
        /// 进入下一步之前触发，可取消
        /// </summary>
        public event System.ComponentModel.CancelEventHandler BeforeDoNext;
    }
}
