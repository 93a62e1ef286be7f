using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using securMail;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace securMailExample
{
    /// <summary>
    /// Does Outlook's part for the add-in, on the Outlook stand-in: opens one mail, loads the
    /// add-in's mail ribbon, presses one of its buttons (again for each line read: Enter) and
    /// keeps running (until Ctrl+C) so securKEY's replies, message boxes and the ribbon's timer
    /// work.
    /// Arguments: protect|unprotect|view recipient subject body.html [attachment...]
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("usage: securMailExample.exe protect|unprotect|view recipient subject body.html [attachment...]");
                return;
            }

            Outlook.Application application = new Outlook.Application();
            Outlook.MailItem mail = (Outlook.MailItem)application.CreateItem(Outlook.OlItemType.olMailItem);
            mail.Recipients.Add(args[1]);
            mail.To = args[1];
            mail.Subject = args[2];
            mail.HTMLBody = File.ReadAllText(args[3]);
            for (int i = 4; i < args.Length; i++)
                mail.Attachments.Add(args[i], Outlook.OlAttachmentType.olByValue, i - 3, Path.GetFileName(args[i]));
            mail.Display(false);

            Globals.ThisAddIn = new ThisAddIn { Application = application };
            Globals.Factory = new Microsoft.Office.Tools.Outlook.Factory();
            RibbonMail ribbon = new RibbonMail();
            ribbon.PerformLoad();

            RibbonButton button = args[0] == "protect" ? ribbon.btnProtect : args[0] == "unprotect" ? ribbon.btnUnprotect : ribbon.btnView;
            Press(button);

            // Each line read (Enter) presses the button again, on the ribbon's thread.
            var presses = new ConcurrentQueue<string>();
            new System.Threading.Thread(() => { string line; while ((line = Console.ReadLine()) != null) presses.Enqueue(line); }) { IsBackground = true }.Start();
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => { string line; while (presses.TryDequeue(out line)) Press(button); };
            timer.Start();
            Application.Run();
        }

        static void Press(RibbonButton button)
        {
            Console.WriteLine("Pressing \"" + button.Label.Replace("\n", " ") + "\"" + (button.Enabled ? "" : " (disabled)"));
            button.PerformClick();
        }
    }
}
