namespace securKEY
{
    partial class FormEPostaHizmetiBaslat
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
            this.lblEPosta = new System.Windows.Forms.Label();
            this.tbEPosta = new System.Windows.Forms.TextBox();
            this.btnGonder = new System.Windows.Forms.Button();
            this.btnIptal = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblEPosta
            // 
            this.lblEPosta.AutoSize = true;
            this.lblEPosta.ForeColor = System.Drawing.Color.White;
            this.lblEPosta.Location = new System.Drawing.Point(12, 15);
            this.lblEPosta.Name = "lblEPosta";
            this.lblEPosta.TabIndex = 0;
            this.lblEPosta.Text = "Your e-mail address:";
            // 
            // tbEPosta
            // 
            this.tbEPosta.Location = new System.Drawing.Point(12, 35);
            this.tbEPosta.Name = "tbEPosta";
            this.tbEPosta.Size = new System.Drawing.Size(360, 20);
            this.tbEPosta.TabIndex = 1;
            // 
            // btnGonder
            // 
            this.btnGonder.Location = new System.Drawing.Point(216, 70);
            this.btnGonder.Name = "btnGonder";
            this.btnGonder.Size = new System.Drawing.Size(75, 25);
            this.btnGonder.TabIndex = 2;
            this.btnGonder.Text = "Send";
            this.btnGonder.UseVisualStyleBackColor = true;
            this.btnGonder.Click += new System.EventHandler(this.btnGonder_Click);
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
            // FormEPostaHizmetiBaslat
            // 
            this.AcceptButton = this.btnGonder;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(88, 97, 135);
            this.CancelButton = this.btnIptal;
            this.ClientSize = new System.Drawing.Size(384, 107);
            this.Controls.Add(this.lblEPosta);
            this.Controls.Add(this.tbEPosta);
            this.Controls.Add(this.btnGonder);
            this.Controls.Add(this.btnIptal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEPostaHizmetiBaslat";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "E-Mail Service";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblEPosta;
        private System.Windows.Forms.TextBox tbEPosta;
        private System.Windows.Forms.Button btnGonder;
        private System.Windows.Forms.Button btnIptal;
    }
}
