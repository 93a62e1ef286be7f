/*
 * Turns a plain file into a protected copy, or a protected copy back into a plain file, using keys
 * read from protected memory slots through Oky. The constructor opens a session and reads the
 * master and host keys once. Setting File classifies the file, and DoAction then picks Encrypt or
 * Decrypt from that status. Encrypt builds the whole body in memory before writing anything,
 * because the signature at the front depends on the body's hash. Decrypt reads the trailer first
 * to recover the file key, then skips the signature and decrypts the body.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using SYRIVO.securKEY.Classes;

namespace securKEY
{
    /// <summary>
    /// Protects a plain file or opens a protected one. A protected file is: one length byte, the
    /// signature, the body in 128-byte AES blocks, then a 196-byte trailer (file key locked by the
    /// master key, slot-10 hash, zeros, filler count, "KEY").
    /// </summary>
    class Worker : IDisposable
    {
        public Worker()
        {
            // busy stays true from here until Dispose runs.
            Program.busy = true;
            Helper.CreateSession();
            // mka joins slots 3 and 4, and in this class it only feeds the signature key in
            // Encrypt.
            mka = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key));
            mka += Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));
            // Slots 1 and 2 make the host key. Only the part of its OD_StrToHex form from
            // character 32 on is kept, and it locks and unlocks each file key in the trailer.
            string hostKey = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "1", Program.Pin, Program.Key));
            hostKey += Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "2", Program.Pin, Program.Key));
            xHostKey = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(hostKey)).Substring(32);
        }

        protected FileInfo FFile;

        public FileStatus FileStatus;
        public IslemTipi IslemTipi;
        public DestLocation DestLocation;
        public string RawKey = "";
        private string mka = "";
        private string xHostKey = "";

        public FileInfo File
        {
            get { return FFile; }
            // Assigning a file reclassifies it at once, so FileStatus always matches the last file
            // set, which DoAction relies on.
            set
            {
                FFile = value;
                Classes.Determinator d = new Classes.Determinator();
                d.File = FFile;
                FileStatus = d.FileStatus;
            }
        }

        public void Dispose()
        {
            Program.busy = false;
        }

        public string DoAction()
        {
            try
            {
                switch (FileStatus)
                {
                    case FileStatus.isDecrypted:
                        IslemTipi = IslemTipi.Encrypt;
                        // A fresh key for each file: 32 upper-case hex characters, which become
                        // the 32 ASCII bytes of the 256-bit AES key.
                        RawKey = Guid.NewGuid().ToString("N").ToUpper();
                        // The output is the same path with "key" appended, so report.pdf becomes
                        // report.pdfkey.
                        return Encrypt(File.FullName, File.FullName + "key", RawKey);
                    case FileStatus.isEncrypted:
                        IslemTipi = IslemTipi.Decrypt;
                        return Decrypt();
                    case FileStatus.isOccupied:
                        return "Error: " + Classes.Messages.FileInUse();
                    case FileStatus.isNull:
                        return Classes.Messages.FileCorrupt();
                    // isWebbed and isbyMailed also land here.
                    default:
                        return "Error: " + Classes.Messages.FileNotRecognize();
                }
            }
            catch (Exception ex)
            {
                // Failures come back as text beginning with "Error: " instead of being thrown.
                return "Error: " + ex.Message;
            }
            finally
            {
                // This runs on every path, so the progress window closes even after an error.
                Helper.ProgressFormClose();
            }
        }

        /// <summary>
        /// Writes source protected with rawKey to destination and returns destination.
        /// </summary>
        public string Encrypt(string source, string destination, string rawKey)
        {
            // The body is held in memory because the signature, which is written first, needs the
            // hash of the whole body.
            MemoryStream body = new MemoryStream();
            int encPad = 0;
            using (FileStream regfile = new FileStream(source, FileMode.Open, FileAccess.Read))
            using (Aes aes = CreateAes(rawKey))
            {
                byte[] byt = new byte[128];
                int result;
                // Each chunk is encrypted as its own CBC message from the fixed IV. For a 300-byte
                // file the reads are 128, 128 and 44, so the body is 384 bytes and encPad ends at
                // 84.
                while ((result = regfile.Read(byt, 0, byt.Length)) > 0)
                {
                    using (ICryptoTransform ct = aes.CreateEncryptor())
                    {
                        body.Write(ct.TransformFinalBlock(byt, 0, byt.Length), 0, byt.Length);
                        // encPad is overwritten on each pass, so only the shortfall of the last
                        // read is kept.
                        encPad = 128 - result;
                        // Clearing the buffer makes the filler in a short final chunk zeros rather
                        // than leftover bytes.
                        Array.Clear(byt, 0, 128);
                    }
                }
            }

            // The signature is keyed by the body's hash and the MKA, as ValidateSecrets reads it.
            byte[] data;
            using (SHA256 sha = SHA256.Create())
                data = sha.ComputeHash(body.ToArray());
            string key = Helper.GetHash(Encoding.Default.GetString(data) + mka);
            // Only characters 32 to 63 of the hex form become the signature key.
            string strkey = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(key), 64).Substring(32);
            string signature = Helper.EncWithKey(Marshal.PtrToStringAnsi(Oky.OD_ReadSerial()) + ";;;" + ReadSlots(23, 26) + ";;;" + ReadSlots(27, 28), strkey);

            // Layout: the locked file key at 0, the slot-10 hash at 64, zeros up to 191, the
            // filler count at 192 and "KEY" at 193.
            byte[] trailer = new byte[196];
            Encoding.ASCII.GetBytes(Helper.EncWithKey(rawKey, xHostKey)).CopyTo(trailer, 0);
            Encoding.ASCII.GetBytes(Helper.GetHash(ReadSlots(10, 10))).CopyTo(trailer, 64);
            trailer[192] = (byte)encPad;
            Encoding.ASCII.GetBytes("KEY").CopyTo(trailer, 193);

            using (FileStream myfile = new FileStream(destination, FileMode.Create))
            {
                // The length byte holds the decimal digits of the length's hex form: 256 is 100.
                myfile.WriteByte(byte.Parse(signature.Length.ToString("X")));
                myfile.Write(Encoding.ASCII.GetBytes(signature), 0, signature.Length);
                body.WriteTo(myfile);
                myfile.Write(trailer, 0, trailer.Length);
            }
            return destination;
        }

        private string Decrypt()
        {
            // Drops the last three characters, so report.pdfkey becomes report.pdf.
            string name = File.Name.Substring(0, File.Name.Length - 3);
            // The default DestLocation, toNearby, writes beside the protected file. Either way, an
            // existing file at that path is overwritten.
            string destination = DestLocation == DestLocation.toTemp
                ? Path.Combine(Path.GetTempPath(), name)
                : Path.Combine(File.DirectoryName, name);

            using (FileStream regfile = new FileStream(File.FullName, FileMode.Open, FileAccess.Read))
            {
                byte[] trailer = new byte[196];
                regfile.Seek(regfile.Length - 196, SeekOrigin.Begin);
                regfile.Read(trailer, 0, 196);
                // The first 64 trailer bytes are unlocked with the host key to give back the file
                // key.
                RawKey = Helper.DecWithKey(Encoding.ASCII.GetString(trailer, 0, 64), xHostKey);
                int encPad = trailer[192];

                regfile.Seek(0, SeekOrigin.Begin);
                // Reverses the length byte: an 88-character signature was written as byte 58, and
                // reading 58 as hex gives back 88.
                int siglen = int.Parse(regfile.ReadByte().ToString(), System.Globalization.NumberStyles.HexNumber);
                long bodyEnd = regfile.Length - 196;
                // Skips the length byte and the signature to reach the first body block.
                regfile.Seek(siglen + 1, SeekOrigin.Begin);
                using (Aes aes = CreateAes(RawKey))
                using (FileStream myfile = new FileStream(destination, FileMode.Create))
                {
                    byte[] b = new byte[128];
                    // Stops at the trailer or at a short read, so only whole 128-byte blocks are
                    // decrypted.
                    while (regfile.Position < bodyEnd && regfile.Read(b, 0, b.Length) == b.Length)
                    {
                        using (ICryptoTransform ct = aes.CreateDecryptor())
                            myfile.Write(ct.TransformFinalBlock(b, 0, b.Length), 0, b.Length);
                    }
                    // Trims the zero filler: in the 300-byte example, 384 minus 84 gives 300.
                    // Math.Max keeps the length from going negative.
                    myfile.SetLength(Math.Max(0, myfile.Length - encPad));
                }
            }
            return destination;
        }

        private static Aes CreateAes(string rawKey)
        {
            Aes aes = new AesCryptoServiceProvider();
            aes.BlockSize = 128;
            aes.KeySize = 256;
            aes.IV = Encoding.ASCII.GetBytes("86706F87D9146EF8");
            // The key must be 32 ASCII bytes to fit the 256-bit size. A key of any other length
            // makes this throw, and DoAction reports that as an error.
            aes.Key = Encoding.ASCII.GetBytes(rawKey);
            aes.Mode = CipherMode.CBC;
            // No padding is needed because every block handed to the transforms is exactly 128
            // bytes.
            aes.Padding = PaddingMode.None;
            return aes;
        }

        private static string ReadSlots(int first, int last)
        {
            // Reads slots first through last inclusive and joins them, so (23, 26) reads four
            // slots and (10, 10) reads one.
            return string.Concat(Enumerable.Range(first, last - first + 1).Select(s =>
                Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, s.ToString(), Program.Pin, Program.Key))));
        }
    }
}
