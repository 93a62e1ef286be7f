using System.Windows.Forms;

namespace securKEY
{
    public partial class FormLockedFileList : Form
    {
        public FormLockedFileList()
        {
            Text = "FormLockedFileList";
        }
    }
}
