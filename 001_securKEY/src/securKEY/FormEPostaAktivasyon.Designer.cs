namespace securKEY
{
    partial class FormEPostaAktivasyon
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
            this.lblKod = new System.Windows.Forms.Label();
            this.tbKod = new System.Windows.Forms.TextBox();
            this.btnAktiveEt = new System.Windows.Forms.Button();
            this.btnIptal = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblKod
            // 
            this.lblKod.AutoSize = true;
            this.lblKod.ForeColor = System.Drawing.Color.White;
            this.lblKod.Location = new System.Drawing.Point(12, 15);
            this.lblKod.Name = "lblKod";
            this.lblKod.TabIndex = 0;
            this.lblKod.Text = "Activation code sent to you:";
            // 
            // tbKod
            // 
            this.tbKod.Location = new System.Drawing.Point(12, 35);
            this.tbKod.Name = "tbKod";
            this.tbKod.Size = new System.Drawing.Size(360, 20);
            this.tbKod.TabIndex = 1;
            // 
            // btnAktiveEt
            // 
            this.btnAktiveEt.Location = new System.Drawing.Point(216, 70);
            this.btnAktiveEt.Name = "btnAktiveEt";
            this.btnAktiveEt.Size = new System.Drawing.Size(75, 25);
            this.btnAktiveEt.TabIndex = 2;
            this.btnAktiveEt.Text = "Activate";
            this.btnAktiveEt.UseVisualStyleBackColor = true;
            this.btnAktiveEt.Click += new System.EventHandler(this.btnAktiveEt_Click);
            // 
            // btnIptal
            // 
            this.btnIptal.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnIptal.Location = new System.Drawing.Point(297, 70);
            this.btnIptal.Name = "btnIptal";
            this.btnIptal.Size = new System.Drawing.Size(75, 25);
            this.btnIptal.TabIndex = 3;
            this.btnIptal.Text = "Cancel";
            this.btnIptal.UseVisualStyleBackColor = true;
            // 
            // FormEPostaAktivasyon
            // 
            this.AcceptButton = this.btnAktiveEt;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(88, 97, 135);
            this.CancelButton = this.btnIptal;
            this.ClientSize = new System.Drawing.Size(384, 107);
            this.Controls.Add(this.lblKod);
            this.Controls.Add(this.tbKod);
            this.Controls.Add(this.btnAktiveEt);
            this.Controls.Add(this.btnIptal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEPostaAktivasyon";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "E-Mail Activation";
            // Opened from a pipe request while the main window is hidden.
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblKod;
        private System.Windows.Forms.TextBox tbKod;
        private System.Windows.Forms.Button btnAktiveEt;
        private System.Windows.Forms.Button btnIptal;
    }
}
