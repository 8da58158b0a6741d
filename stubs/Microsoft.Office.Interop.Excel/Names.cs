// Stand-in for Excel's Names and Name (Microsoft.Office.Interop.Excel): Excel is a host program
// that can't be had here. Names are ClosedXML defined names, of the workbook or of one sheet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface Names : IEnumerable
    {
        Name Item(object Index = null, object IndexLocal = null, object RefersTo = null);
        Name Add(object Name = null, object RefersTo = null, object Visible = null, object MacroType = null,
            object ShortcutKey = null, object Category = null, object NameLocal = null, object RefersToLocal = null,
            object CategoryLocal = null, object RefersToR1C1 = null, object RefersToR1C1Local = null);
    }

    public interface Name
    {
        string Name { get; }
        dynamic RefersTo { get; set; }
        Range RefersToRange { get; }
        bool ValidWorkbookParameter { get; }
        void Delete();
    }

    // A workbook's Names holds its own names and every sheet's (those named "Sheet!Name"); a
    // sheet's Names holds that sheet's only.
    public class NamesClass : Names
    {
        private readonly WorkbookClass m_book;
        private readonly WorksheetClass m_sheet;

        internal NamesClass(WorkbookClass book, WorksheetClass sheet)
        {
            m_book = book;
            m_sheet = sheet;
        }

        private List<NameClass> All()
        {
            if (m_sheet != null)
                return m_sheet.X.NamedRanges.Select(n => new NameClass(m_book, m_sheet, n)).ToList();
            var all = m_book.X.NamedRanges.Select(n => new NameClass(m_book, null, n)).ToList();
            foreach (var sheet in m_book.SheetList)
                all.AddRange(sheet.X.NamedRanges.Select(n => new NameClass(m_book, sheet, n)));
            return all;
        }

        // A plain name is looked up among the workbook's names, then the sheet's (the active sheet's
        // for the workbook's Names).
        internal NameClass Find(string name)
        {
            var all = All();
            return all.FirstOrDefault(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(n => n.Sheet != null && (m_sheet != null || n.Sheet == m_book.ActiveWorksheet) &&
                    string.Equals(n.X.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Name Item(object Index = null, object IndexLocal = null, object RefersTo = null)
        {
            // The RefersTo argument is ignored in this stub. Excel can use it to pick a name by
            // what it refers to.
            var key = WorkbookClass.Given(Index) ? Index : IndexLocal;
            NameClass found;
            if (key is string name)
                found = Find(name);
            else
            {
                var all = All();
                var i = Convert.ToInt32(key);
                found = i >= 1 && i <= all.Count ? all[i - 1] : null;
            }
            return found ?? throw new COMException("Invalid name", unchecked((int)0x800A03EC));
        }

        // RefersTo is a formula such as "=Sheet1!$A$1" or a Range. A name "Sheet!Name" on the
        // workbook's Names belongs to that sheet.
        public Name Add(object Name = null, object RefersTo = null, object Visible = null, object MacroType = null,
            object ShortcutKey = null, object Category = null, object NameLocal = null, object RefersToLocal = null,
            object CategoryLocal = null, object RefersToR1C1 = null, object RefersToR1C1Local = null)
        {
            var name = (string)(WorkbookClass.Given(Name) ? Name : NameLocal);
            var sheet = m_sheet;
            var bang = name.LastIndexOf('!');
            if (bang >= 0)
            {
                sheet = m_book.FindSheet(name.Substring(0, bang).Trim('\''));
                name = name.Substring(bang + 1);
            }
            // RefersToR1C1, RefersToR1C1Local, MacroType, ShortcutKey and Category are ignored in
            // this stub. Excel accepts the reference in R1C1 style through RefersToR1C1 or
            // RefersToR1C1Local.
            var refers = WorkbookClass.Given(RefersTo) ? RefersTo : RefersToLocal;
            var names = sheet != null ? sheet.X.NamedRanges : m_book.X.NamedRanges;
            if (names.Contains(name))
                names.Delete(name);
            var added = refers is RangeClass range
                ? names.Add(name, range.Sheet.X.Ranges(string.Join(",", range.Areas.Select(a => a.ToString()))))
                : names.Add(name, ((string)refers).TrimStart('='));
            if (WorkbookClass.Given(Visible))
                added.Visible = Convert.ToBoolean(Visible);
            return new NameClass(m_book, sheet, added);
        }

        public IEnumerator GetEnumerator() => All().GetEnumerator();
    }

    public class NameClass : Name
    {
        internal readonly WorkbookClass Book;
        internal readonly WorksheetClass Sheet;
        internal readonly IXLNamedRange X;

        internal NameClass(WorkbookClass book, WorksheetClass sheet, IXLNamedRange named)
        {
            Book = book;
            Sheet = sheet;
            X = named;
        }

        public string Name => Sheet == null ? X.Name : Quote(Sheet.X.Name) + "!" + X.Name;

        public dynamic RefersTo
        {
            get => "=" + (X.IsValid && X.Ranges.Any()
                ? string.Join(",", X.Ranges.Select(r => Quote(r.Worksheet.Name) + "!" + new Area(r).ToString()))
                : X.RefersTo);
            set => X.SetRefersTo(((string)value).TrimStart('='));
        }

        public Range RefersToRange
        {
            get
            {
                if (!X.IsValid || !X.Ranges.Any())
                    throw new COMException("Application-defined or object-defined error", unchecked((int)0x800A03EC));
                var sheet = Book.Wrap(X.Ranges.First().Worksheet);
                return new RangeClass(sheet, X.Ranges.Select(r => new Area(r)));
            }
        }

        // A workbook-level name of cells.
        public bool ValidWorkbookParameter => Sheet == null && X.IsValid && X.Ranges.Any();

        public void Delete() => X.Delete();

        internal static string Quote(string sheet) =>
            sheet.Any(c => !char.IsLetterOrDigit(c) && c != '_') || char.IsDigit(sheet[0]) ? "'" + sheet.Replace("'", "''") + "'" : sheet;
    }
}
