using System.Windows.Forms;

namespace securKEY
{
    public partial class FormGif : Form
    {
        public FormGif()
        {
            Text = "FormGif";
        }
    }
}
