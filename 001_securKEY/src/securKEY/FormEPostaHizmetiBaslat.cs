using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SYRIVO.securKEY.Classes;
using securKEY.Activation;
using Messages = securKEY.Classes.Messages;

namespace securKEY
{
    /// <summary>
    /// Starts the mail service: asks for the user's e-mail address and sends the start request
    /// to the vendor's activation server, which mails the activation code to that address.
    /// FormSettings.btnLisans opens it while slot 33 holds "?".
    /// </summary>
    public partial class FormEPostaHizmetiBaslat : Form
    {
        // Slots 30 to 32 hold the address, 16 characters each.
        private const int MaxAddressLength = 48;

        private static readonly Regex AddressPattern = new Regex(@"^[^@\s;]+@[^@\s;.]+(\.[^@\s;.]+)+$");

        public FormEPostaHizmetiBaslat()
        {
            InitializeComponent();
            tbEPosta.MaxLength = MaxAddressLength;
            if (Program.lang == "tr-TR")
            {
                Text = "E Posta Hizmeti";
                lblEPosta.Text = "E posta adresiniz:";
                btnGonder.Text = "Gönder";
                btnIptal.Text = "İptal";
            }
        }

        private void btnGonder_Click(object sender, EventArgs e)
        {
            string eMail = tbEPosta.Text.Trim();
            if (eMail.Length > MaxAddressLength || !AddressPattern.IsMatch(eMail))
            {
                MessageBox.Show(Messages.InvalidEMailAddress(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Helper.CreateSession();
            string serial = Marshal.PtrToStringAnsi(Oky.OD_ReadSerial());
            if (!ActivationServer.StartMailService(serial, eMail))
            {
                MessageBox.Show(Messages.MailServiceActServiceFailed(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Accepted: the address goes to slots 30 to 32, where FormSettings.LoadMailServiceInfo,
            // MailWorker and FormEPostaAktivasyon read it back.
            string ret = "";
            for (int i = 0; i < 3; i++)
            {
                string parca = i * 16 < eMail.Length ? eMail.Substring(i * 16, Math.Min(16, eMail.Length - i * 16)) : "";
                ret += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, (30 + i).ToString(), parca, Program.Pin, Program.Key, "RW"));
            }
            if (ret.Contains("OD_ERROR"))
            {
                MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show(Messages.MailServiceActServiceReturn(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
