/*
 * Adds Protect, Unprotect and View buttons to the Outlook read-mail ribbon and hands the open mail
 * to a separate securKEY process over a named pipe as JSON. Each click packs the mail's addresses,
 * body bytes and attachment bytes into a PipeMail, wraps it in a PipeMessage and pushes it. The
 * reply arrives later in _client_ServerMessage, which either rewrites the mail held in
 * _requestMail or opens a new mail for viewing. While a request is pending, the three buttons and
 * the process-check timer stay disabled; the reply branches and the early exits turn them back on.
 * isCrypted recognises a protected mail by the Base64 text in its plain body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using Outlook = Microsoft.Office.Interop.Outlook;
using SYRIVO.securKEY.Classes;
using Newtonsoft.Json;
using Microsoft.Office.Tools.Ribbon;
using NamedPipeWrapper;
namespace securMail
{
    public partial class RibbonMail
    {
        /// <summary>
        /// Client end of the pipe named "securPipe", with strings in both directions. This single
        /// instance carries every request this ribbon sends.
        /// </summary>
        private readonly NamedPipeClient<string> _client = new NamedPipeClient<string>("securPipe");

        /// <summary>
        /// The mail a Protect or Unprotect request was sent for; its reply goes into this mail,
        /// whichever window is active when it arrives.
        /// </summary>
        private Outlook.MailItem _requestMail;

        /// <summary>
        /// Pipe handlers are attached and the client started whether or not the companion process
        /// exists when the ribbon loads; the client keeps trying until the server is there. The
        /// buttons are enabled only if the process exists.
        /// </summary>
        private void RibbonMail_Load(object sender, RibbonUIEventArgs e)
        {
            // Handlers are attached before Start, so a message or error raised right after
            // connecting has a subscriber.
            _client.ServerMessage += _client_ServerMessage;
            _client.Disconnected += _client_Disconnected;
            _client.Error += _client_Error;

            _client.Start();
            // This is the same check the timer repeats, so the buttons get a correct first state
            // before the first tick.
            if (Process.GetProcessesByName("securKEY").Any())
            {
                securKEYRunning();
            }
            else
            {
                securKEYNotRunning();
            }
        
        }

        private void _client_Error(Exception exception)
        {
            System.Windows.Forms.MessageBox.Show("securKEY AddOn Error: " + exception.Message);
            // The next tick enables the buttons again if securKEY runs.
            timerCheckSecurKey.Enabled = true;
        }

        private void _client_Disconnected(NamedPipeConnection<string, string> connection)
        {
        }

        private void _client_ServerMessage(NamedPipeConnection<string, string> connection, string message)
        {
            // The reply's Type chooses the branch. Data other than "ok" is shown to the user as
            // text, and the buttons can be used again.
            PipeMessage returnMessage = JsonConvert.DeserializeObject<PipeMessage>(message);

            // Data is checked before Type, so a reply that isn't "ok" leaves the mail untouched
            // whatever its Type.
            if (returnMessage.Data != "ok")
            {
                System.Windows.Forms.MessageBox.Show(returnMessage.Data);
                btnProtect.Enabled = true;
                btnUnprotect.Enabled = true;
                btnView.Enabled = true;
                timerCheckSecurKey.Enabled = true;
            }
            else
            {

                // Each Type branch ends by enabling the buttons and the timer. A Type matching
                // none of the three branches changes nothing.
                if (returnMessage.Type == "UnprotectMail")
                {
                    PipeMail retMail = returnMessage.Mail;
                    // The reply is applied to the mail the request was sent for.
                    Outlook.MailItem MI = _requestMail;

                    // The reply's body bytes become HTML text through Encoding.Default, the same
                    // encoding btnProtect_Click uses to turn HTML into bytes.
                    MI.HTMLBody = System.Text.Encoding.Default.GetString(retMail.HTMLBody);
                    MI.Save();

                    // The count is read once because Remove shrinks the collection. Outlook
                    // collections start at 1, so removing index 1 repeatedly empties them; three
                    // attachments take three Remove(1) calls.
                    int attCount = MI.Attachments.Count;
                    for (int i = 0; i < attCount; i++)
                    {
                        MI.Attachments.Remove(1);
                        MI.Save();
                    }

                    MI.Save(); //öncesi yok olmasın diye..

                    // AttachmentName[i] and AttachmentData[i] belong together. Each attachment is
                    // written to a temp file because Attachments.Add takes a path, and the file is
                    // deleted once Outlook has added a by-value copy.
                    for (int i = 0; i < retMail.AttachmentName.Count; i++)
                    {
                        string tempFile = GetTempAttachmentPath(retMail.AttachmentName[i]);
                        File.WriteAllBytes(tempFile, retMail.AttachmentData[i]);

                        MI.Attachments.Add(tempFile, Outlook.OlAttachmentType.olByValue, 1, retMail.AttachmentName[i]);
                        Helper.SafeDelete(tempFile);
                    }
                    MI.Save();

                    btnProtect.Enabled = true;
                    btnUnprotect.Enabled = true;
                    btnView.Enabled = true;
                    timerCheckSecurKey.Enabled = true;

                }
                else if (returnMessage.Type == "ProtectMail")
                {
                    PipeMail retMail = returnMessage.Mail;
                    Outlook.MailItem MI = _requestMail;
                    // Here the reply's bytes are stored as Base64 text in HTMLBody. This is the
                    // text that isCrypted later decodes from the plain Body to recognise a
                    // protected mail.
                    MI.HTMLBody = Convert.ToBase64String(retMail.HTMLBody);
                    MI.Save();

                    // Same clearing as in the unprotect branch: the count is taken first, and
                    // index 1 is removed that many times.
                    int attCount = MI.Attachments.Count;
                    for (int i = 0; i < attCount; i++)
                    {
                        MI.Attachments.Remove(1);
                        MI.Save();
                    }

                    MI.Save(); //öncesi yok olmasın diye..

                    for (int i = 0; i < retMail.AttachmentName.Count; i++)
                    {
                        string tempFile = GetTempAttachmentPath(retMail.AttachmentName[i]);
                        File.WriteAllBytes(tempFile, retMail.AttachmentData[i]);

                        MI.Attachments.Add(tempFile, Outlook.OlAttachmentType.olByValue, 1, retMail.AttachmentName[i]);
                        Helper.SafeDelete(tempFile);
                    }
                    MI.Save();

                    btnProtect.Enabled = true;
                    btnUnprotect.Enabled = true;
                    btnView.Enabled = true;
                    timerCheckSecurKey.Enabled = true;
                }
                else if (returnMessage.Type == "ViewMail")
                {

                    PipeMail retMail = returnMessage.Mail;

                    // The view branch leaves the original mail alone and builds a new, unsaved
                    // mail from the reply's body, subject, recipients and attachments.
                    Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application(); 

                    Outlook.MailItem MI = (Outlook.MailItem)outlookApp.CreateItem(Outlook.OlItemType.olMailItem);

                    MI.HTMLBody = System.Text.Encoding.Default.GetString(retMail.HTMLBody);
                    MI.Subject = retMail.Subject;
                    MI.To = retMail.To;
                    for (int i = 0; i < retMail.AttachmentName.Count; i++)
                    {
                        string tempFile = GetTempAttachmentPath(retMail.AttachmentName[i]);
                        File.WriteAllBytes(tempFile, retMail.AttachmentData[i]);

                        MI.Attachments.Add(tempFile, Outlook.OlAttachmentType.olByValue, 1, retMail.AttachmentName[i]);
                        Helper.SafeDelete(tempFile);
                    }
                    // Display(true) opens the window modally, so the buttons below are re-enabled
                    // only after the user closes it.
                    MI.Display(true);

                    btnProtect.Enabled = true;
                    btnUnprotect.Enabled = true;
                    btnView.Enabled = true;
                    timerCheckSecurKey.Enabled = true;
                }
            }
        }


        /// <summary>
        /// Only a mail that isCrypted accepts is sent. Its Base64 plain body is decoded to bytes,
        /// and the reply is written back into the same mail through _requestMail.
        /// </summary>
        private void btnUnprotect_Click(object sender, RibbonControlEventArgs e)
        {
            // The timer must stop as well, since a tick would call securKEYRunning and enable the
            // buttons again while the request is pending.
            btnProtect.Enabled = false;
            btnUnprotect.Enabled = false;
            btnView.Enabled = false;
            timerCheckSecurKey.Enabled = false;


            PipeMail retMail = new PipeMail();
            Outlook.MailItem MI = Globals.ThisAddIn.Application.ActiveInspector().CurrentItem as Outlook.MailItem;
            if (!isCrypted(MI.Body))
            {
                System.Windows.Forms.MessageBox.Show("Şifrelenmemiş...");
                btnProtect.Enabled = true;
                btnUnprotect.Enabled = true;
                btnView.Enabled = true;
                timerCheckSecurKey.Enabled = true;
                return;
            }
        
            else
            {
                Outlook.Accounts useremail = Globals.ThisAddIn.Application.Session.Accounts;

                // Joins the SMTP address of every account in the profile with ";". Accounts A and
                // B give "A;B"; the empty-string test keeps a ";" from leading the list.
                string tumusers = "";
                foreach (Outlook.Account account in useremail)
                {
                    if (tumusers == "")
                    {
                        tumusers = tumusers + account.SmtpAddress;
                    }
                    else
                    {
                        tumusers = tumusers + ";" + account.SmtpAddress;

                    }
                }
                retMail.Komut = "UnProtectMail";
                retMail.All = tumusers;
                retMail.To = MI.GetSMTPAddressForRecipients();
                retMail.From = MI.SenderEmailAddress;
                retMail.BCC = MI.BCC;
                retMail.CC = MI.CC;
                retMail.Subject = MI.Subject;
                retMail.HTMLBody = Convert.FromBase64String(MI.Body);

                // Attachments are indexed from 1, hence i + 1. The PropertyAccessor read returns
                // each attachment's content as a byte array, kept at the same index as its file
                // name.
                for (int i = 0; i < MI.Attachments.Count; i++)
                {
                    Outlook.Attachment att = MI.Attachments[i + 1];
                    byte[] b1 = (byte[])att.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x37010102");

                    retMail.AttachmentName.Add(att.FileName);
                    retMail.AttachmentData.Add(b1);
                }

                // Set before PushMessage, because the reply can only be applied to the mail held
                // here. A later Protect or Unprotect click replaces it.
                _requestMail = MI;
                PipeMessage message = new PipeMessage();
                message.Type = "UnprotectMail";
                message.Mail = retMail;



                // The whole PipeMessage, attachments included, travels as one JSON string.
                // Json.NET writes byte arrays as Base64 strings.
                string msg = JsonConvert.SerializeObject(message);
                _client.PushMessage(msg);

            }
        }

        /// <summary>
        /// Works like btnUnprotect_Click in reverse: it refuses a mail that isCrypted already
        /// accepts, and it sends the HTML body as Encoding.Default bytes instead of decoding
        /// Base64.
        /// </summary>
        private void btnProtect_Click(object sender, RibbonControlEventArgs e)
        {

            btnProtect.Enabled = false;
            btnUnprotect.Enabled = false;
            btnView.Enabled = false;
            timerCheckSecurKey.Enabled = false;
            PipeMail retMail = new PipeMail();
            Outlook.MailItem MI = Globals.ThisAddIn.Application.ActiveInspector().CurrentItem as Outlook.MailItem;
            if (isCrypted(MI.Body))
            {
                System.Windows.Forms.MessageBox.Show("Zaten Şifrelenmiş...");
                btnProtect.Enabled = true;
                btnUnprotect.Enabled = true;
                btnView.Enabled = true;
                timerCheckSecurKey.Enabled = true;
                return;
            }
         
            else
            {
                // Builds the same ";"-joined account list as the other two clicks.
                Outlook.Accounts useremail = Globals.ThisAddIn.Application.Session.Accounts;

                string tumusers = "";
                foreach (Outlook.Account account in useremail)
                {
                    if (tumusers == "")
                    {
                        tumusers = tumusers + account.SmtpAddress;
                    }
                    else
                    {
                        tumusers = tumusers + ";" + account.SmtpAddress;

                    }
                }


                retMail.Komut = "ProtectMail";
                retMail.All = tumusers;
                retMail.To = MI.GetSMTPAddressForRecipients();
                retMail.From = MI.SenderEmailAddress;
                retMail.BCC = MI.BCC;
                retMail.CC = MI.CC;
                retMail.Subject = MI.Subject;
                retMail.HTMLBody = System.Text.Encoding.Default.GetBytes(MI.HTMLBody);

                // Attachment bytes are collected exactly as in btnUnprotect_Click; the reply
                // replaces them in this mail.
                for (int i = 0; i < MI.Attachments.Count; i++)
                {
                    Outlook.Attachment att = MI.Attachments[i + 1];
                    byte[] b1 = (byte[])att.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x37010102");

                    retMail.AttachmentName.Add(att.FileName);
                    retMail.AttachmentData.Add(b1);
                }

                _requestMail = MI;
                PipeMessage message = new PipeMessage();
                message.Type = "ProtectMail";
                message.Mail = retMail;



                string msg = JsonConvert.SerializeObject(message);
                _client.PushMessage(msg);
            }
        }
        /// <summary>
        /// Path.GetFileName drops any folder part of the name, so "..\\a.txt" ends up as a.txt
        /// directly inside the temp folder.
        /// </summary>
        private static string GetTempAttachmentPath(string attachmentName)
        {
            string tempDir = Path.GetFullPath(Path.GetTempPath());
            // The trailing separator makes the StartsWith test below match a whole directory, so a
            // sibling folder whose name merely begins with the temp folder's name fails it.
            if (!tempDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                tempDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(tempDir, Path.GetFileName(attachmentName ?? string.Empty)));
            // A null or empty name resolves to the temp folder itself; the length test rejects
            // that with an IOException.
            if (!fullPath.StartsWith(tempDir, StringComparison.OrdinalIgnoreCase) || fullPath.Length == tempDir.Length)
            {
                throw new IOException("Invalid attachment name: " + attachmentName);
            }
            return fullPath;
        }

        /// <summary>
        /// Returns true only for valid Base64 whose decoded bytes end in 75, 69, 89, marked K, E, Y
        /// below. Null input, bad Base64 or fewer than three decoded bytes throw inside the try and
        /// give false.
        /// </summary>
        private bool isCrypted(string input)
        {

            try
            {

                byte[] dataBytes = Convert.FromBase64String(input);
                byte[] deger = new byte[3];
                deger[2] = dataBytes[dataBytes.Length - 1]; //Y
                deger[1] = dataBytes[dataBytes.Length - 2]; //E
                deger[0] = dataBytes[dataBytes.Length - 3]; //K

                if (deger[0] == 75 && deger[1] == 69 && deger[2] == 89)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Sends the same content and Komut as Unprotect but with message.Type "ViewMail". It
        /// doesn't set _requestMail, so the reply opens a new mail instead of changing this one.
        /// </summary>
        private void btnView_Click(object sender, RibbonControlEventArgs e)
        {
            btnProtect.Enabled = false;
            btnUnprotect.Enabled = false;
            btnView.Enabled = false;
            timerCheckSecurKey.Enabled = false;

            PipeMail retMail = new PipeMail();
            Outlook.MailItem MI = Globals.ThisAddIn.Application.ActiveInspector().CurrentItem as Outlook.MailItem;
            if (!isCrypted(MI.Body))
            {
                System.Windows.Forms.MessageBox.Show("Şifrelenmemiş...");
                btnProtect.Enabled = true;
                btnUnprotect.Enabled = true;
                btnView.Enabled = true;
                timerCheckSecurKey.Enabled = true;
                return;
            }
         
            else
            {
                Outlook.Accounts useremail = Globals.ThisAddIn.Application.Session.Accounts;

                string tumusers = "";
                foreach (Outlook.Account account in useremail)
                {
                    if (tumusers == "")
                    {
                        tumusers = tumusers + account.SmtpAddress;
                    }
                    else
                    {
                        tumusers = tumusers + ";" + account.SmtpAddress;

                    }
                }

                retMail.Komut = "UnProtectMail";
                retMail.All = tumusers;
                retMail.To = MI.GetSMTPAddressForRecipients();
                retMail.From = MI.SenderEmailAddress;
                retMail.BCC = MI.BCC;
                retMail.CC = MI.CC;
                retMail.Subject = MI.Subject;
                // As in Unprotect, the plain Body is decoded from Base64; isCrypted has just
                // confirmed that this decoding succeeds.
                retMail.HTMLBody = Convert.FromBase64String(MI.Body);

                for (int i = 0; i < MI.Attachments.Count; i++)
                {
                    Outlook.Attachment att = MI.Attachments[i + 1];
                    byte[] b1 = (byte[])att.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x37010102");

                    retMail.AttachmentName.Add(att.FileName);
                    retMail.AttachmentData.Add(b1);
                }

                PipeMessage message = new PipeMessage();
                message.Type = "ViewMail";
                message.Mail = retMail;



                string msg = JsonConvert.SerializeObject(message);
                _client.PushMessage(msg);

            }
        }

        /// <summary>
        /// Runs every 1000 ms while enabled, keeping the buttons in step with whether any process
        /// named securKEY exists. The clicks turn it off during a request.
        /// </summary>
        private void timerCheckSecurKey_Tick(object sender, EventArgs e)
        {
            if (Process.GetProcessesByName("securKEY").Any())
            {
                securKEYRunning();
            }
            else
            {
                securKEYNotRunning();
            }
        }

        /// <summary>
        /// Disables and shrinks all three buttons and replaces their labels with a not-running
        /// notice. securKEYRunning undoes each of these settings.
        /// </summary>
        private void securKEYNotRunning()
        {
            btnView.Enabled = false;
            btnView.ShowImage = false;
            btnView.Label = "securKEY is\nnot running";
            btnView.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;

            btnProtect.Enabled = false;
            btnProtect.ShowImage = false;
            btnProtect.Label = "securKEY is\nnot running";
            btnProtect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;

            btnUnprotect.Enabled = false;
            btnUnprotect.ShowImage = false;
            btnUnprotect.Label = "securKEY is\nnot running";
            btnUnprotect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;
        }

        /// <summary>
        /// Restores large, enabled buttons with images. btnView is labelled "View Mail" here, not
        /// the designer's "Protected View".
        /// </summary>
        private void securKEYRunning()
        {
            btnView.Enabled = true;
            btnView.ShowImage = true;
            btnView.Label = "View Mail";
            btnView.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;

            btnProtect.Enabled = true;
            btnProtect.ShowImage = true;
            btnProtect.Label = "Protect Mail";
            btnProtect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;

            btnUnprotect.Enabled = true;
            btnUnprotect.ShowImage = true;
            btnUnprotect.Label = "Unprotect Mail";
            btnUnprotect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
        }
    }
}
