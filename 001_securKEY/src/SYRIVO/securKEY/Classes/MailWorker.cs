/*
 * Encrypts and decrypts a PipeMail's HTML body and attachments with AES, where the AES key comes
 * from a chain of Oky encryptions of a header hash and a timestamp. The constructor marks Program
 * busy and reads key material, license dates and a licensed address from protected memory.
 * Assigning mail hashes the header, derives the key chain and starts crMail with the addressing
 * fields. Encrypt checks the clock and license, writes ciphertext plus a trailer into crMail and
 * records the processing time. Decrypt reads the trailer back, recovers the timestamp, rebuilds
 * the same key and fills crMail with plaintext; Dispose clears the busy flag.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using Program = global::securKEY.Program;

namespace SYRIVO.securKEY.Classes
{
    /// <summary>
    /// Instances are single-use: construct, assign mail, call Encrypt or Decrypt, then read crMail
    /// and Dispose. Every key field below is filled by the mail setter, and both Encrypt and
    /// Decrypt read them without checking, so they fail if mail was never assigned.
    /// </summary>
    class MailWorker:IDisposable
    {
        /// <summary>
        /// The input mail; it is read by Encrypt and Decrypt and is never changed by them.
        /// </summary>
        PipeMail _fMail = null;
        /// <summary>
        /// The output mail, recreated on every mail assignment; Encrypt and Decrypt only append to
        /// its lists and set HTMLBody.
        /// </summary>
        public PipeMail crMail;
        /// <summary>
        /// Set from DateTime.Now in GetTaslakPublicKey when encrypting, and overwritten in Decrypt
        /// with the time recovered from the trailer.
        /// </summary>
        DateTime ProcessDateTime;
        string ProcessDateTimeHex;
        /// <summary>
        /// The hex form of the two protected memory slots with its first 32 hex characters dropped;
        /// it is the key argument of every OD_EncWithKey and OD_DecWithKey call.
        /// </summary>
        string xMka;

        string KimlikKey;
        string TaslakPublicKey;
        string TaslakKey;
        string IslemKey;        
        /// <summary>
        /// Exactly 16 bytes of this value go into the trailer, which is why the mail setter keeps
        /// regenerating keys until it is at least 16 characters long.
        /// </summary>
        string PublicKey;

        /// <summary>
        /// From, To, CC and Subject joined with semicolons; both the authorization hash and the
        /// licensed-address check are based on it.
        /// </summary>
        string Header;
        string OzetHeader;

        #region PROPERTIES
        public PipeMail mail
        {
            // Assigning a mail has side effects beyond storing it, so set it exactly once per
            // instance, before Encrypt or Decrypt.
            get { return _fMail; }

            set
            {
                _fMail = value;
                // A null CC or Subject becomes an empty string in this concatenation, so mails
                // that differ only by a null versus an empty field give the same header and hash.
                Header = _fMail.From + ";" + _fMail.To + ";" + _fMail.CC + ";" + _fMail.Subject;
                OzetHeader = Helper.GetHash(Header);
                // GenerateKeys must run after OzetHeader is set, because the first key in the
                // chain encrypts that hash.
                GenerateKeys();

                // Each retry calls DateTime.Now again, so a new timestamp and a new key chain are
                // produced until PublicKey reaches the 16 characters that Encrypt writes.
                while (PublicKey.Length < 16)
                {
                    GenerateKeys();
                }

                // Attachments and the body are left out here; Encrypt or Decrypt fill them in.
                crMail = new PipeMail();
                crMail.To = _fMail.To;
                crMail.BCC = _fMail.BCC;
                crMail.CC = _fMail.CC;
                crMail.Subject = _fMail.Subject;
            }
        }

        /// <summary>
        /// The order matters: TaslakKey concatenates the two keys before it, IslemKey encrypts
        /// TaslakKey, and PublicKey encrypts TaslakPublicKey.
        /// </summary>
        private void GenerateKeys()
        {
            KimlikKey = GetKimlikKey();
            TaslakPublicKey = GetTaslakPublicKey();
            TaslakKey = GetTaslakKey();
            IslemKey = GetIslemKey();            
            PublicKey = GetPublicKey();
        }
        #endregion

        string mka = "";
        string eMail = "";
        string MailLicStartDate = "";
        string MailLicEndDate = "";
        string MailLicLastProcDate = "";

        /// <summary>
        /// Program.busy stays true until Dispose is called, so a MailWorker that is never disposed
        /// leaves the flag set.
        /// </summary>
        public MailWorker()
        {
            Program.busy = true;
            Helper.CreateSession();

            // The two slot values are joined before the hex conversion, so xMka depends on both of
            // them.
            mka = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "3", Program.Pin, Program.Key)) +
                  System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "4", Program.Pin, Program.Key));

            xMka = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_StrToHex(mka)).Substring(32);

            // The three slot values are concatenated before trimming, so padding is removed only
            // from the ends of the combined address.
            eMail = (System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "30", Program.Pin, Program.Key)) +
                    System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "31", Program.Pin, Program.Key)) +
                    System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "32", Program.Pin, Program.Key))).Trim();            

            // The three dates stay as raw strings here; Encrypt and Decrypt parse them when they
            // are needed.
            MailLicStartDate = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "33", Program.Pin, Program.Key));
            MailLicEndDate = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "34", Program.Pin, Program.Key));
            MailLicLastProcDate = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "35", Program.Pin, Program.Key));                  
        }

        #region DISPOSE
        /// <summary>
        /// Only the busy flag is reset; no Oky session or memory is released here.
        /// </summary>
        public void Dispose()
        {
            Program.busy = false;
        }
        #endregion
        #region GETKEYS
        /// <summary>
        /// The identity part of the key chain depends only on the header hash, so Decrypt can
        /// rebuild it from the mail header without reading the trailer.
        /// </summary>
        private string GetKimlikKey()
        {
            //Kimlik Key=Bakır Anahtar Kodu

            return EncWithKey(OzetHeader);
        }

        /// <summary>
        /// This method has side effects: it also sets ProcessDateTime and ProcessDateTimeHex, so
        /// each call moves the encryption time forward.
        /// </summary>
        public string GetTaslakPublicKey()
        {
            //Taslak Public Key        

            ProcessDateTime = DateTime.Now;

            string dh = MixDate(ProcessDateTime);
            // FixDate turns the hex back into yyMMdd plus 13 time digits, 19 characters in all,
            // which are left-padded with zeros to 32.
            ProcessDateTimeHex = FixDate(dh).PadLeft(32, '0');
            string ret = EncWithKey(dh);
            return ret;
        }

        /// <summary>
        /// The time-dependent part comes first and the header-dependent part second; Decrypt
        /// rebuilds the key in this same order.
        /// </summary>
        private string GetTaslakKey()
        {
            //Taslak Key
            return TaslakPublicKey + KimlikKey;
        }

        /// <summary>
        /// The hash string becomes the AES key bytes, so its Encoding.Default byte count must be a
        /// valid AES key length, or the AES.Key assignment throws.
        /// </summary>
        private string GetIslemKey()
        {
            //İşlem Key        
            return Helper.GetHash(EncWithKey(TaslakKey));
        }

        /// <summary>
        /// Encrypting TaslakPublicKey a second time gives the value stored in the trailer; Decrypt
        /// applies DecWithKey twice to get back to the mixed date.
        /// </summary>
        public string GetPublicKey()
        {
            //Public Key        

            return EncWithKey(TaslakPublicKey);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one left-pads the result with spaces to at least
        /// 16 characters.
        /// </summary>
        public string GetPublicKey(string taslakPublicKey)
        {
            //Public Key        

            return EncWithKey(taslakPublicKey).PadLeft(16);
        }
        #endregion

        #region WITH KEY WORKS

        /// <summary>
        /// The input is hex-encoded and cut into 32-hex-character pieces, each encrypted with xMka,
        /// and the joined hex is turned back into a string. For 40 hex characters, one full piece
        /// is encrypted and the last 8 are right-padded with '0' to make a second piece.
        /// </summary>
        private string EncWithKey(string input)
        {
            Helper.CreateSession();
            string s = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_StrToHex(input));

            string ret = "";
            // The test is > 32, so an input of exactly 32 hex characters skips the loop and is
            // handled by the tail branch, which adds no padding.
            while (s.Length > 32)
            {
                string t = s.Substring(0, 32);
                ret += System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, t));
                s = s.Substring(32, s.Length - 32);
            }
            if (s.Length > 0)
            {
                // The zero padding is not removed afterwards, so outputs always cover whole
                // 32-character pieces.
                string u = s.PadRight(32, '0');
                ret += System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, xMka, u));
            }
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_HexToStr(ret));
        }

        /// <summary>
        /// Mirrors EncWithKey piece by piece with OD_DecWithKey; any zero padding added during
        /// encryption stays in the result.
        /// </summary>
        private string DecWithKey(string input)
        {
            Helper.CreateSession();
            string s = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_StrToHex(input));

            string ret = "";
            while (s.Length > 32)
            {
                string t = s.Substring(0, 32);
                ret += System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, t));
                s = s.Substring(32, s.Length - 32);
            }
            if (s.Length > 0)
            {
                string u = s.PadRight(32, '0');
                ret += System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_DecWithKey(Program.Session, xMka, u));
            }

            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_HexToStr(ret));
        }
        #endregion

        #region MIXED DATE WORKS

        /// <summary>
        /// The inverse of FixDate: it takes yyMMdd followed by 13 time digits and gives the same
        /// hex that MixDate(DateTime) produces for that moment.
        /// </summary>
        private string MixDate(string tarih)
        {
            //Tarihi Karıştırır: EncWithKey için otomotik sonuç üretmek için        
            //gün ayı yıl tersten ise bölünüp toplanır, toplama işlemi saliseyi içermediği için
            //örtüşme olmaz ancak həzelli sonuçlar olmuştur, tuhaf sonuçların önlenmesi için
            //toplama yerine concat yapılıyor

            string gun;
            string salise;
            string yy;

            // Only the first six characters are used for the date, and the string must contain at
            // least 19 characters or Substring throws.
            DateTime tarih2 = DateTime.ParseExact(tarih.Substring(0, 6), "yyMMdd",
                System.Globalization.CultureInfo.CurrentCulture);
            tarih2 = tarih2.Date;

            // The date has no time part, so ToOADate gives a whole day number, and its string has
            // no decimal separator.
            gun = tarih2.ToOADate().ToString();
            salise = tarih.Substring(6, 13);

            yy = gun + salise;
            // The joined digits are parsed as a decimal Int64 and written as lowercase hex.
            yy = Int64.Parse(yy).ToString("x");

            return yy;

        }

        private string MixDate(DateTime tarih)
        {
            //Tarihi Karıştırır: EncWithKey için otomotik sonuç üretmek için        
            //gün ayı yıl tersten ise bölünüp toplanır, toplama işlemi saliseyi içermediği için
            //örtüşme olmaz ancak həzelli sonuçlar olmuştur, tuhaf sonuçların önlenmesi için
            //toplama yerine concat yapılıyor

            string gun = tarih.Date.ToOADate().ToString();
            // Seven fraction digits keep full tick precision, giving 13 digits for the time of
            // day.
            string salise = tarih.ToString("HHmmssfffffff");
            // Worked example: a day number of 45000 at 13:45:30.1234567 gives 45000 followed by
            // 1345301234567, an 18-digit number that fits in Int64.
            string yy = gun + salise;
            string ret = Int64.Parse(yy).ToString("x");
            return ret;
        }

        /// <summary>
        /// Reverses MixDate(DateTime) but keeps only hours, minutes and seconds, so the recovered
        /// time has no fractional seconds.
        /// </summary>
        private DateTime FixDate2(string FixedDate)
        {
            long st = Int64.Parse(FixedDate, System.Globalization.NumberStyles.AllowHexSpecifier);
            // This assumes the decimal form has a 5-digit day number followed by 13 time digits;
            // other lengths shift the fields or throw.
            string gun = st.ToString().Substring(0, 5);
            string salise = st.ToString().Substring(5, 13);
            DateTime tarih2 = DateTime.FromOADate(Convert.ToDouble(gun));

            // The result is rebuilt as text and parsed with the current culture, so parsing relies
            // on that culture reading dd.MM.yyyy HH:mm:ss.
            string dt = tarih2.Date.ToString("dd.MM.yyyy") + " " + salise.Substring(0, 2) + ":" +
                        salise.Substring(2, 2) + ":" + salise.Substring(4, 2);

            return DateTime.Parse(dt);
        }

        /// <summary>
        /// Turns the mixed hex into yyMMdd followed by the 13 time digits; for the example above
        /// that is the date of day 45000 followed by 1345301234567.
        /// </summary>
        private string FixDate(string FixedDate)
        {
            long st = Int64.Parse(FixedDate, System.Globalization.NumberStyles.AllowHexSpecifier);
            string gun = st.ToString().Substring(0, 5);
            string salise = st.ToString().Substring(5, 13);
            DateTime tarih2 = DateTime.FromOADate(Convert.ToDouble(gun));
            string ret = tarih2.Date.ToString("yyMMdd") + salise;
            return ret;
        }
        #endregion

        /// <summary>
        /// It returns "ok" on success and a message string otherwise; any exception inside the try
        /// block is returned as its message instead of being thrown.
        /// </summary>
        public string Encrypt()
        {
            /*AUTHENTICATOR HAZIRLANIYOR*/
            Helper.CreateSession();

            try
            {
                //ŞİFRELEME TARİHİ DOĞRULANIYOR
                DateTime mailLstPrc;
                try
                {
                    // The last processing date is parsed in Turkish culture, the format written
                    // back at the end of this method; a slot that cannot be parsed counts as an
                    // invalid license.
                    mailLstPrc = DateTime.Parse(MailLicLastProcDate, new System.Globalization.CultureInfo("tr-TR", false));
                }
                catch (Exception)
                {
                    return global::securKEY.Classes.Messages.LicenseNotValid();
                }

                // If the clock is earlier than the last recorded encryption, the request is
                // refused. The stored value has minute precision, so an encryption within the same
                // minute still passes.
                if (ProcessDateTime < mailLstPrc)
                {
                    return global::securKEY.Classes.Messages.SystemDateNotValid();
                }

                //LİSANS TARİHİ DOĞRULANIYOR
                DateTime licStart = DateTime.Parse(MailLicStartDate);
                // Start and end are parsed with the current culture, unlike the last processing
                // date.
                DateTime licEnd = DateTime.Parse(MailLicEndDate);

                // Both bounds are inclusive; any time outside them ends here.
                if ((ProcessDateTime >= licStart) &&
                    (ProcessDateTime <= licEnd))
                {

                }
                else
                {
                    return global::securKEY.Classes.Messages.MailLicenseEnded();
                }

                //ADRES BAKILIYOR                
                if (!Header.Contains(eMail))
                {
                    // This is a plain substring test on the joined header, so the licensed address
                    // may appear in From, To, CC or even Subject. An empty eMail matches any
                    // header.
                    return global::securKEY.Classes.Messages.MailLicenseAdressNotValid();
                }                

                /*AES ALGORITMASI YÜKLENEYROR*/
                AesCryptoServiceProvider AES = new AesCryptoServiceProvider();
                AES.BlockSize = 128;
                AES.KeySize = 256;

                /*AES'İN IV VE KEY VERILERI VERILIYOR*/
                AES.IV = System.Text.Encoding.Default.GetBytes("86706F87D9146EF8");
                // The same IV is used for every chunk of every stream, and Decrypt uses the same
                // IV.
                AES.Key = System.Text.Encoding.Default.GetBytes(IslemKey);

                /*MOD VE PADDİNG BICIMZI AYARLANIYOR*/
                AES.Mode = CipherMode.CBC;
                // With no padding, every input passed to the transform must be a multiple of 16
                // bytes; the 128-byte chunks below always are.
                AES.Padding = PaddingMode.None;

                /*HTML ŞİFRELENMEYE HAZIRLANIYOR*/
                MemoryStream msHTML = new MemoryStream(_fMail.HTMLBody);
                MemoryStream msHeader = new MemoryStream(System.Text.Encoding.Default.GetBytes(Header));
                MemoryStream msHeaderHash = new MemoryStream(System.Text.Encoding.Default.GetBytes(OzetHeader));

                /*ŞİFRELİ HTML YAZILIYOR*/
                MemoryStream encHTML = new MemoryStream();

                /*ŞİFRELİ HEADER YAZILIYOR*/
                MemoryStream encMS = new MemoryStream();

                /*ŞİFRELİ HEADER HASH YAZILIYOR*/
                MemoryStream encHdrHashMS = new MemoryStream();

                // Everything is processed in 128-byte chunks; the buffer is cleared after each
                // one, so a short final chunk is zero-filled before encryption.
                byte[] buf = new byte[128];
                int count = 0;

                // It holds how many zero bytes were added to the last HTML chunk. It stays 0 when
                // the body length is a multiple of 128, because only a short chunk sets it.
                byte[] ret = new byte[1];

                /*HTML İÇ BLOK ŞİFRELEME*/
                while ((count = msHTML.Read(buf, 0, buf.Length)) > 0)
                {
                    // A new encryptor is created for each chunk, so each 128-byte chunk is its own
                    // CBC run that starts from the shared IV.
                    using (ICryptoTransform encryptor = AES.CreateEncryptor())
                    {
                        byte[] enc = encryptor.TransformFinalBlock(buf, 0, buf.Length);
                        // Always 128 bytes are written, whatever count was. Example: a 300-byte
                        // body gives chunks of 128, 128 and 44, writes 384 bytes and sets the pad
                        // count to 84.
                        encHTML.Write(enc, 0, buf.Length);

                        if (count < 128)
                        {
                            ret[0] = (byte)(128 - count);
                        }

                        Array.Clear(buf, 0, 128);
                    }
                }

                // The pad count for the encrypted header, used in the trailer in the same way as
                // the HTML count.
                byte[] retMS = new byte[1];                

                /*HEADER İÇ BLOK ŞİFRELEME*/
                while ((count = msHeader.Read(buf, 0, buf.Length)) > 0)
                {
                    using (ICryptoTransform encryptor = AES.CreateEncryptor())
                    {
                        byte[] enc = encryptor.TransformFinalBlock(buf, 0, buf.Length);
                        encMS.Write(enc, 0, buf.Length);

                        if (count < 128)
                        {
                            retMS[0] = (byte)(128 - count);
                        }

                        Array.Clear(buf, 0, 128);
                    }
                }

                // The encrypted header length is always a multiple of 128; Decrypt uses it to find
                // where the header starts.
                Int64 hdrSize = encMS.Length;
                byte[] hdrSizeByte = new byte[8];
                // The length is stored as decimal digits in an 8-byte field with zero bytes after
                // them; for example, 256 becomes the three digit characters followed by five zero
                // bytes.
                System.Text.Encoding.Default.GetBytes(hdrSize.ToString())
                                   .CopyTo(hdrSizeByte, 0);

                byte[] retHdr= new byte[1];                
                // The header hash is encrypted in the same chunked way. Decrypt reads exactly one
                // 128-byte block of it, so the hash must fit in 128 bytes.
                while ((count = msHeaderHash.Read(buf, 0, buf.Length)) > 0)
                {
                    using (ICryptoTransform encryptor = AES.CreateEncryptor())
                    {
                        byte[] enc = encryptor.TransformFinalBlock(buf, 0, buf.Length);
                        encHdrHashMS.Write(enc, 0, buf.Length);

                        if (count < 128)
                        {
                            retHdr[0] = (byte)(128 - count);
                        }

                        Array.Clear(buf, 0, 128);
                    }
                }

                int i = 0;
                // AttachmentData and AttachmentName are walked in parallel through index i, so the
                // name list must be at least as long as the data list.
                foreach (byte[] bx in _fMail.AttachmentData)
                {
                    MemoryStream msAttachment = new MemoryStream(bx);
                    MemoryStream encAttachment = new MemoryStream();

                    #region İMZALAMA - İMZANIN EKLENMESİ

                    // A PNG image from the assembly resources is written in front of each
                    // encrypted attachment, and the output name is given a .png extension.
                    System.Resources.ResourceManager rsmg = new System.Resources.ResourceManager("securKEY.Properties.Resources", typeof(MailWorker).Assembly);
                    // A missing resource makes GetObject return null, and the Save call below then
                    // throws; the exception is returned as its message by the outer catch.
                    System.Drawing.Image img = (System.Drawing.Image)rsmg.GetObject("Outlook");
                    MemoryStream ms = new MemoryStream();                    
                    
                    img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                                        
                    byte[] byMs = ms.ToArray();

                    /*İMZA SIZMA KODU*/
                    encAttachment.Write(byMs, 0, byMs.Length);                   

                    #endregion

                    /*DOSYA BLOK ŞİFRELEME*/

                    byte[] retAttachment = new byte[1];

                    // The attachment bytes are encrypted with the same chunking and pad-count rule
                    // as the body.
                    while ((count = msAttachment.Read(buf, 0, buf.Length)) > 0)
                    {
                        using (ICryptoTransform encryptor = AES.CreateEncryptor())
                        {
                            byte[] enc = encryptor.TransformFinalBlock(buf, 0, buf.Length);
                            encAttachment.Write(enc, 0, buf.Length);

                            if (count < 128)
                            {
                                retAttachment[0] = (byte)(128 - count);
                            }

                            Array.Clear(buf, 0, 128);
                        }
                    }                    

                    string ext = Path.GetExtension(_fMail.AttachmentName[i]).TrimStart('.');
                    // The extension is left-padded with spaces to five characters, and only the
                    // first five bytes are written, so longer extensions are cut short.
                    ext = ext.PadLeft(5);
                    encAttachment.Write(System.Text.Encoding.Default.GetBytes(ext), 0, 5);
                    // Each attachment therefore ends with 6 bytes, 5 for the extension and 1 for
                    // the pad count, which Decrypt strips before decrypting.
                    encAttachment.Write(retAttachment, 0, 1);

                    crMail.AttachmentData.Add(encAttachment.ToArray());
                    crMail.AttachmentName.Add(Path.GetFileNameWithoutExtension(_fMail.AttachmentName[i]) + ".png");
                    // The pad count is also kept in a separate list alongside the attachment.
                    crMail.AttachmentRestBytes.Add(retAttachment);

                    i++;
                }

                /*ŞİFREDİLMİŞ EK KONTROLERİNİ HAZIRLAYAM Fİ*/

                byte[] Vendor = new byte[3];
                Vendor[0] = 75;
                Vendor[1] = 69;
                Vendor[2] = 89;

                // The trailer is appended after the encrypted body in this fixed order; Decrypt
                // finds every field by its offset from the end, so the order and sizes must not
                // change.
                encHTML.Seek(0, SeekOrigin.End);
                encHTML.Write(encMS.ToArray(), 0, encMS.ToArray().Length);
                encHTML.Write(encHdrHashMS.ToArray(), 0, encHdrHashMS.ToArray().Length);
                // Exactly 16 bytes of PublicKey are written; the mail setter guarantees at least
                // 16 characters.
                encHTML.Write(System.Text.Encoding.Default.GetBytes(PublicKey), 0, 16);
                encHTML.Write(ret, 0, ret.Length);
                encHTML.Write(retMS, 0, retMS.Length);
                encHTML.Write(retHdr, 0, retHdr.Length);
                // With a 128-byte hash block, the tail after the encrypted header is 128 + 16 + 1
                // + 1 + 1 + 8 + 3 = 158 bytes, the constant used throughout Decrypt.
                encHTML.Write(hdrSizeByte, 0, hdrSizeByte.Length);
                // The last three bytes are a fixed marker that Decrypt checks before doing
                // anything else.
                encHTML.Write(Vendor, 0, 3);

                crMail.HTMLBody = encHTML.ToArray();

                /*ŞİFRELENME TARİHİ YAZILIYOR*/
                string res = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_WriteProtectedMemory(Program.Session,
                                                                                 "35",
                                                                                 DateTime.Now.ToString("dd.MM.yyyy HH:mm"),
                                                                                 Program.Pin,
                                                                                 Program.Key, "RW"));
                // The processing time is stored only after the output is built, and Encrypt
                // reports a failure if the write response contains ERROR.
                if (res.Contains("ERROR"))
                {
                    return global::securKEY.Classes.Messages.ContactVendor();
                }

                return "ok";
            }
            catch (Exception exx)
            {
                return exx.Message;
            }
        }

        /// <summary>
        /// Unlike Encrypt, nothing here is wrapped in try/catch, so parse, seek and decryption
        /// errors reach the caller as exceptions.
        /// </summary>
        public string Decrypt()
        {
            Helper.CreateSession();

            /*AES ALGORITMASI YÜKLENEYROR*/
            AesCryptoServiceProvider AES = new AesCryptoServiceProvider();
            AES.BlockSize = 128;
            // The AES settings must match Encrypt exactly; the key is set later, once the
            // timestamp has been recovered.
            AES.KeySize = 256;

            /*AES'İN IV VE KEY VERILERI VERILIYOR*/
            AES.IV = System.Text.Encoding.Default.GetBytes("86706F87D9146EF8");

            /*MOD VE PADDİNG BICIMZI AYARLANIYOR*/
            AES.Mode = CipherMode.CBC;
            AES.Padding = PaddingMode.None;

            /*ŞİFRELİ DOSYA HAZIRLANIYOR*/
            MemoryStream encHTML = new MemoryStream(_fMail.HTMLBody);

            // Seeking -3 from the end throws on a body shorter than three bytes.
            encHTML.Seek(-3, SeekOrigin.End);
            byte[] btCompat = new byte[3];
            encHTML.Read(btCompat, 0, 3);

            byte[] byExchg = { 75, 69, 89 };

            /*AUTHENTICATORA BAK*/
            if (btCompat[0] == byExchg[0] &&
                btCompat[1] == byExchg[1] &&
                btCompat[2] == byExchg[2])
            {
                /*İŞLEME DEVAM*/
            }
            else
            {
                return global::securKEY.Classes.Messages.FileNotCrypted();
            }

            // -30 from the end skips the marker (3), the size field (8) and the three pad counts
            // (3), and lands on the 16-byte PublicKey.
            encHTML.Seek(-30, SeekOrigin.End);
            byte[] btPublicKeyEnc = new byte[16];
            encHTML.Read(btPublicKeyEnc, 0, 16);
            PublicKey = System.Text.Encoding.Default.GetString(btPublicKeyEnc);


            // Two decryption passes undo the two encryptions that produced PublicKey and leave the
            // mixed-date hex that FixDate2 parses.
            TaslakPublicKey = DecWithKey(PublicKey);
            string tt = DecWithKey(TaslakPublicKey);
            ProcessDateTime = FixDate2(tt);

            DateTime licStart = DateTime.Parse(MailLicStartDate);
            DateTime licEnd = DateTime.Parse(MailLicEndDate);

            // Only the end date is compared here, against the recovered encryption time rather
            // than the current time.
            if (ProcessDateTime > licEnd)
            {
                return global::securKEY.Classes.Messages.ProcessCantWork();
            }


            // KimlikKey and OzetHeader come from the mail setter and TaslakPublicKey from the
            // trailer, so the header fields of the mail being decrypted must match those used at
            // encryption.
            TaslakKey = GetTaslakKey();
            IslemKey = GetIslemKey();


            AES.Key = System.Text.Encoding.Default.GetBytes(IslemKey);

            byte[] retCC = new byte[1];
            byte[] retMS = new byte[1];
            byte[] retCCMS = new byte[1];

            // -14 from the end lands on the three pad counts, in the order written by Encrypt:
            // body, header, header hash.
            encHTML.Seek(-14, SeekOrigin.End);
            encHTML.Read(retCC, 0, 1);
            encHTML.Read(retMS, 0, 1);
            encHTML.Read(retCCMS, 0, 1);

            /*Bu Şifreli Ek Muhafaza Tablosu*/
            byte[] bufMS = new byte[128];
            // -158 from the end is the start of the single 128-byte encrypted header-hash block.
            encHTML.Seek(-158, SeekOrigin.End);
            byte[] encOzetHeader = new byte[128];


            encHTML.Read(encOzetHeader, 0, 128);
            MemoryStream enc = new MemoryStream(encOzetHeader);
            MemoryStream dec = new MemoryStream();

            enc.Seek(0, SeekOrigin.Begin);
            while (enc.Read(bufMS, 0, bufMS.Length) > 0)
            {
                using (ICryptoTransform decryptor = AES.CreateDecryptor())
                {
                    byte[] decr = decryptor.TransformFinalBlock(bufMS, 0, bufMS.Length);
                    dec.Write(decr, 0, bufMS.Length);
                    Array.Clear(bufMS, 0, 128);
                }
            }

            // The hash block's pad count removes the zero bytes added during encryption, so the
            // result can be compared with OzetHeader as a string.
            dec.SetLength(dec.Length - retCCMS[0]);

            string CCTest = System.Text.Encoding.Default.GetString(dec.ToArray());




            // A different header, or a wrong key from a wrong timestamp, makes the hashes differ
            // and stops decryption here.
            if (OzetHeader != CCTest)
            {
                return global::securKEY.Classes.Messages.NotAuthorized1();
            }


            byte[] PSMSByte = new byte[8];

            // -11 from the end is the 8-byte decimal size field written after the pad counts.
            encHTML.Seek(-11, SeekOrigin.End);
            encHTML.Read(PSMSByte, 0, 8);
            Int64 PSMS = Convert.ToInt64(System.Text.Encoding.Default.GetString(PSMSByte));


            // The encrypted header sits right before the 158-byte tail. For PSMS = 256, it starts
            // 414 bytes from the end.
            encHTML.Seek(-PSMS - 158, SeekOrigin.End);
            byte[] CCArray = new byte[PSMS];
            encHTML.Read(CCArray, 0, (int)PSMS);


            MemoryStream encCC = new MemoryStream(CCArray);
            MemoryStream decCC = new MemoryStream();

            encCC.Seek(0, SeekOrigin.Begin);
            while (encCC.Read(bufMS, 0, bufMS.Length) > 0)
            {
                using (ICryptoTransform decryptor = AES.CreateDecryptor())
                {
                    byte[] decr = decryptor.TransformFinalBlock(bufMS, 0, bufMS.Length);
                    decCC.Write(decr, 0, bufMS.Length);
                    Array.Clear(bufMS, 0, 128);
                }
            }

            decCC.SetLength(decCC.Length - retMS[0]);

            string CCMS = System.Text.Encoding.Default.GetString(decCC.ToArray());
            // This is the same substring rule as in Encrypt, applied to the decrypted header.
            if (!CCMS.Contains(eMail))
            {
                return global::securKEY.Classes.Messages.NotAuthorized2();
            }

            encHTML.Seek(0, SeekOrigin.Begin);

            // Everything before the encrypted header is body ciphertext, so its length is the
            // total length minus PSMS minus 158.
            long lHtml = encHTML.Length - PSMS-158;

            byte[] bHtml = new byte[lHtml];
            encHTML.Read(bHtml, 0, (int)lHtml);


            MemoryStream encHTML2 = new MemoryStream(bHtml);
            MemoryStream decHTML = new MemoryStream();

            encCC.Seek(0, SeekOrigin.Begin);
            while (encHTML2.Read(bufMS, 0, bufMS.Length) > 0)
            {
                using (ICryptoTransform decryptor = AES.CreateDecryptor())
                {
                    byte[] decr = decryptor.TransformFinalBlock(bufMS, 0, bufMS.Length);
                    decHTML.Write(decr, 0, bufMS.Length);
                    Array.Clear(bufMS, 0, 128);
                }
            }

            // The body's pad count restores the original length; for the 300-byte example, 384
            // decrypted bytes are cut back by 84.
            decHTML.SetLength(decHTML.Length - retCC[0]);
            crMail.HTMLBody = decHTML.ToArray();


            int i = 0;
            foreach (byte[] bx in _fMail.AttachmentData)
            {
                MemoryStream encAttachment = new MemoryStream(bx);

                // Each attachment is assumed to start with a fixed 3288-byte prefix and to end
                // with the 6-byte extension and pad-count suffix; only the bytes between them are
                // decrypted.
                byte[] encAttachmentByte = new byte[encAttachment.Length - 3288 - 6];
                byte[] byExtByte = new byte[5];
                byte[] restBytes = new byte[1];

                encAttachment.Seek(3288, SeekOrigin.Begin);
                encAttachment.Read(encAttachmentByte, 0, (int)encAttachment.Length-3288-6);

                MemoryStream encAttachment2 = new MemoryStream(encAttachmentByte);

                // After the read above, the stream position is at the 6-byte suffix, so the
                // extension and pad count are read in order.
                encAttachment.Read(byExtByte, 0, 5);
                encAttachment.Read(restBytes, 0, 1);

                MemoryStream decAttachment = new MemoryStream();

                int count = 0;
                while ((count = encAttachment2.Read(bufMS, 0, bufMS.Length)) > 0)
                {
                    using (ICryptoTransform decryptor = AES.CreateDecryptor())
                    {
                        byte[] decr = decryptor.TransformFinalBlock(bufMS, 0, bufMS.Length);
                        decAttachment.Write(decr, 0, bufMS.Length);

                    }
                }

                // Removes the zero fill that was added to the last 128-byte chunk during
                // encryption.
                decAttachment.SetLength(decAttachment.Length - restBytes[0]);
             

                crMail.AttachmentData.Add(decAttachment.ToArray());
                // The padding spaces are trimmed from the stored extension, and TrimEnd('.') drops
                // the dot when no extension was stored, so such a file gets a bare base name.
                crMail.AttachmentName.Add((Path.GetFileNameWithoutExtension(_fMail.AttachmentName[i]) + "." +
                    System.Text.Encoding.Default.GetString(byExtByte).Trim()).TrimEnd('.'));
                crMail.AttachmentRestBytes.Add(restBytes);

                i++;
            }

            return "ok";
        }
    }
}
