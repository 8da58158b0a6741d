// Stand-in for Infragistics' month views and calendar combo (Infragistics.Win.UltraWinSchedule):
// the library can't be had here. UltraMonthViewMulti draws a grid of months (caption, day-of-week
// row, six week rows each) starting at FirstMonth, scrolled to keep the active day's month in view;
// a click activates and selects the day under the mouse in its calendar info. UltraCalendarCombo is a DateTimePicker whose Value may be null.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinSchedule
{
    public enum DayOfWeekCaptionStyle { Default, ShortDescription, LongDescription, Normal, FirstLetter }
    public enum DayOfWeekDisplayStyle { Default, None, OneCharacter, TwoCharacters, Full }
    public enum ResizeMode { Default, None, FixedWidthHeight, RemainingSpace }
    public enum MonthOrientation { Default, LeftToRightTopToBottom, TopToBottomLeftToRight }

    /// <summary>One day cell of a month view; its text is the day number.</summary>
    public class DayUIElement : TextUIElement
    {
        internal DayUIElement(UIElement parent, Rectangle rect, Day day) : base(parent, day.Date.Day.ToString()) { Rect = rect; Context = day; Day = day; }
        public Day Day { get; }
    }

    /// <summary>One month block of a month view (caption, day names, weeks).</summary>
    public class MonthUIElement : UIElement
    {
        internal MonthUIElement(UIElement parent, Rectangle rect, Month month) : base(parent, rect, month) { Month = month; }
        public Month Month { get; }
    }

    public class MonthHeaderUIElement : TextUIElement
    {
        internal MonthHeaderUIElement(UIElement parent, Rectangle rect, string text) : base(parent, text) { Rect = rect; }
    }

    public class DayOfWeekUIElement : TextUIElement
    {
        internal DayOfWeekUIElement(UIElement parent, Rectangle rect, DayOfWeek day, string text) : base(parent, text) { Rect = rect; Context = day; }
    }

    public class UltraMonthViewMulti : Control, ISupportInitialize
    {
        readonly AppearanceSlot appearance;
        UltraCalendarInfo calendarInfo;
        DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        public UltraMonthViewMulti()
        {
            appearance = new AppearanceSlot(a => { Invalidate(); });
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = SystemColors.Window;
            new ElementTracker(this, () => UIElement, el => MouseEnterElement?.Invoke(this, new UIElementEventArgs(el)), el => MouseLeaveElement?.Invoke(this, new UIElementEventArgs(el)));
        }

        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public bool AllowWeekSelection { get; set; } = true;
        public UIElementBorderStyle BorderStyle { get; set; }
        public ContentAlignment CalendarAlign { get; set; }
        public DayOfWeekCaptionStyle DayOfWeekCaptionStyle { get; set; }
        public DayOfWeekDisplayStyle DayOfWeekDisplayStyle { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public MonthOrientation MonthOrientation { get; set; }
        public DefaultableBoolean MonthScrollButtonsVisible { get; set; }
        public bool TrailingDaysVisible { get; set; } = true;
        public bool OverrideFontSettings { get; set; }
        Size dimensions = new Size(1, 1);
        public Size MonthDimensions { get { return dimensions; } set { dimensions = new Size(Math.Max(1, value.Width), Math.Max(1, value.Height)); Invalidate(); } }

        public UltraCalendarInfo CalendarInfo
        {
            get { return calendarInfo ?? (CalendarInfo = new UltraCalendarInfo()); }
            set
            {
                if (calendarInfo != null) calendarInfo.DisplayChanged -= InfoChanged;
                calendarInfo = value;
                if (value != null) value.DisplayChanged += InfoChanged;
                Invalidate();
            }
        }

        /// <summary>Scrolls the fewest months that bring the active day's month into view.</summary>
        void InfoChanged(object sender, EventArgs e)
        {
            DateTime active = calendarInfo.ActiveDay.Date, month = new DateTime(active.Year, active.Month, 1);
            int shown = dimensions.Width * dimensions.Height;
            if (month < first) first = month;
            else if (month >= first.AddMonths(shown)) first = month.AddMonths(1 - shown);
            Invalidate();
        }

        public Month FirstMonth
        {
            get { return CalendarInfo.GetMonth(first); }
            set { first = new DateTime(value.Year, value.MonthNumber, 1); Invalidate(); }
        }

        /// <summary>A new font for drawing (the caller disposes it).</summary>
        Font ViewFont { get { Font f = Appearance.FontData.ToFont(Font); return f == Font ? (Font)f.Clone() : f; } }

        Size CellSize
        {
            get
            {
                using (Font f = ViewFont)
                {
                    Size text = TextRenderer.MeasureText("00", f);
                    return new Size(text.Width + 6, text.Height + 4);
                }
            }
        }

        Size MonthSize { get { Size c = CellSize; return new Size(c.Width * 7 + 8, c.Height * 8 + 6); } }

        /// <summary>The size that shows cols by rows months.</summary>
        public Size GetControlSize(int cols, int rows) { Size m = MonthSize; return new Size(m.Width * cols, m.Height * rows); }

        public Day GetDayFromPoint(Point point) { return (UIElement.ElementFromPoint(point) as DayUIElement)?.Day; }

        /// <summary>The months on show with their captions, day names and day cells.</summary>
        public UIElement UIElement
        {
            get
            {
                var root = new UIElement(this, ClientRectangle);
                Size m = MonthSize, c = CellSize;
                int cols = dimensions.Width, rows = dimensions.Height;
                int left = (CalendarAlign == ContentAlignment.TopCenter || CalendarAlign == ContentAlignment.MiddleCenter || CalendarAlign == ContentAlignment.BottomCenter) ? Math.Max(0, (Width - m.Width * cols) / 2) : 0;
                DayOfWeek firstDay = CalendarInfo.FirstDayOfWeek;
                for (int i = 0; i < cols * rows; i++)
                {
                    int col = MonthOrientation == MonthOrientation.TopToBottomLeftToRight ? i / rows : i % cols;
                    int row = MonthOrientation == MonthOrientation.TopToBottomLeftToRight ? i % rows : i / cols;
                    DateTime monthStart = first.AddMonths(i);
                    var block = new MonthUIElement(root, new Rectangle(left + col * m.Width, row * m.Height, m.Width, m.Height), CalendarInfo.GetMonth(monthStart));
                    if (CreationFilter != null && CreationFilter.BeforeCreateChildElements(block)) continue;
                    int x0 = block.Rect.X + 4, y0 = block.Rect.Y + 3;
                    new MonthHeaderUIElement(block, new Rectangle(x0, y0, c.Width * 7, c.Height), block.Month.LongDescription);
                    for (int d = 0; d < 7; d++)
                    {
                        var dayOfWeek = (DayOfWeek)(((int)firstDay + d) % 7);
                        new DayOfWeekUIElement(block, new Rectangle(x0 + d * c.Width, y0 + c.Height, c.Width, c.Height), dayOfWeek, DayName(dayOfWeek));
                    }
                    int offset = ((int)monthStart.DayOfWeek - (int)firstDay + 7) % 7;
                    DateTime start = monthStart.AddDays(-offset);
                    for (int k = 0; k < 42; k++)
                    {
                        DateTime date = start.AddDays(k);
                        if (date.Month != monthStart.Month && !TrailingDaysVisible) continue;
                        new DayUIElement(block, new Rectangle(x0 + (k % 7) * c.Width, y0 + (2 + k / 7) * c.Height, c.Width, c.Height), CalendarInfo.GetDay(date));
                    }
                    CreationFilter?.AfterCreateChildElements(block);
                }
                return root;
            }
        }

        string DayName(DayOfWeek day)
        {
            string name = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day);
            return DayOfWeekDisplayStyle == DayOfWeekDisplayStyle.OneCharacter ? name.Substring(0, 1)
                : DayOfWeekDisplayStyle == DayOfWeekDisplayStyle.TwoCharacters ? name.Substring(0, Math.Min(2, name.Length)) : name;
        }

        /// <summary>Draws each caption, day name and day; a draw filter may draw an element's text instead.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color fore = Appearance.ForeColor.IsEmpty ? ForeColor : Appearance.ForeColor;
            using (Font font = ViewFont)
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                foreach (MonthUIElement block in UIElement.ChildElements)
                    foreach (UIElement part in block.ChildElements)
                    {
                        var text = part as TextUIElement;
                        if (text == null) continue;
                        Color color = fore;
                        if (part is DayUIElement cell)
                        {
                            bool trailing = cell.Day.Date.Month != block.Month.MonthNumber;
                            if (cell.Day.Selected && !trailing) e.Graphics.FillRectangle(SystemBrushes.Highlight, cell.Rect);
                            if (cell.Day.Date == DateTime.Today && !trailing) e.Graphics.DrawRectangle(Pens.Firebrick, cell.Rect.X, cell.Rect.Y, cell.Rect.Width - 1, cell.Rect.Height - 1);
                            color = cell.Day.Selected && !trailing ? SystemColors.HighlightText : trailing ? SystemColors.GrayText : fore;
                        }
                        if (Filtered(e.Graphics, text, color, font)) continue;
                        TextRenderer.DrawText(e.Graphics, text.Text, part is MonthHeaderUIElement ? bold : font, part.Rect, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                    }
            }
        }

        /// <summary>True when the draw filter drew the element's foreground itself.</summary>
        bool Filtered(Graphics g, TextUIElement element, Color color, Font font)
        {
            if (DrawFilter == null) return false;
            var appearance = new Infragistics.Win.Appearance { ForeColor = color };
            appearance.FontData.Name = font.FontFamily.Name;
            appearance.FontData.SizeInPoints = font.SizeInPoints;
            var drawParams = new UIElementDrawParams(element, g, appearance);
            return (DrawFilter.GetPhasesToFilter(ref drawParams) & DrawPhase.BeforeDrawForeground) != 0
                && DrawFilter.DrawElement(DrawPhase.BeforeDrawForeground, ref drawParams);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Day day = GetDayFromPoint(e.Location);
            if (day != null && e.Button == MouseButtons.Left) CalendarInfo.ClickDay(day.Date);
            base.OnMouseDown(e);
        }

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }
    }

    public class DateButtonsCollection : System.Collections.ObjectModel.Collection<CalendarCombo.DateButton>
    {
    }

    public class UltraCalendarCombo : DateTimePicker, ISupportInitialize
    {
        bool allowNull = true;

        public UltraCalendarCombo()
        {
            ShowCheckBox = false;
            base.ValueChanged += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public new event EventHandler ValueChanged;
        public DateButtonsCollection DateButtons { get; } = new DateButtonsCollection();
        public int NonAutoSizeHeight { get; set; }
        public string NullDateLabel { get; set; }

        public bool AllowNull { get { return allowNull; } set { allowNull = value; ShowCheckBox = value; } }

        /// <summary>The long or custom date format ("D" is the long date pattern).</summary>
        public new string Format
        {
            get { return CustomFormat; }
            set
            {
                base.Format = DateTimePickerFormat.Custom;
                CustomFormat = value == "D" ? CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern
                    : value == "d" ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : value;
            }
        }

        /// <summary>The chosen date, or null when nulls are allowed and none is chosen.</summary>
        public new object Value
        {
            get { return AllowNull && !Checked ? null : (object)base.Value.Date; }
            set
            {
                if (value == null) { if (AllowNull) Checked = false; return; }
                Checked = true;
                base.Value = Convert.ToDateTime(value);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
    /// <summary>A button of the drop-down (the designer's default: Today).</summary>
    public class DateButton
    {
    }
}
