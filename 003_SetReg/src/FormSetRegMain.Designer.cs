namespace SetReg
{
    partial class FormSetRegMain
    {
        /// <summary>
        /// Only Load is wired; all work happens there.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormSetRegMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 229);
            this.Name = "FormSetRegMain";
            this.Text = "FormSetRegMain";
            this.Load += new System.EventHandler(this.FormSetRegMain_Load);
            this.ResumeLayout(false);
        }
    }
}
