// Stand-in for Excel's Range (Microsoft.Office.Interop.Excel): Excel is a host program that can't
// be had here; cell work is handed on to ClosedXML. A range is a sheet and one or more rectangular
// areas; Rows and Columns are the same areas counted and indexed by row or by column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface Range : IEnumerable
    {
        Application Application { get; }
        Worksheet Worksheet { get; }
        dynamic this[object RowIndex, object ColumnIndex = null] { get; set; }
        int Row { get; }
        int Column { get; }
        int Count { get; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range EntireRow { get; }
        Range EntireColumn { get; }
        Range MergeArea { get; }
        dynamic MergeCells { get; set; }
        IndexedProperty<Range> Offset { get; }
        IndexedProperty<Range> Resize { get; }
        IndexedProperty<string> Address { get; }
        IndexedProperty<Characters> Characters { get; }
        dynamic Value { get; set; }
        dynamic Value2 { get; set; }
        dynamic get_Value(object RangeValueDataType = null);
        void set_Value(object RangeValueDataType = null, object value = null);
        dynamic Text { get; }
        dynamic Formula { get; set; }
        dynamic NumberFormat { get; set; }
        Font Font { get; }
        Interior Interior { get; }
        Borders Borders { get; }
        FormatConditions FormatConditions { get; }
        Comment Comment { get; }
        dynamic HorizontalAlignment { get; set; }
        dynamic VerticalAlignment { get; set; }
        dynamic WrapText { get; set; }
        dynamic ShrinkToFit { get; set; }
        dynamic Orientation { get; set; }
        dynamic Left { get; }
        dynamic Top { get; }
        dynamic Width { get; }
        dynamic Height { get; }
        dynamic ColumnWidth { get; set; }
        dynamic RowHeight { get; set; }
        dynamic Select();
        dynamic Activate();
        void Merge(object Across = null);
        void UnMerge();
        dynamic Insert(object Shift = null, object CopyOrigin = null);
        dynamic Delete(object Shift = null);
        dynamic Copy(object Destination = null);
        dynamic Clear();
        dynamic ClearContents();
        void ClearComments();
        dynamic AutoFit();
        Comment AddComment(object Text = null);
        bool Replace(object What, object Replacement, object LookAt = null, object SearchOrder = null, object MatchCase = null,
            object MatchByte = null, object SearchFormat = null, object ReplaceFormat = null);
    }

    internal enum RangeMode { Cells, Rows, Columns }

    internal struct Area : IEquatable<Area>
    {
        internal const int MaxRow = 1048576, MaxCol = 16384;
        internal static readonly Area Sheet = new Area(1, 1, MaxRow, MaxCol);
        internal readonly int R1, C1, R2, C2;

        internal Area(int r1, int c1, int r2, int c2)
        {
            if (r1 < 1 || c1 < 1 || r2 > MaxRow || c2 > MaxCol || r1 > r2 || c1 > c2)
                throw new COMException("Application-defined or object-defined error", unchecked((int)0x800A03EC));
            R1 = r1; C1 = c1; R2 = r2; C2 = c2;
        }

        internal Area(IXLRangeBase r)
            : this(r.RangeAddress.FirstAddress.RowNumber, r.RangeAddress.FirstAddress.ColumnNumber,
                r.RangeAddress.LastAddress.RowNumber, r.RangeAddress.LastAddress.ColumnNumber)
        {
        }

        internal int Rows => R2 - R1 + 1;
        internal int Cols => C2 - C1 + 1;
        internal bool FullRows => C1 == 1 && C2 == MaxCol;
        internal bool FullCols => R1 == 1 && R2 == MaxRow;
        internal bool Intersects(Area o) => R1 <= o.R2 && o.R1 <= R2 && C1 <= o.C2 && o.C1 <= C2;
        internal Area Move(int rows, int cols) => new Area(R1 + rows, C1 + cols, R2 + rows, C2 + cols);

        public bool Equals(Area o) => R1 == o.R1 && C1 == o.C1 && R2 == o.R2 && C2 == o.C2;

        internal string Text(bool absRow, bool absCol)
        {
            string r(int n) => (absRow ? "$" : "") + n;
            string c(int n) => (absCol ? "$" : "") + XLHelper.GetColumnLetterFromNumber(n);
            if (FullRows && !FullCols)
                return r(R1) + ":" + r(R2);
            if (FullCols && !FullRows)
                return c(C1) + ":" + c(C2);
            return Rows == 1 && Cols == 1 ? c(C1) + r(R1) : c(C1) + r(R1) + ":" + c(C2) + r(R2);
        }

        public override string ToString() => Text(true, true);

        // "A1", "$B$2:C4", "A:C" or "1:3".
        internal static Area? Parse(string address)
        {
            var parts = address.Replace("$", "").Split(':');
            if (parts.Length > 2)
                return null;
            var first = Point(parts[0], true);
            var last = Point(parts[parts.Length - 1], false);
            if (first == null || last == null)
                return null;
            return new Area(first.Item1, first.Item2, last.Item1, last.Item2);
        }

        private static Tuple<int, int> Point(string text, bool start)
        {
            var letters = new string(text.TakeWhile(char.IsLetter).ToArray());
            var digits = text.Substring(letters.Length);
            if (digits.Length > 0 && !digits.All(char.IsDigit) || letters.Length == 0 && digits.Length == 0)
                return null;
            var row = digits.Length > 0 ? int.Parse(digits) : start ? 1 : MaxRow;
            var col = letters.Length > 0 ? XLHelper.GetColumnNumberFromLetter(letters) : start ? 1 : MaxCol;
            return Tuple.Create(row, col);
        }
    }

    public class RangeClass : Range
    {
        internal readonly WorksheetClass Sheet;
        internal readonly List<Area> Areas;
        internal readonly RangeMode Mode;

        internal RangeClass(WorksheetClass sheet, Area area) : this(sheet, new[] { area })
        {
        }

        internal RangeClass(WorksheetClass sheet, IEnumerable<Area> areas, RangeMode mode = RangeMode.Cells)
        {
            Sheet = sheet;
            Areas = areas.ToList();
            Mode = mode;
        }

        private IXLWorksheet X => Sheet.X;
        private Area A => Areas[0];
        internal IXLCell First => X.Cell(A.R1, A.C1);
        internal IXLStyle FirstStyle => First.Style;

        // The area with whole rows or columns cut to the part in use.
        private Area Clamp(Area a)
        {
            if (!a.FullRows && !a.FullCols)
                return a;
            var lastRow = Math.Max(1, X.LastRowUsed(XLCellsUsedOptions.All)?.RowNumber() ?? 1);
            var lastCol = Math.Max(1, X.LastColumnUsed(XLCellsUsedOptions.All)?.ColumnNumber() ?? 1);
            return new Area(a.R1, a.C1, a.FullCols ? Math.Max(a.R1, Math.Min(a.R2, lastRow)) : a.R2,
                a.FullRows ? Math.Max(a.C1, Math.Min(a.C2, lastCol)) : a.C2);
        }

        internal Area Bounds() => new Area(Areas.Min(a => a.R1), Areas.Min(a => a.C1), Areas.Max(a => a.R2), Areas.Max(a => a.C2));

        // Styles that cover each area: whole rows and columns are styled as rows and columns.
        internal IEnumerable<IXLStyle> Styles() => Areas.Select(a => StyleOf(X, a));

        internal static IXLStyle StyleOf(IXLWorksheet ws, Area a) =>
            a.FullRows && a.FullCols ? ws.Style
            : a.FullRows ? ws.Rows(a.R1, a.R2).Style
            : a.FullCols ? ws.Columns(a.C1, a.C2).Style
            : ws.Range(a.R1, a.C1, a.R2, a.C2).Style;

        private IEnumerable<IXLCell> CellsOf(Area a)
        {
            a = Clamp(a);
            for (var r = a.R1; r <= a.R2; r++)
                for (var c = a.C1; c <= a.C2; c++)
                    yield return X.Cell(r, c);
        }

        private RangeClass With(IEnumerable<Area> areas, RangeMode mode = RangeMode.Cells) => new RangeClass(Sheet, areas, mode);
        private RangeClass With(Area area) => new RangeClass(Sheet, area);

        public Application Application => Sheet.Book.App;
        public Worksheet Worksheet => Sheet;

        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                var i = Convert.ToInt32(RowIndex);
                if (WorkbookClass.Given(ColumnIndex))
                    return With(new Area(A.R1 + i - 1, A.C1 + Convert.ToInt32(ColumnIndex) - 1, A.R1 + i - 1, A.C1 + Convert.ToInt32(ColumnIndex) - 1));
                if (Mode == RangeMode.Rows)
                    return With(new Area(A.R1 + i - 1, A.C1, A.R1 + i - 1, A.C2));
                if (Mode == RangeMode.Columns)
                    return With(new Area(A.R1, A.C1 + i - 1, A.R2, A.C1 + i - 1));
                var row = A.R1 + (i - 1) / A.Cols;
                var col = A.C1 + (i - 1) % A.Cols;
                return With(new Area(row, col, row, col));
            }
            set => ((RangeClass)this[RowIndex, ColumnIndex]).Value = value;
        }

        public int Row => A.R1;
        public int Column => A.C1;

        /// <summary>
        /// For large ranges the count is capped at int.MaxValue. Excel instead raises an overflow
        /// error from Count once a range has more than 2,147,483,647 cells, and offers CountLarge
        /// for such ranges.
        /// </summary>
        public int Count => Mode == RangeMode.Rows ? A.Rows
            : Mode == RangeMode.Columns ? A.Cols
            : (int)Math.Min(int.MaxValue, Areas.Sum(a => (long)a.Rows * a.Cols));

        public Range Cells => With(Areas);
        public Range Rows => With(Areas, RangeMode.Rows);
        public Range Columns => With(Areas, RangeMode.Columns);
        public Range EntireRow => With(Areas.Select(a => new Area(a.R1, 1, a.R2, Area.MaxCol)));
        public Range EntireColumn => With(Areas.Select(a => new Area(1, a.C1, Area.MaxRow, a.C2)));

        public Range MergeArea
        {
            get
            {
                var merged = X.MergedRanges.FirstOrDefault(m => new Area(m).Intersects(new Area(A.R1, A.C1, A.R1, A.C1)));
                return merged != null ? With(new Area(merged)) : With(new Area(A.R1, A.C1, A.R1, A.C1));
            }
        }

        public dynamic MergeCells
        {
            get => First.IsMerged();
            set
            {
                if (value)
                    Merge();
                else
                    UnMerge();
            }
        }

        public IndexedProperty<Range> Offset => new IndexedProperty<Range>(a =>
            With(Areas.Select(x => x.Move(WorkbookClass.Given(a[0]) ? Convert.ToInt32(a[0]) : 0,
                WorkbookClass.Given(a[1]) ? Convert.ToInt32(a[1]) : 0))));

        public IndexedProperty<Range> Resize => new IndexedProperty<Range>(a => With(new Area(A.R1, A.C1,
            A.R1 + (WorkbookClass.Given(a[0]) ? Convert.ToInt32(a[0]) : A.Rows) - 1,
            A.C1 + (WorkbookClass.Given(a[1]) ? Convert.ToInt32(a[1]) : A.Cols) - 1)));

        // RowAbsolute, ColumnAbsolute, ReferenceStyle (A1 only), External.
        public IndexedProperty<string> Address => new IndexedProperty<string>(a =>
        {
            var text = string.Join(",", Areas.Select(x => x.Text(!WorkbookClass.Given(a[0]) || Convert.ToBoolean(a[0]),
                !WorkbookClass.Given(a[1]) || Convert.ToBoolean(a[1]))));
            return WorkbookClass.Given(a[3]) && Convert.ToBoolean(a[3])
                ? "[" + Sheet.Book.Name + "]" + NameClass.Quote(X.Name) + "!" + text : text;
        });

        public IndexedProperty<Characters> Characters => new IndexedProperty<Characters>(a => new CharactersClass(First,
            WorkbookClass.Given(a[0]) ? Convert.ToInt32(a[0]) : 1, WorkbookClass.Given(a[1]) ? Convert.ToInt32(a[1]) : -1));

        // One cell gives its value; more give a 1-based [rows, columns] array of the first area.
        private object Read(bool dates)
        {
            if (A.Rows == 1 && A.Cols == 1)
                return ReadCell(First, dates);
            // Whole rows or columns are cut back to the used part of the sheet before the array is
            // built. Excel returns the full size: for example, Range("A:A").Value gives an array
            // of 1048576 by 1.
            var a = Clamp(A);
            var values = (object[,])Array.CreateInstance(typeof(object), new[] { a.Rows, a.Cols }, new[] { 1, 1 });
            for (var r = a.R1; r <= a.R2; r++)
                for (var c = a.C1; c <= a.C2; c++)
                    values[r - a.R1 + 1, c - a.C1 + 1] = ReadCell(X.Cell(r, c), dates);
            return values;
        }

        internal static object ReadCell(IXLCell cell, bool dates)
        {
            try
            {
                if (cell.HasFormula)
                    return cell.Value;
                if (cell.DataType == XLDataType.Text && cell.GetString().Length == 0)
                    return null;
                switch (cell.DataType)
                {
                    case XLDataType.Number: return cell.GetDouble();
                    case XLDataType.Boolean: return cell.GetBoolean();
                    case XLDataType.DateTime: return dates ? (object)cell.GetDateTime() : cell.GetDateTime().ToOADate();
                    case XLDataType.TimeSpan: return cell.GetTimeSpan().TotalDays;
                    default: return cell.GetString();
                }
            }
            catch (Exception)
            {
                return cell.CachedValue;
            }
        }

        // An array fills the cells it covers; one value fills every cell. Text starting with "="
        // is a formula; other text is read as Excel reads typing (numbers, dates) unless the
        // cell's format is text.
        private void Write(object value)
        {
            var array = value as Array;
            foreach (var a in Areas)
                foreach (var cell in CellsOf(a))
                {
                    if (array == null)
                        WriteCell(cell, value);
                    else if (array.Rank == 2)
                    {
                        int r = cell.Address.RowNumber - a.R1 + array.GetLowerBound(0), c = cell.Address.ColumnNumber - a.C1 + array.GetLowerBound(1);
                        if (r <= array.GetUpperBound(0) && c <= array.GetUpperBound(1))
                            WriteCell(cell, array.GetValue(r, c));
                    }
                    else if (cell.Address.ColumnNumber - a.C1 + array.GetLowerBound(0) <= array.GetUpperBound(0))
                        WriteCell(cell, array.GetValue(cell.Address.ColumnNumber - a.C1 + array.GetLowerBound(0)));
                }
        }

        private static void WriteCell(IXLCell cell, object value)
        {
            if (value == null || value is System.Reflection.Missing || value is DBNull)
                cell.Clear(XLClearOptions.Contents);
            else if (value is string text && text.Length > 1 && text[0] == '=')
                cell.FormulaA1 = text;
            else
            {
                if (cell.HasFormula)
                    cell.FormulaA1 = null;
                var general = value is string && FormatOf(cell.Style) == "General";
                cell.Value = value is Enum ? Convert.ToInt32(value) : value;
                // Text read as a month and year ("Mar 2024") takes Excel's month-year format.
                if (general && cell.DataType == XLDataType.DateTime && DateTime.TryParseExact(((string)value).Trim(),
                    new[] { "MMM yyyy", "MMMM yyyy" }, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out _))
                    cell.Style.NumberFormat.Format = "mmm-yy";
            }
        }

        /// <summary>
        /// Currency-formatted cells give a double here through both Value and Value2. In Excel,
        /// Value returns such cells as Currency, and only Value2 gives them as plain numbers.
        /// </summary>
        public dynamic Value { get => Read(true); set => Write(value); }
        public dynamic Value2 { get => Read(false); set => Write(value); }
        /// <summary>
        /// RangeValueDataType is ignored in this stub. In Excel it selects other forms of the data,
        /// such as XML spreadsheet text for xlRangeValueXMLSpreadsheet.
        /// </summary>
        public dynamic get_Value(object RangeValueDataType = null) => Read(true);
        public void set_Value(object RangeValueDataType = null, object value = null) => Write(value);

        // The first cell's value as its number format shows it.
        public dynamic Text => CellText(First);

        /// <summary>
        /// Text is built from the first cell alone. Excel returns Null when the cells of the range
        /// show different text.
        /// </summary>
        private static string CellText(IXLCell cell)
        {
            var value = ReadCell(cell, true);
            var format = FormatOf(cell.Style);
            if ((value is double || value is DateTime) && format != "General" && format != "@")
                return new ExcelNumberFormat.NumberFormat(format).Format(value, System.Globalization.CultureInfo.CurrentCulture, false);
            return value is DateTime date ? date.ToString("d") : Convert.ToString(value) ?? "";
        }

        public dynamic Formula
        {
            // Only the first cell's formula is returned. Excel returns an array of formulas for a
            // range of several cells.
            get => First.HasFormula ? "=" + First.FormulaA1 : First.GetString();
            set => Write(value);
        }

        private static string FormatOf(IXLStyle style) => !string.IsNullOrEmpty(style.NumberFormat.Format) ? style.NumberFormat.Format
            : style.NumberFormat.NumberFormatId == 49 ? "@" : style.NumberFormat.NumberFormatId == 14 ? "m/d/yyyy" : "General";

        public dynamic NumberFormat
        {
            // Only the first cell's format is read. Excel returns Null when the cells of the range
            // have different number formats.
            get => FormatOf(FirstStyle);
            set
            {
                foreach (var style in Styles())
                    style.NumberFormat.Format = (string)value;
            }
        }

        public Font Font => new FontClass(() => FirstStyle.Font, () => Styles().Select(s => (IXLFontBase)s.Font), Sheet.Book.X);
        public Interior Interior => new InteriorClass(this);
        public Borders Borders => new BordersClass(this);
        public FormatConditions FormatConditions => new FormatConditionsClass(this);
        public Comment Comment => First.HasComment ? new CommentClass(First) : null;

        private static readonly int[] HAligns = { 1, -4131, -4108, -4152, 5, -4130, 7, -4117 };
        private static readonly XLAlignmentHorizontalValues[] XHAligns =
        {
            XLAlignmentHorizontalValues.General, XLAlignmentHorizontalValues.Left, XLAlignmentHorizontalValues.Center,
            XLAlignmentHorizontalValues.Right, XLAlignmentHorizontalValues.Fill, XLAlignmentHorizontalValues.Justify,
            XLAlignmentHorizontalValues.CenterContinuous, XLAlignmentHorizontalValues.Distributed
        };
        private static readonly int[] VAligns = { -4107, -4108, -4160, -4130, -4117 };
        private static readonly XLAlignmentVerticalValues[] XVAligns =
        {
            XLAlignmentVerticalValues.Bottom, XLAlignmentVerticalValues.Center, XLAlignmentVerticalValues.Top,
            XLAlignmentVerticalValues.Justify, XLAlignmentVerticalValues.Distributed
        };

        private void SetStyles(Action<IXLStyle> set)
        {
            foreach (var style in Styles())
                set(style);
        }

        public dynamic HorizontalAlignment
        {
            get => HAligns[Array.IndexOf(XHAligns, FirstStyle.Alignment.Horizontal)];
            set => SetStyles(s => s.Alignment.Horizontal = XHAligns[Array.IndexOf(HAligns, (int)Convert.ToInt32(value))]);
        }

        public dynamic VerticalAlignment
        {
            get => VAligns[Array.IndexOf(XVAligns, FirstStyle.Alignment.Vertical)];
            set => SetStyles(s => s.Alignment.Vertical = XVAligns[Array.IndexOf(VAligns, (int)Convert.ToInt32(value))]);
        }

        public dynamic WrapText
        {
            get => FirstStyle.Alignment.WrapText;
            set => SetStyles(s => s.Alignment.WrapText = (bool)value);
        }

        public dynamic ShrinkToFit
        {
            get => FirstStyle.Alignment.ShrinkToFit;
            set => SetStyles(s => s.Alignment.ShrinkToFit = (bool)value);
        }

        // Degrees, -90 to 90 (the file holds 91-180 for downward text).
        public dynamic Orientation
        {
            get
            {
                // Excel's orientation constants (xlHorizontal, xlUpward, xlDownward, xlVertical)
                // are treated as plain degrees here. Text stored as stacked vertical text comes
                // back as its raw rotation value, not as xlVertical.
                var rotation = FirstStyle.Alignment.TextRotation;
                return rotation > 90 && rotation <= 180 ? 90 - rotation : rotation;
            }
            set
            {
                int degrees = Convert.ToInt32(value);
                SetStyles(s => s.Alignment.TextRotation = degrees < 0 ? 90 - degrees : degrees);
            }
        }

        // Sizes in points: a column of width w (characters of the default font, 7 pixels each plus
        // 5 pixels of padding) is that many pixels at 0.75 points each; row heights are in points.
        internal static double ColumnPoints(double width) =>
            width <= 0 ? 0 : (width < 1 ? Math.Round(width * 12) : Math.Round(width * 7 + 5)) * 0.75;

        private Dictionary<int, double> ColumnSizes() =>
            X.Columns().ToDictionary(c => c.ColumnNumber(), c => c.IsHidden ? 0 : ColumnPoints(c.Width));

        private Dictionary<int, double> RowSizes() =>
            X.Rows().ToDictionary(r => r.RowNumber(), r => r.IsHidden ? 0 : r.Height);

        private static double Sum(Dictionary<int, double> sizes, double standard, int from, int to) =>
            (to - from + 1) * standard + sizes.Where(s => s.Key >= from && s.Key <= to).Sum(s => s.Value - standard);

        public dynamic Left => Sum(ColumnSizes(), ColumnPoints(X.ColumnWidth), 1, A.C1 - 1);
        public dynamic Top => Sum(RowSizes(), X.RowHeight, 1, A.R1 - 1);
        public dynamic Width => Sum(ColumnSizes(), ColumnPoints(X.ColumnWidth), A.C1, A.C2);
        public dynamic Height => Sum(RowSizes(), X.RowHeight, A.R1, A.R2);

        public dynamic ColumnWidth
        {
            // Only the first area's first column is read. Excel returns Null when the columns in
            // the range have different widths.
            get => X.Columns().FirstOrDefault(c => c.ColumnNumber() == A.C1)?.Width ?? X.ColumnWidth;
            set
            {
                foreach (var a in Areas)
                    X.Columns(a.C1, a.C2).Width = Convert.ToDouble(value);
            }
        }

        public dynamic RowHeight
        {
            get => X.Rows().FirstOrDefault(r => r.RowNumber() == A.R1)?.Height ?? X.RowHeight;
            set
            {
                foreach (var a in Areas)
                    X.Rows(a.R1, a.R2).Height = Convert.ToDouble(value);
            }
        }

        public dynamic Select()
        {
            Sheet.Select(this, new Area(A.R1, A.C1, A.R1, A.C1));
            return true;
        }

        // Within the selection the cell becomes the active cell; elsewhere it is selected.
        public dynamic Activate()
        {
            var selection = Sheet.SelectionArea;
            if (Sheet.Book.ActiveWorksheet == Sheet && selection.Intersects(A) && A.Rows == 1 && A.Cols == 1)
                Sheet.Select(new RangeClass(Sheet, selection), A);
            else
                Select();
            return true;
        }

        public void Merge(object Across = null)
        {
            foreach (var a in Areas)
            {
                if (WorkbookClass.Given(Across) && Convert.ToBoolean(Across))
                    for (var r = a.R1; r <= a.R2; r++)
                        X.Range(r, a.C1, r, a.C2).Merge();
                else
                    X.Range(a.R1, a.C1, a.R2, a.C2).Merge();
            }
        }

        public void UnMerge()
        {
            foreach (var merged in X.MergedRanges.Where(m => Areas.Any(a => a.Intersects(new Area(m)))).ToList())
                merged.Unmerge();
        }

        // Whole rows or columns are inserted before the first area; other cells move down or to
        // the right (as Shift says, else by the area's shape). The new cells take the format of
        // the cells above/left, or below/right with xlFormatFromRightOrBelow.
        public dynamic Insert(object Shift = null, object CopyOrigin = null)
        {
            var a = A;
            var down = a.FullRows || !a.FullCols && (WorkbookClass.Given(Shift)
                ? Convert.ToInt32(Shift) == (int)XlInsertShiftDirection.xlShiftDown
                : a.Cols >= a.Rows);
            var fromBelow = WorkbookClass.Given(CopyOrigin) && Convert.ToInt32(CopyOrigin) == (int)XlInsertFormatOrigin.xlFormatFromRightOrBelow;
            if (down)
            {
                if (a.FullRows)
                    X.Row(a.R1).InsertRowsAbove(a.Rows);
                else
                    X.Range(a.R1, a.C1, a.R2, a.C2).InsertRowsAbove(a.Rows);
                var source = fromBelow ? a.R2 + 1 : a.R1 - 1;
                if (source >= 1)
                    for (var r = a.R1; r <= a.R2; r++)
                        CopyFormat(a.FullRows ? X.Row(source) : (IXLRangeBase)X.Range(source, a.C1, source, a.C2),
                            a.FullRows ? X.Row(r) : (IXLRangeBase)X.Range(r, a.C1, r, a.C2));
            }
            else
            {
                if (a.FullCols)
                    X.Column(a.C1).InsertColumnsBefore(a.Cols);
                else
                    X.Range(a.R1, a.C1, a.R2, a.C2).InsertColumnsBefore(a.Cols);
                var source = fromBelow ? a.C2 + 1 : a.C1 - 1;
                if (source >= 1)
                    for (var c = a.C1; c <= a.C2; c++)
                        CopyFormat(a.FullCols ? X.Column(source) : (IXLRangeBase)X.Range(a.R1, source, a.R2, source),
                            a.FullCols ? X.Column(c) : (IXLRangeBase)X.Range(a.R1, c, a.R2, c));
            }
            return true;
        }

        private void CopyFormat(IXLRangeBase from, IXLRangeBase to)
        {
            if (from is IXLRow fromRow && to is IXLRow toRow)
            {
                toRow.Height = fromRow.Height;
                toRow.Style = fromRow.Style;
            }
            if (from is IXLColumn fromCol && to is IXLColumn toCol)
            {
                toCol.Width = fromCol.Width;
                toCol.Style = fromCol.Style;
            }
            var rowStep = to.RangeAddress.FirstAddress.RowNumber - from.RangeAddress.FirstAddress.RowNumber;
            var colStep = to.RangeAddress.FirstAddress.ColumnNumber - from.RangeAddress.FirstAddress.ColumnNumber;
            foreach (var cell in from.CellsUsed(XLCellsUsedOptions.All))
                X.Cell(cell.Address.RowNumber + rowStep, cell.Address.ColumnNumber + colStep).Style = cell.Style;
        }

        // Whole rows or columns go whatever Shift says; other cells close up from below, or from
        // the right (as Shift says, else by the area's shape).
        public dynamic Delete(object Shift = null)
        {
            var a = A;
            if (a.FullRows)
                X.Rows(a.R1, a.R2).Delete();
            else if (a.FullCols)
                X.Columns(a.C1, a.C2).Delete();
            else
            {
                var up = WorkbookClass.Given(Shift) ? Convert.ToInt32(Shift) == (int)XlDeleteShiftDirection.xlShiftUp : a.Cols >= a.Rows;
                X.Range(a.R1, a.C1, a.R2, a.C2).Delete(up ? XLShiftDeletedCells.ShiftCellsUp : XLShiftDeletedCells.ShiftCellsLeft);
            }
            return true;
        }

        // Without a Destination the cells go to the clipboard as text and as an HTML table, where a
        // merged range is one cell. A destination that is a whole multiple of the source's size is
        // filled with repeats of it, as Excel pastes.
        public dynamic Copy(object Destination = null)
        {
            var a = A;
            if (!WorkbookClass.Given(Destination))
            {
                var area = Clamp(a);
                var text = string.Join("\r\n", Enumerable.Range(area.R1, area.Rows).Select(r =>
                    string.Join("\t", Enumerable.Range(area.C1, area.Cols).Select(c => CellText(X.Cell(r, c))))));
                var merges = X.MergedRanges.Select(m => new Area(m)).ToList();
                var html = "<table>" + string.Concat(Enumerable.Range(area.R1, area.Rows).Select(r => "<tr>" + string.Concat(Enumerable.Range(area.C1, area.Cols).Select(c =>
                {
                    var m = merges.Where(x => x.Intersects(new Area(r, c, r, c))).DefaultIfEmpty(new Area(r, c, r, c)).First();
                    int r1 = Math.Max(m.R1, area.R1), c1 = Math.Max(m.C1, area.C1);
                    return r != r1 || c != c1 ? "" : string.Format("<td rowspan={0} colspan={1}>{2}</td>", Math.Min(m.R2, area.R2) - r1 + 1,
                        Math.Min(m.C2, area.C2) - c1 + 1, System.Net.WebUtility.HtmlEncode(CellText(X.Cell(r, c))));
                })) + "</tr>")) + "</table>";
                // Only text and HTML go on the clipboard, and clipboard errors are silently
                // ignored. Excel also places its own formats there and keeps the source marked for
                // pasting.
                try
                {
                    var data = new System.Windows.Forms.DataObject();
                    data.SetData(System.Windows.Forms.DataFormats.UnicodeText, text.Length > 0 ? text : " ");
                    data.SetData(System.Windows.Forms.DataFormats.Html, html);
                    System.Windows.Forms.Clipboard.SetDataObject(data, true);
                }
                catch (Exception)
                {
                }
                return true;
            }
            var target = (RangeClass)Destination;
            var d = target.A;
            int rowsDown = !a.FullCols && d.Rows % a.Rows == 0 ? d.Rows / a.Rows : 1;
            int colsAcross = !a.FullRows && d.Cols % a.Cols == 0 ? d.Cols / a.Cols : 1;
            for (var i = 0; i < rowsDown; i++)
                for (var j = 0; j < colsAcross; j++)
                {
                    int r = d.R1 + i * a.Rows, c = d.C1 + j * a.Cols;
                    if (!a.FullRows && !a.FullCols)
                    {
                        X.Range(a.R1, a.C1, a.R2, a.C2).CopyTo(target.X.Cell(r, c));
                        continue;
                    }
                    for (var k = 0; k < (a.FullRows ? a.Rows : a.Cols); k++)
                    {
                        if (a.FullRows)
                            X.Row(a.R1 + k).CopyTo(target.X.Row(r + k));
                        else
                            X.Column(a.C1 + k).CopyTo(target.X.Column(c + k));
                    }
                    // Merged cells that span several of the copied rows (or columns).
                    foreach (var merged in X.MergedRanges.Select(m => new Area(m)).Where(m =>
                        a.FullRows ? m.R1 >= a.R1 && m.R2 <= a.R2 : m.C1 >= a.C1 && m.C2 <= a.C2).ToList())
                    {
                        var to = a.FullRows ? merged.Move(r - a.R1, 0) : merged.Move(0, c - a.C1);
                        target.X.Range(to.R1, to.C1, to.R2, to.C2).Merge();
                    }
                }
            return true;
        }

        private void ClearAreas(XLClearOptions options)
        {
            foreach (var a in Areas)
            {
                if (a.FullRows && a.FullCols)
                    X.Clear(options);
                else if (a.FullRows)
                    X.Rows(a.R1, a.R2).Clear(options);
                else if (a.FullCols)
                    X.Columns(a.C1, a.C2).Clear(options);
                else
                    X.Range(a.R1, a.C1, a.R2, a.C2).Clear(options);
            }
        }

        public dynamic Clear()
        {
            ClearAreas(XLClearOptions.All);
            return true;
        }

        public dynamic ClearContents()
        {
            ClearAreas(XLClearOptions.Contents);
            return true;
        }

        public void ClearComments() => ClearAreas(XLClearOptions.Comments);

        // Rows or columns only, as in Excel.
        public dynamic AutoFit()
        {
            foreach (var a in Areas)
            {
                if (Mode == RangeMode.Rows || a.FullRows)
                    X.Rows(a.R1, a.R2).AdjustToContents();
                else if (Mode == RangeMode.Columns || a.FullCols)
                    X.Columns(a.C1, a.C2).AdjustToContents();
                else
                    throw new COMException("AutoFit method of Range class failed");
            }
            return true;
        }

        public Comment AddComment(object Text = null)
        {
            if (First.HasComment)
                throw new COMException("Application-defined or object-defined error", unchecked((int)0x800A03EC));
            First.Comment.AddText(WorkbookClass.Given(Text) ? Convert.ToString(Text) : "");
            return new CommentClass(First);
        }

        // In every constant cell: the whole text (LookAt xlWhole, 1) or any part of it, ignoring
        // case unless MatchCase; the new text is read again as typed text.
        public bool Replace(object What, object Replacement, object LookAt = null, object SearchOrder = null, object MatchCase = null,
            object MatchByte = null, object SearchFormat = null, object ReplaceFormat = null)
        {
            var what = Convert.ToString(What);
            var with = Convert.ToString(Replacement);
            // An omitted LookAt or MatchCase means a partial match that ignores case on every
            // call. Excel instead keeps the settings from its previous search.
            var whole = WorkbookClass.Given(LookAt) && Convert.ToInt32(LookAt) == 1;
            var comparison = WorkbookClass.Given(MatchCase) && Convert.ToBoolean(MatchCase) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Formula cells are skipped and SearchOrder, MatchByte, SearchFormat and ReplaceFormat
            // are ignored. Excel's Replace also changes text inside formulas.
            foreach (var cell in Areas.SelectMany(CellsOf).Where(c => !c.HasFormula && c.DataType == XLDataType.Text))
            {
                var text = cell.GetString();
                if (whole ? string.Equals(text, what, comparison) : text.IndexOf(what, comparison) >= 0)
                    WriteCell(cell, whole ? with : System.Text.RegularExpressions.Regex.Replace(text,
                        System.Text.RegularExpressions.Regex.Escape(what), with.Replace("$", "$$"),
                        comparison == StringComparison.Ordinal ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase));
            }
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (var area in Areas)
            {
                var a = Clamp(area);
                if (Mode == RangeMode.Rows)
                    for (var r = a.R1; r <= a.R2; r++)
                        yield return With(new Area(r, area.C1, r, area.C2));
                else if (Mode == RangeMode.Columns)
                    for (var c = a.C1; c <= a.C2; c++)
                        yield return With(new Area(area.R1, c, area.R2, c));
                else
                    for (var r = a.R1; r <= a.R2; r++)
                        for (var c = a.C1; c <= a.C2; c++)
                            yield return With(new Area(r, c, r, c));
            }
        }
    }

    // Excel's parameterized properties (Range[...], Offset[...], Address[...], ...) are read
    // through this indexer.
    public class IndexedProperty<T>
    {
        private readonly Func<object[], T> m_get;

        internal IndexedProperty(Func<object[], T> get)
        {
            m_get = get;
        }

        public T this[object Arg1 = null, object Arg2 = null, object Arg3 = null, object Arg4 = null, object Arg5 = null]
            => m_get(new[] { Arg1, Arg2, Arg3, Arg4, Arg5 });

        public override string ToString() => Convert.ToString(m_get(new object[5]));
    }
}
