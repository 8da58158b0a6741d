// Stand-in for Infragistics' list view (Infragistics.Win.UltraWinListView): the library can't be
// had here. A WinForms ListView in list view whose items carry a key, a value and a check state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinListView
{
    public enum UltraListViewStyle { List, Details, Icons, Tiles, Thumbnails }
    /// <summary>
    /// RadioButton makes this stub show ordinary check boxes, where Infragistics draws radio
    /// buttons.
    /// </summary>
    public enum CheckBoxStyle { None, CheckBox, RadioButton }
    public enum Sorting { None, Ascending, Descending }

    public class UltraListViewItem
    {
        internal readonly ListViewItem Inner;
        internal UltraListViewItem(UltraListView view, string key, object value)
        {
            Key = key; Value = value; Inner = new ListViewItem(value?.ToString() ?? "") { Tag = this };
            Appearance.PropertyChanged += (s, e) => view.ShowImage(this);
        }
        public string Key { get; }
        internal object Value { get; }
        public string Text { get { return Inner.Text; } }
        public AppearanceBase Appearance { get; } = new Appearance();
        public CheckState CheckState { get { return Inner.Checked ? CheckState.Checked : CheckState.Unchecked; } set { Inner.Checked = value == CheckState.Checked; } }
        public override string ToString() { return Value?.ToString(); }
    }

    public class UltraListViewItemsCollection : IEnumerable<UltraListViewItem>
    {
        readonly List<UltraListViewItem> items = new List<UltraListViewItem>();
        readonly UltraListView view;
        internal UltraListViewItemsCollection(UltraListView view) { this.view = view; }

        public int Count { get { return items.Count; } }
        public UltraListViewItem Add(string key, object value) { var item = new UltraListViewItem(view, key, value); items.Add(item); view.ShowItems(items); return item; }
        public void Clear() { items.Clear(); view.ShowItems(items); }

        /// <summary>Sorts the items by text as the main column's Sorting says.</summary>
        public void RefreshSort(bool includeChildren)
        {
            Sorting sorting = view.MainColumn.Sorting;
            if (sorting == Sorting.None) return;
            int sign = sorting == Sorting.Ascending ? 1 : -1;
            items.Sort((a, b) => sign * string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture));
            view.ShowItems(items);
        }

        public IEnumerator<UltraListViewItem> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class UltraListViewMainColumn { public Sorting Sorting { get; set; } }

    public class ViewSettingsList
    {
        readonly UltraListView view;
        internal ViewSettingsList(UltraListView view) { this.view = view; }
        public CheckBoxStyle CheckBoxStyle { get { return view.CheckBoxes ? CheckBoxStyle.CheckBox : CheckBoxStyle.None; } set { view.CheckBoxes = value != CheckBoxStyle.None; } }
    }

    public class UltraListView : ListView, ISupportInitialize
    {
        public UltraListView()
        {
            base.View = System.Windows.Forms.View.List;
            Items = new UltraListViewItemsCollection(this);
            ViewSettingsList = new ViewSettingsList(this);
        }

        public new UltraListViewItemsCollection Items { get; }
        public UltraListViewMainColumn MainColumn { get; } = new UltraListViewMainColumn();
        public ViewSettingsList ViewSettingsList { get; }
        /// <summary>
        /// The border style is only stored here and does not change the control's border, unlike in
        /// Infragistics.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }

        public new UltraListViewStyle View
        {
            get { return base.View == System.Windows.Forms.View.Details ? UltraListViewStyle.Details : base.View == System.Windows.Forms.View.LargeIcon ? UltraListViewStyle.Icons : base.View == System.Windows.Forms.View.Tile ? UltraListViewStyle.Tiles : UltraListViewStyle.List; }
            // Thumbnails falls back to large icons, so reading View afterwards gives Icons.
            // Infragistics has a separate thumbnails view.
            set { base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : value == UltraListViewStyle.Icons || value == UltraListViewStyle.Thumbnails ? System.Windows.Forms.View.LargeIcon : value == UltraListViewStyle.Tiles ? System.Windows.Forms.View.Tile : System.Windows.Forms.View.List; }
        }

        /// <summary>Shows the item's appearance image through the small image list.</summary>
        internal void ShowImage(UltraListViewItem item)
        {
            var image = item.Appearance.GetImage();
            if (image == null) { item.Inner.ImageKey = ""; return; }
            if (SmallImageList == null) SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            string key = image.GetHashCode().ToString();
            if (!SmallImageList.Images.ContainsKey(key)) SmallImageList.Images.Add(key, image);
            item.Inner.ImageKey = key;
        }

        internal void ShowItems(List<UltraListViewItem> items)
        {
            BeginUpdate();
            base.Items.Clear();
            foreach (var item in items) base.Items.Add(item.Inner);
            EndUpdate();
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
