namespace NavisworksELBETO {
    public partial class ProgressBarForm {
        /// <summary>
        /// A small topmost window: the progress picture and a message beside it.
        /// </summary>
        private void InitializeComponent() {
            this.lbMessage = new System.Windows.Forms.Label();
            this.picBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).BeginInit();
            this.SuspendLayout();
            this.lbMessage.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbMessage.ForeColor = System.Drawing.Color.RoyalBlue;
            this.lbMessage.Location = new System.Drawing.Point(60, 8);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(189, 44);
            this.lbMessage.Text = "请稍后";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.picBox.Image = global::NavisworksELBETO.Properties.Resources.PROGRESS_BAR;
            this.picBox.Location = new System.Drawing.Point(8, 8);
            this.picBox.Name = "picBox";
            this.picBox.Size = new System.Drawing.Size(44, 44);
            this.picBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ClientSize = new System.Drawing.Size(257, 60);
            this.ControlBox = false;
            this.Controls.Add(this.picBox);
            this.Controls.Add(this.lbMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ProgressBarForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Message";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
