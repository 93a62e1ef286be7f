using System.Windows.Forms;

namespace securKEY
{
    public partial class FormEPostaAktivasyon : Form
    {
        public FormEPostaAktivasyon()
        {
            Text = "FormEPostaAktivasyon";
        }
    }
}
