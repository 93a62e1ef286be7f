using Microsoft.Office.Tools.Ribbon;
using NamedPipeWrapper;
namespace securMail
{
    partial class RibbonMail : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public RibbonMail()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnView = this.Factory.CreateRibbonButton();
            this.btnProtect = this.Factory.CreateRibbonButton();
            this.btnUnprotect = this.Factory.CreateRibbonButton();
            this.timerCheckSecurKey = new System.Windows.Forms.Timer(this.components);
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabReadMessage";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabReadMessage";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnView);
            this.group1.Items.Add(this.btnProtect);
            this.group1.Items.Add(this.btnUnprotect);
            this.group1.Label = "securKEY";
            this.group1.Name = "group1";
            this.group1.Position = this.Factory.RibbonPosition.BeforeOfficeId("GroupMailDelete");
            // 
            // btnView
            // 
            this.btnView.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnView.Image = Properties.Resources.buyutec;
            this.btnView.Label = "Protected View";
            this.btnView.Name = "btnView";
            this.btnView.ShowImage = true;
            this.btnView.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnView_Click);
            // 
            // btnProtect
            // 
            this.btnProtect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnProtect.Image = Properties.Resources.protect;
            this.btnProtect.Label = "Protect Mail";
            this.btnProtect.Name = "btnProtect";
            this.btnProtect.ShowImage = true;
            this.btnProtect.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnProtect_Click);
            // 
            // btnUnprotect
            // 
            this.btnUnprotect.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUnprotect.Image = Properties.Resources.unprotect;
            this.btnUnprotect.Label = "Unprotect Mail";
            this.btnUnprotect.Name = "btnUnprotect";
            this.btnUnprotect.ShowImage = true;
            this.btnUnprotect.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnUnprotect_Click);
            // 
            // timerCheckSecurKey
            // 
            this.timerCheckSecurKey.Enabled = true;
            this.timerCheckSecurKey.Interval = 1000;
            this.timerCheckSecurKey.Tick += new System.EventHandler(this.timerCheckSecurKey_Tick);
            // 
            // RibbonMail
            // 
            this.Name = "RibbonMail";
            this.RibbonType = "Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.RibbonMail_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnView;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnProtect;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnUnprotect;
        private System.Windows.Forms.Timer timerCheckSecurKey;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "14.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
            : base(factory)
        {
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector); }
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer); }
        }

        internal RibbonMail RibbonMail
        {
            get { return this.GetRibbon<RibbonMail>(); }
        }

        internal RibbonMain RibbonMain
        {
            get { return this.GetRibbon<RibbonMain>(); }
        }

        internal RibbonNewMail RibbonNewMail
        {
            get { return this.GetRibbon<RibbonNewMail>(); }
        }
    }
}
