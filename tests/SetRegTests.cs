/*
 * Runs SetReg's main form as the whole program and checks the keys it leaves under
 * HKEY_CLASSES_ROOT. An extension plus an icon index registers that one extension. No arguments
 * register every extension in the Extentions setting, each with its list position as icon index,
 * replacing old subkeys. A single argument ends in an index error shown in a message box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SetReg;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SetRegTests
    {
        /// <summary>
        /// Application.Run returns only once the form closes, so each case relies on the form
        /// closing itself.
        /// </summary>
        private static void Run(params string[] args)
        {
            // No arguments become null rather than an empty array; the bulk-mode test relies on
            // that null.
            Program.pArgs = args.Length > 0 ? args : null;
            Application.Run(new FormSetRegMain());
        }

        [Fact]
        public void RegistersOneExtensionWithItsIcon()
        {
            // Removed first (false: no error when absent), so the checks see only what this run
            // wrote.
            Registry.ClassesRoot.DeleteSubKeyTree(".pdfkey", false);
            Run(".pdfkey", "3");

            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(".pdfkey"))
            {
                Assert.Equal("securKEY Dosyası", key.GetValue(""));
                // The program's own folder, whatever the working directory; quoted for spaces.
                Assert.Equal("\"" + Application.StartupPath + "\\secControl\" \"%1\"", key.OpenSubKey("shell\\Open\\command").GetValue(""));
                // The icon index after the comma is the second argument, 3.
                Assert.Equal(Application.StartupPath + "\\secControl.exe,3", key.OpenSubKey("DefaultIcon").GetValue(""));
            }
        }

        [Fact]
        public void BulkModeRegistersEveryExtensionAgainInListOrder()
        {
            // A leftover subkey that bulk mode must remove, showing the key is replaced rather
            // than only updated. Close releases the handle at once.
            Registry.ClassesRoot.CreateSubKey(".xlskey\\stale").Close();
            Run();

            // Each entry is trimmed and given the suffix key, and its position is its icon index.
            // For example, if .xls were the second entry, .xlskey would have to point at
            // secControl.exe,1.
            string[] ext = SetReg.Properties.Settings.Default.Extentions.Split(',');
            for (int i = 0; i < ext.Length; i++)
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext[i].Trim() + "key"))
                {
                    Assert.Equal("securKEY Dosyası", key.GetValue(""));
                    Assert.Equal("\"" + Application.StartupPath + "\\secControl\" \"%1\"", key.OpenSubKey("shell\\Open\\command").GetValue(""));
                    Assert.Equal(Application.StartupPath + "\\secControl.exe," + i, key.OpenSubKey("DefaultIcon").GetValue(""));
                }
            }
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".xlskey\\stale"));
        }

        [Fact]
        public void OneArgumentShowsTheIndexErrorAndCloses()
        {
            using (var boxes = new MessageBoxes())
            {
                Run(".pdfkey");
                // Matching on ndex accepts both Index and index in the error text.
                Assert.Contains(boxes.Texts, t => t.Contains("ndex"));
            }
        }
    }
}
