/*
 * Builds a printable calendar in an Excel workbook with one worksheet per day, and MEF registers
 * the class as an ITemplate. The constructor declares the user options, the Word export settings
 * and the named-cell rules that a template workbook must meet. Generate copies these options into
 * instance fields, which PopulateAllDayArea, PopulateAllDayCell and WrapAllDayCellText read
 * afterwards, so Generate must run first. For each day it copies the first worksheet, writes the
 * timeslot labels, resizes the all-day rows and item columns, places timed items in merged cells
 * from a DayColumn layout, and lists all-day and multiday items above the grid. A hidden scratch
 * sheet exists during the run so that all-day text can be measured before deciding how many rows
 * an item spans.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Excel = Microsoft.Office.Interop.Excel;
using Utils = Pribedex.PrintableCal.Common.ExcelUtils;
using System.ComponentModel.Composition;
using Pribedex.PrintableCal.Common.Validation;

namespace Pribedex.PrintableCal.Addins.Templates.SingleDayTemplate
{
    /// <summary>
    /// MEF exports the class as an ITemplate. The Style metadata matches STYLE, which the
    /// constructor passes to the base class.
    /// </summary>
    [Export(typeof (ITemplate))]
    [ExportMetadata("Style", "Day - 1 Day/Page")]
    public class SingleDayTemplate : TemplateBase
    {
        /// <summary>
        /// These initial values only hold until Generate runs, because Generate overwrites each of
        /// them from the template options before any sheet is filled.
        /// </summary>
        private bool _blankLineAboveDescription = true;
        private bool _boldTimeText;
        private bool _boldTitleText;
        /// <summary>
        /// Rows available in the all-day area below the Date cell. Generate resizes each sheet's
        /// all-day area against it, and it also limits the row search and sets the overflow row in
        /// the all-day placement.
        /// </summary>
        private int _maxAllDayRows = 6;
        /// <summary>
        /// Number of item columns to the right of the time column. Timed items are laid out across
        /// at most this many columns, and all-day items are merged across the same width.
        /// </summary>
        private int _maxColumnsPerDay = 6;
        /// <summary>
        /// Null means each item keeps its own font size. Otherwise this point size is applied to
        /// every timed and all-day item and to the measuring cell.
        /// </summary>
        private int? _overrideFontSize;

        private bool _showDescription = true;

        private bool _showEndTime;
        private bool _showLocation = true;
        private bool _showLocationOnSeparateLine = true;
        private bool _showStartTime = true;
        private bool _showTimedMultidayItemsInAllDayArea = true;
        private bool _showTimeOnSeparateLine = true;
        private bool _shrinkAllDayText;
        private TimeFormat _timeFormat;
        private bool _wrapAllDayText = true;

        /// <summary>
        /// Each option caption is also the lookup key for GetTemplateOption, so the caption added
        /// in the constructor must match the one read in Generate exactly. The three text-behavior
        /// strings are also compared against the selected value.
        /// </summary>
        private static string STYLE = "Day - 1 Day/Page";
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        private static string OPTION_TIMESLOTS = "Timeslots:";
        private static string OPTION_MAX_COLUMNS = "Max. columns:";
        private static string OPTION_MAX_ALL_DAY_ROWS = "Max. all-day rows:";
        private static string OPTION_TEXT_BEHAVIOR = "All-day area text behavior:";
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA = "Show timed multiday items in all-day area";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        private static string OPTION_SHOW_DESCRIPTION = "Show description";
        private static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_USE_BOLD_TITLE = "Use bold text for item titles";


        /// <summary>
        /// Options are registered in display order. Entries built with another option's caption and
        /// true are tied to that option; for example, end time, separate time line and bold times
        /// all name Show start time.
        /// </summary>
        public SingleDayTemplate() : base(STYLE)
        {
            // Today is only the initial start date, and Generate uses whatever date the user
            // picks.
            DateTime now = DateTime.Today;
            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, now, false));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_DAYS, 1, 1, 180));
            TemplateOptions.Add(new TemplateOptionTimeslots(OPTION_TIMESLOTS, new TimeslotOptionData()));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_COLUMNS, 7, 2, 50));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ALL_DAY_ROWS, 6, 3, 60));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT));
            // The first entry is the default. When it is picked, int.TryParse fails in Generate,
            // which leaves the override font size null.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA, _showTimedMultidayItemsInAllDayArea));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, _showStartTime));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, _showEndTime, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIME_ON_SEPARATE_LINE, _showTimeOnSeparateLine, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, _showLocation));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, _showLocationOnSeparateLine, OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, _showDescription));
            // This checkbox starts unchecked even though its field starts true. Generate reads the
            // option, so the checkbox value wins.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, _boldTimeText, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLE, _boldTitleText));

            // Exported Word pages are landscape and are not auto-fitted to the page width.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = false;
            // Need to over-ride defaults, because the text can't flow between pages anyway
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;
            
            // Generate reads Date, StartTime and AllDayRow1 directly from each day sheet's names,
            // which is why a missing name is reported as an error.
            ValidationRules.Add(new NamedCellValidation(
                "AllDayRow1",
                "This name is used to determine where the all-day area begins. The name should reference the top-left cell in the area where all-day items are to be listed.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation(
                "Date",
                "This name is used to determine where the date title is to be placed.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation(
                "StartTime",
                "This name is used to determine where the time slots begin. The name should reference the cell where the first time slot label is to be placed, such as 7:00 AM.",
                ValidationResultType.Error));
            // The all-day row count in Generate runs from AllDayRow1 down to the row above
            // StartTime, so StartTime has to lie at least 3 rows below AllDayRow1.
            ValidationRules.Add(new CellOffsetValidation(
                "AllDayRow1",
                3,
                Direction.Below,
                "StartTime",
                "The all-day area must be above the time slot area, with at least 3 rows in the all-day area.",
                ValidationResultType.Error));
            // Only workbook.Sheets[1] is copied per day. Any other sheet stays in the output,
            // after the day sheets.
            ValidationRules.Add(new WorksheetCountValidation(
                1,
                "The entire 1-day template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                ValidationResultType.Warning));
        }

        public override Image Icon
        {
            get { return Properties.Resources.singleday; }
        }

        /// <summary>
        /// Runs the whole build: it reads the options, loads calendar data, copies the template
        /// sheet once per day, then fills each day sheet. Any exception ends the run and is shown
        /// through FormError instead of propagating, so sheets created before the failure remain in
        /// the workbook.
        /// </summary>
        public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // Generate page for each day
                DateTime date = (DateTime)GetTemplateOption(OPTION_START_DATE);
                // Number of day sheets to create. It also sets the calendar load range and the
                // size of each day's progress step.
                int days = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));

                _maxColumnsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_COLUMNS));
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
                // Bold times are only used when start times are shown, in line with the bold-times
                // checkbox being tied to Show start time.
                _boldTimeText = _showStartTime ? Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES)) : false;
                _boldTitleText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLE));

                // Wrap and shrink never both end up true. Choosing Don't wrap text leaves both
                // false, which PopulateAllDayCell treats as neither wrapping nor shrinking.
                _wrapAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                _shrinkAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                int overrideFontSize = 0;
                // With Use default selected the string does not parse, so the override is cleared
                // and each item's own size applies. A number such as 12 forces 12-point text on
                // all items.
                if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out overrideFontSize))
                {
                    _overrideFontSize = overrideFontSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                TimeslotOptionData timeslotData = (TimeslotOptionData)GetTemplateOption(OPTION_TIMESLOTS);

                // Stores last time slot row
                Dictionary<TimeSpan, int> rows = new Dictionary<TimeSpan, int>();

                // Keeps the start date so the day loop can restart from it after the copy loop has
                // advanced date.
                DateTime firstVisibleDate = date;

                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Items for the whole span are loaded once up front. For a Mar 1 start and 3 days,
                // the range is Mar 1 00:00:00 to Mar 3 23:59:59, one second before the day after
                // the last page.
                calendars.Initialize(date, date.AddDays(days).AddSeconds(-1), status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                // Create pages for each day
                Excel.Worksheet templateSheet = workbook.Sheets[1];
                // Called before any copy is made. The day loop later reads Date, StartTime and
                // AllDayRow1 from each copy's own sheet.Names.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, templateSheet);
                string formatString = "MMM d";
                Excel.Worksheet insertedSheet = templateSheet;
                Excel.Worksheet firstDaySheet = null;
                // Each copy is placed after the previous one. With the template at index 1, copy i
                // lands at index i + 1, so the day sheets stay in date order and are named like
                // Mar 1, Mar 2 and so on.
                for (int i = 1; i <= days; i++)
                {
                    // Insert new sheet
                    templateSheet.Copy(Type.Missing, insertedSheet);

                    Excel.Worksheet sheet = workbook.Sheets[i + 1];
                    Utils.SetWorkSheetName(
                        workbook,
                        sheet,
                        date.ToString(formatString));

                    date = date.AddDays(1);

                    insertedSheet = sheet;
                }

                // Create hidden sheet used for measuring text
                Excel.Worksheet testSheet = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                // The scratch sheet is added after every other sheet so it does not shift the day
                // sheets' indices. It is hidden because it only serves text measurement in
                // WrapAllDayCellText.
                testSheet.Visible = Excel.XlSheetVisibility.xlSheetHidden;

                // Cell A1 of the scratch sheet is reused for every measurement, so its font
                // settings carry over from one item to the next unless they are overwritten.
                Excel.Range testCell = testSheet.Cells[1, 1];
                if (_wrapAllDayText)
                {
                    // Runs only in wrap mode, and it runs while the template sheet still exists,
                    // since that sheet is passed in.
                    ExcelUtils.UpdateNormalStyle(workbook, templateSheet, _overrideFontSize, calendars);
                }

                // Delete original sheet
                templateSheet.Delete();

                status.EndOperation();

                // The last 40 percent of progress is split evenly across the days; for example, 4
                // days advance 10 points each, from 60 to 100. The template was deleted above, so
                // the day sheets now sit at indices 1 through days.
                double itemsPerDayPercentage = 40.0 / days;
                date = firstVisibleDate;

                // Go through each day sheet and populate it
                for (int i = 1; i <= days; i++)
                {
                    Excel.Worksheet sheet = workbook.Sheets[i];

                    status.StartOperation("Processing " + date.ToShortDateString() + "...",
                                          status.PercentComplete + itemsPerDayPercentage);

                    // Fill in the timeslots column
                    Excel.Names names = sheet.Names;

                    // Remembered so the first day page can be activated when generation finishes.
                    if (firstDaySheet == null)
                    {
                        firstDaySheet = sheet;
                    }

                    // Set output date
                    Excel.Name dateName = names.Item("Date");
                    // The Date cell also anchors the all-day area, because FindAvailableAllDayCell
                    // and WrapAllDayCellText count rows down from it.
                    dateName.RefersToRange.Value = date;

                    // Find marker for start time and walk through each timeslot
                    Excel.Range startTimeLabel = names.Item("StartTime").RefersToRange;
                    // row and col start at the StartTime cell. col keeps the time column's index,
                    // which the column resizing and item placement below rely on.
                    int row = startTimeLabel.Row;
                    int col = startTimeLabel.Column;
                    TimeSpan timeSlot = timeslotData.FirstTimeslot;
                    bool are24HourDaysRequired = false;

                    // The upper bound is exclusive, so LastTimeslot itself gets no label. For
                    // example, 7:00 to 18:00 in 30-minute steps labels 22 rows, 7:00 through
                    // 17:30.
                    for (; timeSlot < timeslotData.LastTimeslot; timeSlot += timeslotData.TimeslotLength)
                    {
                        Excel.Range cell = sheet.Cells[row, col];

                        // See if anything is populated in the cell
                        are24HourDaysRequired = true;
                        // A number counts as a time when it converts to 0 through 24 hours, and
                        // text counts when StringToTimeOfDay can parse it. The flag is set again
                        // for each cell, so after the loop it reflects only the last cell
                        // examined, and an empty loop leaves it false.
                        if (cell.Value is double)
                        {
                            // Excel stores times as fractional days, so normally the above type and range tests are enough
                            double hours = Convert.ToDouble(cell.Value) * 24;
                            if (hours >= 0 && hours <= 24)
                            {
                                are24HourDaysRequired = false;
                            }
                        }
                        else if (cell.Value != null)
                        {
                            // Test to see if anything in the cell can be converted to a date
                            TimeSpan dummy = new TimeSpan();
                            if (CalendarUtils.StringToTimeOfDay(cell.Value.ToString(), ref dummy, false))
                            {
                                are24HourDaysRequired = false;
                            }
                        }

                        if (cell.NumberFormat != "@")
                        {
                            // Text format keeps Excel from turning the written label back into a
                            // numeric time.
                            cell.NumberFormat = "@"; // Text format
                        }
                        // new DateTime() is midnight of the first day, so adding the slot and
                        // formatting with "t" gives the culture's short time, such as 7:30 AM for
                        // 7:30 under en-US.
                        cell.Value = new DateTime().Date.Add(timeSlot).ToString("t");

                        // Remember the row of each time slot
                        if (!rows.ContainsKey(timeSlot))
                        {
                            // rows is shared by all days, so only the first sheet adds entries;
                            // later sheets find every slot already present.
                            rows.Add(timeSlot, row);
                        }

                        row++;
                    }

                    // If the time column was not populated, remove leftover time labels below the time slots
                    if (!are24HourDaysRequired)
                    {
                        // Scans the time column below the last label for further time values left
                        // from the template, stopping at the first empty cell. Non-time text is
                        // skipped but does not end the scan.
                        int firstRow = -1;
                        int lastRow = -1;
                        int timeCol = col;
                        int lastCol = sheet.UsedRange.Columns.Count;

                        for (; row <= sheet.UsedRange.Rows.Count; row++)
                        {
                            Excel.Range cell = sheet.Cells[row, col];

                            if (cell.Value is double)
                            {
                                // Track where the leftover area is
                                if (firstRow < 0)
                                {
                                    firstRow = row;
                                    lastRow = row;
                                }
                                else
                                {
                                    lastRow = row;
                                }
                            }
                            else
                            {
                                // Stop search when an empty cell is hit
                                if (!(cell.Value != null))
                                {
                                    break;
                                }

                                TimeSpan dummy = new TimeSpan();
                                if (CalendarUtils.StringToTimeOfDay(cell.Value.ToString(), ref dummy, false))
                                {
                                    if (firstRow < 0)
                                    {
                                        firstRow = row;
                                        lastRow = row;
                                    }
                                    else
                                    {
                                        lastRow = row;
                                    }
                                }
                            }
                        }

                        // Acts only when the leftover block has two or more rows. Rows firstRow+1
                        // through lastRow are deleted from the time column rightward, shifting
                        // cells up, and firstRow's time cell is blanked. A single leftover row is
                        // left as it is.
                        if (firstRow > 0)
                        {
                            Excel.Range timeCell = sheet.Cells[firstRow, timeCol];

                            if (lastRow > firstRow)
                            {
                                Excel.Range leftoverArea = sheet.Range[sheet.Cells[firstRow + 1, timeCol], sheet.Cells[lastRow, lastCol]];
                                leftoverArea.Delete(Excel.XlDeleteShiftDirection.xlShiftUp);
                                timeCell.Value = null;
                            }
                        }
                    }

                    // Adjust the number of rows in the all-day area
                    Excel.Range allDayRow1 = names.Item("AllDayRow1").RefersToRange;
                    // Counts the rows from AllDayRow1 to the row above StartTime; for example,
                    // AllDayRow1 on row 4 and StartTime on row 8 give 4.
                    int allDayRowCount = startTimeLabel.Row - 1 - allDayRow1.Row + 1;
                    if (_maxAllDayRows > allDayRowCount)
                    {
                        // New rows go below the second all-day row and take that row's content and
                        // format. Continuing the example with 6 rows requested, rowsToAdd is 2,
                        // and rows 6 through 8 are inserted and then copied from row 5.
                        int rowsToAdd = _maxAllDayRows - allDayRowCount;
                        Excel.Range insertStart = sheet.Cells[allDayRow1.Row + 2, 1];
                        Excel.Range insertEnd = sheet.Cells[allDayRow1.Row + 2 + rowsToAdd, 1];

                        sheet.Range[insertStart.EntireRow, insertEnd.EntireRow].Insert(
                            Excel.XlInsertShiftDirection.xlShiftDown,
                            Excel.XlInsertFormatOrigin.xlFormatFromLeftOrAbove);

                        sheet.Cells[allDayRow1.Row + 1, 1].EntireRow.Copy(
                            sheet.Range[sheet.Cells[allDayRow1.Row + 2, 1].EntireRow,
                                        sheet.Cells[allDayRow1.Row + 2 + rowsToAdd, 1].EntireRow]);
                    }
                    else if (allDayRowCount > _maxAllDayRows)
                    {
                        // Rows are removed starting just below AllDayRow1. For example, 10 rows
                        // with 6 requested give rowsToRemove 3, which deletes the four rows
                        // AllDayRow1+1 through AllDayRow1+4. An excess of exactly 1 gives 0, so
                        // nothing is deleted.
                        int rowsToRemove = allDayRowCount - _maxAllDayRows - 1;
                        if (rowsToRemove > 0)
                        {
                            Excel.Range deleteStart = sheet.Cells[allDayRow1.Row + 1, 1];
                            Excel.Range deleteEnd = sheet.Cells[allDayRow1.Row + 1 + rowsToRemove, 1];

                            sheet.Range[deleteStart.EntireRow, deleteEnd.EntireRow].Delete();
                        }
                    }

                    // Determine the width of the area to the right of the time column
                    int width = (sheet.UsedRange.Column - 1) + sheet.UsedRange.Columns.Count - col;

                    // Insert or delete columns to match the maximum columns per day
                    if (width < _maxColumnsPerDay)
                    {
                        // width is the last used column's index minus the time column; a used
                        // range starting in column B with 8 columns and the time column in B gives
                        // 1 + 8 - 2 = 7. Missing columns are inserted from col + 2 so the first
                        // item column keeps its place. For example, width 5 with 7 requested
                        // inserts col+2 through col+3.
                        Excel.Range start = sheet.Cells[1, col + 2];
                        Excel.Range end = sheet.Cells[1, col + 1 + _maxColumnsPerDay - width];

                        sheet.Range[start.EntireColumn, end.EntireColumn].Insert(
                            Excel.XlInsertShiftDirection.xlShiftToRight,
                            Excel.XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                    }
                    else if (width > _maxColumnsPerDay)
                    {
                        // Extra columns are deleted from col + 2 onward; for example, width 9 with
                        // 7 requested deletes col+2 through col+3.
                        Excel.Range start = sheet.Cells[1, col + 2];
                        Excel.Range end = sheet.Cells[1, col + 1 + width - _maxColumnsPerDay];

                        sheet.Range[start.EntireColumn, end.EntireColumn].Delete();
                    }

                    // If no time slots were populated, just populate them
                    if (rows.Count == 0)
                    {
                        // Reached only when the label loop never ran. It fills rows with the
                        // inclusive range up to LastTimeslot without writing any labels.
                        row = startTimeLabel.Row;
                        col = startTimeLabel.Column;
                        timeSlot = timeslotData.FirstTimeslot;

                        for (; timeSlot <= timeslotData.LastTimeslot; timeSlot += timeslotData.TimeslotLength)
                        {
                            rows.Add(timeSlot, row);
                            row++;
                        }
                    }

                    // Mark cells where items should be put for time-ranged items
                    timeSlot = timeslotData.FirstTimeslot;
                    // lastVisibleDate is one second before LastTimeslot on this day, such as
                    // 17:59:59 for an 18:00 last timeslot. Items ending after it continue past the
                    // page.
                    firstVisibleDate = date.Date;
                    DateTime lastVisibleDate = firstVisibleDate.AddSeconds(-1) + timeslotData.LastTimeslot;
                    // Collects every item shown on this page, timed and all-day, for the legend.
                    List<IScheduleItem> completeItemList = new List<IScheduleItem>();

                    // The last argument passes the inverse of the all-day-area option, so the
                    // layout gets the opposite setting from the one used below when collecting
                    // all-day items.
                    DayColumn dayColumn = new DayColumn();
                    dayColumn.Initialize(calendars, date.Date + timeslotData.FirstTimeslot, lastVisibleDate,
                                         timeslotData.TimeslotLength, _maxColumnsPerDay,
                                         !_showTimedMultidayItemsInAllDayArea);
                    List<TimeSlotItem> timeslotItems = dayColumn.TimeslotItems;

                    List<TimeslotItemInfo> itemList = new List<TimeslotItemInfo>();
                    foreach (TimeSlotItem item in timeslotItems)
                    {
                        // Layout positions are relative, so they are shifted onto the sheet: row 0
                        // is the StartTime row and column 0 is the first column right of the time
                        // column. For example, StartTime in A10 with StartRow 2, Height 3,
                        // StartColumn 0 and Width 2 gives rows 12 to 14, columns B to C.
                        TimeslotItemInfo newItem = new TimeslotItemInfo();
                        newItem.Item = item.Item;
                        newItem.FirstRow = startTimeLabel.Row + item.StartRow;
                        newItem.LastRow = newItem.FirstRow + item.Height - 1;
                        newItem.FirstCol = col + 1 + item.StartColumn;
                        newItem.LastCol = newItem.FirstCol + item.Width - 1;
                        itemList.Add(newItem);
                        completeItemList.Add(newItem.Item);
                    }

                    // Populate timeslot items
                    foreach (TimeslotItemInfo itemInfo in itemList)
                    {
                        // Create formatted cell for appointment or task
                        ScheduleItemCell calendarCell = new ScheduleItemCell();
                        // The seventh argument, which PopulateAllDayArea sets to _showDescription,
                        // is false here. The description is appended below instead, so the
                        // optional blank line can come before it.
                        calendarCell.Initialize(
                            itemInfo.Item,
                            _timeFormat,
                            _showStartTime,
                            _showEndTime,
                            _showLocation,
                            false,
                            false,
                            _showTimeOnSeparateLine,
                            _showLocationOnSeparateLine,
                            _boldTimeText,
                            _boldTitleText);

                        // Merge cells if more than 1
                        Excel.Range cell = sheet.Range[sheet.Cells[itemInfo.FirstRow, itemInfo.FirstCol],
                                                       sheet.Cells[itemInfo.LastRow, itemInfo.LastCol]];
                        // UnMerge clears any merge left in the range before the item's rows and
                        // columns are merged into one cell.
                        cell.UnMerge();
                        cell.Merge(Type.Missing);

                        // Output text 
                        ExcelUtils.ClearConditionalFormats(sheet, cell, calendarCell);
                        string value = calendarCell.Text;
                        // The description goes on a new line, or after an empty line when that
                        // option is set. Blank or whitespace-only descriptions are skipped.
                        if (_showDescription && !string.IsNullOrWhiteSpace(itemInfo.Item.Description))
                        {
                            value += "\n";
                            if (_blankLineAboveDescription)
                            {
                                value += "\n";
                            }

                            value += itemInfo.Item.Description;
                        }
                        cell.Value = value;
                        cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;

                        // Outline the cell
                        cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        cell.Borders.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);

                        // If item spans this day and the next, separate them by a dashed line
                        if (itemInfo.Item.EndDateTime > lastVisibleDate)
                        {
                            // A dashed bottom edge marks items that continue past the page's last
                            // timeslot. Thick borders drop to medium for this dashed edge, and
                            // other thicknesses keep their converted weight.
                            cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlDash;
                            if (calendarCell.Appearance.BorderThickness == BorderThicknessType.Thick)
                            {
                                cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight =
                                    Excel.XlBorderWeight.xlMedium;
                            }
                            else
                            {
                                cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight =
                                    ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                            }
                        }

                        // Format cell
                        if (_overrideFontSize != null)
                        {
                            // The user's font size wins. Otherwise the item's own size is used
                            // only when it is above 1, and the cell's existing size stays.
                            cell.Font.Size = _overrideFontSize.Value;
                        }
                        else if (calendarCell.Appearance.FontSize > 1)
                        {
                            cell.Font.Size = calendarCell.Appearance.FontSize;
                        }

                        if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                        {
                            cell.Font.Name = calendarCell.Appearance.FontName;
                        }

                        cell.Font.Bold = calendarCell.Appearance.IsBold;
                        cell.Font.Italic = calendarCell.Appearance.IsItalic;
                        cell.Font.Underline = calendarCell.Appearance.IsUnderline;
                        cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

                        switch (calendarCell.Appearance.HorizontalAlignment)
                        {
                            case HorizontalAlignment.Center:
                                cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                                break;
                            case HorizontalAlignment.Left:
                                cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                                break;
                            case HorizontalAlignment.Right:
                                cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                                break;
                        }
                        cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                        // Timed cells always wrap and never shrink, whatever the all-day text
                        // behavior option says.
                        cell.WrapText = true;
                        cell.ShrinkToFit = false;

                        if (_boldTimeText || _boldTitleText)
                        {
                            // FormatCellText is called only when bold times or bold titles are
                            // requested.
                            ExcelUtils.FormatCellText(cell);
                        }
                    }
                    // Add all-day/multiday events

                    // Get all non-timed items, as well as all-day time items
                    List<IScheduleItem> allDayItems =
                        calendars.GetItemsInRange(date.Date, date.Date.AddDays(1).AddSeconds(-1), false, true, true, false);

                    // Timed items are added only when they start and end on different calendar
                    // dates. The combined list is then sorted so they fall in among the all-day
                    // items.
                    if (_showTimedMultidayItemsInAllDayArea)
                    {
                        // Get timed multiday items
                        List<IScheduleItem> timedMultidayItems =
                            calendars.GetItemsInRange(date.Date, date.Date.AddDays(1).AddSeconds(-1), true, false, true, false)
                                     .Where(scheduleItem => scheduleItem.StartDateTime.Date != scheduleItem.EndDateTime.Date).ToList();

                        allDayItems.AddRange(timedMultidayItems);
                        allDayItems.Sort();
                    }

                    ExcelUtils.FitToPage(sheet);

                    // The day's date is passed as the first visible date, and the all-day
                    // placement counts rows down from dateName.
                    PopulateAllDayArea(sheet, testCell, date, dateName, allDayItems);

                    completeItemList.AddRange(allDayItems);
                    ExcelUtils.InsertLegend(names, workbook, completeItemList);
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, date);

                    status.EndOperation();

                    date = date.AddDays(1);
                }

                // Delete the hidden test sheet
                testSheet.Delete();

                // Activating the first day page leaves the workbook open on the earliest date.
                if (firstDaySheet != null)
                {
                    firstDaySheet.Activate();
                }
            }
            catch (Exception err)
            {
                FormError.ShowError(err);
            }
        }

        /// <summary>
        /// Applies a continuous border in the item's border color and thickness. It is skipped when
        /// that color is fully transparent, and rewritten only when the current color or line style
        /// differs. Any exception while reading or writing the borders is swallowed, leaving them
        /// as they were.
        /// </summary>
        private static void UpdateBorder(ScheduleItemCell calendarCell, Excel.Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A > 0)
            {
                try
                {
                    int color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);

                    if (cell.Borders.Color != color ||
                        (cell.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString()))
                    {
                        // Outline selected cells with border for
                        cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        cell.Borders.Color = color;
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Searches the rows below the Date cell, in its column, starting at this date's cached
        /// offset or at 1. Returns the first row whose Date column is not in populatedCells, or
        /// null once offset reaches maxRows. After each try the cache holds the next offset, so the
        /// next search for the same date starts below the row just returned; with Date on row 3 and
        /// maxRows 6, rows 4 through 8 can be returned.
        /// </summary>
        private Excel.Range FindAvailableAllDayCell(Excel.Worksheet ws, Excel.Names names, Excel.Name dateName,
                                                    Dictionary<DateTime, int> dateToKnownOffsetMap,
                                                    Dictionary<int, List<int>> populatedCells, DateTime date,
                                                    int maxRows)
        {
            Excel.Range result = null;
            Excel.Range startCell = dateName.RefersToRange;
            int offset = 1;
            if (dateToKnownOffsetMap.ContainsKey(date))
            {
                offset = dateToKnownOffsetMap[date];
            }
            int row = startCell.Row;
            int col = startCell.Column;

            while (result == null && offset < maxRows)
            {
                row = startCell.Row + offset;

                // Only the Date column is checked. A row counts as free when it has no entry or
                // when that column is not listed for it.
                if (!populatedCells.ContainsKey(row) || !populatedCells[row].Contains(col))
                {
                    result = ws.Cells[row, col];
                }
                offset++;
                if (!dateToKnownOffsetMap.ContainsKey(date))
                {
                    dateToKnownOffsetMap.Add(date, offset);
                }
                else
                {
                    dateToKnownOffsetMap[date] = offset;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills the day's all-day items from the top down below the Date cell, one merged row
        /// each, growing taller in wrap mode. populatedCells maps a row to the columns already
        /// used, moreCells gathers per date the items that found no free row, and dateToKnownYMap
        /// holds the per-date search offset; all three live for this call only. Nothing is written
        /// when the sheet has no StartTime name.
        /// </summary>
        private void PopulateAllDayArea(Excel.Worksheet ws, Excel.Range testCell, DateTime firstVisibleDate,
                                        Excel.Name dateName,
                                        List<IScheduleItem> items)
        {
            Dictionary<int, List<int>> populatedCells = new Dictionary<int, List<int>>();
            Dictionary<DateTime, MoreItemInfo> moreCells = new Dictionary<DateTime, MoreItemInfo>();
            Dictionary<DateTime, int> dateToKnownYMap = new Dictionary<DateTime, int>();
            Excel.Names names = ws.Names;

            Excel.Range startLabel = Utils.GetNamedRange(ws.Names, "StartTime");
            if (startLabel != null)
            {
                foreach (IScheduleItem item in items)
                {
                    try
                    {
                        // Generate cell so that the height of the text can be taken into account and multiple row consumed
                        ScheduleItemCell calendarCell = new ScheduleItemCell();
                        // Unlike timed items, the rendered text here includes the description when
                        // that option is on. Bold times are always off, while bold titles follow
                        // the option.
                        calendarCell.Initialize(
                            item,
                            _timeFormat,
                            _showStartTime,
                            _showEndTime,
                            _showLocation,
                            false,
                            _showDescription,
                            _showTimeOnSeparateLine,
                            _showLocationOnSeparateLine,
                            /*boldTimeText*/false,
                            _boldTitleText);

                        // The key is the item's start date, so an item that began on an earlier
                        // day keeps its own search offset. populatedCells still keeps two items
                        // off the same row.
                        DateTime date = item.StartDateTime.Date;

                        Excel.Range firstCell = FindAvailableAllDayCell(ws, names, dateName, dateToKnownYMap, populatedCells,
                                                                        date, _maxAllDayRows);
                        // No free row is left, so the item goes to the row maxAllDayRows below the
                        // Date cell. The first overflow for a start date blanks that cell and
                        // starts a MoreItemInfo; later ones are appended to its Items list and
                        // shown after the loop.
                        if (firstCell == null)
                        {
                            // NOTE: Assuming 1 row per item
                            firstCell = ws.Cells[dateName.RefersToRange.Row + _maxAllDayRows, dateName.RefersToRange.Column];
                            if (!moreCells.ContainsKey(date))
                            {
                                firstCell.Value = "";
                                moreCells.Add(date, new MoreItemInfo(firstCell, calendarCell));
                            }
                            else
                            {
                                moreCells[date].Items.Add(calendarCell);
                            }

                            if (!populatedCells.ContainsKey(firstCell.Row))
                            {
                                populatedCells.Add(firstCell.Row, new List<int>());
                            }
                            populatedCells[firstCell.Row].Add(firstCell.Column);

                            continue;
                        }

                        int startCol = firstCell.Column;
                        // The merge runs from the found column to _maxColumnsPerDay columns right
                        // of the StartTime column; for example, both in column A with 7 columns
                        // gives A through H.
                        int endCol = startLabel.Column + _maxColumnsPerDay;

                        if (!populatedCells.ContainsKey(firstCell.Row))
                        {
                            populatedCells.Add(firstCell.Row, new List<int>());
                        }
                        // Every spanned column is marked, so later searches and wrap checks treat
                        // this row as taken.
                        for (int i = startCol; i <= endCol; i++)
                        {
                            populatedCells[firstCell.Row].Add(i);
                        }

                        Excel.Range cell = ws.Range[firstCell, ws.Cells[firstCell.Row, endCol]];

                        // Merge cells across the width of the all-day area
                        cell.UnMerge();
                        cell.Merge(Type.Missing);

                        PopulateAllDayCell(calendarCell, cell);

                        if (_wrapAllDayText)
                        {
                            // isLastItem compares against the list's final element. Only that item
                            // may wrap into the row maxAllDayRows below the Date cell.
                            bool isLastItem = items.Last() == item;

                            WrapAllDayCellText(ws, testCell, populatedCells, calendarCell, firstCell, dateName,
                                               startCol, endCol, isLastItem);
                        }
                    }
                    catch (Exception err)
                    {
                        throw err;
                    }
                }

                // Fill any more cells
                foreach (MoreItemInfo moreItemCell in moreCells.Values)
                {
                    // Overflow cells are filled after all items are placed, so each date's count
                    // is final.
                    Excel.Range cell = moreItemCell.Cell;
                    int count = moreItemCell.Items.Count;

                    // A single overflow item is shown like any other. Two or more become a label
                    // such as +3 more, whose comment lists each item's text on its own line.
                    if (count == 1)
                    {
                        // Only one item needs to be more
                        PopulateAllDayCell(moreItemCell.Items[0], cell);
                        cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                    }
                    else
                    {
                        // Multiple items listed
                        string more = "";
                        foreach (ScheduleItemCell item in moreItemCell.Items)
                        {
                            if (!string.IsNullOrEmpty(item.Text))
                            {
                                // Item text may carry <b> and </b> markers, and they are stripped
                                // here since the comment shows plain text.
                                more += item.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                            }
                        }
                        more = more.Trim();

                        cell.Value = "+" + count + " more";
                        cell.ClearComments();
                        Excel.Comment commentBox = cell.AddComment(more);
                        commentBox.Shape.TextFrame.AutoSize = true;
                        // An auto-sized comment wider than 400 points is narrowed to 400 and keeps
                        // the same area; for example, 600 by 30 becomes 400 by 45.
                        if (commentBox.Shape.Width > 400)
                        {
                            float area = commentBox.Shape.Width * commentBox.Shape.Height;
                            commentBox.Shape.Width = 400;
                            commentBox.Shape.Height = area / 400;
                        }

                        if (!populatedCells.ContainsKey(cell.Row))
                        {
                            populatedCells.Add(cell.Row, new List<int>());
                        }

                        populatedCells[cell.Row].Add(cell.Column);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one rendered item into an all-day cell or merged range: text, font, alignment,
        /// fill and border, an optional tooltip comment, then the text behavior chosen in Generate.
        /// </summary>
        private void PopulateAllDayCell(ScheduleItemCell calendarCell, Excel.Range cell)
        {
            cell.Value = calendarCell.Text;

            // The same font size rule as for timed items: the override first, otherwise the item's
            // size only when it is above 1.
            if (_overrideFontSize != null)
            {
                cell.Font.Size = _overrideFontSize.Value;
            }
            else if (calendarCell.Appearance.FontSize > 1)
            {
                cell.Font.Size = calendarCell.Appearance.FontSize;
            }

            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
            {
                cell.Font.Name = calendarCell.Appearance.FontName;
            }

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            // Only bold titles trigger FormatCellText here, since the all-day cells are always
            // built with bold times off.
            if (_boldTitleText)
            {
                ExcelUtils.FormatCellText(cell);
            }
            switch (calendarCell.Appearance.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    break;
                case HorizontalAlignment.Left:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    break;
                case HorizontalAlignment.Right:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                    break;
            }
            cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            UpdateBorder(calendarCell, cell);

            // A comment is added only when the tooltip has text and differs from the cell text. It
            // goes on the top-left cell of the range, with the same 400-point width cap as the
            // overflow comments.
            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                Excel.Range c = cell.Worksheet.Cells[cell.Row, cell.Column];
                c.ClearComments();
                Excel.Comment commentBox = c.AddComment(calendarCell.Tooltip);
                commentBox.Shape.TextFrame.AutoSize = true;
                if (commentBox.Shape.Width > 400)
                {
                    float area = commentBox.Shape.Width * commentBox.Shape.Height;
                    commentBox.Shape.Width = 400;
                    commentBox.Shape.Height = area / 400;
                }
            }

            // Exactly one behavior applies: wrap, shrink, or neither when Don't wrap text is
            // chosen.
            if (_wrapAllDayText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
                return;
            }
            if (_shrinkAllDayText)
            {
                cell.WrapText = false;
                cell.ShrinkToFit = true;
                return;
            }
            cell.WrapText = false;
            cell.ShrinkToFit = false;
        }

        /// <summary>
        /// Measures how tall the item's text becomes at the merged width and, if it is taller than
        /// one row, extends the merge down into free rows. It copies the text and font into the
        /// hidden test cell, widens that cell to the spanned width, autofits its row and compares
        /// heights. It returns the final range, which is the input cell unless the merge grew.
        /// </summary>
        private Excel.Range WrapAllDayCellText(Excel.Worksheet ws, Excel.Range testCell,
                                               Dictionary<int, List<int>> populatedCells,
                                               ScheduleItemCell calendarCell, Excel.Range cell, Excel.Name resolvedDataName, int startCol, int endCol,
                                               bool isLastItem)
        {
            // Need to set all of the appearence properties first so the wrap calculation is accurate
            if (_wrapAllDayText && cell?.Value != null && resolvedDataName != null)
            {
                // Runs only in wrap mode, when the cell has a value and a Date name is given;
                // otherwise only the border is updated.
                testCell.Value = calendarCell.Text;

                // Set up appearance for wraping calculation
                if (_overrideFontSize != null)
                {
                    // Size and name are set only when known, so otherwise the test cell keeps the
                    // values left by the previous measured item.
                    testCell.Font.Size = _overrideFontSize.Value;
                }
                else if (calendarCell.Appearance.FontSize > 1)
                {
                    testCell.Font.Size = calendarCell.Appearance.FontSize;
                }

                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }

                // Number of columns the item spans
                int spanCount = endCol - startCol + 1;

                // FormatCellText is applied to the test cell every time, whereas on the real cell
                // it depends on the bold options.
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                ExcelUtils.FormatCellText(testCell);

                // Some templates don't use a column of data, thus EntireColumn.Width is bogus
                Excel.Range columnCell = cell;
                // ColumnWidth of a multi-column range is not a double when the widths differ, so
                // the first cell's width is used instead.
                if (!(columnCell.ColumnWidth is double))
                {
                    columnCell = cell[1, 1];
                }

                if (columnCell.ColumnWidth is double)
                {
                    try
                    {
                        // Starts at the summed character width, capped at 250, then grows in 0.5
                        // steps until the test cell's point width reaches the spanned point width.
                        // For example, a 10-character column spanning 8 columns starts at 80.
                        testCell.ColumnWidth = Math.Min(columnCell.ColumnWidth * spanCount, 250);
                        while (testCell.Width < columnCell.Width * spanCount && testCell.ColumnWidth < 250)
                        {
                            testCell.ColumnWidth += 0.5;
                        }
                    }
                    catch
                    {
                        // If target cell is merged, the width adjustment can fail, but we aren't going to do the adjustment anyway
                        return cell;
                    }
                }
                else
                {
                    return cell;
                }
                testCell.WrapText = true;
                // AutoFit on the wrapped test row gives the height the text needs at that width.
                testCell.EntireRow.AutoFit();
                double testCellHeight = testCell.Height;
                double cellHeight = cell.Height;

                // Check that text will wrap across multiple rows
                if (testCellHeight > cellHeight)
                {
                    // rowsSpanned is the needed height in single-row units. The fraction rounds up
                    // only when it is above WRAP_FUDGE_FACTOR, and 1 is subtracted for the row
                    // already used. For example, 45 over 15 is 3.0, which gives 2 extra rows; 50
                    // over 15 is about 3.33, which gives 3 if 0.33 exceeds the fudge factor, else
                    // 2.
                    double rowsSpanned = testCellHeight/cellHeight;
                    int rowDifferential = Convert.ToInt32((rowsSpanned - Math.Truncate(rowsSpanned) > ExcelUtils.WRAP_FUDGE_FACTOR
                                                               ? Math.Ceiling(rowsSpanned)
                                                               : Math.Floor(rowsSpanned))) - 1;
                    // Wrapping may not go past maxAllDayRows below the Date cell, and items other
                    // than the last stop one row earlier.
                    int maxRow = resolvedDataName.RefersToRange.Row + _maxAllDayRows;

                    if (!isLastItem)
                    {
                        // Don't wrap into the 1 pix cell, since it can mess up the end calculation.

                        maxRow--;
                    }

                    // For example, Date on row 3 with 6 rows makes maxRow 9, or 8 for an item that
                    // is not last, so an item on row 7 asking for 3 extra rows is cut to 1.
                    if (cell.Row + rowDifferential > maxRow)
                    {
                        rowDifferential = maxRow - cell.Row;
                    }

                    // Check to see if other cells are populated. Would need to be more sophisticated to deal with
                    // height spans other than 1 cell
                    for (int i = cell.Row + 1; i <= cell.Row + rowDifferential; i++)
                    {
                        // A populated cell in any spanned column stops the growth just above its
                        // row. The loop condition reads rowDifferential, so shrinking it also ends
                        // the outer loop.
                        if (populatedCells.ContainsKey(i))
                        {
                            for (int j = startCol; j <= endCol; j++)
                            {
                                if (populatedCells[i].Contains(j))
                                {
                                    rowDifferential = i - cell.Row - 1;
                                    break;
                                }
                            }
                        }
                    }

                    // Allow cell to wrap into cells below, if possible.
                    if (rowDifferential > 0)
                    {
                        // The new rows are marked across the whole span before the range from the
                        // item row to endCol is merged again and top-aligned.
                        for (int i = cell.Row + 1; i <= cell.Row + rowDifferential; i++)
                        {
                            if (!populatedCells.ContainsKey(i))
                            {
                                populatedCells.Add(i, new List<int>());
                            }

                            for (int j = startCol; j <= endCol; j++)
                            {
                                populatedCells[i].Add(j);
                            }
                        }
                        Excel.Range lastCell = ws.Cells[cell.Row + rowDifferential, endCol];
                        cell = ws.Range[cell, lastCell];

                        cell.UnMerge();
                        cell.Merge(Type.Missing);
                        cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                    }
                }
            }

            // The border is drawn on the final range, so a grown merge gets one outline around all
            // its rows.
            UpdateBorder(calendarCell, cell);

            return cell;
        }
    }
}
