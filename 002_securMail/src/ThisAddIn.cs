namespace securMail
{
    /// <summary>
    /// The add-in. Outlook hands it its running Application; the VSTO generated code would hold
    /// this and Globals.
    /// </summary>
    public partial class ThisAddIn
    {
        internal Microsoft.Office.Interop.Outlook.Application Application;
    }

    /// <summary>
    /// What the add-in's code reaches from anywhere: the add-in and the ribbon factory, set by
    /// the host when the add-in loads.
    /// </summary>
    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisAddIn ThisAddIn;
        internal static Microsoft.Office.Tools.Outlook.Factory Factory;
    }
}
