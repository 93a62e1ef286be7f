using System.Windows.Forms;

namespace securKEY
{
    public partial class FormEPostaHizmetiBaslat : Form
    {
        public FormEPostaHizmetiBaslat()
        {
            Text = "FormEPostaHizmetiBaslat";
        }
    }
}
