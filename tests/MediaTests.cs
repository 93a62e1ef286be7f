using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using securKEY;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The media screen reads the media folder beside the program, so the buttons' test starts
    /// the program the README way ("securKEY media") and uses its window through xdotool: Mono
    /// names each control's X window after its text. The timing test reads its message, so it
    /// runs the screen in this process.
    /// </summary>
    public class MediaTests
    {
        private static readonly string Output = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../001_securKEY/bin/Debug"));

        private static string Xdotool(string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        // The first window named exactly so, waiting up to ten seconds for it; "" if none came.
        internal static string Window(string name)
        {
            Stopwatch w = Stopwatch.StartNew();
            string found;
            while ((found = Xdotool("search --onlyvisible --name \"^" + name + "$\"")) == "" && w.ElapsedMilliseconds < 10000)
                System.Threading.Thread.Sleep(100);
            return found.Split('\n')[0];
        }

        private static void ClickWindow(string name)
        {
            Xdotool("mousemove --window " + Window(name) + " 10 10 click 1");
        }

        // A home of its own keeps the file dialog from starting in a missing ~/Desktop.
        internal static Process StartScreen(string home, string screen)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Output, "securKEY.exe") + "\" " + screen) { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            return Process.Start(start);
        }

        [Fact]
        public void MediaButtonsShowTheCurrentLanguagesFilesByNameAndOpenThem()
        {
            string media = Path.Combine(Output, "media");
            string[] files = { "en_Guide.pdf", "en_Intro.mkv", "tr_Kilavuz.pdf" };
            using (var d = new Device().WithKeys().Write("21", "en-US"))
            using (var opener = new Opener(d.Folder))
            {
                foreach (string f in files) File.WriteAllText(Path.Combine(media, f), f);
                Process program = StartScreen(d.Folder, "media");
                try
                {
                    Assert.NotEqual("", Window("Guide"));
                    Assert.NotEqual("", Window("Intro"));
                    Assert.Equal("", Xdotool("search --onlyvisible --name \"Kilavuz\""));
                    ClickWindow("Guide");
                    Assert.Equal(Path.Combine(media, "en_Guide.pdf"), opener.Opened());
                }
                finally
                {
                    foreach (string f in files) File.Delete(Path.Combine(media, f));
                    program.Kill();
                }
            }
        }

        [Fact]
        public void TimingButtonRunsTheDeviceOverTheChosenFileEachTimeAndShowsTheWholeTime()
        {
            // 16000 blocks of 12 bytes: each run takes more than a second, so the whole time is more
            // than its milliseconds part.
            using (var d = new Device().WithKeys())
            using (var boxes = new Dialogs(Path.Combine(d.Folder, "sample.bin"), Path.Combine(d.Folder, "sample.bin")))
            {
                string chosen = Path.Combine(d.Folder, "sample.bin");
                File.WriteAllBytes(chosen, Enumerable.Range(0, 16000 * 12).Select(i => (byte)i).ToArray());
                // The screen lists the media folder beside the program, here the test host's.
                string media = Path.Combine(Application.StartupPath, "media");
                bool made = !Directory.Exists(media);
                Directory.CreateDirectory(media);
                try
                {
                    var form = new FormMedia();
                    // Where the file dialog opens, instead of a missing ~/Desktop.
                    ((OpenFileDialog)typeof(FormMedia).GetField("openFileDialog1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form)).InitialDirectory = d.Folder;
                    form.Show();
                    // An output left by an earlier, longer run is written anew.
                    File.WriteAllBytes(chosen + "X", new byte[16000 * 16 + 100]);
                    var runs = new List<long>();
                    for (int run = 0; run < 2; run++)
                    {
                        Stopwatch w = Stopwatch.StartNew();
                        ((Button)form.Controls.Find("button1", true)[0]).PerformClick();
                        runs.Add(w.ElapsedMilliseconds);
                    }
                    Assert.Equal(2, boxes.Texts.Count);
                    for (int run = 0; run < 2; run++)
                    {
                        long shown = long.Parse(boxes.Texts[run].Substring("Bitti, süre: ".Length));
                        Assert.InRange(shown, 1000, runs[run]);
                    }
                    // One 16-byte answer of the device for each 12 bytes read.
                    Assert.Equal(16000 * 16, new FileInfo(chosen + "X").Length);
                    form.Dispose();
                }
                finally
                {
                    if (made) Directory.Delete(media);
                }
            }
        }
    }
}
