using System;
using System.Windows.Forms;
using Messages = securKEY.Classes.Messages;

namespace securKEY
{
    /// <summary>
    /// Lists the protected files: the values under HKCU\securKEY\securFile, where FormLockFile
    /// keeps one value per protected path. The list is read once, when the form loads.
    /// </summary>
    public partial class FormLockedFileList : Form
    {
        public FormLockedFileList()
        {
            InitializeComponent();
        }

        private void FormLockedFileList_Load(object sender, EventArgs e)
        {
            lbDosyalar.Items.Clear();
            // OpenSubKey returns null while nothing has been protected yet.
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("securKEY\\securFile"))
            {
                if (rk != null)
                {
                    foreach (string name in rk.GetValueNames())
                    {
                        object path = rk.GetValue(name);
                        if (path != null)
                        {
                            lbDosyalar.Items.Add(path.ToString());
                        }
                    }
                }
            }
            lblToplam.Text = lbDosyalar.Items.Count + Messages.UnderProtection();
        }
    }
}
