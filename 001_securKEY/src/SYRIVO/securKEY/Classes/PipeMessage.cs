/*
 * Carries one pipe message as a type, a data string and an optional mail whose attachments travel
 * as lists of names, data bytes and extra bytes.
 */
using System.Collections.Generic;

namespace SYRIVO.securKEY.Classes
{
    /// <summary>
    /// One message on the pipe "securPipe", sent as JSON between securKEY and its clients.
    /// </summary>
    public class PipeMessage
    {
        public string Type { get; set; }
        public string Data { get; set; }
        public PipeMail Mail { get; set; }
    }

    public class PipeMail
    {
        public string From { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string Subject { get; set; }
        public string Komut { get; set; }
        public string All { get; set; }
        public byte[] HTMLBody { get; set; }
        /// <summary>
        /// The attachment lists start empty, so a new PipeMail can be added to without a null
        /// check.
        /// </summary>
        public List<string> AttachmentName { get; set; } = new List<string>();
        public List<byte[]> AttachmentData { get; set; } = new List<byte[]>();
        public List<byte[]> AttachmentRestBytes { get; set; } = new List<byte[]>();
    }
}
