/*
 * Generates a printable day planner in an Excel workbook, with one worksheet per day, from a
 * template sheet. On that sheet the named cells Date, AllDayRow1, StartTime and StartCalendar mark
 * where the date title, all-day area, time labels and calendar columns go. The constructor
 * registers the user options, Word page settings and template validation rules. Generate then
 * reads the options into instance fields, loads calendar data for the whole date range, copies the
 * template once per day, deletes the original and rebuilds each copy in turn: relabelled
 * timeslots, a resized all-day area, one column block per selected calendar, merged cells for
 * timed items, and stacked all-day items with a "+N more" overflow row. The all-day helpers share
 * per-call dictionaries of occupied cells and use a hidden scratch cell to measure how many rows
 * wrapped text needs.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.Templates.SingleDayTemplateNoOverlay
{
    /// <summary>
    /// The export attributes make the class discoverable as an ITemplate through MEF, and the Style
    /// metadata repeats the same text that STYLE passes to the base constructor.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Day - 1 Day/Page Without Overlay")]
    public class SingleDayTemplateNoOverlay : TemplateBase
    {
        /// <summary>
        /// Style name handed to TemplateBase; it must stay equal to the ExportMetadata value above
        /// for the two to describe the same template.
        /// </summary>
        static string STYLE = "Day - 1 Day/Page Without Overlay";

        /// <summary>
        /// Each option string below is the name under which an option is registered in the
        /// constructor and read back with GetTemplateOption in Generate, so renaming one changes
        /// both ends. The text-behaviour values are compared with the selected value by string
        /// equality, while "Use default" is recognised only because it does not parse as an
        /// integer.
        /// </summary>
        static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        static string OPTION_MAX_ALL_DAY_ROWS = "Max. all-day rows:";
        static string OPTION_MAX_COLUMNS = "Max. columns per calendar:";
        static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        static string OPTION_SHOW_DESCRIPTION = "Show description";
        static string OPTION_SHOW_END_TIME = "Show end time";
        static string OPTION_SHOW_LOCATION = "Show location";
        static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        static string OPTION_SHOW_START_TIME = "Show start time";
        static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        static string OPTION_START_DATE = "Start date:";
        static string OPTION_TEXT_BEHAVIOR = "All-day area text behavior:";
        static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        static string OPTION_TIME_FORMAT = "Time format:";
        static string OPTION_TIMESLOTS = "Timeslots:";
        static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        static string OPTION_USE_BOLD_TITLE = "Use bold text for item titles";

        /// <summary>
        /// Option values cached by Generate for use by the all-day helpers. Generate assigns every
        /// one of these fields before building any sheet, so the initializers only matter for code
        /// that runs before Generate.
        /// </summary>
        private bool _boldTimeText;
        private bool _boldTitleText;
        /// <summary>
        /// Null means item cells take the calendar's own font size, or keep their existing size
        /// when that is 1 or less. A number replaces the size in timed cells, all-day cells and the
        /// measuring cell alike.
        /// </summary>
        private int? _overrideFontSize;
        private bool _showEndTime;
        private bool _shrinkAllDayText;
        private TimeFormat _timeFormat;
        private bool _blankLineAboveDescription = true;
        /// <summary>
        /// Row count of the all-day area including its last row, which PopulateAllDayArea keeps for
        /// the overflow entry unless the last item's wrapped text extends into it.
        /// </summary>
        private int _maxAllDayRows = 6;
        /// <summary>
        /// Width in worksheet columns of each calendar's block; every column offset in Generate and
        /// the all-day helpers steps by this value.
        /// </summary>
        private int _maxColumnsPerDay = 6;
        private bool _showDescription = true;
        private bool _showLocation = true;
        private bool _showLocationOnSeparateLine = true;
        private bool _showStartTime = true;
        private bool _showTimeOnSeparateLine = true;
        private bool _wrapAllDayText = true;

        /// <summary>
        /// Registers the options with their defaults and allowed values, configures the Word output
        /// and adds the rules that check the template sheet before anything is generated.
        /// </summary>
        public SingleDayTemplateNoOverlay()
            : base(STYLE)
        {
            DateTime today = DateTime.Today;
            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, today, false));
            // Number of days defaults to 1; Generate copies the template sheet once per day, so
            // this value is also the number of day sheets produced.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_DAYS, 1, 1, 180));
            TemplateOptions.Add(new TemplateOptionTimeslots(OPTION_TIMESLOTS, new TimeslotOptionData()));
            // Max. columns defaults to 4 here, not to the field's 6, and Max. all-day rows
            // defaults to 6; Generate reads both before any sheet is built.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_COLUMNS, 4, 2, 16));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ALL_DAY_ROWS, 6, 3, 60));
            // The default is the wrap choice; Generate sets its two flags by comparing the
            // selection with the wrap and shrink strings, so the don't-wrap choice is the case
            // where neither matches.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }));
            // The first entry is text while the rest are integers; Generate converts the selection
            // to a string and parses it, so any number becomes the font override and "Use default"
            // clears it.
            TemplateOptions.Add(new TemplateOptionComboBox
                (
                    OPTION_ITEM_FONT_SIZE,
                    OPTION_ITEM_FONT_SIZE_DEFAULT,
                    new object[]
                    {
                        OPTION_ITEM_FONT_SIZE_DEFAULT,
                        5,
                        6,
                        7,
                        8,
                        9,
                        10,
                        11,
                        12,
                        14,
                        16,
                        18,
                        20,
                        22,
                        24,
                        26,
                        28,
                        30
                    }
                ));
            // TimeFormat.Standard is the default; Generate casts the value back to TimeFormat and
            // passes it to every ScheduleItemCell, while the timeslot labels themselves use the
            // culture's short time pattern.
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true));
            // End time, separate-line time and bold times name the start-time option as their
            // fourth argument, and the location and description sub-options name their parent
            // option the same way.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIME_ON_SEPARATE_LINE, true, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, true, true, OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, true, OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLE, false));

            // Word output: landscape, no auto-fit to the page width, 2-point padding on the left
            // and right of cells and none at top and bottom.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = false;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;

            // The four name rules are errors because Generate dereferences each of these names on
            // every day sheet without checking that it exists.
            ValidationRules.Add(new NamedCellValidation("AllDayRow1", "This name is used to determine where the all-day area begins. The name should reference the top-left cell in the area where all-day items are to be listed.", ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Date", "This name is used to determine where the date title is to be placed.", ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("StartTime", "This name is used to determine where the time slots begin. The name should reference the cell where the first time slot label is to be placed, such as 7:00 AM.", ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("StartCalendar", "This name is used to determine where the calendar columns start.", ValidationResultType.Error));
            ValidationRules.Add(new CellPositionValidation("StartCalendar", Direction.Right, new string[] { "AllDayRow1" }, "The calendar name must be in the same column that associated items will appear.", ValidationResultType.Error));
            // AllDayRow1 must sit at least three rows above StartTime; Generate derives the
            // template's all-day row count from the distance between these two names.
            ValidationRules.Add(new CellOffsetValidation("AllDayRow1", 3, Direction.Below, "StartTime", "The all-day area must be above the time slot area, with at least 3 rows in the all-day area.", ValidationResultType.Error));
            // Only Sheets[1] is copied as the template, so other worksheets are carried into the
            // output unchanged; this rule only warns about them.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire 1-day template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));
        }

        /// <summary>
        /// Picture for this template taken from the assembly's embedded resources.
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get { return Pribedex.PrintableCal.Addins.Templates.SingleDayTemplateNoOverlay.Properties.Resources.singledaywithoutoverlay; }
        }

        /// <summary>
        /// Runs the build in a fixed order: read options, load calendar data for the full range,
        /// create and name one copy per day, add the hidden measuring sheet, delete the template,
        /// then fill each day sheet. Any exception is shown through FormError and not rethrown, so
        /// the caller sees a normal return and the workbook keeps whatever sheets existed at the
        /// point of failure.
        /// </summary>
        public override void Generate(Microsoft.Office.Interop.Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                DateTime startDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                // Number of days drives the data range loaded, the number of template copies and
                // the fill loop alike.
                int numDays = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));
                _maxColumnsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_COLUMNS)); // Max. columns per calendar:
                _maxAllDayRows = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ALL_DAY_ROWS)); // Max. all-day rows:
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT); // Time format:
                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                _showTimeOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TIME_ON_SEPARATE_LINE));
                _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                _showLocationOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE));
                _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                _blankLineAboveDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION));
                // Bold times depend on start times being shown; with start times off this stays
                // false even if the bold-times box is checked.
                _boldTimeText = _showStartTime && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _boldTitleText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLE));
                // Both flags read the same option: "Wrap text" sets only the first, "Shrink text
                // to fit" only the second, and "Don't wrap text" leaves both false, which
                // PopulateAllDayCell treats as neither wrapping nor shrinking.
                _wrapAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                _shrinkAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;

                int itemSize;
                // Convert.ToString turns an integer selection such as 12 into "12", which parses;
                // "Use default" fails to parse, so the override becomes null.
                if (Int32.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out itemSize))
                {
                    _overrideFontSize = itemSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                TimeslotOptionData timeslotData = (TimeslotOptionData)GetTemplateOption(OPTION_TIMESLOTS);

                // Maps each timeslot offset to the worksheet row holding its label; it is filled
                // while labelling the first day sheet, and later days find the keys already
                // present.
                Dictionary<TimeSpan, int> knownRowsForTimeslot = new Dictionary<TimeSpan, int>();
                DateTime currDate = startDate;

                status.StartOperation("Retrieving data from calendar sources...", 50);
                // The end bound is one second before midnight after the last day: a start of Mar 1
                // with 3 days gives Mar 3 23:59:59, so one load covers every day sheet.
                calendars.Initialize(startDate, startDate.AddDays(numDays).AddSeconds(-1), status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);
                string dayFormat = "MMM d";
                Microsoft.Office.Interop.Excel.Worksheet templateSheet = workbook.Sheets[1];
                // Runs before any copy is made; each day sheet later looks up Date, AllDayRow1,
                // StartTime and StartCalendar through its own Names collection.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, templateSheet);
                // lastSheetBeforeCopy marks where the next copy goes; firstDayWorksheet is only
                // set in the fill loop and activated at the end.
                Microsoft.Office.Interop.Excel.Worksheet lastSheetBeforeCopy = templateSheet;
                Microsoft.Office.Interop.Excel.Worksheet firstDayWorksheet = null;
                // Each pass places a copy after the previous copy, so with the template at
                // position 1 the copy for day n lands at position n + 1 and the sheets stay in
                // date order.
                for (int copyNum = 1; copyNum <= numDays; copyNum++)
                {
                    templateSheet.Copy(Type.Missing, lastSheetBeforeCopy);

                    Microsoft.Office.Interop.Excel.Worksheet copiedWorksheet = workbook.Sheets[copyNum + 1];
                    // Sheet names use the "MMM d" pattern of the current culture, such as "Mar 1"
                    // in English.
                    ExcelUtils.SetWorkSheetName(workbook, copiedWorksheet, currDate.ToString(dayFormat));
                    currDate = currDate.AddDays(1);

                    lastSheetBeforeCopy = copiedWorksheet;
                }

                // Add a hidden worksheet whose first cell is used to measure all-day item text; it is deleted at the end.
                Microsoft.Office.Interop.Excel.Worksheet testSheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                testSheet.Visible = XlSheetVisibility.xlSheetHidden;
                Microsoft.Office.Interop.Excel.Range testCell = (Microsoft.Office.Interop.Excel.Range)(testSheet.Cells[1, 1]);

                // Called only when all-day text wraps, and it has to run before the template sheet
                // is deleted below, because that sheet is one of its arguments.
                if (_wrapAllDayText)
                {
                    ExcelUtils.UpdateNormalStyle(workbook, templateSheet, _overrideFontSize, calendars);
                }

                // Done with the template.
                templateSheet.Delete();

                status.EndOperation();

                // Splits the last 40 percent of progress into steps: numDays times four per
                // selected calendar. For example, 2 days and 3 calendars give 40 / 2 / 12, about
                // 1.67 points per status step.
                double progressPerDisplayedCalendar = 40.0 / numDays / Convert.ToDouble(calendars.SelectedCalendars.Count * 4);

                currDate = startDate;
                // Fills the day sheets in order; they now occupy positions 1 to numDays, because
                // the template has been deleted and the measuring sheet sits after them.
                for (int currDayNum = 1; currDayNum <= numDays; currDayNum++)
                {
                    Microsoft.Office.Interop.Excel.Worksheet currWorksheet = workbook.Sheets[currDayNum];
                    Microsoft.Office.Interop.Excel.Names names = currWorksheet.Names;

                    if (firstDayWorksheet == null)
                    {
                        // Save a reference to the first worksheet so it can be activated at the end of processing.
                        firstDayWorksheet = currWorksheet;
                    }

                    // The date title is a required cell, so there's no need for validation here.
                    string dateKey = "Date";

                    // Writes the DateTime itself, so the template's number format on the Date cell
                    // decides how the date title is shown.
                    names.Item(dateKey).RefersToRange.Value = currDate;

                    Microsoft.Office.Interop.Excel.Name allDayRow1 = names.Item("AllDayRow1");

                    Microsoft.Office.Interop.Excel.Range startTimeRange = names.Item("StartTime").RefersToRange;
                    int startRowTimeslot = startTimeRange.Row;
                    int startColTimeslot = startTimeRange.Column;

                    TimeSpan addToStartTime = timeslotData.FirstTimeslot;

                    // Rewrites the timeslot labels from FirstTimeslot up to, but not including,
                    // LastTimeslot, one row each; 8:00 to 17:00 in hourly slots writes nine
                    // labels, 8:00 through 16:00. The flag is reset on every pass, so afterwards
                    // it reflects only the last label cell overwritten: false when that cell held
                    // a number from 0 to 1 day or text that parses as a time.
                    bool are24HourDaysRequired = false;
                    int startColDate = names.Item(dateKey).RefersToRange.Column;

                    while (addToStartTime < timeslotData.LastTimeslot)
                    {
                        Microsoft.Office.Interop.Excel.Range timeCell = currWorksheet.Cells[startRowTimeslot, startColTimeslot];
                        are24HourDaysRequired = true;

                        if (timeCell.Value is double)
                        {
                            // Excel stores a time of day as a fraction of a day, so multiplying by
                            // 24 gives hours; 0.5 becomes 12.0 and passes the 0 to 24 check.
                            double hours = Convert.ToDouble(timeCell.Value) * 24;
                            if (hours >= 0 && hours <= 24)
                            {
                                are24HourDaysRequired = false;
                            }
                        }
                        else if (timeCell.Value != null)
                        {
                            TimeSpan st = default(TimeSpan);
                            // Only the return value matters here, as a yes or no on whether the
                            // text is a time of day; the parsed value in st is not used.
                            if (CalendarUtils.StringToTimeOfDay(timeCell.Value.ToString(), ref st, false))
                            {
                                are24HourDaysRequired = false;
                            }
                        }

                        // Setting text format before writing keeps the label a plain string, so
                        // Excel does not turn it back into a numeric time.
                        if (timeCell.NumberFormat != "@")
                        {
                            // Force text formatting on the time cells in case there is no time range specified.
                            timeCell.NumberFormat = "@";
                        }

                        // Adding the offset to today's date only gives ToString a DateTime to
                        // format; "t" is the culture's short time pattern, such as "8:00 AM" in
                        // en-US, regardless of the Time format option.
                        DateTime testTime = DateTime.Today + addToStartTime;
                        timeCell.Value = testTime.ToString("t");

                        if (!knownRowsForTimeslot.ContainsKey(addToStartTime))
                        {
                            knownRowsForTimeslot.Add(addToStartTime, startRowTimeslot);
                        }

                        startRowTimeslot = startRowTimeslot + 1;
                        addToStartTime += timeslotData.TimeslotLength;
                    }

                    // When the last overwritten label was a real time, the template may hold more
                    // time labels below the new range; this block finds them so the surplus rows
                    // can be removed.
                    if (!are24HourDaysRequired)
                    {
                        int firstRemainingTimeslotRow = -1;
                        int lastRemainingTimeslotRow = -1;

                        int firstColTimeslot = startColTimeslot;
                        int lastColTimeslot = currWorksheet.UsedRange.Columns.Count;

                        // Scans down from the row after the new labels until the first empty label
                        // cell. Numeric or time-parsable cells extend the first and last remaining
                        // span, while other non-empty text is passed over without ending the scan.
                        // The upper bound is re-read from UsedRange on each pass.
                        for (
                            int afterLastSlotRow = startRowTimeslot;
                            afterLastSlotRow <= currWorksheet.UsedRange.Rows.Count;
                            afterLastSlotRow++)
                        {
                            Microsoft.Office.Interop.Excel.Range potentialTimeCell = currWorksheet.Cells[afterLastSlotRow, startColTimeslot];

                            if (potentialTimeCell.Value is double)
                            {
                                if (firstRemainingTimeslotRow < 0)
                                {
                                    firstRemainingTimeslotRow = afterLastSlotRow;
                                    lastRemainingTimeslotRow = afterLastSlotRow;
                                }
                                else
                                {
                                    lastRemainingTimeslotRow = afterLastSlotRow;
                                }
                            }
                            else if (potentialTimeCell.Value != null)
                            {
                                TimeSpan remainingTime = default(TimeSpan);
                                if (CalendarUtils.StringToTimeOfDay(potentialTimeCell.Value.ToString(), ref remainingTime, false))
                                {
                                    if (firstRemainingTimeslotRow < 0)
                                    {
                                        firstRemainingTimeslotRow = afterLastSlotRow;
                                        lastRemainingTimeslotRow = afterLastSlotRow;
                                    }
                                    else
                                    {
                                        lastRemainingTimeslotRow = afterLastSlotRow;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Example: leftover labels in rows 20 to 24 cause rows 21 to 24 to be
                        // deleted between the label column and the last-column value, shifting
                        // cells up, and leave row 20 with an empty label. A single leftover row is
                        // neither deleted nor cleared.
                        if (firstRemainingTimeslotRow > 0)
                        {
                            if (lastRemainingTimeslotRow > firstRemainingTimeslotRow)
                            {
                                currWorksheet
                                    .Range
                                    [
                                        currWorksheet.Cells[firstRemainingTimeslotRow + 1, firstColTimeslot],
                                        currWorksheet.Cells[lastRemainingTimeslotRow, lastColTimeslot]
                                    ]
                                    .Delete(XlDeleteShiftDirection.xlShiftUp);
                            }

                            // Clear the label of the first remaining time slot
                            Microsoft.Office.Interop.Excel.Range firstRemainingTimeCell = currWorksheet.Cells[firstRemainingTimeslotRow, firstColTimeslot];
                            if (lastRemainingTimeslotRow > firstRemainingTimeslotRow)
                            {
                                firstRemainingTimeCell.Value = null;
                            }
                        }
                    }

                    // Determine all-day template area size.
                    int allDayRow1Row = currWorksheet.Names.Item("AllDayRow1").RefersToRange.Row;
                    // The all-day area runs from AllDayRow1 to the row above StartTime, so its
                    // height is the difference of the two rows; AllDayRow1 in row 4 and StartTime
                    // in row 8 give 4 rows.
                    int rowsInTemplate = startTimeRange.Row - 1 - allDayRow1Row + 1;
                    if (_maxAllDayRows > rowsInTemplate)
                    {
                        // Replicate rows between allDayRow1 and the row before StartTime.
                        int timesToAdd = _maxAllDayRows - rowsInTemplate;

                        // Inserts whole rows from AllDayRow1 + 2 through AllDayRow1 + 2 +
                        // timesToAdd, formatted from above; for example, with AllDayRow1 in row 4,
                        // 4 template rows and 6 wanted, timesToAdd is 2 and rows 6 to 8 are
                        // inserted.
                        Microsoft.Office.Interop.Excel.Range insertTarget = currWorksheet.Cells[allDayRow1Row + 2, 1];
                        Microsoft.Office.Interop.Excel.Range insertSource = currWorksheet.Cells[allDayRow1Row + 2 + timesToAdd, 1];
                        currWorksheet.Range[insertTarget.EntireRow, insertSource.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                        // The row just below AllDayRow1 is copied into every inserted row, so they
                        // take on its contents and formatting.
                        currWorksheet.Cells[allDayRow1Row + 1, 1].EntireRow.Copy(currWorksheet.Range[currWorksheet.Cells[allDayRow1Row + 2, 1].EntireRow, currWorksheet.Cells[allDayRow1Row + 2 + timesToAdd, 1].EntireRow]);
                    }
                    else if (rowsInTemplate > _maxAllDayRows)
                    {
                        // The user either provided a template with a lot of all-day rows or requested fewer rows.
                        // Delete rows between allDayRow1 and the row before StartTime.
                        int timesToCopy = rowsInTemplate - _maxAllDayRows - 1;
                        // For 10 template rows and 6 wanted, timesToCopy is 3 and the four rows
                        // from AllDayRow1 + 1 to AllDayRow1 + 4 are deleted, leaving 6. A surplus
                        // of exactly one row gives 0, and nothing is deleted.
                        if (timesToCopy > 0)
                        {
                            Microsoft.Office.Interop.Excel.Range deleteTarget = currWorksheet.Cells[allDayRow1Row + 1, 1];
                            Microsoft.Office.Interop.Excel.Range deleteSource = currWorksheet.Cells[allDayRow1Row + 1 + timesToCopy, 1];
                            currWorksheet.Range[deleteTarget.EntireRow, deleteSource.EntireRow].Delete();
                        }
                    }

                    // Adjust the number of columns used for each calendar.
                    Microsoft.Office.Interop.Excel.Range startCalendarTarget = names.Item("StartCalendar").RefersToRange;
                    // The number of columns spanned by the StartCalendar name is taken as the
                    // template's width of one calendar block.
                    int columnsPerCalendar = startCalendarTarget.Columns.Count;
                    if (columnsPerCalendar < _maxColumnsPerDay)
                    {
                        // Insert needed columns.
                        Microsoft.Office.Interop.Excel.Range insertTarget = currWorksheet.Cells[1, startCalendarTarget.Column + 2];
                        // Inserts _maxColumnsPerDay minus columnsPerCalendar columns starting two
                        // columns right of StartCalendar, formatted from the right; a 2-column
                        // StartCalendar in column 3 with 4 wanted inserts columns 5 and 6.
                        Microsoft.Office.Interop.Excel.Range insertSource = currWorksheet.Cells[1, startCalendarTarget.Column + _maxColumnsPerDay - columnsPerCalendar + 1];
                        currWorksheet.Range[insertTarget.EntireColumn, insertSource.EntireColumn].Insert(XlInsertShiftDirection.xlShiftToRight, XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                    }
                    else if (columnsPerCalendar > _maxColumnsPerDay)
                    {
                        // Delete extra columns.
                        Microsoft.Office.Interop.Excel.Range deleteTarget = currWorksheet.Cells[1, startCalendarTarget.Column + 1];
                        // Deletes columnsPerCalendar minus _maxColumnsPerDay columns starting just
                        // right of StartCalendar's first column; 6 columns starting in column 3
                        // with 4 wanted removes columns 4 and 5.
                        Microsoft.Office.Interop.Excel.Range deleteSource = currWorksheet.Cells[1, startCalendarTarget.Column + columnsPerCalendar - _maxColumnsPerDay];
                        currWorksheet.Range[deleteTarget.EntireColumn, deleteSource.EntireColumn].Delete();
                    }

                    // StartCalendar is read again after the inserts and deletions; its row becomes
                    // the header row for calendar names, and its column the left edge of the first
                    // calendar block.
                    int firstAllDayCol = names.Item("StartCalendar").RefersToRange.Column;
                    int firstAllDayRow = names.Item("StartCalendar").RefersToRange.Row;

                    int startCalendarColOffset = firstAllDayCol;

                    // Runs one fewer time than there are selected calendars. Each pass copies the
                    // block starting at startCalendarColOffset into the columns directly to its
                    // right, so three calendars with 4-column blocks from column 3 end up with
                    // blocks at columns 3, 7 and 11. The calendar fetched by index only supplies
                    // the status text.
                    for (int copyCalCount = 1; copyCalCount < calendars.SelectedCalendars.Count; copyCalCount++)
                    {
                        ICalendarSource calendar = calendars[copyCalCount];

                        status.StartOperation("Processing " + calendar.CalendarName + "...", status.PercentComplete + progressPerDisplayedCalendar);

                        Microsoft.Office.Interop.Excel.Range src = currWorksheet.Range[currWorksheet.Cells[1, startCalendarColOffset].EntireColumn, currWorksheet.Cells[1, startCalendarColOffset + _maxColumnsPerDay - 1].EntireColumn];
                        Microsoft.Office.Interop.Excel.Range target = currWorksheet.Range[currWorksheet.Cells[1, startCalendarColOffset + _maxColumnsPerDay].EntireColumn, currWorksheet.Cells[1, startCalendarColOffset + _maxColumnsPerDay + _maxColumnsPerDay].EntireColumn];

                        src.EntireColumn.Copy(target);

                        startCalendarColOffset = startCalendarColOffset + _maxColumnsPerDay;
                        status.EndOperation();
                    }

                    // Reset to 1st column for population
                    startCalendarColOffset = firstAllDayCol;

                    Dictionary<ICalendarSource, int> calendarToStartColumn = new Dictionary<ICalendarSource, int>();

                    // Writes each calendar's name on the StartCalendar row, in the same
                    // left-to-right order used later when filling items; the forced centring
                    // overrides whatever alignment FormatCalendarName applied.
                    foreach (ICalendarSource calendarSrcSelected in calendars.SelectedCalendars)
                    {
                        calendarToStartColumn.Add(calendarSrcSelected, startCalendarColOffset);

                        // The header spans _maxColumnsPerDay cells from the block's first column;
                        // for a 4-wide block at column 3 that is columns 3 to 6.
                        Microsoft.Office.Interop.Excel.Range cellForCalendarName = currWorksheet.Range[currWorksheet.Cells[firstAllDayRow, startCalendarColOffset], currWorksheet.Cells[firstAllDayRow, startCalendarColOffset + _maxColumnsPerDay - 1]];
                        cellForCalendarName.UnMerge();
                        cellForCalendarName.Merge();
                        cellForCalendarName.Value = calendarSrcSelected.CalendarName;
                        FormatCalendarName(cellForCalendarName, calendarSrcSelected.ItemAppearance);
                        cellForCalendarName.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        startCalendarColOffset = startCalendarColOffset + _maxColumnsPerDay;
                    }

                    // Build knownRows if the template had no timeslots preset
                    if (knownRowsForTimeslot.Count == 0)
                    {
                        startRowTimeslot = startTimeRange.Row;
                        startColTimeslot = startTimeRange.Column;

                        // This loop includes LastTimeslot itself. It is reached only when
                        // FirstTimeslot is not earlier than LastTimeslot, because otherwise the
                        // label loop has already recorded rows.
                        for (addToStartTime = timeslotData.FirstTimeslot; addToStartTime <= timeslotData.LastTimeslot; addToStartTime += timeslotData.TimeslotLength)
                        {
                            knownRowsForTimeslot.Add(addToStartTime, startRowTimeslot);

                            startRowTimeslot = startRowTimeslot + 1;
                        }
                    }

                    // Collects every timed and all-day item shown on this day; the legend is built
                    // from it at the end of the day.
                    List<IScheduleItem> itemsDisplayed = new List<IScheduleItem>();

                    // Both the timed pass and the all-day pass place calendar blocks from the Date
                    // cell's column, not from StartCalendar, moving right by _maxColumnsPerDay per
                    // calendar.
                    int startColumn = startColDate;

                    // Handle timeslot items.
                    foreach (ICalendarSource processCalendarSrcSelected in calendars.SelectedCalendars)
                    {

                        status.StartOperation("Processing timed items in " + processCalendarSrcSelected.CalendarName + "...",
                                              status.PercentComplete + progressPerDisplayedCalendar);

                        // Go through the days.
                        addToStartTime = timeslotData.FirstTimeslot;
                        // dayEnd is one second before LastTimeslot on this day; with LastTimeslot
                        // at 17:00 it is 16:59:59. Items ending after it get a dashed bottom edge
                        // below.
                        DateTime dayStart = currDate.Date;
                        DateTime dayEnd = dayStart.AddSeconds(-1) + timeslotData.LastTimeslot;

                        // DayColumn receives the span from the first timeslot to dayEnd, the slot
                        // length and the column limit; its TimeslotItems carry positions relative
                        // to the top-left of the timeslot grid.
                        DayColumn calculateLocations = new DayColumn();
                        calculateLocations.Initialize(calendars, processCalendarSrcSelected, currDate.Date + timeslotData.FirstTimeslot, dayEnd, timeslotData.TimeslotLength, _maxColumnsPerDay);
                        List<TimeSlotItem> positionedItems = calculateLocations.TimeslotItems;

                        List<TimeslotItemInfo> dimensions = new List<TimeslotItemInfo>();

                        foreach (TimeSlotItem positionedItem in positionedItems)
                        {
                            // Converts relative positions to sheet cells: StartRow 2 and Height 3
                            // with StartTime in row 10 give rows 12 to 14, and columns are offset
                            // from this calendar's startColumn in the same way.
                            TimeslotItemInfo info = new TimeslotItemInfo();
                            info.Item = positionedItem.Item;
                            info.FirstRow = startTimeRange.Row + positionedItem.StartRow; // The day column was built w.r.t to index 0, so adjust
                            info.LastRow = info.FirstRow + positionedItem.Height - 1;
                            info.FirstCol = startColumn + positionedItem.StartColumn;
                            info.LastCol = info.FirstCol + positionedItem.Width - 1;
                            dimensions.Add(info);
                            itemsDisplayed.Add(info.Item);
                        }

                        // Populate items for the day.
                        foreach (TimeslotItemInfo dimension in dimensions)
                        {
                            // In the argument position where the all-day call passes
                            // _showDescription, this call passes false, because the description is
                            // appended to the text here after one or two line breaks.
                            ScheduleItemCell calendarCell = new ScheduleItemCell();
                            calendarCell.Initialize(dimension.Item, _timeFormat, _showStartTime, _showEndTime, _showLocation, false, false, _showTimeOnSeparateLine, _showLocationOnSeparateLine, _boldTimeText, _boldTitleText);
                            Microsoft.Office.Interop.Excel.Range timeslotCell = currWorksheet.Range[currWorksheet.Cells[dimension.FirstRow, dimension.FirstCol], currWorksheet.Cells[dimension.LastRow, dimension.LastCol]];

                            // Must do this to prevent internal exceptions from Excel when merging cells.
                            timeslotCell.UnMerge();
                            timeslotCell.Merge();
                            ExcelUtils.ClearConditionalFormats(currWorksheet, timeslotCell, calendarCell);

                            String populateWithText = calendarCell.Text;

                            // With a description and the blank-line option, the text becomes the
                            // item text, an empty line and then the description; a blank or
                            // whitespace-only description adds nothing.
                            if (_showDescription)
                            {
                                if (!string.IsNullOrWhiteSpace(dimension.Item.Description))
                                {
                                    populateWithText += "\n";
                                    if (_blankLineAboveDescription)
                                    {
                                        populateWithText += "\n";
                                    }
                                    populateWithText += dimension.Item.Description;
                                }
                            }

                            timeslotCell.Value = populateWithText;
                            timeslotCell.VerticalAlignment = XlVAlign.xlVAlignTop;

                            // Borders take the calendar's colour and thickness and are set on the
                            // whole merged range.
                            timeslotCell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            timeslotCell.Borders.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                            timeslotCell.Borders.Weight =
                                ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);

                            // Handle items that span multiple days
                            if (dimension.Item.EndDateTime > dayEnd)
                            {
                                // The item continues past the last visible slot, so its bottom
                                // edge is dashed. A Medium thickness is set to xlMedium directly,
                                // and any other thickness goes through ConvertToBorderWeight.
                                timeslotCell.Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
                                    XlLineStyle.xlDash;
                                if (calendarCell.Appearance.BorderThickness == BorderThicknessType.Medium)
                                {
                                    timeslotCell.Borders[XlBordersIndex.xlEdgeBottom].Weight =
                                        XlBorderWeight.xlMedium;
                                }
                                else
                                {
                                    timeslotCell.Borders[XlBordersIndex.xlEdgeBottom].Weight =
                                        ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                                }
                            }

                            // The override wins; otherwise a calendar font size above 1 is used,
                            // and a size of 1 or less keeps the cell's existing size.
                            if (_overrideFontSize != null)
                            {
                                timeslotCell.Font.Size = _overrideFontSize;
                            }
                            else if (calendarCell.Appearance.FontSize > 1)
                            {
                                timeslotCell.Font.Size = calendarCell.Appearance.FontSize;
                            }
                            if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
                            {
                                timeslotCell.Font.Name = calendarCell.Appearance.FontName;
                            }

                            timeslotCell.Font.Bold = calendarCell.Appearance.IsBold;
                            timeslotCell.Font.Italic = calendarCell.Appearance.IsItalic;
                            timeslotCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                            timeslotCell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

                            // Alignment values other than these three leave the cell's existing
                            // alignment.
                            switch (calendarCell.Appearance.HorizontalAlignment)
                            {
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Center:
                                    timeslotCell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                    break;
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Left:
                                    timeslotCell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                                    break;
                                case Pribedex.PrintableCal.Interfaces.HorizontalAlignment.Right:
                                    timeslotCell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                                    break;
                            }

                            // ColorTranslator.ToOle turns the .NET colour into the OLE colour
                            // integer that Excel's Color properties take.
                            timeslotCell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                            // Timed cells always wrap and never shrink, whatever the all-day text
                            // behaviour is.
                            timeslotCell.WrapText = true;
                            timeslotCell.ShrinkToFit = false;

                            // For all-day cells the same call runs only when titles are bold,
                            // while the measuring cell always goes through it.
                            if (_boldTimeText || _boldTitleText)
                            {
                                ExcelUtils.FormatCellText(timeslotCell);
                            }
                        }

                        startColumn = startColumn + _maxColumnsPerDay; // For next calendar.

                        status.EndOperation();
                    }

                    // Fit the day to the page if needed.
                    ExcelUtils.FitToPage(currWorksheet);

                    // Handle all-day items.
                    startColumn = names.Item("Date").RefersToRange.Column;
                    foreach (ICalendarSource calendarSrc in calendars.SelectedCalendars)
                    {
                        status.StartOperation("Processing all-day items in " + calendarSrc.CalendarName + "...",
                                              status.PercentComplete + progressPerDisplayedCalendar);

                        // Requests the whole calendar day, from midnight to 23:59:59, rather than
                        // only the timeslot range.
                        List<IScheduleItem> possiblyAllDayItems = calendars.GetItemsInRange(calendarSrc, currDate.Date, currDate.Date.AddDays(1).AddSeconds(-1), false, true, true);

                        itemsDisplayed.AddRange(possiblyAllDayItems);

                        // Each calendar's all-day items go into the block starting at startColumn,
                        // which steps by _maxColumnsPerDay just as in the timed pass.
                        PopulateAllDayArea(currWorksheet, testCell, currDate, allDayRow1, startColumn,
                                                           possiblyAllDayItems);
                        status.EndOperation();

                        startColumn = startColumn + _maxColumnsPerDay; // For next calendar.
                    }

                    // The legend is built from the items of both passes gathered in
                    // itemsDisplayed, and the mini month from the day being filled.
                    ExcelUtils.InsertLegend(names, workbook, itemsDisplayed);
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, currDate);

                    // Done, on to the next day.
                    currDate = currDate.AddDays(1);
                }

                // The measuring sheet is removed only on success; on an exception the catch block
                // runs instead and the sheet stays.
                testSheet.Delete();

                // Activate the first worksheet generated.
                if (firstDayWorksheet != null)
                {
                    firstDayWorksheet.Activate();
                }
            }
            catch (Exception ex)
            {
                // Reports the error to the user without rethrowing it, so callers cannot tell
                // success from failure by exception.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Applies a continuous border in the appearance colour and thickness, but only when that
        /// colour is not fully transparent (alpha 0) and the range's current colour or line style
        /// differs. Any exception while reading or setting the borders is swallowed, and the
        /// remaining border steps are skipped.
        /// </summary>
        private static void UpdateBorder(ScheduleItemCell calendarCell, Microsoft.Office.Interop.Excel.Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                try
                {
                    int borderColor = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);

                    if
                    (
                        cell.Borders.Color != borderColor ||
                        cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString()
                    )
                    {
                        cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                        cell.Borders.Color = borderColor;
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch
                {
                }
            }
        }

        #region Dynamic area methods

        /// <summary>
        /// Returns the first cell at startColumn, scanning down from AllDayRow1, whose row does not
        /// list that column in populatedCells, or null when none of the first maxRows rows is free.
        /// The scan resumes at the offset cached for the date, and the cache moves past every row
        /// examined, including the one returned. For example, with AllDayRow1 in row 4 and maxRows
        /// 5, rows 4 to 8 are tried; the first call for a date returns row 4 and caches offset 1,
        /// so the next call starts at row 5. Only startColumn is checked, not the rest of the
        /// block.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range FindAvailableAllDayCell(
            Microsoft.Office.Interop.Excel.Worksheet ws,
            Microsoft.Office.Interop.Excel.Names names,
            Microsoft.Office.Interop.Excel.Name allDayRow1,
            int startColumn,
            Dictionary<DateTime, int> dateToKnownOffsetMap,
            Dictionary<int, List<int>> populatedCells,
            DateTime date,
            int maxRows)
        {
            Microsoft.Office.Interop.Excel.Range result = null;
            Microsoft.Office.Interop.Excel.Range allDayStaticCell = allDayRow1.RefersToRange;
            int offsetFromFirstAvailableRow = 0;
            if (dateToKnownOffsetMap.ContainsKey(date))
            {
                offsetFromFirstAvailableRow = dateToKnownOffsetMap[date];
            }
            int availableRow = allDayStaticCell.Row;
            int col = startColumn;
            while
            (
                result == null &&
                offsetFromFirstAvailableRow < maxRows
            )
            {
                availableRow = allDayStaticCell.Row + offsetFromFirstAvailableRow;
                if
                (
                    !populatedCells.ContainsKey(availableRow) ||
                    !populatedCells[availableRow].Contains(col)
                )
                {
                    result = ws.Cells[availableRow, col];
                }
                offsetFromFirstAvailableRow++;
                // The cache is written only inside the loop, so once the cached offset reaches
                // maxRows the loop body never runs and null comes back at once.
                if (!dateToKnownOffsetMap.ContainsKey(date))
                {
                    dateToKnownOffsetMap.Add(date, offsetFromFirstAvailableRow);
                }
                else
                {
                    dateToKnownOffsetMap[date] = offsetFromFirstAvailableRow;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies a calendar's appearance onto its header range: font size only when above 1, font
        /// name only when set, style flags, colour, alignment when it is one of the three handled
        /// values, fill, and a continuous border in the appearance colour and weight.
        /// </summary>
        private void FormatCalendarName(Microsoft.Office.Interop.Excel.Range cell, IAppearance appearance)
        {
            if (appearance.FontSize > 1)
            {
                cell.Font.Size = appearance.FontSize;
            }
            if (!string.IsNullOrEmpty(appearance.FontName))
            {
                cell.Font.Name = appearance.FontName;
            }
            cell.Font.Bold = appearance.IsBold;
            cell.Font.Italic = appearance.IsItalic;
            cell.Font.Underline = appearance.IsUnderline;
            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(appearance.ForeColor);
            switch (appearance.HorizontalAlignment)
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
            }
            cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(appearance.BackgroundColor);
            cell.Borders.Color = System.Drawing.ColorTranslator.ToOle(appearance.BorderColor);
            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(appearance.BorderThickness);
            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        /// <summary>
        /// Places one calendar's all-day items for the day into its column block, stacking them
        /// down from AllDayRow1 in list order and merging each across the whole block.
        /// populatedCells records every occupied row and column so later searches and wrap
        /// extensions avoid them. dateToKnownOffsetMap caches the next row to try per start date,
        /// and itemDate2MoreItemInfo collects items that found no row, keyed by start date. Items
        /// that fit are written straight away; the overflow entries are written after all items
        /// have been handled.
        /// </summary>
        private void PopulateAllDayArea(
            Microsoft.Office.Interop.Excel.Worksheet ws,
            Microsoft.Office.Interop.Excel.Range testCell,
            DateTime firstVisibleDate,
            Microsoft.Office.Interop.Excel.Name allDayRow1,
            int startColumn,
            List<IScheduleItem> items
        )
        {
            Dictionary<int, List<int>> populatedCells = new Dictionary<int, List<int>>();
            Dictionary<DateTime, MoreItemInfo> itemDate2MoreItemInfo = new Dictionary<DateTime, MoreItemInfo>();
            Dictionary<DateTime, int> dateToKnownOffsetMap = new Dictionary<DateTime, int>();

            Microsoft.Office.Interop.Excel.Names names = ws.Names;

            // Go through the items.
            foreach (IScheduleItem item in items)
            {
                try
                {
                    ScheduleItemCell calendarCell = new ScheduleItemCell();
                    // Unlike the timed cells, the description flag goes to ScheduleItemCell here
                    // and bold times are always off. Items are grouped by the date their start
                    // falls on, so an item that began on an earlier day gets its own offset and
                    // overflow entry.
                    calendarCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, false, _showDescription, _showTimeOnSeparateLine, _showLocationOnSeparateLine, false, _boldTitleText);
                    DateTime currDateForItem = item.StartDateTime.Date;

                    Microsoft.Office.Interop.Excel.Range availableCell = null;
                    Microsoft.Office.Interop.Excel.Range mergedCell = null;
                    int row = -1;
                    int firstCol = -1;
                    int lastCol = -1;
                    // If we find one that matches our start col, it's the first col
                    int knownFirstColWithFreeCol = -1;
                    if (startColumn <= knownFirstColWithFreeCol)
                    {
                        knownFirstColWithFreeCol = startColumn;
                        row = -1;
                    }
                    bool hasMultipleRows = false;

                    // Only need to find space for it if this isn't a multi-day that already has space
                    if (row == -1)
                    {
                        // maxRows is one less than the all-day row count, which keeps the last
                        // all-day row for the overflow entry; with 6 rows, an item can start only
                        // in the first 5.
                        availableCell = FindAvailableAllDayCell(ws, names, allDayRow1, startColumn, dateToKnownOffsetMap, populatedCells, currDateForItem, (_maxAllDayRows - 1));
                        if (availableCell == null)
                        {
                            // Add a "more" row, but continue to track populated cells.
                            availableCell = (ws.Cells[allDayRow1.RefersToRange.Row + _maxAllDayRows - 1, startColumn]);
                            // The first overflowing item for a date blanks the overflow cell and
                            // starts its list, and later ones are appended. The overflow cell is a
                            // single cell at startColumn, not a merged block, and is marked
                            // occupied so wrapped items above it stop before it.
                            if (!itemDate2MoreItemInfo.ContainsKey(currDateForItem))
                            {
                                availableCell.Value = "";
                                itemDate2MoreItemInfo.Add(currDateForItem, new MoreItemInfo(availableCell, calendarCell));
                            }
                            else
                            {
                                itemDate2MoreItemInfo[currDateForItem].Items.Add(calendarCell);
                            }
                            if (!populatedCells.ContainsKey(availableCell.Row))
                            {
                                populatedCells.Add(availableCell.Row, new List<int>());
                            }

                            populatedCells[availableCell.Row].Add(availableCell.Column);

                            currDateForItem = currDateForItem.AddDays(1);
                            continue;
                        }
                        else
                        {
                            // The same available row should continue for this item.
                            knownFirstColWithFreeCol = availableCell.Column;
                            // The block spans _maxColumnsPerDay columns from the found cell, for
                            // example columns 3 to 6 for a start in column 3 and a width of 4.
                            // Every one of them is marked occupied on that row before the block is
                            // merged.
                            firstCol = knownFirstColWithFreeCol;
                            lastCol = knownFirstColWithFreeCol + _maxColumnsPerDay - 1;

                            if (!populatedCells.ContainsKey(availableCell.Row))
                            {
                                populatedCells.Add(availableCell.Row, new List<int>());
                            }
                            for (int c = firstCol; c <= lastCol; c++)
                            {
                                populatedCells[availableCell.Row].Add(c);
                            }

                            mergedCell = ws.Range[ws.Cells[availableCell.Row, firstCol], ws.Cells[availableCell.Row, lastCol]];
                            mergedCell.UnMerge();
                            mergedCell.Merge();
                        }
                    }
                    if (availableCell == null)
                    {
                        break;
                    }
                    else if (!hasMultipleRows)
                    {
                        // Populate the cell
                        row = availableCell.Row;
                        // The merged block is filled and formatted; the wrap step then receives
                        // the single found cell together with the block's first and last columns,
                        // and may extend the merge downward.
                        PopulateAllDayCell(calendarCell, mergedCell != null ? mergedCell : availableCell);

                        // Handle multi-row text
                        if (_wrapAllDayText)
                        {
                            // isLastItem lets the final item extend into the row kept for overflow
                            // entries, while earlier items stop one row above it; == on the
                            // interface compares references.
                            bool isLastItem = (items.Last() == item);
                            availableCell = WrapAllDayCellText(ws, testCell, populatedCells, calendarCell, availableCell, allDayRow1, firstCol, lastCol, isLastItem);
                        }
                    }
                    currDateForItem = currDateForItem.AddDays(1);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Add more cells that include all items from 'dateItems'.
            foreach (MoreItemInfo dateItems in itemDate2MoreItemInfo.Values)
            {
                Microsoft.Office.Interop.Excel.Range cellForMoreItems = dateItems.Cell;

                // When only one item overflowed for a date, the overflow cell shows that item
                // directly; otherwise it shows a count and lists the items in a cell comment.
                int itemCount = dateItems.Items.Count;
                if (itemCount == 1)
                {
                    PopulateAllDayCell(dateItems.Items[0], cellForMoreItems);
                    cellForMoreItems.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else
                {
                    string tooltip = "";
                    foreach (ScheduleItemCell moreItem in dateItems.Items)
                    {
                        if (!string.IsNullOrEmpty(moreItem.Text))
                        {
                            // Bold tags are stripped from the comment text, which lists one item
                            // per line; Trim then removes the final newline.
                            tooltip += moreItem.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                        }
                    }
                    tooltip = tooltip.Trim();

                    // Three overflowing items, for example, give "+3 more".
                    cellForMoreItems.Value = "+" + itemCount + " more";
                    cellForMoreItems.ClearComments();
                    Microsoft.Office.Interop.Excel.Comment c = cellForMoreItems.AddComment(tooltip);
                    // Autosizing can make the comment very wide. A width over 400 points is capped
                    // at 400 and the height raised to keep the same area, so 600 × 50 becomes 400
                    // × 75.
                    c.Shape.TextFrame.AutoSize = true;
                    if (c.Shape.Width > 400)
                    {
                        float area = c.Shape.Width * c.Shape.Height;
                        c.Shape.Width = 400;
                        c.Shape.Height = area / 400;
                    }

                    if (!populatedCells.ContainsKey(cellForMoreItems.Row))
                    {
                        populatedCells.Add(cellForMoreItems.Row, new List<int>());
                    }

                    populatedCells[cellForMoreItems.Row].Add(cellForMoreItems.Column);
                }
            }
        }

        /// <summary>
        /// Writes the item text into the cell or merged block and applies the item's appearance:
        /// override or appearance font size, font name, style flags, colour, title bolding,
        /// alignment, fill and border. A tooltip that differs from the text becomes a cell comment.
        /// The all-day text behaviour then chooses between wrapping, shrink-to-fit, or neither.
        /// </summary>
        private void PopulateAllDayCell(ScheduleItemCell calendarCell, Microsoft.Office.Interop.Excel.Range cell)
        {
            cell.Value = calendarCell.Text;
            if (_overrideFontSize != null)
            {
                cell.Font.Size = _overrideFontSize;
            }
            else if (calendarCell.Appearance.FontSize > 1)
            {
                cell.Font.Size = calendarCell.Appearance.FontSize;
            }
            if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
            {
                cell.Font.Name = calendarCell.Appearance.FontName;
            }

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            if (_boldTitleText)
            {
                ExcelUtils.FormatCellText(cell);
            }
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
            }

            cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            UpdateBorder(calendarCell, cell);
            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                // The comment is attached to the single top-left cell at the range's row and
                // column rather than to the whole, possibly merged, range.
                Microsoft.Office.Interop.Excel.Range fixedCell = (cell.Worksheet.Cells[cell.Row, cell.Column]);
                fixedCell.ClearComments();
                Microsoft.Office.Interop.Excel.Comment c = fixedCell.AddComment(calendarCell.Tooltip);
                c.Shape.TextFrame.AutoSize = true;
                if (c.Shape.Width > 400)
                {
                    float area = c.Shape.Width * c.Shape.Height;
                    c.Shape.Width = 400;
                    c.Shape.Height = area / 400;
                }
            }
            if (_wrapAllDayText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            }
            else
            {
                if (_shrinkAllDayText)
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
        }

        /// <summary>
        /// Measures how tall the item's wrapped text is by copying it, with matching font settings,
        /// into the hidden test cell widened to the block's width, autofitting that row and
        /// comparing heights. If more rows are needed, it merges the cell downward over that many
        /// rows, limited by the end of the all-day area and by any lower row whose block columns
        /// are already occupied, and marks those cells in populatedCells. It returns the enlarged
        /// range, or the cell unchanged when wrapping is off, the text fits, or widening the test
        /// cell fails.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range WrapAllDayCellText(
            Microsoft.Office.Interop.Excel.Worksheet ws,
            Microsoft.Office.Interop.Excel.Range testCell,
            Dictionary<int, List<int>> populatedCells,
            ScheduleItemCell calendarCell,
            Microsoft.Office.Interop.Excel.Range cell,
            Microsoft.Office.Interop.Excel.Name resolvedDataName,
            int startCol,
            int endCol,
            bool isLastItem)
        {
            if (_wrapAllDayText && cell != null && cell.Value != null && resolvedDataName != null)
            {
                testCell.Value = calendarCell.Text;

                // Font settings on the shared measuring cell persist between items, so a size or
                // name left unset here keeps the previous item's value.
                if (_overrideFontSize != null)
                {
                    testCell.Font.Size = _overrideFontSize;
                }
                else if (calendarCell.Appearance.FontSize > 1)
                {
                    testCell.Font.Size = calendarCell.Appearance.FontSize;
                }
                if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
                {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }
                int cols = endCol - startCol + 1;

                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                ExcelUtils.FormatCellText(testCell);

                // A multi-column range does not report a double ColumnWidth when its column widths
                // differ, so the first cell's width is used instead.
                Microsoft.Office.Interop.Excel.Range widthSource = cell;
                if (!(widthSource.ColumnWidth is double))
                {
                    widthSource = cell[1, 1];
                }
                if (widthSource.ColumnWidth is double)
                {
                    try
                    {
                        // Starts the scratch column at one column's width times cols in character
                        // units, capped at 250, then grows it in steps of 0.5 until its point
                        // width reaches widthSource.Width times cols; four 10-unit columns start
                        // it at 40.
                        testCell.ColumnWidth = Math.Min(widthSource.ColumnWidth * cols, 250);
                        while
                        (
                            testCell.Width < widthSource.Width * cols &&
                            testCell.ColumnWidth < 250
                        )
                        {
                            testCell.ColumnWidth = testCell.ColumnWidth + 0.5;
                        }
                    }
                    catch
                    {
                        return cell;
                    }

                    // With wrapping on, AutoFit sets the scratch row to the height the text needs
                    // at that width, which is then compared with the target cell's height.
                    testCell.WrapText = true;
                    testCell.EntireRow.AutoFit();

                    double textHeight = Convert.ToDouble(testCell.Height);
                    double cellHeight = Convert.ToDouble(cell.Height);
                    if (textHeight > cellHeight)
                    {
                        double heightInRows = textHeight / cellHeight;
                        // Rounds the height ratio up only when its fractional part exceeds
                        // WRAP_FUDGE_FACTOR, otherwise down, then subtracts the row already used.
                        // Text 40 points high in a 15-point cell gives 2.67, which rounds up to 3
                        // when the factor is below 0.67, for 2 extra rows.
                        int rowsNeededOffset = (Convert.ToInt32(heightInRows - Math.Truncate(heightInRows) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(heightInRows) : Math.Floor(heightInRows)) - 1);

                        // The all-day area ends _maxAllDayRows - 1 rows below AllDayRow1; for any item
                        // but the last, one row less is allowed so the row reserved for "+N more"
                        // stays free.
                        int allDayEndRow = resolvedDataName.RefersToRange.Row + _maxAllDayRows - 1;
                        if (!isLastItem)
                        {
                            allDayEndRow--;
                        }
                        // Example: AllDayRow1 in row 4 with 6 rows makes the end row 9, or 8 for
                        // an item that is not last; an item in row 7 needing 3 extra rows is cut
                        // back to 1.
                        if (cell.Row + rowsNeededOffset > allDayEndRow)
                        {
                            rowsNeededOffset = allDayEndRow - cell.Row;
                        }

                        // Shrinks the extension so it stops above the first lower row where any
                        // block column is already occupied. The break only leaves the column loop,
                        // but the row loop's bound shrinks with rowsNeededOffset, so the check
                        // ends there.
                        for (int checkRowForPopulation = cell.Row + 1; checkRowForPopulation <= cell.Row + rowsNeededOffset; checkRowForPopulation++)
                        {
                            if (populatedCells.ContainsKey(checkRowForPopulation))
                            {
                                for (int colForRowCheck = startCol; colForRowCheck <= endCol; colForRowCheck++)
                                {
                                    if (populatedCells[checkRowForPopulation].Contains(colForRowCheck))
                                    {
                                        rowsNeededOffset = checkRowForPopulation - cell.Row - 1;
                                        break;
                                    }
                                }
                            }
                        }
                        // When no extra row is free, the cell is returned unchanged and nothing is
                        // marked or merged.
                        if (rowsNeededOffset > 0)
                        {
                            for (int rowNumOverlap = cell.Row + 1; rowNumOverlap <= cell.Row + rowsNeededOffset; rowNumOverlap++)
                            {
                                if (!populatedCells.ContainsKey(rowNumOverlap))
                                {
                                    populatedCells.Add(rowNumOverlap, new List<int>());
                                }
                                for (int colNumOverlap = startCol; colNumOverlap <= endCol; colNumOverlap++)
                                {
                                    populatedCells[rowNumOverlap].Add(colNumOverlap);
                                }
                            }

                            // The merged range runs from the item's first cell down to the last
                            // extra row at the block's last column. It is top-aligned so the text
                            // starts on the item's row, and the item's border is applied again to
                            // the larger range.
                            Microsoft.Office.Interop.Excel.Range target = ws.Cells[cell.Row + rowsNeededOffset, endCol];
                            cell = ws.Range[cell, target];
                            cell.UnMerge();
                            cell.Merge();
                            cell.VerticalAlignment = XlVAlign.xlVAlignTop;

                            UpdateBorder(calendarCell, cell);
                        }
                    }
                }
            }
            return cell;
        }

        #endregion
    }
}
