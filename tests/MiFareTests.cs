/*
 * Checks the MiFare card code and the settings form's restore from card. The first test points
 * MiFare at a temporary file through the MIFARE_CARD variable, writes a key and group to it, reads
 * them back with a new instance and writes them again after a flush. The second runs the restore
 * handler with no card and expects one read-failure message.
 */
using System;
using System.IO;
using SYRIVO.securKEY.Classes;
using Xunit;

namespace Tests
{
    public class MiFareTests
    {
        [Fact]
        public void KeyAndGroupGoToABlankCardAndFlushLetsItBeWrittenAgain()
        {
            // A GUID in "N" form gives a fresh name each run; the file starts empty.
            string card = Path.Combine(Path.GetTempPath(), "card" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(card, "");
            Environment.SetEnvironmentVariable("MIFARE_CARD", card);
            try
            {
                // As btnDongleToMiFare_Click does it.
                MiFare m = new MiFare();
                // Dinle is called first, as the form's handlers do, before anything is read from
                // or written to the card.
                m.Dinle(null, EventArgs.Empty);
                m.FlushCard();
                m.WriteKeyandGroup0("0123456789ABCDEFFEDCBA9876543210", "A11A8242A972E442");
                // One write of the key and the group leaves the file at 1024 bytes.
                Assert.Equal(1024, new FileInfo(card).Length);

                // As btnMifareToDongle_Click reads it, in a later run.
                m = new MiFare();
                m.Dinle(null, EventArgs.Empty);
                Assert.Equal("A11A8242A972E442", m.GetGrup0());
                Assert.Equal("0123456789ABCDEFFEDCBA9876543210", m.GetKey());

                // After FlushCard, a second write replaces both values, and the same instance
                // reads the new ones.
                m.FlushCard();
                m.WriteKeyandGroup0("FFEEDDCCBBAA99887766554433221100", "07CBF8E9AA3E291B");
                Assert.Equal("07CBF8E9AA3E291B", m.GetGrup0());
                Assert.Equal("FFEEDDCCBBAA99887766554433221100", m.GetKey());
            }
            finally
            {
                // The variable is cleared and the file removed even when an assertion fails, so
                // later tests run with no card.
                Environment.SetEnvironmentVariable("MIFARE_CARD", null);
                File.Delete(card);
            }
        }

        [Fact]
        public void RestoreWithNoCardSaysTheCardCouldNotBeRead()
        {
            using (new Device())
            using (var boxes = new MessageBoxes())
            using (var form = new securKEY.FormSettings())
            {
                typeof(securKEY.FormSettings).GetMethod("btnMifareToDongle_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
                // With no card, the handler shows exactly one message, MifareCouldntRead, and
                // nothing else.
                Assert.Equal(new[] { securKEY.Classes.Messages.MifareCouldntRead() }, boxes.Texts);
            }
        }
    }
}
