using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SYRIVO.securKEY.Classes;

namespace securKEY.Classes
{
    /// <summary>
    /// Follows a file that a worker has just written: a working copy is opened in its program and
    /// wiped when that program ends; a just protected file may replace its original.
    /// </summary>
    class ProcessTracker
    {
        public void P_Start(string path, string rawKey, IslemTipi type, string source)
        {
            Killer k = new Killer();
            if (type == IslemTipi.Encrypt)
            {
                if (MessageBox.Show(Messages.DeleteOriginalFile(), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    k.SafeDelete(source);
                Helper.ProgressFormClose();
                return;
            }

            byte[] before = File.ReadAllBytes(path);
            Process p;
            try
            {
                p = Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Win32Exception)
            {
                // Mono on Linux does not shell-execute a document; xdg-open finds its program. It
                // gets the path with Linux separators, as MONO_IOMAP maps only Mono's own file calls.
                p = Process.Start(new ProcessStartInfo("xdg-open", "\"" + path.Replace('\\', '/') + "\"") { UseShellExecute = false });
            }
            if (p != null)
                p.WaitForExit();

            // Only a decrypted copy is written back, and only when its program changed it.
            if (type == IslemTipi.Decrypt && !before.SequenceEqual(File.ReadAllBytes(path)))
            {
                using (Worker w = new Worker())
                    w.Encrypt(path, source, rawKey);
            }
            k.SafeDelete(path);
            // The wait window may have opened after the worker finished.
            Helper.ProgressFormClose();
        }
    }
}
