// Stand-in for the vendor's mail activation server: the remote service that starts the mail
// service for a device and an e-mail address (and mails an activation code to that address), and
// that later checks the activation code the user types in. That server cannot be had here, so this
// local class takes its place for FormEPostaHizmetiBaslat and FormEPostaAktivasyon.
//
// It stands in the way a licence server's stand-in must: it ALWAYS refuses. Every request answers
// false. No argument, setting, environment variable, date or test makes it accept, so with it mail
// activation and the mail licence never pass. It calls no host and opens no connection; the
// arguments are taken and ignored.

namespace securKEY.Activation
{
    public static class ActivationServer
    {
        /// <summary>
        /// Asks the server to start the mail service for the device with this serial and this
        /// address; on acceptance the real server mails the activation code there. Always false.
        /// </summary>
        public static bool StartMailService(string deviceSerial, string eMail)
        {
            return false;
        }

        /// <summary>
        /// Sends the activation code the server mailed, for the device with this serial and the
        /// address stored on it. Always false.
        /// </summary>
        public static bool ActivateMailService(string deviceSerial, string eMail, string activationCode)
        {
            return false;
        }
    }
}
