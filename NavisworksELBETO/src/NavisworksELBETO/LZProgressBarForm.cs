/*
 * Borderless progress window driven through static methods on one shared instance. Start creates
 * and shows it, and ShowMessage, ShowProgress and SetCountProgress marshal updates to the window's
 * thread with Invoke. Stop, or reaching the bar's maximum, closes it. Update calls made before the
 * window's handle exists, or after Stop has cleared the instance, are ignored.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace NavisworksELBETO
{
    public class LZProgressBarForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The one window the static methods act on; Start overwrites it and Stop clears it.
        /// </summary>
        private static LZProgressBarForm m_instance;
        /// <summary>
        /// Thread that runs the dialog on Start's separate-thread path; Stop aborts it.
        /// </summary>
        private static System.Threading.Thread m_instanceCaller;

        public bool IsStarted { get; private set; }
        public static bool IsStartedN()
        {
            return m_instance != null && m_instance.IsStarted;
        }

        public LZProgressBarForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Position is applied only when nleft or nTop is nonzero. Width is applied only when it is
        /// neither 0 nor the default 361, and the height is then set to 164.
        /// </summary>
        public static void Start(int nleft = 0, int nTop = 0, int nWidth = 361)
        {
            LZProgressBarForm dlg = new LZProgressBarForm();

            if (0 != nTop || 0 != nleft)
            {
                dlg.StartPosition = FormStartPosition.Manual;
                dlg.Location = new System.Drawing.Point(nleft, nTop);
            }

            if (0 != nWidth && 361 != nWidth)
            {
                dlg.Size = new System.Drawing.Size(nWidth, 164);
            }

            IWin32Window owner = new WindowWrapper(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            ManualResetEvent shown = new ManualResetEvent(false);
            dlg.Shown += delegate { shown.Set(); };
            dlg.IsStarted = true;

            // ShowInTaskbar keeps the Form default here, since neither InitializeComponent nor
            // Start changes it. This path therefore runs the dialog on its own thread, and Start
            // returns once the window has been shown.
            if (dlg.ShowInTaskbar)
            {
                m_instance = dlg;
                m_instanceCaller = new System.Threading.Thread(new ThreadStart(delegate { dlg.ShowDialog(); }));
                m_instanceCaller.Start();
                // Start returns once the window shows (under Mono, Invoke marshals only from then
                // on), so ShowMessage and ShowProgress reach it on its own thread.
                shown.WaitOne();
            }
            else
            {
                m_instance = dlg;
                dlg.ShowDialog(owner);
            }
        }

        public static void ShowMessage(string message)
        {
            if (m_instance != null && m_instance.IsHandleCreated)
            {
                InvokeMsgCallback d = new InvokeMsgCallback(m_instance.DoInvokeMsg);
                // Invoke blocks the caller until the window's thread has set the text.
                m_instance.Invoke(d, new object[] { message });
            }
        }

        public static string GetMessage()
        {
            if (m_instance == null)
            {
                return null;
            }

            return m_instance.lbMessageTextBox.Text;
        }

        private void DoInvokeMsg(string msg)
        {
            this.lbMessageTextBox.Text = msg;
        }

        public static void ShowProgress(int Pro)
        {
            if (m_instance != null && m_instance.IsHandleCreated)
            {
                InvokeProCallback d = new InvokeProCallback(m_instance.DoInvokeSetProValue);
                m_instance.Invoke(d, new object[] { Pro });
            }
        }

        /// <summary>
        /// Reaching the bar's maximum (100 unless SetCountProgress changed it) closes the window;
        /// the label shows the value as a percentage of it. The value must lie within the bar's
        /// range or assigning it throws.
        /// </summary>
        private void DoInvokeSetProValue(int Pro)
        {
            progressBar.Value = Pro;
            if (Pro >= progressBar.Maximum)
            {
                // Closing ends ShowDialog on the window's thread. m_instance still refers to the
                // closed form until Stop runs, but its handle is gone, so later update calls are
                // ignored.
                m_instance.Close();
            }
            else
            {
                // Integer arithmetic truncates: with a maximum of 3, a value of 1 shows 33%, and
                // after SetCountProgress(200) a value of 50 shows 25%.
                lbPro.Text = "当前进度 " + Pro * 100 / progressBar.Maximum + "%";
            }
        }

        /// <summary>
        /// Sets the bar on the window's thread; values passed to ShowProgress must then stay within
        /// 0..CountPro.
        /// </summary>
        public static void SetCountProgress(int CountPro)
        {
            if (m_instance != null && m_instance.IsHandleCreated)
            {
                m_instance.Invoke(new Action(delegate
                {
                    m_instance.progressBar.Maximum = CountPro;
                    m_instance.progressBar.Step = 1;
                }));
            }
        }

        /// <summary>
        /// Stops the window in whichever way Start showed it and clears the shared instance; with
        /// no instance it does nothing.
        /// </summary>
        public static void Stop()
        {
            if (null == m_instance)
            {
                return;
            }

            if (m_instance.ShowInTaskbar)
            {
                m_instanceCaller.Abort();
            }
            else
            {
                m_instance.Close();
            }

            m_instance = null;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // A window that is no longer the shared instance skips the base handling, so
            // VisibleChanged is not raised for it.
            if (this == m_instance)
            {
                base.OnVisibleChanged(e);
            }
        }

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
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lbPro = new System.Windows.Forms.Label();
            this.lbMessageTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(25, 91);
            this.progressBar.Margin = new System.Windows.Forms.Padding(2);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(302, 19);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 0;
            // 
            // lbPro
            // 
            this.lbPro.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbPro.Location = new System.Drawing.Point(24, 60);
            this.lbPro.Name = "lbPro";
            this.lbPro.Size = new System.Drawing.Size(159, 20);
            this.lbPro.TabIndex = 1;
            this.lbPro.Text = "当前进度 0% ";
            this.lbPro.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // lbMessageTextBox
            // 
            this.lbMessageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbMessageTextBox.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbMessageTextBox.Location = new System.Drawing.Point(24, 31);
            this.lbMessageTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.lbMessageTextBox.Name = "lbMessageTextBox";
            this.lbMessageTextBox.Size = new System.Drawing.Size(264, 16);
            this.lbMessageTextBox.TabIndex = 2;
            // 
            // LZProgressBarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 136);
            this.Controls.Add(this.lbMessageTextBox);
            this.Controls.Add(this.lbPro);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LZProgressBarForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lbPro;
        private System.Windows.Forms.TextBox lbMessageTextBox;

        private delegate void InvokeMsgCallback(string msg);
        private delegate void InvokeProCallback(int Pro);

        #endregion
    }
}
