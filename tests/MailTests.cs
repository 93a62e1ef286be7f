/*
 * Checks MailWorker from the outside: with keys on the device but no licence, protecting a mail
 * returns the licence message, and the "Outlook" image resource still saves to the byte count that
 * Decrypt skips.
 */
using System.IO;
using System.Resources;
using SYRIVO.securKEY.Classes;
using Xunit;

namespace Tests
{
    public class MailTests
    {
        [Fact]
        public void ProtectingMailStopsAtTheLicenceCheck()
        {
            using (new Device().WithKeys())
            using (MailWorker w = new MailWorker())
            {
                w.mail = new PipeMail { From = "a@example.com", To = "b@example.com", Subject = "s" };
                // Encrypt returns the message text instead of protecting the mail, so the licence
                // check comes before any mail work.
                Assert.Equal(securKEY.Classes.Messages.LicenseNotValid(), w.Encrypt());
            }
        }

        [Fact]
        public void OutlookSignatureIsTheLengthDecryptSkips()
        {
            // Encrypt writes this image's PNG bytes in front of every attachment; Decrypt skips 3288.
            var img = (System.Drawing.Image)new ResourceManager("securKEY.Properties.Resources", typeof(MailWorker).Assembly).GetObject("Outlook");
            MemoryStream ms = new MemoryStream();
            img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            // If the image resource changes, its PNG length changes and Decrypt's fixed skip of
            // 3288 bytes would no longer match what Encrypt writes.
            Assert.Equal(3288, ms.Length);
        }
    }
}
