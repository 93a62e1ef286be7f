/*
 * Tests the securKEY settings screen by reaching its buttons and boxes through private fields.
 * Dialogs answers each modal window as it comes up: it takes one queued answer per non-message
 * window, in opening order, and records message box texts. Opener puts a fake xdg-open first on
 * PATH. Click brings a button's tabs to the front before clicking it, and ExitRequests counts and
 * refuses Application.Exit calls so the test process keeps running. The device in use follows the
 * OKEY_DEVICE environment variable, which some tests switch to a spare file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using securKEY;
using Xunit;
using Messages = securKEY.Classes.Messages;

namespace Tests
{
    /// <summary>
    /// Answers the modal windows as a user would, in the order they come up: a message box is
    /// recorded (OnMessage runs while it is still open) and confirmed; any other window gets the
    /// next answer typed into its boxes (lines in tab order; a file dialog's name box) and its OK
    /// button pressed, and a null answer cancels it.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// Message box texts, in the order they appeared.
        /// </summary>
        public readonly List<string> Texts = new List<string>();
        /// <summary>
        /// Type names of the other modal windows, including those cancelled with a null answer.
        /// </summary>
        public readonly List<string> Windows = new List<string>();
        /// <summary>
        /// The copy test uses it to switch devices while a box is up.
        /// </summary>
        public Action<string> OnMessage = text => { };
        /// <summary>
        /// One answer per non-message window. Dequeue throws InvalidOperationException if more such
        /// windows appear than answers were given.
        /// </summary>
        private readonly Queue<string> answers;
        /// <summary>
        /// Forms already handled while shown, so a window is answered once even though the timer
        /// ticks many times while it is open.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>
        /// A WinForms timer ticks through the message loop, which a modal window or message box
        /// keeps running, so it fires while the test is blocked inside a click.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs(params string[] answers)
        {
            // Dialogs((string)null) gives a queue holding one null, which cancels the first
            // window; Dialogs() gives an empty queue.
            this.answers = new Queue<string>(answers);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Depth first: each child comes before its own children, and those come before the
            // next child.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        private void Answer()
        {
            // A dialog component shows the same window again next time.
            answered.RemoveWhere(f => !f.Visible);
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                // answered.Add returns false for a form already in the set, so skipping and
                // recording happen in one step. Forms owned by another thread are left alone.
                if (f.InvokeRequired || !f.Visible || !f.Modal || !answered.Add(f)) continue;
                if (f.GetType().Name == "MessageBoxForm")
                {
                    // Reads the box text from the form's private field msgbox_text.
                    string text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    Texts.Add(text);
                    OnMessage(text);
                    // Set to OK before closing, so the code that showed the box gets OK back.
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                    continue;
                }
                Windows.Add(f.GetType().Name);
                string answer = answers.Dequeue();
                // A null answer closes the window without pressing OK, which a modal form reports
                // as Cancel.
                if (answer == null)
                {
                    f.Close();
                    continue;
                }
                // Text boxes and editable combo boxes (DropDown, not DropDownList), ordered by
                // TabIndex. OrderBy is stable, so controls with equal TabIndex keep the
                // depth-first order. For example, "First pet?\nPamuk" puts the question in the
                // first box and the answer in the second.
                var boxes = All(f).Where(c => c is TextBox || c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).OrderBy(c => c.TabIndex).ToList();
                // "" would split into one empty line and clear the first box, so an empty answer
                // types nothing and only presses OK.
                string[] lines = answer.Length == 0 ? new string[0] : answer.Split('\n');
                // More lines than boxes throws ArgumentOutOfRangeException.
                for (int i = 0; i < lines.Length; i++) boxes[i].Text = lines[i];
                // Uses the form's AcceptButton, or else the first button labelled OK or Open;
                // First throws if there is neither.
                IButtonControl ok = f.AcceptButton ?? All(f).OfType<Button>().First(b => b.Text == "OK" || b.Text == "Open");
                // Clicked after this tick, so that what the click opens is answered too.
                f.BeginInvoke(new Action(ok.PerformClick));
            }
        }

        public void Dispose()
        {
            // Stops answering; windows opened after this stay open.
            timer.Dispose();
        }
    }

    /// <summary>
    /// Puts a script named xdg-open first on PATH that writes what it was asked to open to Seen.
    /// </summary>
    public sealed class Opener : IDisposable
    {
        /// <summary>
        /// The file the script writes its argument to.
        /// </summary>
        public readonly string Seen;
        /// <summary>
        /// Captured when the Opener is made and put back on Dispose.
        /// </summary>
        private readonly string oldPath = Environment.GetEnvironmentVariable("PATH");

        public Opener(string folder)
        {
            Seen = Path.Combine(folder, "seen");
            string bin = Path.Combine(folder, "bin");
            Directory.CreateDirectory(bin);
            // The script writes its first argument and a newline to Seen; the path is quoted so
            // any spaces in it survive.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + Seen + "\"\n");
            // The script must be executable to be run from PATH, and the wait makes sure it is
            // before anything calls xdg-open.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            // Prepended, so this script is found before any other xdg-open on PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);
        }

        public string Opened()
        {
            // Waits up to 10 seconds for Seen; if it never appears, ReadAllText throws
            // FileNotFoundException. Trim drops the newline that echo added.
            Stopwatch w = Stopwatch.StartNew();
            while (!File.Exists(Seen) && w.ElapsedMilliseconds < 10000)
                System.Threading.Thread.Sleep(50);
            return File.ReadAllText(Seen).Trim();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", oldPath);
        }
    }

    /// <summary>
    /// The settings screen's jobs, run through its own controls on a fresh device file.
    /// </summary>
    public class SettingsTests
    {
        private static T Field<T>(FormSettings form, string name)
        {
            // A missing field makes GetField return null, and the call then throws a
            // NullReferenceException.
            return (T)typeof(FormSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        // Brings the button's tab (and the tab holding that tab) to the front, then clicks it.
        private static void Click(FormSettings form, string button)
        {
            Button b = Field<Button>(form, button);
            // PerformClick does nothing unless the button can be selected, and a control on a tab
            // page that is not in front is not visible, so each enclosing tab is selected first.
            for (Control c = b; c != null; c = c.Parent)
                if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            b.PerformClick();
        }

        // Application.Exit first asks the open windows in turn whether they may close; the first
        // one here says no, so the request is seen and the test process keeps its windows.
        private sealed class ExitRequests : IDisposable
        {
            public int Count;
            /// <summary>
            /// Only windows already open when the ExitRequests is made are hooked.
            /// </summary>
            private readonly List<Form> forms = Application.OpenForms.Cast<Form>().ToList();

            public ExitRequests()
            {
                forms.ForEach(f => f.FormClosing += Refuse);
            }

            private void Refuse(object sender, FormClosingEventArgs e)
            {
                // Closings for any other reason go ahead.
                if (e.CloseReason != CloseReason.ApplicationExitCall) return;
                Count++;
                e.Cancel = true;
            }

            public void Dispose()
            {
                // Unhooked, so later closings of these forms, including at the end of the test, go
                // ahead normally.
                forms.ForEach(f => f.FormClosing -= Refuse);
            }
        }

        /// <summary>
        /// button1 writes the name typed into tbDeviceName to slot 22 and shows one confirmation
        /// box.
        /// </summary>
        [Fact]
        public void DeviceNameIsSavedToSlot22()
        {
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs())
            using (var form = new FormSettings())
            {
                form.Show();
                Field<TextBox>(form, "tbDeviceName").Text = "Office key";
                Click(form, "button1");
                Assert.Equal("Office key", d.Read("22"));
                Assert.Equal(new[] { Messages.DeviceNameChanged() }, boxes.Texts);
            }
        }

        /// <summary>
        /// The device starts in en-US, so the change to tr-TR in slot 21 is visible. button2 saves
        /// it, shows the restart message and calls Application.Exit exactly once, which
        /// ExitRequests refuses.
        /// </summary>
        [Fact]
        public void LanguageIsSavedToSlot21ThenTheRestartMessageAndExit()
        {
            using (var d = new Device().WithKeys().Write("21", "en-US"))
            using (var boxes = new Dialogs())
            using (var form = new FormSettings())
            {
                form.Show();
                Field<ComboBox>(form, "cbLang").SelectedItem = "Türkçe";
                using (var exit = new ExitRequests())
                {
                    Click(form, "button2");
                    Assert.Equal(1, exit.Count);
                }
                Assert.Equal("tr-TR", d.Read("21"));
                Assert.Equal(new[] { Messages.RestartApp() }, boxes.Texts);
            }
        }

        /// <summary>
        /// Runs the settings screen as a separate program on a device set to tr-TR and expects both
        /// window titles to be found. The program is killed in finally so it never outlives the
        /// test.
        /// </summary>
        [Fact]
        public void SettingsScreenIsTurkishOnATurkishDevice()
        {
            using (var d = new Device().WithKeys().Write("21", "tr-TR"))
            {
                Process program = MediaTests.StartScreen(d.Folder, "settings");
                try
                {
                    Assert.NotEqual("", MediaTests.Window("Ayarlar"));
                    Assert.NotEqual("", MediaTests.Window("Genel"));
                }
                finally
                {
                    program.Kill();
                }
            }
        }

        /// <summary>
        /// Each try shows one box, in order. Only the third try changes slot 20, and it also closes
        /// the form, hence IsDisposed.
        /// </summary>
        [Fact]
        public void PasswordChangesOnlyWithTheOldPasswordAndTwoEqualNewOnes()
        {
            using (var d = new Device().WithKeys().Write("20", "old pass"))
            using (var boxes = new Dialogs())
            using (var form = new FormSettings())
            {
                form.Show();
                // A wrong old password or two different new ones change nothing, so the later tries
                // still find "old pass".
                foreach (var typed in new[] { new[] { "wrong", "new1", "new1" }, new[] { "old pass", "new1", "new2" }, new[] { "old pass", "new1", "new1" } })
                {
                    Field<TextBox>(form, "tbEskiSifre").Text = typed[0];
                    Field<TextBox>(form, "tbYeniSifre1").Text = typed[1];
                    Field<TextBox>(form, "tbYeniSifre2").Text = typed[2];
                    Click(form, "btnSifreDegistir");
                }
                Assert.Equal("new1", d.Read("20"));
                Assert.Equal(new[] { Messages.WrongPassword(), Messages.PasswordsDontMatch(), Messages.PasswordChanged() }, boxes.Texts);
                Assert.True(form.IsDisposed);
            }
        }

        /// <summary>
        /// While slot 33 holds a start date, the licence button opens nothing. Once it is set to
        /// "?", the button opens FormEPostaHizmetiBaslat, which the single null answer cancels.
        /// </summary>
        [Fact]
        public void MailDetailsAreShownAndTheLicenceButtonOpensTheMailServiceOnlyBeforeItStarted()
        {
            using (var d = new Device().WithKeys().Write("30", "someone.with.a.l").Write("31", "ong@example.com").Write("33", "01.01.2024").Write("34", "01.01.2025"))
            using (var boxes = new Dialogs((string)null))
            using (var form = new FormSettings())
            {
                form.Show();
                // The address label is slot 30 followed directly by slot 31, with no separator.
                Assert.Equal("someone.with.a.long@example.com", Field<Label>(form, "lblMailAdress").Text);
                Assert.Equal("01.01.2024", Field<Label>(form, "lblMailStartDate").Text);
                Assert.Equal("01.01.2025", Field<Label>(form, "lblMailEndDate").Text);
                Click(form, "btnLisans");
                Assert.Empty(boxes.Windows);
                d.Write("33", "?");
                Click(form, "btnLisans");
                Assert.Equal(new[] { "FormEPostaHizmetiBaslat" }, boxes.Windows);
            }
        }

        /// <summary>
        /// Shows the form once with AppType 0 and once with 1. The mail details, licence button and
        /// share folder controls must all be visible for 0 and all hidden for 1.
        /// </summary>
        [Fact]
        public void AppType1HidesTheMailAndShareFolderControls()
        {
            using (new Device().WithKeys())
            {
                try
                {
                    foreach (int appType in new[] { 0, 1 })
                    {
                        Program.AppType = appType;
                        using (var form = new FormSettings())
                        {
                            form.Show();
                            var shown = new List<bool>();
                            // A control on a tab page that is not in front reports Visible as
                            // false, so each tab is selected before its controls are read.
                            Field<TabControl>(form, "tabControl1").SelectedTab = Field<TabPage>(form, "tabPage3");
                            shown.Add(Field<GroupBox>(form, "grbEPostaBilgileri").Visible);
                            shown.Add(Field<Button>(form, "btnLisans").Visible);
                            Field<TabControl>(form, "tabControl1").SelectedTab = Field<TabPage>(form, "tabPage8");
                            shown.Add(Field<TextBox>(form, "tbPaylasimKlasoru").Visible);
                            shown.Add(Field<Button>(form, "btnPaylasimKlasorSec").Visible);
                            shown.Add(Field<Button>(form, "btnPaylasimKlasoruKaydet").Visible);
                            Assert.Equal(Enumerable.Repeat(appType == 0, 5), shown);
                        }
                    }
                }
                finally
                {
                    // AppType is static, so it is put back for later tests.
                    Program.AppType = 0;
                }
            }
        }

        /// <summary>
        /// The setting is read first and saved back in finally, because Save persists the chosen
        /// folder beyond this test.
        /// </summary>
        [Fact]
        public void ShareFolderChosenIsSavedAndShownAgainOnEnteringItsTab()
        {
            string saved = securKEY.Properties.Settings.Default.PaylasimKlasoru;
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs(""))
            {
                try
                {
                    using (var form = new FormSettings())
                    {
                        form.Show();
                        // The single "" answer presses OK in the folder dialog without typing, so
                        // this preset path is what it returns.
                        Field<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = d.Folder;
                        Click(form, "btnPaylasimKlasorSec");
                        // As a click on Save does, the focus moves to it first.
                        Field<Button>(form, "btnPaylasimKlasoruKaydet").Focus();
                        Click(form, "btnPaylasimKlasoruKaydet");
                        Assert.Equal(new[] { Messages.ChangesSaved() }, boxes.Texts);
                    }
                    using (var form = new FormSettings())
                    {
                        form.Show();
                        Field<TabControl>(form, "tabControl1").SelectedTab = Field<TabPage>(form, "tabPage8");
                        // Read from a new form after its tab is entered, so the value must come
                        // back from the saved setting.
                        Assert.Equal(d.Folder, Field<TextBox>(form, "tbPaylasimKlasoru").Text);
                    }
                }
                finally
                {
                    securKEY.Properties.Settings.Default.PaylasimKlasoru = saved;
                    securKEY.Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// The link handler is invoked with null arguments, and the fake xdg-open records what it
        /// was asked to open.
        /// </summary>
        [Fact]
        public void VendorLinkOpensTheBrowser()
        {
            using (var d = new Device().WithKeys())
            using (var opener = new Opener(d.Folder))
            using (var form = new FormSettings())
            {
                form.Show();
                typeof(FormSettings).GetMethod("linkLabel1_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
                Assert.Equal("http://www.vendor-site.example", opener.Opened());
            }
        }

        /// <summary>
        /// The first copy goes to a swapped-in copy of the current device and is refused as not a
        /// backup device. The second goes to an empty file and succeeds, leaving all 38 slots equal
        /// to the source and the form closed.
        /// </summary>
        [Fact]
        public void CopyGoesOnlyOntoABlankDeviceSwappedInWhileAsked()
        {
            using (var d = new Device().WithKeys().Write("5", "REQ").Write("6", "0").Write("20", "pass").Write("21", "tr-TR").Write("22", "Office")
                .Write("23", "Q1Q1Q1Q1Q1Q1Q1Q1").Write("24", "Q2Q2Q2Q2Q2Q2Q2Q2").Write("27", "H1H1H1H1H1H1H1H1").Write("28", "H2H2H2H2H2H2H2H2")
                .Write("30", "someone.with.a.l").Write("31", "ong@example.com").Write("33", "01.01.2024").Write("34", "01.01.2025"))
            using (var boxes = new Dialogs())
            using (var form = new FormSettings())
            {
                // Slots 1 to 38, read and trimmed before any copy.
                string[] slots = Enumerable.Range(1, 38).Select(i => i.ToString()).ToArray();
                var expected = slots.Select(slot => d.Read(slot).Trim()).ToList();
                // OKEY_DEVICE holds the device file's path. Copying it makes used a full device,
                // while spare starts empty.
                string source = Environment.GetEnvironmentVariable("OKEY_DEVICE");
                string used = Path.Combine(d.Folder, "used"), spare = Path.Combine(d.Folder, "spare");
                File.Copy(source, used);
                File.WriteAllText(spare, "");
                string target = used;
                // The swap happens when the CopyOk box appears, while it is still open, so the
                // form carries on with the target device once the box is confirmed.
                boxes.OnMessage = text => { if (text == Messages.CopyOk()) Environment.SetEnvironmentVariable("OKEY_DEVICE", target); };
                form.Show();
                Click(form, "btnKopyala");

                // The first try left OKEY_DEVICE at used; it goes back to the source so the second
                // try starts from the full device.
                Environment.SetEnvironmentVariable("OKEY_DEVICE", source);
                target = spare;
                Click(form, "btnKopyala");
                // Order: CopyOk, then the refusal for the non-blank target; CopyOk again, then the
                // new device is ready.
                Assert.Equal(new[] { Messages.CopyOk(), Messages.NotBackupDevice(), Messages.CopyOk(), Messages.NewDeviceReady() }, boxes.Texts);
                // Read while OKEY_DEVICE points at spare, so these are the copied values.
                Assert.Equal(expected, slots.Select(slot => d.Read(slot).Trim()));
                Assert.True(form.IsDisposed);
            }
        }

        // The device in use sets its secret question through the button, protects a file and
        // backs its algorithm up with the password "sifre123"; then a spare holding only the same
        // MKA (slots 3 and 4) is plugged in. Answers the dialogs take: "First pet?\nPamuk", "",
        // "sifre123". Returns the device file in use.
        private static string BackUpThenPlugInASpare(Device d, FormSettings form, string backupFolder)
        {
            form.Show();
            // Where the file dialog opens, instead of the folder it last used on this machine.
            Field<OpenFileDialog>(form, "openFileDialog").InitialDirectory = d.Folder;
            // Answered with "First pet?\nPamuk": the question in the first box, the answer in the
            // second.
            Click(form, "btnGizliSoruCevap");
            File.WriteAllText(Path.Combine(d.Folder, "report.txt"), "quarterly numbers");
            // Produces report.txtkey, which the restore tests later pick in the file dialog.
            using (Worker w = new Worker { File = new FileInfo(Path.Combine(d.Folder, "report.txt")) })
                w.DoAction();
            Directory.CreateDirectory(backupFolder);
            Field<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = backupFolder;
            // Answered with "", so the folder dialog keeps backupFolder, then "sifre123" as the
            // backup password.
            Click(form, "btnBackupAlgorithm");
            Assert.True(File.Exists(Path.Combine(backupFolder, "securKEY.jpg")));

            // The device in use is captured before OKEY_DEVICE is switched, so callers can switch
            // back to compare.
            string source = Environment.GetEnvironmentVariable("OKEY_DEVICE");
            string mka3 = d.Read("3"), mka4 = d.Read("4");
            // Switched before the writes below, so slots 3 and 4 go to the spare.
            Environment.SetEnvironmentVariable("OKEY_DEVICE", Path.Combine(d.Folder, "spare"));
            File.WriteAllText(Path.Combine(d.Folder, "spare"), "");
            d.Write("3", mka3).Write("4", mka4);
            return source;
        }

        /// <summary>
        /// After the helper's three answers, the restore takes "" for the folder dialog,
        /// report.txtkey for the file, "Pamuk" as the secret answer and "sifre123" as the password.
        /// It ends with one refused exit request.
        /// </summary>
        [Fact]
        public void AlgorithmBackupRestoresOntoASpareDeviceAfterTheSecretQuestion()
        {
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs("First pet?\nPamuk", "", "sifre123", "", d.Folder + "/report.txtkey", "Pamuk", "sifre123"))
            using (var form = new FormSettings())
            {
                string source = BackUpThenPlugInASpare(d, form, Path.Combine(d.Folder, "backup"));
                using (var exit = new ExitRequests())
                {
                    Click(form, "btnFromAlgorithm");
                    Assert.Equal(1, exit.Count);
                }
                Assert.Equal(new[] { Messages.SecretSetupSuccess(), Messages.AlgorithmReady(), Messages.NeedValidateSecrets(), Messages.SecurKeyReadyRestartApp() }, boxes.Texts);
                // Read from the spare now, then compared with the device in use after switching
                // back.
                string[] slots = { "1", "2", "10", "23", "24", "25", "26", "27", "28" };
                var restored = slots.Select(d.Read).ToList();
                Environment.SetEnvironmentVariable("OKEY_DEVICE", source);
                Assert.Equal(slots.Select(d.Read), restored);
            }
        }

        /// <summary>
        /// Four restore tries on the spare: a folder with no backup file, the wrong answer Cat, the
        /// wrong password nope, then the right answers. The 15 answers are the helper's 3, then 1,
        /// 3, 4 and 4 for the tries, since the second try stops after the secret answer.
        /// </summary>
        [Fact]
        public void RestoreRefusesAMissingBackupAWrongAnswerAndAWrongPasswordThenRestoresOnTheNextTry()
        {
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs("First pet?\nPamuk", "", "sifre123", "", "", d.Folder + "/report.txtkey", "Cat", "", d.Folder + "/report.txtkey", "Pamuk", "nope", "", d.Folder + "/report.txtkey", "Pamuk", "sifre123"))
            using (var form = new FormSettings())
            {
                BackUpThenPlugInASpare(d, form, Path.Combine(d.Folder, "backup"));
                Field<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = d.Folder;
                Click(form, "btnFromAlgorithm");
                Field<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = Path.Combine(d.Folder, "backup");
                Click(form, "btnFromAlgorithm");
                Click(form, "btnFromAlgorithm");
                // Skip(2) drops the helper's two boxes.
                Assert.Equal(new[] { Messages.CouldntFindAlgorithmBackupFile(), Messages.NeedValidateSecrets(), Messages.NotAuthorized3(), Messages.NeedValidateSecrets(), Messages.PasswordsDontMatch() }, boxes.Texts.Skip(2));
                // After the refusals, slot 1 is still sixteen spaces.
                Assert.Equal("                ", d.Read("1"));

                // The refused try has let the backup file go, so the next one in this screen restores.
                using (var exit = new ExitRequests())
                {
                    Click(form, "btnFromAlgorithm");
                    Assert.Equal(1, exit.Count);
                }
                // Skip(7) drops the helper's two boxes and the five above.
                Assert.Equal(new[] { Messages.NeedValidateSecrets(), Messages.SecurKeyReadyRestartApp() }, boxes.Texts.Skip(7));
                Assert.Equal("0123456789ABCDEF", d.Read("1"));
            }
        }

        /// <summary>
        /// Each click takes two answers: "" for the folder dialog, then a password. "seventeen
        /// chars!!" is 17 characters and also contains a space, yet the size message comes, so
        /// length is checked before blanks. "two words" gives the blanks message, and "" the empty
        /// one.
        /// </summary>
        [Fact]
        public void BackupPasswordMustBeOneToSixteenCharactersWithoutSpaces()
        {
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs("", "seventeen chars!!", "", "two words", "", ""))
            using (var form = new FormSettings())
            {
                form.Show();
                Field<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = d.Folder;
                for (int i = 0; i < 3; i++)
                    Click(form, "btnBackupAlgorithm");
                Assert.Equal(new[] { Messages.ChipperSizeLessThen(), Messages.ChipperContainBlanks(), Messages.BlankPassword() }, boxes.Texts);
                // None of the refused passwords wrote the backup file.
                Assert.False(File.Exists(Path.Combine(d.Folder, "securKEY.jpg")));
                // Reset here for the tests that follow.
                Program.busy = false;
            }
        }
    }
}
