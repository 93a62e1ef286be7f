using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The media screen reads the media folder beside the program, so these tests start the
    /// program the README way ("securKEY media") and use its window through xdotool: Mono names
    /// each control's X window after its text.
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
        internal static Process StartMedia(string home, string screen = "media")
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
                Process program = StartMedia(d.Folder);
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
        public void TimingButtonRunsTheDeviceOverTheChosenFileAndShowsTheTime()
        {
            using (var d = new Device().WithKeys())
            {
                string chosen = Path.Combine(d.Folder, "sample.bin");
                File.WriteAllBytes(chosen, Enumerable.Range(0, 100).Select(i => (byte)i).ToArray());
                Process program = StartMedia(d.Folder);
                try
                {
                    ClickWindow("Encrypt a file...");
                    Assert.NotEqual("", Window("Open"));
                    Xdotool("type --delay 20 \"" + chosen + "\"");
                    Xdotool("key Return");
                    // The message with the time has the only OK button.
                    Assert.NotEqual("", Window("OK"));
                    // One 16-byte answer of the device for each 12 bytes read: 9 for 100 bytes.
                    Assert.Equal(9 * 16, new FileInfo(chosen + "X").Length);
                }
                finally
                {
                    program.Kill();
                }
            }
        }
    }
}
