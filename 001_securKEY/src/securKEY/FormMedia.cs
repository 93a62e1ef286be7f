/*
 * Builds a grid of buttons, one for each file in the media folder under the startup path whose
 * name starts with the same two characters as Program.lang. Clicking a button opens its file with
 * the associated program. The constructor fills the grid once, so files added later appear only in
 * a new form. A separate button encrypts a user-picked file in 12-byte blocks through the Oky
 * calls into a sibling file with an X suffix, advancing the progress bar once per block.
 */
using SYRIVO.securKEY.Classes;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace securKEY
{
    public partial class FormMedia : Form
    {
        public FormMedia()
        {
            InitializeComponent();
            DizinIceriginiListeyeEkle();
        }

        private void DizinIceriginiListeyeEkle()
        {
            string[] files = Directory.GetFiles(Application.StartupPath + @"\media");
            // x and y are the next button's top-left corner and c counts the buttons in the
            // current row. With 200-wide buttons and 10-pixel gaps, a row holds buttons at left
            // 10, 220 and 430; then c reaches 3 and the next row starts 60 pixels lower at x 10.
            int x = 10, y = 10, c = 0;

            string l = Program.lang;

            foreach (var file in files)
            {
                FileInfo f = new FileInfo(file);
                string n = f.Name;
                // Only files whose first two characters match the first two of Program.lang get a
                // button; a name shorter than two characters makes Substring throw.
                if (n.Substring(0, 2) != l.Substring(0, 2)) continue;

                // Drops the first three characters and the last four. For "en_Guide.pdf" (length
                // 12), Substring(3) gives "Guide.pdf", and taking 12 - 7 = 5 characters gives
                // "Guide".
                n = n.Substring(3).Substring(0, n.Length - 7);
                DateTime t = f.CreationTime;
                
                Button b = new Button();
                b.Parent = pnlMain;

                b.Text = n;
                // The full path travels in Tag so Btn_Click can open the file straight from the
                // clicked button.
                b.Tag = f.FullName;
                b.Width = 200;
                b.Height = 50;
                b.ImageList = imageList;
                b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                b.Location = new System.Drawing.Point(x, y);
                b.ForeColor = System.Drawing.Color.Coral;
                b.BackColor = System.Drawing.Color.FromArgb(145, 174, 211);
                b.Font = new System.Drawing.Font(b.Font.Name, b.Font.Size, System.Drawing.FontStyle.Bold);
                b.UseVisualStyleBackColor = true;
                b.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                b.Click += Btn_Click;

                // Index 1 is the image keyed pdf.jpg; every other extension gets index 0, keyed
                // mkv.jpg.
                if (f.Extension == ".pdf")
                {
                    b.ImageIndex = 1;
                }
                else
                {
                    b.ImageIndex = 0;
                }

                c++;
                x += 200 + 10;

                if (c == 3)
                {
                    y += 50 + 10;
                    x = 10;
                    c = 0;
                }
            }
        }

        private void Btn_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            string s = b.Tag.ToString();
            FileInfo f = new FileInfo(s);
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(s);
            process.EnableRaisingEvents = true;
            try
            {
                process.Start();
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Mono on Linux does not shell-execute a document; xdg-open finds its program.
                Process.Start("xdg-open", "\"" + s + "\"");
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string Dosyaadi = openFileDialog1.FileName;
                FileStream okunacak, yazilacak;
                okunacak = new FileStream(Dosyaadi, FileMode.Open);
                yazilacak = new FileStream(Dosyaadi + "X", FileMode.Create);
                // Rounds up to whole blocks, one step per loop pass: a 25-byte file gives (25 +
                // 11) / 12 = 3.
                pb.Maximum = Convert.ToInt32((okunacak.Length + 11) / 12);
                byte[] b = new byte[12];
                int oOku = 0;
                Stopwatch sw = new Stopwatch();
                pb.Value = 0;
                sw.Start();
                // Each pass reads up to 12 bytes, but the whole 12-byte buffer is encoded, which
                // always yields 16 Base64 characters with no padding.
                while ((oOku = okunacak.Read(b, 0, b.Length)) > 0)
                {
                    string x = Convert.ToBase64String(b);
                    // A session is created before every block, ahead of the call that passes
                    // Program.Session.
                    Helper.CreateSession();
                    string y = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_StrToHex(x));
                    string z = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Oky.OD_EncWithKey(Program.Session, y, "ENCRYPTION_KEY_PLACEHOLDER"));
                    // Only the first 16 bytes of the encrypted text, encoded with the system
                    // default code page, are written for each block.
                    yazilacak.Write(System.Text.Encoding.Default.GetBytes(z), 0, 16);
                    // Zeroing the buffer makes a short final read encode as its bytes followed by
                    // zeros rather than leftovers from the previous block.
                    Array.Clear(b, 0, 12);
                    pb.Value += 1;
                }
                sw.Stop();
                okunacak.Close();
                yazilacak.Close();
                MessageBox.Show("Bitti, süre: " + sw.ElapsedMilliseconds);
            }
        }
    }
}
