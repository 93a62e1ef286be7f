namespace securKEY
{
    partial class FormSecretSetup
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
            this.lblSoru = new System.Windows.Forms.Label();
            this.tbSoru = new System.Windows.Forms.TextBox();
            this.lblCevap = new System.Windows.Forms.Label();
            this.tbCevap = new System.Windows.Forms.TextBox();
            this.btnKaydet = new System.Windows.Forms.Button();
            this.btnIptal = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSoru
            // 
            this.lblSoru.AutoSize = true;
            this.lblSoru.ForeColor = System.Drawing.Color.White;
            this.lblSoru.Location = new System.Drawing.Point(12, 15);
            this.lblSoru.Name = "lblSoru";
            this.lblSoru.TabIndex = 0;
            this.lblSoru.Text = "Secret question:";
            // 
            // tbSoru
            // 
            this.tbSoru.Location = new System.Drawing.Point(12, 35);
            this.tbSoru.Name = "tbSoru";
            this.tbSoru.Size = new System.Drawing.Size(360, 20);
            this.tbSoru.TabIndex = 1;
            this.tbSoru.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // lblCevap
            // 
            this.lblCevap.AutoSize = true;
            this.lblCevap.ForeColor = System.Drawing.Color.White;
            this.lblCevap.Location = new System.Drawing.Point(12, 68);
            this.lblCevap.Name = "lblCevap";
            this.lblCevap.TabIndex = 2;
            this.lblCevap.Text = "Answer:";
            // 
            // tbCevap
            // 
            this.tbCevap.Location = new System.Drawing.Point(12, 88);
            this.tbCevap.Name = "tbCevap";
            this.tbCevap.Size = new System.Drawing.Size(360, 20);
            this.tbCevap.TabIndex = 3;
            this.tbCevap.TextChanged += new System.EventHandler(this.tb_TextChanged);
            // 
            // btnKaydet
            // 
            this.btnKaydet.Location = new System.Drawing.Point(216, 124);
            this.btnKaydet.Name = "btnKaydet";
            this.btnKaydet.Size = new System.Drawing.Size(75, 25);
            this.btnKaydet.TabIndex = 4;
            this.btnKaydet.Text = "Save";
            this.btnKaydet.UseVisualStyleBackColor = true;
            this.btnKaydet.Click += new System.EventHandler(this.btnKaydet_Click);
            // 
            // btnIptal
            // 
            this.btnIptal.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnIptal.Location = new System.Drawing.Point(297, 124);
            this.btnIptal.Name = "btnIptal";
            this.btnIptal.Size = new System.Drawing.Size(75, 25);
            this.btnIptal.TabIndex = 5;
            this.btnIptal.Text = "Cancel";
            this.btnIptal.UseVisualStyleBackColor = true;
            // 
            // FormSecretSetup
            // 
            this.AcceptButton = this.btnKaydet;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(88, 97, 135);
            this.CancelButton = this.btnIptal;
            this.ClientSize = new System.Drawing.Size(384, 161);
            this.Controls.Add(this.lblSoru);
            this.Controls.Add(this.tbSoru);
            this.Controls.Add(this.lblCevap);
            this.Controls.Add(this.tbCevap);
            this.Controls.Add(this.btnKaydet);
            this.Controls.Add(this.btnIptal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSecretSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Secret Question";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSoru;
        private System.Windows.Forms.TextBox tbSoru;
        private System.Windows.Forms.Label lblCevap;
        private System.Windows.Forms.TextBox tbCevap;
        private System.Windows.Forms.Button btnKaydet;
        private System.Windows.Forms.Button btnIptal;
    }
}
