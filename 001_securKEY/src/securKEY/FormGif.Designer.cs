namespace securKEY
{
    partial class FormGif
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblBekleyin = new System.Windows.Forms.Label();
            this.pbWait = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lblBekleyin
            // 
            this.lblBekleyin.ForeColor = System.Drawing.Color.White;
            this.lblBekleyin.Location = new System.Drawing.Point(12, 10);
            this.lblBekleyin.Name = "lblBekleyin";
            this.lblBekleyin.Size = new System.Drawing.Size(216, 18);
            this.lblBekleyin.TabIndex = 0;
            this.lblBekleyin.Text = "Please wait...";
            this.lblBekleyin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbWait
            // 
            this.pbWait.Location = new System.Drawing.Point(12, 32);
            this.pbWait.MarqueeAnimationSpeed = 30;
            this.pbWait.Name = "pbWait";
            this.pbWait.Size = new System.Drawing.Size(216, 20);
            this.pbWait.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbWait.TabIndex = 1;
            // 
            // FormGif
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(88, 97, 135);
            this.ClientSize = new System.Drawing.Size(240, 64);
            this.ControlBox = false;
            this.Controls.Add(this.lblBekleyin);
            this.Controls.Add(this.pbWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormGif";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Helper.ProgressFormClose looks the window up by this text.
            this.Text = "FormGif";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblBekleyin;
        private System.Windows.Forms.ProgressBar pbWait;
    }
}
