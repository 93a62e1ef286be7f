namespace securKEY
{
    partial class FormSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbLang = new System.Windows.Forms.ComboBox();
            this.button2 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tbDeviceName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSifreDegistir = new System.Windows.Forms.Button();
            this.tbYeniSifre2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbYeniSifre1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbEskiSifre = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.btnLisans = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblMailAdress = new System.Windows.Forms.Label();
            this.grbEPostaBilgileri = new System.Windows.Forms.GroupBox();
            this.lblMailEndDate = new System.Windows.Forms.Label();
            this.lblMailStartDate = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.btnPaylasimKlasoruKaydet = new System.Windows.Forms.Button();
            this.btnPaylasimKlasorSec = new System.Windows.Forms.Button();
            this.tbPaylasimKlasoru = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.btnKopyala = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.btnMifareToDongle = new System.Windows.Forms.Button();
            this.btnDongleToMiFare = new System.Windows.Forms.Button();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this.btnFromAlgorithm = new System.Windows.Forms.Button();
            this.btnBackupAlgorithm = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.label11 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.btnGizliSoruCevap = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.grbEPostaBilgileri.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.tabPage8.SuspendLayout();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            this.tabControl2.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.tabPage10.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage8);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.pictureBox1);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::securKEY.Properties.Resources.logo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.cbLang);
            this.groupBox3.Controls.Add(this.button2);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // cbLang
            // 
            resources.ApplyResources(this.cbLang, "cbLang");
            this.cbLang.FormattingEnabled = true;
            this.cbLang.Items.AddRange(new object[] {
            resources.GetString("cbLang.Items"),
            resources.GetString("cbLang.Items1")});
            this.cbLang.Name = "cbLang";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.BackColor = System.Drawing.SystemColors.Control;
            this.button2.ForeColor = System.Drawing.Color.Coral;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.tbDeviceName);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackColor = System.Drawing.SystemColors.Control;
            this.button1.ForeColor = System.Drawing.Color.Coral;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tbDeviceName
            // 
            resources.ApplyResources(this.tbDeviceName, "tbDeviceName");
            this.tbDeviceName.Name = "tbDeviceName";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnSifreDegistir);
            this.groupBox1.Controls.Add(this.tbYeniSifre2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tbYeniSifre1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbEskiSifre);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnSifreDegistir
            // 
            resources.ApplyResources(this.btnSifreDegistir, "btnSifreDegistir");
            this.btnSifreDegistir.BackColor = System.Drawing.SystemColors.Control;
            this.btnSifreDegistir.ForeColor = System.Drawing.Color.Coral;
            this.btnSifreDegistir.Name = "btnSifreDegistir";
            this.btnSifreDegistir.UseVisualStyleBackColor = false;
            this.btnSifreDegistir.Click += new System.EventHandler(this.btnSifreDegistir_Click);
            // 
            // tbYeniSifre2
            // 
            resources.ApplyResources(this.tbYeniSifre2, "tbYeniSifre2");
            this.tbYeniSifre2.Name = "tbYeniSifre2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbYeniSifre1
            // 
            resources.ApplyResources(this.tbYeniSifre1, "tbYeniSifre1");
            this.tbYeniSifre1.Name = "tbYeniSifre1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbEskiSifre
            // 
            resources.ApplyResources(this.tbEskiSifre, "tbEskiSifre");
            this.tbEskiSifre.Name = "tbEskiSifre";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Controls.Add(this.btnLisans);
            this.tabPage3.Controls.Add(this.groupBox4);
            this.tabPage3.Controls.Add(this.grbEPostaBilgileri);
            this.tabPage3.Controls.Add(this.pictureBox3);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // btnLisans
            // 
            resources.ApplyResources(this.btnLisans, "btnLisans");
            this.btnLisans.BackColor = System.Drawing.SystemColors.Control;
            this.btnLisans.ForeColor = System.Drawing.Color.Coral;
            this.btnLisans.Name = "btnLisans";
            this.btnLisans.UseVisualStyleBackColor = false;
            this.btnLisans.Click += new System.EventHandler(this.btnLisans_Click);
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.lblMailAdress);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // lblMailAdress
            // 
            resources.ApplyResources(this.lblMailAdress, "lblMailAdress");
            this.lblMailAdress.Name = "lblMailAdress";
            // 
            // grbEPostaBilgileri
            // 
            resources.ApplyResources(this.grbEPostaBilgileri, "grbEPostaBilgileri");
            this.grbEPostaBilgileri.Controls.Add(this.lblMailEndDate);
            this.grbEPostaBilgileri.Controls.Add(this.lblMailStartDate);
            this.grbEPostaBilgileri.Controls.Add(this.label12);
            this.grbEPostaBilgileri.Controls.Add(this.label7);
            this.grbEPostaBilgileri.Name = "grbEPostaBilgileri";
            this.grbEPostaBilgileri.TabStop = false;
            // 
            // lblMailEndDate
            // 
            resources.ApplyResources(this.lblMailEndDate, "lblMailEndDate");
            this.lblMailEndDate.Name = "lblMailEndDate";
            // 
            // lblMailStartDate
            // 
            resources.ApplyResources(this.lblMailStartDate, "lblMailStartDate");
            this.lblMailStartDate.Name = "lblMailStartDate";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Image = global::securKEY.Properties.Resources.byMail3;
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // tabPage4
            // 
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Controls.Add(this.pictureBox10);
            this.tabPage4.Controls.Add(this.pictureBox4);
            this.tabPage4.Controls.Add(this.pictureBox5);
            this.tabPage4.Controls.Add(this.pictureBox6);
            this.tabPage4.Controls.Add(this.pictureBox7);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // pictureBox10
            // 
            resources.ApplyResources(this.pictureBox10, "pictureBox10");
            this.pictureBox10.Image = global::securKEY.Properties.Resources.AmazonDrive;
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.TabStop = false;
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Image = global::securKEY.Properties.Resources.DropBox;
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Image = global::securKEY.Properties.Resources.GoogleDrive;
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Image = global::securKEY.Properties.Resources.OneDrive;
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox7
            // 
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.Image = global::securKEY.Properties.Resources.YandexDisk;
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // tabPage8
            // 
            resources.ApplyResources(this.tabPage8, "tabPage8");
            this.tabPage8.Controls.Add(this.btnPaylasimKlasoruKaydet);
            this.tabPage8.Controls.Add(this.btnPaylasimKlasorSec);
            this.tabPage8.Controls.Add(this.tbPaylasimKlasoru);
            this.tabPage8.Controls.Add(this.label5);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.UseVisualStyleBackColor = true;
            this.tabPage8.Enter += new System.EventHandler(this.tabPage8_Enter);
            // 
            // btnPaylasimKlasoruKaydet
            // 
            resources.ApplyResources(this.btnPaylasimKlasoruKaydet, "btnPaylasimKlasoruKaydet");
            this.btnPaylasimKlasoruKaydet.BackColor = System.Drawing.SystemColors.Control;
            this.btnPaylasimKlasoruKaydet.ForeColor = System.Drawing.Color.Coral;
            this.btnPaylasimKlasoruKaydet.Name = "btnPaylasimKlasoruKaydet";
            this.btnPaylasimKlasoruKaydet.UseVisualStyleBackColor = false;
            this.btnPaylasimKlasoruKaydet.Click += new System.EventHandler(this.btnPaylasimKlasoruKaydet_Click);
            // 
            // btnPaylasimKlasorSec
            // 
            resources.ApplyResources(this.btnPaylasimKlasorSec, "btnPaylasimKlasorSec");
            this.btnPaylasimKlasorSec.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.btnPaylasimKlasorSec.ForeColor = System.Drawing.Color.SteelBlue;
            this.btnPaylasimKlasorSec.Name = "btnPaylasimKlasorSec";
            this.btnPaylasimKlasorSec.UseVisualStyleBackColor = false;
            this.btnPaylasimKlasorSec.Click += new System.EventHandler(this.btnPaylasimKlasorSec_Click);
            // 
            // tbPaylasimKlasoru
            // 
            resources.ApplyResources(this.tbPaylasimKlasoru, "tbPaylasimKlasoru");
            this.tbPaylasimKlasoru.Name = "tbPaylasimKlasoru";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tabPage5
            // 
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.Controls.Add(this.pictureBox11);
            this.tabPage5.Controls.Add(this.tabControl2);
            this.tabPage5.Controls.Add(this.panel1);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // pictureBox11
            // 
            resources.ApplyResources(this.pictureBox11, "pictureBox11");
            this.pictureBox11.Image = global::securKEY.Properties.Resources.securKEYusb2;
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.TabStop = false;
            // 
            // tabControl2
            // 
            resources.ApplyResources(this.tabControl2, "tabControl2");
            this.tabControl2.Controls.Add(this.tabPage6);
            this.tabControl2.Controls.Add(this.tabPage7);
            this.tabControl2.Controls.Add(this.tabPage10);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            // 
            // tabPage6
            // 
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.Controls.Add(this.btnKopyala);
            this.tabPage6.Controls.Add(this.label10);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // btnKopyala
            // 
            resources.ApplyResources(this.btnKopyala, "btnKopyala");
            this.btnKopyala.BackColor = System.Drawing.SystemColors.Control;
            this.btnKopyala.ForeColor = System.Drawing.Color.Coral;
            this.btnKopyala.Name = "btnKopyala";
            this.btnKopyala.UseVisualStyleBackColor = false;
            this.btnKopyala.Click += new System.EventHandler(this.btnKopyala_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label10.Name = "label10";
            // 
            // tabPage7
            // 
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.Controls.Add(this.btnMifareToDongle);
            this.tabPage7.Controls.Add(this.btnDongleToMiFare);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // btnMifareToDongle
            // 
            resources.ApplyResources(this.btnMifareToDongle, "btnMifareToDongle");
            this.btnMifareToDongle.BackColor = System.Drawing.SystemColors.Control;
            this.btnMifareToDongle.ForeColor = System.Drawing.Color.Coral;
            this.btnMifareToDongle.Name = "btnMifareToDongle";
            this.btnMifareToDongle.UseVisualStyleBackColor = false;
            this.btnMifareToDongle.Click += new System.EventHandler(this.btnMifareToDongle_Click);
            // 
            // btnDongleToMiFare
            // 
            resources.ApplyResources(this.btnDongleToMiFare, "btnDongleToMiFare");
            this.btnDongleToMiFare.BackColor = System.Drawing.SystemColors.Control;
            this.btnDongleToMiFare.ForeColor = System.Drawing.Color.Coral;
            this.btnDongleToMiFare.Name = "btnDongleToMiFare";
            this.btnDongleToMiFare.UseVisualStyleBackColor = false;
            this.btnDongleToMiFare.Click += new System.EventHandler(this.btnDongleToMiFare_Click);
            // 
            // tabPage10
            // 
            resources.ApplyResources(this.tabPage10, "tabPage10");
            this.tabPage10.Controls.Add(this.btnFromAlgorithm);
            this.tabPage10.Controls.Add(this.btnBackupAlgorithm);
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // btnFromAlgorithm
            // 
            resources.ApplyResources(this.btnFromAlgorithm, "btnFromAlgorithm");
            this.btnFromAlgorithm.BackColor = System.Drawing.SystemColors.Control;
            this.btnFromAlgorithm.ForeColor = System.Drawing.Color.Coral;
            this.btnFromAlgorithm.Name = "btnFromAlgorithm";
            this.btnFromAlgorithm.UseVisualStyleBackColor = false;
            this.btnFromAlgorithm.Click += new System.EventHandler(this.btnFromAlgorithm_Click);
            // 
            // btnBackupAlgorithm
            // 
            resources.ApplyResources(this.btnBackupAlgorithm, "btnBackupAlgorithm");
            this.btnBackupAlgorithm.BackColor = System.Drawing.SystemColors.Control;
            this.btnBackupAlgorithm.ForeColor = System.Drawing.Color.Coral;
            this.btnBackupAlgorithm.Name = "btnBackupAlgorithm";
            this.btnBackupAlgorithm.UseVisualStyleBackColor = false;
            this.btnBackupAlgorithm.Click += new System.EventHandler(this.btnBackupAlgorithm_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.linkLabel2);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Name = "panel1";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // linkLabel2
            // 
            resources.ApplyResources(this.linkLabel2, "linkLabel2");
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.TabStop = true;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.label9);
            this.tabPage2.Controls.Add(this.btnGizliSoruCevap);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.label9.Name = "label9";
            // 
            // btnGizliSoruCevap
            // 
            resources.ApplyResources(this.btnGizliSoruCevap, "btnGizliSoruCevap");
            this.btnGizliSoruCevap.BackColor = System.Drawing.SystemColors.Control;
            this.btnGizliSoruCevap.ForeColor = System.Drawing.Color.Coral;
            this.btnGizliSoruCevap.Name = "btnGizliSoruCevap";
            this.btnGizliSoruCevap.UseVisualStyleBackColor = false;
            this.btnGizliSoruCevap.Click += new System.EventHandler(this.btnGizliSoruCevap_Click);
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // FormSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormSettings";
            this.Load += new System.EventHandler(this.FormSettings_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.grbEPostaBilgileri.ResumeLayout(false);
            this.grbEPostaBilgileri.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            this.tabControl2.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.tabPage10.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbEskiSifre;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSifreDegistir;
        private System.Windows.Forms.TextBox tbYeniSifre2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbYeniSifre1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox tbDeviceName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbLang;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox grbEPostaBilgileri;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.Button btnPaylasimKlasorSec;
        private System.Windows.Forms.TextBox tbPaylasimKlasoru;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button btnPaylasimKlasoruKaydet;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.PictureBox pictureBox11;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.Button btnKopyala;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.Button btnMifareToDongle;
        private System.Windows.Forms.Button btnDongleToMiFare;
        private System.Windows.Forms.TabPage tabPage10;
        private System.Windows.Forms.Button btnFromAlgorithm;
        private System.Windows.Forms.Button btnBackupAlgorithm;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label lblMailAdress;
        private System.Windows.Forms.Label lblMailEndDate;
        private System.Windows.Forms.Label lblMailStartDate;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnLisans;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnGizliSoruCevap;
        private System.Windows.Forms.Label label9;
    }
}
