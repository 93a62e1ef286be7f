using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using securKEY;
using SYRIVO.securKEY.Classes;
using Xunit;
using Messages = securKEY.Classes.Messages;

namespace Tests
{
    /// <summary>
    /// Drives the small securKEY forms through their own controls, on a fresh device.
    /// </summary>
    public class FormsTests
    {
        private const string Blank = "                ";

        // Shows the form, types into its text boxes (name, text, name, text...), clicks the button
        // and returns the texts of the message boxes that came up.
        private static string[] Run(Form form, string button, params string[] boxAndText)
        {
            using (var boxes = new MessageBoxes())
            using (form)
            {
                form.Show();
                for (int i = 0; i < boxAndText.Length; i += 2)
                {
                    ((TextBox)form.Controls.Find(boxAndText[i], true)[0]).Text = boxAndText[i + 1];
                }
                ((Button)form.Controls.Find(button, true)[0]).PerformClick();
                return boxes.Texts.ToArray();
            }
        }

        [Fact]
        public void SecretSetupStoresQuestionAndAnswerTheWayTheyAreReadBack()
        {
            using (var d = new Device().WithKeys())
            {
                string[] texts = Run(new FormSecretSetup(), "btnKaydet", "tbSoru", "Name of my first pet?", "tbCevap", "Pamuk");
                Assert.Equal(new[] { Messages.SecretSetupSuccess() }, texts);

                // As ValidateSecrets: the chipper from slots 3 and 4, the question cut at "###" and ';'.
                string chipper = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(d.Read("3") + d.Read("4"))).Substring(32);
                string soru = Helper.DecWithKey(d.Read("23") + d.Read("24") + d.Read("25") + d.Read("26"), chipper);
                soru = soru.Split(new[] { "###" }, StringSplitOptions.None)[0].Split(';')[0];
                Assert.Equal("Name of my first pet?", soru);
                Assert.Equal(Helper.GetHash(soru + "Pamuk"), d.Read("27") + d.Read("28"));
            }
        }

        [Fact]
        public void MailServiceStartEndsInTheRefusal()
        {
            using (var d = new Device().WithKeys())
            {
                string[] texts = Run(new FormEPostaHizmetiBaslat(), "btnGonder", "tbEPosta", "user@example.com");
                Assert.Equal(new[] { Messages.MailServiceActServiceFailed() }, texts);
                Assert.Equal(Blank, d.Read("30"));
                Assert.Equal(Blank, d.Read("33"));
            }
        }

        [Fact]
        public void AddressWithoutAtIsRefusedBeforeAnyRequest()
        {
            using (new Device().WithKeys())
            {
                // A request would end in the server's refusal; only the address message comes up.
                string[] texts = Run(new FormEPostaHizmetiBaslat(), "btnGonder", "tbEPosta", "user.example.com");
                Assert.Equal(new[] { Messages.InvalidEMailAddress() }, texts);
            }
        }

        [Fact]
        public void MailActivationEndsInTheRefusal()
        {
            using (var d = new Device().WithKeys())
            {
                string[] texts = Run(new FormEPostaAktivasyon(), "btnAktiveEt", "tbKod", "123456");
                Assert.Equal(new[] { Messages.MailServiceActServiceFailed() }, texts);
                Assert.Equal(Blank, d.Read("29"));
            }
        }
    }
}
