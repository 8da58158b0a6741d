using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Addins.Templates.WeekdayColumnTemplate.Properties;

namespace Pribedex.PrintableCal.Addins.Templates.WeekdayColumnTemplate
{
    /// <summary>
    /// Exported through MEF as an ITemplate; the Style metadata is the same text as STYLE, which is
    /// also passed to the base constructor.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Week - Weekdays Only")]
    public class WeekColumnTemplate : TemplateBase
    {
        /// <summary>
        /// These labels serve both as the option text shown to the user and as the keys that
        /// Generate passes to GetTemplateOption, so a key must match between the registration in
        /// the constructor and the lookup in Generate.
        /// </summary>
        static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        static string OPTION_MAX_ALL_DAY_ROWS = "Max. all-day rows:";
        static string OPTION_MAX_COLUMNS_PER_DAY = "Max. columns/day:";
        static string OPTION_NUMBER_OF_WEEKS = "Number of weeks:";
        static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        static string OPTION_SHOW_DESCRIPTION = "Show description";
        static string OPTION_SHOW_END_TIME = "Show end time";
        static string OPTION_SHOW_LOCATION = "Show location";
        static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        static string OPTION_SHOW_START_TIME = "Show start time";
        static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        static string OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA = "Show timed multiday items in all-day area";
        static string OPTION_START_DATE = "Start date:";
        /// <summary>
        /// The three text-behavior values are matched by exact string equality in Generate, so
        /// renaming one changes which behavior gets selected.
        /// </summary>
        static string OPTION_TEXT_BEHAVIOR = "All-day area text behavior:";
        static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        static string OPTION_TIME_FORMAT = "Time format:";
        static string OPTION_TIMESLOTS = "Timeslots:";
        static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        static string OPTION_USE_BOLD_TITLE = "Use bold text for item titles";
        static string STYLE = "Week - Weekdays Only";

        /// <summary>
        /// These defaults are overwritten at the start of every Generate call; the private helpers
        /// read them as per-run settings rather than taking parameters.
        /// </summary>
        bool _blankLineAboveDescription = true;
        bool _boldTimeText = true;
        bool _boldTitleText = true;
        int? _overrideFontSize; // Overrides the font size - ignores the individual ScheduleItemCell properties when set.
        /// <summary>
        /// Number of all-day rows counted below each Date cell. FindAvailableAllDayCell tries
        /// offsets 1 to this value minus one, and the row at exactly this offset becomes the "+N
        /// more" overflow row.
        /// </summary>
        int _maxAllDayRows = 6;
        /// <summary>
        /// Width of one weekday in sheet columns. Generate inserts or deletes columns until the
        /// Date cells sit this far apart, DayColumn uses it as the maximum number of side-by-side
        /// items, and each all-day item spans this many columns per day.
        /// </summary>
        int _maxColumnsPerDay = 6;
        bool _shrinkAllDayText;
        bool _showDescription = true;
        bool _showEndTime = false;
        bool _showLocation = true;
        bool _showLocationOnSeparateLine = true;
        bool _showStartTime = true;
        bool _showTimedMultidayItemsInAllDayArea = true;
        bool _showTimeOnSeparateLine = true;
        TimeFormat _timeFormat;
        bool _wrapAllDayText = true;

        /// <summary>
        /// Registers the options, the validation rules and the Word export layout; the default
        /// start date is the most recent Monday.
        /// </summary>
        public WeekColumnTemplate()
            : base(STYLE)
        {
            // Steps backwards one day at a time; today is kept if it is Monday, and a Thursday
            // moves back three days.
            DayOfWeek templateStartDayOfWeek = DayOfWeek.Monday;

            DateTime date = DateTime.Today;

            // Move date back to previous Monday:
            while (date.DayOfWeek != templateStartDayOfWeek)
            {
                date = date.AddDays(-1);
            }

            // The user can choose any date here; Generate later moves a non-Monday start forward
            // to the next Monday.
            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, date));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_WEEKS, 1, 1, 100, true, "", null));
            TemplateOptions.Add(new TemplateOptionTimeslots(OPTION_TIMESLOTS, new TimeslotOptionData()));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_COLUMNS_PER_DAY, 6, 2, 50, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ALL_DAY_ROWS, 6, 3, 60, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.LocalTime, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIME_ON_SEPARATE_LINE, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, true, true, OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, true, OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLE, true, true));
            // Every name registered here except DateRange is read in Generate with
            // names.Item(...).RefersToRange and no fallback, so only DateRange may be absent from
            // a sheet.
            ValidationRules.Add(new NamedCellValidation("DateRange", "This name is used to determine where the date-range label should be placed."));
            ValidationRules.Add(new NamedCellValidation("AllDayRow1", "This name is used to determine where the all-day area begins. The name should reference the top-left cell in the area where all-day items are to be listed."));
            ValidationRules.Add(new NamedCellValidation("Date1", "This name is used to determine where the date number of Monday is to be placed."));
            ValidationRules.Add(new NamedCellValidation("Date2", "This name is used to determine where the date number of Tuesday is to be placed."));
            ValidationRules.Add(new NamedCellValidation("Date3", "This name is used to determine where the date number of Wednesday is to be placed."));
            ValidationRules.Add(new NamedCellValidation("Date4", "This name is used to determine where the date number of Thursday is to be placed."));
            ValidationRules.Add(new NamedCellValidation("Date5", "This name is used to determine where the date number of Friday is to be placed."));
            ValidationRules.Add(new NamedCellValidation("DayName1", "This name is used to determine where the Monday label is to be placed."));
            ValidationRules.Add(new NamedCellValidation("DayName2", "This name is used to determine where the Tuesday label is to be placed."));
            ValidationRules.Add(new NamedCellValidation("DayName3", "This name is used to determine where the Wednesday label is to be placed."));
            ValidationRules.Add(new NamedCellValidation("DayName4", "This name is used to determine where the Thursday label is to be placed."));
            ValidationRules.Add(new NamedCellValidation("DayName5", "This name is used to determine where the Friday label is to be placed."));
            ValidationRules.Add(new NamedCellValidation("StartTime", "This name is used to determine where the time slots begin. The name should reference the cell where the first time slot label is to be placed, such as 7:00 AM."));
            // Generate computes the all-day row count as the rows from AllDayRow1 down to the row
            // above StartTime, so this rule keeps that count at three or more.
            ValidationRules.Add(new CellOffsetValidation("AllDayRow1", 3, Direction.Below, "StartTime", "The all-day area must be above the time slot area, with at least 3 rows in the all-day area."));
            // The loop stops before 5, so it adds four rules: Date1 left of Date2 through Date4
            // left of Date5.
            for (int colIndex = 1; colIndex < 5; colIndex++)
            {
                ValidationRules.Add(new CellPositionValidation($"Date{colIndex}",
                    Direction.Right,
                    new string[] { $"Date{colIndex + 1}" },
                    "The week template is arranged with columns for each date, from left to right. The cell name for each date must be in the correct order relative to other dates."));
            }
            // Adds five rules, one per weekday, each requiring DayName to the right of its Date
            // cell.
            for (int colIndex = 1; colIndex <= 5; colIndex++)
            {
                ValidationRules.Add(new CellPositionValidation($"Date{colIndex}",
                    Direction.Right,
                    new string[] { $"DayName{colIndex}" },
                    "Each date column includes a header where the date number and day of week are shown. This template requires the date number to be to the left of the day of week name."));
            }
            // Only a warning; Generate treats Sheets[1] as the template, so extra sheets would
            // follow the generated weeks in the output.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // Landscape and fit-to-width with tight cell padding for the Word export of the wide
            // week grid.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 1;
            WordOptions.CellPaddingRightPts = 1;
        }

        /// <summary>
        /// Icon shown for this template in the template picker.
        /// </summary>
        public override Image Icon => Resources.weekdaycolumn;

        /// <summary>
        /// Builds the output workbook; any exception is caught and shown through FormError, so a
        /// failure partway through leaves the sheets as they were at that moment.
        /// </summary>
        public override void Generate(Microsoft.Office.Interop.Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // The options are read before any worksheet work because the helper methods depend
                // on the fields assigned here.
                DateTime startDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                int numWeeks = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_WEEKS));
                _maxColumnsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_COLUMNS_PER_DAY));
                _maxAllDayRows = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ALL_DAY_ROWS));
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                _showTimeOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TIME_ON_SEPARATE_LINE));
                _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                _showLocationOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE));
                _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                _showTimedMultidayItemsInAllDayArea = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA));
                _blankLineAboveDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION));
                // Bold times apply only when start times are shown, even if the bold-times box is
                // ticked.
                _boldTimeText = (_showStartTime && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES)));
                _boldTitleText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLE));
                // Both flags are false for "Don't wrap text", which selects the plain mode in
                // PopulateAllDayCell.
                _wrapAllDayText = (GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT);
                _shrinkAllDayText = (GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT);
                // "Use default" does not parse as an integer, so it gives null and the per-item
                // font size is used; a value such as 9 overrides every item's size.
                if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out int overrideFontSize))
                    _overrideFontSize = overrideFontSize;
                else
                    _overrideFontSize = null;

                // Last day of the whole run. For example, 2 weeks from a Monday gives startDate + 13 days.
                DateTime endDate = startDate.AddDays(7 * numWeeks).AddDays(-1);

                // Timeslot range and length; labels run from FirstTimeslot up to but not including
                // LastTimeslot.
                TimeslotOptionData timeSlots = (TimeslotOptionData)GetTemplateOption(OPTION_TIMESLOTS);
                // Maps each timeslot start to its sheet row; unlike the two maps below it is not
                // cleared per week.
                var timeslotFirstCellRows = new Dictionary<TimeSpan, int>();
                // Maps each weekday to the column of its Date cell; timed items are placed by
                // offsetting from this column.
                var cellsToLeftOfDate = new Dictionary<DateTime, int>();
                // Maps each weekday to its Date name; dates missing from this map are treated as
                // weekend days in the all-day area.
                var dateCellMap = new Dictionary<DateTime, Name>();
                DateTime date = startDate;

                // Moves forward, not back: a Wednesday start becomes the following Monday.
                while (date.DayOfWeek != DayOfWeek.Monday)
                {
                    date = date.AddDays(1);
                }
                // Recomputed from that Monday; with 2 weeks it is the Monday plus 13 days, a
                // Sunday.
                endDate = date.AddDays(7 * numWeeks).AddDays(-1);
                // Friday of the first week.
                DateTime curEnd = date.AddDays(4);

                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Loads items from the user's start date (possibly before the Monday) through the
                // end of the last week.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                // Month abbreviation and day number, so each sheet is named after its Monday and
                // Friday.
                const string WORKSHEET_NAME_FORMAT = "MMM d";

                // The template is assumed to be the first sheet, as the worksheet-count warning
                // expects.
                Worksheet templateWorksheet = workbook.Sheets[1] as Worksheet;

                // Must happen before the copy loop so that each copied sheet carries the names
                // that the week loop reads through ws.Names.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, templateWorksheet);

                Worksheet lastWorksheet = templateWorksheet;
                Worksheet firstWorksheet = null;

                // Each copy is placed after the previous one, so after the loop the template is
                // sheet 1 and the weeks are sheets 2 to numWeeks + 1.
                for (int weekNum = 1; weekNum <= numWeeks; weekNum++)
                {
                    templateWorksheet.Copy(Type.Missing, lastWorksheet);

                    Worksheet ws = workbook.Sheets[weekNum + 1] as Worksheet;
                    ExcelUtils.SetWorkSheetName(workbook, ws, $"{date.ToString(WORKSHEET_NAME_FORMAT)} - {curEnd.ToString(WORKSHEET_NAME_FORMAT)}");
                    // Advances the naming dates by one week; date is reset before the fill loop.
                    date = date.AddDays(7);
                    curEnd = date.AddDays(4);
                    lastWorksheet = ws;
                }

                // A hidden scratch sheet at the end whose top-left cell is used by
                // WrapAllDayCellText to measure wrapped text height; it is deleted after all weeks
                // are done.
                Worksheet templateWorksheetCopy = workbook.Sheets.Add(After: workbook.Sheets[workbook.Sheets.Count]) as Worksheet;
                templateWorksheetCopy.Visible = XlSheetVisibility.xlSheetHidden;
                Range testCell = templateWorksheetCopy.Cells[1, 1] as Range;

                // Applied while the template still exists, since the template is deleted just
                // below.
                if (_wrapAllDayText)
                {
                    ExcelUtils.UpdateNormalStyle(workbook, templateWorksheet, _overrideFontSize, calendars);
                }

                // Removing the template shifts the week sheets to indices 1 to numWeeks, which the
                // fill loop relies on through Sheets[weekNum].
                templateWorksheet.Delete();

                status.EndOperation();

                // The remaining 40 percent of progress is split evenly; 4 weeks gives 10 percent
                // each on top of the 60 reached so far.
                double percentPerWeek = 40.0 / numWeeks;
                // Starts again from the user's date; the loop below moves it to Monday the same
                // way the naming pass did.
                date = startDate;

                for (int weekNum = 1; weekNum <= numWeeks; weekNum++)
                {
                    // Per-week maps are emptied so that Add does not throw on reused keys and old
                    // weeks do not leak in.
                    dateCellMap.Clear();
                    cellsToLeftOfDate.Clear();

                    // Ensure that the date is on Monday
                    DateTime startDateOfWeek = date.Date;
                    // For later weeks, date arrives here on the Saturday after the previous
                    // Friday, so this loop moves it to the next Monday.
                    while (startDateOfWeek.DayOfWeek != DayOfWeek.Monday)
                    {
                        startDateOfWeek = startDateOfWeek.AddDays(1);
                    }
                    curEnd = startDateOfWeek.AddDays(4);
                    date = startDateOfWeek; // Set date to Monday of the current week

                    // Week sheets are at indices 1 to numWeeks because the template was deleted.
                    Worksheet ws = workbook.Sheets[weekNum] as Worksheet;
                    status.StartOperation($"Processing {ws.Name}...", status.PercentComplete + percentPerWeek);

                    // Only the first week's sheet is remembered, so it can be activated at the
                    // end.
                    if (firstWorksheet == null)
                    {
                        firstWorksheet = ws; // Remember the first week's worksheet so it can be activated at the end.
                    }

                    Microsoft.Office.Interop.Excel.Names names = ws.Names;

                    for (int colIndex = 1; colIndex <= 5; colIndex++)
                    {
                        string dateNameText = $"Date{colIndex}";
                        string dayNameText = $"DayName{colIndex}";
                        // Both header cells receive the same DateTime; the template's cell
                        // formatting decides whether a date number or a day name is shown.
                        names.Item(dateNameText).RefersToRange.Value = date;
                        names.Item(dayNameText).RefersToRange.Value = date;
                        dateCellMap.Add(date, names.Item(dateNameText));
                        date = date.AddDays(1);
                    }

                    // DateRange is optional: a failed lookup is swallowed, and the label then goes
                    // to cell C1 (row 1, column 3).
                    Range dateRange = null;
                    try
                    {
                        dateRange = names.Item("DateRange").RefersToRange;
                    }
                    catch { }
                    if (dateRange == null)
                    {
                        dateRange = ws.Cells[1, 3];
                    }
                    if (dateRange != null)
                    {
                        // The year comparison uses endDate, the end of the whole run, not this
                        // week's Friday, so the start date shows its year only when that year
                        // differs from the run's final year.
                        dateRange.Value = startDateOfWeek.Year == endDate.Year ?
                            $"{startDateOfWeek.ToString("MMMM dd")} - {curEnd.ToString("MMMM dd, yyyy")}" :
                            $"{startDateOfWeek.ToString("MMMM dd, yyyy")} - {curEnd.ToString("MMMM dd, yyyy")}";
                    }

                    // Timeslot labels are written downward from this cell, one row per slot.
                    Range startTime = names.Item("StartTime").RefersToRange;
                    int timeslotRow = startTime.Row;
                    int timeslotColumn = startTime.Column;

                    // With slots from 8:00 to 17:00 and a one-hour length this writes nine rows,
                    // 8:00 through 16:00.
                    TimeSpan ts = timeSlots.FirstTimeslot;
                    // Set true at each slot and cleared when the template already holds a time
                    // there, so after the loop it reflects only the last slot row written.
                    bool are24HourDaysRequired = false;
                    while (ts < timeSlots.LastTimeslot)
                    {
                        Range c = ws.Cells[timeslotRow, timeslotColumn];
                        are24HourDaysRequired = true;
                        if (c.Value is double)
                        {
                            // Excel stores times as fractions of a day, so 0.5 becomes 12 hours,
                            // which falls in the accepted 0–24 range.
                            double cValue = Convert.ToDouble(c.Value) * 24;
                            if (cValue >= 0 && cValue <= 24)
                            {
                                are24HourDaysRequired = false;
                            }
                        }
                        else if (c.Value != null)
                        {
                            TimeSpan tsFromCell = new TimeSpan();
                            if (CalendarUtils.StringToTimeOfDay(Convert.ToString(c.Value), ref tsFromCell, false))
                            {
                                are24HourDaysRequired = false;
                            }
                        }

                        // The cell is switched to text format before writing, so the label string
                        // stays text instead of being converted to a time value.
                        if (c.NumberFormat != "@")
                            c.NumberFormat = "@";

                        DateTime timeslotTime = DateTime.Today + ts;
                        // "t" is the current culture's short-time pattern.
                        c.Value = timeslotTime.ToString("t");

                        if (!timeslotFirstCellRows.ContainsKey(ts))
                        {
                            timeslotFirstCellRows.Add(ts, timeslotRow);
                        }
                        // Afterwards timeslotRow is the first row below the written labels, where
                        // the trimming scan starts.
                        timeslotRow++;
                        ts += timeSlots.TimeslotLength;
                    }

                    // Remove leftover time slot rows from the template
                    if (!are24HourDaysRequired)
                    {
                        // Scans the rows below the written labels for leftover time labels in the
                        // template and records the first and last of them.
                        int firstExtraRow = -1;
                        int lastExtraRow = -1;
                        int firstColumn = timeslotColumn;
                        // Deletion spans from the time column to the DayName5 column, the right
                        // edge of the week grid.
                        int columnBounds = names.Item("DayName5").RefersToRange.Column;
                        // Stops at the first empty label cell, or when the row number passes the
                        // used range's row count.
                        while (timeslotRow <= ws.UsedRange.Rows.Count)
                        {
                            Range c = ws.Cells[timeslotRow, timeslotColumn];

                            if (c.Value is double)
                            {
                                if (firstExtraRow < 0)
                                    firstExtraRow = timeslotRow;
                                lastExtraRow = timeslotRow;
                            }
                            else if (c.Value != null)
                            {
                                TimeSpan tsFromCell = new TimeSpan();
                                if (CalendarUtils.StringToTimeOfDay(Convert.ToString(c.Value), ref tsFromCell, false))
                                {
                                    if (firstExtraRow < 0)
                                        firstExtraRow = timeslotRow;
                                    lastExtraRow = timeslotRow;
                                }
                            }
                            else
                            {
                                break;
                            }

                            timeslotRow++;
                        }

                        // A value of -1 means no leftover labels were found.
                        if (firstExtraRow > 0)
                        {
                            Range firstExtraCell = ws.Cells[firstExtraRow, firstColumn];
                            // With at least two leftover rows, all but the first are deleted and
                            // the first is cleared. Their height is then spread over the slot
                            // rows: 3 leftover rows of 15 pt give 45 pt, which adds 5 pt to each
                            // of nine slot rows.
                            if (lastExtraRow > firstExtraRow)
                            {
                                ((Range)ws.Range[ws.Cells[firstExtraRow + 1, firstColumn], ws.Cells[lastExtraRow, columnBounds]]).Delete(XlDeleteShiftDirection.xlShiftUp);
                                firstExtraCell.Value = null;
                                double totalHeight = (double)(firstExtraCell.Height * (lastExtraRow - firstExtraRow + 1));
                                Range sizeRange = (Range)ws.Range[startTime, ws.Cells[firstExtraRow - 1, firstColumn]];
                                // If changing the row height fails, the exception is swallowed and
                                // the rows keep their height.
                                try
                                {
                                    sizeRange.RowHeight += totalHeight / sizeRange.Rows.Count;
                                }
                                catch { }
                            }
                        }
                    }

                    // Find the first row of the all-day area
                    int row1 = ws.Names.Item("AllDayRow1").RefersToRange.Row;
                    // Rows from AllDayRow1 through the row above StartTime; AllDayRow1 at row 5
                    // and StartTime at row 9 give 4.
                    int allDayRows = (startTime.Row - 1) - row1 + 1;
                    // Inserts rowsToAdd + 1 rows starting two rows below AllDayRow1 and copies the
                    // second all-day row over them for formatting. With 4 rows and a maximum of 6,
                    // rows row1+2 to row1+4 are inserted.
                    if (_maxAllDayRows > allDayRows)
                    {
                        int rowsToAdd = _maxAllDayRows - allDayRows;
                        Range topRow = ((Range)ws.Cells[row1 + 2, 1]);
                        Range bottomRow = ((Range)ws.Cells[row1 + 2 + rowsToAdd, 1]);
                        ws.Range[topRow.EntireRow, bottomRow.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);

                        ((Range)ws.Cells[row1 + 1, 1]).EntireRow.Copy(ws.Range[((Range)ws.Cells[row1 + 2, 1]).EntireRow, ((Range)ws.Cells[row1 + 2 + rowsToAdd, 1]).EntireRow]);
                    }
                    else if (allDayRows > _maxAllDayRows)
                    {
                        // Deletes rowCount + 1 rows starting at the second all-day row, which is
                        // allDayRows minus the maximum: 10 rows with a maximum of 6 deletes 4.
                        // With exactly one row too many, rowCount is 0 and nothing is deleted.
                        int rowCount = allDayRows - _maxAllDayRows - 1;
                        if (rowCount > 0)
                        {
                            Range topRow = (Range)ws.Cells[row1 + 1, 1];
                            Range bottomRow = (Range)ws.Cells[row1 + 1 + rowCount, 1];
                            ws.Range[topRow.EntireRow, bottomRow.EntireRow].Delete();
                        }
                    }

                    Range date1 = names.Item("Date1").RefersToRange;
                    // Current width of one day in columns, taken from the distance between Date1
                    // and Date2.
                    int colOffset = names.Item("Date2").RefersToRange.Column - date1.Column;
                    // Inserts the missing columns three to the right of each Date cell; the Date
                    // name is re-read each pass because earlier insertions shift later days right.
                    // A width of 4 with a maximum of 6 inserts 2 columns per day, which makes the
                    // Date cells exactly _maxColumnsPerDay apart.
                    if (colOffset < this._maxColumnsPerDay)
                    {
                        for (int colIndex = 1; colIndex <= 5; colIndex++)
                        {
                            Range dateRangeItem = names.Item(string.Format("Date{0}", colIndex)).RefersToRange;

                            Range topRow = (Range)ws.Cells[1, dateRangeItem.Column + 3];
                            Range bottomRow = (Range)ws.Cells[1, dateRangeItem.Column + 2 + (_maxColumnsPerDay - colOffset)];
                            ws.Range[topRow.EntireColumn, bottomRow.EntireColumn].Insert(XlInsertShiftDirection.xlShiftToRight, XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                        }
                    }
                    else if (colOffset > this._maxColumnsPerDay)
                    {
                        for (int colIndex = 1; colIndex <= 5; colIndex++)
                        {
                            Range dateRangeItem = names.Item(string.Format("Date{0}", colIndex)).RefersToRange;

                            Range topRow = (Range)ws.Cells[1, dateRangeItem.Column + 2];
                            Range bottomRow = (Range)ws.Cells[1, dateRangeItem.Column + 1 + (colOffset - this._maxColumnsPerDay)];
                            ws.Range[topRow.EntireColumn, bottomRow.EntireColumn].Delete(XlInsertShiftDirection.xlShiftToRight);
                        }
                    }

                    // Only empty when the label loop wrote nothing; this loop uses <= so it also
                    // maps LastTimeslot.
                    if (timeslotFirstCellRows.Count == 0)
                    {
                        timeslotRow = startTime.Row;
                        timeslotColumn = startTime.Column;
                        ts = timeSlots.FirstTimeslot;
                        while (ts <= timeSlots.LastTimeslot)
                        {
                            timeslotFirstCellRows.Add(ts, timeslotRow);
                            timeslotRow++;
                            ts += timeSlots.TimeslotLength;
                        }
                    }

                    // Filled after the column insertions and deletions, so the stored columns
                    // match the final layout.
                    date = startDateOfWeek;
                    for (int colIndex = 1; colIndex <= 5; colIndex++)
                    {
                        string name = $"Date{colIndex}";
                        if (!cellsToLeftOfDate.ContainsKey(date))
                        {
                            cellsToLeftOfDate.Add(date, names.Item(name).RefersToRange.Column);
                        }
                        date = date.AddDays(1);
                    }

                    date = startDateOfWeek;
                    ts = timeSlots.FirstTimeslot;
                    var items = new List<IScheduleItem>();
                    // Lays out each weekday's timed items with DayColumn; the window ends one
                    // second before LastTimeslot on that date, so 17:00 gives 16:59:59.
                    while (date <= curEnd)
                    {
                        DateTime startDateTime = date.Date;
                        DateTime endDateTime = startDateTime.AddSeconds(-1) + timeSlots.LastTimeslot;
                        DayColumn dc = new DayColumn();
                        // The last argument is the inverse of the all-day option for timed
                        // multiday items.
                        dc.Initialize(calendars, date.Date + timeSlots.FirstTimeslot, endDateTime, timeSlots.TimeslotLength, this._maxColumnsPerDay, !_showTimedMultidayItemsInAllDayArea);
                        List<TimeSlotItem> dcItems = dc.TimeslotItems;
                        var timeslotItems = new List<TimeslotItemInfo>();
                        foreach (var item in dcItems)
                        {
                            // DayColumn positions are relative to the grid, so they are shifted by
                            // the StartTime row and the day's Date column; StartRow 2 and Height 3
                            // with StartTime at row 10 give rows 12 to 14.
                            var tsItemInfo = new TimeslotItemInfo() {
                                Item = item.Item,
                                FirstRow = startTime.Row + item.StartRow,
                                LastRow = startTime.Row + item.StartRow + item.Height - 1,
                                FirstCol = cellsToLeftOfDate[date] + item.StartColumn,
                                LastCol = cellsToLeftOfDate[date] + item.StartColumn + item.Width - 1
                            };
                            timeslotItems.Add(tsItemInfo);
                            // Collected for the legend built at the end of the week.
                            items.Add(tsItemInfo.Item);
                        }

                        foreach (var tsItemInfo in timeslotItems)
                        {
                            var calendarCell = new ScheduleItemCell();
                            // Here the flag in the position where PopulateAllDayArea passes
                            // _showDescription is false; the description is appended below
                            // instead, with its own blank-line option.
                            calendarCell.Initialize(tsItemInfo.Item, _timeFormat, _showStartTime, _showEndTime, _showLocation, false, false, _showTimeOnSeparateLine, _showLocationOnSeparateLine, _boldTimeText, _boldTitleText);

                            Range cell = ws.Range[ws.Cells[tsItemInfo.FirstRow, tsItemInfo.FirstCol], ws.Cells[tsItemInfo.LastRow, tsItemInfo.LastCol]] as Range;
                            // Unmerging first lets Merge form one block even if the range overlaps
                            // earlier merges.
                            cell.UnMerge();
                            cell.Merge();
                            ExcelUtils.ClearConditionalFormats(ws, cell, calendarCell);
                            string cellText = calendarCell.Text;
                            if (_showDescription && !string.IsNullOrWhiteSpace(tsItemInfo.Item.Description))
                            {
                                cellText += "\n";
                                if (_blankLineAboveDescription)
                                    cellText += "\n";
                                cellText += tsItemInfo.Item.Description;
                            }
                            cell.Value = cellText;
                            cell.VerticalAlignment = XlVAlign.xlVAlignTop;

                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);

                            // The item runs past the end of the grid, so its bottom edge is drawn
                            // dashed. Medium thickness is drawn medium there.
                            if (tsItemInfo.Item.EndDateTime > endDateTime)
                            {
                                cell.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDash;
                                if (calendarCell.Appearance.BorderThickness == BorderThicknessType.Medium)
                                    cell.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                                else
                                    cell.Borders[XlBordersIndex.xlEdgeBottom].Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                            }

                            // Font size precedence: the override, then the item's size if above 1,
                            // otherwise the template's size is kept.
                            if (_overrideFontSize != null)
                                cell.Font.Size = _overrideFontSize;
                            else if (calendarCell.Appearance.FontSize > 1)
                                cell.Font.Size = calendarCell.Appearance.FontSize;

                            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                                cell.Font.Name = calendarCell.Appearance.FontName;

                            cell.Font.Bold = calendarCell.Appearance.IsBold;
                            cell.Font.Italic = calendarCell.Appearance.IsItalic;
                            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
                            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

                            // Any other alignment value leaves the template's alignment in place.
                            switch (calendarCell.Appearance.HorizontalAlignment)
                            {
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Center:
                                    cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                    break;
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Left:
                                    cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                                    break;
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Right:
                                    cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                                    break;
                                default:
                                    break;
                            }

                            cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);

                            // Timed cells always wrap, whatever the all-day text behavior is.
                            cell.WrapText = true;
                            cell.ShrinkToFit = false;

                            if (_boldTimeText || _boldTitleText)
                                ExcelUtils.FormatCellText(cell);
                        }

                        date = date.AddDays(1);
                    }

                    // All-day items from the midnight of the map's first key through 23:59:59 four
                    // days later, which covers five days.
                    List<IScheduleItem> workWeekItems = calendars.GetItemsInRange(cellsToLeftOfDate.Keys.First().Date,
                        cellsToLeftOfDate.Keys.First().Date.AddDays(5).AddSeconds(-1),
                        false,
                        true,
                        true);
                    // Adds timed items whose start and end fall on different dates, searched over
                    // seven days, then re-sorts the combined list by the items' own ordering.
                    if (this._showTimedMultidayItemsInAllDayArea)
                    {
                        List<IScheduleItem> multidayItems = calendars.GetItemsInRange(cellsToLeftOfDate.Keys.First().Date,
                            cellsToLeftOfDate.Keys.First().Date.AddDays(7).AddSeconds(-1), true, false, true)
                            .Where(i => i.StartDateTime.Date != i.EndDateTime.Date).ToList();
                        workWeekItems.AddRange(multidayItems);
                        workWeekItems.Sort();
                    }
                    // Included so the legend also covers the all-day items.
                    items.AddRange(workWeekItems);

                    ExcelUtils.FitToPage(ws);
                    // Fills the all-day area only after the rows and columns are final, because it
                    // positions cells relative to the Date names.
                    PopulateAllDayArea(ws, testCell, startDateOfWeek, curEnd, dateCellMap, workWeekItems);
                    ExcelUtils.InsertLegend(names, workbook, items);
                    // Every week's mini calendar is based on the run's start date, not on that
                    // week's Monday.
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, startDate);

                    status.EndOperation();
                }

                // The scratch sheet is needed until the last week's all-day text has been
                // measured.
                templateWorksheetCopy.Delete();

                if (firstWorksheet != null)
                {
                    firstWorksheet.Activate();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Applies the item's border as a continuous line; it is skipped when the border color is
        /// fully transparent (alpha 0), rewritten only when the color or line style differs, and
        /// any failure is swallowed.
        /// </summary>
        private static void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                try
                {
                    int bColor = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                    if (cell.Borders.Color != bColor ||
                        cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                    {
                        cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                        cell.Borders.Color = bColor;
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Finds the first free row below a date's Date cell, checking only the Date column against
        /// populatedCells. It starts at the offset remembered for that date (1 by default) and
        /// tries offsets up to maxRows - 1, returning null when all are taken or when the date is
        /// not in the map. The stored offset always moves one past the row just checked, so later
        /// calls for the same date never return a row already handed out.
        /// </summary>
        private Range FindAvailableAllDayCell(Worksheet ws,
            Microsoft.Office.Interop.Excel.Names names,
            Dictionary<DateTime, Name> dateToNameMap,
            Dictionary<DateTime, int> dateToKnownOffsetMap,
            Dictionary<int, List<int>> populatedCells,
            DateTime date,
            int maxRows)
        {
            Range maxCell = null;
            if (dateToNameMap.ContainsKey(date))
            {
                Range range = dateToNameMap[date].RefersToRange;

                int rowOffset = 1;
                if (dateToKnownOffsetMap.ContainsKey(date))
                {
                    rowOffset = dateToKnownOffsetMap[date];
                }

                int curRow = range.Row;
                int curColumn = range.Column;
                // With maxRows 6, offsets 1 to 5 are tried, which are rows Date.Row + 1 to
                // Date.Row + 5.
                while (maxCell == null && rowOffset < maxRows)
                {
                    curRow = range.Row + rowOffset;
                    // Check if previous cell assignments matches column -
                    // it is possible that a previous column contains overlapping items
                    if (!populatedCells.ContainsKey(curRow) || !populatedCells[curRow].Contains(curColumn))
                    {
                        maxCell = ws.Cells[curRow, curColumn];
                    }

                    rowOffset++;

                    if (!dateToKnownOffsetMap.ContainsKey(date))
                    {
                        dateToKnownOffsetMap.Add(date, rowOffset);
                    }
                    else
                    {
                        dateToKnownOffsetMap[date] = rowOffset;
                    }
                }
            }

            return maxCell;
        }


        /// <summary>
        /// Places each all-day item across the weekdays it covers, as a merged block
        /// _maxColumnsPerDay columns wide per day. Items that find no free row go into per-date
        /// overflow cells, which are filled with the item or a "+N more" summary after all items
        /// are placed.
        /// </summary>
        private void PopulateAllDayArea(Worksheet ws, Range testCell, DateTime firstVisibleDate, DateTime lastVisibleDate, Dictionary<DateTime, Name> dateToNameMap, List<IScheduleItem> items)
        {
            // Maps each row to its occupied columns; it is shared with FindAvailableAllDayCell and
            // WrapAllDayCellText so that blocks do not overlap.
            var populatedCells = new Dictionary<int, List<int>>();
            var moreItems = new Dictionary<DateTime, MoreItemInfo>();
            var dateToKnownOffsetMap = new Dictionary<DateTime, int>();
            Microsoft.Office.Interop.Excel.Names names = ws.Names;
            foreach (var item in items)
            {
                try
                {
                    var calendarCell = new ScheduleItemCell();
                    calendarCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, _showDescription, false, _showTimeOnSeparateLine, _showLocationOnSeparateLine, false, _boldTitleText);
                    // Walks the item day by day from its start date to its end date.
                    DateTime critDate = item.StartDateTime.Date;
                    Microsoft.Office.Interop.Excel.Range cell = null;
                    Name resolvedDataName = null;
                    // cellRow of -1 means no block is open yet for this item; lastColIndex is the
                    // right edge of the open block.
                    int lastColIndex = -1;
                    int cellRow = -1;
                    int columnIndex = -1;
                    while (critDate <= item.EndDateTime.Date)
                    {
                        // Dates missing from the map are skipped, which also covers weekdays
                        // outside this week.
                        if (!dateToNameMap.TryGetValue(critDate, out resolvedDataName))
                        {
                            // This is a weekend date
                            critDate = critDate.AddDays(1);
                            continue;
                        }
                        else
                        {
                            // A date whose column is not to the right of the current block starts
                            // a new block.
                            if (resolvedDataName.RefersToRange.Column <= columnIndex)
                            {
                                columnIndex = resolvedDataName.RefersToRange.Column;
                                cellRow = -1;
                            }

                            bool findRightMostCell = false;
                            if (cellRow == -1)
                            {
                                // This is the first date in the week - so this is the left-most range
                                cell = FindAvailableAllDayCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, critDate, this._maxAllDayRows);

                                // No free row: the item goes to the overflow cell at Date.Row +
                                // _maxAllDayRows. cellRow stays -1, so the next date tries again
                                // to open a block for the item.
                                if (cell == null)
                                {
                                    cell = ws.Cells[resolvedDataName.RefersToRange.Row + this._maxAllDayRows, resolvedDataName.RefersToRange.Column];
                                    if (!moreItems.TryGetValue(critDate, out MoreItemInfo moreItemInfo))
                                    {
                                        // The overflow cell is cleared only the first time a date
                                        // overflows; later items are added to the same entry.
                                        cell.Value = "";
                                        moreItems.Add(critDate, new MoreItemInfo(cell, calendarCell));
                                    }
                                    else
                                    {
                                        moreItemInfo.Items.Add(calendarCell);
                                    }

                                    if (!populatedCells.ContainsKey(cell.Row))
                                    {
                                        populatedCells.Add(cell.Row, new List<int>());
                                    }
                                    populatedCells[cell.Row].Add(cell.Column);

                                    critDate = critDate.AddDays(1);
                                    continue;
                                }
                                else
                                {
                                    columnIndex = cell.Column;
                                    int firstCol = columnIndex;
                                    // Starting at Date column 3 with 6 columns per day, the block
                                    // covers columns 3 to 8.
                                    lastColIndex = columnIndex + this._maxColumnsPerDay - 1;
                                    if (!populatedCells.ContainsKey(cell.Row))
                                    {
                                        populatedCells.Add(cell.Row, new List<int>());
                                    }
                                    for (int col = firstCol; col <= lastColIndex; col++)
                                    {
                                        populatedCells[cell.Row].Add(col);
                                    }

                                    cell = (ws.Range[cell, ws.Cells[cell.Row, lastColIndex]] as Range);
                                    cell.UnMerge();
                                    cell.Merge();
                                }
                            }
                            else if (cell != null)
                            {
                                // This date is further to the right.  So continue the cell range to the right.
                                int firstCol = lastColIndex + 1;
                                lastColIndex = firstCol + this._maxColumnsPerDay - 1;
                                columnIndex = firstCol;
                                for (int col = firstCol; col <= lastColIndex; col++)
                                {
                                    populatedCells[cell.Row].Add(col);
                                }

                                Range r2 = ws.Cells[cell.Row, lastColIndex];

                                cell = (ws.Range[cell, r2] as Range);
                                cell.UnMerge();
                                cell.Merge();
                                findRightMostCell = true;
                                UpdateBorder(calendarCell, cell);
                            }

                            if (cell == null)
                                break;

                            // Text and formatting are written only when a block starts; extensions
                            // only re-merge and redraw the border.
                            if (!findRightMostCell)
                            {
                                cellRow = cell.Row;
                                // This date is the far-left date - so populate the "All Day" cell text.
                                this.PopulateAllDayCell(calendarCell, cell);
                            }

                            // Wrapping is measured once the block is complete, at the item's last
                            // date or at Friday for items running past the week.
                            if (_wrapAllDayText &&
                                (critDate == lastVisibleDate || critDate == item.EndDateTime.Date)) // Wrap the All Day text for the last visible date also
                            {
                                // True only for the final item in the list, which lets the wrap
                                // reach the overflow row.
                                bool lastItem = (items.Last() == item);
                                cell = WrapAllDayCellText(ws, testCell, populatedCells, calendarCell, cell, resolvedDataName, cell.Column, cell.Column + cell.Columns.Count - 1, lastItem);
                            }

                            critDate = critDate.AddDays(1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // A date with one overflow item shows that item normally; with more it shows "+N
            // more", and a cell comment lists their texts with the <b> tags removed.
            foreach (var moreItem in moreItems.Values)
            {
                Range cell = moreItem.Cell;
                int moreItemsCount = moreItem.Items.Count;
                if (moreItemsCount == 1)
                {
                    this.PopulateAllDayCell(moreItem.Items[0], cell);
                    cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else
                {
                    string tooltipText = "";
                    foreach (var item in moreItem.Items)
                    {
                        if (!string.IsNullOrEmpty(item.Text))
                        {
                            tooltipText += item.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                        }
                    }

                    tooltipText = tooltipText.Trim();
                    cell.Value = $"+{moreItemsCount} more";
                    cell.ClearComments();
                    Comment comment = cell.AddComment(tooltipText);
                    comment.Shape.TextFrame.AutoSize = true;
                    // Caps the comment width at 400 while keeping its area; a 600 × 50 box becomes
                    // 400 × 75.
                    if (comment.Shape.Width > 400)
                    {
                        float area = comment.Shape.Width * comment.Shape.Height;
                        comment.Shape.Width = 400;
                        comment.Shape.Height = area / 400;
                    }

                    // Overflow cells are marked as occupied so that wrapped blocks above them stop
                    // short of them.
                    if (!populatedCells.ContainsKey(cell.Row))
                    {
                        populatedCells.Add(cell.Row, new List<int>());
                    }
                    populatedCells[cell.Row].Add(cell.Column);
                }
            }
        }

        /// <summary>
        /// Writes an all-day item's text and styling into a cell or merged block and adds its
        /// tooltip as a comment when it differs from the text. It then applies the wrap, shrink or
        /// plain behavior chosen in Generate.
        /// </summary>
        private void PopulateAllDayCell(ScheduleItemCell calendarCell, Range cell)
        {
            cell.Value = calendarCell.Text;
            if (_overrideFontSize != null)
                cell.Font.Size = _overrideFontSize;
            else if (calendarCell.Appearance.FontSize > 1)
                cell.Font.Size = calendarCell.Appearance.FontSize;

            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                cell.Font.Name = calendarCell.Appearance.FontName;

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

            // Unlike timed cells, only the bold-title setting triggers this, because all-day items
            // are initialized with bold times off.
            if (_boldTitleText)
                ExcelUtils.FormatCellText(cell);

            switch (calendarCell.Appearance.HorizontalAlignment)
            {
                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Center:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    break;
                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Left:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    break;
                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Right:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    break;
                default:
                    break;
            }
            cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            UpdateBorder(calendarCell, cell);

            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                // The comment goes on the top-left cell, since a merged block shows comments on
                // its first cell.
                Range rowCell = cell.Worksheet.Cells[cell.Row, cell.Column];
                rowCell.ClearComments();
                Comment comment = rowCell.AddComment(calendarCell.Tooltip);
                comment.Shape.TextFrame.AutoSize = true;
                if (comment.Shape.Width > 400)
                {
                    float area = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = area / 400;
                }
            }

            if (_wrapAllDayText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            }
            else if (_shrinkAllDayText)
            {
                cell.WrapText = false;
                cell.ShrinkToFit = true;
            }
            else
            {
                cell.WrapText = false;
                cell.ShrinkToFit = false;
            }
        }

        /// <summary>
        /// Measures how tall the item's text needs to be by copying it into the scratch cell with
        /// the same font and the block's width, then autofitting that row. It then merges extra
        /// rows below the block, limited by the all-day area and by cells already occupied, and
        /// returns the possibly taller range.
        /// </summary>
        private Range WrapAllDayCellText(Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell, Range cell, Name resolvedDataName, int startCol, int endCol, bool isLastItem)
        {
            if (this._wrapAllDayText && cell?.Value != null && resolvedDataName != null)
            {
                testCell.Value = calendarCell.Text;
                if (_overrideFontSize != null)
                    testCell.Font.Size = _overrideFontSize;
                else if (calendarCell.Appearance.FontSize > 1)
                    testCell.Font.Size = calendarCell.Appearance.FontSize;

                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                    testCell.Font.Name = calendarCell.Appearance.FontName;

                var totalColumns = endCol - startCol + 1;
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;

                ExcelUtils.FormatCellText(testCell);
                Range cellRange = cell;

                // When a multi-column range's columns differ in width, Excel does not return a
                // double, so the first cell's width is used and multiplied by the column count.
                if (!(cellRange.ColumnWidth is double))
                {
                    cellRange = cell[1, 1] as Range;
                }

                if (cellRange.ColumnWidth is double)
                {
                    try
                    {
                        // Starts from the estimated width in character units, capped at 250, then
                        // widens by 0.5 until the scratch cell's point width reaches the block's
                        // point width.
                        testCell.ColumnWidth = Math.Min((double)cellRange.ColumnWidth * totalColumns, 250);
                        while (testCell.ColumnWidth < 250 && testCell.Width < (ReferenceEquals(cellRange, cell) ? cellRange.Width : cellRange.Width * totalColumns))
                        {
                            testCell.ColumnWidth = (double)testCell.ColumnWidth + 0.5;
                        }
                    }
                    catch
                    {
                        // If measuring fails, the block is returned unchanged.
                        return cell;
                    }
                }
                else
                {
                    return cell;
                }
                testCell.WrapText = true;
                testCell.EntireRow.AutoFit();
                double totalHeight = Convert.ToDouble(testCell.Height);
                double singleCellHeight = Convert.ToDouble(cell.Height);
                if (totalHeight > singleCellHeight)
                {
                    double heightRatio = (totalHeight / singleCellHeight);
                    // A 45 pt text height over a 15 pt row gives a ratio of 3.0, rounded down to
                    // 3, which means 2 extra rows. A fractional part above WRAP_FUDGE_FACTOR
                    // rounds up instead.
                    int rowOffset = Convert.ToInt32((heightRatio - Math.Truncate(heightRatio)) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(heightRatio) : Math.Floor(heightRatio)) - 1;
                    // The bottom limit is the overflow row; items other than the last stop one row
                    // above it so the overflow row stays free.
                    int rowBounds = resolvedDataName.RefersToRange.Row + _maxAllDayRows;
                    if (!isLastItem)
                        rowBounds--;
                    if (cell.Row + rowOffset > rowBounds)
                    {
                        rowOffset = rowBounds - cell.Row;
                    }
                    // The first occupied cell within the block's columns limits rowOffset to the
                    // rows above it. Shrinking rowOffset also ends the outer loop, because its
                    // bound drops below the next row.
                    for (int row = cell.Row + 1; row <= cell.Row + rowOffset; row++)
                    {
                        if (populatedCells.ContainsKey(row))
                        {
                            for (int col = startCol; col <= endCol; col++)
                            {
                                if (populatedCells[row].Contains(col))
                                {
                                    rowOffset = row - cell.Row - 1;
                                    break;
                                }
                            }
                        }
                    }

                    // Reserves the new rows in populatedCells before re-merging, so later items
                    // and FindAvailableAllDayCell skip them.
                    if (rowOffset > 0)
                    {
                        for (int row = cell.Row + 1; row <= cell.Row + rowOffset; row++)
                        {
                            if (!populatedCells.ContainsKey(row))
                            {
                                populatedCells.Add(row, new List<int>());
                            }
                            for (int col = startCol; col <= endCol; col++)
                            {
                                populatedCells[row].Add(col);
                            }
                        }

                        // Re-do the cell
                        Range r2 = ws.Cells[cell.Row + rowOffset, endCol];
                        cell = ws.Range[cell, r2];
                        cell.UnMerge();
                        cell.Merge();
                        cell.VerticalAlignment = XlVAlign.xlVAlignTop;

                        UpdateBorder(calendarCell, cell);
                    }
                }
            }

            return cell;
        }
    }
}
