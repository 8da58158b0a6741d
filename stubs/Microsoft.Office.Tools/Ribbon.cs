// Stand-in for the Office add-in runtime's ribbon (Microsoft.Office.Tools.Ribbon): the runtime comes
// with Office, which can't be had here. The ribbon factory makes the controls and keeps the ribbons
// made with it; a host shows a ribbon's tabs, groups and controls and clicks them with PerformClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }

        public RibbonControl Control { get; }
    }

    /// <summary>
    /// These arguments carry no RibbonUI, unlike the runtime's, whose RibbonUI gives the Office
    /// ribbon object.
    /// </summary>
    public class RibbonUIEventArgs : EventArgs
    {
    }

    public sealed class RibbonFactory
    {
        public IList<RibbonBase> Ribbons { get; } = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }
        public RibbonToggleButton CreateRibbonToggleButton() { return new RibbonToggleButton(); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
        public RibbonMenu CreateRibbonMenu() { return new RibbonMenu(); }
    }

    public class RibbonBase : Component
    {
        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public event RibbonUIEventHandler Load;
        public event EventHandler Close;

        public RibbonFactory Factory { get; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        internal void RaiseLoad() { Load?.Invoke(this, new RibbonUIEventArgs()); }

        internal void RaiseClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
            Factory.Ribbons.Remove(this);
        }
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory m_factory;

        protected RibbonCollectionBase(RibbonFactory factory) { m_factory = factory; }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return m_factory.Ribbons.OfType<T>().FirstOrDefault();
        }
    }

    // Layout is the host's: suspending and resuming it has nothing to do here.
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public sealed class RibbonTab : RibbonComponent
    {
        public string Label { get; set; }
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public sealed class RibbonGroup : RibbonComponent
    {
        public string Label { get; set; }
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public string Label { get; set; }
        public Image Image { get; set; }
        public bool ShowImage { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public RibbonControlSize ControlSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
        public bool Visible { get; set; } = true;
    }

    public class RibbonButton : RibbonControl
    {
        public event RibbonControlEventHandler Click;

        // A click as Office makes it: the control's action handlers run with the control as sender.
        public virtual void PerformClick() { Click?.Invoke(this, new RibbonControlEventArgs(this)); }
    }

    public sealed class RibbonToggleButton : RibbonButton
    {
        public bool Checked { get; set; }

        // Office turns the toggle over before its action runs.
        public override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }
    }

    public sealed class RibbonSeparator : RibbonControl
    {
    }

    public sealed class RibbonMenu : RibbonControl
    {
        /// <summary>
        /// Dynamic is only stored: Items can be changed at any time here, while the runtime lets a
        /// loaded menu's items change only when Dynamic is true.
        /// </summary>
        public bool Dynamic { get; set; }
        public RibbonControlSize ItemSize { get; set; } = RibbonControlSize.RibbonControlSizeRegular;
        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }
}
