using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;


namespace SetReg
{
    public partial class FormSetRegMain : Form
    {
        private IContainer components = null;
        public FormSetRegMain()
        {
            InitializeComponent();
        }

        private void FormSetRegMain_Load(object sender, EventArgs e)
        {

            try
            {
                // A null argument array selects the bulk mode below, which uses the configured
                // extension list.
                if (Program.pArgs != null)
                {
                    // Two arguments are required, extension then icon index; with fewer, the index
                    // throws and the catch shows the message.
                    string regExtention = Program.pArgs[0];
                    string regIndex = Program.pArgs[1];

                    // Command and icon paths name the executable's folder, where secControl is
                    // installed beside it, whatever the working directory at launch.
                    string assemblyLocation = Application.StartupPath;

                    RegistryKey ocmd;

                    RegistryKey schemes = Registry.ClassesRoot;

                    RegistryKey extensionKey = schemes.CreateSubKey(regExtention);
                    extensionKey.SetValue("", "velrenor.test");

                    RegistryKey key = schemes.CreateSubKey(regExtention);
                    key.SetValue("", "securKEY Dosyası");
                    RegistryKey shell = key.CreateSubKey("shell");
                    RegistryKey open = shell.CreateSubKey("Open");
                    ocmd = open.CreateSubKey("command");
                    // Quoted, so a folder or file name with spaces stays one path.
                    ocmd.SetValue("", "\"" + assemblyLocation + "\\secControl\" \"%1\"");
                    ocmd = key.CreateSubKey("DefaultIcon");
                    // The icon index follows the comma, e.g. "3" gives "...\secControl.exe,3".
                    ocmd.SetValue("", assemblyLocation + "\\secControl.exe," + regIndex);
                    ocmd.Close();
                }
                else
                {
                    // The default list has spaces after commas, so each entry is trimmed before
                    // use.
                    string[] ext = Properties.Settings.Default.Extentions.Split(',');

                    foreach (var item in ext)
                    {
                        // Keys are named extension plus "key", e.g. ".pdf" becomes ".pdfkey".
                        RegistryKey Schemes = Registry.ClassesRoot.OpenSubKey(item.Trim() + "key", false);
                        if (Schemes != null)
                        {
                            Schemes.Close();
                            RegistryKey sc = Registry.ClassesRoot;
                            // Deleting the whole tree first keeps stale shell or icon entries from
                            // surviving re-registration.
                            sc.DeleteSubKeyTree(item.Trim() + "key");
                        }
                    }

                    string assemblyLocation = Application.StartupPath;

                    // The icon index follows list position: ".doc" gets 0, ".xls" 5; reordering
                    // the setting changes icons.
                    int index = 0;

                    foreach (var item in ext)
                    {
                        RegistryKey Schemes2 = Registry.ClassesRoot;

                        RegistryKey scheme2 = Schemes2.CreateSubKey(item.Trim() + "key");
                        scheme2.SetValue("", "velrenor.test");

                        RegistryKey key = Schemes2.CreateSubKey(item.Trim() + "key");
                        key.SetValue("", "securKEY Dosyası");
                        RegistryKey shell = key.CreateSubKey("shell");
                        RegistryKey open = shell.CreateSubKey("Open");
                        scheme2 = open.CreateSubKey("command");
                        scheme2.SetValue("", "\"" + assemblyLocation + "\\secControl\" \"%1\"");
                        scheme2 = key.CreateSubKey("DefaultIcon");
                        scheme2.SetValue("", assemblyLocation + "\\secControl.exe," + index.ToString());
                        scheme2.Close();
                        index += 1;
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                this.Close();
            }

            // The form closes after Load on success or failure and never waits for input.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
