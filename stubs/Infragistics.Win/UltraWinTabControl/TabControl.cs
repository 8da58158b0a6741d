// Stand-in for Infragistics' tab control (Infragistics.Win.UltraWinTabControl): the library can't
// be had here. A container that shows one page (UltraTabPageControl) per tab: the selected tab's
// page fills the client area below (or beside) a row of tab headers, which the Wizard style
// leaves out so code switches pages. Shared controls move onto whichever page is shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabOrientation { Default, TopLeft, TopRight, BottomLeft, BottomRight, LeftTop, LeftBottom, RightTop, RightBottom }
    public enum TextOrientation { Default, Horizontal, Vertical, VerticalLeftFacing, VerticalRightFacing }
}

namespace Infragistics.Win.UltraWinTabControl
{
    public enum UltraTabControlStyle { Default, Flat, PropertyPage, Office2003, Wizard, StateButtons, VisualStudio2005, Office2007Ribbon, Excel, NotePage, NotePageFlat, PropertyPageSelected, PropertyPageFlat }

    public class UltraTabPageControl : Panel
    {
    }

    public class UltraTabSharedControlsPage : UltraTabPageControl
    {
    }

    public class UltraTab
    {
        public UltraTab() { }

        public string Key { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public AppearanceBase Appearance { get; set; } = new Appearance();
        public UltraTabPageControl TabPage { get; set; }
        internal UltraTabControl TabControl { get; set; }

        public bool Active { get { return TabControl?.ActiveTab == this; } set { if (value && TabControl != null) TabControl.ActiveTab = this; } }
        public bool Selected { get { return TabControl?.SelectedTab == this; } set { if (value && TabControl != null) TabControl.SelectedTab = this; } }
    }

    public class UltraTabsCollection : System.Collections.ObjectModel.Collection<UltraTab>
    {
        readonly UltraTabControl owner;
        internal UltraTabsCollection(UltraTabControl owner) { this.owner = owner; }

        public UltraTab this[string key] { get { foreach (var t in this) if (t.Key == key) return t; return null; } }
        public void AddRange(UltraTab[] tabs) { foreach (var t in tabs) Add(t); }

        /// <summary>Adds a tab with a new page of its own.</summary>
        public UltraTab Add(string key, string text)
        {
            var page = new UltraTabPageControl { Size = owner.PageBounds.Size };
            owner.Controls.Add(page);
            var tab = new UltraTab { Key = key, Text = text, TabPage = page };
            Add(tab);
            return tab;
        }

        protected override void InsertItem(int index, UltraTab item)
        {
            item.TabControl = owner;
            base.InsertItem(index, item);
            owner.OnTabsChanged();
        }

        protected override void RemoveItem(int index) { this[index].TabControl = null; base.RemoveItem(index); owner.OnTabsChanged(); }
    }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab) { Tab = tab; }
        public UltraTab Tab { get; }
    }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    public class UltraTabControl : Control, ISupportInitialize
    {
        const int HeaderHeight = 24, HeaderWidth = 150;
        readonly AppearanceSlot appearance;
        UltraTab selected, active;

        public UltraTabControl()
        {
            appearance = new AppearanceSlot(this);
            Tabs = new UltraTabsCollection(this);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public UltraTabsCollection Tabs { get; }
        public List<Control> SharedControls { get; } = new List<Control>();
        public UltraTabSharedControlsPage SharedControlsPage { get; set; }
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public TabOrientation TabOrientation { get; set; }
        public TextOrientation TextOrientation { get; set; }
        public Size TabPadding { get; set; }
        public UltraTabControlStyle Style { get; set; }
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        bool ShowsHeaders { get { return Style != UltraTabControlStyle.Wizard; } }
        bool Vertical { get { return TabOrientation >= TabOrientation.LeftTop; } }

        internal Rectangle PageBounds
        {
            get
            {
                if (!ShowsHeaders) return ClientRectangle;
                return Vertical ? new Rectangle(HeaderWidth, 0, Math.Max(0, Width - HeaderWidth), Height)
                                : new Rectangle(0, HeaderHeight, Width, Math.Max(0, Height - HeaderHeight));
            }
        }

        /// <summary>The tab whose page is shown; changing it raises SelectedTabChanged.</summary>
        public UltraTab SelectedTab
        {
            get { return selected; }
            set
            {
                if (value == selected) return;
                selected = value;
                active = value;
                ShowSelected();
                SelectedTabChanged?.Invoke(this, new SelectedTabChangedEventArgs(value));
            }
        }

        public UltraTab ActiveTab
        {
            get { return active; }
            set
            {
                if (value == active) return;
                active = value;
                if (Style == UltraTabControlStyle.Wizard || selected == null) SelectedTab = value;
            }
        }

        internal void OnTabsChanged()
        {
            if (selected == null && Tabs.Count > 0) SelectedTab = Tabs[0];
            else ShowSelected();
        }

        void ShowSelected()
        {
            SuspendLayout();
            foreach (UltraTab tab in Tabs)
                if (tab.TabPage != null && tab != selected) tab.TabPage.Visible = false;
            if (SharedControlsPage != null) SharedControlsPage.Visible = false;
            if (selected?.TabPage != null)
            {
                UltraTabPageControl page = selected.TabPage;
                page.Bounds = PageBounds;
                foreach (Control c in SharedControls) { page.Controls.Add(c); c.BringToFront(); }
                page.Visible = true;
            }
            ResumeLayout();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (selected?.TabPage != null) selected.TabPage.Bounds = PageBounds;
            base.OnLayout(levent);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is UltraTabPageControl page && (selected == null || page != selected.TabPage)) page.Visible = false;
        }

        IEnumerable<KeyValuePair<UltraTab, Rectangle>> HeaderRects()
        {
            int offset = 0;
            foreach (UltraTab tab in Tabs)
            {
                if (Vertical)
                {
                    yield return new KeyValuePair<UltraTab, Rectangle>(tab, new Rectangle(0, offset, HeaderWidth, HeaderHeight + TabPadding.Height));
                    offset += HeaderHeight + TabPadding.Height;
                }
                else
                {
                    int width = TextRenderer.MeasureText(tab.Text ?? "", Font).Width + 16 + TabPadding.Width * 2 + (tab.Appearance?.GetImage() != null ? 18 : 0);
                    yield return new KeyValuePair<UltraTab, Rectangle>(tab, new Rectangle(offset, 0, width, HeaderHeight));
                    offset += width;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!ShowsHeaders) return;
            foreach (var pair in HeaderRects())
            {
                Rectangle r = pair.Value;
                using (var back = new SolidBrush(pair.Key == selected ? SystemColors.Window : SystemColors.Control)) e.Graphics.FillRectangle(back, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                int x = r.X + 6 + TabPadding.Width;
                Image image = pair.Key.Appearance?.GetImage();
                if (image != null) { e.Graphics.DrawImage(image, x, r.Y + (r.Height - 16) / 2, 16, 16); x += 18; }
                TextRenderer.DrawText(e.Graphics, pair.Key.Text ?? "", Font, new Rectangle(x, r.Y, r.Right - x, r.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (ShowsHeaders)
                foreach (var pair in HeaderRects())
                    if (pair.Value.Contains(e.Location)) { SelectedTab = pair.Key; break; }
            base.OnMouseDown(e);
        }

        public void BeginInit() { }
        public void EndInit() { OnTabsChanged(); }
    }
}
