using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SYRIVO.securKEY.Classes;
using Messages = securKEY.Classes.Messages;

namespace securKEY
{
    /// <summary>
    /// Sets the secret question and answer on the device, in the layout FormSettings and Worker
    /// read: slots 23 to 26 hold Helper.EncWithKey(question, chipper) cut in 16-character pieces,
    /// and slots 27 and 28 hold the two halves of Helper.GetHash(question + answer).
    /// </summary>
    public partial class FormSecretSetup : Form
    {
        // EncWithKey pads the text plus "###" to 32 characters, which encrypts to 64 hex
        // characters, four slots. From 30 characters on it would need six.
        private const int MaxQuestionLength = 29;

        public FormSecretSetup()
        {
            InitializeComponent();
            tbSoru.MaxLength = MaxQuestionLength;
            if (Program.lang == "tr-TR")
            {
                Text = "Gizli Soru";
                lblSoru.Text = "Gizli soru:";
                lblCevap.Text = "Cevap:";
                btnKaydet.Text = "Kaydet";
                btnIptal.Text = "İptal";
            }
            btnKaydet.Enabled = false;
        }

        private static bool SoruUygun(string soru)
        {
            return soru.Length > 0 && soru.Length <= MaxQuestionLength;
        }

        private void tb_TextChanged(object sender, EventArgs e)
        {
            btnKaydet.Enabled = SoruUygun(tbSoru.Text.Trim()) && tbCevap.Text.Length > 0;
        }

        private void btnKaydet_Click(object sender, EventArgs e)
        {
            string soru = tbSoru.Text.Trim();
            string cevap = tbCevap.Text;
            if (!SoruUygun(soru) || cevap.Length == 0)
            {
                return;
            }

            Helper.CreateSession();
            var hadMKA = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                         Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));
            if (hadMKA.Contains("OD_ERROR"))
            {
                MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Built from slots 3 and 4 exactly as ValidateSecrets, btnFromAlgorithm_Click and
            // LisansDosyasiHazirla build it, so they can decrypt the question.
            var chipper = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(hadMKA)).Substring(32);
            string eSoru = Helper.EncWithKey(soru, chipper);
            // The hash covers the question too, as ValidateSecrets compares
            // GetHash(InputPrompt + InputText).
            string soruCevapSha = Helper.GetHash(soru + cevap);
            if (eSoru.Contains("OD_ERROR") || eSoru.Length != 64 || soruCevapSha.Length != 32)
            {
                MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string ret = "";
            for (int i = 0; i < 4; i++)
            {
                ret += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, (23 + i).ToString(), eSoru.Substring(i * 16, 16), Program.Pin, Program.Key, "RW"));
            }
            ret += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "27", soruCevapSha.Substring(0, 16), Program.Pin, Program.Key, "RW"));
            ret += Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session, "28", soruCevapSha.Substring(16, 16), Program.Pin, Program.Key, "RW"));

            if (ret.Contains("OD_ERROR"))
            {
                MessageBox.Show(Messages.CouldntWriteToDongle(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show(Messages.SecretSetupSuccess(), "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
