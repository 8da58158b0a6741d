// Stand-in for Excel's Workbook, Sheets, Window and Styles (Microsoft.Office.Interop.Excel): Excel
// is a host program that can't be had here. A workbook is a ClosedXML workbook, read from and
// saved to a real .xlsx file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        Application Application { get; }
        string Name { get; }
        string FullName { get; }
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        dynamic ActiveSheet { get; }
        Names Names { get; }
        Styles Styles { get; }
        Microsoft.Office.Core.OfficeTheme Theme { get; }
        void ApplyTheme(string Filename);
        void Activate();
        void Save();
        void SaveAs(object Filename = null, object FileFormat = null, object Password = null,
            object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null,
            XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null,
            object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null);
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
    }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public enum XlFileFormat { xlOpenXMLWorkbook = 51 }

    public interface Workbook : _Workbook
    {
    }

    public class WorkbookClass : Workbook
    {
        internal readonly ApplicationClass App;
        internal readonly XLWorkbook X;
        internal readonly List<WorksheetClass> SheetList = new List<WorksheetClass>();
        internal WorksheetClass ActiveWorksheet;
        internal readonly WindowClass Window;

        internal WorkbookClass(ApplicationClass app, string loadPath, string name, string fullName)
        {
            App = app;
            Name = name;
            FullName = fullName ?? name;
            // ClosedXML reads the source stream again when it saves, so it is kept in memory.
            if (loadPath != null)
                X = new XLWorkbook(new MemoryStream(File.ReadAllBytes(loadPath)));
            else
            {
                X = new XLWorkbook();
                X.AddWorksheet("Sheet1");
            }
            foreach (var ws in X.Worksheets.OrderBy(w => w.Position))
                SheetList.Add(new WorksheetClass(this, ws));
            if (loadPath != null && ApplicationClass.SavedShapes.TryGetValue(System.IO.Path.GetFullPath(loadPath), out var saved) &&
                saved.Item1 == File.GetLastWriteTimeUtc(loadPath))
                foreach (var sheet in SheetList.Where(s => saved.Item2.ContainsKey(s.X.Name)))
                    sheet.ShapeList.AddRange(saved.Item2[sheet.X.Name].Select(s => s.Copy()));
            ActiveWorksheet = SheetList.FirstOrDefault(s => s.X.TabActive) ?? SheetList[0];
            Window = new WindowClass(this);
        }

        public Application Application => App;
        public string Name { get; private set; }
        public string FullName { get; private set; }
        public Sheets Sheets => new SheetsClass(this);
        public Sheets Worksheets => new SheetsClass(this);
        public dynamic ActiveSheet => ActiveWorksheet;
        public Names Names => new NamesClass(this, null);
        public Styles Styles => new StylesClass(this);
        public Microsoft.Office.Core.OfficeTheme Theme => new ThemeClass(X.Theme);

        // Filename is a theme (.thmx) or a colour scheme (.xml) file: its colours become the
        // workbook's theme colours.
        public void ApplyTheme(string Filename) => new ThemeClass(X.Theme).ThemeColorScheme.Load(Filename);

        public void Activate() => App.Activate(this);

        public void Save()
        {
            if (!System.IO.Path.IsPathRooted(FullName))
                FullName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Name + ".xlsx");
            Write(FullName);
        }

        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null,
            object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null,
            XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null,
            object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            // FileFormat, the passwords, AccessMode and the other options are ignored, so the file
            // is always written as .xlsx with no password, whereas Excel writes the format asked
            // for and sets any password given.
            var path = Given(Filename) ? System.IO.Path.GetFullPath((string)Filename) : FullName;
            Write(path);
            FullName = path;
            Name = System.IO.Path.GetFileName(path);
        }

        // Written through a stream, so any file name is accepted (ClosedXML checks extensions).
        private void Write(string path)
        {
            foreach (var sheet in SheetList)
                sheet.X.TabActive = sheet.X.TabSelected = sheet == ActiveWorksheet;
            using (var stream = new MemoryStream())
            {
                X.SaveAs(stream);
                File.WriteAllBytes(path, stream.ToArray());
            }
            ApplicationClass.SavedShapes[path] = Tuple.Create(File.GetLastWriteTimeUtc(path), SheetList.ToDictionary(s => s.X.Name,
                s => s.ShapeList.Where(shape => shape.Picture == null).Select(shape => shape.Copy()).ToList()));
        }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (!App.Books.Contains(this) || !App.BeforeClose(this))
                return;
            // With SaveChanges omitted, the workbook closes unsaved, whereas Excel asks the user
            // whether to save changes.
            if (Given(SaveChanges) && Convert.ToBoolean(SaveChanges))
            {
                if (Given(Filename))
                    SaveAs(Filename);
                else
                    Save();
            }
            App.Closed(this);
        }

        internal static bool Given(object value) => value != null && !(value is System.Reflection.Missing);

        internal WorksheetClass Wrap(IXLWorksheet ws) => SheetList.First(s => s.X == ws);

        internal WorksheetClass FindSheet(string name) =>
            SheetList.FirstOrDefault(s => string.Equals(s.X.Name, name, StringComparison.OrdinalIgnoreCase));

        internal void Reorder() => SheetList.Sort((a, b) => a.X.Position.CompareTo(b.X.Position));

        internal string UniqueSheetName(string name)
        {
            var candidate = name;
            for (var i = 2; FindSheet(candidate) != null; i++)
                candidate = string.Format("{0} ({1})", name, i);
            return candidate;
        }
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        dynamic this[object Index] { get; }
        dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
    }

    public class SheetsClass : Sheets
    {
        private readonly WorkbookClass m_book;

        internal SheetsClass(WorkbookClass book)
        {
            m_book = book;
        }

        public int Count => m_book.SheetList.Count;

        public dynamic this[object Index] => Index is string name
            ? m_book.FindSheet(name) ?? throw new COMException("Subscript out of range")
            : Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= Count
                ? m_book.SheetList[Convert.ToInt32(Index) - 1]
                : throw new COMException("Subscript out of range");

        // A new sheet goes before the active sheet unless Before or After says where.
        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            // Count and Type are ignored, so one worksheet is always added, whereas Excel adds
            // Count sheets of the given type.
            var position = WorkbookClass.Given(After) ? ((WorksheetClass)After).Index + 1
                : WorkbookClass.Given(Before) ? ((WorksheetClass)Before).Index
                : m_book.ActiveWorksheet.Index;
            var number = m_book.SheetList.Count + 1;
            while (m_book.FindSheet("Sheet" + number) != null)
                number++;
            var sheet = new WorksheetClass(m_book, m_book.X.AddWorksheet("Sheet" + number, position));
            m_book.SheetList.Add(sheet);
            m_book.Reorder();
            m_book.ActiveWorksheet = sheet;
            return sheet;
        }

        public IEnumerator GetEnumerator() => m_book.SheetList.ToList().GetEnumerator();
    }

    public interface Window
    {
        bool DisplayGridlines { get; set; }
        dynamic Zoom { get; set; }
    }

    public interface Windows : IEnumerable
    {
        int Count { get; }
        Window this[object Index] { get; }
    }

    // A workbook's one window shows its active sheet: gridlines and zoom are that sheet's.
    public class WindowClass : Window
    {
        private readonly WorkbookClass m_book;

        internal WindowClass(WorkbookClass book)
        {
            m_book = book;
        }

        public bool DisplayGridlines
        {
            get => m_book.ActiveWorksheet.X.ShowGridLines;
            set => m_book.ActiveWorksheet.X.ShowGridLines = value;
        }

        public dynamic Zoom
        {
            get => (double)m_book.ActiveWorksheet.X.SheetView.ZoomScale;
            set => m_book.ActiveWorksheet.X.SheetView.ZoomScale = Convert.ToInt32(value);
        }

    }

    public class WindowsClass : Windows
    {
        private readonly List<Window> m_windows;

        internal WindowsClass(IEnumerable<Window> windows)
        {
            m_windows = windows.ToList();
        }

        public int Count => m_windows.Count;
        /// <summary>
        /// Only a number is accepted as the index, whereas Excel's Windows also takes a window's
        /// caption.
        /// </summary>
        public Window this[object Index] => m_windows[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => m_windows.GetEnumerator();
    }

    public interface Styles
    {
        Style this[object Index] { get; }
    }

    public interface Style
    {
        Font Font { get; }
    }

    // Only the built-in "Normal" style is held: it is the workbook's default cell style.
    public class StylesClass : Styles
    {
        private readonly WorkbookClass m_book;

        internal StylesClass(WorkbookClass book)
        {
            m_book = book;
        }

        public Style this[object Index] => "Normal".Equals(Index as string, StringComparison.OrdinalIgnoreCase)
            ? new StyleClass(m_book)
            : throw new COMException("Subscript out of range");
    }

    public class StyleClass : Style
    {
        private readonly WorkbookClass m_book;

        internal StyleClass(WorkbookClass book)
        {
            m_book = book;
        }

        public Font Font => new FontClass(() => m_book.X.Style.Font, () => new IXLFontBase[] { m_book.X.Style.Font }, m_book.X);
    }
}
