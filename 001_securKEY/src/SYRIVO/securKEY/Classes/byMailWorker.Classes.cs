/*
 * Protects a file for one recipient mailbox and restores it for either the sender or that
 * recipient. The constructor opens a session, reads the own mailbox and key material from
 * protected memory slots, and marks the program busy until Dispose. Setting File classifies the
 * file by its last three bytes, picks a free output name and derives every key through
 * GenerateKeys, so DestEMailAdress must be set before File when encrypting. Encrypt writes a
 * header, 128-byte AES blocks and a trailer; Decrypt reads the trailer back, recovers the date and
 * both addresses, reruns GenerateKeys and so rebuilds the same block key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;
using securKEY;

namespace SYRIVO.securKEY.Classes
{
    class byMailWorker : IDisposable
    {
        public byMailWorker()
        {
            // Only Dispose resets this flag, so the worker belongs in a using block.
            Program.busy = true;
            Helper.CreateSession();
            // mka joins slots "3" and "4"; it feeds TaslakKey and, through xMka, keys the header
            // and public key.
            mka = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key));
            mka += Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));
            // The own address is split over slots "30" to "32"; blanks around the joined text are
            // trimmed.
            eMail =
                (Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "30", Program.Pin, Program.Key)) +
                 Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "31", Program.Pin, Program.Key)) +
                 Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "32", Program.Pin, Program.Key))).Trim();
            // Keeps the hex form of mka from its 33rd character on; a hex form shorter than 32
            // characters makes this throw.
            xMka = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(mka)).Substring(32);
        }

        protected FileInfo FFile;

        public securKEY.Classes.FileStatus FileStatus;
        public IslemTipi IslemTipi;
        private string _destinationFileNameWithPath = "";
        public string DestEMailAdress;
        /// <summary>
        /// Chooses between the source file's folder (toNearby) and the temp folder for the output.
        /// </summary>
        public DestLocation DestLocation;
        private string _destinationFileName;
        private string _destinationFilePath;
        private DateTime _processDateTime;
        private string _processDateTimeHex;
        /// <summary>
        /// Last mixed date from getHeader; getPublicKey encrypts it so Decrypt can recover the
        /// date.
        /// </summary>
        private string karisikTarih = "";
        private string mka = "";
        private string xMka = "";
        private string eMail = "";
        private string byMailDogrulamaKodu;
        private string byMailDogrulamaKoduOKey;
        private string TaslakKey;
        private string IslemKey;
        private string PublicKey;
        private string Header;

        public FileInfo File
        {
            get { return FFile; }
            set
            {
                FFile = value;
                // isCrypted must run first: besides the status, it sets _destinationFileName,
                // which the loop below needs.
                FileStatus = isCrypted();
                _destinationFilePath = FFile.Directory.ToString();

                // Inserts a growing counter before the extension until the name is free, e.g.
                // a.txtkey, then a1.txtkey, then a12.txtkey, since each pass appends to the
                // previous result.
                int a = 0;
                while (System.IO.File.Exists(_destinationFilePath + "//" + _destinationFileName))
                {
                    a = a + 1;
                    var part1 = Path.GetFileNameWithoutExtension(_destinationFileName) + a;
                    var part2 = Path.GetExtension(_destinationFileName);
                    _destinationFileName = part1 + part2;
                }
                // Seeds getHeader for Encrypt; Decrypt later overwrites it with the date recovered
                // from the file.
                _processDateTime = DateTime.Now;
                GenerateKeys();
            }
        }

        /// <summary>
        /// Order matters: getHeader sets karisikTarih and _processDateTimeHex, the code hashes
        /// those, TaslakKey feeds IslemKey, and getPublicKey reads karisikTarih.
        /// </summary>
        private void GenerateKeys()
        {
            Header = getHeader();
            byMailDogrulamaKodu = getbyMailDogrulamaKodu();
            byMailDogrulamaKoduOKey = getbyMailDogrulamaKoduOKey();
            TaslakKey = getTaslakKey();
            IslemKey = getIslemKey();
            PublicKey = getPublicKey();
        }

        private string getHeader()
        {
            string tempHeader = "";
            // Repeats until the encrypted header exceeds 32 characters, re-deriving the date on
            // each pass; the values from the last pass are what every other key uses.
            while (tempHeader.Length <= 32)
            {
                karisikTarih = Helper.MixDate(_processDateTime);
                _processDateTime = Helper.FixDate2(karisikTarih);
                karisikTarih = Helper.MixDate(_processDateTime);
                _processDateTimeHex = Helper.FixDate(karisikTarih).PadLeft(32,'0');
                // Plain header is "own;destination;paddedDate", which Decrypt splits on ';' to
                // learn the roles.
                tempHeader = Helper.EncWithKey(eMail + ";" + DestEMailAdress + ";" + _processDateTimeHex, xMka);
            }
            
            return tempHeader;
        }

        private string getPublicKey()
        {
            // Decrypt reads this back as 64 characters, so its length must stay at 64 for the
            // trailer offsets to hold.
            return Helper.EncWithKey(karisikTarih, xMka).PadLeft(32,'0');
        }

        private string getIslemKey()
        {
            string xTaslakKey = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(TaslakKey));
            // IslemKey becomes the AES key, so it depends on both addresses, the date and mka.
            return Helper.GetHash(Helper.EncryptWithOKey(xTaslakKey));
        }

        private string getTaslakKey()
        {
            return Helper.GetHash(eMail + DestEMailAdress + _processDateTimeHex + mka);
        }

        private string getbyMailDogrulamaKoduOKey()
        {
            return Helper.EncWithKey(byMailDogrulamaKodu, xMka);
        }

        private string getbyMailDogrulamaKodu()
        {
            return Helper.GetHash(eMail + DestEMailAdress + _processDateTimeHex);
        }
        public void Dispose()
        {
            Program.busy = false;
        }

        /// <summary>
        /// Returns the output path, or "Error: " plus the message; callers tell them apart only by
        /// that text.
        /// </summary>
        public string Encrypt()
        {
            FileStream regfile = null, myfile = null;
            try
            {
                if (DestLocation == DestLocation.toNearby)
                {
                    // The "__address__" prefix is what isCrypted strips again for files carrying
                    // the second marker.
                    _destinationFileNameWithPath = _destinationFilePath + "\\" + "__" + DestEMailAdress
                                                   + "__" + _destinationFileName;
                }
                else
                {
                    _destinationFileNameWithPath = Path.GetTempPath() + "\\" + _destinationFileName;
                }
                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                aes.BlockSize = 128;
                aes.KeySize = 256;
                aes.IV = Encoding.Default.GetBytes("86706F87D9146EF8");
                // With KeySize 256 the setter needs IslemKey to encode to exactly 32 bytes.
                aes.Key = Encoding.Default.GetBytes(IslemKey);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                regfile = new FileStream(File.FullName, FileMode.Open);
                myfile = new FileStream(_destinationFileNameWithPath, FileMode.Create);
                // Header is read back by Decrypt using the length stored in the trailer.
                myfile.Write(Encoding.Default.GetBytes(Header), 0, Header.Length);
                byte[] byt = new byte[128];
                int result = 0;
                int encPad = 0;
                // Each read is padded to a full 128-byte block; e.g. a 300-byte file reads 128,
                // 128 and 44 bytes, writes 384 bytes and records encPad 84.
                while ((result = regfile.Read(byt, 0, byt.Length)) > 0)
                {
                    // A fresh encryptor per block restarts CBC from the same IV, so each 128-byte
                    // block is encrypted on its own and Decrypt must do the same.
                    using (ICryptoTransform ct = aes.CreateEncryptor())
                    {
                        byte[] ot = ct.TransformFinalBlock(byt, 0, byt.Length);
                        myfile.Write(ot, 0, byt.Length);
                        if (result < 128) encPad = 128 - result;
                        // Clearing makes the zero tail of a short last read deterministic.
                        Array.Clear(byt, 0, 128);
                    }
                }
                 
                // Trailer order, from file end backwards: 3 marker bytes, 1 pad byte, 8 length
                // bytes, 64-character public key, then the verification code.
                myfile.Write(Encoding.Default.GetBytes(byMailDogrulamaKodu), 0, byMailDogrulamaKodu.Length);


                myfile.Write(Encoding.Default.GetBytes(PublicKey), 0, PublicKey.Length);
                long headerLength = Header.Length;
                byte[] bytes = new byte[8];
                // The header length goes in as decimal text, left-aligned with zero bytes after
                // it, e.g. 96 fills two of the eight bytes.
                Encoding.Default.GetBytes(headerLength.ToString()).CopyTo(bytes, 0);
                myfile.Write(bytes, 0, bytes.Length);

                // encPad is at most 127, so one byte holds it; a source length divisible by 128
                // leaves it 0.
                byte[] pad = new byte[] { (byte)encPad };
                myfile.Write(pad, 0, 1);
                byte[] kedi = new byte[] { 77, 69, 89 };
                // These three bytes are the marker isCrypted checks at the file's end.
                myfile.Write(kedi, 0, 3);
                myfile.Close();
                regfile.Close();
                return _destinationFileNameWithPath;
            }
            catch (Exception ex)
            {
                if (myfile != null) myfile.Close();
                if (regfile != null) regfile.Close();
                return "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Returns the restored path, a not-authorized message, or "Error: " plus the message.
        /// </summary>
        public string Decrypt()
        {
            if (DestLocation == DestLocation.toNearby)
            {
                _destinationFileNameWithPath = _destinationFilePath + "\\" + _destinationFileName;
            }
            else
            {
                _destinationFileNameWithPath = Path.GetTempPath() + "\\" + _destinationFileName;
            }

            // Both streams open before the try, so a failure here reaches the caller as an
            // exception.
            FileStream regfile = new FileStream(File.FullName, FileMode.Open);
            FileStream myfile = new FileStream(_destinationFileNameWithPath, FileMode.Create);

            try
            {
                byte[] byt = new byte[1];
                // Length minus 4 skips the 3 marker bytes and lands on the pad byte.
                regfile.Seek(regfile.Length - 4, SeekOrigin.Begin);
                regfile.Read(byt, 0, 1);
                char c = Encoding.Default.GetString(byt)[0];
                int encPad = c;
                byte[] publicKeyBytes = new byte[64];
                // The public key ends where the 12-byte trailer of pad, length and marker starts.
                regfile.Seek(regfile.Length - 64 - 12, SeekOrigin.Begin);
                regfile.Read(publicKeyBytes, 0, 64);
                // The key is always 64 hex characters (PadLeft(32) never pads it), so a leading
                // '0' is part of it.
                PublicKey = Encoding.Default.GetString(publicKeyBytes);
                string tempKarisikTarih = Helper.DecWithKey(PublicKey, xMka);
                // Only the text before the first "###" is taken as the mixed date to restore
                // _processDateTime.
                _processDateTime = Convert.ToDateTime(Helper.FixDate2(tempKarisikTarih.Split(new[] { "###" }, StringSplitOptions.None)[0]));

                byte[] headerlenght = new byte[8];
                regfile.Seek(regfile.Length - 12, SeekOrigin.Begin);
                regfile.Read(headerlenght, 0, 8);

                int ifl = Convert.ToInt32(ASCIIEncoding.ASCII.GetString(headerlenght));

                byte[] headerByte = new byte[ifl];
                regfile.Seek(0, SeekOrigin.Begin);
                regfile.Read(headerByte, 0, ifl);
                Header = Helper.DecWithKey(Encoding.Default.GetString(headerByte), xMka);
                // The current mailbox must be the sender or the recipient in the header; both
                // branches leave eMail as sender and DestEMailAdress as recipient, the same order
                // Encrypt hashed.
                string[] Haller = Header.Split(';');
                if (eMail == Haller[0])
                {
                    DestEMailAdress = Haller[1];
                }
                else if (eMail == Haller[1])
                {
                    DestEMailAdress = eMail;
                    eMail = Haller[0];
                }
                else
                {
                    // Nothing is written for another mailbox, so the file made above goes.
                    myfile.Close();
                    System.IO.File.Delete(_destinationFileNameWithPath);
                    return global::securKEY.Classes.Messages.NotAuthorized();
                }

                // With the recovered date and addresses this reproduces the IslemKey used by
                // Encrypt.
                GenerateKeys();

                AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
                aes.BlockSize = 128;
                aes.KeySize = 256;
                aes.IV = Encoding.Default.GetBytes("86706F87D9146EF8");
                aes.Key = Encoding.Default.GetBytes(IslemKey);
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;

                byte[] b = new byte[128];
                long remaining = regfile.Length;
                regfile.Seek(ifl, SeekOrigin.Begin); // header kadar git
                while (regfile.Read(b, 0, b.Length) > 0)
                {
                    // remaining holds the bytes left before the read just done; only reads
                    // starting more than 108 bytes (trailer, public key and 32) from the end are
                    // decrypted, so trailer bytes are never written out.
                    if (remaining > 12 + 64 + 32)
                    {
                        using (ICryptoTransform ct = aes.CreateDecryptor())
                        {
                            byte[] ot = ct.TransformFinalBlock(b, 0, b.Length);
                            myfile.Write(ot, 0, b.Length);
                        }
                    }
                    remaining = (regfile.Length - regfile.Position);
                }

                // Cuts the zero bytes Encrypt added to the last block, e.g. 384 minus 84 gives
                // back 300.
                myfile.SetLength(myfile.Length - encPad);

                myfile.Close();
                regfile.Close();
                Helper.ProgressFormClose();
                return _destinationFileNameWithPath;
            }
            catch (Exception ex)
            {
                myfile.Close();
                regfile.Close();
                Helper.ProgressFormClose();
                return "Error: " + ex.Message;

            }
            finally
            {
                // Runs after every return as well, so the progress form and streams are closed
                // again here.
                Helper.ProgressFormClose();
                myfile.Close();
                regfile.Close();
            }

        }

        /// <summary>
        /// Besides the status, sets _destinationFileName for the direction the file will go.
        /// </summary>
        private FileStatus isCrypted()
        {
            try
            {
                byte[] btIslemTipi;
                BinaryReader br;

                using (br = new BinaryReader(System.IO.File.Open(File.FullName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // A file shorter than 3 bytes makes the seek throw, which ends in isOccupied,
                    // as does a locked file.
                    br.BaseStream.Seek((br.BaseStream.Length - 3), SeekOrigin.Begin);
                    btIslemTipi = br.ReadBytes(3);
                }
                br.Close();

                if (btIslemTipi.Length == 0)
                {
                    return FileStatus.isNull;
                }
                else if (btIslemTipi[0] == 75 && btIslemTipi[1] == 69 && btIslemTipi[2] == 89)
                {
                    _destinationFileName = WithoutKey(FFile.Name);
                    return FileStatus.isEncrypted;

                }
                else if (btIslemTipi[0] == 77 && btIslemTipi[1] == 69 && btIslemTipi[2] == 89)
                {
                    _destinationFileName = FFile.Name;
                    _destinationFileName = _destinationFileName.Substring(2);
                    _destinationFileName = _destinationFileName.Substring(_destinationFileName.IndexOf("__") + 2);
                    _destinationFileName = WithoutKey(_destinationFileName);
                    return FileStatus.isEncrypted;
                }
                else
                {
                    // Unmarked files are plain and get "key" appended for their protected copy.
                    _destinationFileName = FFile.Name + "key";
                    return FileStatus.isDecrypted;
                }
            }
            catch (Exception)
            {
                return FileStatus.isOccupied;
            }
        }

        /// <summary>
        /// The name without the "key" that protecting appended: only its last occurrence goes.
        /// </summary>
        private static string WithoutKey(string name)
        {
            // "report.key.txtkey" keeps its first "key" and becomes "report.key.txt".
            int at = name.LastIndexOf("key");
            return at < 0 ? name : name.Remove(at, 3);
        }
    }
}
