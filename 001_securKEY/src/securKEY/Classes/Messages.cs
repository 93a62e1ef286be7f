/*
 * Supplies every user-facing text as a Turkish and English pair, picked at call time by the value
 * of Program.lang. Each method starts from an empty string, sets it only in the "tr-TR" or "en-US"
 * case and returns it. Any other value, including null, therefore gives an empty string rather
 * than an error. Nothing is cached, so changing Program.lang changes the next result. Some texts
 * begin with a space so that a count or name concatenated in front stays separated, and a few end
 * with a fixed error code.
 */
using System.Linq;

namespace securKEY.Classes
{
    public static class Messages
    {
        /// <summary>
        /// The English text gives "File in use." while the Turkish says the file may be in use.
        /// Neither names the file.
        /// </summary>
        public static string FileInUse()
        {
            // Stays empty unless a case below matches, so an unknown language returns "" instead
            // of throwing. The same holds in every method below.
            string msg = "";
            // Matching is exact and case-sensitive, so "en-us" or "tr" hits no case. Program.lang
            // is read on each call and never stored.
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Dosya kullanımda olabilir"; ;
                    break;

                // Adding a language means adding a case like this one to every method in the
                // class. A method left without it returns "" for that language.
                case "en-US":
                    msg = "File in use.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Starts with a space, so a file name put in front stays separated. For example,
        /// "report.pdf" plus this gives "report.pdf file uploaded successfully." in English.
        /// </summary>
        public static string FileUploaded()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = " dosya güvenli bir şekilde upload edildi.";
                    break;

                case "en-US":
                    msg = " file uploaded successfully.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Names no folder or path, so the text is the same whichever share setting is missing.
        /// </summary>
        public static string UnspecifiedShareFolder()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Paylaşım klasörü belirlenmemiş. Ayarlardan bu işlemi yapabilirsiniz."; ;
                    break;
                case "en-US":
                    msg = "Shared folder is unspecified, please specify in settings.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Both languages state a length of six. This method checks nothing itself and only returns
        /// the text.
        /// </summary>
        public static string PasswordSizeMismatch()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Parola altı hane olmalı."; ;
                    break;

                case "en-US":
                    msg = "Password must be six digits.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Returns only a fixed sentence; it takes no passwords and compares nothing.
        /// </summary>
        public static string PasswordsDontMatch()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Parolalar eşleşmiyor.";
                    break;

                case "en-US":
                    msg = "Passwords do not match.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// One sentence per language with no placeholders, so it can be shown exactly as returned.
        /// </summary>
        public static string PasswordChanged()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Parola değiştirildi.";
                    break;

                case "en-US":
                    msg = "Password changed.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Both versions give four characters as the longest extension. The number is written into
        /// the text, not taken from any field.
        /// </summary>
        public static string FileExtensionSizeMismatch()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Perdelenecek dosyanın uzantısı en fazla dört karakter olabilir.";
                    break;

                case "en-US":
                    msg = "File Extesion size can be maximum four digit";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Declared internal, so only code in this assembly can call it. The text is a general
        /// success line with no detail.
        /// </summary>
        internal static string SecretSetupSuccess()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "İşlem başarılı.";
                    break;

                case "en-US":
                    msg = "Operation successful.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Gives no size limit in either language, only that the chosen picture is too big.
        /// </summary>
        public static string CurtainFileSizeMismatch()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Perde olarak seçilen resmin boyutu çok büyük.";
                    break;

                case "en-US":
                    msg = "Curtain file size is large, please choose smaller file";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Phrased as a question in both languages, which suits a yes/no prompt. The method itself
        /// returns text only.
        /// </summary>
        public static string DeleteOriginalFile()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Orjinal dosya silinsin mi?";
                    break;

                case "en-US":
                    msg = "Do you want to delete the original file?";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Also a question, covering one or several files in a single sentence for either count.
        /// </summary>
        public static string DestroyFiles()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Dosya-lar- imha edilecek, emin misiniz?";
                    break;

                case "en-US":
                    msg = "File or files will destroy, are you sure?";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The one-year licence length is fixed in both texts, not computed.
        /// </summary>
        public static string MailTrialBegun()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "1 yıllık lisans süreniz başladı."; ;
                    break;
                case "en-US":
                    msg = "Your 1 year license has begun.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The three-month figure is part of the text, so a different trial length needs both
        /// strings changed together.
        /// </summary>
        public static string MailTrialAlreadeyUsed()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "3 aylık deneme süresini zaten kullandınız."; ;
                    break;

                case "en-US":
                    msg = "You've already used the 3-month trial period.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Has a leading space for a count put before it. With "en-US" and 5 in front, the result
        /// is "5 files are under protection".
        /// </summary>
        public static string UnderProtection()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = " adet dosya koruma altına alındı."; ;
                    break;
                case "en-US":
                    msg = " files are under protection";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Declared internal. This is the longest text here: it asks the user to set a secret
        /// question and answer on the next screen, because the answer is requested when restoring
        /// the algorithm.
        /// </summary>
        internal static string SecretsNotInitialized()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Gizli soru ve cevap belirlenmemiş. Lütfen gizli sorunuzu ve cevabınızı bir sonraki ekranda belirleyin. Bu işlem sizin güvenliğiniz içindir, yedek cihazlara algoritma geri yükleme işleminde bu cevap sizden istenecektir, lütfen unutmayın."; ;
                    break;
                case "en-US":
                    msg = "Secret question and answer are not set. Please specify your secret question and answer on the next screen. This process is for your safety, please note that you will be asked for this in the algorithm restoration process.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Counterpart of UnderProtection with the same leading space. With 2 in front, the English
        /// result is "2 files are not under protection.".
        /// </summary>
        public static string NotUnderProtection()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = " adet dokümanının koruması kaldırıldı."; ;
                    break;

                case "en-US":
                    msg = " files are not under protection.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A fixed line with no attempt count or other detail.
        /// </summary>
        public static string WrongPassword()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Şifre hatalı."; ;
                    break;

                case "en-US":
                    msg = "Wrong password.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// The product name securKEY appears unchanged in both languages.
        /// </summary>
        public static string DeviceNotPlugged()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY takılı değil."; ;
                    break;

                case "en-US":
                    msg = "securKEY is not plugged.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Lists three sources for loading the algorithm: the original device, a MiFare card, or
        /// the algorithm backup file.
        /// </summary>
        public static string BackupDeviceWarning()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Takılı cihaz 'Yedek securKEY' cihazıdır. Lütfen orjinal cihazınızdan, MiFare kartınızdan yada algoritma yedek dosyanızdan algoritma yükleyin."; ;
                    break;

                case "en-US":
                    msg = "Connected device is the 'backup securKEY' device. Please upload algorithm from your original device or your MiFare card or your algorithm backup file.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Both texts stress doing one step first: inserting the new device before pressing the
        /// button. The quoted button name differs per language ('TAMAM' and 'OK').
        /// </summary>
        public static string CopyOk()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Bilgiler alındı, şimdi lütfen ÖNCE yeni cıhazı takın ve 'TAMAM' butonuna basın."; ;
                    break;
                case "en-US":
                    msg = "The information has now been received, please insert the new device BEFORE and press the 'OK' button.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Negative counterpart of BackupDeviceWarning: it reports that the attached device is not
        /// the backup securKEY.
        /// </summary>
        public static string NotBackupDevice()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Takılı cihaz 'Yedek securKEY' cihazı değil."; ;
                    break;

                case "en-US":
                    msg = "The attached device is not the backup securKEY device.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A success line with no placeholder, shown as returned.
        /// </summary>
        public static string NewDeviceReady()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Yeni securKEY'iniz hazır."; ;
                    break;

                case "en-US":
                    msg = "Your new securKEY is ready.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Confirms a rename but does not include the new name, so nothing needs to be inserted.
        /// </summary>
        public static string DeviceNameChanged()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Cihaz adı değiştirildi."; ;
                    break;

                case "en-US":
                    msg = "Device name has been changed";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Returns a fixed confirmation. Unlike the leading-space messages, it is a full sentence
        /// on its own.
        /// </summary>
        public static string ChangesSaved()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Değişiklikler kaydedildi."; ;
                    break;

                case "en-US":
                    msg = "Changes have been changed";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Success text after a MiFare card is created. Its read-failure counterpart is
        /// MifareCouldntRead below.
        /// </summary>
        public static string MifareCreated()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "MiFare kart başarı ile oluşturuldu."; ;
                    break;
                case "en-US":
                    msg = "MiFare card has been created successfuly.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Reports only that the card could not be read, with no reason or code.
        /// </summary>
        public static string MifareCouldntRead()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "MiFare okunamadı."; ;
                    break;
                case "en-US":
                    msg = "MiFare couldn't read.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Names securKEY as the write target in both languages. Unlike ProcessCantWork, no error
        /// code is appended.
        /// </summary>
        public static string CouldntWriteToDongle()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY'e yazılamadı."; ;
                    break;
                case "en-US":
                    msg = "Couldn't write to securKEY.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A success line without a restart request. SecurKeyReadyRestartApp below adds that
        /// request to the same news.
        /// </summary>
        public static string CreateSecurKey()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY başarı ile oluşturuldu."; ;
                    break;
                case "en-US":
                    msg = "securKEY was created successfuly.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The limit of 16 is written into both strings as text; nothing here reads it from
        /// elsewhere.
        /// </summary>
        public static string ChipperSizeLessThen()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Şifre 16 karkterden büyük olmamalı"; ;
                    break;

                case "en-US":
                    msg = "Chipper size must be less then 16.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Forbids spaces in the password. Like the other checks here, it only supplies the
        /// wording.
        /// </summary>
        public static string ChipperContainBlanks()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Şifre boşluk karakteri içermemeli."; ;
                    break;

                case "en-US":
                    msg = "Password must not contain space.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// Asks for a password to create the algorithm backup file and warns that it will be asked
        /// for again.
        /// </summary>
        public static string AlgorithmInpuBoxMessage()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Lütfen algoritma yedek dosyasını oluşturmak için bir şifre giriniz. Bu şifre tekrar sizden istenecektir. Lütfen bu şifreyi unutmayın."; ;
                    break;
                case "en-US":
                    msg = "Please enter a password to create the algorithm backup file. This password will be requested from you again. Don't forget this password.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Declared internal. It says the file is not protected with securKEY; FileNotCrypted and
        /// InvalidCryptedFile give other wordings for a file-state problem.
        /// </summary>
        internal static string FileIsNotProtected()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Bu dosya securKEY ile koruma altına alınmış bir dosya değil."; ;
                    break;

                case "en-US":
                    msg = "This file is not a protected file with securKEY.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Covers only the empty-password case. Spaces and length have their own messages above.
        /// </summary>
        public static string BlankPassword()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Şifre boş olmamalı."; ;
                    break;

                case "en-US":
                    msg = "The password should not be empty.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The backup file name 'securKEY.jpg' is spelled out in both texts, so changing that name
        /// means editing both strings to keep them consistent.
        /// </summary>
        public static string AlgorithmReady()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Algortima yedeği belirttiğiniz klasöre 'securKEY.jpg' ismi ile çıkarıldı. Lütfen bu dosyayı kaybetmeyin."; ;
                    break;

                case "en-US":
                    msg = "The backup of the algorithm was created with the name 'securKEY.jpg'. Please do not lose this file.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Asks again for the password set when the backup file was made, the one
        /// AlgorithmInpuBoxMessage requests.
        /// </summary>
        public static string PutAlgorithmPassword()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Lütfen algoritma yedek dosyasını oluşturmak için girdiğiniz şifreyi yazın."; ;
                    break;

                case "en-US":
                    msg = "Please type the password that you entered to create the algorithm backup file.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A general read failure for any file, with no name or path in the text.
        /// </summary>
        public static string FileCouldntRead()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Dosya okunamadı."; ;
                    break;

                case "en-US":
                    msg = "File couldn't read.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Combines the success of CreateSecurKey with the request of RestartApp in one sentence.
        /// </summary>
        public static string SecurKeyReadyRestartApp()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY başarı ile oluşturuldu, lütfen uygulmayı baştan başlatın."; ;
                    break;

                case "en-US":
                    msg = "securKEY has been created successfuly, please restart application.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A restart request on its own, without saying why.
        /// </summary>
        public static string RestartApp()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Lütfen uygulmayı baştan başlatın."; ;
                    break;

                case "en-US":
                    msg = "Please restart app.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Says the algorithm backup file was not found. Unlike AlgorithmReady, it does not repeat
        /// the file name.
        /// </summary>
        public static string CouldntFindAlgorithmBackupFile()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Algoritma yedek dosyası bulunamadı.";
                    break;

                case "en-US":
                    msg = "Algorithm backup file not found.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A single fixed line in each language, with no process or window detail.
        /// </summary>
        public static string AppAlreadyRunning()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY zaten çalışıyor.";
                    break;

                case "en-US":
                    msg = "securKEY is already running.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Reports invalid licence data without saying which part failed.
        /// </summary>
        public static string LicenseNotValid()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Lisans bilgileriniz doğru değil.";
                    break;

                case "en-US":
                    msg = "Your license info is not valid.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Reports an invalid system date; the text gives no expected date or range.
        /// </summary>
        public static string SystemDateNotValid()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Sistem tarihiniz doğru değil.";
                    break;

                case "en-US":
                    msg = "Your system date is not valid.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Asks the user to pick a previously protected file so the secret question and answer can
        /// be verified before going on.
        /// </summary>
        public static string NeedValidateSecrets()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "İşleme devam etmek için gizli soru ve cevabınızı doğrulamak gerekli, lütfen daha önceden koruma altına aldığınız bir dosya seçin."; ;
                    break;

                case "en-US":
                    msg = "You must verify your secret question and answer to continue the process, please select a file that you have previously protected.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Refuses mail protection because the licence has ended. MailTrialBegun and
        /// MailTrialAlreadeyUsed cover the licence start and the trial.
        /// </summary>
        public static string MailLicenseEnded()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "E postanızı koruyamıyoruz, lisans süreniz bitmiş.";
                    break;

                case "en-US":
                    msg = "We are not protecting your e mails, your license is ended.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Refuses because the e-mail address registered in securKEY is not among the recipients or
        /// sender.
        /// </summary>
        public static string MailLicenseAdressNotValid()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "securKEY içindeki kayıtlı e posta adresiniz Alıcı/Gönderici listesinde olmadığı için bu e postayı koruma altına alamazsınız.";
                    break;

                case "en-US":
                    msg = "You cannot secure this e-mail because your registered e-mail address in securKEY is not in the recipient / sender list.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The shortest file-state message: the file is not encrypted, with no name given.
        /// </summary>
        public static string FileNotCrypted()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Dosya şifreli değil."; ;
                    break;

                case "en-US":
                    msg = "This file is not crypted.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The code lb0073 is fixed text, identical in both languages, so it reads the same
        /// whatever language is set.
        /// </summary>
        public static string ProcessCantWork()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "İşlem yapılamadı. Error Code: lb0073"; ;
                    break;

                case "en-US":
                    msg = "Process can not proceed. Error Code: lb0073";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Starts with "Error:" in both languages and names a document, while NotAuthorized3 names
        /// a process.
        /// </summary>
        public static string NotAuthorized()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Error: Bu dökümanı açmaya yetkiniz yok."; ;
                    break;

                case "en-US":
                    msg = "Error: You are not authorized for this document.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Same sentence as NotAuthorized1 but with code epciyo0034. The code is the only part that
        /// tells the two apart.
        /// </summary>
        public static string NotAuthorized2()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Yetkiniz yok. Error Code: epciyo0034"; ;
                    break;

                case "en-US":
                    msg = "You are not authorized. Error Code: epciyo0034";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Carries code bh0034, the same in both languages.
        /// </summary>
        public static string NotAuthorized1()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Yetkiniz yok. Error Code: bh0034"; ;
                    break;

                case "en-US":
                    msg = "You are not authorized. Error Code: bh0034";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Process-level counterpart of NotAuthorized, also prefixed with "Error:".
        /// </summary>
        public static string NotAuthorized3()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Error: Bu işlemi yapmaya yetkiniz yok."; ;
                    break;

                case "en-US":
                    msg = "Error: You are not authorized for this process.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Reports a partial result: the operation was done, but the data could not be written to
        /// securKEY. The English text ends with a space.
        /// </summary>
        public static string ContactVendor()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "işlem yapıldı fakat bilgiler securKEY'e yazılamadı, lütfen satıcınıza başvurun.";
                    break;

                case "en-US":
                    msg = "Ok, but info can't write to dongle, please contact your vendor. ";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Prefixed with "Error:" like the authorization errors; it says the file is corrupted.
        /// </summary>
        public static string FileCorrupt()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Error: Dosya bozuk."; ;
                    break;
                case "en-US":
                    msg = "Error: File is corrupted.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// For a file whose status could not be determined. No status value is included.
        /// </summary>
        public static string FileNotRecognize()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Dosyanın durumu anlaşılamadı."; ;
                    break;

                case "en-US":
                    msg = "Not recognized file status.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Says the e-mail address is not valid; the address itself is not echoed back.
        /// </summary>
        public static string InvalidEMailAddress()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "E posta adresi geçerli değil."; ;
                    break;

                case "en-US":
                    msg = "E mail address is not valid";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Declared internal. It says the chosen file is not an individually encrypted file and
        /// asks for a valid one.
        /// </summary>
        internal static string InvalidCryptedFile()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Seçilen dosya bireysel şifrelenmiş bir dosya değil, lütfen geçerli bir dosya seçin.";
                    break;

                case "en-US":
                    msg = "The selected file is not an individual encrypted file, please select a valid file.";
                    break;
            }
            return msg;
        }


        /// <summary>
        /// A title-cased request for the destination e-mail address. The label text below is the
        /// shorter, lower-case form.
        /// </summary>
        public static string byMailInputDialogTitle()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Hedef E Posta Adresi Girin";
                    break;

                case "en-US":
                    msg = "Please Enter Destination E Mail Address.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// The Turkish text ends with a colon and the English with a full stop; both name the
        /// destination e-mail address.
        /// </summary>
        public static string byMailInputDialogLabel()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Hedef e posta adresi:";
                    break;

                case "en-US":
                    msg = "Destination e mail address.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Says the e-mail address is missing or unverified and asks the user to verify it.
        /// </summary>
        public static string MailServiceNotActivated()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "E posta adresi yok yada doğrulanmamış, lütfen doğrulayın.";
                    break;

                case "en-US":
                    msg = "E mail address missing or unverified, please verify.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Confirms the activation request arrived and that details were sent to the given address,
        /// which the text does not show.
        /// </summary>
        public static string MailServiceActServiceReturn()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Aktivasyon isteğiniz alındı ve belirttiğiniz e posta addresine gerekli bilgiler gönderildi.";
                    break;

                case "en-US":
                    msg = "Your activation request was received and the required information was sent to the e-mail address you specified.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// A short failure line, "The entered data is invalid.", with no field named.
        /// </summary>
        public static string MailServiceActServiceFailed()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Girilen veri geçersiz.";
                    break;

                case "en-US":
                    msg = "The entered data is invalid.";
                    break;
            }
            return msg;
        }

        /// <summary>
        /// Success counterpart of MailServiceActServiceFailed, one short sentence per language.
        /// </summary>
        public static string MailServiceActServiceOK()
        {
            string msg = "";
            switch (Program.lang)
            {
                case "tr-TR":
                    msg = "Aktivasyon tamamlandı.";
                    break;

                case "en-US":
                    msg = "Activation is successful";
                    break;
            }
            return msg;
        }
    }//class.
    
}
