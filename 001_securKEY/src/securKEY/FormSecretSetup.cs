using System.Windows.Forms;

namespace securKEY
{
    public partial class FormSecretSetup : Form
    {
        public FormSecretSetup()
        {
            Text = "FormSecretSetup";
        }
    }
}
