using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SYRIVO.securKEY.Classes;
using securKEY.Classes;

namespace securKEY
{
    static class Program
    {
        /// <summary>
        /// Device access values; every device call passes them through unchanged.
        /// </summary>
        public static string Device = "securKEY";
        public static string Pin = "0000";
        public static string Key = "0000000000000000";
        /// <summary>
        /// Key A of the MiFare card's sector 0, 12 hex characters.
        /// </summary>
        public static string CardKey = "A0A1A2A3A4A5";

        public static string LoginPasswordAddr = "20";
        public static string LangAddr = "21";
        public static string DeviceNameAddr = "22";

        public static string Session = "";
        public static string lang = "tr-TR";
        public static int AppType;
        public static bool busy;
        public static CancellationToken ct = new CancellationTokenSource().Token;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!Helper.isDevicePlugged())
            {
                MessageBox.Show(Messages.DeviceNotPlugged(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Helper.CreateSession();
            // Any stored value other than Turkish is taken as English, as FormSettings shows it.
            lang = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Session, LangAddr, Pin, Key)) == "tr-TR" ? "tr-TR" : "en-US";
            int.TryParse(Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Session, "6", Pin, Key)).Trim(), out AppType);

            if (args.Length > 0)
            {
                if (args[0] == "settings")
                    Application.Run(new FormSettings());
                else if (args[0] == "media")
                    Application.Run(new FormMedia());
                return;
            }

            // A locked file marks the running instance; a named mutex is not seen across
            // processes under Mono.
            FileStream instance;
            try
            {
                instance = new FileStream(Path.Combine(Path.GetTempPath(), "securKEY.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                instance.Lock(0, 1);
            }
            catch (IOException)
            {
                MessageBox.Show(Messages.AppAlreadyRunning(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            new Copcu();
            new FormPipeServer().Show();
            Application.Run(new FormLockFile());
            instance.Close();
        }
    }
}
