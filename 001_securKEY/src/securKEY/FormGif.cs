using System.Windows.Forms;

namespace securKEY
{
    /// <summary>
    /// The small "please wait" window Helper.ProgressFormShow opens on a worker thread while a
    /// file is handled. Helper.ProgressFormClose finds it by its Text, which must stay "FormGif".
    /// The marquee bar takes the place of the animation; Mono does not move it, so the label
    /// says it too.
    /// </summary>
    public partial class FormGif : Form
    {
        public FormGif()
        {
            InitializeComponent();
            if (Program.lang == "tr-TR")
            {
                lblBekleyin.Text = "Lütfen bekleyin...";
            }
        }
    }
}
