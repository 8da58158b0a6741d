/*
 * Builds a six-month calendar in an Excel workbook from a template sheet whose layout is marked by
 * named cells. The constructor registers the user options, the named-cell validation rules and the
 * Word output settings. Generate reads the options, loads calendar data for the whole six-month
 * span, replaces the first sheet with a copy of itself, fills in the year, then calls
 * PopulateMonth once per month before adding a legend and a mini calendar. Generate sets
 * _colorDates and _timeFormat before the monthly calls read them, and all six calls share one
 * processedItems list, so an item is listed at most once across the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using XlLineStyle = Microsoft.Office.Interop.Excel.XlLineStyle;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace SixMonthTemplate
{
    /// <summary>
    /// The MEF export publishes the class as an ITemplate, and the STYLE text is attached as its
    /// "Style" metadata and also passed to the base constructor.
    /// </summary>
    [Export(typeof (ITemplate))]
    [ExportMetadata("Style", STYLE)]
    public class SixMonthTemplate : TemplateBase
    {
        #region Constructor and Variables
        /// <summary>
        /// The start-month option defaults to the first day of the current month. The
        /// first-day-of-week combo holds localized day names, and Generate maps the chosen text
        /// back by comparing it with the same GetDayName results.
        /// </summary>
        public SixMonthTemplate()
            : base(STYLE)
        {
            // Options that appear in the Template Options dialog
            TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR,
                                                               new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), true));
            // The combo's default is the current culture's own first day of the week, given as
            // that culture's day name.
            DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo;
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK,
                                                           formatInfo.GetDayName(formatInfo.FirstDayOfWeek),
                                                           new object[]
                                                               {
                                                                   formatInfo.GetDayName(DayOfWeek.Sunday),
                                                                   formatInfo.GetDayName(DayOfWeek.Monday),
                                                                   formatInfo.GetDayName(DayOfWeek.Tuesday),
                                                                   formatInfo.GetDayName(DayOfWeek.Wednesday),
                                                                   formatInfo.GetDayName(DayOfWeek.Thursday),
                                                                   formatInfo.GetDayName(DayOfWeek.Friday),
                                                                   formatInfo.GetDayName(DayOfWeek.Saturday)
                                                               },
                                                           true));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_COLOR_DATES, true, true));

            // Rules that should pass before the calendar can be generated
            ValidationRules.Add(new NamedCellValidation("Year",
                                                        "This name is used to determine where the year number should be placed.",
                                                        ValidationResultType.Error));
            // Month1 to Month6 are looked up in Generate as "Month" plus the loop index. Each
            // marks the month-name cell: the row below gets day initials and the six rows after
            // that get the date grid, seven columns wide.
            ValidationRules.Add(new NamedCellValidation("Month1",
                                                        "This name is used to determine where the first month should be placed.",
                                                        ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Month2",
                                                        "This name is used to determine where the second month should be placed.",
                                                        ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Month3",
                                                        "This name is used to determine where the third month should be placed.",
                                                        ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Month4",
                                                        "This name is used to determine where the fourth month should be placed.",
                                                        ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Month5",
                                                        "This name is used to determine where the fifth month should be placed.",
                                                        ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Month6",
                                                        "This name is used to determine where the sixth month should be placed.",
                                                        ValidationResultType.Error));
            // This is only a warning, because Generate reads just Sheets[1] and ignores the other
            // sheets.
            ValidationRules.Add(new WorksheetCountValidation(1,
                                                             "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                                                             ValidationResultType.Warning));

            // Options for Word output
            WordOptions.IsOrientationPortrait = false;
            // Word output fits the table to the page width and removes vertical cell padding,
            // keeping 2 points on each side.
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;
        }

        public override Image Icon
        {
            get { return Pribedex.PrintableCal.Addins.Templates.SixMonthTemplate.Properties.Resources.sixmonth; }
        }
        #endregion

        #region Template Members
        /// <summary>
        /// Fills one month block, using 42 cells (six weeks of seven days) that start on the week
        /// containing the 1st. Every grid cell gets a date, but only days inside the month get
        /// schedule items, colors, comments and list entries. Items seen for the first time go into
        /// processedItems. When listRow is positive they are also written to the month's list: at
        /// most 9 entries if there is no end row, otherwise up to and including lastListRow.
        /// </summary>
        private void PopulateMonth(Worksheet ws, DateTime date, Range monthNameCell, bool showYearInMonthNames, ICalendarCollection calendars, List<IScheduleItem> processedItems, DayOfWeek firstDayOfWeek, ref int listRow, int listCol, int? lastListRow)
        {
            // Get to the beginning of the week containing the first day of the month
            DateTime currentDate = date.Date;
            // Counts only the list entries written by this call. The 9-entry cap applies when no
            // EndList row is given.
            int listEntriesPlaced = 0;
            // Steps back to the chosen week start. For example, if the month starts on a Wednesday
            // and the week starts on Sunday, the loop goes back three days. It never runs more
            // than six times.
            while (currentDate.DayOfWeek != firstDayOfWeek)
            {
                currentDate = currentDate.AddDays(-1);
            }
            DateTime startDate = currentDate;

            // Set the month name
            monthNameCell.Value = date;
            // Without the year, the month-name cell keeps whatever number format the template gave
            // it.
            if (showYearInMonthNames)
            {
                monthNameCell.NumberFormat = "mmmm, yyyy";
            }

            // Set the day-of-week names
            for (int i = 0; i < 7; i++)
            {
                // Each initial is the first character of the culture's full day name, beginning
                // with the week-start day.
                int row = monthNameCell.Row + 1;
                int col = monthNameCell.Column + i;
                ws.Cells[row, col].Value2 = currentDate.ToString("dddd").Substring(0, 1);
                currentDate = currentDate.AddDays(1);
            }

            // Set the dates
            currentDate = startDate;

            // Check if the month/day is formated on the calendar as "d/M"
            var isMonthFirst = true;
            // The test date uses day 31 because 31 cannot be a month. If the short date begins
            // with 31, as "31/01/2020" or "31.01.2020" do, list dates are written day-first.
            // "1/31/2020" keeps month-first, and so does any pattern without "/" or ".".
            var testDate = new DateTime(2020, 1, 31);
            var formatted = testDate.ToString("d");
            if (formatted.Contains("/") || formatted.Contains("."))
            {
                var parts = formatted.Split('/', '.');
                int first;
                if (parts.Length > 0 && int.TryParse(parts[0], out first) && first == 31)
                {
                    isMonthFirst = false;
                }
            }

            // Six rows are always enough: a month has at most 31 days, and at most six lead-in
            // days come before the 1st, giving 37 of the 42 cells.
            for (int row = monthNameCell.Row + 2; row <= monthNameCell.Row + 7; row++)
            {
                for (int col = monthNameCell.Column; col <= monthNameCell.Column + 6; col++)
                {
                    Range cell = ws.Cells[row, col];
                    cell.Value = currentDate;
                    if (currentDate.Month == date.Month)
                    {
                        DateInfo info = null;
                        // The range covers the whole day, from midnight to one second before the
                        // next midnight, so items overlapping that day are returned.
                        foreach (IScheduleItem item in
                            calendars.GetItemsInRange(currentDate, currentDate.AddDays(1).AddSeconds(-1), true, true, true, false))
                        {
                            var calendarItem = new ScheduleItemCell();
                            calendarItem.Initialize(item, _timeFormat, true, true,
                                                    true, false, false, false, false);
                            // Only the first item of a day sets the cell's colors and border;
                            // later items are just added to info.Items for the comment text.
                            if (info == null)
                            {
                                info = new DateInfo(cell, calendarItem);
                                if (_colorDates)
                                {
                                    // Use calendar colors
                                    cell.Font.Color = ColorTranslator.ToOle(calendarItem.Appearance.ForeColor);
                                    cell.Interior.Color = ColorTranslator.ToOle(calendarItem.Appearance.BackgroundColor);
                                    // Don't change the border for black since it uses a conditional format (like Auto)
                                    if (calendarItem.Appearance.BorderColor.A != 0)
                                    {
                                        int oleBorderColor = ColorTranslator.ToOle(calendarItem.Appearance.BorderColor);
                                        // Any exception from reading or setting the borders is
                                        // swallowed, so the cell keeps its template border.
                                        try
                                        {
                                            // LineStyle is compared as text because
                                            // Borders.LineStyle comes back as an object. Formats
                                            // are rewritten only when the color or style actually
                                            // differs.
                                            if (cell.Borders.Color != oleBorderColor ||
                                                cell.Borders.LineStyle.ToString() !=
                                                    XlLineStyle.xlContinuous.ToString())
                                            {
                                                // Remove the conditional format for calendar-colored dates
                                                cell.FormatConditions.Delete();
                                                cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                                                cell.Borders.Color = oleBorderColor;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            else
                            {
                                info.Items.Add(calendarItem);
                            }

                            // processedItems is shared by all six months, so an item spanning
                            // several days or months gets a list line only on the first in-month
                            // day it appears. The legend later receives each item once.
                            if (!processedItems.Contains(item))
                            {
                                processedItems.Add(item);
                                // listRow stays -1 when the template has no StartList name for
                                // this month, so items are still tracked but no list lines are
                                // written.
                                if (listRow > 0)
                                {
                                    // Handle list wrap
                                    if ((!lastListRow.HasValue && listEntriesPlaced < 9) ||
                                        (lastListRow.HasValue && listRow <= lastListRow.Value))
                                    {
                                        // With StartList on row 12 and EndList on row 20, rows 12
                                        // to 20 hold nine entries and later items are skipped.
                                        // Without EndList, the ninth entry is the last one.
                                        Range listCell = ws.Cells[listRow, listCol];
                                        Range itemCell = ws.Cells[listRow, listCol + 1];
                                        // A same-day item shows one date. A 2 to 5 March item
                                        // shows "3/2-3/5" month-first or "2/3-5/3" day-first. The
                                        // "/" in these custom formats is replaced by the culture's
                                        // date separator.
                                        if (item.StartDateTime.Date == item.EndDateTime.Date)
                                        {
                                            if (isMonthFirst)
                                            {
                                                listCell.Value2 = item.StartDateTime.ToString("M/d");
                                            }
                                            else
                                            {
                                                listCell.Value2 = item.StartDateTime.ToString("d/M");
                                            }
                                        }
                                        else
                                        {
                                            if (isMonthFirst)
                                                listCell.Value2 = string.Format("{0:M/d}-{1:M/d}", item.StartDateTime,
                                                                             item.EndDateTime);
                                            else
                                                listCell.Value2 = string.Format("{0:d/M}-{1:d/M}", item.StartDateTime,
                                                                                item.EndDateTime);
                                        }
                                        // The list text comes from the ScheduleItemCell built with
                                        // the current _timeFormat, matching what the cell comment
                                        // shows.
                                        itemCell.Value2 = calendarItem.Text;
                                        // Moving down one row means the next new item lands on the
                                        // following list line. The caller resets listRow for every
                                        // month.
                                        listRow++;
                                        listEntriesPlaced++;
                                    }
                                }
                            }
                        }
                        // The comment joins the non-empty texts of all the day's items, one per
                        // line, and Trim removes the final newline. Any existing comment is
                        // cleared before the new one is added.
                        if (info != null)
                        {
                            string s = "";
                            foreach (ScheduleItemCell item in info.Items)
                            {
                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    s += item.Text + "\n";
                                }
                            }
                            s = s.Trim();
                            cell.ClearComments();
                            Comment comment = cell.AddComment(s);
                            comment.Shape.TextFrame.AutoSize = true;
                            // Wide comments are narrowed while keeping their area. For example,
                            // 600 by 50 becomes 400 by 75.
                            if (comment.Shape.Width > 400)
                            {
                                float area = comment.Shape.Width*comment.Shape.Height;
                                comment.Shape.Width = 400;
                                comment.Shape.Height = area/400;
                            }
                        }
                    }
                    // The date advances for every cell, including days outside the month, so the
                    // grid stays contiguous across all 42 cells.
                    currentDate = currentDate.AddDays(1);
                }
            }
        }

        /// <summary>
        /// Any exception, including a missing Year or MonthN name, is caught and shown through
        /// FormError.ShowError and not rethrown, so the caller sees a normal return.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // Get options
                DateTime startDate =
                    (DateTime)
                    (GetTemplateOption(OPTION_START_MONTH_AND_YEAR));
                // These fields are read inside PopulateMonth, so they must be set before the month
                // loop.
                _colorDates = Convert.ToBoolean(GetTemplateOption(OPTION_COLOR_DATES));
                _timeFormat = (TimeFormat) GetTemplateOption(OPTION_TIME_FORMAT);
                // The end is the last day of the sixth month. A start of 1 Jan 2021 gives
                // 30 Jun 2021, and a start of 1 Jul 2020 gives 31 Dec 2020. Calendar
                // data is loaded for this whole range, and the year check below also uses it.
                DateTime endDate = startDate.AddMonths(6).AddDays(-1);

                // Retrieve calendar data
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Calendar sources are initialized once for the full range before any
                // GetItemsInRange call in PopulateMonth.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                // Prepare output
                status.StartOperation("Preparing output...", 60);
                // Names are rescoped to the sheet first so the copy carries them, because later
                // lookups go through ws.Names. Copy with the original as "After" puts the copy at
                // Sheets[2] until the original is deleted.
                Worksheet wsOriginal = workbook.Sheets[1];
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, wsOriginal);
                wsOriginal.Copy(Type.Missing, wsOriginal);
                Worksheet ws = workbook.Sheets[2];
                wsOriginal.Delete();
                DateTimeFormatInfo formatInfo = DateTimeFormatInfo.CurrentInfo;
                Names names = ws.Names;

                // The sheet is named after the start year, even when the span runs into the next
                // year.
                ExcelUtils.SetWorkSheetName(workbook, ws, startDate.Year.ToString());

                // Populate the year
                Range year = names.Item("Year", Type.Missing, Type.Missing).RefersToRange;
                bool showYearInMonthNames = false;
                List<IScheduleItem> processedItems = new List<IScheduleItem>();
                // Because endDate falls in the sixth month, the year shows as a span whenever
                // that month is in the next year. A start of Aug 2020 shows "2020-21". A span also
                // turns on the year in every month name.
                if (startDate.Year == endDate.Year)
                {
                    year.Value2 = startDate.Year;
                }
                else
                {
                    year.Value2 = string.Format("{0}-{1}", startDate.Year, endDate.ToString("yy"));
                    showYearInMonthNames = true;
                }

                // Get first day of week
                DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;
                // The chosen text is matched against the current culture's day names. Sunday, or
                // any text that matches none of them, leaves Sunday as the week start.
                string firstDayOfWeekOption = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
                if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Monday))
                {
                    firstDayOfWeek = DayOfWeek.Monday;
                }
                else if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Tuesday))
                {
                    firstDayOfWeek = DayOfWeek.Tuesday;
                }
                else if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Wednesday))
                {
                    firstDayOfWeek = DayOfWeek.Wednesday;
                }
                else if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Thursday))
                {
                    firstDayOfWeek = DayOfWeek.Thursday;
                }
                else if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Friday))
                {
                    firstDayOfWeek = DayOfWeek.Friday;
                }
                else if (firstDayOfWeekOption == formatInfo.GetDayName(DayOfWeek.Saturday))
                {
                    firstDayOfWeek = DayOfWeek.Saturday;
                }

                // Populate the six months
                status.EndOperation();
                // Each month raises the progress target by about 6.67 points, so all six months
                // add 40 points in total.
                double progressSpacing = Math.Abs(100.0/15);
                DateTime date = startDate;
                for (int i = 1; i <= 6; i++)
                {
                    status.StartOperation("Processing " + date.ToString("MMMM yyyy") + "...",
                                          status.PercentComplete + progressSpacing);
                    // Ranges do not persist across operations
                    Range monthCell = null;
                    // The list settings are reset for each month. A missing StartListN or EndListN
                    // throws inside its own try and is ignored, so lists are optional per month. A
                    // missing MonthN name is not caught here and ends generation through the outer
                    // catch.
                    int listRow = -1;
                    int listCol = -1;
                    int? listLastRow = null;
                    try
                    {
                        Range listCells = names.Item("StartList" + i.ToString(), Type.Missing, Type.Missing).RefersToRange;
                        listRow = listCells.Row;
                        listCol = listCells.Column;
                    } catch { }
                    try
                    {
                        Range listLastRowCells = names.Item("EndList" + i.ToString(), Type.Missing, Type.Missing).RefersToRange;
                        listLastRow = listLastRowCells.Row;
                    } catch { }
                    monthCell = names.Item("Month" + i.ToString(), Type.Missing, Type.Missing).RefersToRange;
                    PopulateMonth(ws, date, monthCell, showYearInMonthNames, calendars, processedItems, firstDayOfWeek, ref listRow, listCol, listLastRow);
                    // Each step moves one calendar month forward from the start date, so six steps
                    // cover startDate through endDate.
                    date = date.AddMonths(1);
                    status.EndOperation();
                }

                // The legend gets every item met in any of the six months, and the mini calendar
                // is based on the start month.
                ExcelUtils.InsertLegend(names, workbook, processedItems);
                ExcelUtils.InsertMiniMonthCalendar(names, workbook, startDate);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        /// <summary>
        /// These strings are the keys for both adding the options in the constructor and reading
        /// them in Generate, so the two places must use the same text.
        /// </summary>
        private static string OPTION_COLOR_DATES = "Color dates";
        private static string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
        private static string OPTION_START_MONTH_AND_YEAR = "Start month:";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private const string STYLE = "Month - 6 Months/Page";

        /// <summary>
        /// Groups the schedule items for one grid cell. The first item creates the object, and
        /// later items are appended to Items for the comment text.
        /// </summary>
        private class DateInfo
        {
            public Range Cell;
            public List<ScheduleItemCell> Items;

            public DateInfo()
            {
            }

            public DateInfo(Range cell, ScheduleItemCell item)
            {
                Cell = cell;
                Items = new List<ScheduleItemCell>();
                Items.Add(item);
            }
        }

        /// <summary>
        /// Passed to every ScheduleItemCell.Initialize call. Generate overwrites both fields on
        /// each run, so the true default for _colorDates matters only before the first run.
        /// </summary>
        private TimeFormat _timeFormat;
        private bool _colorDates = true;
        #endregion
    }
}
