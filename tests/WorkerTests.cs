/*
 * Tests that a Worker protects a plain file into a sibling file with "key" appended and opens it
 * again into the temp folder with the same bytes and key. They also check that the protected
 * layout carries the secrets ValidateSecrets checks, and that locked, empty or unrecognised files
 * give error texts. Through ProcessTracker, they check that an edited working copy is written back
 * and removed, and that the original is deleted after a Yes answer. Each test runs inside a Device
 * prepared with keys, which is disposed at the end.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using securKEY;
using securKEY.Classes;
using SYRIVO.securKEY.Classes;
using Xunit;

namespace Tests
{
    public class WorkerTests
    {
        /// <summary>
        /// Runs one Worker action on path and returns the key and operation type it used. Both are
        /// read before the Worker is disposed at the end of the using block.
        /// </summary>
        private static string DoAction(string path, DestLocation to, out string rawKey, out IslemTipi type)
        {
            using (Worker w = new Worker())
            {
                w.File = new FileInfo(path);
                w.DestLocation = to;
                string r = w.DoAction();
                rawKey = w.RawKey;
                type = w.IslemTipi;
                return r;
            }
        }

        [Fact]
        public void ProtectThenOpenGivesTheSameBytes()
        {
            using (var d = new Device().WithKeys())
            {
                string plain = Path.Combine(d.Folder, "report.pdf");
                // Byte values wrap past 255, so i = 37 gives 259, stored as 3, and the content is
                // not a trivial ramp.
                byte[] content = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(plain, content);

                string key1, key2; IslemTipi t1, t2;
                // With toNearby the protected file is written beside the input, named as the input
                // plus "key", as the next assertion checks.
                string protectedFile = DoAction(plain, DestLocation.toNearby, out key1, out t1);
                Assert.Equal(plain + "key", protectedFile);
                Assert.Equal(IslemTipi.Encrypt, t1);
                Assert.Equal(FileStatus.isEncrypted, new Determinator { File = new FileInfo(protectedFile) }.FileStatus);

                // Deleting the plain file ensures the opened copy can only have come from the
                // protected file.
                File.Delete(plain);
                string opened = DoAction(protectedFile, DestLocation.toTemp, out key2, out t2);
                Assert.Equal(Path.Combine(Path.GetTempPath(), "report.pdf"), opened);
                Assert.Equal(IslemTipi.Decrypt, t2);
                // The key reported on decryption must equal the one used for encryption.
                Assert.Equal(key1, key2);
                Assert.Equal(content, File.ReadAllBytes(opened));
                // No finished action may leave the shared Program.busy flag set.
                Assert.False(Program.busy);
            }
        }

        [Fact]
        public void ProtectedFilePassesTheSecretChecksOfValidateSecrets()
        {
            using (var d = new Device().WithKeys())
            {
                // Slots 23, 27 and 28 are filled before protecting, so the signature built during
                // encryption carries these values, as words[1] and words[2] show below.
                d.Write("23", "QUESTION-PART-01").Write("27", "HASH-HALF-ONE-01").Write("28", "HASH-HALF-TWO-02");
                string plain = Path.Combine(d.Folder, "a.txt");
                File.WriteAllText(plain, "secret text");
                string k; IslemTipi t;
                byte[] f = File.ReadAllBytes(DoAction(plain, DestLocation.toNearby, out k, out t));

                // The slot-10 hash lies where ValidateSecrets looks for it.
                string gelenKey = Encoding.ASCII.GetString(f, f.Length - 164, 128);
                Assert.Contains(Helper.GetHash(d.Read("10")), gelenKey);

                // The signature opens with the key ValidateSecrets builds from the body and the MKA.
                int siglen = int.Parse(f[0].ToString(), System.Globalization.NumberStyles.HexNumber);
                // The body is everything between the signature and the fixed-size tail, which is
                // left out.
                byte[] body = f.Skip(siglen + 1).Take(f.Length - siglen - 1 - 196).ToArray();
                string key = Helper.GetHash(Encoding.Default.GetString(SHA256.Create().ComputeHash(body)) + d.Read("3") + d.Read("4"));
                // Only the second half of the 64-character result serves as the decryption key.
                string strkey = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(key), 64).Substring(32);
                // The decrypted signature is split on ";;;" into the device serial, the question
                // text and the joined hash halves followed by "###".
                string[] words = Helper.DecWithKey(Encoding.Default.GetString(f, 1, siglen), strkey).Split(new[] { ";;;" }, StringSplitOptions.None);
                Assert.Equal(Marshal.PtrToStringAnsi(Oky.OD_ReadSerial()), words[0]);
                Assert.StartsWith("QUESTION-PART-01", words[1]);
                Assert.StartsWith("HASH-HALF-ONE-01HASH-HALF-TWO-02###", words[2]);
            }
        }

        [Fact]
        public void FileInUseEmptyOrOfAnotherKindGivesAnError()
        {
            using (var d = new Device().WithKeys())
            {
                string k; IslemTipi t;
                string busy = Path.Combine(d.Folder, "busy.doc");
                File.WriteAllText(busy, "x");
                // FileShare.None keeps the file locked while the Worker runs, so its access fails
                // and the result contains "Error".
                using (new FileStream(busy, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.Contains("Error", DoAction(busy, DestLocation.toNearby, out k, out t));

                string empty = Path.Combine(d.Folder, "empty.doc");
                File.WriteAllText(empty, "");
                // An empty file is reported as corrupt with the bare message, without the "Error:
                // " prefix used in the other cases.
                Assert.Equal(Messages.FileCorrupt(), DoAction(empty, DestLocation.toNearby, out k, out t));

                string mailed = Path.Combine(d.Folder, "web.doc");
                // A non-empty file that is not a protected file must be rejected as unrecognised,
                // with the "Error: " prefix.
                File.WriteAllText(mailed, "dataPEY");
                Assert.Equal("Error: " + Messages.FileNotRecognize(), DoAction(mailed, DestLocation.toNearby, out k, out t));
            }
        }

        [Fact]
        public void EditedWorkingCopyIsWrittenBackAndWiped()
        {
            using (var d = new Device().WithKeys())
            {
                // The program that opens the copy is a script that appends a line to it.
                string bin = Path.Combine(d.Folder, "bin");
                Directory.CreateDirectory(bin);
                // The script appends the line "edited" to the file it is given, standing in for a
                // user editing the copy.
                File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho edited >> \"$1\"\n");
                Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
                string oldPath = Environment.GetEnvironmentVariable("PATH");
                // Putting bin first on PATH makes this script win over any system xdg-open, and
                // the finally block restores PATH for other tests.
                Environment.SetEnvironmentVariable("PATH", bin + ":" + oldPath);
                try
                {
                    string plain = Path.Combine(d.Folder, "notes.txt");
                    File.WriteAllText(plain, "first\n");
                    string k; IslemTipi t;
                    string protectedFile = DoAction(plain, DestLocation.toNearby, out k, out t);
                    string copy = DoAction(protectedFile, DestLocation.toTemp, out k, out t);

                    // The assertions right after rely on P_Start returning only once the copy has
                    // been written back and removed.
                    new ProcessTracker().P_Start(copy, k, t, protectedFile);

                    Assert.False(File.Exists(copy));
                    // Opening the protected file again shows the appended line survived
                    // re-encryption.
                    Assert.Equal("first\nedited\n", File.ReadAllText(DoAction(protectedFile, DestLocation.toTemp, out k, out t)));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", oldPath);
                }
            }
        }

        [Fact]
        public void JustProtectedFileWipesTheOriginalOnYes()
        {
            // Every prompt is answered Yes and its text is recorded in Texts.
            using (var d = new Device().WithKeys())
            using (var boxes = new MessageBoxes { Answer = System.Windows.Forms.DialogResult.Yes })
            {
                string plain = Path.Combine(d.Folder, "b.txt");
                File.WriteAllText(plain, "x");
                string k; IslemTipi t;
                string protectedFile = DoAction(plain, DestLocation.toNearby, out k, out t);

                // After an Encrypt action, P_Start asks exactly one question, whether to delete
                // the original. The Yes answer removes the plain file, while the protected file
                // stays.
                new ProcessTracker().P_Start(protectedFile, k, t, plain);

                Assert.Equal(new[] { Messages.DeleteOriginalFile() }, boxes.Texts);
                Assert.False(File.Exists(plain));
                Assert.True(File.Exists(protectedFile));
            }
        }
    }
}
