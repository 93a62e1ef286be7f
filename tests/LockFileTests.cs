using System.IO;
using Microsoft.Win32;
using securKEY;
using Xunit;

namespace Tests
{
    public class LockFileTests
    {
        [Fact]
        public void LockedFileIsRegisteredAndHeldOpen()
        {
            using (var d = new Device())
            {
                FormLockFile bar = new FormLockFile();
                bar.sControl.Stop();
                bar.formulOlustur.Stop();
                string path = Path.Combine(d.Folder, "locked.txt");
                File.WriteAllText(path, "x");

                bar.SecurFileOlustur(path);

                Assert.True(bar.DosyaVarmi(path));
                Assert.Throws<IOException>(() => File.AppendAllText(path, "y"));

                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey("securKEY\\securFile", true))
                    foreach (string name in rk.GetValueNames())
                        if ((string)rk.GetValue(name) == path)
                            rk.DeleteValue(name);
                bar.fileList.Close();
                bar.directoryList.Close();
            }
        }
    }
}
