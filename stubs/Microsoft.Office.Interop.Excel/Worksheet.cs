// Stand-in for Excel's Worksheet and PageSetup (Microsoft.Office.Interop.Excel): Excel is a host
// program that can't be had here. A worksheet is a ClosedXML worksheet; its selection and the
// shapes ClosedXML can't hold are kept here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        Application Application { get; }
        string Name { get; set; }
        int Index { get; }
        XlSheetVisibility Visible { get; set; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range UsedRange { get; }
        IndexedProperty<Range> Range { get; }
        Range get_Range(object Cell1, object Cell2 = null);
        Names Names { get; }
        Shapes Shapes { get; }
        PageSetup PageSetup { get; }
        void Activate();
        void Select(object Replace = null);
        void Copy(object Before = null, object After = null);
        void Delete();
    }

    public interface Worksheet : _Worksheet
    {
    }

    public class WorksheetClass : Worksheet
    {
        internal readonly WorkbookClass Book;
        internal readonly IXLWorksheet X;
        internal readonly List<ShapeClass> ShapeList = new List<ShapeClass>();
        internal Area SelectionArea = new Area(1, 1, 1, 1);
        internal Area ActiveCellArea = new Area(1, 1, 1, 1);

        internal WorksheetClass(WorkbookClass book, IXLWorksheet ws)
        {
            Book = book;
            X = ws;
            foreach (var picture in ws.Pictures)
                ShapeList.Add(new ShapeClass(picture));
        }

        public Application Application => Book.App;

        // Names that refer to the sheet follow it to its new name (ClosedXML leaves them behind).
        public string Name
        {
            get => X.Name;
            set
            {
                var old = X.Name;
                X.Name = value;
                foreach (var named in Book.X.NamedRanges.Concat(Book.SheetList.SelectMany(s => s.X.NamedRanges)).ToList())
                {
                    var parts = named.RefersTo.Split(',');
                    for (var i = 0; i < parts.Length; i++)
                    {
                        var bang = parts[i].LastIndexOf('!');
                        if (bang > 0 && parts[i].Substring(0, bang).Trim('\'') == old)
                            parts[i] = NameClass.Quote(value) + parts[i].Substring(bang);
                    }
                    if (string.Join(",", parts) != named.RefersTo)
                        named.RefersTo = string.Join(",", parts);
                }
            }
        }

        public int Index => Book.SheetList.IndexOf(this) + 1;

        public XlSheetVisibility Visible
        {
            get => X.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible
                : X.Visibility == XLWorksheetVisibility.Hidden ? XlSheetVisibility.xlSheetHidden
                : XlSheetVisibility.xlSheetVeryHidden;
            // Hiding the only visible sheet is allowed here, and the sheet then stays active
            // through the fallback below. Excel refuses to hide the last visible sheet.
            set
            {
                X.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                    : value == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden
                    : XLWorksheetVisibility.VeryHidden;
                // A hidden sheet can't stay active: the next visible one is.
                if (Book.ActiveWorksheet == this && value != XlSheetVisibility.xlSheetVisible)
                    Book.ActiveWorksheet = Book.SheetList.Skip(Index).Concat(Book.SheetList)
                        .FirstOrDefault(s => s.X.Visibility == XLWorksheetVisibility.Visible) ?? this;
            }
        }

        public Range Cells => new RangeClass(this, Area.Sheet);
        public Range Rows => new RangeClass(this, new[] { Area.Sheet }, RangeMode.Rows);
        public Range Columns => new RangeClass(this, new[] { Area.Sheet }, RangeMode.Columns);

        // The used range takes in formatted cells too, as Excel's does.
        public Range UsedRange
        {
            get
            {
                var used = X.RangeUsed(XLCellsUsedOptions.All);
                return used == null ? new RangeClass(this, new Area(1, 1, 1, 1))
                    : new RangeClass(this, new Area(used.FirstRow().RowNumber(), used.FirstColumn().ColumnNumber(),
                        used.LastRow().RowNumber(), used.LastColumn().ColumnNumber()));
            }
        }

        public IndexedProperty<Range> Range => new IndexedProperty<Range>(a => get_Range(a[0], a[1]));

        // Cell1 is an address ("A1", "B2:C4", "A1,C3"), a defined name, or a Range; with Cell2
        // the result spans both.
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            var first = Resolve(Cell1);
            if (!WorkbookClass.Given(Cell2))
                return first;
            var a = first.Bounds();
            var b = Resolve(Cell2).Bounds();
            return new RangeClass(this, new Area(Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1),
                Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2)));
        }

        private RangeClass Resolve(object cell)
        {
            if (cell is RangeClass range)
                return range;
            var text = ((string)cell).TrimStart('=');
            var named = new NamesClass(Book, this).Find(text) ?? new NamesClass(Book, null).Find(text);
            if (named != null)
                return (RangeClass)named.RefersToRange;
            var areas = new List<Area>();
            WorksheetClass sheet = this;
            foreach (var part in text.Split(','))
            {
                var address = part;
                var bang = part.LastIndexOf('!');
                if (bang >= 0)
                {
                    sheet = Book.FindSheet(part.Substring(0, bang).Trim('\'')) ?? throw Fail();
                    address = part.Substring(bang + 1);
                }
                areas.Add(Area.Parse(address) ?? throw Fail());
            }
            return new RangeClass(sheet, areas);
        }

        private static COMException Fail() => new COMException("Method 'Range' of object '_Worksheet' failed");

        public Names Names => new NamesClass(Book, this);
        public Shapes Shapes => new ShapesClass(this);
        public PageSetup PageSetup => new PageSetupClass(this);

        internal RangeClass ActiveCell => new RangeClass(this, ActiveCellArea);
        internal RangeClass Selection => new RangeClass(this, SelectionArea);

        /// <summary>
        /// A hidden sheet is made active here as well. In Excel, Activate on a hidden sheet fails.
        /// </summary>
        public void Activate()
        {
            Book.ActiveWorksheet = this;
            Book.Activate();
        }

        /// <summary>
        /// Replace is ignored, so this only activates the sheet. In Excel, passing False adds the
        /// sheet to the group of selected sheets instead of replacing it.
        /// </summary>
        public void Select(object Replace = null) => Activate();

        // Both missing: the copy goes into a new workbook. The copy keeps the sheet's own names
        // and pictures, takes the next free "Name (n)", and becomes the active sheet unless hidden.
        public void Copy(object Before = null, object After = null)
        {
            var target = WorkbookClass.Given(After) ? (WorksheetClass)After
                : WorkbookClass.Given(Before) ? (WorksheetClass)Before : null;
            var book = target?.Book ?? (WorkbookClass)Book.App.Workbooks.Add();
            var blank = target == null ? book.SheetList[0] : null;
            if (blank != null)
            {
                blank.X.Name = "~";
                book.SheetList.Clear();
            }
            var position = target == null ? 1 : WorkbookClass.Given(After) ? target.Index + 1 : target.Index;
            var copy = new WorksheetClass(book, X.CopyTo(book.X, book.UniqueSheetName(X.Name), position));
            foreach (var shape in ShapeList.Where(s => s.Picture == null))
                copy.ShapeList.Add(shape.Copy());
            copy.SelectionArea = SelectionArea;
            copy.ActiveCellArea = ActiveCellArea;
            book.SheetList.Add(copy);
            book.Reorder();
            blank?.X.Delete();
            if (blank != null || copy.X.Visibility == XLWorksheetVisibility.Visible)
                book.ActiveWorksheet = copy;
        }

        public void Delete()
        {
            if (Book.SheetList.Count(s => s.X.Visibility == XLWorksheetVisibility.Visible) <= 1 &&
                X.Visibility == XLWorksheetVisibility.Visible)
                throw new COMException("A workbook must contain at least one visible worksheet.");
            var wasActive = Book.ActiveWorksheet == this;
            X.Delete();
            Book.SheetList.Remove(this);
            if (wasActive)
                Book.ActiveWorksheet = Book.SheetList.FirstOrDefault(s => s.X.Visibility == XLWorksheetVisibility.Visible);
        }

        internal void Select(RangeClass range, Area activeCell)
        {
            SelectionArea = range.Areas[0];
            ActiveCellArea = activeCell;
            Activate();
            Book.App.SelectionChanged(this, range);
        }
    }

    public interface PageSetup
    {
        XlPaperSize PaperSize { get; set; }
        XlPageOrientation Orientation { get; set; }
        double LeftMargin { get; set; }
        double RightMargin { get; set; }
        double TopMargin { get; set; }
        double BottomMargin { get; set; }
        dynamic Zoom { get; set; }
        dynamic FitToPagesWide { get; set; }
        dynamic FitToPagesTall { get; set; }
        string PrintArea { get; set; }
        bool CenterHorizontally { get; set; }
        bool CenterVertically { get; set; }
    }

    // Margins are in points here and in inches in the file. Zoom is False when the sheet is fitted
    // to pages, else its percentage; FitToPagesWide/Tall are False when not fitted that way.
    public class PageSetupClass : PageSetup
    {
        private readonly IXLPageSetup m_setup;

        internal PageSetupClass(WorksheetClass sheet)
        {
            m_setup = sheet.X.PageSetup;
        }

        public XlPaperSize PaperSize
        {
            get => (XlPaperSize)(int)m_setup.PaperSize;
            set => m_setup.PaperSize = (XLPaperSize)(int)value;
        }

        public XlPageOrientation Orientation
        {
            get => m_setup.PageOrientation == XLPageOrientation.Landscape ? XlPageOrientation.xlLandscape : XlPageOrientation.xlPortrait;
            set => m_setup.PageOrientation = value == XlPageOrientation.xlLandscape ? XLPageOrientation.Landscape : XLPageOrientation.Portrait;
        }

        public double LeftMargin { get => m_setup.Margins.Left * 72; set => m_setup.Margins.Left = value / 72; }
        public double RightMargin { get => m_setup.Margins.Right * 72; set => m_setup.Margins.Right = value / 72; }
        public double TopMargin { get => m_setup.Margins.Top * 72; set => m_setup.Margins.Top = value / 72; }
        public double BottomMargin { get => m_setup.Margins.Bottom * 72; set => m_setup.Margins.Bottom = value / 72; }

        private bool Fitted => m_setup.PagesWide > 0 || m_setup.PagesTall > 0;

        public dynamic Zoom
        {
            get => Fitted ? (object)false : m_setup.Scale;
            // A number goes to AdjustTo without being checked against Excel's 10 to 400 range.
            // Excel rejects a zoom outside that range.
            set
            {
                if (value is bool)
                {
                    if (!value && !Fitted)
                        m_setup.FitToPages(1, 1);
                }
                else
                    m_setup.AdjustTo(Convert.ToInt32(value));
            }
        }

        public dynamic FitToPagesWide
        {
            get => m_setup.PagesWide > 0 ? (object)m_setup.PagesWide : false;
            set => m_setup.PagesWide = value is bool ? 0 : Convert.ToInt32(value);
        }

        public dynamic FitToPagesTall
        {
            get => m_setup.PagesTall > 0 ? (object)m_setup.PagesTall : false;
            set => m_setup.PagesTall = value is bool ? 0 : Convert.ToInt32(value);
        }

        public string PrintArea
        {
            get => m_setup.PrintAreas.Any()
                ? string.Join(",", m_setup.PrintAreas.Select(r => r.RangeAddress.ToStringFixed(XLReferenceStyle.A1)))
                : "";
            set
            {
                m_setup.PrintAreas.Clear();
                if (!string.IsNullOrEmpty(value))
                    foreach (var part in value.Split(','))
                        m_setup.PrintAreas.Add(part.Substring(part.LastIndexOf('!') + 1));
            }
        }

        public bool CenterHorizontally { get => m_setup.CenterHorizontally; set => m_setup.CenterHorizontally = value; }
        public bool CenterVertically { get => m_setup.CenterVertically; set => m_setup.CenterVertically = value; }
    }
}
