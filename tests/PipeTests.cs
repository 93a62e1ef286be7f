using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NamedPipeWrapper;
using Newtonsoft.Json;
using securKEY;
using SYRIVO.securKEY.Classes;
using Xunit;

namespace Tests
{
    public class PipeTests
    {
        // One server for the test run (SecurMailTests uses it too): the pipe "securPipe" has one owner at a time.
        internal static readonly FormPipeServer server = new FormPipeServer();

        private static T Control<T>(string name)
        {
            return (T)typeof(FormPipeServer).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(server);
        }

        private static bool Pump(Func<bool> until)
        {
            Stopwatch w = Stopwatch.StartNew();
            while (!until() && w.ElapsedMilliseconds < 15000)
                Application.DoEvents();
            return until();
        }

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
            client.ServerMessage += (c, m) => { lock (replies) replies.Add(JsonConvert.DeserializeObject<PipeMessage>(m)); };
            client.Start();
            client.PushMessage(JsonConvert.SerializeObject(new PipeMessage { Type = "Hello" }));

            Assert.True(Pump(() => Control<RichTextBox>("richTextBoxMessages").Text.Contains(" Hello")), "message");
            Assert.Single(clients.Items);

            Control<TextBox>("textBoxMessage").Text = "reply";
            // The form hides itself, so its button is clicked through its handler.
            typeof(FormPipeServer).GetMethod("btnSend_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(server, new object[] { null, EventArgs.Empty });
            Assert.True(Pump(() => { lock (replies) return replies.Count == 1; }), "reply");
            Assert.Equal("Server", replies[0].Type);
            Assert.Equal("reply", replies[0].Data);

            client.Stop();
            Assert.True(Pump(() => clients.Items.Count == 0), "left " + string.Join(",", clients.Items.Cast<object>()));
        }

        [Fact]
        public void SecControlOpensTheProtectedFileItNames()
        {
            using (var d = new Device().WithKeys())
            {
                // The program that opens the copy is a script that keeps what it was given.
                string bin = Path.Combine(d.Folder, "bin");
                Directory.CreateDirectory(bin);
                File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\ncp \"$1\" \"" + d.Folder + "/seen\"\n");
                Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
                string oldPath = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);
                try
                {
                    string plain = Path.Combine(d.Folder, "my  notes.txt");
                    File.WriteAllText(plain, "plain text");
                    string protectedFile;
                    using (Worker w = new Worker { File = new FileInfo(plain), DestLocation = DestLocation.toNearby })
                        protectedFile = w.DoAction();

                    string secControl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../004_secControl/bin/Debug/secControl.exe");
                    Process.Start("mono", "\"" + secControl + "\" \"" + protectedFile + "\"").WaitForExit();

                    Assert.True(Pump(() => File.Exists(Path.Combine(d.Folder, "seen"))));
                    Assert.True(Pump(() => !Program.busy));
                    Assert.Equal("plain text", File.ReadAllText(Path.Combine(d.Folder, "seen")));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", oldPath);
                }
            }
        }
    }
}
