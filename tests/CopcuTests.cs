using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class CopcuTests
    {
        [Fact]
        public void CleanerOverwritesAndDeletesTopLevelTempFilesEverySecond()
        {
            // The program runs with the test's own folder as its temp folder, never the machine's.
            using (var d = new Device())
            {
                string sub = Path.Combine(d.Folder, "sub");
                Directory.CreateDirectory(sub);
                string[] wiped = { Path.Combine(d.Folder, "tmpA.txt"), Path.Combine(d.Folder, "b.tmp") };
                string[] kept = { Path.Combine(d.Folder, "keep.txt"), Path.Combine(sub, "tmpC.txt"), Path.Combine(sub, "d.tmp") };
                // Longer than the text one pass writes, so every byte must be written over.
                string text = string.Concat(Enumerable.Repeat("secret ", 300));
                foreach (string f in wiped.Concat(kept)) File.WriteAllText(f, text);
                // A second name for tmpA.txt outside the cleaner's reach shows what was written into it.
                string link = Path.Combine(sub, "link");
                Process.Start("ln", "\"" + wiped[0] + "\" \"" + link + "\"").WaitForExit();

                using (Process program = StartedProgram.Start(d.Folder))
                {
                    try
                    {
                        Assert.True(LockBar.Pump(() => !wiped.Any(File.Exists), 15000), "first pass");
                        string later = Path.Combine(d.Folder, "tmpLater.dat");
                        File.WriteAllText(later, "secret");
                        Assert.True(LockBar.Pump(() => !File.Exists(later), 3000), "next pass");
                    }
                    finally
                    {
                        program.Kill();
                        program.WaitForExit();
                    }
                }

                Assert.All(kept, f => Assert.Equal(text, File.ReadAllText(f)));
                string overwritten = File.ReadAllText(link);
                Assert.Equal(text.Length, overwritten.Length);
                Assert.DoesNotContain("secret", overwritten);
            }
        }
    }
}
