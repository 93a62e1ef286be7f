/*
 * Drives the lock bar form, FormLockFile, through its private handlers and fields to check how it
 * holds files open, records them in the HKCU\securKEY subkeys and in the two list files, watches
 * registered folders, restores its state at start, and reacts to the device going away. LockBar
 * snapshots the registry values and list files before the form is built and puts them back on
 * Dispose, after closing every handle the form keeps. Pump runs Application.DoEvents so work the
 * form posts from its background tasks and watchers runs on the test thread until a condition
 * holds or time runs out. Held tells whether a file is held by trying to open it for append.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using securKEY;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A lock bar for one test. It keeps what HKCU\securKEY and the two list files in the home
    /// folder held before, and puts that back when disposed, after releasing every held file.
    /// </summary>
    public sealed class LockBar : IDisposable
    {
        /// <summary>
        /// CreateSubKey opens each key and creates it when it is absent, so the snapshot and the
        /// restore never meet a missing key; a key absent before the test is left in place, with no
        /// values, after Dispose.
        /// </summary>
        private static readonly string[] Keys = { "securKEY", "securKEY\\securFile", "securKEY\\securFolder" };
        /// <summary>
        /// These are the list files the form keeps, one path per line. Tests read them through
        /// Lines and can seed them through the constructor's callback.
        /// </summary>
        public static readonly string FileList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "fileList.dat");
        public static readonly string DirectoryList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "directoryList.dat");
        /// <summary>
        /// Maps each key path to its value names and their raw objects, so Dispose can write back
        /// every value under the same name.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, object>> savedKeys = new Dictionary<string, Dictionary<string, object>>();
        /// <summary>
        /// Holds the old text of FileList and DirectoryList, in that order, or null where the file
        /// did not exist; null makes Dispose delete that file.
        /// </summary>
        private readonly string[] savedLists;
        /// <summary>
        /// The form under test, left public so tests can read and set its fields and timers
        /// directly.
        /// </summary>
        public FormLockFile Bar;
        /// <summary>
        /// Collects the texts of the message boxes shown while the bar lives; tests compare
        /// Boxes.Texts with the expected messages.
        /// </summary>
        public readonly MessageBoxes Boxes = new MessageBoxes();

        /// <summary>
        /// The callback runs after the snapshot and before the form is built, so it can seed the
        /// lists and registry that the form reads at start while the snapshot still holds the state
        /// from before the test. The two timers are stopped before Show, so their ticks run only
        /// when a test starts them or calls the tick handler itself.
        /// </summary>
        public LockBar(Action before = null)
        {
            foreach (string key in Keys)
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
                    savedKeys[key] = rk.GetValueNames().ToDictionary(n => n, n => rk.GetValue(n));
            savedLists = new[] { FileList, DirectoryList }.Select(f => File.Exists(f) ? File.ReadAllText(f) : null).ToArray();
            if (before != null) before();
            Bar = new FormLockFile();
            Bar.sControl.Stop();
            Bar.formulOlustur.Stop();
            Bar.Show();
        }

        /// <summary>
        /// Searches every nested control by name and returns the first match; a name that does not
        /// exist throws instead of returning null.
        /// </summary>
        public Control Find(string name)
        {
            return Bar.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Calls a private instance handler with a null sender and the given event arguments, as a
        /// click or drop would. An exception inside the handler reaches the test wrapped in a
        /// TargetInvocationException.
        /// </summary>
        public void Call(string handler, object e)
        {
            typeof(FormLockFile).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Bar, new object[] { null, e });
        }

        /// <summary>
        /// Drops a path on the bar's drop area, as Explorer does, and waits for the bar's task.
        /// </summary>
        public void Drop(string path, Func<bool> done)
        {
            // The data object carries one path in the FileDrop format, as Explorer supplies it,
            // with no keys held, at position 0,0, and with Copy both allowed and chosen.
            Call("pnltop_DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            // The drop handler hands its work to a task, so the caller's condition is what marks
            // the end of the drop; a timeout fails the test with the dropped path in the message.
            Assert.True(Pump(done), "drop of " + path);
        }

        /// <summary>
        /// Returns the condition's last value, so a condition that first holds at the deadline
        /// still counts. False means time ran out; some tests expect false over a short wait to
        /// show that something does not happen.
        /// </summary>
        public static bool Pump(Func<bool> until, int milliseconds = 10000)
        {
            Stopwatch w = Stopwatch.StartNew();
            // DoEvents empties the message queue, so the form's Invoke and BeginInvoke calls from
            // other threads run while the test waits.
            while (!until() && w.ElapsedMilliseconds < milliseconds)
                Application.DoEvents();
            return until();
        }

        /// <summary>
        /// Returns only the data of each value, as text, never the names; a key with no values
        /// gives an empty array.
        /// </summary>
        public static string[] Values(string key)
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
                return rk.GetValueNames().Select(n => rk.GetValue(n).ToString()).ToArray();
        }

        /// <summary>
        /// Opens the file while allowing others to read, write and delete it, so the list can be
        /// read while the form keeps it open. Splitting on '\n' and dropping empty entries means a
        /// trailing newline adds no empty line. Any IOException, a missing file included, gives an
        /// empty array.
        /// </summary>
        public static string[] Lines(string list)
        {
            try { using (var r = new StreamReader(new FileStream(list, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) return r.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); }
            catch (IOException) { return new string[0]; }
        }

        /// <summary>
        /// A handle that denies writing makes the append fail with an IOException, which reports
        /// the file as held. A free file is opened and closed with nothing added. A missing path is
        /// created empty and reported free.
        /// </summary>
        public static bool Held(string path)
        {
            // Mono may throw NullReferenceException while the bar opens the file on another thread.
            try { File.AppendAllText(path, ""); return false; }
            catch (IOException) { return true; }
            catch (NullReferenceException) { return false; }
        }

        /// <summary>
        /// Reads the form's private AcikDosyalar list of Dosya, the files it keeps open, so Dispose
        /// can close each one's stream.
        /// </summary>
        internal List<Dosya> Open
        {
            get { return (List<Dosya>)typeof(FormLockFile).GetField("AcikDosyalar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Bar); }
        }

        /// <summary>
        /// Teardown order matters. The timers stop first so no tick writes or reopens anything
        /// while the rest runs. Every held file and both list streams are closed before the form is
        /// disposed and the list files are rewritten, since the form holds those files open.
        /// Registry values are removed and then the saved ones written back, so values added during
        /// the test go away.
        /// </summary>
        public void Dispose()
        {
            Boxes.Dispose();
            Bar.formulOlustur.Stop();
            Bar.sControl.Stop();
            // ToList copies the list first, so the loop does not enumerate the form's own list
            // while its streams are closed.
            foreach (Dosya d in Open.ToList())
                d.fs.Close();
            Bar.fileList.Close();
            Bar.directoryList.Close();
            Bar.cihazVarmi = false;
            Bar.Dispose();
            foreach (string key in Keys)
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(key))
                {
                    foreach (string name in rk.GetValueNames())
                        rk.DeleteValue(name);
                    foreach (var value in savedKeys[key])
                        rk.SetValue(value.Key, value.Value);
                }
            string[] lists = { FileList, DirectoryList };
            // A list that did not exist before the test is deleted; otherwise its old text is
            // written back.
            for (int i = 0; i < 2; i++)
                if (savedLists[i] == null) File.Delete(lists[i]);
                else File.WriteAllText(lists[i], savedLists[i]);
        }
    }

    public class LockFileTests
    {
        /// <summary>
        /// The strip pnlBottom turns Gray when a file drop is done; a first drop of a file holds it
        /// and a second drop of the same file releases it.
        /// </summary>
        [Fact]
        public void DroppedFileIsHeldReadOnlyListedAndReleasedWhenDroppedAgain()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                string path = Path.Combine(d.Folder, "report.txt");
                File.WriteAllText(path, "x");
                Control strip = lb.Find("pnlBottom");

                lb.Drop(path, () => strip.BackColor == Color.Gray);
                Assert.Contains(path, LockBar.Values("securKEY\\securFile"));
                Assert.Contains(path, LockBar.Lines(LockBar.FileList));
                // The file is held and still readable, since the test can read its text back while
                // it is held.
                Assert.True(LockBar.Held(path));
                Assert.Equal("x", File.ReadAllText(path));

                // The strip is still Gray from the first drop, so it is set back to White;
                // otherwise the second drop's wait would end at once.
                strip.BackColor = Color.White;
                lb.Drop(path, () => strip.BackColor == Color.Gray);
                Assert.DoesNotContain(path, LockBar.Values("securKEY\\securFile"));
                Assert.DoesNotContain(path, LockBar.Lines(LockBar.FileList));
                Assert.False(LockBar.Held(path));
            }
        }

        /// <summary>
        /// A folder drop holds every file under it, subfolders included, and reports how many; a
        /// second drop releases them all with the same count.
        /// </summary>
        [Fact]
        public void DroppedFolderHoldsEveryFileUnderItAndReleasesThemWithTheirCount()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                // This is the live list of message texts, so the Pump conditions below see each
                // box as it appears.
                List<string> boxes = lb.Boxes.Texts;
                string folder = Path.Combine(d.Folder, "docs");
                Directory.CreateDirectory(Path.Combine(folder, "sub"));
                string[] files = { Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.pdf"), Path.Combine(folder, "sub", "c.docx") };
                foreach (string f in files) File.WriteAllText(f, f);

                Control strip = lb.Find("pnlBottom");
                // A folder drop ends with one message box and the strip back to White, not Gray as
                // a file drop ends.
                lb.Drop(folder, () => boxes.Count == 1 && strip.BackColor == Color.White);
                // The message starts with the number of files held: two in the folder and one in
                // its subfolder give "3".
                Assert.Equal("3" + securKEY.Classes.Messages.UnderProtection(), boxes[0]);
                Assert.Contains(folder, LockBar.Values("securKEY\\securFolder"));
                Assert.Contains(folder, LockBar.Lines(LockBar.DirectoryList));
                Assert.All(files, f => Assert.True(LockBar.Held(f), f));
                // Only the list lines under the folder are compared, and both sides are sorted,
                // since the form may add the files in any order.
                Assert.Equal(files.OrderBy(f => f), LockBar.Lines(LockBar.FileList).Where(f => f.StartsWith(folder)).OrderBy(f => f));

                lb.Drop(folder, () => boxes.Count == 2 && strip.BackColor == Color.White);
                Assert.Equal("3" + securKEY.Classes.Messages.NotUnderProtection(), boxes[1]);
                Assert.DoesNotContain(folder, LockBar.Values("securKEY\\securFolder"));
                Assert.DoesNotContain(folder, LockBar.Lines(LockBar.DirectoryList));
                Assert.All(files, f => Assert.False(LockBar.Held(f), f));
                // islemVarmi is false once the release is done, so no operation is left marked as
                // under way.
                Assert.False(lb.Bar.islemVarmi);

                // Its watcher is stopped: a file made there now stays free.
                string later = Path.Combine(folder, "later.txt");
                File.WriteAllText(later, "x");
                // The short wait is expected to run out without the new file appearing in the
                // registry.
                Assert.False(LockBar.Pump(() => LockBar.Values("securKEY\\securFile").Contains(later), 1500), "released folder watched");
                Assert.False(LockBar.Held(later));
            }
        }

        /// <summary>
        /// A folder passed to CreateSecurFolder is watched at once. "new.txt" has no "key" in its
        /// extension and "plain.key" has a short one, so both are held; "report.pdfkey" has a long
        /// extension with "key" in it and is left alone.
        /// </summary>
        [Fact]
        public void FileCreatedInWatchedFolderIsHeldUnlessItsExtensionIsLongAndHasKey()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                string folder = Path.Combine(d.Folder, "watched");
                Directory.CreateDirectory(folder);
                lb.Bar.CreateSecurFolder(folder);

                // The file left alone comes first, so its event is handled before the others'.
                string left = Path.Combine(folder, "report.pdfkey");
                string[] held = { Path.Combine(folder, "new.txt"), Path.Combine(folder, "plain.key") };
                // left is written first, so its event is handled before those of the held files;
                // if the test waited only for the held files, left's event could still be pending
                // when it is checked.
                foreach (string f in new[] { left }.Concat(held)) File.WriteAllText(f, "x");
                // A file gone before its event is handled is no folder.
                string gone = Path.Combine(folder, "short.tmp");
                File.WriteAllText(gone, "x");
                File.Delete(gone);

                // The files show up in the list before they are held, so listing is awaited first.
                Assert.True(LockBar.Pump(() => held.All(LockBar.Lines(LockBar.FileList).Contains)), "watched files listed");
                // The form replaces its fileList stream after adding to the list. The wait for a
                // new stream may run out, and its result is ignored, so the test goes on either
                // way before checking that the files are held.
                FileStream list = lb.Bar.fileList;
                LockBar.Pump(() => lb.Bar.fileList != list, 2000);
                Assert.True(LockBar.Pump(() => held.All(LockBar.Held)), "watched files held");
                Assert.All(held, f => Assert.Contains(f, LockBar.Values("securKEY\\securFile")));
                Assert.False(LockBar.Held(left));
                Assert.DoesNotContain(left, LockBar.Values("securKEY\\securFile"));
                // gone was deleted before its event was handled; over the short wait it must not
                // be recorded as a folder.
                Assert.False(LockBar.Pump(() => LockBar.Values("securKEY\\securFolder").Contains(gone), 1500), "registered as a folder");
                // No message box is shown for files taken by the watcher.
                Assert.Empty(lb.Boxes.Texts);
            }
        }

        /// <summary>
        /// The refresh button takes files in registered folders that are not yet registered, when
        /// their extension, dot included, is longer than three characters: ".txt", ".docx" and
        /// ".pdfkey" are held, ".js" is not. Unlike the watcher, refresh holds ".pdfkey" too.
        /// </summary>
        [Fact]
        public void RefreshHoldsUnregisteredFilesOfRegisteredFoldersWithExtensionsLongerThanThree()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                // Two registered folders: each one's files are taken on their own.
                string folder = Path.Combine(d.Folder, "refreshed"), second = Path.Combine(d.Folder, "second");
                Directory.CreateDirectory(folder);
                Directory.CreateDirectory(second);
                string[] held = { Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.pdfkey"), Path.Combine(second, "d.docx") };
                string left = Path.Combine(folder, "c.js");
                foreach (string f in held.Concat(new[] { left })) File.WriteAllText(f, "x");
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("securKEY\\securFolder"))
                {
                    // The value names are arbitrary, since Values and the form read only the data.
                    rk.SetValue("refreshTest1", folder);
                    rk.SetValue("refreshTest2", second);
                }

                // The handler runs its work on a task; islemVarmi stays true until that work ends.
                lb.Call("pbRefresh_Click", EventArgs.Empty);
                Assert.True(LockBar.Pump(() => !lb.Bar.islemVarmi), "refresh ends");
                Assert.All(held, f => Assert.True(LockBar.Held(f), f));
                Assert.All(held, f => Assert.Contains(f, LockBar.Values("securKEY\\securFile")));
                Assert.All(held, f => Assert.Contains(f, LockBar.Lines(LockBar.FileList)));
                Assert.False(LockBar.Held(left));
            }
        }

        /// <summary>
        /// The callback seeds the state the form meets at start: FileList names an existing file
        /// and a missing one, DirectoryList names a folder and its subfolder, and the registry
        /// names a file that does not exist.
        /// </summary>
        [Fact]
        public void StartRestoresListedPathsReopensFilesRestartsWatchersAndDropsVanishedValues()
        {
            using (var d = new Device())
            {
                string kept = Path.Combine(d.Folder, "kept.txt"), gone = Path.Combine(d.Folder, "gone.txt");
                string vanished = Path.Combine(d.Folder, "vanished.txt"), folder = Path.Combine(d.Folder, "watched");
                string sub = Path.Combine(folder, "sub");
                File.WriteAllText(kept, "x");
                Directory.CreateDirectory(sub);
                using (var lb = new LockBar(() =>
                {
                    File.WriteAllText(LockBar.FileList, kept + "\n" + gone + "\n");
                    // A subfolder made in a watched folder is registered on its own too.
                    File.WriteAllText(LockBar.DirectoryList, folder + "\n" + sub + "\n");
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                        rk.SetValue("startTest", vanished);
                }))
                {
                    // Only listed files that exist are registered and held; the missing listed
                    // file and the registry value for a missing file are both gone after start.
                    Assert.Contains(kept, LockBar.Values("securKEY\\securFile"));
                    Assert.True(LockBar.Held(kept));
                    Assert.DoesNotContain(gone, LockBar.Values("securKEY\\securFile"));
                    Assert.DoesNotContain(vanished, LockBar.Values("securKEY\\securFile"));
                    Assert.Contains(folder, LockBar.Values("securKEY\\securFolder"));

                    // A file made in the restored folder is listed and then held, which shows its
                    // watcher runs again.
                    string later = Path.Combine(folder, "later.txt");
                    File.WriteAllText(later, "x");
                    Assert.True(LockBar.Pump(() => LockBar.Lines(LockBar.FileList).Contains(later)), "watcher restarted");
                    FileStream list = lb.Bar.fileList;
                    // The wait for a new stream may run out, and its result is ignored.
                    LockBar.Pump(() => lb.Bar.fileList != list, 2000);
                    // The file is held here without the retrying wait used for the subfolder file
                    // below.
                    Assert.True(LockBar.Held(later));

                    // One watcher per folder: dropped again, the new file is free.
                    lb.Drop(later, () => lb.Find("pnlBottom").BackColor == Color.Gray);
                    Assert.False(LockBar.Held(later));

                    // One watcher per place on disk: the subfolder's new file is held and listed
                    // once, and dropped, it is free (a second watcher's handler would take it).
                    string inSub = Path.Combine(sub, "inner.txt");
                    File.WriteAllText(inSub, "x");
                    Assert.True(LockBar.Pump(() => LockBar.Lines(LockBar.FileList).Contains(inSub)), "subfolder watched");
                    Assert.True(LockBar.Pump(() => LockBar.Held(inSub)), "subfolder file held");
                    // Assert.Single with an expected item checks that the subfolder file appears
                    // exactly once in the list, though both the folder and the subfolder are
                    // registered.
                    Assert.Single(LockBar.Lines(LockBar.FileList), inSub);
                    // Set back to White so the wait below can see this drop turn it Gray.
                    lb.Find("pnlBottom").BackColor = Color.White;
                    lb.Drop(inSub, () => lb.Find("pnlBottom").BackColor == Color.Gray);
                    // Over the short wait the file must stay free after the drop.
                    Assert.False(LockBar.Pump(() => LockBar.Held(inSub), 1500), "subfolder file held twice");
                    // None of this shows a message box.
                    Assert.Empty(lb.Boxes.Texts);
                }
            }
        }

        /// <summary>
        /// The registered path need not exist; the file list form shows whatever securFile holds.
        /// </summary>
        [Fact]
        public void BottomStripCollapsesAndExpandsCloseIconHidesGearListsLockedFiles()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                string path = Path.Combine(d.Folder, "listed.txt");
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("securKEY\\securFile"))
                    rk.SetValue("listTest", path);

                // pnlBottom_Click toggles the bar between 20 and 85 pixels high, hiding pnltop
                // when collapsed and showing it again when expanded.
                lb.Call("pnlBottom_Click", EventArgs.Empty);
                Assert.Equal(20, lb.Bar.Height);
                Assert.False(lb.Find("pnltop").Visible);
                lb.Call("pnlBottom_Click", EventArgs.Empty);
                Assert.Equal(85, lb.Bar.Height);
                Assert.True(lb.Find("pnltop").Visible);

                // The gear opens a FormLockedFileList; exactly one must be open, and disposing it
                // closes it before the bar is torn down.
                lb.Call("pbSettings_Click", EventArgs.Empty);
                using (Form list = Application.OpenForms.OfType<FormLockedFileList>().Single())
                    Assert.Contains(path, ((ListBox)list.Controls.Find("lbDosyalar", true)[0]).Items.Cast<string>());

                // The close icon only hides the bar; the form stays alive.
                lb.Call("pbClose_Click", EventArgs.Empty);
                Assert.False(lb.Bar.Visible);
                Assert.False(lb.Bar.IsDisposed);
            }
        }

        /// <summary>
        /// SFV1 is emptied first so that any non-empty value read later was written after the timer
        /// started.
        /// </summary>
        [Fact]
        public void FormulaOperandsAndResultAreRewrittenEverySecond()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("securKEY"))
                    rk.SetValue("SFV1", "");
                // LockBar stopped this timer, so it runs only in this test.
                lb.Bar.formulOlustur.Start();
                var seen = new List<string>();
                // Two different values must appear within five seconds, so the value is rewritten
                // on later ticks and does not stay fixed.
                Assert.True(LockBar.Pump(() =>
                {
                    string v = (string)Registry.CurrentUser.OpenSubKey("securKEY").GetValue("SFV1");
                    if (v != "" && !seen.Contains(v)) seen.Add(v);
                    return seen.Count == 2;
                }, 5000), "two values");

                foreach (string v in seen)
                {
                    // Each value is eight numbers joined by 'A', named here by their positions.
                    // The first number decides each operator: when it is odd, an operator adds if
                    // its selector is odd; when it is even, it adds if its selector is at most 5.
                    // For "3A4A7A5A2A6A54A54", 3 is odd, 7 is odd so 4+5=9, 2 is even so 9*6=54,
                    // and both result slots must hold 54.
                    int[] n = v.Split('A').Select(int.Parse).ToArray();
                    int sayi6 = n[0], sayi1 = n[1], sayi4 = n[2], sayi2 = n[3], sayi5 = n[4], sayi3 = n[5];
                    bool add1 = sayi6 % 2 == 1 ? sayi4 % 2 == 1 : sayi4 <= 5;
                    bool add2 = sayi6 % 2 == 1 ? sayi5 % 2 == 1 : sayi5 <= 5;
                    int first = add1 ? sayi1 + sayi2 : sayi1 * sayi2;
                    int result = add2 ? first + sayi3 : first * sayi3;
                    Assert.Equal(8, n.Length);
                    Assert.Equal(result, n[6]);
                    Assert.Equal(result, n[7]);
                }
            }
        }

        [Fact]
        public void DeviceCheckKeepsTheBarWhileAnOperationIsUnderWay()
        {
            using (var d = new Device())
            using (var lb = new LockBar())
            {
                // An operation is marked as under way before the device check runs.
                lb.Bar.islemVarmi = true;
                // Deleting this file in the Device folder is how these tests take the device away.
                File.Delete(Path.Combine(d.Folder, "device"));

                lb.Call("sControl_Tick", null);

                // With an operation under way, the tick keeps the device marked present and leaves
                // the bar shown.
                Assert.True(lb.Bar.cihazVarmi);
                Assert.True(lb.Bar.Visible);
            }
        }

        /// <summary>
        /// Runs the whole program as a separate process on the Device folder. Its fileList.dat
        /// appearing there marks that the bar has started.
        /// </summary>
        [Fact]
        public void RemovingTheDeviceEndsTheProgram()
        {
            using (var d = new Device())
            using (Process program = StartedProgram.Start(d.Folder))
            {
                Assert.True(LockBar.Pump(() => File.Exists(Path.Combine(d.Folder, "fileList.dat"))), "bar started");
                File.Delete(Path.Combine(d.Folder, "device"));
                bool ended = program.WaitForExit(5000);
                // A process still running after five seconds is killed so it does not outlive the
                // test; the test then fails on the first assertion.
                if (!ended) program.Kill();
                Assert.True(ended);
                // Losing the device ends the program normally, with exit code 0.
                Assert.Equal(0, program.ExitCode);
            }
        }
    }
}
