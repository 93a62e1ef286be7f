using System;
using System.Windows.Forms;

namespace SetReg
{
    static class Program
    {
        /// <summary>
        /// Extension and icon index from the command line; null selects the bulk mode.
        /// </summary>
        public static string[] pArgs;

        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
                pArgs = args;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormSetRegMain());
        }
    }
}
