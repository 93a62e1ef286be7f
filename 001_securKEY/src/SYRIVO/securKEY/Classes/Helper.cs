/*
 * Provides static helpers that link the program to a native device library (Oky), convert between
 * text and hex, hash, pack dates into hex numbers, run symmetric ciphers and manage the progress
 * and language UI. Each device-backed cipher method first calls CreateSession, which stores a
 * login result in Program.Session. It then splits its hex text into 32-character chunks, passes
 * each chunk with that session to an Oky function and joins the returned hex strings. The managed
 * hex converters feed the "2" cipher variants. MixDate packs a date-time into a hex number, which
 * FixDate and FixDate2 unpack. TripleDES and AES helpers work without the device, using a
 * caller-supplied key.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Services.Description;
using System.Windows.Forms;
using System.Runtime.Remoting.Messaging;
using System.Globalization;
using SYRIVO.securKEY.Classes;
using securKEY;

namespace SYRIVO.securKEY.Classes
{
    public static class Helper
    {
        /// <summary>
        /// Returns false only when the serial read and the fallback login both return text starting
        /// with "OD_ERROR". A successful fallback login also replaces Program.Session, while a
        /// successful serial read leaves the session unchanged.
        /// </summary>
        public static bool isDevicePlugged()
        {
            string serial = Marshal.PtrToStringAnsi(Oky.OD_ReadSerial());
            if (serial.StartsWith("OD_ERROR"))
            {
                string res = Marshal.PtrToStringAnsi(Oky.OD_Login("0", Program.Device));
                if (res.StartsWith("OD_ERROR"))
                    return false;
                else
                {
                    Program.Session = res; return true;
                }
            }
            else return true;
        }
        public static bool SafeDelete(string fileName)
        {
            // Builds a new Killer for every call and returns its result unchanged.
            return new global::securKEY.Classes.Killer().SafeDelete(fileName);
        }
        public static string CreateSession()
        {
            // Stores the login result in Program.Session without checking it. Every device cipher
            // method below calls this first, so each one runs under the session value current at
            // that moment.
            string ses = Marshal.PtrToStringAnsi(Oky.OD_Login("0", Program.Device));
            Program.Session = ses;
            return ses;
        }

        /// <summary>
        /// The writer is flushed but not disposed, because disposing it would close the returned
        /// stream. Position is reset to 0 so the caller reads from the first byte.
        /// </summary>
        public static MemoryStream ToStream(this string str)
        {
            var stream = new MemoryStream();
            var streamWriter = new StreamWriter(stream);

            streamWriter.Write(str);
            streamWriter.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Only the first open form titled "FormGif" is handled, and only on the Invoke branch,
        /// meaning when that form lives on a thread other than the caller's. The method returns
        /// right after the close, so it never goes on enumerating OpenForms after the collection
        /// changes.
        /// </summary>
        public static void ProgressFormClose()
        {
            try
            {
                FormCollection fc = Application.OpenForms;
                foreach (var item in fc)
                {
                    if (item is Form)
                        if (((Form)item).Text == "FormGif")
                        {
                            if (((Form)item).InvokeRequired)
                            {
                                ((Form)item).Invoke(new MethodInvoker(delegate() { ((Form)item).Close(); }));
                                return;
                            }
                        }
                }
            }
            catch (Exception exp)
            {
                // Errors are shown to the user and not rethrown, so callers always continue.
                MessageBox.Show(exp.Message);
            }
        }

        public static void ProgressFormShow()
        {
            // The form is created and shown on a task thread, which is why ProgressFormClose has
            // to marshal through Invoke. ShowDialog blocks this task until the form closes, so
            // BringToFront and the cancellation check run only after that. If Program.ct is
            // already cancelled before the task starts, the task never runs.
            Task.Factory.StartNew(() =>
            {
                FormGif fg = new FormGif();
                fg.ShowDialog();
                fg.BringToFront();
                if (Program.ct.IsCancellationRequested)
                {
                    fg.Close();
                }
            }, Program.ct);
        }

        /// <summary>
        /// Writes the full content of the file at perde and then the file at perdelenecek into
        /// perdeli, which is created or truncated, and returns the perdeli path. On any exception
        /// it returns "Error: " plus the message, so callers have to check the prefix.
        /// </summary>
        public static string Perdele(string perdelenecek, string perde, string perdeli) //perdelenecek:metin perde:scrpaz perdeli:metinli
        {
            try
            {
                FileStream fsPerde = new FileStream(perde, FileMode.Open);
                FileStream fsPerdele = new FileStream(perdelenecek, FileMode.Open);
                FileStream fsPerdeli = new FileStream(perdeli, FileMode.Create);

                byte[] buffer = new byte[128];
                int length = 0;

                long fii = fsPerdele.Length;
                // The second file is read through a buffer sized to its whole length.
                byte[] barr = new byte[fii];

                while ((length = fsPerde.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fsPerdeli.Write(buffer, 0, length);
                    Array.Clear(buffer, 0, 128);
                }
                while ((length = fsPerdele.Read(barr, 0, barr.Length)) > 0)
                {
                    fsPerdeli.Write(barr, 0, length);
                }

                fsPerde.Close();
                fsPerdele.Close();
                fsPerdeli.Close();

                return perdeli;
            }
            catch (Exception hata)
            {
                return "Error: " + hata.Message;
            }
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, so the output is twice the byte count: "AB"
        /// in ASCII gives "4142".
        /// </summary>
        public static string ConvertStringToHex(string input, Encoding encoding)
        {
            byte[] stringBytes = encoding.GetBytes(input);
            StringBuilder sbBytes = new StringBuilder(stringBytes.Length * 2);
            foreach (byte b in stringBytes)
            {
                sbBytes.AppendFormat("{0:X2}", b);
            }
            return sbBytes.ToString();
        }

        /// <summary>
        /// Reads the hex two digits at a time, so "4142" gives bytes 0x41 and 0x42 and then "AB"
        /// under ASCII. With an odd length, Substring throws on the last single digit.
        /// </summary>
        public static string ConvertHexToString(string hexInput, Encoding encoding)
        {
            int numberChars = hexInput.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexInput.Substring(i, 2), 16);
            }
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Left-pads a single character to two, so "7" becomes "07". Empty or longer strings come
        /// back unchanged.
        /// </summary>
        public static string RakamDuzenle(string rakam)
        {
            if (rakam.Length == 1)
                rakam = "0" + rakam;
            return rakam;
        }
        /// <summary>
        /// Each hex pair becomes one char with that code (0 to 255) directly, with no Encoding, so
        /// "41" gives "A". An odd length makes Substring throw.
        /// </summary>
        public static string ConvertHexToString(string HexValue)
        {
            string StrValue = "";
            while (HexValue.Length > 0)
            {
                StrValue += System.Convert.ToChar(System.Convert.ToUInt32(HexValue.Substring(0, 2), 16)).ToString();
                HexValue = HexValue.Substring(2, HexValue.Length - 2);
            }
            return StrValue;

        }
        /// <summary>
        /// Hashes the ASCII bytes of input with SHA-256 and decodes the 32 hash bytes back as ASCII
        /// characters, not as hex digits.
        /// </summary>
        public static string GetHash(string input)
        {
            SHA256Managed hashstring = new SHA256Managed();
            byte[] hash;
            var byteEnc = ASCIIEncoding.ASCII.GetBytes(input);
            hash = hashstring.ComputeHash(byteEnc);
            return ASCIIEncoding.ASCII.GetString(hash);
        }
        /// <summary>
        /// ToArray takes the whole stream content no matter where Position is. The result is a new
        /// stream at position 0 that holds the 32 hash bytes.
        /// </summary>
        public static MemoryStream GetHash(MemoryStream input)
        {
            SHA256Managed hashstring = new SHA256Managed();
            byte[] hash;
            var byteEnc = input.ToArray();
            hash = hashstring.ComputeHash(byteEnc);
            return new MemoryStream(hash);
        }
        /// <summary>
        /// Hashes the UTF-16LE bytes (Encoding.Unicode) and returns 64 lowercase hex digits, so its
        /// output differs from GetHash(string) for the same text.
        /// </summary>
        public static string getHashSha256(string text)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            SHA256Managed hashstring = new SHA256Managed();
            byte[] hash = hashstring.ComputeHash(bytes);
            string hashString = string.Empty;
            foreach (byte x in hash)
            {
                hashString += String.Format("{0:x2}", x);
            }
            return hashString;
        }
        /// <summary>
        /// Joins the whole-day OLE date count with a 13-digit HHmmssfffffff time and writes the
        /// result as lowercase hex. For example, 43831 (1 Jan 2020) and "1230450000000" give the
        /// 18-digit number 438311230450000000, which fits in Int64. FixDate expects exactly five
        /// day digits, which holds for dates from about 1927 to 2173.
        /// </summary>
        public static string MixDate(DateTime tarih)
        {
            var tarih1 = tarih.Date.ToOADate().ToString();
            var tarih2 = tarih.ToString("HHmmssfffffff");

            var tarihbirlesik = tarih1 + tarih2;
            return Int64.Parse(tarihbirlesik).ToString("x");
        }
        /// <summary>
        /// Expects six yyMMdd digits followed by at least 13 time digits, the form FixDate returns.
        /// Shorter input makes Substring throw.
        /// </summary>
        public static string MixDate(string tarih)
        {
            var tarih1 = DateTime.ParseExact(tarih.Substring(0, 6), "yyMMdd", CultureInfo.CurrentCulture).Date.ToOADate().ToString();
            var tarih2 = tarih.Substring(6, 13);

            var tarihbirlesik = tarih1 + tarih2;
            return Int64.Parse(tarihbirlesik).ToString("x");
        }
        /// <summary>
        /// Reverses MixDate by parsing the hex, splitting the decimal digits into a 5-digit day
        /// count and a 13-digit time, and rebuilding the date. 438311230450000000 gives 01.01.2020
        /// 12:30:45, and the fractional seconds are dropped.
        /// </summary>
        public static DateTime FixDate2(string FixedDate)
        {
            var tarihfix = Int64.Parse(FixedDate, System.Globalization.NumberStyles.AllowHexSpecifier);
            var tarih1 = tarihfix.ToString().Substring(0, 5);
            var tarih2 = tarihfix.ToString().Substring(5, 13);
            var tarih3 = DateTime.FromOADate(Convert.ToDouble(tarih1));
            var tarih4 = tarih3.Date.ToString("dd.MM.yyyy") + " " + tarih2.Substring(0, 2) + ":" + tarih2.Substring(2, 2) + ":" + tarih2.Substring(4, 2);

            return DateTime.ParseExact(tarih4, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Returns yyMMdd plus the 13 time digits, for example "2001011230450000000", so
        /// MixDate(FixDate(h)) returns h.
        /// </summary>
        public static string FixDate(string FixedDate)
        {
            var tarihfix = Int64.Parse(FixedDate, System.Globalization.NumberStyles.AllowHexSpecifier);
            var tarih1 = tarihfix.ToString().Substring(0, 5);
            var tarih2 = tarihfix.ToString().Substring(5, 13);
            var tarih3 = DateTime.FromOADate(Convert.ToDouble(tarih1));
            var tarih4 = tarih3.Date.ToString("yyMMdd") + tarih2;
            return tarih4;
        }
        /// <summary>
        /// Pads the input toward a multiple of 32 characters with "###" followed by '#'. Length 10
        /// gives ekle 22, then 13 characters after "###", then padding to 13+22-3 = 32. When ekle
        /// is 1 or 2, the three marks already pass the target, so PadRight does nothing and the
        /// length ends up at the original plus 3.
        /// </summary>
        public static string EncWithKey(string input, string xMka)
        {
            CreateSession();
            int reminder = input.Length % 32;
            int ekle = 0;
            if (reminder > 0)
                ekle = 32 - reminder;
            if (ekle > 0)
                input += "###";
            input = input.PadRight(input.Length + ekle - 3, '#');
            String hex = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(input));

            string hexencrypted = "";
            // The loop sends a chunk only while more than 32 digits remain, so a final chunk of
            // exactly 32 goes through the tail branch. A shorter tail is padded with 'F'.
            while (hex.Length > 32)
            {
                String hexgonderilecek = hex.Substring(0, 32);
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, hexgonderilecek));
                hex = hex.Substring(32, hex.Length - 32);
            }
            if (hex.Length > 0)
            {
                hex = hex.PadRight(32, 'F');
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, hex));
            }
            return hexencrypted;
        }
        /// <summary>
        /// Input must be hex. Chunks are sent 32 digits at a time, a short tail is padded with '0',
        /// and the joined hex is turned back into text by OD_HexToStr. The '#' padding added by
        /// EncWithKey is not removed here.
        /// </summary>
        public static string DecWithKey(string input, string xMka)
        {
            CreateSession();
            var x = input;
            String hexdecrypted = "";
            while (x.Length > 32)
            {
                String hexgonderilecek = x.Substring(0, 32);
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, hexgonderilecek));

                x = x.Substring(32, x.Length - 32);
            }
            if (x.Length > 0)
            {
                x = x.PadRight(32, '0');
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, x));
            }
            return Marshal.PtrToStringAnsi(Oky.OD_HexToStr(hexdecrypted));
        }
        /// <summary>
        /// reminder is always between 1 and 16, and 16 when the length is already a multiple, so
        /// ";" is always appended. '#' then fills the text to the original length plus reminder:
        /// length 20 gives reminder 12, then 21 characters, then 32. With single-byte
        /// Encoding.Default, each 16 characters become exactly one 32-digit block.
        /// </summary>
        public static string EncWithKey2(string input, string xMka)
        {
            CreateSession();
            int reminder = 16 - (input.Length % 16);
            if (reminder > 0)
                input += ";";

            input = input.PadRight(input.Length + reminder - 1, '#');
            String hex = ConvertStringToHex(input, Encoding.Default);
            string hexencrypted = "";
            while (hex.Length > 32)
            {
                String hexgonderilecek = hex.Substring(0, 32);
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, hexgonderilecek));
                hex = hex.Substring(32, hex.Length - 32);
            }
            if (hex.Length > 0)
            {
                hex = hex.PadRight(32, 'F');
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, hex));
            }
            // The cipher hex is turned back into bytes and decoded with Encoding.Default, so the
            // result holds the cipher bytes as characters, not readable text.
            return ConvertHexToString(hexencrypted, Encoding.Default);
        }
        /// <summary>
        /// Reverses EncWithKey2 by taking the Encoding.Default bytes of the cipher string as hex,
        /// decrypting in 32-digit chunks with a '0'-padded tail and decoding the result. The ";"
        /// and '#' padding stay in the returned string.
        /// </summary>
        public static string DecWithKey2(string input, string xMka)
        {
            CreateSession();
            String x = ConvertStringToHex(input, Encoding.Default);
            String hexdecrypted = "";
            while (x.Length > 32)
            {
                String hexgonderilecek = x.Substring(0, 32);
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, hexgonderilecek));

                x = x.Substring(32, x.Length - 32);
            }
            if (x.Length > 0)
            {
                x = x.PadRight(32, '0');
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, x));
            }
            return ConvertHexToString(hexdecrypted, Encoding.Default);
        }

        /// <summary>
        /// Input must already be hex. Each 32-digit chunk goes to OD_EncWithMemoryKey, which takes
        /// no key argument, and a short tail is padded with '0'.
        /// </summary>
        public static string EncryptWithOKey(string input)
        {
            CreateSession();
            String x = input;
            String hexencrypted = "";
            while (x.Length > 32)
            {
                String hex = x.Substring(0, 32);
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithMemoryKey(Program.Session, hex));
                x = x.Substring(32, x.Length - 32);
            }
            if (x.Length > 0)
            {
                x = x.PadRight(32, '0');
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithMemoryKey(Program.Session, x));
            }
            return Marshal.PtrToStringAnsi(Oky.OD_HexToStr(hexencrypted));
        }
        /// <summary>
        /// When hexmi is false, the text is first hex-encoded by OD_StrToHex. Chunking and '0' tail
        /// padding match the single-argument overload.
        /// </summary>
        public static string EncryptWithOKey(string input, bool hexmi)
        {
            CreateSession();
            string x = "";
            if(hexmi)//önceden hexe çevrilmiş
            {
                x = input;
            }
            else
            {
                x = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(input));
            }
            String hexencrypted = "";
            while (x.Length > 32)
            {
                String hex = x.Substring(0, 32);
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithMemoryKey(Program.Session, hex));
                x = x.Substring(32, x.Length - 32);
            }
            if (x.Length > 0)
            {
                x = x.PadRight(32, '0');
                hexencrypted += Marshal.PtrToStringAnsi(Oky.OD_EncWithMemoryKey(Program.Session, x));
            }
            return Marshal.PtrToStringAnsi(Oky.OD_HexToStr(hexencrypted));
        }
        public static string DecryptWithOKey(string input)
        {
            CreateSession();
            // Sends the whole input in one call with no chunking and returns the native result
            // without the OD_HexToStr step that the overload below applies.
            return Marshal.PtrToStringAnsi(Oky.OD_DecWithMemoryKey(Program.Session, input));
        }
        /// <summary>
        /// Mirrors EncryptWithOKey(input, hexmi). It chunks the hex into 32-digit pieces, pads the
        /// tail with '0', and converts the joined hex back to text.
        /// </summary>
        public static string DecryptWithOKey(string input, bool hexmi)
        {
            CreateSession();
            string x = "";
            if (hexmi)//önceden hexe çevrilmiş
            {
                x = input;
            }
            else
            {
                x = Marshal.PtrToStringAnsi(Oky.OD_StrToHex(input));
            }
            String hexdecrypted = "";
            while (x.Length > 32)
            {
                String hex = x.Substring(0, 32);
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithMemoryKey(Program.Session, hex));
                x = x.Substring(32, x.Length - 32);
            }
            if (x.Length > 0)
            {
                x = x.PadRight(32, '0');
                hexdecrypted += Marshal.PtrToStringAnsi(Oky.OD_DecWithMemoryKey(Program.Session, x));
            }
            return Marshal.PtrToStringAnsi(Oky.OD_HexToStr(hexdecrypted));
        }

        /// <summary>
        /// Sets the current thread's UI culture and then reapplies form resources to each top-level
        /// control by its Name. Nested child controls are not visited, and DataGridView columns are
        /// reapplied under the culture just set on the thread.
        /// </summary>
        public static void ChangeLanguage(string lang, System.Windows.Forms.Form form)
        {
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(lang);

            System.Threading.Thread.CurrentThread.CurrentUICulture =culture;
            foreach (Control ctrl in form.Controls)
            {
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(form.GetType());
                resources.ApplyResources(ctrl, ctrl.Name, culture);
                if (ctrl.GetType() == typeof(DataGridView))
                {
                    DataGridView dt = (DataGridView)ctrl;
                    foreach ( DataGridViewColumn col in dt.Columns)
                    {
                        resources.ApplyResources(col, col.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Encrypts with TripleDES in ECB mode with PKCS7 padding, not with MD5. MD5 only derives
        /// the key: with useHashing, the key becomes the 16-byte MD5 of its UTF-8 bytes. Without
        /// hashing, the UTF-8 key must be a valid TripleDES key length (16 or 24 bytes), or the Key
        /// setter throws. The output is Base64.
        /// </summary>
        public static string EncryptMD5(string toEncrypt, bool useHashing, string key)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                keyArray = hashMD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashMD5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// Needs the same key and useHashing value as EncryptMD5. Invalid Base64 throws in
        /// FromBase64String, and a wrong key usually fails the PKCS7 padding check with a
        /// CryptographicException.
        /// </summary>
        public static string DecryptMD5(string cipherString, bool useHashing, string key)
        {

            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashMD5 = new MD5CryptoServiceProvider();
                keyArray = hashMD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashMD5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Uses AES-256 in CBC mode with no padding and a fixed IV. The key must be exactly 32
        /// ASCII characters, or the Key setter throws.
        /// </summary>
        public static MemoryStream Encrypt(string input, string key)
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                var aesCP = new AesCryptoServiceProvider();
                aesCP.BlockSize = 128;
                aesCP.KeySize = 256;
                aesCP.IV = ASCIIEncoding.ASCII.GetBytes("86706F87D9146EF8");
                aesCP.Key = ASCIIEncoding.ASCII.GetBytes(key);
                aesCP.Mode = CipherMode.CBC;
                aesCP.Padding = PaddingMode.None;

                MemoryStream inputStream = input.ToStream();
                byte[] buffer = new byte[128];
                int length = 0;
                int aa = 0;
                // The UTF-8 text is read in 128-byte pieces, and each piece is encrypted with a
                // fresh encryptor, so the CBC chain restarts from the same IV every 128 bytes. The
                // buffer is cleared after each piece, so a short last piece is encrypted
                // zero-filled. 200 ASCII characters give two pieces and 256 output bytes.
                while ((length = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    using (ICryptoTransform crypto = aesCP.CreateEncryptor())
                    {
                        byte[] barr = crypto.TransformFinalBlock(buffer, 0, buffer.Length);
                        ms.Write(barr, 0, buffer.Length);
                        if (length < 128)
                        {
                            aa = 128 - length;
                        }
                        Array.Clear(buffer, 0, 128);
                    }
                }

                // The stream is returned with Position at its end, so a reader such as Decrypt
                // needs it rewound first.
                return ms;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads sourceStream from its current Position in 128-byte pieces and decrypts each with a
        /// fresh decryptor, matching Encrypt's per-piece chaining. The zero fill from Encrypt's
        /// last piece stays in the output, and the returned stream's Position is at its end.
        /// </summary>
        public static MemoryStream Decrypt(MemoryStream sourceStream, string key)
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                var aesCP = new AesCryptoServiceProvider();
                aesCP.BlockSize = 128;
                aesCP.KeySize = 256;
                aesCP.IV = ASCIIEncoding.ASCII.GetBytes("86706F87D9146EF8");
                aesCP.Key = ASCIIEncoding.ASCII.GetBytes(key);
                aesCP.Mode = CipherMode.CBC;
                aesCP.Padding = PaddingMode.None;
                byte[] buffer = new byte[128];
                while (sourceStream.Read(buffer, 0, buffer.Length) > 0)
                {
                    using (ICryptoTransform crypto = aesCP.CreateDecryptor())
                    {
                        var barr = crypto.TransformFinalBlock(buffer, 0, buffer.Length);
                        ms.Write(barr, 0, buffer.Length);
                    }
                }
                return ms;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
