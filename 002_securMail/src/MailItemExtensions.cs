/*
 * Reads each recipient of an Outlook mail through its PropertyAccessor, using the MAPI property
 * tag held in PR_SMTP_ADDRESS, and joins the results with ";" in the order Outlook enumerates the
 * recipients. A mail with no recipients gives an empty string.
 */
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace securMail
{
    public static class MailItemExtensions
    {
        /// <summary>
        /// The SMTP addresses of the mail's recipients, joined with ";".
        /// </summary>
        public static string GetSMTPAddressForRecipients(this Outlook.MailItem mail)
        {
            const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
            List<string> addresses = new List<string>();
            foreach (Outlook.Recipient recipient in mail.Recipients)
            {
                addresses.Add(recipient.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS).ToString());
            }
            return string.Join(";", addresses);
        }
    }
}
