// Stand-in for Outlook's interop assembly (Microsoft.Office.Interop.Outlook), written from its
// callers (securMail RibbonMail, ThisRibbonCollection, the mail extension and the example host).
// Outlook cannot run here, so this is a small Outlook in memory: one application whose active
// inspector shows the mail last displayed, mails with recipients and attachments, and a profile
// without accounts. Save() and Display() print the mail, so a run shows what the add-in did.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    /// <summary>The running Outlook.</summary>
    public class Application
    {
        private Inspector activeInspector;

        public NameSpace Session { get; } = new NameSpace();

        /// <summary>The window of the mail displayed last; null before any.</summary>
        public Inspector ActiveInspector()
        {
            return activeInspector;
        }

        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem(this);
        }

        internal void Show(MailItem item)
        {
            activeInspector = new Inspector(item);
        }
    }

    public class NameSpace
    {
        public Accounts Accounts { get; } = new Accounts();
    }

    /// <summary>The profile's accounts; this profile has none.</summary>
    public class Accounts : IEnumerable
    {
        private readonly List<Account> accounts = new List<Account>();

        public IEnumerator GetEnumerator()
        {
            return accounts.GetEnumerator();
        }
    }

    public class Account
    {
        public string SmtpAddress { get; internal set; }
    }

    /// <summary>The window a mail is open in.</summary>
    public class Inspector
    {
        internal Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; }
    }

    /// <summary>The main window.</summary>
    public class Explorer
    {
    }

    public class MailItem
    {
        private readonly Application application;

        internal MailItem(Application application)
        {
            this.application = application;
        }

        public string HTMLBody { get; set; }

        /// <summary>The text of the HTML body: no head, style or script, no tags, entities decoded.</summary>
        public string Body
        {
            get
            {
                string text = Regex.Replace(HTMLBody ?? "", @"(?is)<(head|style|script)\b.*?</\1\s*>|<[^>]*>", "");
                return WebUtility.HtmlDecode(text).Trim();
            }
        }

        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string SenderEmailAddress { get; set; }
        public Recipients Recipients { get; } = new Recipients();
        public Attachments Attachments { get; } = new Attachments();

        public void Save()
        {
            Print("Saved");
        }

        /// <summary>Opens the mail in a window that becomes the active inspector. A modal
        /// window would wait for the user; this one is only printed.</summary>
        public void Display(bool Modal = false)
        {
            application.Show(this);
            Print(Modal ? "Displayed (modal)" : "Displayed");
        }

        private void Print(string what)
        {
            string text = what + ": " + Subject + Environment.NewLine + "  To: " + To + Environment.NewLine + "  Body: " + Body;
            for (int i = 1; i <= Attachments.Count; i++)
                text += Environment.NewLine + "  Attachment: " + Attachments[i].FileName;
            Console.WriteLine(text);
        }
    }

    /// <summary>A mail's recipients, each added by its SMTP address.</summary>
    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> recipients = new List<Recipient>();

        public Recipient Add(string Name)
        {
            Recipient recipient = new Recipient();
            recipient.PropertyAccessor.Properties[PropertyAccessor.SmtpAddress] = Name;
            recipients.Add(recipient);
            return recipient;
        }

        public IEnumerator GetEnumerator()
        {
            return recipients.GetEnumerator();
        }
    }

    public class Recipient
    {
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    /// <summary>A mail's attachments, numbered from 1 as in Outlook.</summary>
    public class Attachments
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public int Count
        {
            get { return attachments.Count; }
        }

        public Attachment this[int index]
        {
            get { return attachments[index - 1]; }
        }

        /// <summary>Attaches a copy of the file's bytes (by value); later changes to the file
        /// or its deletion don't touch the attachment.</summary>
        public Attachment Add(string Source, OlAttachmentType Type, int Position, string DisplayName)
        {
            Attachment attachment = new Attachment { FileName = Path.GetFileName(Source) };
            attachment.PropertyAccessor.Properties[PropertyAccessor.AttachDataBinary] = File.ReadAllBytes(Source);
            attachments.Add(attachment);
            return attachment;
        }

        public void Remove(int Index)
        {
            attachments.RemoveAt(Index - 1);
        }
    }

    public class Attachment
    {
        public string FileName { get; internal set; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    /// <summary>MAPI properties by their schema name; an item has only those set for it.</summary>
    public class PropertyAccessor
    {
        internal const string AttachDataBinary = "http://schemas.microsoft.com/mapi/proptag/0x37010102";
        internal const string SmtpAddress = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object GetProperty(string SchemaName)
        {
            object value;
            if (!Properties.TryGetValue(SchemaName, out value))
                throw new ArgumentException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            return value;
        }
    }
}
