/*
 * Settings dialog for an attached key device. It reads and writes numbered protected-memory slots
 * through the Oky calls, using the shared Program.Session and Program.Pin, and turns each returned
 * pointer into a string with Marshal.PtrToStringAnsi. Simple handlers change the login password,
 * device name, language and share-folder setting, and the load path fills the form from device
 * slots. A copy flow snapshots every slot into the form's fields and replays them onto a second,
 * blank device. Backup flows move the master key and Grup0 to a card or an image file, and both
 * restore flows pass through ValidateSecrets, which leaves the secret question and answer hash in
 * fields that the later slot writes depend on.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using SYRIVO.securKEY.Classes;
using securKEY.Properties;
using securKEY.Clouds;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Messages = securKEY.Classes.Messages;

namespace securKEY
{
    public partial class FormSettings : Form
    {
        private const string ClientName = "BurnMedia";

        /// <summary>
        /// These fields hold a snapshot of a whole device. ReadAndCopyInfoFromDongle fills them
        /// slot by slot and WriteInfoToNewDongle replays them, so the read must run first on the
        /// same form instance. Every value starts as "", and the write splits masterkey, MKA and
        /// GizliSoruCevapSha with Substring, which throws on strings shorter than 32 characters.
        /// </summary>
        private string masterkey = "";
        private string sifre = "";
        private string Grup0 = "";
        private string Grup1 = "";
        private string Grup2 = "";
        private string Grup3 = "";
        private string Grup1k = "";
        private string Grup2k = "";
        private string Grup3k = "";
        private string MKA = "";
        private string eMail = "";
        private string MailLicStartDate = "";
        private string MailLicEndDate = "";
        private string MailLicLastProcDate = "";
        private string CloudLicStartDate = "";
        private string CloudLicEndDate = "";
        private string CloudLicLastProcDate = "";
        private string Lang = "";
        private string DeviceName = "";
        private string Reqkey = "";
        /// <summary>
        /// eGizliSoru and gSoruGCevapSha are not part of the copy snapshot. ValidateSecrets sets
        /// them, and both restore handlers then write them to slots 23–28, so they hold usable
        /// values only after a validation that returned true.
        /// </summary>
        private string eGizliSoru = "";
        private string gSoruGCevapSha = "";
        private string GizliSoru = "";
        private string GizliSoruCevapSha = "";
        private string AppType = "";
        private string MailAktivasyon = "";
        private string Dil = "";
        private BurnData _burnData = new BurnData();

        public FormSettings()
        {
            // The UI culture is set before InitializeComponent so that
            // ComponentResourceManager.ApplyResources loads the localized texts and layout for
            // Program.lang. If it were set afterwards, this form would keep the resources already
            // applied.
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Program.lang);
            InitializeComponent();
        }

        private void FormSettings_Load(object sender, EventArgs e)
        {
            Helper.CreateSession();
            // Slot "22" fills the device-name box. The save in button1_Click writes to
            // Program.DeviceNameAddr instead of a literal slot.
            tbDeviceName.Text = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "22", Program.Pin, Program.Key));
            // This local Lang hides the field of the same name, so the copy snapshot is not
            // touched. Only an exact "tr-TR" shows Türkçe; any other value, including an empty or
            // padded one, shows English.
            var Lang = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "21", Program.Pin, Program.Key));
            switch (Lang)
            {
                case "tr-TR":
                    Lang = "Türkçe";
                    break;
                case "en-US":
                    Lang = "English";
                    break;
                default:
                    Lang = "English";
                    break;
            }
            cbLang.Text = Lang;

            // With AppType 1, the mail-licence details, the licence button and every control on
            // the share-folder page are hidden and that page's caption is cleared. The page itself
            // stays in the tab control.
            if (Program.AppType == 1)
            {

                grbEPostaBilgileri.Visible = false;
                btnLisans.Visible = false;


                tabPage8.Text = "";
                label5.Visible = false;
                tbPaylasimKlasoru.Visible = false;
                btnPaylasimKlasorSec.Visible = false;
                btnPaylasimKlasoruKaydet.Visible = false;
            }
            LoadMailServiceInfo();

        }

        /// <summary>
        /// Fills the mail labels. The address is spread over slots 30–32 and is trimmed only after
        /// joining, unlike ReadAndCopyInfoFromDongle, which trims each part. Because the locals
        /// hide the same-named fields, reloading the labels never changes the snapshot.
        /// btnLisans_Click calls this again after the mail-service dialog closes.
        /// </summary>
        private void LoadMailServiceInfo()
        {
            Helper.CreateSession();
            string eMail = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "30", Program.Pin, Program.Key)) +
                           Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "31", Program.Pin, Program.Key)) +
                           Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "32", Program.Pin, Program.Key));
            string MailLicStartDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "33", Program.Pin, Program.Key));
            string MailLicEndDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "34", Program.Pin, Program.Key));
            string MailLicLastProcDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "35", Program.Pin, Program.Key));

            lblMailAdress.Text = eMail.Trim();
            lblMailStartDate.Text = MailLicStartDate;
            lblMailEndDate.Text = MailLicEndDate;

        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor-site.example");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Mono on Linux does not shell-execute a web address; xdg-open opens the browser.
                System.Diagnostics.Process.Start("xdg-open", "http://www.vendor-site.example");
            }
        }

        /// <summary>
        /// Copies the current device onto another. The snapshot is read first, and the OK dialog
        /// gives the user the moment to swap devices before a fresh session is opened. Cancel keeps
        /// the filled fields but writes nothing. Program.busy stays raised during the flow and is
        /// cleared on each way out.
        /// </summary>
        private void btnKopyala_Click(object sender, System.EventArgs e)
        {
            Helper.CreateSession();
            Program.busy = true;
            ReadAndCopyInfoFromDongle();

            if (MessageBox.Show(Messages.CopyOk(), "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
            {
                // Only here is the new session stored in Program.Session, so the reads below
                // address whichever device answers now and not the one just read.
                Program.Session = Helper.CreateSession();

                string key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key)).Trim();
                // The read repeats for as long as it returns exactly this text, so the UI thread
                // blocks until a device answers. Any other text, value or error ends the loop.
                while (key == "OD_ERROR 0002 : Device Not Found")
                {
                    key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key)).Trim();
                }

                // Only a read that trims to "" passes, which matches the all-spaces key that the
                // other handlers treat as a backup device. Any other text, including a different
                // error string, stops the copy before anything is written.
                if (key != "")
                {
                    MessageBox.Show(Messages.NotBackupDevice(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Program.busy = false;
                    return;
                }

                WriteInfoToNewDongle();
                MessageBox.Show(Messages.NewDeviceReady(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Program.busy = false;
                Close();
            }
            Program.busy = false;
        }

        /// <summary>
        /// Reads every slot the copy needs. masterkey (slots 1 and 2) and MKA (slots 3 and 4) are
        /// joined without trimming because the write splits them at character 16 and needs at least
        /// 32 characters. The mail address, secret question and answer-hash parts are trimmed
        /// before joining. Slot 21 is read twice: raw into Lang and trimmed into Dil.
        /// </summary>
        private void ReadAndCopyInfoFromDongle()
        {
            Helper.CreateSession();
            Program.busy = true;

            masterkey = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key)) +
                            Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "2", Program.Pin, Program.Key));
            sifre = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "20", Program.Pin, Program.Key));
            Grup0 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "10", Program.Pin, Program.Key));
            Grup1 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "11", Program.Pin, Program.Key));
            Grup2 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "13", Program.Pin, Program.Key));
            Grup3 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "15", Program.Pin, Program.Key));
            Grup1k = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "12", Program.Pin, Program.Key));
            Grup2k = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "14", Program.Pin, Program.Key));
            Grup3k = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "16", Program.Pin, Program.Key));
            MKA = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                      Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));

            eMail = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "30", Program.Pin, Program.Key)).Trim() +
                        Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "31", Program.Pin, Program.Key)).Trim() +
                        Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "32", Program.Pin, Program.Key)).Trim();

            MailLicStartDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "33", Program.Pin, Program.Key));
            MailLicEndDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "34", Program.Pin, Program.Key));
            MailLicLastProcDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "35", Program.Pin, Program.Key));

            CloudLicStartDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "36", Program.Pin, Program.Key));
            CloudLicEndDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "37", Program.Pin, Program.Key));
            CloudLicLastProcDate = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "38", Program.Pin, Program.Key));

            Lang = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "21", Program.Pin, Program.Key));
            DeviceName = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "22", Program.Pin, Program.Key));
            Reqkey = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "5", Program.Pin, Program.Key));



            GizliSoru = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "23", Program.Pin, Program.Key)).Trim() +
                         Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "24", Program.Pin, Program.Key)).Trim() +
                         Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "25", Program.Pin, Program.Key)).Trim() +
                         Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "26", Program.Pin, Program.Key)).Trim();


            // After each half is trimmed, the joined hash must still be at least 32 characters
            // long, or the Substring(16, 16) in WriteInfoToNewDongle throws.
            GizliSoruCevapSha =
             Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "27", Program.Pin, Program.Key)).Trim() +
             Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "28", Program.Pin, Program.Key)).Trim();

            AppType = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "6", Program.Pin, Program.Key));

            MailAktivasyon = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "29", Program.Pin, Program.Key));
            Dil = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "21", Program.Pin, Program.Key)).Trim();
        }

        /// <summary>
        /// Replays the snapshot into the current session's device. The key slots 1, 2 and 10 are
        /// written with the "R" flag, and all the others with "RW". Slot 21 is written twice, first
        /// with Lang and last with the trimmed Dil, so the trimmed value is the one that remains.
        /// The method consumes eMail and GizliSoru while splitting them, so a second call on the
        /// same snapshot would write different pieces.
        /// </summary>
        private void WriteInfoToNewDongle()
        {
            Helper.CreateSession();
            // ilk key
            Oky.OD_WriteProtectedMemory(Program.Session, "1", masterkey.Substring(0, 16), Program.Pin, Program.Key, "R");
            Oky.OD_WriteProtectedMemory(Program.Session, "2", masterkey.Substring(16, 16), Program.Pin, Program.Key, "R");

            Oky.OD_WriteProtectedMemory(Program.Session, "20", sifre, Program.Pin, Program.Key, "RW");
            // Grup0
            Oky.OD_WriteProtectedMemory(Program.Session, "10", Grup0, Program.Pin, Program.Key, "R");

            Oky.OD_WriteProtectedMemory(Program.Session, "11", Grup1, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "13", Grup2, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "15", Grup3, Program.Pin, Program.Key, "RW");
            // kullanıcı key
            Oky.OD_WriteProtectedMemory(Program.Session, "12", Grup1k, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "14", Grup2k, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "16", Grup3k, Program.Pin, Program.Key, "RW");
            // mka
            Oky.OD_WriteProtectedMemory(Program.Session, "3", MKA.Substring(0, 16), Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "4", MKA.Substring(16, 16), Program.Pin, Program.Key, "RW");

            // email
            var hemail = new String[] { "", "", "" };
            int i = 0;
            // Cuts the address into 16-character pieces from index 0. For example, a 40-character
            // address becomes pieces of 16, 16 and 8, and exactly 16 characters skips the loop and
            // goes whole into hemail[0]; unused slots are written as "". An address over 48
            // characters needs a fourth index and throws IndexOutOfRangeException.
            while (eMail.Length > 16)
            {
                hemail[i] = eMail.Substring(0, 16);
                eMail = eMail.Substring(16, eMail.Length - 16);
                i++;
            }
            hemail[i] = eMail;

            Oky.OD_WriteProtectedMemory(Program.Session, "30", hemail[0], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "31", hemail[1], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "32", hemail[2], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "33", MailLicStartDate, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "34", MailLicEndDate, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "35", MailLicLastProcDate, Program.Pin, Program.Key, "RW");

            Oky.OD_WriteProtectedMemory(Program.Session, "36", CloudLicStartDate, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "37", CloudLicEndDate, Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "38", CloudLicLastProcDate, Program.Pin, Program.Key, "RW");

            // lang
            Oky.OD_WriteProtectedMemory(Program.Session, "21", Lang, Program.Pin, Program.Key, "RW");
            // device name
            Oky.OD_WriteProtectedMemory(Program.Session, "22", DeviceName, Program.Pin, Program.Key, "RW");
            // Requester key
            Oky.OD_WriteProtectedMemory(Program.Session, "5", Reqkey, Program.Pin, Program.Key, "RW");


            // gizli Soru
            var hgizlisoru = new String[] { "", "", "","" };
             i = 0;
            // Uses the same split for the question across four slots: up to 64 characters fit, and
            // anything longer throws IndexOutOfRangeException before slots 23–26 are written.
            while (GizliSoru.Length > 16)
            {
                hgizlisoru[i] = GizliSoru.Substring(0, 16);
                GizliSoru = GizliSoru.Substring(16, GizliSoru.Length - 16);
                i++;
            }
            hgizlisoru[i] = GizliSoru;

            Oky.OD_WriteProtectedMemory(Program.Session, "23", hgizlisoru[0], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "24", hgizlisoru[1], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "25", hgizlisoru[2], Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "26", hgizlisoru[3], Program.Pin, Program.Key, "RW");

            // The hash is stored as two 16-character halves; any characters past the 32nd are
            // dropped.
            Oky.OD_WriteProtectedMemory(Program.Session, "27", GizliSoruCevapSha.Substring(0, 16), Program.Pin, Program.Key, "RW");
            Oky.OD_WriteProtectedMemory(Program.Session, "28", GizliSoruCevapSha.Substring(16, 16), Program.Pin, Program.Key, "RW");



            // AppType
            Oky.OD_WriteProtectedMemory(Program.Session, "6", AppType, Program.Pin, Program.Key, "RW");
            // MailAktivasyon
            Oky.OD_WriteProtectedMemory(Program.Session, "29", MailAktivasyon, Program.Pin, Program.Key, "RW");
            // Dil 
            Oky.OD_WriteProtectedMemory(Program.Session, "21", Dil, Program.Pin, Program.Key, "RW");


        }

        /// <summary>
        /// The old password is compared exactly with the raw value read at
        /// Program.LoginPasswordAddr, without trimming. The new password is written and the form
        /// closed only when the old one matches and both new boxes are equal; otherwise an error
        /// shows and the form stays open.
        /// </summary>
        private void btnSifreDegistir_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            var sifre = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, Program.LoginPasswordAddr, Program.Pin, Program.Key));
            if (sifre == tbEskiSifre.Text)
            {
                if (tbYeniSifre1.Text == tbYeniSifre2.Text)
                {
                    Oky.OD_WriteProtectedMemory(Program.Session, Program.LoginPasswordAddr, tbYeniSifre1.Text, Program.Pin, Program.Key, "RW");
                    MessageBox.Show(Messages.PasswordChanged(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.Close();
                }
                else
                {
                    MessageBox.Show(Messages.PasswordsDontMatch(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(Messages.WrongPassword(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            // The box text is written as typed, with no length or emptiness check, and the info
            // message follows without looking at the call's result.
            Oky.OD_WriteProtectedMemory(Program.Session, Program.DeviceNameAddr, tbDeviceName.Text, Program.Pin, Program.Key, "RW");
            MessageBox.Show(Messages.DeviceNameChanged(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            var lang = "";
            // Maps the combo text back to a culture name; typed or unknown text falls back to
            // en-US, mirroring the reverse mapping in FormSettings_Load.
            switch (cbLang.Text)
            {
                case "Türkçe":
                    lang = "tr-TR";
                    break;
                case "English":
                    lang = "en-US";
                    break;

                default:
                    lang = "en-US";
                    break;
            }


            Oky.OD_WriteProtectedMemory(Program.Session, Program.LangAddr, lang, Program.Pin, Program.Key, "RW");
            MessageBox.Show(Messages.RestartApp(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            // The culture is applied only in the form constructor, so the new value cannot take
            // effect in open windows; after the restart message the application is ended.
            Application.Exit();
        }

        private void btnEkle_Click(object sender, EventArgs e)
        {
        }

        private void btnPaylasimKlasorSec_Click(object sender, EventArgs e)
        {
            DialogResult result = folderBrowserDialog.ShowDialog();
            // Mono leaves the focus outside the tab after the dialog.
            btnPaylasimKlasorSec.Focus();

            // On Cancel the text box keeps its previous text. Nothing is stored until the save
            // button is pressed.
            if (result == DialogResult.OK)
            {
                tbPaylasimKlasoru.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void btnPaylasimKlasoruKaydet_Click(object sender, EventArgs e)
        {
            // The typed text is saved as-is, even if it is empty or the folder does not exist.
            // Settings.Default.Save persists it so the value survives a restart, and
            // tabPage8_Enter reloads it on the next visit.
            Settings.Default.PaylasimKlasoru = tbPaylasimKlasoru.Text;
            Settings.Default.Save();
            MessageBox.Show(Messages.ChangesSaved(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.Close();
        }

        private void tabPage8_Enter(object sender, EventArgs e)
        {
            // This runs every time the tab is entered, so unsaved text in the box is replaced with
            // the saved value. Mono enters the tab again on each click inside it; those are skipped.
            if (tabPage8.ContainsFocus) return;
            tbPaylasimKlasoru.Text = Settings.Default.PaylasimKlasoru;
        }

        private void btnMiFareKartaYaz_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the master key (slots 1 and 2) and Grup0 (slot 10) onto a card. The card calls
        /// run in the order Dinle, FlushCard, WriteKeyandGroup0. An exception from any of them, or
        /// from the slot 10 read, is shown with its message and the form stays open.
        /// </summary>
        private void btnDongleToMiFare_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            var key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key)) +
                      Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "2", Program.Pin, Program.Key));

            // Only both halves being exactly 16 spaces counts as a backup device with nothing to
            // copy. Any other value, including an error string, carries on to the card write.
            if (key == "                                ")
            {
                MessageBox.Show(Messages.BackupDeviceWarning(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                var Grup0 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "10", Program.Pin, Program.Key));
                MiFare _mifare = new MiFare();
                _mifare.Dinle(sender, e);
                _mifare.FlushCard();
                _mifare.WriteKeyandGroup0(key, Grup0);
                MessageBox.Show(Messages.MifareCreated(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Gate for both restore flows. The user picks a file, and it must hold the hash of the
        /// given grup0 near its end; its encrypted header must decrypt with a key derived from the
        /// file body and this device's MKA; and the user must answer the stored secret question. It
        /// returns true only when the answer hash matches. As a side effect it sets eGizliSoru and
        /// gSoruGCevapSha, which the callers write afterwards. Any exception shows
        /// InvalidCryptedFile and returns false.
        /// </summary>
        private bool ValidateSecrets(string grup0)
        {
            Helper.CreateSession();
            MessageBox.Show(Messages.NeedValidateSecrets(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    string path = openFileDialog.FileName;
                    FileStream _fileIn = new FileStream(path, FileMode.Open);
                    byte[] indir = new byte[128];
                    // Length - 8356 + 8192 equals Length - 164, so the 128 bytes read start 164
                    // bytes before the end. On a file shorter than 164 bytes, Seek goes before the
                    // start, throws, and lands in the catch below.
                    _fileIn.Seek(_fileIn.Length - 8356 + 8192, SeekOrigin.Begin);
                    _fileIn.Read(indir, 0, 128);
                    string gelenKey = System.Text.Encoding.ASCII.GetString(indir);

                    string sha256Grup0 = Helper.GetHash(grup0);

                    // The block must contain, as ASCII text, the hash that Helper.GetHash gives
                    // for the grup0 passed in, so a file only validates together with its matching
                    // Grup0.
                    if (!gelenKey.Contains(sha256Grup0))
                    {
                        _fileIn.Close();
                        MessageBox.Show(Messages.NotAuthorized3(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    byte[] sigindir = new byte[1];
                    _fileIn.Seek(0, SeekOrigin.Begin);
                    _fileIn.Read(sigindir, 0, 1);
                    int siglen = sigindir[0];
                    // The first byte's decimal digits are re-read as hex. For example, byte 32
                    // gives "32", which becomes 0x32 = 50; byte 9 stays 9; byte 100 gives "100",
                    // which becomes 256. The result is the length of the encrypted header that
                    // starts at offset 1.
                    siglen = int.Parse(siglen.ToString(), System.Globalization.NumberStyles.HexNumber);



                    string temp = Path.GetTempFileName();
                    FileStream _fileOut = new FileStream(temp, FileMode.OpenOrCreate);
                    // The body runs from just past the header to the end of the file, and its last
                    // 196 bytes are cut off before hashing. A body shorter than 196 bytes makes
                    // SetLength negative, which throws into the catch.
                    _fileIn.Seek(siglen + 1, SeekOrigin.Begin);
                    int bytesRead = 0;
                    byte[] buffer = new byte[128];
                    while ((bytesRead = _fileIn.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        _fileOut.Write(buffer, 0, bytesRead);
                        Array.Clear(buffer, 0, 128);
                    }
                
                    _fileOut.SetLength(_fileOut.Length - 196);

                    _fileOut.Close();

                    byte[] data;
                    using (SHA256 mySHA256 = SHA256.Create())
                    {
                        using (FileStream fileStream = File.OpenRead(temp))
                        {
                            data = mySHA256.ComputeHash(fileStream);
                        }
                    }
                    File.Delete(temp);
                    var hadMKA = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                                 Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));

                    // The key is derived in steps: the SHA-256 bytes become a string through
                    // Encoding.Default, the device MKA is appended, and the result is hashed with
                    // Helper.GetHash and converted by OD_StrToHex. Only the first 64 characters of
                    // that are read, and Substring(32) keeps the last 32 of them as the decryption
                    // key.
                    var key = Helper.GetHash(Encoding.Default.GetString(data) + hadMKA);
                    var strkey = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(key), 64).Substring(32);


                    byte[] Encbuffer = new byte[siglen];
                    _fileIn.Seek(1, SeekOrigin.Begin);
                    _fileIn.Read(Encbuffer, 0, siglen);
                    _fileIn.Close();
                    var Enctxt = Encoding.Default.GetString(Encbuffer);     
           
                    var decryptedcloud = Helper.DecWithKey(Enctxt, strkey);


                    string[] separatingStrings = { ";;;" };
                    // The decrypted header must split on ";;;" into at least three parts. words[1]
                    // is the question, still encrypted under the MKA, and words[2] is the answer
                    // hash, possibly followed by "###". Fewer parts throw
                    // IndexOutOfRangeException, which ends in the InvalidCryptedFile message.
                    string[] words = decryptedcloud.Split(separatingStrings, System.StringSplitOptions.None);

                    // The question key is OD_StrToHex of this device's MKA from character 32 on,
                    // the same form of key as hchipper in the image backup and restore code.
                    var chipper = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(hadMKA)).Substring(32);
                    eGizliSoru = words[1];
                    string decsoru = Helper.DecWithKey(eGizliSoru, chipper);

                    string[] separatingStrings1 = { "###" };
                    decsoru = decsoru.Split(separatingStrings1, System.StringSplitOptions.None)[0];
                    // Only the text before "###", and within that the text before the first ';',
                    // is shown as the prompt.
                    FormInputDialog _form = new FormInputDialog("Secret Question", decsoru.Split(';')[0]);
                    if (_form.ShowDialog() == DialogResult.OK)
                    {
                        // The hash covers the prompt followed directly by the typed answer, with
                        // no separator, so both must match what was hashed at setup. The field is
                        // assigned before the comparison, and the callers stop on a false result.
                        gSoruGCevapSha =Helper.GetHash(_form.InputPrompt + _form.InputText);

                        string[] separatingStrings2 = { "###" };
                        var sorucevapsha = words[2].Split(separatingStrings2, System.StringSplitOptions.None)[0];

                        if (gSoruGCevapSha != sorucevapsha)
                        {
                            MessageBox.Show(Messages.NotAuthorized3(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }

                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    MessageBox.Show(Messages.InvalidCryptedFile(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Restores the master key and Grup0 from a card onto a device whose slot 1 reads exactly
        /// 16 spaces, after ValidateSecrets passes. Then it rebuilds the secret-question slots from
        /// the validated file. Any exception shows its message and closes the form.
        /// </summary>
        private void btnMifareToDongle_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            try
            {
                var key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key));
                if (key != "                ")
                {
                    MessageBox.Show(Messages.NotBackupDevice(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                MiFare _mifare = new MiFare();
                _mifare = new MiFare();
                _mifare.Dinle(sender, e);
                var grup0 = _mifare.GetGrup0();
                var hostKey = _mifare.GetKey();
                // Only both values being empty is treated as an unreadable card. With one of them
                // empty the flow continues, and the key must still have at least 32 characters for
                // the split below.
                if (hostKey == "" && grup0 == "")
                {
                    MessageBox.Show(Messages.MifareCouldntRead(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                // A true result also leaves eGizliSoru and gSoruGCevapSha set; the slot 23–28
                // writes below depend on them.
                if (!ValidateSecrets(grup0))
                {
                    return;
                }

                // The write calls return text, and the check below looks for "OD_ERROR" in any of
                // the three results.
                var ke1 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "1", hostKey.Substring(0, 16), Program.Pin, Program.Key, "R"));
                var ke2 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "2", hostKey.Substring(16, 16), Program.Pin, Program.Key, "R"));
                var g0 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "10", grup0, Program.Pin, Program.Key, "R"));
                // A write error is shown and ends the restore; the secret-question slots are left
                // as they are.
                if (ke1.Contains("OD_ERROR") || ke2.Contains("OD_ERROR") || g0.Contains("OD_ERROR"))
                {
                    MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK);
                    return;
                }
                string ret1 = "";
                // Slots 23–28 are deleted before being rewritten. The question stored is the
                // still-encrypted text taken from the file, and the answer slots get the hash
                // computed during validation.
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "23", Program.Pin);
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "24", Program.Pin);
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "25", Program.Pin);
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "26", Program.Pin);
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "27", Program.Pin);
                ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "28", Program.Pin);


                string full = eGizliSoru;
                var harr = new String[] { "", "", "", "" };
                var i = 0;
                // Uses the same 16-character split as WriteInfoToNewDongle, with four pieces: an
                // encrypted question over 64 characters throws here and reaches the outer catch,
                // which closes the form.
                while (full.Length > 16)
                {
                    harr[i] = full.Substring(0, 16);
                    full = full.Substring(16, full.Length - 16);
                    i++;
                }
                harr[i] = full;

                ret1 = "";

                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "23", harr[0], Program.Pin, Program.Key, "RW"));
                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "24", harr[1], Program.Pin, Program.Key, "RW"));
                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "25", harr[2], Program.Pin, Program.Key, "RW"));
                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "26", harr[3], Program.Pin, Program.Key, "RW"));
                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "27", gSoruGCevapSha.Substring(0, 16), Program.Pin, Program.Key, "RW"));
                ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "28", gSoruGCevapSha.Substring(16, 16), Program.Pin, Program.Key, "RW"));

                if (ret1.Contains("OD_ERROR"))
                {
                    MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK);
                }
                MessageBox.Show(Messages.CreateSecurKey(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }
        /// <summary>
        /// Writes the master key, Grup0 and a user-chosen password into an image file that
        /// btnFromAlgorithm_Click can later read. A combined key of 32 spaces marks a backup device
        /// that has nothing to back up.
        /// </summary>
        private void btnBackupAlgorithm_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();

            var key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key)) +
                           Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "2", Program.Pin, Program.Key));

            if (key == "                                ")
            {
                MessageBox.Show(Messages.BackupDeviceWarning(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    Program.busy = true;
                    // The folder and file name are joined with a backslash. LisansDosyasiHazirla
                    // opens the file with FileMode.Create, so an earlier backup in that folder is
                    // replaced.
                    string hedef = folderBrowserDialog.SelectedPath + @"\securKEY.jpg";
                    var grup0 = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "10", Program.Pin, Program.Key));
                    var mka = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                              Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));
                    // Centres the input box. For example, a 1920×1080 working area gives x = (1920
                    // - 200) / 2 = 860 and y = (1080 - 100) / 2 = 490.
                    int x = (Screen.GetWorkingArea(this).Width - 200) / 2;
                    int y = (Screen.GetWorkingArea(this).Height - 100) / 2;

                    var backupPassword = Microsoft.VisualBasic.Interaction.InputBox(Messages.AlgorithmInpuBoxMessage(), "Algorithm Secret", "", x, y);
                    // The password is stored left-padded to 16 characters, and the restore strips
                    // every space before comparing. That is why the length is capped at 16 and
                    // spaces are refused. The checks run in the order length, spaces, empty; a
                    // cancelled InputBox returns "" and gets the BlankPassword message.
                    if (backupPassword.Length > 16)
                    {
                        MessageBox.Show(Messages.ChipperSizeLessThen(), "Warning", MessageBoxButtons.OK);
                        Program.busy = false;
                    }
                    else if (backupPassword.Contains(" "))
                    {
                        MessageBox.Show(Messages.ChipperContainBlanks(), "Warning", MessageBoxButtons.OK);
                        Program.busy = false;
                    }
                    else if (backupPassword == "")
                    {
                        MessageBox.Show(Messages.BlankPassword(), "Warning", MessageBoxButtons.OK);
                        Program.busy = false;
                    }
                    else
                    {
                        Helper.ProgressFormShow();
                        LisansDosyasiHazirla(key, grup0, mka, backupPassword, hedef);
                        Helper.ProgressFormClose();
                        Program.busy = false;
                        MessageBox.Show(Messages.AlgorithmReady(), "Info", MessageBoxButtons.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the master key and Grup0 from an image file onto a device whose slot 1 reads
        /// exactly 16 spaces. It decrypts a fixed block near the file's end, runs ValidateSecrets,
        /// and checks the backup password. Then it writes the key slots and rebuilds the
        /// secret-question slots.
        /// </summary>
        private void btnFromAlgorithm_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            var key = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key));
            if (key != "                ")
            {
                MessageBox.Show(Messages.NotBackupDevice(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    // The name the backup writes.
                    string dosyayeri = folderBrowserDialog.SelectedPath + @"\securKEY.jpg";
                    if (File.Exists(dosyayeri))
                    {
                        byte[] indir = new byte[160];
                        FileStream _fileIn = new FileStream(dosyayeri, FileMode.Open);
                        // The reader takes 160 bytes that are followed by exactly 8192 bytes.
                        // LisansDosyasiHazirla's random tail is 128 GUIDs of 32 characters, 4096
                        // in all, which becomes 8192 characters if OD_StrToHex gives two per input
                        // character. So this offset lands on the start of the master-key/Grup0
                        // blocks and the password/date blocks written before that tail.
                        _fileIn.Seek(_fileIn.Length - 8352, SeekOrigin.Begin);
                        _fileIn.Read(indir, 0, 160);
                        string gelenKey = System.Text.Encoding.ASCII.GetString(indir);

                        var hadMKA = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                                     Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));
                        var hchipper = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(hadMKA)).Substring(32);

                        string tks = gelenKey;
                        string decyazi = "";
                        // Decrypts in 32-character blocks with the MKA-derived key, so the 160
                        // bytes are five blocks. A length that is not a multiple of 32 would make
                        // Substring(0, 32) throw into the catch.
                        while (tks.Length > 0)
                        {
                            string tk = tks.Substring(0, 32);
                            decyazi += Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, hchipper, tk));
                            tks = tks.Substring(32, tks.Length - 32);
                        }
                        gelenKey = Marshal.PtrToStringAnsi(Oky.OD_HexToStr(decyazi));

                        // The decoded text mirrors the writer's order: characters 0–31 are the
                        // master key, 32–47 Grup0, and 48–63 the left-padded backup password. The
                        // date part after that is not read here.
                        string hkey = gelenKey.Substring(0, 32);
                        string hGrup0 = gelenKey.Substring(32, 16);


                        if (!ValidateSecrets(hGrup0))
                        {
                            _fileIn.Close();
                            return;
                        }

                        // Removing the spaces undoes the writer's PadLeft(16), so it recovers the
                        // password exactly as long as it contained none, which the backup handler
                        // enforces.
                        var eyar = gelenKey.Substring(48, 16).Replace(" ", "");

                        int x = (Screen.GetWorkingArea(this).Width - 200) / 2;
                        int y = (Screen.GetWorkingArea(this).Height - 100) / 2;

                        string sifre = Microsoft.VisualBasic.Interaction.InputBox(Messages.PutAlgorithmPassword(), "Algorithm Secret", "", x, y);
                        // On a wrong password nothing is written to the device. The question
                        // fields set by ValidateSecrets are simply not used.
                        if (eyar != sifre)
                        {
                            _fileIn.Close();
                            MessageBox.Show(Messages.PasswordsDontMatch(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        _fileIn.Close();
                        if (hkey == "" && hGrup0 == "")
                        {
                            MessageBox.Show(Messages.FileCouldntRead(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        string k1 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "1", hkey.Substring(0, 16), Program.Pin, Program.Key, "R"));
                        string k2 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "2", hkey.Substring(16, 16), Program.Pin, Program.Key, "R"));
                        string g0 = Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "10", hGrup0, Program.Pin, Program.Key, "R"));
                        if (k1.Contains("OD_ERROR") || k2.Contains("OD_ERROR") || g0.Contains("OD_ERROR"))
                        {
                            MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            MessageBox.Show(Messages.SecurKeyReadyRestartApp(), "Finished", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Application.Exit returns to this method, so the secret-question
                            // slots below are still rewritten before the message loop ends. After
                            // a failed key write they are rewritten as well.
                            Application.Exit();
                        }
                        string ret1 = "";
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "23", Program.Pin);
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "24", Program.Pin);
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "25", Program.Pin);
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "26", Program.Pin);
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "27", Program.Pin);
                        ret1 += Oky.OD_DeleteProtectedMemory(Program.Session, "28", Program.Pin);
                        
                        // Uses the same four-piece, 16-character split as the card restore; a
                        // longer encrypted question throws into the catch, which closes the form.
                        string full = eGizliSoru;
                        var harr = new String[] { "", "", "", "" };
                        var i = 0;
                        while (full.Length > 16)
                        {
                            harr[i] = full.Substring(0, 16);
                            full = full.Substring(16, full.Length - 16);
                            i++;
                        }
                        harr[i] = full;

                        ret1 = "";

                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "23", harr[0], Program.Pin, Program.Key, "RW"));
                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "24", harr[1], Program.Pin, Program.Key, "RW"));
                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "25", harr[2], Program.Pin, Program.Key, "RW"));
                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "26", harr[3], Program.Pin, Program.Key, "RW"));
                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "27", gSoruGCevapSha.Substring(0, 16), Program.Pin, Program.Key, "RW"));
                        ret1 += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "28", gSoruGCevapSha.Substring(16, 16), Program.Pin, Program.Key, "RW"));

                        if (ret1.Contains("OD_ERROR"))
                        {
                            MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Messages.CouldntFindAlgorithmBackupFile(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Builds the backup image in this order: the LicenceLogo PNG, the encrypted master key
        /// plus Grup0, the encrypted password plus date value, and an encrypted random filler.
        /// Every block is encrypted 32 hex characters at a time with hchipper, taken from
        /// OD_StrToHex of the MKA from character 32 on. The return value is always "".
        /// </summary>
        private string LisansDosyasiHazirla(string masterkey, string grup0, string mka, string secret, string hedef)
        {
            Helper.CreateSession();


            // MasterKey ve Grup0 yu hazirla
            var gizli = masterkey + grup0;
            var hgizli = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(gizli));
            var hchipper = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(mka)).Substring(32);
            var harr = "";

            // The loop needs the hex text's length to be a multiple of 32. masterkey (32
            // characters) plus grup0 (16) gives 48 characters, which btnFromAlgorithm_Click reads
            // back as three 32-character blocks.
            while (hgizli.Length > 0)
            {
                string tk = hgizli.Substring(0, 32);
                harr += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, hchipper, tk));
                hgizli = hgizli.Substring(32, hgizli.Length - 32);
            }

            var harr1 = Encoding.ASCII.GetBytes(harr);


            var secrett = SYRIVO.securKEY.Classes.Helper.MixDate(DateTime.Now);
            // Both parts are left-padded to 16 so that together they form the fixed 32-character
            // field the restore slices at character 48. A password over 16 characters, which the
            // caller rejects, or a longer MixDate result would not be shortened and would push
            // that layout out of place.
            secrett = secrett.PadLeft(16);
            secret = secret.PadLeft(16);
            hgizli = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(secret + secrett));
            string harr2 = "";

            while (hgizli.Length > 0)
            {
                string tk = hgizli.Substring(0, 32);
                harr2 += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, hchipper, tk));
                hgizli = hgizli.Substring(32, hgizli.Length - 32);
            }

            var harr5 = Encoding.ASCII.GetBytes(harr2);




            // imza eklemek icin random bir sayi uret
            string orchipper = "";
            // Each GUID with its dashes removed is 32 hex digits, so 128 of them make 4096
            // characters. After encryption they form the tail that the restore skips over with its
            // fixed end offset.
            for (int i = 0; i < 128; i++)
                orchipper += Guid.NewGuid().ToString().Replace("-", "");



            hgizli = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(orchipper));
            orchipper = "";
            while (hgizli.Length > 0)
            {
                string tk = hgizli.Substring(0, 32);
                orchipper += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, hchipper, tk));
                hgizli = hgizli.Substring(32, hgizli.Length - 32);
            }



            var harr4 = Encoding.ASCII.GetBytes(orchipper);



            var image = Resources.LicenceLogo;
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // The PNG goes first; because the restore measures from the file's end, the image's
            // length does not matter.
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            var harr3 = ms.ToArray();

            FileStream hfout = new FileStream(hedef, FileMode.Create);

            hfout.Write(harr3, 0, harr3.Length);
            hfout.Write(harr1, 0, harr1.Length);
            hfout.Write(harr5, 0, harr5.Length);
            hfout.Write(harr4, 0, harr4.Length);

            hfout.Close();
            return "";
        }






        /// <summary>
        /// Opens the mail-service dialog only when slot 33 reads exactly "?". Afterwards the labels
        /// are reloaded from the device; for any other value the button does nothing.
        /// </summary>
        private void btnLisans_Click(object sender, EventArgs e)
        {
            Helper.CreateSession();
            var mailServisiLicState = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "33", Program.Pin, Program.Key));
            if (mailServisiLicState == "?")
            {
                new FormEPostaHizmetiBaslat().ShowDialog();
                LoadMailServiceInfo();

            }
        }

        private void btnGizliSoruCevap_Click(object sender, EventArgs e)
        {
            // Opens the secret-question setup as a modal dialog; nothing on this form is refreshed
            // afterwards.
            new FormSecretSetup().ShowDialog();
        }
    }
}
