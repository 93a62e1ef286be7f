/*
 * Tests the named-pipe server form and the paths into it. One shared FormPipeServer, shown once,
 * owns the pipe "securPipe"; clients exchange JSON PipeMessage texts with it, and Control reads
 * its private controls by reflection. Other tests run secControl under mono on a protected file,
 * with a script named xdg-open placed first on PATH that copies what it is asked to open, and read
 * the result back. Pump drives this process's message loop for up to 15 seconds, so work that
 * reaches the form runs while a test waits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NamedPipeWrapper;
using Newtonsoft.Json;
using securKEY;
using SYRIVO.securKEY.Classes;
using Xunit;
using Messages = securKEY.Classes.Messages;

namespace Tests
{
    public class PipeTests
    {
        // One server for the test run (SecurMailTests uses it too): the pipe "securPipe" has one owner at a time.
        internal static readonly FormPipeServer server = new FormPipeServer();

        /// <summary>
        /// GetField returns null for a name that does not exist, so a wrong name throws at
        /// GetValue.
        /// </summary>
        private static T Control<T>(string name)
        {
            return (T)typeof(FormPipeServer).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(server);
        }

        internal static bool Pump(Func<bool> until)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!until() && w.ElapsedMilliseconds < 15000)
                Application.DoEvents();
            return until();
        }

        /// <summary>
        /// The static constructor shows the server before any test of the class first uses it.
        /// </summary>
        static PipeTests()
        {
            server.Show();
        }

        [Fact]
        public void ClientConnectsSendsGetsTheReplyAndLeavesTheList()
        {
            ListBox clients = Control<ListBox>("listBoxClients");
            var replies = new List<PipeMessage>();
            var client = new NamedPipeClient<string>("securPipe");
            // Replies arrive on the client's own thread, so the list is locked both here and where
            // the test reads it.
            client.ServerMessage += (c, m) => { lock (replies) replies.Add(JsonConvert.DeserializeObject<PipeMessage>(m)); };
            client.Start();
            client.PushMessage(JsonConvert.SerializeObject(new PipeMessage { Type = "Hello" }));

            // The log shows the message type after a space, so " Hello" marks this message as
            // received.
            Assert.True(Pump(() => Control<RichTextBox>("richTextBoxMessages").Text.Contains(" Hello")), "message");
            Assert.Single(clients.Items);

            Control<TextBox>("textBoxMessage").Text = "reply";
            // The form hides itself, so its button is clicked through its handler.
            typeof(FormPipeServer).GetMethod("btnSend_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(server, new object[] { null, EventArgs.Empty });
            Assert.True(Pump(() => { lock (replies) return replies.Count == 1; }), "reply");
            // The server marks its replies with the type "Server" and carries the typed text as
            // Data.
            Assert.Equal("Server", replies[0].Type);
            Assert.Equal("reply", replies[0].Data);

            client.Stop();
            // After Stop the client must leave the list; a failure shows what is still listed.
            Assert.True(Pump(() => clients.Items.Count == 0), "left " + string.Join(",", clients.Items.Cast<object>()));
        }

        // Runs secControl on the file, as its registered command does; the program that opens a
        // copy is a script that keeps what it was given in "seen". Returns that copy's text, or
        // the message securKEY showed instead.
        private static string OpenThroughSecControl(Device d, string file)
        {
            // The script copies its first argument to "seen" in the Device folder. seen is deleted
            // first so a copy from an earlier call is never read. PATH uses ':' between entries
            // and gets the script's folder in front, so the script is found before any other
            // xdg-open; PATH is restored in the finally block.
            string bin = Path.Combine(d.Folder, "bin");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\ncp \"$1\" \"" + d.Folder + "/seen\"\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string seen = Path.Combine(d.Folder, "seen");
            File.Delete(seen);
            string oldPath = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);
            using (var boxes = new MessageBoxes())
            {
                try
                {
                    string secControl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../004_secControl/bin/Debug/secControl.exe");
                    // The file name is quoted, so names with spaces, such as "my  notes.txt",
                    // reach secControl as one argument. secControl exits before the work is done:
                    // the opening runs in this test process, which the following waits drive.
                    Process.Start("mono", "\"" + secControl + "\" \"" + file + "\"").WaitForExit();
                    // Waits until either a copy was opened or a message was shown; the lock
                    // matches the one used where message texts are added.
                    Pump(() => { lock (boxes.Texts) return File.Exists(seen) || boxes.Texts.Count > 0; });
                    Assert.True(Pump(() => !Program.busy));
                    // Returns the opened copy's text, or all messages shown joined with "|".
                    return File.Exists(seen) ? File.ReadAllText(seen) : string.Join("|", boxes.Texts);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", oldPath);
                }
            }
        }

        // A file of this name and text in the device's folder, protected beside it.
        private static string Protected(Device d, string name, string text)
        {
            string plain = Path.Combine(d.Folder, name);
            File.WriteAllText(plain, text);
            // DoAction's return value is the protected file's path, written next to the plain file
            // because of toNearby.
            using (Worker w = new Worker { File = new FileInfo(plain), DestLocation = DestLocation.toNearby })
                return w.DoAction();
        }

        [Fact]
        public void SecControlOpensTheProtectedFileItNames()
        {
            using (var d = new Device().WithKeys())
                Assert.Equal("plain text", OpenThroughSecControl(d, Protected(d, "my  notes.txt", "plain text")));
        }

        [Fact]
        public void ByMailFileOpensForItsRecipientAndNotForAStranger()
        {
            // Slot "30" holds the address the device acts as: a while sending, then b and c while
            // opening.
            using (var d = new Device().WithKeys().Write("30", "a@example.com"))
            {
                string plain = Path.Combine(d.Folder, "letter.txt");
                File.WriteAllText(plain, "for b only");
                // The public key is the sending second sealed with the shared MKA (its slot 4
                // half). One in sixteen begins with '0' and must be read back whole, so slot 4 is
                // chosen to give such a key for this second.
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                string mailed = null;
                while (mailed == null)
                {
                    using (byMailWorker w = new byMailWorker { DestEMailAdress = "b@example.com", DestLocation = DestLocation.toNearby })
                    {
                        w.File = new FileInfo(plain);
                        // Each pass builds a new worker. When its PublicKey already begins with
                        // '0' the mail is protected and the loop ends.
                        if (((string)typeof(byMailWorker).GetField("PublicKey", flags).GetValue(w)).StartsWith("0"))
                        {
                            mailed = w.Encrypt();
                            continue;
                        }
                        string second = (string)typeof(byMailWorker).GetField("karisikTarih", flags).GetValue(w);
                        int i = 0;
                        // Otherwise i is tried from 0 upward, as 16 hex digits (5 gives
                        // "0000000000000005") after slot 3's text, until sealing the worker's
                        // sending second with the second half of that key begins with '0'. Slot 4
                        // gets that i and the loop tries again with a new worker.
                        while (!Helper.EncWithKey(second, Marshal.PtrToStringAnsi(Oky.OD_StrToHex(d.Read("3") + i.ToString("X16"))).Substring(32)).StartsWith("0"))
                            i++;
                        d.Write("4", i.ToString("X16"));
                    }
                }
                // The protected file is named after the recipient and the original name; mailed is
                // shown if it is missing.
                Assert.True(File.Exists(Path.Combine(d.Folder, "__b@example.com__letter.txtkey")), mailed);

                d.Write("30", "b@example.com");
                Assert.Equal("for b only", OpenThroughSecControl(d, mailed));

                d.Write("30", "c@example.com");
                // Another address gets the NotAuthorized message instead of the file.
                Assert.Equal(Messages.NotAuthorized(), OpenThroughSecControl(d, mailed));
            }
        }

        // How many messages of this type the log shows as turned away while busy.
        internal static int Rejected(string type)
        {
            // The shared server's log keeps lines from every test, so callers compare the count
            // before and after their own message.
            return Control<RichTextBox>("richTextBoxMessages").Text.Split('\n').Count(l => l.Contains(" " + type + " rejected, sorry, I'm busy..."));
        }

        [Fact]
        public void MessageWhileBusyIsRefusedInTheLog()
        {
            var client = new NamedPipeClient<string>("securPipe");
            client.Start();
            // busy is set while the client is connected, and the finally block clears it so later
            // tests are not turned away.
            Program.busy = true;
            try
            {
                int before = Rejected("ProtectMail");
                client.PushMessage(JsonConvert.SerializeObject(new PipeMessage { Type = "ProtectMail", Mail = new PipeMail() }));
                Assert.True(Pump(() => Rejected("ProtectMail") > before));
            }
            finally
            {
                client.Stop();
                Program.busy = false;
            }
        }

        [Fact]
        public void MailRequestsWithoutTheServiceShowTheNoticeAndTheActivationFormAndTheServerGoesOn()
        {
            using (var d = new Device().WithKeys())
            {
                using (var boxes = new MessageBoxes())
                using (var timer = new Timer { Interval = 50 })
                {
                    // The timer ticks every 50 ms in whatever message loop is running, closes each
                    // activation form it finds and counts it.
                    int activationForms = 0;
                    timer.Tick += (s, e) =>
                    {
                        foreach (FormEPostaAktivasyon f in Application.OpenForms.OfType<FormEPostaAktivasyon>().ToList())
                        {
                            activationForms++;
                            f.Close();
                        }
                    };
                    timer.Start();
                    var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    // The pipe server's message handler, as a client's message reaches it.
                    var connection = (NamedPipeConnection<string, string>)Activator.CreateInstance(typeof(NamedPipeConnection<string, string>), flags, null, new object[] { 1, "Client 1", null }, null);
                    // Each of the four mail requests shows one MailServiceNotActivated message and
                    // one activation form.
                    foreach (string type in new[] { "ProtectMail", "NewMail", "UnprotectMail", "ViewMail" })
                        typeof(FormPipeServer).GetMethod("Onserver_ClientMessage", flags).Invoke(server, new object[] { connection, JsonConvert.SerializeObject(new PipeMessage { Type = type, Mail = new PipeMail() }) });
                    Assert.Equal(4, activationForms);
                    Assert.Equal(Enumerable.Repeat(Messages.MailServiceNotActivated(), 4), boxes.Texts);
                }
                // After the refused requests the server is still alive and goes on serving a
                // protected file through secControl.
                Assert.False(server.IsDisposed);
                Assert.Equal("still served", OpenThroughSecControl(d, Protected(d, "after mail.txt", "still served")));
            }
        }
    }
}
