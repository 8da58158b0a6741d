/*
 * Generates a printable workbook with one Excel worksheet per day, each holding a date title,
 * timeslot rows filled with timed calendar items, an all-day area above them and a task list. The
 * constructor registers the user options and the named-cell rules the template workbook must meet.
 * Generate reads those options into the instance fields, loads calendar data for the whole date
 * span, copies the single template sheet once per day, then reshapes and fills each copy in turn.
 * PopulateAllDayArea, FindAvailableAllDayCell, WrapAllDayCellText and PopulateAllDayCell share a
 * row-to-columns occupancy map so all-day items do not overlap, and surplus items are gathered
 * into a "+N more" cell. A hidden scratch sheet exists only during generation and is used to
 * measure wrapped text height.
 */
namespace Pribedex.PrintableCal.Addins.Templates.SingleDayTemplate
{
    using Microsoft.Office.Interop.Excel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Linq;
    using Pribedex.PrintableCal.Addins.Templates.SingleDayWithTaskListTemplate.Properties;
    using Pribedex.PrintableCal.Common;
    using Pribedex.PrintableCal.Common.Validation;
    using Pribedex.PrintableCal.Interfaces;

    /// <summary>
    /// Exported through MEF as an ITemplate; the Style metadata string repeats STYLE, which is also
    /// the value passed to the base constructor.
    /// </summary>
    [Export(typeof(ITemplate)), ExportMetadata("Style", "Day - 1 Day/Page with Task List")]
    public class SingleDayWithTaskListTemplate : TemplateBase
    {
        /// <summary>
        /// Each option label is also the key later passed to GetTemplateOption, and Generate
        /// matches the combo box value strings (wrap modes, "Use default", sort choices) by plain
        /// string equality, so changing one of these texts changes both the UI label and the
        /// lookup.
        /// </summary>
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_MAX_ALL_DAY_ROWS = "Max. all-day rows:";
        private static string OPTION_MAX_COLUMNS = "Max. columns:";
        private static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        private static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        private static string OPTION_SHOW_COMPLETED_TASKS = "Show completed tasks";
        private static string OPTION_SHOW_DESCRIPTION = "Show description";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        private static string OPTION_SHOW_OVERDUE_TASKS = "Show overdue tasks";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_TASKS_THAT_HAVE_NO_DUE_DATE = "Show tasks that have no due date";
        private static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        private static string OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA = "Show timed multiday items in all-day area";
        private static string OPTION_SORT_BY_CALENDAR_DATA_SOURCE = "Calendar data source";
        private static string OPTION_SORT_BY_STARTING_TIME = "Time";
        private static string OPTION_SORT_ORDER = "Task sort order:";
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_TEXT_BEHAVIOR = "All-day area text behavior:";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_TIMESLOTS = "Timeslots:";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_USE_BOLD_TITLE = "Use bold text for item titles";
        private static string STYLE = "Day - 1 Day/Page with Task List";
        /// <summary>
        /// These initial values only last until Generate runs, which overwrites every one of them
        /// from the template options before any sheet is filled.
        /// </summary>
        private bool _blankLineAboveDescription = true;
        private bool _boldTimeText;
        private bool _boldTitleText;
        private int _maxAllDayRows = 6;
        private int _maxColumnsPerDay = 6;
        /// <summary>
        /// Null means each item's own appearance font size is used; it holds a number only when the
        /// font size option parses as an integer.
        /// </summary>
        private int? _overrideFontSize;
        private bool _showCompletedTasks;
        private bool _showDescription = true;
        private bool _showEndTime;
        private bool _showLocation = true;
        private bool _showLocationOnSeparateLine = true;
        private bool _showOverdueTasks = true;
        private bool _showStartTime = true;
        private bool _showTasksThatHaveNoDueDate = true;
        private bool _showTimedMultidayItemsInAllDayArea = true;
        private bool _showTimeOnSeparateLine = true;
        /// <summary>
        /// Together with _wrapAllDayText this encodes the three all-day text modes: wrap, shrink to
        /// fit, or neither when both flags are false.
        /// </summary>
        private bool _shrinkAllDayText;
        private TimeFormat _timeFormat;
        private bool _wrapAllDayText = true;

        public SingleDayWithTaskListTemplate() : base(STYLE)
        {
            // The start date defaults to today as of the moment this template object is
            // constructed, not the moment Generate runs.
            DateTime defaultStartDate = DateTime.Today;
            base.TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, defaultStartDate, false));
            TemplateOptions.Add(
                    new TemplateOptionComboBox(OPTION_NUMBER_OF_DAYS, 1, 1, 180));
            TemplateOptions.Add(new TemplateOptionTimeslots(OPTION_TIMESLOTS, new TimeslotOptionData()));
            TemplateOptions.Add(
                new TemplateOptionComboBox(OPTION_MAX_COLUMNS, 7, 2, 50));
            TemplateOptions.Add(
                new TemplateOptionComboBox(OPTION_MAX_ALL_DAY_ROWS, 6, 3, 60));
            TemplateOptions.Add(
               new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[]
                   {
                       OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
                       OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT,
                       OPTION_TEXT_BEHAVIOR_SHRINK_TEXT
                   }));
            // The first entry is a string and the rest are integers; Generate turns the chosen
            // value into text and parses it, so "Use default" ends up as a null font size
            // override.
            TemplateOptions.Add(
                new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[]
                    {
                        OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30
                    }));
            TemplateOptions.Add(
                new TemplateOptionComboBox(OPTION_SORT_ORDER, OPTION_SORT_BY_STARTING_TIME, new object[]
                    {
                        OPTION_SORT_BY_STARTING_TIME, OPTION_SORT_BY_CALENDAR_DATA_SOURCE
                    }));
            TemplateOptions.Add(
                new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true,
                OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(
                        new TemplateOptionCheckbox(OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIME_ON_SEPARATE_LINE, true, true,
                OPTION_SHOW_START_TIME, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, true, true,
                OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, true,
                OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, false, true,
                OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLE, false, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_OVERDUE_TASKS, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_COMPLETED_TASKS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TASKS_THAT_HAVE_NO_DUE_DATE, true));

            // Output settings held in WordOptions: landscape, no fitting to page width, and 2
            // points of cell padding left and right with none above or below.
            WordOptions.IsOrientationPortrait = false;
            base.WordOptions.AutoFitToPageWidth = false;
            base.WordOptions.CellPaddingTopPts = 0;
            base.WordOptions.CellPaddingBottomPts = 0;
            base.WordOptions.CellPaddingLeftPts = 2;
            base.WordOptions.CellPaddingRightPts = 2;

            // These validations cover the names Generate looks up through each day sheet's Names
            // collection: Date, StartTime, AllDayRow1 and the two task list start cells.
            ValidationRules.Add(new NamedCellValidation("AllDayRow1",
                "This name is used to determine where the all-day area begins. The name should reference the top-left cell in the area where all-day items are to be listed.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("Date",
                "This name is used to determine where the date title is to be placed.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("StartTime",
                "This name is used to determine where the time slots begin. The name should reference the cell where the first time slot label is to be placed, such as 7:00 AM.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("TaskListDueRow1",
                "This name is used to determine the row where the task list should begin and the column where the due date/times are to be shown. The name should reference the cell where the first task should be shown. Additional tasks will be shown in the following rows.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("TaskListTitleRow1",
                "This name is used to determine the row where the task list should begin and the column where the task titles are to be shown. The name should reference the cell where the first task should be shown. Additional tasks will be shown in the following rows.",
                ValidationResultType.Error));
            // Ties TaskListTitleRow1 and TaskListDueRow1 to the same row in different columns,
            // because each task fills a single row across both columns.
            ValidationRules.Add(new CellPositionValidation("TaskListTitleRow1", Direction.Right, new string[] { "TaskListDueRow1" },
                "Each task will be listed on a single row. The cell names referencing where the task list begins should all be on the same row but in different columns.",
                ValidationResultType.Error));
            // Requires the all-day area above StartTime with at least 3 rows; the all-day resizing
            // in Generate inserts rows starting two rows below AllDayRow1 and copies the row just
            // below it, so it relies on that height.
            ValidationRules.Add(new CellOffsetValidation("AllDayRow1", 3, Direction.Below, "StartTime",
                "The all-day area must be above the time slot area, with at least 3 rows in the all-day area.",
                ValidationResultType.Error));
            // Only a warning: Generate uses the first sheet as the template, and any further
            // sheets stay in the output after the day sheets.
            ValidationRules.Add(new WorksheetCountValidation(1,
                "The entire 1-day template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                ValidationResultType.Warning));
        }

        public override Image Icon
        {
            get
            {
                return Resources.singledaywithtasklist;
            }
        }

        /// <summary>
        /// Calendar data is loaded for the whole span before any sheet exists, all day sheets are
        /// copied before the template sheet is deleted so they settle at indexes 1 to days, and the
        /// hidden holder sheet must outlive the per-day loop because PopulateAllDayArea measures
        /// text on it. Any exception is reported through FormError rather than passed to the
        /// caller.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                DateTime startDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                int days = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));
                // A static flag on ScheduleItemComparer, so it affects every sort made through
                // that comparer until the finally block sets it back to false.
                ScheduleItemComparer.GroupByCalendarDataSource = GetTemplateOption(OPTION_SORT_ORDER).ToString()
                    == OPTION_SORT_BY_CALENDAR_DATA_SOURCE;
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
                // Bold times only take effect when start times are shown at all.
                _boldTimeText = _showStartTime && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _boldTitleText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLE));
                _showCompletedTasks = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_COMPLETED_TASKS));
                _showOverdueTasks = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_OVERDUE_TASKS));
                _showTasksThatHaveNoDueDate = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TASKS_THAT_HAVE_NO_DUE_DATE));
                _wrapAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                // When the "Don't wrap text" mode is chosen, neither comparison matches and both
                // flags end false.
                _shrinkAllDayText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;

                int fontSize;
                // "Use default" fails to parse and gives a null override; a choice such as 12 is
                // read back as the integer 12.
                if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out fontSize))
                    _overrideFontSize = fontSize;
                else
                    _overrideFontSize = null;

                TimeslotOptionData timeslotOptionData = (TimeslotOptionData)GetTemplateOption(OPTION_TIMESLOTS);

                // Maps each fixed timeslot in the template to a row number on the worksheet
                Dictionary<TimeSpan, int> timeToRowMap = new Dictionary<TimeSpan, int>();

                // tempDate moves forward one day per sheet in each of the two loops below and is
                // reset to startDate between them.
                DateTime tempDate = startDate;

                status.StartOperation("Retrieving data from calendar sources...", 50);

                // Loads every source once for the whole span; the end is one second before
                // midnight after the last day, so a start of March 1 with 3 days covers March 1
                // 00:00:00 through March 3 23:59:59.
                calendars.Initialize(startDate, startDate.AddDays(days).AddSeconds(-1), status);

                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                const string titleRowDateFormat = "MMM d";
                Worksheet templateSheet = workbook.Sheets[1];

                // Done before any copy is made, since the per-day loop looks up Date, StartTime
                // and the other names through each copied sheet's own Names collection.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, templateSheet);

                Worksheet ws = templateSheet;

                Worksheet firstWorksheet = null;

                // Each copy goes right after the previous one while the template stays at index 1,
                // so copy i lands at index i + 1, the sheets end up in date order, and each is
                // named like "Mar 1".
                for (int i = 1; i <= days; i++)
                {
                    templateSheet.Copy(After: ws);

                    Worksheet newDayWorkSheet = workbook.Sheets[i + 1];

                    ExcelUtils.SetWorkSheetName(workbook, newDayWorkSheet, tempDate.ToString(titleRowDateFormat));

                    tempDate = tempDate.AddDays(1);

                    ws = newDayWorkSheet;
                }

                // The scratch sheet is added after the last sheet and hidden; its A1 cell is
                // handed to PopulateAllDayArea so WrapAllDayCellText can size item text without
                // touching the day sheets, and it is deleted after the per-day loop.
                Worksheet sheetHolder = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                sheetHolder.Visible = XlSheetVisibility.xlSheetHidden;

                Range holdingSheetTestCell = sheetHolder.Cells[1, 1];  // A fake test cell on the sheetholder sheet that mimic sheets that hold the 1-day template

                // Runs only in wrap mode and before the template sheet is deleted, since it is
                // given the template sheet.
                if (_wrapAllDayText)
                    ExcelUtils.UpdateNormalStyle(workbook, templateSheet, _overrideFontSize, calendars);

                // After this delete the day sheets occupy indexes 1 through days, which the next
                // loop relies on when it reads workbook.Sheets[i].
                templateSheet.Delete();  // delete original 1-day sheet that was a template for rest of sheets

                status.EndOperation();

                // The remaining 40 percent is split evenly across the days and each day's
                // operation is given PercentComplete plus one share; with 4 days each share is 10.
                double worksheetsPercentDone = 40.0 / days;   // Account for data load from calendar sources
                tempDate = startDate;

                for (int i = 1; i <= days; i++)
                {
                    ws = workbook.Sheets[i];

                    status.StartOperation($"Processing {tempDate.ToShortDateString()}...", status.PercentComplete + worksheetsPercentDone);

                    Names wsNames = ws.Names;

                    // Remembers the first day sheet so it can be activated once every sheet is
                    // filled.
                    if (firstWorksheet == null)
                        firstWorksheet = ws;

                    const string dateField = "Date";
                    // The Date cell receives the day's date, and its Name is kept because its
                    // column later anchors the columns of timed items.
                    wsNames.Item(dateField, Type.Missing, Type.Missing).RefersToRange.Value = tempDate;
                    Name dateFieldName = wsNames.Item(dateField, Type.Missing, Type.Missing);

                    Range timeStart = wsNames.Item("StartTime", Type.Missing, Type.Missing).RefersToRange;
                    Range taskListDueCell = ExcelUtils.GetNamedRange(wsNames, "TaskListDueRow1");
                    Range taskListTitleCell = ExcelUtils.GetNamedRange(wsNames, "TaskListTitleRow1");
                    Range taskListLastRowCell = ExcelUtils.GetNamedRange(wsNames, "TaskListLastRow1");

                    // row and col start at the StartTime label cell; row moves down one per
                    // configured timeslot.
                    int row = timeStart.Row;
                    int col = timeStart.Column;
                    bool are24HourDaysRequired = false;

                    TimeSpan timeslot = timeslotOptionData.FirstTimeslot;

                    // This walks the template's time-label column from StartTime and overwrites
                    // one label per configured timeslot, from FirstTimeslot up to but not
                    // including LastTimeslot. `are24HourDaysRequired` ends up false only when the
                    // last cell read still held a time. That means the template has more label rows
                    // than the configured range needs.
                    while (timeslot < timeslotOptionData.LastTimeslot)
                    {
                        // The flag is set again for every cell and cleared only when that cell
                        // holds a recognised time, so after the loop it reflects the last cell
                        // read.
                        Range thisCell = ws.Cells[row, col];
                        are24HourDaysRequired = true;

                        if (thisCell.Value is double)
                        {
                            // Excel stores a time as a fraction of a day, so 0.375 becomes 9
                            // hours; any value from 0 through 24 hours counts as a time label.
                            double hours = Convert.ToDouble(thisCell.Value) * 24;

                            if (hours >= 0 && hours <= 24)
                                are24HourDaysRequired = false;
                        }
                        else
                        {
                            if (thisCell.Value != null)
                            {
                                TimeSpan timespanValue = TimeSpan.Zero;

                                // A text label counts as a time when
                                // CalendarUtils.StringToTimeOfDay can parse it.
                                if (CalendarUtils.StringToTimeOfDay(
                                                        thisCell.Value.ToString(),
                                                        ref timespanValue,
                                                        false))
                                {
                                    are24HourDaysRequired = false;
                                }
                            }
                        }

                        // The text format is set before writing so Excel does not turn the label
                        // back into a time serial and the label stays exactly as formatted.
                        if (thisCell.NumberFormat != "@")
                        {
                            thisCell.NumberFormat = "@";
                        }

                        // The date part is dropped by the "t" format, which gives the current
                        // culture's short time, such as "9:00 AM" for a 9-hour slot.
                        DateTime formattedDateTimeValue = DateTime.Today + timeslot;

                        thisCell.Value = formattedDateTimeValue.ToString("t");

                        // The map lives outside the day loop and existing keys are skipped, so
                        // only the first sheet's rows enter it.
                        if (!timeToRowMap.ContainsKey(timeslot))
                        {
                            timeToRowMap.Add(timeslot, row);
                        }

                        row++;

                        timeslot = timeslot.Add(timeslotOptionData.TimeslotLength);
                    }

                    // Runs when the last label read held a time, or when no label was read at all,
                    // meaning the template may still have label rows below the configured range.
                    if (!are24HourDaysRequired)
                    {
                        int firstTimeslotRow = -1;
                        int lastTimeslotRow = -1;
                        int firstCol = col;
                        // lastCol is the used range's column count, used as the right edge of the
                        // rows removed below.
                        int lastCol = ws.UsedRange.Columns.Count;

                        // Remove the vestiges of the visual representation since we're using some of the rows
                        // for timeslot cells. These cells are styled to look like they're spanning days/multiple
                        // timeslots but they're really only for display purposes.
                        for (; row <= ws.UsedRange.Rows.Count; row++)
                        {
                            Range thisCell = ws.Cells[row, col];

                            if (thisCell.Value is double)
                            {
                                if (firstTimeslotRow < 0)
                                {
                                    firstTimeslotRow = row;
                                    lastTimeslotRow = row;
                                }
                                else
                                {
                                    lastTimeslotRow = row;
                                }
                            }
                            else
                            {
                                if (thisCell.Value != null)
                                {
                                    TimeSpan timespanValue = TimeSpan.Zero;

                                    if (CalendarUtils.StringToTimeOfDay(
                                                            thisCell.Value.ToString(),
                                                            ref timespanValue,
                                                            false))
                                    {
                                        if (firstTimeslotRow < 0)
                                        {
                                            firstTimeslotRow = row;
                                            lastTimeslotRow = row;
                                        }
                                        else
                                        {
                                            lastTimeslotRow = row;
                                        }
                                    }
                                }
                                else   // once we reach a non-timespan value, we're no longer dealing with the timeslot area
                                {
                                    break;
                                }
                            }
                        }

                        // A value of -1 means no leftover label was found. If leftover labels sit
                        // on rows 25 to 30, rows 26 to 30 are deleted from firstCol to lastCol
                        // with cells shifting up and the label on row 25 is cleared; with a single
                        // leftover row nothing is deleted or cleared.
                        if (firstTimeslotRow > 0)
                        {
                            Range firstTimeslotCell = ws.Cells[firstTimeslotRow, firstCol];

                            if (lastTimeslotRow > firstTimeslotRow)
                                ws.Range[ws.Cells[firstTimeslotRow + 1, firstCol], ws.Cells[lastTimeslotRow, lastCol]].Delete(XlDeleteShiftDirection.xlShiftUp);

                            if (lastTimeslotRow > firstTimeslotRow)
                                firstTimeslotCell.Value = null;
                        }
                    }

                    // Check that all-day area is the specified height
                    Range testAllDayRow1 = ws.Names.Item("AllDayRow1", Type.Missing, Type.Missing).RefersToRange;

                    int allDayRow1 = testAllDayRow1.Row;
                    // Counts the rows from AllDayRow1 down to the row just above StartTime:
                    // AllDayRow1 on row 5 and StartTime on row 9 give 4.
                    int numAllDayRows = (timeStart.Row - 1) - allDayRow1 + 1;

                    if (_maxAllDayRows > numAllDayRows)
                    {
                        // With 4 rows and a maximum of 6, rowstoInsert is 2, but the inclusive
                        // range from AllDayRow1 + 2 to AllDayRow1 + 4 inserts 3 rows, leaving 7,
                        // which is _maxAllDayRows + 1.
                        int rowstoInsert = _maxAllDayRows - numAllDayRows;

                        Range last = ws.Cells[allDayRow1 + 2, 1];
                        Range newLast = ws.Cells[allDayRow1 + 2 + rowstoInsert, 1];
                        // Inserting below the second all-day row leaves AllDayRow1 in place; the
                        // timeStart range follows its cell as rows shift, so later reads of
                        // timeStart.Row see the new position.
                        ws.Range[last.EntireRow, newLast.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);

                        // Copies the second all-day row, contents and formatting, over the
                        // inserted rows so they match the existing all-day rows.
                        ws.Cells[allDayRow1 + 1, 1].EntireRow.Copy(ws.Range[ws.Cells[allDayRow1 + 2, 1].EntireRow, ws.Cells[allDayRow1 + 2 + rowstoInsert, 1].EntireRow]);
                    }
                    else if (numAllDayRows > _maxAllDayRows)
                    {
                        // This branch also leaves _maxAllDayRows + 1 rows: 8 rows with a maximum
                        // of 6 deletes 1, and 7 rows deletes none. Deletion starts at the second
                        // all-day row, so the AllDayRow1 cell is never removed.
                        int rowsToDelete = numAllDayRows - _maxAllDayRows - 1;

                        if (rowsToDelete > 0)
                        {
                            Range first = ws.Cells[allDayRow1 + 1, 1];
                            Range last = ws.Cells[allDayRow1 + 1 + rowsToDelete, 1];
                            ws.Range[first.EntireRow, last.EntireRow].Delete();

                        }
                    }

                    // Check that day is the the specified width
                    Name wsNameDate = wsNames.Item("Date", Type.Missing, Type.Missing);
                    Range wsRangeDate = wsNameDate.RefersToRange;
                    // The current day width is taken from the column count of the AllDayRow1
                    // range.
                    int currentColumns = testAllDayRow1.Columns.Count;

                    // Columns are inserted or removed starting two columns right of Date, and the
                    // count equals the difference: with Date in column 2, 3 columns and a maximum
                    // of 7, columns 4 through 7 are inserted; with 9 columns and a maximum of 7,
                    // columns 4 and 5 are deleted.
                    if (currentColumns < _maxColumnsPerDay)
                    {
                        Range firstRangeToInsert = ws.Cells[1, wsRangeDate.Column + 2];
                        Range lastRangeToInsert = ws.Cells[1, wsRangeDate.Column + _maxColumnsPerDay - currentColumns + 1];
                        ws.Range[firstRangeToInsert.EntireColumn, lastRangeToInsert.EntireColumn].Insert(XlInsertShiftDirection.xlShiftToRight, XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                    }
                    else if (currentColumns > _maxColumnsPerDay)
                    {
                        Range firstRangeToDelete = ws.Cells[1, wsRangeDate.Column + 2];
                        Range lastRangeToDelete = ws.Cells[1, wsRangeDate.Column + currentColumns - _maxColumnsPerDay + 1];
                        ws.Range[firstRangeToDelete.EntireColumn, lastRangeToDelete.EntireColumn].Delete();
                    }

                    // Only reached when the label loop ran no iterations, that is when
                    // FirstTimeslot is not before LastTimeslot; unlike that loop, this one also
                    // maps LastTimeslot itself.
                    if (timeToRowMap.Count == 0)
                    {
                        row = timeStart.Row;
                        col = timeStart.Column;

                        timeslot = timeslotOptionData.FirstTimeslot;

                        while (timeslot <= timeslotOptionData.LastTimeslot)
                        {
                            timeToRowMap.Add(timeslot, row);
                            row++;

                            timeslot = timeslot.Add(timeslotOptionData.TimeslotLength);
                        }
                    }

                    // Populate items
                    List<IScheduleItem> templateOutputItems = new List<IScheduleItem>();

                    timeslot = timeslotOptionData.FirstTimeslot;

                    DateTime firstDate = tempDate.Date;
                    // A LastTimeslot of 18:00 gives 17:59:59 on that day; timed items are laid out
                    // from the day plus FirstTimeslot up to this moment, and an item ending later
                    // gets the dashed bottom edge below.
                    DateTime lastDate = firstDate.AddSeconds(-1) + timeslotOptionData.LastTimeslot;

                    DayColumn dayColumnItems = new DayColumn();
                    dayColumnItems.ExcludeItemType(ScheduleItemType.AllDaySingleDay);
                    // Single-day all-day items are excluded, _maxColumnsPerDay is the column
                    // limit, and the last argument is the negation of the option that moves timed
                    // multiday items into the all-day area.
                    dayColumnItems.Initialize(calendars, tempDate.Date + timeslotOptionData.FirstTimeslot,
                        lastDate, timeslotOptionData.TimeslotLength, this._maxColumnsPerDay,
                        !this._showTimedMultidayItemsInAllDayArea);

                    List<TimeSlotItem> timeslotItems = dayColumnItems.TimeslotItems;

                    List<TimeslotItemInfo> outputItems = new List<TimeslotItemInfo>();
                    foreach (TimeSlotItem timeslotItem in timeslotItems)
                    {
                        TimeslotItemInfo itemInfo = new TimeslotItemInfo();

                        itemInfo.Item = timeslotItem.Item;
                        // DayColumn offsets are relative to the StartTime row and the Date column:
                        // an item with StartRow 2 and Height 3 under StartTime on row 10 fills
                        // rows 12 to 14.
                        itemInfo.FirstRow = timeStart.Row + timeslotItem.StartRow;
                        itemInfo.LastRow = itemInfo.FirstRow + timeslotItem.Height - 1;
                        itemInfo.FirstCol = dateFieldName.RefersToRange.Column + timeslotItem.StartColumn;
                        itemInfo.LastCol = itemInfo.FirstCol + timeslotItem.Width - 1;

                        outputItems.Add(itemInfo);

                        // templateOutputItems gathers items shown on this sheet and is later
                        // handed to InsertLegend.
                        templateOutputItems.Add(itemInfo.Item);
                    }

                    foreach (TimeslotItemInfo item in outputItems)
                    {
                        ScheduleItemCell calendarCell = new ScheduleItemCell();

                        calendarCell.Initialize(item.Item, _timeFormat, _showStartTime, _showEndTime, _showLocation,
                            false, false, _showTimeOnSeparateLine, _showLocationOnSeparateLine, _boldTimeText, _boldTitleText);

                        Range cell = ws.Range[ws.Cells[item.FirstRow, item.FirstCol], ws.Cells[item.LastRow, item.LastCol]];

                        // Unmerging first clears any merge left from the template before the
                        // item's exact span is merged.
                        cell.UnMerge();
                        cell.Merge();

                        ExcelUtils.ClearConditionalFormats(ws, cell, calendarCell);

                        string text = calendarCell.Text;

                        // The text becomes the item text, a line break, an optional blank line,
                        // then the description; blank or whitespace descriptions add nothing.
                        if (_showDescription && !string.IsNullOrWhiteSpace(item.Item.Description))
                        {
                            text += "\n";

                            if (_blankLineAboveDescription)
                            {
                                text += "\n";
                            }

                            text += item.Item.Description;
                        }

                        cell.Value = text;
                        cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                        cell.Borders.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);

                        // A dashed bottom edge marks an item that runs past the last visible
                        // timeslot. A Medium border would otherwise be drawn thin, so it is set to
                        // medium here.
                        if (item.Item.EndDateTime > lastDate)
                        {
                            cell.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlDash;
                            if (calendarCell.Appearance.BorderThickness == BorderThicknessType.Medium)
                            {
                                cell.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlMedium;
                            }
                            else
                            {
                                cell.Borders[XlBordersIndex.xlEdgeBottom].Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                            }
                        }

                        // The font size option wins; otherwise the appearance size is used only
                        // when above 1, so 0 or 1 leaves the template's size.
                        if (_overrideFontSize.HasValue)
                            cell.Font.Size = _overrideFontSize.Value;
                        else if (calendarCell.Appearance.FontSize > 1)
                            cell.Font.Size = calendarCell.Appearance.FontSize;

                        if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                            cell.Font.Name = calendarCell.Appearance.FontName;

                        cell.Font.Bold = calendarCell.Appearance.IsBold;
                        cell.Font.Italic = calendarCell.Appearance.IsItalic;
                        cell.Font.Underline = calendarCell.Appearance.IsUnderline;
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

                        // Any other alignment value leaves the cell's existing horizontal
                        // alignment.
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

                        // Timed items always wrap and never shrink, whatever all-day text mode is
                        // chosen.
                        cell.WrapText = true;
                        cell.ShrinkToFit = false;

                        // calendarCell.Text can carry <b> markers, as the overflow comment code
                        // below shows by stripping them; FormatCellText is called only when a bold
                        // option is on.
                        if (_boldTimeText || _boldTitleText)
                        {
                            ExcelUtils.FormatCellText(cell);
                        }
                    }

                    // All-day items come from a second query over the same midnight to
                    // one-second-before-midnight window used for the day.
                    List<IScheduleItem> outputAllDayItems = calendars.GetItemsInRange(tempDate.Date, tempDate.Date.AddDays(1).AddSeconds(-1),
                        false, true, true, false);

                    if (_showTimedMultidayItemsInAllDayArea)
                    {
                        // Keeps only timed items whose start and end fall on different calendar
                        // dates, such as 10 PM to 2 AM the next day; they join the all-day list
                        // and the combined list is sorted before placement.
                        List<IScheduleItem> timedMultidayItems = calendars.GetItemsInRange(tempDate.Date, tempDate.Date.AddDays(1).AddSeconds(-1),
                            true, false, true, false).Where(scheduleItem => scheduleItem.StartDateTime.Date != scheduleItem.EndDateTime.Date).ToList();

                        outputAllDayItems.AddRange(timedMultidayItems);
                        outputAllDayItems.Sort();
                        templateOutputItems.AddRange(outputAllDayItems);
                    }

                    ExcelUtils.FitToPage(ws);
                    PopulateAllDayArea(ws, holdingSheetTestCell, tempDate, ws.Names.Item("AllDayRow1", Type.Missing, Type.Missing), outputAllDayItems);

                    // The task list receives the day's items plus every item without dates;
                    // PopulateTaskList applies the completed, overdue and no-due-date options.
                    List<IScheduleItem> taskListItems = calendars.GetItemsInRange(tempDate.Date, tempDate.Date.AddDays(1).AddSeconds(-1),
                        true, true, true, true);

                    taskListItems.AddRange(calendars.ItemsWithoutDates);

                    TemplateUtilities.PopulateTaskList(ws, tempDate, tempDate.Date.AddDays(1).AddSeconds(-1),
                        _showCompletedTasks, _showOverdueTasks, _showTasksThatHaveNoDueDate, taskListDueCell, taskListTitleCell, taskListLastRowCell, taskListItems);

                    templateOutputItems.AddRange(taskListItems);

                    // The legend and mini month calendar are placed through this sheet's own
                    // names, once per day sheet.
                    ExcelUtils.InsertLegend(wsNames, workbook, templateOutputItems);
                    ExcelUtils.InsertMiniMonthCalendar(wsNames, workbook, tempDate);

                    status.EndOperation();
                    tempDate = tempDate.AddDays(1);
                }

                // The scratch sheet is deleted only after every day is filled, since each day's
                // all-day area measured text on it.
                sheetHolder.Delete();

                if (firstWorksheet != null)
                {
                    firstWorksheet.Activate();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
            finally
            {
                // Runs on success and failure alike, so later sorts through ScheduleItemComparer
                // return to the default grouping.
                ScheduleItemComparer.GroupByCalendarDataSource = false;
            }
        }

        /// <summary>
        /// A border colour with alpha 0 leaves the existing borders untouched. Borders are
        /// rewritten only when colour or line style differ from the appearance, and any exception
        /// while reading or setting them is ignored so border trouble cannot stop the fill.
        /// </summary>
        private static void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                try
                {
                    int newBorderColor = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);

                    if (cell.Borders.Color != newBorderColor || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                    {
                        cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                        cell.Borders.Color = newBorderColor;

                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Scans only AllDayRow1's column downward, starting at the offset remembered for the date
        /// and testing offsets below maxRows, and returns the first cell whose column is not marked
        /// in populatedCells, or null when all are taken. With maxRows 5 the rows tested are
        /// AllDayRow1 through AllDayRow1 + 4.
        /// </summary>
        private Range FindAvailableAllDayCell(Worksheet ws, Names names,
            Name allDayRow1, Dictionary<DateTime, int> dateToKnownOffsetMap,
            Dictionary<int, List<int>> populatedCells, DateTime date, int maxRows)
        {
            Range availableCell = null;

            Range allDayRow1Range = allDayRow1.RefersToRange;

            int nextOffset = 0;

            if (dateToKnownOffsetMap.ContainsKey(date))
            {
                nextOffset = dateToKnownOffsetMap[date];
            }

            int testRow = allDayRow1Range.Row;
            int testCol = allDayRow1Range.Column;

            while (availableCell == null && nextOffset < maxRows)
            {
                testRow = allDayRow1Range.Row + nextOffset;

                // A row with no entry in populatedCells counts as free.
                if (!populatedCells.ContainsKey(testRow) || !populatedCells[testRow].Contains(testCol))
                {
                    availableCell = ws.Cells[testRow, testCol];
                }

                // After each test the date's offset is stored as one past the tested row, found or
                // not, so the next call for that date resumes below it; populatedCells, not this
                // map, is what stops overlap.
                nextOffset++;

                if (!dateToKnownOffsetMap.ContainsKey(date))
                    dateToKnownOffsetMap.Add(date, nextOffset);
                else
                    dateToKnownOffsetMap[date] = nextOffset;
            }

            return availableCell;
        }

        /// <summary>
        /// Places each all-day item in the first free row of the all-day area, merged across
        /// _maxColumnsPerDay columns, optionally growing it downward to fit wrapped text. Items
        /// that find no free row are collected per start date and written afterward into one
        /// overflow cell, either as a single item or as a "+N more" cell with a comment listing
        /// them.
        /// </summary>
        private void PopulateAllDayArea(Worksheet ws, Range testCell, DateTime firstVisibleDate, Name allDayRow1, List<IScheduleItem> items)
        {
            Dictionary<int, List<int>> populatedCells = new Dictionary<int, List<int>>();

            // Maps an all day (any duration) date to where any more items for that date would  go
            // if the maxRow limit has been reached for that date
            Dictionary<DateTime, MoreItemInfo> dateToMoreItemsCellMap = new Dictionary<DateTime, MoreItemInfo>();

            // Maps a date to the next "open" row for that date
            Dictionary<DateTime, int> dateToKnownOffsetMap = new Dictionary<DateTime, int>();

            Names names = ws.Names;

            foreach (IScheduleItem templateOutputItem in items)
            {
                try
                {
                    // Items of type AllDaySingleDay are skipped in this area.
                    if (templateOutputItem.ItemType == ScheduleItemType.AllDaySingleDay)
                    {
                        continue;
                    }

                    ScheduleItemCell calendarCell = new ScheduleItemCell();
                    // Unlike the timed item call, the bold-time argument is passed as false here,
                    // so times in the all-day area are not bolded.
                    calendarCell.Initialize(templateOutputItem, _timeFormat, _showStartTime, _showEndTime, _showLocation,
                        false, _showDescription, _showTimeOnSeparateLine, _showLocationOnSeparateLine, false, _boldTitleText);

                    // Free-row offsets are tracked per item start date, so a multiday item that
                    // began on an earlier day uses its own start date key.
                    DateTime dateToMatch = templateOutputItem.StartDateTime.Date;

                    Range allDayCell = null;

                    Range sourceCell = null;

                    int startCol = -1;
                    int endCol = -1;

                    int lastPopulatedRow = -1;

                    // If we've overflowed (or potentially have)...
                    if (allDayRow1.RefersToRange.Column <= endCol)
                    {
                        endCol = allDayRow1.RefersToRange.Column;
                        lastPopulatedRow = -1;
                    }

                    // Find an available cell
                    if (lastPopulatedRow == -1)
                    {
                        // Offsets 0 to _maxAllDayRows - 2 are searched, keeping the row at offset
                        // _maxAllDayRows - 1 for the overflow cell: with a maximum of 6, offsets 0
                        // to 4 hold items and offset 5 holds overflow.
                        allDayCell = FindAvailableAllDayCell(ws, names, allDayRow1, dateToKnownOffsetMap, populatedCells, 
                            dateToMatch, this._maxAllDayRows - 1);

                        // If we cannot find an available cell, we need to merge the remaining items
                        // in a comment in a special cell
                        if (allDayCell == null)
                        {
                            // The overflow cell is a single cell in AllDayRow1's column; the first
                            // overflow item for a date blanks it and starts a MoreItemInfo, later
                            // ones join its list, and marking it taken stops the wrap step from
                            // growing other cells into it.
                            allDayCell = ws.Cells[allDayRow1.RefersToRange.Row + this._maxAllDayRows - 1, allDayRow1.RefersToRange.Column];

                            if (!dateToMoreItemsCellMap.ContainsKey(dateToMatch))
                            {
                                allDayCell.Value = "";
                                dateToMoreItemsCellMap.Add(dateToMatch, new MoreItemInfo(allDayCell, calendarCell));
                            }
                            else
                            {
                                dateToMoreItemsCellMap[dateToMatch].Items.Add(calendarCell);
                            }

                            if (!populatedCells.ContainsKey(allDayCell.Row))
                            {
                                populatedCells.Add(allDayCell.Row, new List<int>());
                            }

                            populatedCells[allDayCell.Row].Add(allDayCell.Column);
                            dateToMatch = dateToMatch.AddDays(1);

                            continue;
                        }

                        endCol = allDayCell.Column;
                        startCol = endCol;
                        // With AllDayRow1 in column 2 and a maximum of 6 columns the item spans
                        // columns 2 to 7, all marked taken on that row before the span is merged.
                        endCol = startCol + _maxColumnsPerDay - 1;

                        if (!populatedCells.ContainsKey(allDayCell.Row))
                        {
                            populatedCells.Add(allDayCell.Row, new List<int>());
                        }

                        for (int col = startCol; col <= endCol; col++)
                        {
                            populatedCells[allDayCell.Row].Add(col);
                        }

                        sourceCell = ws.Range[ws.Cells[allDayCell.Row, startCol], ws.Cells[allDayCell.Row, endCol]];

                        sourceCell.UnMerge();
                        sourceCell.Merge();
                    }

                    if (allDayCell == null)
                    {
                        break;
                    }

                    lastPopulatedRow = allDayCell.Row;

                    // Fills the merged span, falling back to the single found cell if no span was
                    // built.
                    PopulateAllDayCell(calendarCell, sourceCell ?? allDayCell);

                    if (_wrapAllDayText)
                    {
                        // isLastItem compares references with the final list entry; only the last
                        // item may grow into the row kept for overflow.
                        bool isLastItem = items.Last() == templateOutputItem;
                        allDayCell = WrapAllDayCellText(ws, testCell, populatedCells,
                            calendarCell, allDayCell, allDayRow1, startCol, endCol, isLastItem);
                    }

                    dateToMatch = dateToMatch.AddDays(1);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // A date with one overflow item gets that item written normally; with several the cell
            // reads "+N more", where N counts every overflow item, including any with empty text
            // that the comment leaves out, so 3 items give "+3 more".
            foreach (MoreItemInfo info in dateToMoreItemsCellMap.Values)
            {
                Range cell = info.Cell;
                int cellCount = info.Items.Count;

                if (cellCount == 1)
                {
                    PopulateAllDayCell(info.Items[0], cell);
                    cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else
                {
                    string commentText = "";

                    foreach (ScheduleItemCell calendarCell in info.Items)
                    {
                        if (!string.IsNullOrEmpty(calendarCell.Text))
                        {
                            commentText += calendarCell.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                        }
                    }

                    commentText = commentText.Trim();

                    cell.Value = "+" + cellCount.ToString() + " more";

                    cell.ClearComments();
                    Comment comment = cell.AddComment(commentText);

                    comment.Shape.TextFrame.AutoSize = true;

                    // Caps the comment at 400 points wide while keeping its area: a 600 by 50 box
                    // becomes 400 by 75.
                    if (comment.Shape.Width > 400)
                    {
                        float area = comment.Shape.Width * comment.Shape.Height;

                        comment.Shape.Width = 400;
                        comment.Shape.Height = area / 400f;
                    }

                    if (!populatedCells.ContainsKey(cell.Row))
                    {
                        populatedCells.Add(cell.Row, new List<int>());
                    }

                    populatedCells[cell.Row].Add(cell.Column);
                }
            }
        }

        /// <summary>
        /// Writes one item's text and appearance onto a cell or merged range, adds a tooltip
        /// comment when it differs from the text, and applies the chosen all-day text mode.
        /// </summary>
        private void PopulateAllDayCell(ScheduleItemCell calendarCell, Range cell)
        {
            cell.Value = calendarCell.Text;

            if (_overrideFontSize.HasValue)
                cell.Font.Size = _overrideFontSize.Value;
            else if (calendarCell.Appearance.FontSize > 1)
                cell.Font.Size = calendarCell.Appearance.FontSize;

            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                cell.Font.Name = calendarCell.Appearance.FontName;

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

            // Only the bold title option triggers FormatCellText here, matching the false
            // bold-time argument used for all-day items.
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

            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Tooltip != calendarCell.Text)
            {
                // The comment is attached to the top-left cell of the range, and any earlier
                // comment there is cleared first.
                Range topLeftCell = cell.Worksheet.Cells[cell.Row, cell.Column];

                topLeftCell.ClearComments();
                Comment comment = topLeftCell.AddComment(calendarCell.Tooltip);
                comment.Shape.TextFrame.AutoSize = true;

                if (comment.Shape.Width > 400)
                {
                    float area = comment.Shape.Width * comment.Shape.Height;

                    comment.Shape.Width = 400;
                    comment.Shape.Height = area / 400f;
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
        /// Measures how tall the item's wrapped text would be on the scratch cell at the same
        /// width, and merges the item downward by the extra rows it needs, stopping at the row
        /// limit or at the first row whose span is already taken. Returns the possibly enlarged
        /// range, or the range unchanged when the width cannot be matched.
        /// </summary>
        private Range WrapAllDayCellText(Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell,
            Range cell, Name resolvedDataName, int startCol, int endCol, bool isLastItem)
        {
            if (_wrapAllDayText && cell != null && cell.Value != null && resolvedDataName != null)
            {
                // The scratch cell copies the item's text and font so its wrapped height matches
                // what the real cell would need.
                testCell.Value = calendarCell.Text;

                if (_overrideFontSize.HasValue)
                    testCell.Font.Size = _overrideFontSize.Value;
                else if (calendarCell.Appearance.FontSize > 1)
                    testCell.Font.Size = calendarCell.Appearance.FontSize;

                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                    testCell.Font.Name = calendarCell.Appearance.FontName;

                int numCols = endCol - startCol + 1;
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;

                ExcelUtils.FormatCellText(testCell);

                Range columnWidthGuide = cell;

                // ColumnWidth on a multi-column range whose widths differ is not a double, in
                // which case the first cell's width is used as the guide.
                if (!(columnWidthGuide.ColumnWidth is double))
                {
                    columnWidthGuide = cell[1, 1];
                }

                if (columnWidthGuide.ColumnWidth is double)
                {
                    try
                    {
                        // The width is capped at 250, and the loop widens the scratch column in
                        // 0.5 steps until its point width reaches the guide width times numCols.
                        testCell.ColumnWidth = Math.Min((double)(columnWidthGuide.ColumnWidth) * numCols, 250);

                        while (testCell.Width < columnWidthGuide.Width * numCols && testCell.ColumnWidth < 250)
                        {
                            testCell.ColumnWidth += 0.5;
                        }
                    }
                    catch
                    {
                        // If we get here, we couldn't set the column width, which means
                        // the column is merged with other columns in which case it
                        // doesn't really matter

                        return cell;
                    }

                    testCell.WrapText = true;
                    // AutoFit on the scratch row gives the height the wrapped text needs.
                    testCell.EntireRow.AutoFit();

                    double textHeight = (double)(testCell.Height);
                    double cellHeight = (double)(cell.Height);

                    if (textHeight > cellHeight)
                    {
                        double numRows = textHeight / cellHeight;
                        // A 40-point text height over a 15-point cell gives 2.67 rows; if the 0.67
                        // fraction exceeds WRAP_FUDGE_FACTOR this rounds up to 3, otherwise down
                        // to 2, and the next step subtracts the row the cell already has.
                        int addRows = Convert.ToInt32(((numRows - Math.Truncate(numRows)) > ExcelUtils.WRAP_FUDGE_FACTOR) ? Math.Ceiling(numRows) : Math.Floor(numRows));

                        addRows--;

                        // The last item may grow through the overflow row at AllDayRow1 +
                        // _maxAllDayRows - 1; every other item stops one row above it, and addRows
                        // is clipped to that limit.
                        int endRow = resolvedDataName.RefersToRange.Row + _maxAllDayRows - 1;
                        if (!isLastItem)
                        {
                            endRow--;
                        }

                        if (cell.Row + addRows > endRow)
                        {
                            addRows = endRow - cell.Row;
                        }

                        // Stops at the first row where any column of the span is taken: if an item
                        // on row 5 wants 2 more rows and row 7 is taken, addRows becomes 1 and the
                        // loop ends.
                        for (int row = cell.Row + 1; row <= cell.Row + addRows; row++)
                        {
                            if (populatedCells.ContainsKey(row))
                            {
                                for (int col = startCol; col <= endCol; col++)
                                {
                                    if (populatedCells[row].Contains(col))
                                    {
                                        addRows = row - cell.Row - 1;
                                        break;
                                    }
                                }
                            }
                        }

                        if (addRows > 0)
                        {
                            // The added rows are marked taken across the whole span before the
                            // range is re-merged down to cell.Row + addRows and top-aligned.
                            for (int row = cell.Row + 1; row <= cell.Row + addRows; row++)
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

                            Range newLastCell = ws.Cells[cell.Row + addRows, endCol];

                            cell = ws.Range[cell, newLastCell];

                            cell.UnMerge();
                            cell.Merge();

                            cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                        }
                    }
                }
                else
                {
                    return cell;
                }
            }

            // The border is applied to the final range, which is the enlarged one after growth or
            // the original when wrapping is off or a value is missing.
            UpdateBorder(calendarCell, cell);

            return cell;
        }
    }
}
