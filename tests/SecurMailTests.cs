/*
 * Drives the Outlook add-in's mail ribbon against the securKEY pipe server held in
 * PipeTests.server. Open builds a displayed mail, sets the add-in globals and loads the ribbon.
 * Connected waits until exactly one pipe client has joined, and Close stops that client and waits
 * until the server has none, so each test starts from zero clients. SecurKeyProcess keeps a
 * process listed as securKEY alive while a test needs the ribbon to find one. Requests travel as
 * JSON PipeMessage objects: tests read them off the server pipe's ClientMessage event or count
 * them with PipeTests.Rejected, and push replies with PushMessage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using NamedPipeWrapper;
using Newtonsoft.Json;
using securKEY;
using securMail;
using SYRIVO.securKEY.Classes;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Tests
{
    /// <summary>
    /// The Outlook add-in's mail ribbon, driven as the example host drives it, against securKEY's
    /// pipe server from PipeTests.
    /// </summary>
    public class SecurMailTests
    {
        /// <summary>
        /// The Base64 form of the ASCII text cipherKEY. The first test shows a body containing it
        /// is refused as already protected, and the reply test expects the cipherKEY bytes sent
        /// back by securKEY to appear in the mail as exactly this string.
        /// </summary>
        private static readonly string Marked = Convert.ToBase64String(Encoding.ASCII.GetBytes("cipherKEY"));

        /// <summary>
        /// Invokes the non-public instance method called name with args. When no method has that
        /// name, it returns the value of the field of that name instead; with neither, GetField
        /// yields null and the call fails with a NullReferenceException.
        /// </summary>
        private static object Private(object target, string name, params object[] args)
        {
            // Instance only, so static members are never found.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            MethodInfo method = target.GetType().GetMethod(name, flags);
            // If the method name is overloaded, GetMethod throws AmbiguousMatchException rather
            // than choosing one.
            return method != null ? method.Invoke(target, args) : target.GetType().GetField(name, flags).GetValue(target);
        }

        /// <summary>
        /// A process Mono lists as "securKEY": Mono names a process after its executable file.
        /// </summary>
        private sealed class SecurKeyProcess : IDisposable
        {
            /// <summary>
            /// A fresh folder per instance, named with a GUID in "N" format (32 hex digits, no
            /// hyphens), so two instances never share the copied executable.
            /// </summary>
            private readonly string folder = Path.Combine(Path.GetTempPath(), "sm" + Guid.NewGuid().ToString("N"));
            private readonly Process process;

            /// <summary>
            /// Copies sleep under the name securKEY and runs it, so the process list shows securKEY
            /// without the real program running.
            /// </summary>
            public SecurKeyProcess()
            {
                Directory.CreateDirectory(folder);
                File.Copy("/bin/sleep", Path.Combine(folder, "securKEY"));
                // The argument makes sleep exit on its own after 60 seconds, so the process ends
                // even if Dispose is never reached.
                process = Process.Start(Path.Combine(folder, "securKEY"), "60");
                // Start may return before the new program replaces the forked test host's image.
                Assert.True(PipeTests.Pump(() => Process.GetProcessesByName("securKEY").Any()), "listed");
            }

            /// <summary>
            /// Kills the process and waits for it to exit before deleting its folder. A later test
            /// that checks for securKEY, like the last one here, which expects it not to be running
            /// at first, then does not still see this one.
            /// </summary>
            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Outlook with one open mail to two recipients, and the mail ribbon loaded for it.
        /// </summary>
        private static RibbonMail Open(string htmlBody, out Outlook.MailItem mail, params string[] attachments)
        {
            // A new Application per call. The mail gets two recipients, a fixed subject, the given
            // HTML body and each file attached by value under its own file name.
            Outlook.Application application = new Outlook.Application();
            mail = (Outlook.MailItem)application.CreateItem(Outlook.OlItemType.olMailItem);
            mail.Recipients.Add("ali@example.com");
            mail.Recipients.Add("ayse@example.com");
            mail.Subject = "Report";
            mail.HTMLBody = htmlBody;
            foreach (string file in attachments)
                mail.Attachments.Add(file, Outlook.OlAttachmentType.olByValue, 1, Path.GetFileName(file));
            // Shown without blocking the test; false means not modal.
            mail.Display(false);
            // The globals are set before the ribbon is created and loaded. The reply test later
            // reaches the same Application through Globals.ThisAddIn to open a second mail.
            Globals.ThisAddIn = new ThisAddIn { Application = application };
            Globals.Factory = new Microsoft.Office.Tools.Outlook.Factory();
            RibbonMail ribbon = new RibbonMail();
            // Tests that talk to securKEY call Connected after this, to wait until the ribbon's
            // pipe client has joined the server.
            ribbon.PerformLoad();
            return ribbon;
        }

        /// <summary>Waits until the ribbon's pipe client is connected to securKEY's server.</summary>
        private static void Connected()
        {
            // clients is the server's private set. Exactly one member is expected because every
            // test ends with Close, which waits for the set to be empty again.
            var clients = (ISet<string>)Private(PipeTests.server, "clients");
            Assert.True(PipeTests.Pump(() => clients.Count == 1), "connected");
        }

        /// <summary>Stops the ribbon's pipe client, so the server's client list is empty again.</summary>
        private static void Close(RibbonMail ribbon)
        {
            ((NamedPipeClient<string>)Private(ribbon, "_client")).Stop();
            // The client is stopped before the ribbon is disposed. The wait below then holds the
            // test until the server has dropped it, so the next test's count of one is its own
            // ribbon's client alone.
            ribbon.Dispose();
            var clients = (ISet<string>)Private(PipeTests.server, "clients");
            Assert.True(PipeTests.Pump(() => clients.Count == 0), "disconnected");
        }

        /// <summary>
        /// Two clicks. The first, on a body holding Marked, only shows one message box and keeps
        /// the button enabled. The second, on a plain body, disables the button and sends one
        /// ProtectMail request, whose fields are checked from every client message the server pipe
        /// records.
        /// </summary>
        [Fact]
        public void ProtectSendsOnlyAPlainMailWithItsRecipientsBodyAndAttachments()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sm" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string notes = Path.Combine(folder, "notes.txt");
            File.WriteAllText(notes, "attached text");
            // Locked on every access, since the handler adds entries from the pipe's side while
            // the test reads them.
            var received = new List<PipeMessage>();
            var pipe = (NamedPipeServer<string>)Private(PipeTests.server, "server");
            // Kept in a variable so the finally block can remove it; left attached, it would keep
            // recording on the shared server in later tests.
            ConnectionMessageEventHandler<string, string> record = (c, m) => { lock (received) received.Add(JsonConvert.DeserializeObject<PipeMessage>(m)); };
            pipe.ClientMessage += record;
            // securKEY turns requests away while busy, so it opens no activation screen here.
            securKEY.Program.busy = true;
            using (new SecurKeyProcess())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Outlook.MailItem mail;
                RibbonMail ribbon = Open("<p>" + Marked + "</p>", out mail, notes);
                try
                {
                    Connected();
                    ribbon.btnProtect.PerformClick();
                    // Nothing is sent for this click: the request read below as received[0] is the
                    // one from the second click.
                    Assert.Equal(new[] { "Zaten Şifrelenmiş..." }, boxes.Texts);
                    Assert.True(ribbon.btnProtect.Enabled);

                    string html = "<html><body><p>Merhaba Ali</p></body></html>";
                    mail.HTMLBody = html;
                    ribbon.btnProtect.PerformClick();
                    // The button goes disabled as soon as the request is sent.
                    Assert.False(ribbon.btnProtect.Enabled);
                    Assert.True(PipeTests.Pump(() => { lock (received) return received.Count > 0; }), "sent");
                    PipeMessage sent = received[0];
                    Assert.Equal("ProtectMail", sent.Type);
                    // Recipients are joined with ';' in the order they were added, with no
                    // separator at the end.
                    Assert.Equal("ali@example.com;ayse@example.com", sent.Mail.To);
                    Assert.Equal("Report", sent.Mail.Subject);
                    // The body travels as bytes in Encoding.Default. The HTML here is plain ASCII,
                    // so any ASCII-compatible default encoding gives the same bytes.
                    Assert.Equal(Encoding.Default.GetBytes(html), sent.Mail.HTMLBody);
                    Assert.Equal(new[] { "notes.txt" }, sent.Mail.AttachmentName);
                    // File.WriteAllText writes UTF-8 without a byte order mark, so the attachment
                    // data sent must be the UTF-8 bytes of the text.
                    Assert.Equal(Encoding.UTF8.GetBytes("attached text"), sent.Mail.AttachmentData.Single());
                }
                finally
                {
                    // Runs even when an assertion fails, so the shared server, the static busy
                    // flag and the temp folder are back as they were.
                    securKEY.Program.busy = false;
                    pipe.ClientMessage -= record;
                    Close(ribbon);
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Needs no securKEY process and never waits on Connected. Each handler adds exactly one
        /// message box, with the same text for Unprotect and View.
        /// </summary>
        [Fact]
        public void UnprotectAndViewRefuseAPlainBody()
        {
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Outlook.MailItem mail;
                RibbonMail ribbon = Open("<p>Merhaba</p>", out mail);
                // The handlers are called directly with a null sender and null arguments, so the
                // buttons' Enabled state, which the securKEY check sets, does not matter here.
                Private(ribbon, "btnUnprotect_Click", null, null);
                Private(ribbon, "btnView_Click", null, null);
                Assert.Equal(new[] { "Şifrelenmemiş...", "Şifrelenmemiş..." }, boxes.Texts);
                Close(ribbon);
            }
        }

        /// <summary>
        /// A busy securKEY turns away two ProtectMail requests, and the test pushes a reply to each
        /// from the server side. A reply carrying only a Data text shows that text in a box and
        /// re-enables the buttons. A reply carrying a Mail goes into the mail that asked for it:
        /// its body becomes the Base64 of the returned bytes, and its two attachments are replaced
        /// by the returned one.
        /// </summary>
        [Fact]
        public void ProtectReplyPutsTheProtectedBodyAndAttachmentsIntoTheMail()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sm" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b");
            using (new SecurKeyProcess())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Outlook.MailItem mail;
                RibbonMail ribbon = Open("<p>Merhaba</p>", out mail, Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.txt"));
                // The server's underlying pipe, used to push replies as if securKEY had answered.
                var server = (NamedPipeServer<string>)Private(PipeTests.server, "server");
                securKEY.Program.busy = true;
                try
                {
                    Connected();
                    // The requests are turned away (securKEY is busy); the replies below answer them.
                    int rejected = PipeTests.Rejected("ProtectMail");
                    ribbon.btnProtect.PerformClick();
                    Assert.True(PipeTests.Pump(() => PipeTests.Rejected("ProtectMail") > rejected), "request");
                    // A refusal is shown, and the buttons can be pressed again.
                    server.PushMessage(JsonConvert.SerializeObject(new PipeMessage { Type = "ProtectMail", Data = "Not activated" }));
                    Assert.True(PipeTests.Pump(() => ribbon.btnProtect.Enabled), "refusal");
                    // The box shows the reply's Data text.
                    Assert.Equal(new[] { "Not activated" }, boxes.Texts);

                    ribbon.btnProtect.PerformClick();
                    // The first request already raised the count by one, so this waits for one
                    // more than that.
                    Assert.True(PipeTests.Pump(() => PipeTests.Rejected("ProtectMail") > rejected + 1), "second request");
                    // Another mail's window is active when the reply comes; the reply still goes
                    // into the mail it was asked for.
                    var other = (Outlook.MailItem)Globals.ThisAddIn.Application.CreateItem(Outlook.OlItemType.olMailItem);
                    other.HTMLBody = "<p>Other</p>";
                    other.Display(false);
                    // The reply body as bytes; in the assertion below it must appear in the mail
                    // as their Base64, which is Marked.
                    byte[] body = Encoding.ASCII.GetBytes("cipherKEY");
                    var reply = new PipeMessage { Type = "ProtectMail", Data = "ok", Mail = new PipeMail { HTMLBody = body } };
                    reply.Mail.AttachmentName.Add("a.txt.key");
                    reply.Mail.AttachmentData.Add(new byte[] { 1, 2, 3 });
                    server.PushMessage(JsonConvert.SerializeObject(reply));

                    Assert.True(PipeTests.Pump(() => ribbon.btnProtect.Enabled), "reply");
                    Assert.Equal("<p>Other</p>", other.HTMLBody);
                    Assert.Equal(Marked, mail.HTMLBody);
                    // One attachment: a.txt and b.txt are gone and only the returned a.txt.key is
                    // left.
                    Assert.Equal(1, mail.Attachments.Count);
                    Assert.Equal("a.txt.key", mail.Attachments[1].FileName);
                    // The attachment property read through this tag must hold the reply's three
                    // bytes.
                    Assert.Equal(new byte[] { 1, 2, 3 }, mail.Attachments[1].PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x37010102"));
                    // No file named after the returned attachment is left in the temp folder.
                    Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "a.txt.key")));
                }
                finally
                {
                    securKEY.Program.busy = false;
                    Close(ribbon);
                    Directory.Delete(folder, true);
                }
            }
        }

        /// <summary>
        /// Text typed into the securKEY form's message box and sent through its send handler must
        /// show up as a message box from the ribbon.
        /// </summary>
        [Fact]
        public void ServerMessageIsShown()
        {
            using (new SecurKeyProcess())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Outlook.MailItem mail;
                RibbonMail ribbon = Open("<p>Merhaba</p>", out mail);
                try
                {
                    Connected();
                    ((TextBox)Private(PipeTests.server, "textBoxMessage")).Text = "Hello from securKEY";
                    // Called through Private with a null sender instead of clicking the button.
                    Private(PipeTests.server, "btnSend_Click", null, EventArgs.Empty);
                    // Checks with Contains rather than an exact list. The failure message joins
                    // the recorded texts, so a failure shows what appeared instead.
                    Assert.True(PipeTests.Pump(() => { lock (boxes.Texts) return boxes.Texts.Contains("Hello from securKEY"); }), string.Join(",", boxes.Texts));
                }
                finally
                {
                    Close(ribbon);
                }
            }
        }

        /// <summary>
        /// Loads the ribbon while no securKEY process exists, then runs the check timer's handler
        /// by hand, before and after one is started. Once the buttons are enabled, a click must
        /// still reach the server.
        /// </summary>
        [Fact]
        public void RibbonLoadedBeforeSecurKeyShowsWhetherItRunsAndThenSendsProtect()
        {
            Outlook.MailItem mail;
            RibbonMail ribbon = Open("<p>Merhaba</p>", out mail);
            // Run directly with a null sender rather than waiting for the timer to fire.
            Private(ribbon, "timerCheckSecurKey_Tick", null, EventArgs.Empty);
            Assert.Equal("securKEY is\nnot running", ribbon.btnProtect.Label);
            // Joined with ||, so any single enabled button fails the assertion.
            Assert.False(ribbon.btnView.Enabled || ribbon.btnProtect.Enabled || ribbon.btnUnprotect.Enabled);

            using (new SecurKeyProcess())
            {
                Private(ribbon, "timerCheckSecurKey_Tick", null, EventArgs.Empty);
                Assert.Equal("Protect Mail", ribbon.btnProtect.Label);
                Assert.True(ribbon.btnView.Enabled && ribbon.btnProtect.Enabled && ribbon.btnUnprotect.Enabled);

                // securKEY turns the request away while busy, so it opens no activation screen here.
                securKEY.Program.busy = true;
                try
                {
                    // There is no Connected wait here; the rise in the rejected count is what
                    // shows the request reached the server.
                    int rejected = PipeTests.Rejected("ProtectMail");
                    ribbon.btnProtect.PerformClick();
                    Assert.True(PipeTests.Pump(() => PipeTests.Rejected("ProtectMail") > rejected), "sent");
                }
                finally
                {
                    securKEY.Program.busy = false;
                    Close(ribbon);
                }
            }
        }
    }
}
