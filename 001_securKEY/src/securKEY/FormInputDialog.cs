using System;
using System.Windows.Forms;

namespace securKEY
{
    /// <summary>
    /// Modal question dialog: shows the prompt and takes one line of text. FormSettings.ValidateSecrets
    /// hashes InputPrompt + InputText, so InputPrompt is exactly the prompt given and InputText is
    /// exactly what was typed, neither trimmed.
    /// </summary>
    public partial class FormInputDialog : Form
    {
        public FormInputDialog(string title, string prompt)
        {
            InitializeComponent();
            Text = title;
            lblPrompt.Text = prompt;
            InputPrompt = prompt;
            InputText = "";
            if (Program.lang == "tr-TR")
            {
                btnOK.Text = "Tamam";
                btnCancel.Text = "İptal";
            }
        }

        public string InputPrompt { get; private set; }
        public string InputText { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            InputText = tbInput.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
