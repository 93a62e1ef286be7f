namespace securMail
{
    /// <summary>
    /// The add-in's ribbons for the main window and for a new mail, named by ThisRibbonCollection.
    /// No code of theirs exists beyond the constructor.
    /// </summary>
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        public RibbonMain()
            : base(Globals.Factory.GetRibbonFactory())
        {
        }
    }

    public partial class RibbonNewMail : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        public RibbonNewMail()
            : base(Globals.Factory.GetRibbonFactory())
        {
        }
    }
}
