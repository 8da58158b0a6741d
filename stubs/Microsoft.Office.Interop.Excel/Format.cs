// Stand-in for Excel's cell formats: Font, Interior, Borders, Characters, FormatConditions
// (Microsoft.Office.Interop.Excel). Excel is a host program that can't be had here; the formats
// are ClosedXML styles. Colours are Excel's BGR numbers (ColorTranslator.ToOle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface Font
    {
        dynamic Name { get; set; }
        dynamic Size { get; set; }
        dynamic Bold { get; set; }
        dynamic Italic { get; set; }
        dynamic Underline { get; set; }
        dynamic Color { get; set; }
    }

    public interface Interior
    {
        dynamic Color { get; set; }
    }

    public interface Borders
    {
        Border this[XlBordersIndex Index] { get; }
        dynamic LineStyle { get; set; }
        dynamic Weight { get; set; }
        dynamic Color { get; set; }
    }

    public interface Border
    {
        dynamic LineStyle { get; set; }
        dynamic Weight { get; set; }
        dynamic Color { get; set; }
    }

    public interface Characters
    {
        Font Font { get; }
    }

    public interface FormatConditions : IEnumerable
    {
        void Delete();
    }

    public interface FormatCondition
    {
        Borders Borders { get; }
        void Delete();
    }

    internal static class Colors
    {
        internal static double ToOle(XLColor color, XLWorkbook book)
        {
            System.Drawing.Color c;
            try
            {
                c = color.ColorType == XLColorType.Theme ? book.Theme.ResolveThemeColor(color.ThemeColor).Color : color.Color;
            }
            catch (Exception)
            {
                // A colour that ClosedXML can't resolve reads as black (0) here, where Excel
                // reports the cell's real colour.
                c = System.Drawing.Color.Black;
            }
            return c.R | c.G << 8 | c.B << 16;
        }

        internal static XLColor FromOle(object value)
        {
            var ole = Convert.ToInt32(value);
            return XLColor.FromArgb(ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
        }
    }

    // Reads from the first cell (or run of text); writes to every one.
    public class FontClass : Font
    {
        private readonly Func<IXLFontBase> m_read;
        private readonly Func<IEnumerable<IXLFontBase>> m_write;
        private readonly XLWorkbook m_book;

        internal FontClass(Func<IXLFontBase> read, Func<IEnumerable<IXLFontBase>> write, XLWorkbook book)
        {
            m_read = read;
            m_write = write;
            m_book = book;
        }

        private void Set(Action<IXLFontBase> set)
        {
            foreach (var font in m_write())
                set(font);
        }

        /// <summary>
        /// Where the cells or runs differ, Excel returns null for Name, Size, Bold, Italic,
        /// Underline and Color; here each getter returns the first one's value.
        /// </summary>
        public dynamic Name { get => m_read().FontName; set => Set(f => f.FontName = (string)value); }
        public dynamic Size { get => m_read().FontSize; set => Set(f => f.FontSize = Convert.ToDouble(value)); }
        public dynamic Bold { get => m_read().Bold; set => Set(f => f.Bold = Convert.ToBoolean(value)); }
        public dynamic Italic { get => m_read().Italic; set => Set(f => f.Italic = Convert.ToBoolean(value)); }

        // xlUnderlineStyleSingle (2), Double (-4119) or None (-4142); True and False also do.
        public dynamic Underline
        {
            get => m_read().Underline == XLFontUnderlineValues.None ? -4142 : m_read().Underline == XLFontUnderlineValues.Double ? -4119 : 2;
            set
            {
                // Any number other than -4142 and -4119 gives a single underline here, including
                // Excel's accounting styles (4 and 5), which Excel keeps distinct. The getter
                // likewise reads every ClosedXML underline other than None and Double as 2.
                var style = value is bool on ? (on ? 2 : -4142) : Convert.ToInt32(value);
                Set(f => f.Underline = style == -4142 ? XLFontUnderlineValues.None
                    : style == -4119 ? XLFontUnderlineValues.Double : XLFontUnderlineValues.Single);
            }
        }

        public dynamic Color
        {
            get => Colors.ToOle(m_read().FontColor, m_book);
            set => Set(f => f.FontColor = Colors.FromOle(value));
        }
    }

    // A cell without a fill reads as white (16777215), as in Excel.
    public class InteriorClass : Interior
    {
        private readonly RangeClass m_range;

        internal InteriorClass(RangeClass range)
        {
            m_range = range;
        }

        public dynamic Color
        {
            get
            {
                // Only the first cell's fill is read, so a range with mixed fills gives that
                // cell's colour; Excel returns null for mixed fills.
                var fill = m_range.FirstStyle.Fill;
                return fill.PatternType == XLFillPatternValues.None ? 16777215.0 : Colors.ToOle(fill.BackgroundColor, m_range.Sheet.Book.X);
            }
            set
            {
                foreach (var style in m_range.Styles())
                {
                    style.Fill.PatternType = XLFillPatternValues.Solid;
                    style.Fill.BackgroundColor = Colors.FromOle(value);
                }
            }
        }
    }

    internal enum Side { Left, Right, Top, Bottom }

    // One line of a border: line style and weight together are ClosedXML's border style.
    internal struct Edge
    {
        internal IXLBorder Border;
        internal Side Side;

        private static readonly XLBorderStyleValues[] Styles =
        {
            XLBorderStyleValues.None, XLBorderStyleValues.Hair, XLBorderStyleValues.Thin, XLBorderStyleValues.Medium,
            XLBorderStyleValues.Thick, XLBorderStyleValues.Dashed, XLBorderStyleValues.MediumDashed, XLBorderStyleValues.Dotted,
            XLBorderStyleValues.Double, XLBorderStyleValues.DashDot, XLBorderStyleValues.MediumDashDot,
            XLBorderStyleValues.DashDotDot, XLBorderStyleValues.MediumDashDotDot, XLBorderStyleValues.SlantDashDot
        };
        private static readonly int[] LineStyles = { -4142, 1, 1, 1, 1, -4115, -4115, -4118, -4119, 4, 4, 5, 5, 13 };
        private static readonly int[] Weights = { 2, 1, 2, -4138, 4, 2, -4138, 2, 4, 2, -4138, 2, -4138, -4138 };

        internal XLBorderStyleValues Style
        {
            get => Side == Side.Left ? Border.LeftBorder : Side == Side.Right ? Border.RightBorder
                : Side == Side.Top ? Border.TopBorder : Border.BottomBorder;
            set
            {
                if (Side == Side.Left) Border.LeftBorder = value;
                else if (Side == Side.Right) Border.RightBorder = value;
                else if (Side == Side.Top) Border.TopBorder = value;
                else Border.BottomBorder = value;
            }
        }

        internal XLColor Color
        {
            get => Side == Side.Left ? Border.LeftBorderColor : Side == Side.Right ? Border.RightBorderColor
                : Side == Side.Top ? Border.TopBorderColor : Border.BottomBorderColor;
            set
            {
                if (Side == Side.Left) Border.LeftBorderColor = value;
                else if (Side == Side.Right) Border.RightBorderColor = value;
                else if (Side == Side.Top) Border.TopBorderColor = value;
                else Border.BottomBorderColor = value;
            }
        }

        internal int LineStyle => LineStyles[Array.IndexOf(Styles, Style)];
        internal int Weight => Weights[Array.IndexOf(Styles, Style)];

        // This line with a new line style or weight; a weight on no line makes a continuous one.
        internal XLBorderStyleValues With(int? lineStyle, int? weight)
        {
            var line = lineStyle ?? (Style == XLBorderStyleValues.None ? 1 : LineStyle);
            var w = weight ?? (Style == XLBorderStyleValues.None ? 2 : Weight);
            var best = XLBorderStyleValues.None;
            for (var i = 0; i < Styles.Length && line != -4142; i++)
                if (LineStyles[i] == line && (best == XLBorderStyleValues.None || Weights[i] == w))
                    best = Styles[i];
            return best;
        }
    }

    // The edges a Borders item stands for: for a range, the cells along that edge (or inside
    // lines); the whole Borders collection is every side of every cell. The first edge, one
    // cell's, is the one read; a change made to it is written to all.
    public class BorderClass : Border
    {
        private readonly Func<IEnumerable<Edge>> m_edges;
        private readonly XLWorkbook m_book;
        private readonly bool m_nullWhenNone;

        internal BorderClass(Func<IEnumerable<Edge>> edges, XLWorkbook book, bool nullWhenNone)
        {
            m_edges = edges;
            m_book = book;
            m_nullWhenNone = nullWhenNone;
        }

        private Edge First => m_edges().First();

        private void Set(XLBorderStyleValues? style, XLColor color = null)
        {
            foreach (var edge in m_edges().ToList())
            {
                var e = edge;
                if (style != null)
                    e.Style = style.Value;
                if (color != null)
                    e.Color = color;
            }
        }

        public dynamic LineStyle
        {
            get => m_nullWhenNone && First.Style == XLBorderStyleValues.None ? (object)DBNull.Value : First.LineStyle;
            set => Set(First.With(Convert.ToInt32(value), null));
        }

        public dynamic Weight
        {
            get => First.Weight;
            set => Set(First.With(null, Convert.ToInt32(value)));
        }

        // A colour on no line makes a thin continuous one.
        public dynamic Color
        {
            get => Colors.ToOle(First.Color, m_book);
            set => Set(First.Style == XLBorderStyleValues.None ? XLBorderStyleValues.Thin : (XLBorderStyleValues?)null, Colors.FromOle(value));
        }
    }

    public class BordersClass : Borders
    {
        private readonly RangeClass m_range;
        private readonly BorderClass m_all;

        internal BordersClass(RangeClass range)
        {
            m_range = range;
            m_all = new BorderClass(() => Sides(new[] { range.FirstStyle }, Side.Left)
                .Concat(Sides(range.Styles(), Side.Left, Side.Right, Side.Top, Side.Bottom)), range.Sheet.Book.X, false);
        }

        private static IEnumerable<Edge> Sides(IEnumerable<IXLStyle> styles, params Side[] sides) =>
            styles.SelectMany(s => sides.Select(side => new Edge { Border = s.Border, Side = side }));

        public Border this[XlBordersIndex Index] => new BorderClass(() => Edges(Index), m_range.Sheet.Book.X, false);

        private IEnumerable<Edge> Edges(XlBordersIndex index)
        {
            var ws = m_range.Sheet.X;
            foreach (var a in m_range.Areas)
            {
                Area? part = null;
                var side = Side.Left;
                // xlDiagonalDown and xlDiagonalUp match no case, so here their item stands for no
                // edges at all, while Excel draws and reads diagonal lines for them.
                switch (index)
                {
                    case XlBordersIndex.xlEdgeLeft: part = new Area(a.R1, a.C1, a.R2, a.C1); side = Side.Left; break;
                    case XlBordersIndex.xlEdgeRight: part = new Area(a.R1, a.C2, a.R2, a.C2); side = Side.Right; break;
                    case XlBordersIndex.xlEdgeTop: part = new Area(a.R1, a.C1, a.R1, a.C2); side = Side.Top; break;
                    case XlBordersIndex.xlEdgeBottom: part = new Area(a.R2, a.C1, a.R2, a.C2); side = Side.Bottom; break;
                    case XlBordersIndex.xlInsideVertical:
                        if (a.Cols > 1) part = new Area(a.R1, a.C1, a.R2, a.C2 - 1);
                        side = Side.Right;
                        break;
                    case XlBordersIndex.xlInsideHorizontal:
                        if (a.Rows > 1) part = new Area(a.R1, a.C1, a.R2 - 1, a.C2);
                        side = Side.Bottom;
                        break;
                }
                if (part == null)
                    continue;
                var first = ws.Cell(part.Value.R1, part.Value.C1).Style.Border;
                yield return new Edge { Border = first, Side = side };
                yield return new Edge { Border = RangeClass.StyleOf(ws, part.Value).Border, Side = side };
            }
        }

        public dynamic LineStyle
        {
            get => SameOnAllSides(e => e.LineStyle);
            set => m_all.LineStyle = value;
        }

        public dynamic Weight
        {
            get => SameOnAllSides(e => e.Weight);
            set => m_all.Weight = value;
        }

        public dynamic Color
        {
            get => SameOnAllSides(e => Colors.ToOle(e.Color, m_range.Sheet.Book.X));
            set => m_all.Color = value;
        }

        // The first cell's four sides: their common value, else null (mixed), as in Excel.
        private object SameOnAllSides<T>(Func<Edge, T> get)
        {
            // Only the first cell's four sides are compared here; for a range with outer edges or
            // inside lines that differ from one another, Excel returns null even when that cell's
            // sides agree.
            var values = Sides(new[] { m_range.FirstStyle }, Side.Left, Side.Right, Side.Top, Side.Bottom).Select(get).Distinct().ToList();
            return values.Count == 1 ? (object)values[0] : null;
        }
    }

    // A run of a cell's text: its font is the rich text's.
    public class CharactersClass : Characters
    {
        private readonly IXLCell m_cell;
        private readonly int m_start;
        private readonly int m_length;

        internal CharactersClass(IXLCell cell, int start, int length)
        {
            m_cell = cell;
            m_start = start;
            m_length = length;
        }

        private IEnumerable<IXLFontBase> Runs()
        {
            var text = m_cell.RichText;
            var length = m_length < 0 ? text.Length - m_start + 1 : Math.Min(m_length, text.Length - m_start + 1);
            return length > 0 ? text.Substring(m_start - 1, length).Cast<IXLFontBase>().ToList() : new List<IXLFontBase>();
        }

        public Font Font => new FontClass(() => Runs().DefaultIfEmpty(m_cell.Style.Font).First(), Runs, m_cell.Worksheet.Workbook);
    }

    // The sheet's conditional formats that touch the range.
    public class FormatConditionsClass : FormatConditions
    {
        private readonly RangeClass m_range;

        internal FormatConditionsClass(RangeClass range)
        {
            m_range = range;
        }

        private List<IXLConditionalFormat> Touching() => m_range.Sheet.X.ConditionalFormats
            .Where(f => m_range.Areas.Any(a => a.Intersects(new Area(f.Range)))).ToList();

        public void Delete()
        {
            foreach (var format in Touching())
                new FormatConditionClass(m_range.Sheet, format).Delete();
        }

        public IEnumerator GetEnumerator() =>
            Touching().Select(f => new FormatConditionClass(m_range.Sheet, f)).GetEnumerator();
    }

    // Its Borders items are 1-4 (left, right, top, bottom) or the xlEdge values; a side the
    // condition leaves alone has a null (DBNull) line style.
    public class FormatConditionClass : FormatCondition
    {
        private readonly WorksheetClass m_sheet;
        private readonly IXLConditionalFormat m_format;

        internal FormatConditionClass(WorksheetClass sheet, IXLConditionalFormat format)
        {
            m_sheet = sheet;
            m_format = format;
        }

        public Borders Borders => new ConditionBordersClass(m_format, m_sheet.Book.X);

        public void Delete() => m_sheet.X.ConditionalFormats.Remove(f => f == m_format);
    }

    public class ConditionBordersClass : Borders
    {
        private readonly IXLConditionalFormat m_format;
        private readonly XLWorkbook m_book;

        internal ConditionBordersClass(IXLConditionalFormat format, XLWorkbook book)
        {
            m_format = format;
            m_book = book;
        }

        public Border this[XlBordersIndex Index]
        {
            get
            {
                var i = (int)Index;
                var side = i == 1 || i == 7 ? Side.Left : i == 2 || i == 10 ? Side.Right : i == 3 || i == 8 ? Side.Top : Side.Bottom;
                return new BorderClass(() => new[] { new Edge { Border = m_format.Style.Border, Side = side } }, m_book, true);
            }
        }

        private BorderClass All => new BorderClass(() => new[] { Side.Left, Side.Right, Side.Top, Side.Bottom }
            .Select(s => new Edge { Border = m_format.Style.Border, Side = s }), m_book, true);

        public dynamic LineStyle { get => All.LineStyle; set => All.LineStyle = value; }
        public dynamic Weight { get => All.Weight; set => All.Weight = value; }
        public dynamic Color { get => All.Color; set => All.Color = value; }
    }
}
