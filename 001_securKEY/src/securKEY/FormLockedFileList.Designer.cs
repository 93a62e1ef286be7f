namespace securKEY
{
    partial class FormLockedFileList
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
            this.lbDosyalar = new System.Windows.Forms.ListBox();
            this.lblToplam = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbDosyalar
            // 
            this.lbDosyalar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDosyalar.BackColor = System.Drawing.SystemColors.Window;
            this.lbDosyalar.HorizontalScrollbar = true;
            this.lbDosyalar.IntegralHeight = false;
            this.lbDosyalar.Location = new System.Drawing.Point(12, 12);
            this.lbDosyalar.Name = "lbDosyalar";
            this.lbDosyalar.Size = new System.Drawing.Size(560, 300);
            this.lbDosyalar.TabIndex = 0;
            // 
            // lblToplam
            // 
            this.lblToplam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblToplam.ForeColor = System.Drawing.Color.White;
            this.lblToplam.Location = new System.Drawing.Point(12, 320);
            this.lblToplam.Name = "lblToplam";
            this.lblToplam.Size = new System.Drawing.Size(560, 20);
            this.lblToplam.TabIndex = 1;
            // 
            // FormLockedFileList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(88, 97, 135);
            this.ClientSize = new System.Drawing.Size(584, 349);
            this.Controls.Add(this.lbDosyalar);
            this.Controls.Add(this.lblToplam);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormLockedFileList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "securKEY";
            this.Load += new System.EventHandler(this.FormLockedFileList_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox lbDosyalar;
        private System.Windows.Forms.Label lblToplam;
    }
}
