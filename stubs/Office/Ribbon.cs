// Stand-in for the Office ribbon runtime (Microsoft.Office.Tools.Ribbon, the RibbonControlSize of
// Microsoft.Office.Core and the add-in factory of Microsoft.Office.Tools.Outlook), written from
// its callers (securMail's ribbon designer code, RibbonMail, ThisRibbonCollection, the example
// host). Nothing is drawn: the ribbon is kept as objects, and a host raises a ribbon's Load with
// RibbonBase.PerformLoad() and a button's Click with RibbonButton.PerformClick(), as Office would.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>What Globals.Factory gives the add-in: the one ribbon factory of this Outlook.</summary>
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs
    {
    }

    public class RibbonControlEventArgs
    {
    }

    public enum RibbonControlIdType
    {
        Custom = 0,
        Office = 1
    }

    /// <summary>Makes the ribbon parts and keeps every ribbon made with it.</summary>
    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonPosition RibbonPosition { get; } = new RibbonPosition();

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }
    }

    /// <summary>Where a group goes on its tab: next to the Office control named by OfficeId.</summary>
    public class RibbonPosition
    {
        public string OfficeId { get; private set; }

        public RibbonPosition BeforeOfficeId(string officeId)
        {
            return new RibbonPosition { OfficeId = officeId };
        }
    }

    /// <summary>A named ribbon part. The stand-in draws nothing, so layout has nothing to do.</summary>
    public class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public abstract class RibbonBase : RibbonComponent
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public event RibbonUIEventHandler Load;

        /// <summary>Raises Load, as Office does when the ribbon's window opens.</summary>
        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonControlId ControlId { get; } = new RibbonControlId();
        public string Label { get; set; }
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonControl : RibbonComponent
    {
        public string Label { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class RibbonGroup : RibbonControl
    {
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
        public RibbonPosition Position { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public RibbonControlSize ControlSize { get; set; }
        public event RibbonControlEventHandler Click;

        /// <summary>Raises Click, as Office does when the user presses the button; a disabled
        /// button can't be pressed.</summary>
        public void PerformClick()
        {
            if (Enabled)
                Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }

    /// <summary>The add-in's ribbons. The stand-in Outlook has one window, so the collection
    /// for any inspector or explorer is this one.</summary>
    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)this;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.Ribbons.OfType<T>().FirstOrDefault();
        }
    }
}
