using System;
using System.Collections.Generic;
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
        public readonly List<string> Texts = new List<string>();
        public readonly List<string> Windows = new List<string>();
        public Action<string> OnMessage = text => { };
        private readonly Queue<string> answers;
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs(params string[] answers)
        {
            this.answers = new Queue<string>(answers);
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        private static IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        private void Answer()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f.InvokeRequired || !f.Visible || !f.Modal || !answered.Add(f)) continue;
                if (f.GetType().Name == "MessageBoxForm")
                {
                    string text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                    Texts.Add(text);
                    OnMessage(text);
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                    continue;
                }
                Windows.Add(f.GetType().Name);
                string answer = answers.Dequeue();
                if (answer == null)
                {
                    f.Close();
                    continue;
                }
                var boxes = All(f).Where(c => c is TextBox || c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).OrderBy(c => c.TabIndex).ToList();
                string[] lines = answer.Length == 0 ? new string[0] : answer.Split('\n');
                for (int i = 0; i < lines.Length; i++) boxes[i].Text = lines[i];
                ((IButtonControl)f.AcceptButton ?? All(f).OfType<Button>().First(b => b.Text == "OK" || b.Text == "Open")).PerformClick();
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// The settings screen's jobs, run through its own controls on a fresh device file.
    /// </summary>
    public class SettingsTests
    {
        private static T Field<T>(FormSettings form, string name)
        {
            return (T)typeof(FormSettings).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        // Brings the button's tab (and the tab holding that tab) to the front, then clicks it.
        private static void Click(FormSettings form, string button)
        {
            Button b = Field<Button>(form, button);
            for (Control c = b; c != null; c = c.Parent)
                if (c is TabPage) ((TabControl)c.Parent).SelectedTab = (TabPage)c;
            b.PerformClick();
        }

        // Application.Exit asks every open form first; the answer keeps the test process running.
        private static List<CloseReason> Closings(Form form)
        {
            var reasons = new List<CloseReason>();
            form.FormClosing += (s, e) => { reasons.Add(e.CloseReason); e.Cancel = e.CloseReason == CloseReason.ApplicationExitCall; };
            return reasons;
        }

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

        [Fact]
        public void LanguageIsSavedToSlot21ThenTheRestartMessageAndExit()
        {
            using (var d = new Device().WithKeys().Write("21", "en-US"))
            using (var boxes = new Dialogs())
            using (var form = new FormSettings())
            {
                var closings = Closings(form);
                form.Show();
                Field<ComboBox>(form, "cbLang").SelectedItem = "Türkçe";
                Click(form, "button2");
                Assert.Equal("tr-TR", d.Read("21"));
                Assert.Equal(new[] { Messages.RestartApp() }, boxes.Texts);
                Assert.Equal(CloseReason.ApplicationExitCall, Assert.Single(closings));
            }
        }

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

        [Fact]
        public void MailDetailsAreShownAndTheLicenceButtonOpensTheMailServiceOnlyBeforeItStarted()
        {
            using (var d = new Device().WithKeys().Write("30", "someone.with.a.l").Write("31", "ong@example.com").Write("33", "01.01.2024").Write("34", "01.01.2025"))
            using (var boxes = new Dialogs((string)null))
            using (var form = new FormSettings())
            {
                form.Show();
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
                    Program.AppType = 0;
                }
            }
        }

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
    }
}
