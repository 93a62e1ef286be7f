/*
 * Runs a named pipe server on "securPipe" that exchanges JSON-serialized PipeMessage strings with
 * local clients, behind a hidden window that lists connected clients and logs events. Each
 * incoming message is dispatched on its Type. Mail requests go to MailWorker for encryption or
 * decryption, and the result is pushed back to the same connection. secControl opens a file path
 * on a background task through Determinator and a worker. Pipe events update the window through
 * Invoke, and the clients set is the shared state behind the list box.
 */
using SYRIVO.securKEY.Classes;
using Newtonsoft.Json;
using NamedPipeWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace securKEY
{
    public partial class FormPipeServer : Form
    {
        /// <summary>
        /// Passed as the options argument of every message box this form raises while handling pipe
        /// requests.
        /// </summary>
        private const MessageBoxOptions TopMostOption = (MessageBoxOptions)0x40000;

        private readonly NamedPipeServer<string> server = new NamedPipeServer<string>("securPipe");
        /// <summary>
        /// Holds the names of connected clients; being a set, a repeated name is stored only once.
        /// </summary>
        private readonly ISet<string> clients = new HashSet<string>();

        public FormPipeServer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached before Start so that every connection, message and error event
        /// finds them in place.
        /// </summary>
        void FormPipeServer_Load(Object sender, EventArgs e)
        {
            server.ClientConnected += Onserver_ClientConnected;
            server.ClientDisconnected += Onserver_ClientDisconnected;
            server.ClientMessage += Onserver_ClientMessage;
            server.Error += Server_Error;
            server.Start();
        }

        void Server_Error( Exception exception)
        {
            MessageBox.Show("Server error: " + exception.Message);
        }

        void Onserver_ClientDisconnected( NamedPipeConnection<string,string> connection)
        {
            clients.Remove(connection.Name);

            AddLine(connection.Name + " disconnected!");
            UpdateClientList();
        }

        void Onserver_ClientConnected( NamedPipeConnection<string,string> connection)
        {
            clients.Add(connection.Name);

            AddLine(connection.Name + " connected!");
            UpdateClientList();
        }

        void Onserver_ClientMessage( NamedPipeConnection<string,string> connection,  string message)
        {
            // The message must be a JSON PipeMessage. Its Type selects a handler below; unknown
            // types are logged and otherwise ignored.
            PipeMessage pm = JsonConvert.DeserializeObject<PipeMessage>(message);
            AddLine(connection.Name+" "+ pm.Type);
            // While Program.busy is set, every request is logged as rejected and the client gets
            // no reply.
            if (Program.busy)
            {
                AddLine(connection.Name + " " + pm.Type+" rejected, sorry, I'm busy...");
                return;
            }
            switch (pm.Type)
            {
                case "secControl":
                    isSecControl(pm);
                    break;
                case "NewMail":
                    isNewMail(pm, connection,"NewMail");
                    break;
                case "UnprotectMail":
                    isUnProtectMail(pm, connection,"UnprotectMail");
                    break;
                case "ProtectMail":
                    isProtectMail(pm, connection, "ProtectMail");
                    break;
                // ViewMail runs the same decryption as UnprotectMail; only the Type echoed in the
                // reply differs.
                case "ViewMail":
                    isUnProtectMail(pm, connection, "ViewMail");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// If the mail service is inactive, the user sees a warning and the activation dialog, and
        /// the client gets no reply. Otherwise MailWorker encrypts message.Mail, and the reply
        /// carries the result in Data, the request's type, and w.crMail in Mail.
        /// </summary>
        private void isProtectMail(PipeMessage message, NamedPipeConnection<string, string> connection,string type)
        {
            if (!isMailActive())
            {
                MessageBox.Show(Classes.Messages.MailServiceNotActivated(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, TopMostOption);
                FormEPostaAktivasyon f = new FormEPostaAktivasyon();
                f.ShowDialog();
            }
            else
            {
                using (MailWorker w = new MailWorker())
                {
                    w.mail = message.Mail;
                    string r = w.Encrypt();
                    PipeMessage pm = new PipeMessage { Data = r, Type = type, Mail = w.crMail };
                    string pmp = JsonConvert.SerializeObject(pm);
                    connection.PushMessage(pmp);
                }
            }
        }

        /// <summary>
        /// Mirrors isProtectMail but calls Decrypt; the reply goes only to the requesting
        /// connection, not to all clients.
        /// </summary>
        private void isUnProtectMail(PipeMessage message, NamedPipeConnection<string, string> connection,string type)
        {
            if (!isMailActive())
            {
                MessageBox.Show(Classes.Messages.MailServiceNotActivated(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, TopMostOption);
                FormEPostaAktivasyon f = new FormEPostaAktivasyon();
                f.ShowDialog();
            }
            else
            {

                using (MailWorker w = new MailWorker())
                {
                    w.mail = message.Mail;
                    string r = w.Decrypt();
                    PipeMessage pm = new PipeMessage { Data = r, Type = type, Mail = w.crMail };
                    string pmp = Newtonsoft.Json.JsonConvert.SerializeObject(pm);
                    connection.PushMessage(pmp);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as isProtectMail, so NewMail and ProtectMail differ only in the
        /// Type echoed back.
        /// </summary>
        private void isNewMail(PipeMessage message, NamedPipeConnection<string, string> connection,string type)
        {
            if (!isMailActive())
            {
                MessageBox.Show(Classes.Messages.MailServiceNotActivated(), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, TopMostOption);
                FormEPostaAktivasyon f = new FormEPostaAktivasyon();
                f.ShowDialog();
            }
            else
            {

                using (MailWorker w = new MailWorker())
                {
                    w.mail = message.Mail;
                    string s = w.Encrypt();
                    PipeMessage pm = new PipeMessage { Data = s, Type = type, Mail = w.crMail };
                    string pmp = Newtonsoft.Json.JsonConvert.SerializeObject(pm);
                    connection.PushMessage(pmp);
                }
            }
        }

        /// <summary>
        /// Shows the progress form, then opens the file named in Data on a background task.
        /// </summary>
        private void isSecControl(PipeMessage message)
        {
            Helper.ProgressFormShow();
            Task.Factory.StartNew(() =>
            {
                // Spaces in the path arrive as "*****", so "C:\My*****Docs\a.txt" becomes "C:\My
                // Docs\a.txt".
                string file = message.Data.Replace("*****", " ");
                FileInfo fi = new FileInfo(file);
                string error = "";

                Classes.Determinator d = new Classes.Determinator();
                d.File = fi;
                // Determinator picks the worker from the file's status: mailed files go through
                // byMailWorker.Decrypt, all others through Worker.DoAction, both targeting the
                // temp location.
                if (d.FileStatus == FileStatus.isbyMailed)
                {
                    using (byMailWorker w = new byMailWorker())
                    {
                        w.File = fi;
                        w.DestLocation = DestLocation.toTemp;
                        w.IslemTipi = IslemTipi.ByMail;
                        error = w.Decrypt();
                        // Any returned string containing "Error" is shown and ends the task.
                        // Otherwise the string goes to ProcessTracker.P_Start with the worker's
                        // operation type and the original path.
                        if (error.Contains("Error"))
                        {
                            MessageBox.Show(error, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, TopMostOption);
                            Helper.ProgressFormClose();
                            return;
                        }
                        Classes.ProcessTracker p = new Classes.ProcessTracker();
                        p.P_Start(error, "", w.IslemTipi, fi.FullName);
                    }
                }
                else
                {
                    using (Worker w = new Worker())
                    {
                        w.File = fi;
                        w.DestLocation = DestLocation.toTemp;
                        error = w.DoAction();
                        if (error.Contains("Error"))
                        {
                            MessageBox.Show(error, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, TopMostOption);
                            Helper.ProgressFormClose();
                            return;
                        }
                        Classes.ProcessTracker p = new Classes.ProcessTracker();
                        // Unlike the mailed branch, this one also passes w.RawKey to the tracker.
                        p.P_Start(error, w.RawKey, w.IslemTipi, fi.FullName);
                    }
                }
            });
            // StartNew does not block, so this line runs as soon as the task is queued, apart from
            // the closes the task makes itself on error.
            Helper.ProgressFormClose();
        }

        private bool isMailActive()
        {
            Helper.CreateSession();
            // Creates a session, then reads entry "29" with Program.Pin and Program.Key. Only the
            // exact string "true" counts as active; anything else, including null, counts as
            // inactive.
            string r = Marshal.PtrToStringAnsi(Oky.OD_ReadProtectedMemory(Program.Session, "29", Program.Pin, Program.Key));
            if (r == "true")
                return true;
            return false;
        }

        void AddLine(string html)
        {
            // Pipe events may arrive off the UI thread, so the append is marshalled with Invoke.
            // The div tags are stored as plain text in the box.
            richTextBoxMessages.Invoke(new Action(() =>
                richTextBoxMessages.Text += Environment.NewLine + "<div>"
                    + html + "</div>"
                )
            );
        }

        void UpdateClientList()
        {
            // Rebuilds the whole list from clients on the UI thread rather than adding or removing
            // a single item.
            listBoxClients.Invoke(new Action(UpdateClientListImpl));
        }

        void UpdateClientListImpl()
        {
            listBoxClients.Items.Clear();

            foreach (var client in clients)
                listBoxClients.Items.Add(client);
        }

        private void btnSend_Click(Object sender, EventArgs e)
        {
            // Blank input is ignored; otherwise the text goes to every connected client as a
            // Server-type message, and the box is cleared.
            if (String.IsNullOrWhiteSpace(textBoxMessage.Text)) return;

            PipeMessage pm = new PipeMessage { Type = "Server", Data = textBoxMessage.Text };
            string pmp = Newtonsoft.Json.JsonConvert.SerializeObject(pm);
            server.PushMessage(pmp);
            textBoxMessage.Text = "";
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void timerHide_Tick(object sender, EventArgs e)
        {
            // The timer starts enabled with the form and stops itself on the first tick, so this
            // hide happens only once.
            this.Hide();
            this.Opacity = 0;
            timerHide.Stop();
        }

        private void LocateMainForm()
        {
            // Makes the form 130 by 100 and places it against the right edge, its top one form
            // height above the vertical middle. On a 1920 by 1040 working area it lands at (1790,
            // 420).
            this.Width = 130;
            this.Height = 100;
            int ekranEni = System.Windows.Forms.Screen.GetWorkingArea(this).Width;
            int ekranBoyu = System.Windows.Forms.Screen.GetWorkingArea(this).Height;

            //Ve son konumunu belirleyelim
            this.Location = new System.Drawing.Point(ekranEni - this.Width, (ekranBoyu / 2) - this.Height);
        }
    }
}
