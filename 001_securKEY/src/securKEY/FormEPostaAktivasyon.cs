using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SYRIVO.securKEY.Classes;
using securKEY.Activation;
using Messages = securKEY.Classes.Messages;

namespace securKEY
{
    /// <summary>
    /// Activates the mail service: asks for the activation code the server mailed and sends it,
    /// with the device serial and the address in slots 30 to 32, to the vendor's activation
    /// server. FormPipeServer opens it while slot 29 is not "true".
    /// </summary>
    public partial class FormEPostaAktivasyon : Form
    {
        public FormEPostaAktivasyon()
        {
            InitializeComponent();
            if (Program.lang == "tr-TR")
            {
                Text = "E Posta Aktivasyonu";
                lblKod.Text = "Size gönderilen aktivasyon kodu:";
                btnAktiveEt.Text = "Aktive Et";
                btnIptal.Text = "İptal";
            }
        }

        private void btnAktiveEt_Click(object sender, EventArgs e)
        {
            string kod = tbKod.Text.Trim();
            Helper.CreateSession();
            string serial = Marshal.PtrToStringAnsi(Oky.OD_ReadSerial());
            string eMail = (Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "30", Program.Pin, Program.Key)) +
                            Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "31", Program.Pin, Program.Key)) +
                            Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "32", Program.Pin, Program.Key))).Trim();

            if (kod.Length == 0 || !ActivationServer.ActivateMailService(serial, eMail, kod))
            {
                MessageBox.Show(Messages.MailServiceActServiceFailed(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Accepted: FormPipeServer.isMailActive takes "true" in slot 29 as an active service.
            string ret = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "29", "true", Program.Pin, Program.Key, "RW"));
            if (ret.Contains("OD_ERROR"))
            {
                MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show(Messages.MailServiceActServiceOK(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
