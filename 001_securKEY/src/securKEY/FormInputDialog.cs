using System.Windows.Forms;

namespace securKEY
{
    public partial class FormInputDialog : Form
    {
        public FormInputDialog(string title, string prompt)
        {
        }

        public string InputPrompt { get; private set; }
        public string InputText { get; private set; }
    }
}
