// Stand-in for Excel's Application and Workbooks (Microsoft.Office.Interop.Excel): Excel is a host
// program that can't be had here. It keeps the open workbooks (each a ClosedXML workbook), which
// one is active, the application settings, and raises the application events when that state
// changes. `new Application()` builds one, as COM activation would start Excel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
    public delegate void AppEvents_WindowActivateEventHandler(Workbook Wb, Window Wn);
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);

    public interface AppEvents_Event
    {
        event AppEvents_NewWorkbookEventHandler NewWorkbook;
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_WindowActivateEventHandler WindowActivate;
        event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
    }

    public interface _Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        dynamic ActiveSheet { get; }
        Range ActiveCell { get; }
        dynamic Selection { get; }
        Window ActiveWindow { get; }
        Windows Windows { get; }
        bool ScreenUpdating { get; set; }
        bool DisplayAlerts { get; set; }
        bool EnableEvents { get; set; }
        XlCalculation Calculation { get; set; }
        bool AlertBeforeOverwriting { get; set; }
        bool Visible { get; set; }
        string Version { get; }
        int Hwnd { get; }
        double InchesToPoints(double Inches);
        double CentimetersToPoints(double Centimeters);
        Range Union(Range Arg1, Range Arg2, params object[] Args);
        void Quit();
    }

    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application, AppEvents_Event
    {
    }

    public class ApplicationClass : Application
    {
        // Drawn shapes, which ClosedXML can't write, go with a saved file for as long as this program
        // runs (every Excel here): by full path, the file's write time and each sheet's shapes.
        internal static readonly Dictionary<string, Tuple<DateTime, Dictionary<string, List<ShapeClass>>>> SavedShapes =
            new Dictionary<string, Tuple<DateTime, Dictionary<string, List<ShapeClass>>>>();
        internal readonly List<WorkbookClass> Books = new List<WorkbookClass>();
        internal WorkbookClass Active;
        private int m_bookNumber;
        private readonly WorkbooksClass m_workbooks;

        public ApplicationClass()
        {
            m_workbooks = new WorkbooksClass(this);
        }

        public event AppEvents_NewWorkbookEventHandler NewWorkbook;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WindowActivateEventHandler WindowActivate;
        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;

        public Workbooks Workbooks => m_workbooks;
        public Workbook ActiveWorkbook => Active;
        public dynamic ActiveSheet => Active?.ActiveSheet;
        public Range ActiveCell => Active?.ActiveWorksheet.ActiveCell;
        public dynamic Selection => Active?.ActiveWorksheet.Selection;
        public Window ActiveWindow => Active?.Window;
        public Windows Windows => new WindowsClass(Books.Select(b => b.Window));
        public bool ScreenUpdating { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        public bool EnableEvents { get; set; } = true;
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public bool AlertBeforeOverwriting { get; set; } = true;
        public bool Visible { get; set; } = true;
        /// <summary>
        /// The version is fixed at "16.0" here, whereas Excel reports the version that is actually
        /// installed.
        /// </summary>
        public string Version => "16.0";
        // There is no window of Excel's own here: 0 is the screen.
        public int Hwnd => 0;

        public double InchesToPoints(double Inches) => Inches * 72.0;
        public double CentimetersToPoints(double Centimeters) => Centimeters * 72.0 / 2.54;

        public Range Union(Range Arg1, Range Arg2, params object[] Args)
        {
            var ranges = new List<Range> { Arg1, Arg2 };
            ranges.AddRange(Args.OfType<Range>());
            var first = (RangeClass)Arg1;
            var areas = new List<Area>();
            foreach (RangeClass r in ranges)
            {
                if (r.Sheet != first.Sheet)
                    throw new COMException("Method 'Union' of object '_Application' failed");
                areas.AddRange(r.Areas.Where(a => !areas.Contains(a)));
            }
            return new RangeClass(first.Sheet, areas);
        }

        /// <summary>
        /// Every open workbook is closed without saving and without a prompt, and the application
        /// keeps running; Excel with DisplayAlerts on asks whether to save changed workbooks, then
        /// exits.
        /// </summary>
        public void Quit()
        {
            foreach (var book in Books.ToList())
                book.Close(false);
        }

        internal string NextBookName() => "Book" + (++m_bookNumber);

        internal void Added(WorkbookClass book, bool opened)
        {
            Books.Add(book);
            Active = book;
            if (opened)
                Raise(() => WorkbookOpen?.Invoke(book));
            else
                Raise(() => NewWorkbook?.Invoke(book));
            Raise(() => WorkbookActivate?.Invoke(book));
            Raise(() => WindowActivate?.Invoke(book, book.Window));
        }

        internal void Activate(WorkbookClass book)
        {
            if (Active == book)
                return;
            Active = book;
            Raise(() => WorkbookActivate?.Invoke(book));
            Raise(() => WindowActivate?.Invoke(book, book.Window));
        }

        internal bool BeforeClose(WorkbookClass book)
        {
            var cancel = false;
            if (EnableEvents)
                WorkbookBeforeClose?.Invoke(book, ref cancel);
            return !cancel;
        }

        internal void Closed(WorkbookClass book)
        {
            Books.Remove(book);
            if (Active != book)
                return;
            Active = null;
            if (Books.Count > 0)
                Activate(Books[Books.Count - 1]);
        }

        internal void SelectionChanged(WorksheetClass sheet, RangeClass target)
        {
            Raise(() => SheetSelectionChange?.Invoke(sheet, target));
        }

        private void Raise(System.Action raise)
        {
            if (EnableEvents)
                raise();
        }
    }

    public interface Workbooks : IEnumerable
    {
        int Count { get; }
        Workbook Add(object Template = null);
        Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null);
        void Close();
    }

    public class WorkbooksClass : Workbooks
    {
        private readonly ApplicationClass m_app;

        internal WorkbooksClass(ApplicationClass app)
        {
            m_app = app;
        }

        public int Count => m_app.Books.Count;

        // A template is an .xlsx path (the new workbook is an unsaved copy of it); without one
        // the workbook is blank with one sheet.
        public Workbook Add(object Template = null)
        {
            // A Template that is not a string, such as an XlWBATemplate value, is ignored here and
            // gives the blank workbook; Excel makes a workbook with a single sheet of that kind.
            var path = Template as string;
            var book = path != null
                ? new WorkbookClass(m_app, path, Path.GetFileNameWithoutExtension(path) + "1", null)
                : new WorkbookClass(m_app, null, m_app.NextBookName(), null);
            m_app.Added(book, false);
            return book;
        }

        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            // Only Filename is read here, so ReadOnly, Password, UpdateLinks and the other
            // arguments have no effect, unlike in Excel, which honours them.
            var full = Path.GetFullPath(Filename);
            var open = m_app.Books.FirstOrDefault(b => b.FullName == full);
            if (open != null)
            {
                m_app.Activate(open);
                return open;
            }
            if (!File.Exists(full))
                throw new COMException("'" + Filename + "' could not be found.");
            var book = new WorkbookClass(m_app, full, Path.GetFileName(full), full);
            m_app.Added(book, true);
            return book;
        }

        public void Close()
        {
            foreach (var book in m_app.Books.ToList())
                book.Close();
        }

        public IEnumerator GetEnumerator() => m_app.Books.ToList().GetEnumerator();
    }
}
