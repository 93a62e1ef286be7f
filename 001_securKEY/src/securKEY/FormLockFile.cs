/*
 * Keeps files from being changed or deleted by holding an open read handle on each one while this
 * borderless form runs. A file or folder dropped on the top panel is either added or, if it is
 * already registered, released. Registered paths are stored as name/path values under
 * HKCU\securKEY\securFile and securFolder, and are mirrored into fileList.dat and
 * directoryList.dat in the Documents folder. At start the constructor restores missing registry
 * values from those lists, reopens each registered file that still exists, and puts a
 * FileSystemWatcher on each registered folder that is not inside another one; the watchers'
 * Created events register and lock new files and subfolders. AcikDosyalar is shared by the drop
 * task, the watcher threads and the refresh task, and is only touched under its own lock, while
 * two one-second timers write a random arithmetic string to the registry and read a serial through
 * Oky, exiting when that read reports an error.
 */
using SYRIVO.securKEY.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace securKEY
{
    /// <summary>
    /// A small borderless form that is kept near the top edge of the screen; the top panel takes
    /// drops and the bottom strip carries the refresh, list and hide buttons.
    /// </summary>
    public class FormLockFile : Form
    {
        #region Class Members

        /// <summary>
        /// Handle on fileList.dat that stays open between rewrites; FileListGuncelle closes it so
        /// the file can be replaced, then opens the new file.
        /// </summary>
        public FileStream fileList;
        /// <summary>
        /// Handle on directoryList.dat; DirectoryListGuncelle closes it before replacing the file,
        /// and KlasorEslestir closes and reopens it to read from the start.
        /// </summary>
        public FileStream directoryList;

        private Panel pnltop;
        private Panel pnlBottom;
        private PictureBox pictureBox1;

        /// <summary>
        /// Documents folder of the current user; both list files and their temporary "2" copies are
        /// built from this path by plain string concatenation with a backslash.
        /// </summary>
        private string myDocPath =
                     Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        private PictureBox pbSettings;

        private readonly ISet<string> clients = new HashSet<string>();
        /// <summary>
        /// Every open read handle, keyed in practice by its registry value name; removal looks a
        /// handle up by that name, so name and path must stay the same as in the registry.
        /// </summary>
        private List<Dosya> AcikDosyalar = new List<Dosya>();
        private List<Klasor> KayitliKlasorler = new List<Klasor>();
        /// <summary>
        /// Each folder's watcher, by its trimmed path. WatcherOlustur adds it; SecurFolderIptalEt
        /// stops it when the folder is released.
        /// </summary>
        private readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>();
        /// <summary>
        /// True when the folder being processed came from a drop; FindFileSecurFolder shows its
        /// count box only in that case, and fswn_Created sets it to false before processing a new
        /// subfolder.
        /// </summary>
        public bool dragdrop;
        public int gecenSure;
        public System.Timers.Timer timergecenSure = new System.Timers.Timer(1000);
        public PerformanceCounter prfCounter = new PerformanceCounter();
        /// <summary>
        /// Fires every second on a pool thread and rewrites the SFV1 value through
        /// FormulOlustur_Tick.
        /// </summary>
        public System.Timers.Timer formulOlustur = new System.Timers.Timer(1000);
        /// <summary>
        /// Fires every second on a pool thread; sControl_Tick checks the serial read there unless
        /// islemVarmi is set.
        /// </summary>
        public System.Timers.Timer sControl = new System.Timers.Timer(1000);
        /// <summary>
        /// Running count of released files; SecurFileDosyaSil adds to it and SecurFolderIptalEt
        /// shows it and then sets it back to zero.
        /// </summary>
        public int toplamSilinenDosya;
        /// <summary>
        /// Busy flag for folder work and the refresh scan: the refresh click is ignored while it is
        /// set, and sControl_Tick skips its serial check.
        /// </summary>
        public bool islemVarmi = false;
        private PictureBox pbProgress;
        /// <summary>
        /// While true, Form1_FormClosing cancels every close; sControl_Tick sets it to false just
        /// before Application.Exit so the exit can go through.
        /// </summary>
        public bool cihazVarmi;
        /// <summary>
        /// Progress bar that DosyaAc advances once per registered file value during start-up.
        /// </summary>
        private ProgressBar pb;
        private PictureBox pbRefresh;
        private PictureBox pbClose;

        private System.ComponentModel.IContainer components = null;

        #endregion Class Members

        #region Program Settings

        /// <summary>
        /// The order of steps matters: the list files are opened before DosyaEslestir and
        /// KlasorEslestir re-read them, the registry is restored before DosyaAc opens the files and
        /// KlasorWatcherOlustur starts watching, and InitializeComponent must run first because
        /// DosyaAc updates pb.
        /// </summary>
        public FormLockFile()
        {
            // Turns off the cross-thread check, so the timer, watcher and Task threads below can
            // set panel colours, visibility and sizes directly.
            Control.CheckForIllegalCrossThreadCalls = false;
            InitializeComponent();
            // OpenOrCreate means a first run starts with empty list files rather than failing.
            fileList = new FileStream(myDocPath + "\\fileList.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            directoryList = new FileStream(myDocPath + "\\directoryList.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            cihazVarmi = true;
            Microsoft.Win32.RegistryKey rk = null;
            // Makes sure the root securKEY key exists; the returned key is not used after this.
            rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY");
            // DosyaEslestir and KlasorEslestir put back registry values for listed paths that are
            // still on disk; only after that do DosyaAc and KlasorWatcherOlustur act on the
            // registry.
            DosyaEslestir();
            KlasorEslestir();
            DosyaAc();
            KlasorWatcherOlustur();
            prfCounter.CategoryName = "İşlemci Bilgileri";
            prfCounter.CounterName = "% İşlemci Kullanılabilirliği";
            prfCounter.InstanceName = "_Total";
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread.
            formulOlustur.Elapsed += FormulOlustur_Tick;
            formulOlustur.Start();
            sControl.Elapsed += sControl_Tick;
            sControl.Start();
        }

        #endregion Program Settings

        #region Form Positions

        private void FormLockFile_Load(object sender, EventArgs e)
        {
            LocateMainForm();
        }

        /// <summary>
        /// Centres the form horizontally at the top of its screen's working area; for example, a
        /// width of 1920 and a form width of 250 put it at x = 960 - 125 = 835, y = 0.
        /// </summary>
        private void LocateMainForm()
        {
            int screenWidth = Screen.GetWorkingArea(this).Width;
            int screenHeight = Screen.GetWorkingArea(this).Height;
            this.Location = new Point(screenWidth / 2 - this.Width / 2, 0);
        }

        /// <summary>
        /// Moves the bottom strip down to sit under the top panel once the panel has grown to 200
        /// px.
        /// </summary>
        private void AltPAneliUzat()
        {
            pnlBottom.Location = new Point(0, 200);
        }

        /// <summary>
        /// Goes back to the collapsed layout: an 85 px form with the bottom strip at y = 65.
        /// </summary>
        private void AltPaneliSıfırla()
        {
            this.Height = 85;
            pnlBottom.Location = new Point(0, 65);
        }

        private void UstPaneliSifirla()
        {
            this.Height = 85;
            pnltop.Height = 65;
            LocateMainForm();
        }

        /// <summary>
        /// Grows the form to 220 px and the top panel to 200 px, which gives a bigger drop target
        /// while something is dragged over it.
        /// </summary>
        private void UstPaneliUzat()
        {
            this.Height = 220;
            pnltop.Height = 200;
            LocateMainForm();
        }

        /// <summary>
        /// Accepts bitmap or file-drop data with a Copy effect and enlarges the form; anything else
        /// is refused, so DragDrop is not raised for it.
        /// </summary>
        private void pnltop_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Bitmap) || e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                UstPaneliUzat();
                AltPAneliUzat();
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void pnltop_DragLeave(object sender, EventArgs e)
        {
            UstPaneliSifirla();
            AltPaneliSıfırla();
        }

        /// <summary>
        /// Only the first dropped item, files[0], is handled. The registered or not-registered
        /// check runs here on the UI thread and sets the strip red for release or green for
        /// protect, while the slow work runs on a Task.
        /// </summary>
        private void pnltop_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            bool klasorVarmi = false;
            bool dsyVarMi = false;
            if (Directory.Exists(files[0]))
            {
                klasorVarmi = KlasorVarmi(files[0]);
                if (klasorVarmi)
                    pnlBottom.BackColor = Color.Red;
                else
                    pnlBottom.BackColor = Color.Green;
                pbProgress.Visible = true;
            }

            if (File.Exists(files[0]))
            {
                dsyVarMi = DosyaVarmi(files[0]);

                if (dsyVarMi)
                    pnlBottom.BackColor = Color.Red;
                else
                    pnlBottom.BackColor = Color.Green;
            }
            // Runs on a pool thread; the control changes inside it depend on the cross-thread
            // check being turned off in the constructor.
            Task.Factory.StartNew(() =>
            {
                UstPaneliSifirla();
                AltPaneliSıfırla();
                // The folder test is made again here, so an item that is neither a folder nor a
                // file is simply dropped.
                if (Directory.Exists(files[0]))
                {
                    islemVarmi = true;
                    string path = files[0];
                    // A folder already in securFolder is released together with its files;
                    // otherwise it is registered, watched and has its files locked.
                    if (klasorVarmi)
                    {
                        SecurFolderIptalEt(path);
                        pnlBottom.BackColor = Color.White;
                        pbProgress.Visible = false;
                    }
                    else
                    {
                        // Set before CreateSecurFolder so that FindFileSecurFolder reports how
                        // many files it took under protection.
                        dragdrop = true;
                        CreateSecurFolder(path);
                        pnlBottom.BackColor = Color.White;
                        pbProgress.Visible = false;
                    }
                }
                else if (File.Exists(files[0]))
                {
                    string path = files[0];
                    // An already registered file is released; a new one is registered and opened.
                    if (dsyVarMi)
                    {
                        SecurFileSil(path);
                        pnlBottom.BackColor = Color.Gray;
                    }
                    else
                    {
                        SecurFileOlustur(path);
                        pnlBottom.BackColor = Color.Gray;
                    }
                }
            });
        }

        #endregion Form Positions

        #region Secure File Process

        /// <summary>
        /// Writes a new value name → path under securFile, opens the file for reading, adds the
        /// handle to AcikDosyalar, and rewrites fileList.dat. Because the FileStream is opened with
        /// only FileAccess.Read, the default share is FileShare.Read, so other programs can read
        /// the file but cannot write to it or delete it while the handle is open.
        /// </summary>
        public void SecurFileOlustur(string path)
        {
            Dosya pathList = new Dosya();
            string dosyaHash = Helper.getHashSha256(path.Trim());
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
            {
                Dosya dsy = new Dosya();
                Microsoft.Win32.RegistryKey securKey = null;
                string name = CreateName();
                securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile");
                // The value keeps the path as it was passed in, without trimming; the lookups hash
                // the stored string after trimming it.
                securKey.SetValue(name, path);
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                dsy.fs = fs;
                dsy.name = name;
                dsy.path = path;
                lock (AcikDosyalar) AcikDosyalar.Add(dsy);
            }
            FileListGuncelle();
        }

        /// <summary>
        /// Hashes every registered file path with Helper.getHashSha256 and compares each hash with
        /// the hash of the trimmed input. It returns true when at least one matches. When nothing
        /// matches, First throws and the catch turns that into false, so a failed registry read
        /// also counts as not registered.
        /// </summary>
        public bool DosyaVarmi(string path)
        {
            try
            {
                List<string> list = new List<string>();
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            string val = rk.GetValue(dsy).ToString();
                            list.Add(Helper.getHashSha256(val));
                        }
                    }
                }
                // First throws InvalidOperationException on an empty match list; that exception is
                // the way the method reaches its false result.
                var bulunan = list.Where(a => a == Helper.getHashSha256(path.Trim())).Select(a => new { pathd = a }).First();
                if (bulunan.pathd == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same test as DosyaVarmi, but against the securFolder values, so it returns true only
        /// when the exact trimmed folder path string is registered.
        /// </summary>
        public bool KlasorVarmi(string path)
        {
            try
            {
                List<string> list = new List<string>();
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            string val = rk.GetValue(dsy).ToString();
                            list.Add(Helper.getHashSha256(val));
                        }
                    }
                }
                var bulunan = list.Where(a => a == Helper.getHashSha256(path.Trim())).Select(a => new { pathd = a }).First();
                if (bulunan.pathd == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every securFile value whose trimmed path hashes to the same value as the input,
        /// closes the handle stored under that value name, and then rewrites fileList.dat. Any
        /// exception ends the method quietly, and in that case the list file is not rewritten.
        /// </summary>
        public void SecurFileSil(string path)
        {
            try
            {
                List<string> liste = new List<string>();
                Dosya pathList = new Dosya();
                string dosyaHash = Helper.getHashSha256(path.Trim());
                string xhash;
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            pathList.name = dsy;
                            pathList.path = rk.GetValue(dsy).ToString();
                            xhash = Helper.getHashSha256(pathList.path.Trim());

                            if (dosyaHash == xhash)
                            {
                                // GetValueNames returned an array before the loop began, so
                                // deleting values inside the loop does not disturb the loop.
                                rk.DeleteValue(pathList.name);
                                // If no open handle carries this name, dosya is null and only the
                                // value goes.
                                Dosya dosya;
                                lock (AcikDosyalar)
                                {
                                    dosya = AcikDosyalar.Where(a => a.name == pathList.name).FirstOrDefault();
                                    AcikDosyalar.Remove(dosya);
                                }
                                if (dosya != null) dosya.fs.Close();
                            }
                        }
                    }
                }
                FileListGuncelle();
            }
            catch (Exception)
            {
            }
        }

        #region File List Settings

        /// <summary>
        /// Writes one line per held path to fileList2.dat, then replaces fileList.dat with it and
        /// reopens it. The lock is kept for the whole swap, including the one-second sleep, so
        /// every call takes at least a second and blocks other threads that are adding or removing
        /// handles.
        /// </summary>
        public void FileListGuncelle()
        {
            // The drop task, the watchers and the refresh scan change the list and rewrite the
            // files from their own threads, one at a time.
            lock (AcikDosyalar)
            {
                FileStream fs = new FileStream(myDocPath + "\\fileList2.dat", FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);

                foreach (var item in AcikDosyalar)
                {
                    sw.WriteLine(item.path);
                }

                sw.Close();
                fs.Close();
                // The held handle has to be closed first: the file was opened with only read
                // sharing, so deleting it while that handle is open would fail.
                fileList.Close();
                // The delete has to come before the move, because File.Move throws when the
                // destination already exists.
                File.Delete(myDocPath + "\\fileList.dat");
                File.Move(myDocPath + "\\fileList2.dat", myDocPath + "\\fileList.dat");
                Thread.Sleep(1000);
                fileList = new FileStream(myDocPath + "\\fileList.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            }
        }

        /// <summary>
        /// Builds a value name from the local time, written as "dd.MM.yyyy HH:mm:ss" on every
        /// culture. The result is yyyyMMddHHmmss followed by the millisecond, which is not
        /// zero-padded.
        /// </summary>
        public string CreateName()
        {
            string ms = DateTime.Now.Millisecond.ToString();
            string dt = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            string[] str = dt.Split(' ');
            string[] dtnotime = str[0].Split('.');
            string[] dttimesplit = str[1].Split(':');
            // For a time of 09:05:03 with millisecond 7, the last part is "090503" followed by
            // "7"; with millisecond 120 it ends "090503120", so names are 15 to 17 characters
            // long.
            return dtnotime[2] + dtnotime[1] + dtnotime[0] + dttimesplit[0] + dttimesplit[1] + dttimesplit[2] + ms;
        }

        #endregion File List Settings

        #endregion Secure File Process

        #region Secure Folder Process

        /// <summary>
        /// Registers the folder under securFolder, starts its watcher, rewrites directoryList.dat,
        /// and then locks every file below it. Any failure is shown in a message box and clears
        /// islemVarmi.
        /// </summary>
        public void CreateSecurFolder(string path)
        {
            Klasor folderList = new Klasor();
            string dosyaHash = Helper.getHashSha256(path.Trim());
            using (Microsoft.Win32.RegistryKey securFolder = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
            {
                try
                {
                    string name = CreateName();
                    securFolder.SetValue(name, path);
                    // The watcher starts before the scan, so a file created while the scan is
                    // running is still reported through fswn_Created.
                    WatcherOlustur(path);
                    DirectoryListGuncelle();
                    FindFileSecurFolder(path);
                }
                catch (Exception ex)
                {
                    islemVarmi = false;
                    MessageBox.Show("CreateSecurFolder:" + ex.Message);
                }
                finally
                {
                    if (securFolder != null)
                        securFolder.Close();
                }
            }
        }

        public void CreateInifile(string Path)
        {
        }

        /// <summary>
        /// Walks the whole tree below Path, and registers and opens each file that is not
        /// registered yet; files that are already registered are only counted. A failure on one
        /// file is shown and the loop moves on to the next, and at the end the list file is
        /// rewritten and islemVarmi is cleared.
        /// </summary>
        public void FindFileSecurFolder(string Path)
        {
            try
            {
                bool sonuc;
                int toplamKorumayaAlinan = 0;
                int toplamKorumadaOlan = 0;

                IEnumerable<string> files2 = GetDirectoryFiles(Path, "*.*", SearchOption.AllDirectories);

                using (Microsoft.Win32.RegistryKey securFile = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                {
                    Microsoft.Win32.RegistryKey securKey = null;

                    foreach (string item in files2)
                    {
                        try
                        {
                            // Each call re-reads and rehashes the whole securFile key, so the cost
                            // grows with the number of files times the number of registered
                            // values.
                            sonuc = DosyaVarmi(item);
                            if (!sonuc)
                            {
                                toplamKorumayaAlinan++;
                                Dosya dsy = new Dosya();
                                string name = CreateName();
                                // The running count is appended so that names made within the same
                                // millisecond still differ; the third new file, for example, gets
                                // CreateName() followed by "3".
                                name += toplamKorumayaAlinan.ToString();
                                securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile");
                                securKey.SetValue(name, item.Trim());
                                securKey.Close();
                                FileStream fs = new FileStream(item, FileMode.Open, FileAccess.Read);
                                dsy.fs = fs;
                                dsy.name = name;
                                dsy.path = item.Trim();
                                lock (AcikDosyalar) AcikDosyalar.Add(dsy);
                                Thread.Sleep(10);
                            }
                            else
                            {
                                toplamKorumadaOlan++;
                            }
                        }
                        catch (Exception exv)
                        {
                            MessageBox.Show(item + " -error:" + exv.Message);
                        }
                    }
                }

                // The count box appears only for dropped folders; folders found by the watcher are
                // processed without a message.
                if (dragdrop)
                {
                    MessageBox.Show(toplamKorumayaAlinan + securKEY.Classes.Messages.UnderProtection(), "Warning", MessageBoxButtons.OK);
                }

                FileListGuncelle();
                islemVarmi = false;
            }
            catch (Exception exv)
            {
                MessageBox.Show("FindFileSecurFolder: " + exv.Message);
            }
        }

        /// <summary>
        /// Finds the first securFolder value whose trimmed path hashes like the input, deletes it,
        /// stops and removes that folder's watcher, and releases every registered file under the
        /// folder. The count box is shown even when nothing matched, in which case it shows zero.
        /// </summary>
        public void SecurFolderIptalEt(string Path)
        {
            string dosyaHash = Helper.getHashSha256(Path.Trim());
            Klasor klsr = new Klasor();
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
            {
                if (rk != null)
                {
                    foreach (string kls in rk.GetValueNames())
                    {
                        klsr.name = kls;
                        klsr.path = rk.GetValue(kls).ToString();
                        string xhash = Helper.getHashSha256(klsr.path.Trim());
                        if (dosyaHash == xhash)
                        {
                            rk.DeleteValue(klsr.name);
                            lock (watchers)
                            {
                                FileSystemWatcher fswn;
                                // The watcher is looked up by the trimmed stored path. A folder
                                // that lies inside another registered folder has no watcher of its
                                // own, so nothing is stopped for it.
                                if (watchers.TryGetValue(klsr.path.Trim(), out fswn))
                                {
                                    fswn.EnableRaisingEvents = false;
                                    fswn.Dispose();
                                    watchers.Remove(klsr.path.Trim());
                                }
                            }
                            // Releases files by walking the dropped path on disk, not the stored
                            // one.
                            SecurFileDosyaSil(Path);
                            // Only the first matching value is removed; the loop stops there.
                            break;
                        }
                    }
                }
            }
            MessageBox.Show(toplamSilinenDosya + securKEY.Classes.Messages.NotUnderProtection(), "Warning", MessageBoxButtons.OK);
            toplamSilinenDosya = 0;
            DirectoryListGuncelle();
            islemVarmi = false;
        }

        /// <summary>
        /// For each securFile value, compares its path hash with the hash of every file currently
        /// on disk under path. On a match it deletes the value, then removes and closes the handle
        /// that has that name. If no handle has that name, First throws after the value is already
        /// gone, and the message box reports it.
        /// </summary>
        public void SecurFileDosyaSil(string path)
        {
            int toplamKapatılanDosya = 0;
            // pathler is lazy, so the inner foreach lists the disk files again for every
            // registered value.
            IEnumerable<string> pathler = GetDirectoryFiles(path, "*.*", SearchOption.AllDirectories);
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
            {
                if (rk != null)
                {
                    foreach (string dsy in rk.GetValueNames())
                    {
                        Dosya pathList = new Dosya();
                        pathList.name = dsy;
                        pathList.path = rk.GetValue(dsy).ToString();
                        var dosyaAdi = Helper.getHashSha256(pathList.path.Trim());

                        foreach (var newPath in pathler)
                        {
                            string xhash = Helper.getHashSha256(newPath.Trim());
                            if (xhash == dosyaAdi)
                            {
                                try
                                {
                                    rk.DeleteValue(pathList.name);
                                    Dosya dosya;
                                    lock (AcikDosyalar)
                                    {
                                        dosya = AcikDosyalar.Where(a => a.name == pathList.name).First();
                                        AcikDosyalar.Remove(dosya);
                                    }
                                    dosya.fs.Close();
                                    toplamKapatılanDosya++;
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Error: " + ex.Message);
                                }
                            }
                        }
                    }
                }
            }
            // Adds to the shared total, which SecurFolderIptalEt shows and then resets.
            toplamSilinenDosya += toplamKapatılanDosya;
            FileListGuncelle();
        }

        /// <summary>
        /// Deletes every securFolder value whose path hashes like one of the subfolders at any
        /// depth under path; path itself is not removed. Errors on single deletes are shown, and
        /// other errors are rethrown to the caller.
        /// </summary>
        public void SecurFolderSubFolderSil(string path)
        {
            try
            {
                string[] klasorler = Directory.GetDirectories(path, "*", SearchOption.AllDirectories);
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            Dosya pathList = new Dosya();
                            pathList.name = dsy;
                            pathList.path = rk.GetValue(dsy).ToString();
                            var dosyaAdi = Helper.getHashSha256(pathList.path.Trim());

                            foreach (var path2 in klasorler)
                            {
                                string hash = Helper.getHashSha256(path2.Trim());
                                if (hash == dosyaAdi)
                                {
                                    try
                                    {
                                        rk.DeleteValue(pathList.name);
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show("Error: " + ex.Message);
                                    }
                                }
                            }
                        }
                    }
                }
                DirectoryListGuncelle();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Registers every subfolder at any depth under path with a name plus a running number, and
        /// rewrites directoryList.dat after each one. No watchers are created for these subfolders;
        /// the parent's IncludeSubdirectories watcher already reports them.
        /// </summary>
        public void SecurFolderSubFolders(string path)
        {
            try
            {
                int toplamFolderleriIslenen = 0;
                string[] folders = Directory.GetDirectories(path, "*", SearchOption.AllDirectories);
                using (Microsoft.Win32.RegistryKey securFolder = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    foreach (var item in folders)
                    {
                        toplamFolderleriIslenen++;
                        string name = CreateName();
                        name += toplamFolderleriIslenen;
                        securFolder.SetValue(name, item);
                        DirectoryListGuncelle();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Directory List Settings

        /// <summary>
        /// Rebuilds directoryList.dat from the securFolder registry values, not from memory,
        /// through the same temp-file, delete and move swap as FileListGuncelle. It takes no lock,
        /// and directoryList is left closed.
        /// </summary>
        public void DirectoryListGuncelle()
        {
            FileStream fs = new FileStream(myDocPath + "\\directoryList2.dat", FileMode.Create, FileAccess.ReadWrite);
            StreamWriter sw = new StreamWriter(fs);

            using (Microsoft.Win32.RegistryKey securFolders = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
            {
                if (securFolders != null)
                {
                    foreach (string folderName in securFolders.GetValueNames())
                    {
                        Dosya dsy = new Dosya();
                        dsy.name = folderName;
                        dsy.path = securFolders.GetValue(folderName).ToString();
                        sw.WriteLine(dsy.path);
                    }
                }
            }
            sw.Close();
            fs.Close();
            directoryList.Close();
            // The old file is deleted first, because File.Move does not overwrite an existing
            // destination.
            File.Delete(myDocPath + "\\directoryList.dat");
            File.Move(myDocPath + "\\directoryList2.dat", myDocPath + "\\directoryList.dat");
        }

        #endregion Directory List Settings

        #endregion Secure Folder Process

        #region File List

        /// <summary>
        /// Reads fileList.dat and registers under a new name each listed path that still exists but
        /// is no longer a securFile value. This rebuilds the registry from the list after values
        /// have been lost. Every error is swallowed.
        /// </summary>
        public void DosyaEslestir()
        {
            try
            {
                List<string> dosyalar = new List<string>();
                List<string> kayitListesi = new List<string>();
                List<string> yazilacakListesi = new List<string>();

                // Closing and reopening the file puts the reader back at the start of the file.
                fileList.Close();
                fileList = new FileStream(myDocPath + "\\fileList.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);

                StreamReader sr = new StreamReader(fileList);
                string parser = sr.ReadLine();
                while (parser != null)
                {
                    dosyalar.Add(parser);
                    parser = sr.ReadLine();
                }

                // OpenSubKey returns null when the key does not exist; the registered list then
                // stays empty, and every existing listed file gets registered again.
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("securKEY\\securFile"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            kayitListesi.Add(rk.GetValue(dsy).ToString());
                        }
                    }
                }

                foreach (var item in dosyalar)
                {
                    if (File.Exists(item))
                    {
                        // This is a plain, exact string comparison, unlike the hash comparisons
                        // used elsewhere, so the same path with different casing or spacing counts
                        // as missing.
                        var sonuc = kayitListesi.Where(a => a == item).Select(a => new { path = a });
                        int uzunluk = sonuc.Count();
                        if (uzunluk < 1)
                        {
                            yazilacakListesi.Add(item);
                        }
                    }
                }

                using (Microsoft.Win32.RegistryKey securFile = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                {
                    Microsoft.Win32.RegistryKey securKey = null;

                    foreach (var item in yazilacakListesi)
                    {
                        string name = CreateName();
                        securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile");
                        securKey.SetValue(name, item);
                        // The 100 ms pause makes the next CreateName call fall on a later
                        // millisecond or second, so each restored value gets a different name.
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Folder counterpart of DosyaEslestir. Restored folders get their watcher from
        /// KlasorWatcherOlustur, as every registered folder does (a second watcher's fswn_Created
        /// would wait forever for the first one's handle on each new file).
        /// </summary>
        public void KlasorEslestir()
        {
            try
            {
                List<string> klasorler = new List<string>();
                List<string> kayitListesi = new List<string>();
                List<string> yazilacakListesi = new List<string>();
                directoryList.Close();
                directoryList = new FileStream(myDocPath + "\\directoryList.dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                StreamReader sr = new StreamReader(directoryList);
                string parser = sr.ReadLine();
                while (parser != null)
                {
                    klasorler.Add(parser);
                    parser = sr.ReadLine();
                }
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("securKEY\\securFolder"))
                {
                    if (rk != null)
                    {
                        foreach (string dsy in rk.GetValueNames())
                        {
                            kayitListesi.Add(rk.GetValue(dsy).ToString());
                        }
                    }
                }
                foreach (var item in klasorler)
                {
                    if (Directory.Exists(item))
                    {
                        var sonuc = kayitListesi.Where(a => a == item).Select(a => new { path = a });
                        int uzunluk = sonuc.Count();
                        if (uzunluk < 1)
                        {
                            yazilacakListesi.Add(item);
                        }
                    }
                }
                // Adds the missing folder values under fresh names, pausing 100 ms between them
                // for the same reason as in DosyaEslestir.
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    Microsoft.Win32.RegistryKey securKey = null;
                    foreach (var item in yazilacakListesi)
                    {
                        string name = CreateName();
                        securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder");
                        securKey.SetValue(name, item);
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens a read handle on every registered file that exists, deletes the values of files
        /// that are gone, and moves pb forward one step per value, so it ends exactly at its
        /// Maximum.
        /// </summary>
        public void DosyaAc()
        {
            try
            {
                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                {
                    if (rk != null)
                    {
                        pb.Maximum = rk.ValueCount;
                        foreach (string dsy in rk.GetValueNames())
                        {
                            Dosya dsys = new Dosya();
                            dsys.name = dsy;
                            dsys.path = rk.GetValue(dsy).ToString();
                            if (File.Exists(dsys.path))
                            {
                                // A file another program keeps from being opened stays out; the
                                // rest are still opened.
                                try
                                {
                                    FileStream fs = new FileStream(dsys.path, FileMode.Open, FileAccess.Read);
                                    dsys.fs = fs;
                                    lock (AcikDosyalar) AcikDosyalar.Add(dsys);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // The name array was read before the loop, so deleting values
                                // while iterating over it is allowed.
                                rk.DeleteValue(dsy);
                            }
                            pb.Value++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records each registered folder and starts a watcher only for folders that no other
        /// registered folder contains. Any exception ends the whole method without a message.
        /// </summary>
        public void KlasorWatcherOlustur()
        {
            try
            {
                Klasor klasor = new Klasor();
                using (Microsoft.Win32.RegistryKey securFolders = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("securKEY\\securFolder"))
                {
                    if (securFolders != null)
                    {
                        // A folder's path ending in one separator, so that a prefix is a parent folder.
                        Func<string, string> yolu = p => p.Trim().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        List<string> yollar = securFolders.GetValueNames().Select(n => yolu(securFolders.GetValue(n).ToString())).ToList();
                        foreach (string folderName in securFolders.GetValueNames())
                        {
                            klasor.name = folderName;
                            klasor.path = securFolders.GetValue(folderName).ToString();
                            KayitliKlasorler.Add(klasor);
                            // One watcher for each place on disk: a folder under another registered
                            // folder is covered by that folder's watcher (IncludeSubdirectories).
                            string yol = yolu(klasor.path);
                            // For example, with "C:\A\" and "C:\A\B\" both registered, "C:\A\B\"
                            // starts with "C:\A\" and so gets no watcher of its own, while
                            // "C:\AB\" does not start with "C:\A\" and gets one; the trailing
                            // separator is what separates these two cases.
                            if (!yollar.Any(y => y != yol && yol.StartsWith(y)))
                                WatcherOlustur(klasor.path);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion File List

        #region Kontrole Dosya Ekleme

        /// <summary>
        /// The watcher is kept in watchers under the trimmed path. Only Created is handled, and it
        /// fires on a pool thread. IncludeSubdirectories means files in folders created later under
        /// path are also reported.
        /// </summary>
        public void WatcherOlustur(string path)
        {
            // Setting Path throws ArgumentException when the folder does not exist; in that case
            // no watcher is stored.
            FileSystemWatcher fswn = new FileSystemWatcher();
            fswn.Filter = "*.*";
            fswn.Path = path.Trim();
            fswn.EnableRaisingEvents = true;
            fswn.IncludeSubdirectories = true;
            fswn.NotifyFilter = NotifyFilters.FileName |
                       NotifyFilters.DirectoryName |
                       NotifyFilters.Attributes |
                       NotifyFilters.Size |
                       NotifyFilters.LastWrite |
                       NotifyFilters.LastAccess |
                       NotifyFilters.CreationTime;

            // One event at a time per watcher, as on Windows: Mono raises them side by side, and
            // two files created together would get the same value name from CreateName.
            fswn.Created += (s, e) => { lock (fswn) fswn_Created(s, e); };
            // Storing the watcher under the trimmed path replaces any watcher that was already
            // kept under the same key.
            lock (watchers)
                watchers[path.Trim()] = fswn;
        }

        /// <summary>
        /// Handles a new entry under a watched folder. A new file is registered, the method waits
        /// until its creator releases it, and then it is opened and listed. A new folder is
        /// registered along with all its subfolders, and its files are locked; these folders are
        /// covered by the existing watcher.
        /// </summary>
        private void fswn_Created(object sender, FileSystemEventArgs e)
        {
            Microsoft.Win32.RegistryKey securKey = null;

            if (File.Exists(e.FullPath))
            {
                FileInfo info2 = new FileInfo(e.FullPath);
                string ext = info2.Extension;
                int response = 0;
                response = info2.Extension.IndexOf("key");
                // Skips files whose extension contains "key" and is longer than four characters.
                // For example, ".txt" and ".key" are handled, while ".keyx" and ".securkey" are
                // skipped.
                if (response == -1 || info2.Extension.Length <= 4)
                {
                    try
                    {
                        string name = CreateName();
                        Thread.Sleep(10);
                        securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile");
                        // The value is written before the wait below, so the file is already
                        // registered while its creator still holds it.
                        securKey.SetValue(name, e.FullPath.Trim());
                        info2 = new FileInfo(e.FullPath);
                        bool flag = DosyaKilitliMi(info2);
                        // Spins with no delay until an exclusive open succeeds, that is, until the
                        // creating process has released the file, or until the file is gone. It
                        // then takes its own read handle.
                        while (flag && File.Exists(e.FullPath))
                        {
                            flag = DosyaKilitliMi(info2);
                        }
                        Dosya dsy = new Dosya();
                        dsy.name = name;
                        dsy.path = e.FullPath.Trim();
                        // If the file has disappeared during the wait, this open throws, the catch
                        // swallows it, and the value written above is left in place.
                        FileStream fs = new FileStream(dsy.path, FileMode.Open, FileAccess.Read);
                        dsy.fs = fs;
                        lock (AcikDosyalar) AcikDosyalar.Add(dsy);
                        // Rewriting the list here costs at least one second, and the per-watcher
                        // lock keeps the next Created event of the same watcher waiting until it
                        // is done.
                        FileListGuncelle();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (securKey != null)
                            securKey.Close();
                    }
                }
            }
            else if (Directory.Exists(e.FullPath))
            {
                // Cleared so that FindFileSecurFolder does not pop up a count box for a folder
                // that was created rather than dropped.
                dragdrop = false;
                Microsoft.Win32.RegistryKey securFolder = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder");
                string name = CreateName();
                securFolder.SetValue(name, e.FullPath.Trim());
                securFolder.Close();
                SecurFolderSubFolders(e.FullPath.Trim());
                FindFileSecurFolder(e.FullPath.Trim());
            }
        }

        /// <summary>
        /// Tries an exclusive open: it returns true when any IOException occurs, including
        /// FileNotFoundException, and false when the file could be opened with FileShare.None and
        /// was closed again. Other exceptions, such as UnauthorizedAccessException, reach the
        /// caller.
        /// </summary>
        public static bool DosyaKilitliMi(FileInfo dosya)
        {
            FileStream dosyaAkisi = null;

            try
            {
                dosyaAkisi = dosya.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (dosyaAkisi != null)
                    dosyaAkisi.Close();
            }
            return false;
        }

        /// <summary>
        /// Refresh scan: for each registered folder, it lists every file below it and registers and
        /// opens those that are not yet registered. Paths that contain "AppData" or start with the
        /// recycle-bin prefix are skipped, as are files whose extension, dot included, is three
        /// characters or shorter. It returns true after rewriting the list, and false if any
        /// exception stops the scan.
        /// </summary>
        public bool klasorDosyaBul()
        {
            try
            {
                List<string> list = new List<string>();
                List<string> dosyalar = new List<string>();
                List<string> sadeceAdlar = new List<string>();
                List<string> yazilacakListesi = new List<string>();
                List<Dosya> gelenListe = new List<Dosya>();
                string kayitHash;
                using (Microsoft.Win32.RegistryKey securFolders = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    if (securFolders != null)
                    {
                        foreach (string folderName in securFolders.GetValueNames())
                        {
                            string path2 = securFolders.GetValue(folderName).ToString();
                            // Each folder adds only its own files; those of the folder before are
                            // already held and would not open again.
                            dosyalar.Clear();
                            var files = GetDirectoryFiles(path2, "*.*", SearchOption.AllDirectories);
                            // The filter compares the whole path against the literal prefix
                            // C:\$Recycle, so it only takes effect on drive C.
                            var filtered = files.Where(s => !s.StartsWith(@"C:\$Recycle"));
                            using (Microsoft.Win32.RegistryKey securFile = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                            {
                                if (securFile != null)
                                {
                                    foreach (string item in securFile.GetValueNames())
                                    {
                                        Dosya dsy = new Dosya();
                                        dsy.name = item;
                                        dsy.path = securFile.GetValue(item).ToString();
                                        gelenListe.Add(dsy);
                                    }

                                    foreach (Dosya dos in gelenListe)
                                    {
                                        kayitHash = Helper.getHashSha256(dos.path);
                                        list.Add(kayitHash);
                                    }

                                    foreach (var item in filtered)
                                    {
                                        string dosyaHash = Helper.getHashSha256(item);
                                        sadeceAdlar.Add(dosyaHash);

                                        // A file counts as registered when some registered hash
                                        // contains its hash, which includes the case where the two
                                        // are equal.
                                        var sadeceAdlar1 = list.Where(a => a.Contains(dosyaHash)).Select(a => new { name = a });
                                        int flen = sadeceAdlar1.Count();

                                        if (flen < 1)
                                        {
                                            if (!item.Contains("AppData"))
                                            {
                                                var nn = new FileInfo(item);
                                                // Extension includes the dot, so ".txt" (4) is
                                                // added, while ".js" (3) and ".h" (2) are left out.
                                                if (nn.Extension.Length > 3)
                                                {
                                                    dosyalar.Add(item);
                                                }
                                            }
                                        }
                                    }
                                    if (dosyalar.Count() > 0)
                                    {
                                        Microsoft.Win32.RegistryKey securKey = null;
                                        int count = 0;
                                        foreach (var item in dosyalar)
                                        {
                                            count++;
                                            string name = CreateName();
                                            // The counter suffix keeps names made within the same
                                            // millisecond apart, as in FindFileSecurFolder.
                                            name += count.ToString();
                                            securKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY\\securFile");
                                            securKey.SetValue(name, item);
                                            Dosya dsy = new Dosya();
                                            dsy.name = name;
                                            dsy.path = item.Trim();
                                            // This path opens the file with ReadWrite, whereas
                                            // every other path that takes a handle uses Read; in
                                            // both cases other programs get FileShare.Read by
                                            // default.
                                            FileStream fs = new FileStream(dsy.path, FileMode.Open, FileAccess.ReadWrite);
                                            dsy.fs = fs;
                                            lock (AcikDosyalar) AcikDosyalar.Add(dsy);
                                            Thread.Sleep(100);
                                        }

                                        if (securKey != null) securKey.Close();
                                    }
                                }
                            }
                        }
                    }
                }
                FileListGuncelle();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Kontrole Dosya Ekleme

        #region GetFiles With Subfolder

        /// <summary>
        /// Recursive file listing that skips folders it may not enter. Files from subfolders come
        /// first, then those of rootPath itself; for a root R holding r.txt and a subfolder S
        /// holding s.txt, the order is s.txt, r.txt. Other exceptions, such as a missing root, go
        /// to the caller.
        /// </summary>
        public static IEnumerable<string> GetDirectoryFiles(string rootPath, string patternMatch, SearchOption searchOption)
        {
            IEnumerable<string> foundFiles = Enumerable.Empty<string>();
            if (searchOption == SearchOption.AllDirectories)
            {
                try
                {
                    IEnumerable<string> subDirs = Directory.EnumerateDirectories(rootPath);
                    foreach (string dir in subDirs)
                    {
                        // Subfolders are listed while this method runs, but the file sequences are
                        // concatenated lazily and are read from disk each time the result is
                        // enumerated.
                        foundFiles = foundFiles.Concat(GetDirectoryFiles(dir, patternMatch, searchOption)); //Add files in subdirectories recursively to the list
                    }
                }
                catch (UnauthorizedAccessException) { }
            }

            try
            {
                foundFiles = foundFiles.Concat(Directory.EnumerateFiles(rootPath, patternMatch)); //Add files from the current directory
            }
            catch (UnauthorizedAccessException) { }

            return foundFiles;

        }

        #endregion GetFiles With Subfolder

        #region Form UI Functions

        /// <summary>
        /// Toggles between a 20 px strip that shows only the bottom bar and the normal 85 px form,
        /// and then centres the form again.
        /// </summary>
        private void pnlBottom_Click(object sender, EventArgs e)
        {
            if (this.Height == 20)
            {
                pnltop.Visible = true;
                UstPaneliSifirla();
                AltPaneliSıfırla();
                pictureBox1.Visible = true;
                this.Height = 85;
                pnlBottom.BackgroundImage = securKEY.Properties.Resources.toolbar_up;
            }
            else
            {
                FormMinimizeYap();
                this.Height = 20;
                pnlBottom.Height = 20;
                pnlBottom.BackgroundImage = securKEY.Properties.Resources.toolbar_up;
            }
            LocateMainForm();
        }

        /// <summary>
        /// Hides the top panel and its picture, and moves the bottom bar to the top of the 20 px
        /// form.
        /// </summary>
        public void FormMinimizeYap()
        {
            pnltop.Visible = false;
            pictureBox1.Visible = false;
            this.Height = 20;
            pnlBottom.Location = new Point(0, 0);
        }

        /// <summary>
        /// Every second, picks three numbers in 1..99 and three selectors in 1..9, computes an
        /// answer from them, and writes all of these, joined by "A", as SFV1 under securKEY.
        /// </summary>
        private void FormulOlustur_Tick(object sender, ElapsedEventArgs e)
        {
            int sayi1, sayi2, sayi3, sayi4, sayi5, sayi6;
            int cevap = 0;
            Random rnd = new Random();
            sayi1 = rnd.Next(1, 100);
            sayi2 = rnd.Next(1, 100);
            sayi3 = rnd.Next(1, 100);
            sayi4 = rnd.Next(1, 10);
            sayi5 = rnd.Next(1, 10);
            sayi6 = rnd.Next(1, 10);
            // With an odd sayi6, odd or even sayi4 and sayi5 choose add or multiply; otherwise a
            // value of 5 or less chooses add. For example, sayi6=3, sayi4=4 gives 7*8=56, then
            // sayi5=5 gives 56+9=65, and the string written is "3A7A4A8A5A9A65A65".
            if (sayi6 % 2 == 1)
            {
                if (sayi4 % 2 == 1)
                {
                    cevap = sayi1 + sayi2;
                }
                else
                {
                    cevap = sayi1 * sayi2;
                }
                if (sayi5 % 2 == 1)
                {
                    cevap = cevap + sayi3;
                }
                else
                {
                    cevap = cevap * sayi3;
                }
            }
            else
            {
                if (sayi4 <= 5)
                {
                    cevap = sayi1 + sayi2;
                }
                else
                {
                    cevap = sayi1 * sayi2;
                }
                if (sayi5 <= 5)
                {
                    cevap = cevap + sayi3;
                }
                else
                {
                    cevap = cevap * sayi3;
                }
            }
            // The answer is written twice at the end; the largest possible value, 99*99*99 =
            // 970299, fits in an int.
            string degisim = sayi6.ToString() + "A" + sayi1.ToString() + "A" + sayi4.ToString() + "A" + sayi2.ToString() + "A" + sayi5.ToString() + "A" + sayi3.ToString() + "A" + cevap.ToString() + "A" + cevap.ToString();
            Microsoft.Win32.RegistryKey rk = null;
            rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("securKEY");
            rk.SetValue("SFV1", degisim);
            string sonuc = (string)rk.GetValue("SFV1");
            rk.Close();
        }

        /// <summary>
        /// Each click opens a new, separate list window.
        /// </summary>
        private void pbSettings_Click(object sender, EventArgs e)
        {
            FormLockedFileList lck = new FormLockedFileList();
            lck.Show();
        }

        #endregion Form UI Functions

        #region Form FileSystem Watcher

        /// <summary>
        /// Runs klasorDosyaBul on a pool thread; a click while any other work is running is
        /// ignored, and the spinner is hidden again when the scan ends.
        /// </summary>
        private void pbRefresh_Click(object sender, EventArgs e)
        {
            if (!islemVarmi)
            {
                islemVarmi = true;
                pbProgress.Visible = true;

                Task.Factory.StartNew(() =>
                {
                    klasorDosyaBul();
                    pbProgress.Visible = false;
                    islemVarmi = false;
                });
            }
        }

        private void pbRefresh_MouseHover(object sender, EventArgs e)
        {
            pbRefresh.Image = securKEY.Properties.Resources.refresh;
        }

        private void pbRefresh_MouseLeave(object sender, EventArgs e)
        {
            pbRefresh.Image = securKEY.Properties.Resources.refresh2;
        }

        /// <summary>
        /// Cancels every close attempt while cihazVarmi is true, so the form can only really close
        /// through the exit that sControl_Tick starts.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = cihazVarmi;
        }

        /// <summary>
        /// Reads the serial as an ANSI string from the pointer Oky.OD_ReadSerial returns; a result
        /// that starts with "OD_ERR" clears cihazVarmi and exits the program. The check is skipped
        /// while islemVarmi is set.
        /// </summary>
        private void sControl_Tick(object sender, ElapsedEventArgs e)
        {
            if (!islemVarmi)
            {
                string serialN = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadSerial());

                if (serialN.StartsWith("OD_ERR"))
                {
                    cihazVarmi = false;
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Only hides the form; the watchers, timers and file handles stay active.
        /// </summary>
        private void pbClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        #endregion Form FileSystem Watcher

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the drop panel with AllowDrop and its three drag handlers, the bottom strip
        /// with its close, refresh and list buttons, and the progress bar at the top of the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLockFile));
            this.pnltop = new Panel();
            this.pbProgress = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.pnlBottom = new Panel();
            this.pbClose = new PictureBox();
            this.pbRefresh = new PictureBox();
            this.pbSettings = new PictureBox();
            this.pb = new ProgressBar();
            this.pnltop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRefresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSettings)).BeginInit();
            this.SuspendLayout();
            // 
            // pnltop
            // 
            this.pnltop.AllowDrop = true;
            this.pnltop.Controls.Add(this.pbProgress);
            this.pnltop.Controls.Add(this.pictureBox1);
            this.pnltop.Location = new Point(0, 4);
            this.pnltop.Name = "pnltop";
            this.pnltop.Size = new Size(250, 68);
            this.pnltop.TabIndex = 0;
            this.pnltop.DragDrop += new DragEventHandler(this.pnltop_DragDrop);
            this.pnltop.DragEnter += new DragEventHandler(this.pnltop_DragEnter);
            this.pnltop.DragLeave += new EventHandler(this.pnltop_DragLeave);
            // 
            // pbProgress
            // 
            this.pbProgress.Image = (Image)resources.GetObject("pbProgress.Image");
            this.pbProgress.Location = new Point(183, 0);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new Size(54, 52);
            this.pbProgress.TabIndex = 1;
            this.pbProgress.TabStop = false;
            this.pbProgress.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = SystemColors.ControlLightLight;
            this.pictureBox1.Image = securKEY.Properties.Resources.securFILE2;
            this.pictureBox1.Location = new Point(0, -1);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(247, 66);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = Color.White;
            this.pnlBottom.BackgroundImage = securKEY.Properties.Resources.toolbar_up;
            this.pnlBottom.BackgroundImageLayout = ImageLayout.Center;
            this.pnlBottom.Controls.Add(this.pbClose);
            this.pnlBottom.Controls.Add(this.pbRefresh);
            this.pnlBottom.Controls.Add(this.pbSettings);
            this.pnlBottom.Location = new Point(0, 71);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(250, 20);
            this.pnlBottom.TabIndex = 1;
            this.pnlBottom.Click += new EventHandler(this.pnlBottom_Click);
            // 
            // pbClose
            // 
            this.pbClose.Image = securKEY.Properties.Resources.close2;
            this.pbClose.Location = new Point(230, 2);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new Size(16, 16);
            this.pbClose.TabIndex = 3;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new EventHandler(this.pbClose_Click);
            // 
            // pbRefresh
            // 
            this.pbRefresh.Image = (Image)resources.GetObject("pbRefresh.Image");
            this.pbRefresh.Location = new Point(1, 2);
            this.pbRefresh.Name = "pbRefresh";
            this.pbRefresh.Size = new Size(16, 16);
            this.pbRefresh.TabIndex = 2;
            this.pbRefresh.TabStop = false;
            this.pbRefresh.Click += new EventHandler(this.pbRefresh_Click);
            this.pbRefresh.MouseLeave += new EventHandler(this.pbRefresh_MouseLeave);
            this.pbRefresh.MouseHover += new EventHandler(this.pbRefresh_MouseHover);
            // 
            // pbSettings
            // 
            this.pbSettings.Image = securKEY.Properties.Resources.cark;
            this.pbSettings.Location = new Point(211, 2);
            this.pbSettings.Name = "pbSettings";
            this.pbSettings.Size = new Size(16, 16);
            this.pbSettings.TabIndex = 1;
            this.pbSettings.TabStop = false;
            this.pbSettings.Click += new EventHandler(this.pbSettings_Click);
            // 
            // pb
            // 
            this.pb.Location = new Point(0, 0);
            this.pb.Name = "pb";
            this.pb.Size = new Size(250, 13);
            this.pb.TabIndex = 2;
            // 
            // FormLockFile
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(249, 90);
            this.ControlBox = false;
            this.Controls.Add(this.pb);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnltop);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLockFile";
            this.ShowInTaskbar = false;
            this.Text = "Dosya Kilitleme";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new EventHandler(this.FormLockFile_Load);
            this.pnltop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbRefresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSettings)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code
    }
}
