/*
 * Shows one small top-most message window on its own background UI thread, controlled only through
 * static methods. Start creates the thread and the form once and blocks until the form is shown.
 * ShowMessage and Stop use Invoke to move their work onto that thread, so any thread can call
 * them. Stop tears both down and clears the statics, after which Start can create a fresh window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// 等待窗体
    /// </summary>
    public class ProgressBarForm : Form
    {
        /// <summary>
        /// 获取ProgressBarForm是否已经绑定
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// 委托：显示提示信息
        /// </summary>
        /// <param name="msg">提示信息</param>
        private delegate void InvokeCallback(string msg);

        /// <summary>
        /// The window currently shown. It is null when none is running, which turns ShowMessage and
        /// Stop into no-ops.
        /// </summary>
        private static ProgressBarForm m_instance;
        /// <summary>
        /// 创建实例
        /// </summary>
        private static Thread m_instanceCaller;

        public ProgressBarForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="nleft">指定窗体起点的左上角场景的X轴坐标</param>
        /// <param name="nTop">指定窗体起点的左上角长方形的Y轴坐标</param>
        public static void Start(int nleft = 0, int nTop = 0)
        {
            // A thread that already exists means a window is up, so repeated calls do nothing and
            // their position arguments are ignored.
            if (m_instanceCaller == null)
            {
                ManualResetEvent created = new ManualResetEvent(false);
                m_instanceCaller = new Thread(new ThreadStart(delegate
                {
                    // Created on the new thread so that its handle and message loop belong to that
                    // thread.
                    m_instance = new ProgressBarForm();
                    // (0,0) keeps the window at the screen centre.
                    if (0 != nTop || 0 != nleft)
                    {
                        m_instance.StartPosition = FormStartPosition.Manual;
                        m_instance.Location = new Point(nleft, nTop);
                    }
                    // Shown fires after the first display and releases the WaitOne below.
                    m_instance.Shown += delegate { created.Set(); };
                    m_instance.IsStarted = true;
                    Application.Run(m_instance);
                }));
                // A background thread does not keep the process alive if the window is still open
                // at exit.
                m_instanceCaller.IsBackground = true;
                m_instanceCaller.Start();
                // Start returns once the window shows (under Mono, Invoke marshals only from then
                // on), so ShowMessage and Stop reach it on its own thread.
                created.WaitOne();
            }
        }

        /// <summary>
        /// 关闭ProgressBarForm
        /// </summary>
        public static void Stop()
        {
            if (m_instance != null)
            {
                // Close must run on the form's thread. Invoke blocks until it has run, and closing
                // ends Application.Run on that thread. Hiding first clears the window from the
                // screen under Mono too.
                m_instance.Invoke(new Action(delegate { m_instance.Hide(); m_instance.Close(); }));
                // Once both statics are cleared, the next Start builds a new thread and a new
                // form.
                m_instance.Dispose();
                m_instance.IsStarted = false;
                m_instance = null;
                m_instanceCaller = null;
            }

        }

        /// <summary>
        /// 显示运行文本信息
        /// </summary>
        /// <param name="message">文本信息</param>
        public static void ShowMessage(string message)
        {
            if (m_instance != null)
            {
                // A null message becomes an empty string. Invoke blocks the caller until the label
                // has changed.
                m_instance.Invoke(new InvokeCallback(delegate(string msg) { m_instance.lbMessage.Text = msg; }), new object[] { message == null ? "" : message });

            }
        }

        private void InitializeComponent()
        {
            this.lbMessage = new System.Windows.Forms.Label();
            this.picBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbMessage.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbMessage.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lbMessage.Location = new System.Drawing.Point(60, 8);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(189, 44);
            this.lbMessage.TabIndex = 0;
            this.lbMessage.Text = "请稍后";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // picBox
            // 
            this.picBox.Image = global::JALNENIA.BIM.RevitCommonLib.Properties.Resources._32;
            this.picBox.Location = new System.Drawing.Point(8, 8);
            this.picBox.Name = "picBox";
            this.picBox.Size = new System.Drawing.Size(44, 44);
            this.picBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picBox.TabIndex = 1;
            this.picBox.TabStop = false;
            // 
            // ProgressBarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(257, 60);
            this.ControlBox = false;
            this.Controls.Add(this.picBox);
            this.Controls.Add(this.lbMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressBarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Message";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).EndInit();
            this.ResumeLayout(false);

        }

        private Label lbMessage;
        private PictureBox picBox;
    }
}
