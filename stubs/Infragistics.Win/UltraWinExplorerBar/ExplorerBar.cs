// Stand-in for Infragistics' explorer bar (Infragistics.Win.UltraWinExplorerBar): the library
// can't be had here. A scrolling, self-drawn list of groups (header with image and text, a click
// expands or collapses) and their items (a click activates one, a double-click raises
// ItemDoubleClick), with hit-testing through UI elements.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum GroupStyle { Default, LargeImagesWithText, SmallImagesWithText, ControlContainer, ListBox }
    public enum ItemHotTrackStyle { Default, None, HighlightEntireItem, HighlightText }

    public class ExplorerBarAppearances
    {
        public AppearanceBase Appearance { get; set; } = new Appearance();
        public AppearanceBase HeaderAppearance { get; set; } = new Appearance();
    }

    public class GroupSettings
    {
        /// <summary>
        /// Style is stored but never read here: every group is drawn as a header over a plain list
        /// of items, whereas Infragistics lays a group out by its style, for example hosting a
        /// control for ControlContainer.
        /// </summary>
        public GroupStyle Style { get; set; }
        public ExplorerBarAppearances AppearancesSmall { get; } = new ExplorerBarAppearances();
    }

    public class ItemSettings
    {
        /// <summary>
        /// HotTracking and the other item settings are never read in this stub, so nothing is
        /// highlighted under the mouse and no tooltips are shown, unlike Infragistics, which can
        /// hot-track items and show tooltips for them.
        /// </summary>
        public DefaultableBoolean HotTracking { get; set; }
        public ItemHotTrackStyle HotTrackStyle { get; set; }
        public DefaultableBoolean ShowToolTips { get; set; }
        public DefaultableBoolean UseDefaultImage { get; set; }
        public ExplorerBarAppearances AppearancesSmall { get; } = new ExplorerBarAppearances();
    }

    public class UltraExplorerBarItem
    {
        internal UltraExplorerBarItem(string key, string text) { Key = key; Text = text; }
        public string Key { get; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public ItemSettings Settings { get; } = new ItemSettings();
        internal UltraExplorerBarGroup Group { get; set; }
        UltraExplorerBar Bar { get { return Group?.Bar; } }
        public bool Active { get { return Bar != null && Bar.ActiveItem == this; } set { if (Bar != null) Bar.ActiveItem = value ? this : Bar.ActiveItem == this ? null : Bar.ActiveItem; } }
        /// <summary>This item's element while its group is expanded, else null.</summary>
        public UIElement UIElement { get { return Bar?.ElementOf(this); } }
        /// <summary>
        /// scrollToTop is ignored here: an item that is out of view is always scrolled to the top
        /// edge, and one already in view stays where it is. In Infragistics the argument decides
        /// whether the item is brought to the top.
        /// </summary>
        public void EnsureItemInView(bool scrollToTop) { Bar?.ScrollIntoView(UIElement); }
    }

    public class UltraExplorerBarGroup
    {
        bool expanded = true;
        internal UltraExplorerBarGroup(string key, string text) { Key = key; Text = text; Items = new ItemsCollection(this); }
        public string Key { get; }
        public string Text { get; set; }
        /// <summary>
        /// Stored but never shown here, whereas Infragistics shows it as a tooltip over the group
        /// header.
        /// </summary>
        public string ToolTipText { get; set; }
        public ItemsCollection Items { get; }
        public GroupSettings Settings { get; } = new GroupSettings();
        internal UltraExplorerBar Bar { get; set; }

        /// <summary>Changing it raises GroupExpanded or GroupCollapsed.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set { if (value == expanded) return; expanded = value; Bar?.OnGroupToggled(this); }
        }

        public void EnsureGroupHeaderInView() { Bar?.ScrollIntoView(Bar.ElementOf(this)); }
    }

    public class ItemsCollection : IEnumerable<UltraExplorerBarItem>
    {
        readonly List<UltraExplorerBarItem> items = new List<UltraExplorerBarItem>();
        readonly UltraExplorerBarGroup group;
        internal ItemsCollection(UltraExplorerBarGroup group) { this.group = group; }

        public int Count { get { return items.Count; } }
        public UltraExplorerBarItem this[int index] { get { return items[index]; } }
        public UltraExplorerBarItem this[string key] { get { return items.Find(i => i.Key == key); } }
        public bool Exists(string key) { return this[key] != null; }

        public UltraExplorerBarItem Add(string key, string text)
        {
            var item = new UltraExplorerBarItem(key, text) { Group = group };
            items.Add(item);
            group.Bar?.Invalidate();
            return item;
        }

        public void Remove(UltraExplorerBarItem item)
        {
            if (item.Active) item.Active = false;
            items.Remove(item);
            item.Group = null;
            group.Bar?.Invalidate();
        }

        public IEnumerator<UltraExplorerBarItem> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GroupsCollection : IEnumerable<UltraExplorerBarGroup>
    {
        readonly List<UltraExplorerBarGroup> groups = new List<UltraExplorerBarGroup>();
        readonly UltraExplorerBar bar;
        internal GroupsCollection(UltraExplorerBar bar) { this.bar = bar; }

        public int Count { get { return groups.Count; } }
        public UltraExplorerBarGroup this[int index] { get { return groups[index]; } }
        public UltraExplorerBarGroup this[string key] { get { return groups.Find(g => g.Key == key); } }
        public bool Exists(string key) { return this[key] != null; }

        public UltraExplorerBarGroup Add(string key, string text)
        {
            var group = new UltraExplorerBarGroup(key, text) { Bar = bar };
            groups.Add(group);
            bar.Invalidate();
            return group;
        }

        public void Remove(UltraExplorerBarGroup group)
        {
            if (bar.ActiveItem != null && bar.ActiveItem.Group == group) bar.ActiveItem = null;
            groups.Remove(group);
            group.Bar = null;
            bar.Invalidate();
        }

        public void Sort(SortOrder order)
        {
            if (order == SortOrder.None) return;
            int sign = order == SortOrder.Ascending ? 1 : -1;
            groups.Sort((a, b) => sign * string.Compare(a.Text, b.Text, StringComparison.CurrentCulture));
            bar.Invalidate();
        }

        public void Reposition(UltraExplorerBarGroup group, int index)
        {
            groups.Remove(group);
            groups.Insert(Math.Max(0, Math.Min(index, groups.Count)), group);
            bar.Invalidate();
        }

        public IEnumerator<UltraExplorerBarGroup> GetEnumerator() { return groups.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item) { Item = item; }
        public UltraExplorerBarItem Item { get; }
    }

    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; }
    }

    public delegate void ActiveItemChangedEventHandler(object sender, ItemEventArgs e);
    public delegate void ItemDoubleClickEventHandler(object sender, ItemEventArgs e);
    public delegate void GroupExpandedEventHandler(object sender, GroupEventArgs e);
    public delegate void GroupCollapsedEventHandler(object sender, GroupEventArgs e);

    public class GroupHeaderUIElement : UIElement
    {
        internal GroupHeaderUIElement(UIElement parent, Rectangle rect, UltraExplorerBarGroup group) : base(parent, rect, group) { }
    }

    public class ItemUIElement : UIElement
    {
        internal ItemUIElement(UIElement parent, Rectangle rect, UltraExplorerBarItem item) : base(parent, rect, item) { }
    }

    public class UltraExplorerBar : ScrollableControl, ISupportInitialize
    {
        readonly AppearanceSlot appearance;
        UltraExplorerBarItem active;

        public UltraExplorerBar()
        {
            appearance = new AppearanceSlot(a => Invalidate());
            Groups = new GroupsCollection(this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true);
            new ElementTracker(this, () => UIElement, el => MouseEnterElement?.Invoke(this, new UIElementEventArgs(el)), el => MouseLeaveElement?.Invoke(this, new UIElementEventArgs(el)));
        }

        public GroupsCollection Groups { get; }
        public GroupSettings GroupSettings { get; } = new GroupSettings();
        public ItemSettings ItemSettings { get; } = new ItemSettings();
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        /// <summary>
        /// Stored but never drawn in this stub, whereas Infragistics draws the border style set
        /// here around the bar.
        /// </summary>
        public UIElementBorderStyle BorderStyle { get; set; }
        public int GroupSpacing { get; set; } = 4;
        public Size ImageSizeLarge { get; set; } = new Size(32, 32);
        public Size ImageSizeSmall { get; set; } = new Size(16, 16);
        /// <summary>
        /// Stored but never read: this stub shows no context menu on a right-click, whereas
        /// Infragistics shows its default menu when this is true.
        /// </summary>
        public bool ShowDefaultContextMenu { get; set; } = true;

        public event ActiveItemChangedEventHandler ActiveItemChanged;
        public event ItemDoubleClickEventHandler ItemDoubleClick;
        public event GroupExpandedEventHandler GroupExpanded;
        public event GroupCollapsedEventHandler GroupCollapsed;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>The item shown active; changing it raises ActiveItemChanged.</summary>
        public UltraExplorerBarItem ActiveItem
        {
            get { return active; }
            set
            {
                if (value == active) return;
                active = value;
                Invalidate();
                ActiveItemChanged?.Invoke(this, new ItemEventArgs(value));
            }
        }

        int HeaderHeight { get { return Math.Max(ImageSizeLarge.Height, Font.Height) + 8; } }
        int ItemHeight { get { return Math.Max(ImageSizeSmall.Height, Font.Height) + 6; } }

        /// <summary>Group headers and the items of expanded groups, in client coordinates.</summary>
        public UIElement UIElement
        {
            get
            {
                var root = new UIElement(this, ClientRectangle);
                int y = AutoScrollPosition.Y, width = ClientSize.Width;
                foreach (UltraExplorerBarGroup group in Groups)
                {
                    new GroupHeaderUIElement(root, new Rectangle(0, y, width, HeaderHeight), group);
                    y += HeaderHeight;
                    if (group.Expanded)
                        foreach (UltraExplorerBarItem item in group.Items)
                        {
                            new ItemUIElement(root, new Rectangle(0, y, width, ItemHeight), item);
                            y += ItemHeight;
                        }
                    y += GroupSpacing;
                }
                return root;
            }
        }

        internal UIElement ElementOf(object context)
        {
            foreach (UIElement child in UIElement.ChildElements) if (ReferenceEquals(child.GetContext(), context)) return child;
            return null;
        }

        int ContentHeight()
        {
            int h = 0;
            foreach (UltraExplorerBarGroup g in Groups)
            {
                h += HeaderHeight + GroupSpacing;
                if (g.Expanded) h += g.Items.Count * ItemHeight;
            }
            return h;
        }

        internal void ScrollIntoView(UIElement element)
        {
            if (element == null) return;
            Rectangle r = element.Rect;
            if (r.Top < 0 || r.Bottom > ClientSize.Height)
                AutoScrollPosition = new Point(0, r.Top - AutoScrollPosition.Y);
        }

        internal void OnGroupToggled(UltraExplorerBarGroup group)
        {
            Invalidate();
            if (group.Expanded) GroupExpanded?.Invoke(this, new GroupEventArgs(group));
            else GroupCollapsed?.Invoke(this, new GroupEventArgs(group));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int content = ContentHeight();
            if (AutoScrollMinSize.Height != content) AutoScrollMinSize = new Size(0, content);
            Graphics g = e.Graphics;
            foreach (UIElement el in UIElement.ChildElements)
            {
                Rectangle r = el.Rect;
                if (el is GroupHeaderUIElement)
                {
                    var group = (UltraExplorerBarGroup)el.GetContext();
                    using (var back = new SolidBrush(SystemColors.Control)) g.FillRectangle(back, r);
                    int x = r.X + 4;
                    Image image = group.Settings.AppearancesSmall.HeaderAppearance.GetImage();
                    if (image != null)
                    {
                        Size s = ImageSizeLarge;
                        g.DrawImage(image, x, r.Y + (r.Height - s.Height) / 2, s.Width, s.Height);
                        x += s.Width + 4;
                    }
                    using (var bold = new Font(Font, FontStyle.Bold))
                        TextRenderer.DrawText(g, group.Text, bold, new Rectangle(x, r.Y, r.Right - x - 16, r.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    TextRenderer.DrawText(g, group.Expanded ? "\u25B2" : "\u25BC", Font, new Rectangle(r.Right - 18, r.Y, 16, r.Height), SystemColors.GrayText, TextFormatFlags.VerticalCenter);
                }
                else
                {
                    var item = (UltraExplorerBarItem)el.GetContext();
                    bool isActive = item == active;
                    if (isActive) g.FillRectangle(SystemBrushes.Highlight, r);
                    int x = r.X + 12;
                    Image image = item.Settings.AppearancesSmall.Appearance.GetImage();
                    if (image != null) { g.DrawImage(image, x, r.Y + (r.Height - ImageSizeSmall.Height) / 2, ImageSizeSmall.Width, ImageSizeSmall.Height); x += ImageSizeSmall.Width + 4; }
                    TextRenderer.DrawText(g, item.Text, Font, new Rectangle(x, r.Y, r.Right - x, r.Height), isActive ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            UIElement el = UIElement.ElementFromPoint(e.Location);
            if (el is ItemUIElement) ActiveItem = (UltraExplorerBarItem)el.GetContext();
            else if (el is GroupHeaderUIElement && e.Button == MouseButtons.Left) { var g = (UltraExplorerBarGroup)el.GetContext(); g.Expanded = !g.Expanded; }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (UIElement.ElementFromPoint(e.Location) is ItemUIElement el) ItemDoubleClick?.Invoke(this, new ItemEventArgs((UltraExplorerBarItem)el.GetContext()));
            base.OnMouseDoubleClick(e);
        }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }
    }
}
