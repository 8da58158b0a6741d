// Stand-in for Infragistics' data source and grid (Infragistics.Win.UltraWinDataSource,
// Infragistics.Win.UltraWinGrid): the library can't be had here. UltraDataSource keeps its rows
// in a DataTable with the band's columns; UltraGrid is a read-only DataGridView bound to it,
// sorted by the band's columns that carry a sort indicator and with headers as the band says.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataColumn
    {
        public UltraDataColumn(string key) { Key = key; }
        public string Key { get; }
    }

    public class UltraDataColumnsCollection : System.Collections.ObjectModel.Collection<UltraDataColumn>
    {
        readonly UltraDataSource source;
        internal UltraDataColumnsCollection(UltraDataSource source) { this.source = source; }
        public void AddRange(object[] columns) { foreach (UltraDataColumn c in columns) Add(c); }
        protected override void InsertItem(int index, UltraDataColumn item)
        {
            base.InsertItem(index, item);
            source.Table.Columns.Add(item.Key, typeof(string));
            source.OnSchemaChanged();
        }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource source) { Columns = new UltraDataColumnsCollection(source); }
        public UltraDataColumnsCollection Columns { get; }
    }

    public class UltraDataRow
    {
        internal UltraDataRow(DataRow row) { Row = row; }
        internal DataRow Row { get; }
        public void SetCellValue(string columnKey, object value) { Row[columnKey] = value ?? DBNull.Value; }
    }

    public class UltraDataRowsCollection
    {
        readonly UltraDataSource source;
        internal UltraDataRowsCollection(UltraDataSource source) { this.source = source; }

        public UltraDataRow Add()
        {
            DataRow row = source.Table.NewRow();
            source.Table.Rows.Add(row);
            return new UltraDataRow(row);
        }
    }

    public class UltraDataSource : Component, ISupportInitialize
    {
        public UltraDataSource(IContainer container) { Band = new UltraDataBand(this); Rows = new UltraDataRowsCollection(this); container?.Add(this); }

        internal DataTable Table { get; } = new DataTable("Band 0");
        internal event EventHandler SchemaChanged;
        internal void OnSchemaChanged() { SchemaChanged?.Invoke(this, EventArgs.Empty); }

        public UltraDataBand Band { get; }
        public UltraDataRowsCollection Rows { get; }
        public void BeginInit() { }
        public void EndInit() { OnSchemaChanged(); }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    using Infragistics.Win.UltraWinDataSource;

    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }
    public enum SortIndicator { None, Ascending, Descending, Disabled }
    public enum AllowAddNew { Default, No, Yes, TemplateOnBottom, TemplateOnTop, FixedAddRowOnTop, FixedAddRowOnBottom }
    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }
    public enum AllowColSwapping { Default, NotAllowed, WithinBand, WithinGroup }
    public enum GroupByRowInitialExpansionState { Default, Collapsed, Expanded }
    public enum RowSizing { Default, Fixed, Free, Sychronized, AutoFixed, AutoFree }
    public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }
    public enum ScrollStyle { Default, Immediate, Deferred }
    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }
    public enum PerformAutoSizeType { None, VisibleRows, AllRowsInBand }

    public class ColumnHeader { public int VisiblePosition { get; set; } }

    public class UltraGridColumn
    {
        public UltraGridColumn(string key) : this(key, -1, null, 0, SortIndicator.None, false) { }
        public UltraGridColumn(string key, int index, object valueList, int sortIndex, SortIndicator sortIndicator, bool hidden)
        {
            Key = key; SortIndicator = sortIndicator; Hidden = hidden;
        }
        public string Key { get; }
        public SortIndicator SortIndicator { get; set; }
        public bool Hidden { get; set; }
        public ColumnHeader Header { get; } = new ColumnHeader();
    }

    public class ColumnsCollection : System.Collections.ObjectModel.Collection<UltraGridColumn>
    {
        public void AddRange(object[] columns) { foreach (UltraGridColumn c in columns) Add(c); }
    }

    public class UltraGridBand
    {
        /// <summary>
        /// The key and parent index are ignored in this stub, so a band keeps neither. In
        /// Infragistics, a band has a key and knows its parent band.
        /// </summary>
        public UltraGridBand(string key, int parentIndex) { }
        public bool ColHeadersVisible { get; set; } = true;
        public ColumnsCollection Columns { get; } = new ColumnsCollection();
        internal UltraGrid Grid { get; set; }
        /// <summary>
        /// Both arguments are ignored here, and every column of the grid is auto-sized.
        /// Infragistics sizes only this band's columns, over the rows that the auto-size type
        /// names, and either includes or skips the headers.
        /// </summary>
        public void PerformAutoResizeColumns(bool sizeHeaders, PerformAutoSizeType type) { Grid?.AutoResizeColumns(); }
    }

    public class BandsCollection : System.Collections.ObjectModel.Collection<UltraGridBand>
    {
        readonly UltraGrid grid;
        internal BandsCollection(UltraGrid grid) { this.grid = grid; }
        protected override void InsertItem(int index, UltraGridBand item) { item.Grid = grid; base.InsertItem(index, item); }
    }

    /// <summary>
    /// In this stub the override's settings are stored but never read. In Infragistics they control
    /// adding, deleting, editing, selection and row sizing.
    /// </summary>
    public class UltraGridOverride
    {
        public AllowAddNew AllowAddNew { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public string GroupByRowDescriptionMask { get; set; }
        public GroupByRowInitialExpansionState GroupByRowInitialExpansionState { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeRow { get; set; }
    }

    public class GroupByBox { public bool Hidden { get; set; } }

    /// <summary>
    /// This stub applies only three layout settings: the first band's header visibility, its
    /// columns' Hidden flags and the auto-fit style. The group-by box, scroll regions, scroll style
    /// and view style are stored with no effect, unlike in Infragistics.
    /// </summary>
    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid) { Bands = new BandsCollection(grid); }
        public BandsCollection Bands { get; }
        public BandsCollection BandsSerializer { get { return Bands; } }
        public AutoFitStyle AutoFitStyle { get; set; }
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public ScrollStyle ScrollStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
    }

    public class UltraGrid : DataGridView, ISupportInitialize
    {
        object dataSource;

        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            // The grid is read-only here whatever the override says. An Infragistics grid allows
            // cell editing unless AllowUpdate turns it off.
            ReadOnly = true;
            AllowUserToAddRows = AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            BackgroundColor = System.Drawing.SystemColors.Window;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        public UltraGridLayout DisplayLayout { get; }

        /// <summary>An UltraDataSource (shown through its table) or any other bindable source.</summary>
        public new object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is UltraDataSource old) old.SchemaChanged -= Rebind;
                dataSource = value;
                if (value is UltraDataSource source) source.SchemaChanged += Rebind;
                Rebind(this, EventArgs.Empty);
            }
        }

        void Rebind(object sender, EventArgs e)
        {
            if (dataSource is UltraDataSource source)
            {
                DataView view = source.Table.DefaultView;
                UltraGridBand band = DisplayLayout.Bands.Count > 0 ? DisplayLayout.Bands[0] : null;
                if (band != null)
                {
                    var sort = band.Columns.Where(c => (c.SortIndicator == SortIndicator.Ascending || c.SortIndicator == SortIndicator.Descending) && source.Table.Columns.Contains(c.Key))
                        .Select(c => "[" + c.Key + "]" + (c.SortIndicator == SortIndicator.Descending ? " DESC" : " ASC"));
                    view.Sort = string.Join(", ", sort);
                }
                base.DataSource = view;
            }
            else base.DataSource = dataSource;
            ApplyLayout();
        }

        void ApplyLayout()
        {
            UltraGridBand band = DisplayLayout.Bands.Count > 0 ? DisplayLayout.Bands[0] : null;
            if (band == null) return;
            ColumnHeadersVisible = band.ColHeadersVisible;
            foreach (UltraGridColumn c in band.Columns)
                if (Columns.Contains(c.Key)) Columns[c.Key].Visible = !c.Hidden;
            AutoSizeColumnsMode = DisplayLayout.AutoFitStyle == AutoFitStyle.ResizeAllColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            if (DisplayLayout.AutoFitStyle == AutoFitStyle.ExtendLastColumn && Columns.Count > 0) Columns[Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e) { base.OnDataBindingComplete(e); ApplyLayout(); }

        public void BeginInit() { }
        public void EndInit() { Rebind(this, EventArgs.Empty); }
    }
}
