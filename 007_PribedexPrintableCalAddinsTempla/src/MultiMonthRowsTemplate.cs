/*
 * Builds a multi-month calendar on an Excel worksheet in which each month takes a block of columns
 * and each day takes a fixed number of rows stacked downward. The constructor registers the user
 * options, the named-cell checks and the Word output settings. Generate copies those options into
 * fields, loads calendar data and copies the template sheet. It then lays out 37 day slots per
 * month from the named cells DateRange, MonthName, Date1 and Date2, and places items month by
 * month: multi-day items become vertical merged bars filled from the right edge of a month block,
 * and the other items take one free row of their start day. PopulateCell and UpdateBorder read the
 * option fields that Generate sets and are only called from Generate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Microsoft.CSharp.RuntimeBinder;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Addins.Templates.MultiMonthColumnsTemplate.Properties;
using XL = Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Addins.Templates.MultiMonthColumnsTemplate
{
    /// <summary>
    /// Exports the template for MEF discovery as an ITemplate; the Style metadata text is the same
    /// as STYLE, which goes to the base constructor.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata(nameof(ITemplate.Style), "Month - Multiple Months as Columns")]
    public class MultiMonthRowsTemplate : TemplateBase
    {
        /// <summary>
        /// Style name handed to TemplateBase; it matches the export metadata string.
        /// </summary>
        private static string STYLE = "Month - Multiple Months as Columns";
        /// <summary>
        /// Whether item times are bold; overwritten from OPTION_USE_BOLD_TIMES at the start of
        /// every Generate.
        /// </summary>
        private bool _boldTimeText = true;
        /// <summary>
        /// Rows given to every day slot, and so the most row items one day can show; Generate
        /// resizes the template's day rows to this height and steps from day to day by it.
        /// </summary>
        private int _maxItemsPerDay = 4;
        /// <summary>
        /// When true, only multi-day and all-day items get a fill and a border; other items are
        /// drawn as colored text on an unfilled cell.
        /// </summary>
        private bool _onlyUseBackgroundForAllDayItems = true;
        /// <summary>
        /// Font size forced onto every item cell; null lets each item keep its own appearance size.
        /// </summary>
        private int? _overrideFontSize = null;
        private bool _showStartTime = true;
        /// <summary>
        /// Has no initial value; Generate assigns it from OPTION_TIME_FORMAT before any cell is
        /// built.
        /// </summary>
        private TimeFormat _timeFormat;

        /// <summary>
        /// These labels are also the keys passed to GetTemplateOption and the names that dependent
        /// options refer to, so renaming one changes both.
        /// </summary>
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_MAX_ITEMS_PER_DAY = "Max items per day:";
        private static string OPTION_NUMBER_OF_MONTHS = "Number of months:";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_START_MONTH_AND_YEAR = "Start month:";
        private static string OPTION_START_OUTPUT_AT = "Start output at:";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";

        /// <summary>
        /// Choices of the start-output combo box; Generate compares the selected text against them
        /// to choose the first month.
        /// </summary>
        private const string OPTION_START_AT_CURRENT_MONTH = "Current month";
        private const string OPTION_START_AT_NEXT_MONTH = "Next month";
        private const string OPTION_START_AT_SELECTED_MONTH = "Selected month";

        #region CONSTRUCTORS

        public MultiMonthRowsTemplate()
            : base(STYLE)
        {
            // Start-output combo box, defaulting to the current month.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_START_OUTPUT_AT, OPTION_START_AT_CURRENT_MONTH, new object[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH, OPTION_START_AT_SELECTED_MONTH }, true));
            // Start month defaults to the first of the current month and names
            // OPTION_START_OUTPUT_AT with the selected-month value; Generate reads it only when
            // that choice is made.
            TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), true,
                OPTION_START_OUTPUT_AT, OPTION_START_AT_SELECTED_MONTH));
            // Month count defaults to 12 with bounds 1 and 60; it sets both the data range and how
            // many column blocks are laid out.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_MONTHS, 12, 1, 60, true));
            // Time format option, linked by name to the show-start-time checkbox.
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            // Rows per day default to 4 with bounds 2 and 8, matching the _maxItemsPerDay default.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ITEMS_PER_DAY, 4, 2, 8, true));
            // The "Use default" entry fails the integer parse in Generate, leaving
            // _overrideFontSize null; any listed number forces that size on every item.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true));
            // Bold-times checkbox, linked by name to the show-start-time checkbox.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));

            // A missing named cell only raises a warning here, but Generate looks up DateRange,
            // MonthName, Date1 and Date2 directly through sheet.Names.
            ValidationRules.Add(new NamedCellValidation("DateRange", "This name is used to determine where the date range label should be placed.", ValidationResultType.Warning));
            ValidationRules.Add(new NamedCellValidation("MonthName", "This name is used to determine where the month label should be placed.", ValidationResultType.Warning));

            // 37 slots per month: a month starting on a Sunday begins six slots after the Monday
            // of its week, and 6 + 31 = 37.
            for (int dayId = 1; dayId <= 37; dayId++)
            {
                ValidationRules.Add(new NamedCellValidation(("Date" + dayId), "This name is used to determine where the date number should be placed.", ValidationResultType.Warning));
            }

            // 36 checks, each requiring DateN+1 to sit below DateN, because Generate writes every
            // date into one column and moves down by rows.
            for (int dayId = 1; dayId < 37; dayId++)
            {
                ValidationRules.Add(new CellPositionValidation(("Date" + dayId), Direction.Below, new string[] { ("Date" + (dayId + 1)) }, "This template assumes each day of the month starts in the same column.", ValidationResultType.Warning));
            }

            // Only an informational note; Generate works on the first sheet and deletes the
            // original after copying it.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Informational));

            // Word output: portrait page fitted to its width, no vertical cell padding and 2
            // points left and right.
            WordOptions.IsOrientationPortrait = true;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;
            
        }
        #endregion

        /// <summary>
        /// Icon shown for the template, read from the embedded resources.
        /// </summary>
        public override Image Icon
        {
            get
            {
                return Resources.multimonth;
            }
        }

        #region INSTANCE METHODS

        /// <summary>
        /// Works in two passes: the first writes month labels and dates and sizes the day rows, the
        /// second places items month by month. Any exception is caught at the end and shown through
        /// FormError.ShowError rather than rethrown, so a failure can leave a partly built sheet.
        /// </summary>
        public override void Generate(XL.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // Defaults to the first day of the current month; the next-month choice adds one
                // month.
                DateTime monthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                string outputAtOption = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
                if (outputAtOption == OPTION_START_AT_NEXT_MONTH)
                {
                    monthStart = monthStart.AddMonths(1);
                }
                else if (outputAtOption == OPTION_START_AT_SELECTED_MONTH)
                {
                    // The selected month is used as stored; the option's default value is a
                    // first-of-month date.
                    monthStart = (DateTime)GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
                }
                int numberOfMonths = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));
                // toDate is the last minute of the final month: starting on 1 March with 3 months
                // gives 1 June less one minute, the last minute of 31 May.
                DateTime toDate = monthStart.AddMonths(numberOfMonths).AddMinutes(-1);
                DateTime start = monthStart;
                // This end value is not read; it is set again before the item pass uses it.
                DateTime end = monthStart.AddMonths(1).AddDays(-1);

                // Options are copied into fields because PopulateCell and UpdateBorder read the
                // fields, not the options.
                _onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _maxItemsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ITEMS_PER_DAY));

                int overrideFontSize;
                // A numeric choice becomes the override; the "Use default" text fails the parse
                // and clears it.
                if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out overrideFontSize))
                {
                    _overrideFontSize = overrideFontSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                // Progress targets: data loading reaches 50 percent, layout 60, and item placement
                // spreads the last 40 over the months.
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Calendar data is loaded once for the whole range; every later GetItemsInRange
                // call asks for this same range.
                calendars.Initialize(monthStart, toDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);
                string sheetName = "";
                // Name from first and last month: January to December gives only the start year,
                // March to May of one year gives "Mar - May" with the year, a span over years
                // names both months with their years, and a single month gives its month and year.
                if (monthStart.Month == 1 && toDate.Month == 12)
                {
                    // full year
                    sheetName = monthStart.ToString("yyyy");
                }
                else if (monthStart.Year == toDate.Year && monthStart.Month != toDate.Month)
                {
                    // multiple month, same year
                    sheetName = monthStart.ToString("MMM") + " - " + toDate.ToString("MMM yyyy");
                }
                else if (monthStart.Year != toDate.Year)
                {
                    // multiple months, spanning years
                    sheetName = monthStart.ToString("MMM yyyy") + " - " + toDate.ToString("MMM yyyy");
                }
                else
                {
                    sheetName = monthStart.ToString("MMM yyyy");
                }

                // The template sheet is copied after itself and the copy becomes sheet 2; names
                // are rescoped to the worksheet first so the copy carries its own DateRange,
                // MonthName and DateN names, read below through sheet.Names.
                XL.Worksheet workingSheet = workbook.Sheets[1];
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, workingSheet);
                workingSheet.Copy(Type.Missing, workingSheet);
                XL.Worksheet sheet = workbook.Sheets[2];

                // Renames the copy; once the original is deleted, the copy is the sheet the rest
                // of Generate fills.
                ExcelUtils.SetWorkSheetName(workbook, sheet, sheetName);

                workingSheet.Delete();

                // dateRowMap gives each date's first row and dateColumnMap its first item column,
                // one right of the date column; both use Add, so a date may be placed only once,
                // which holds because each month writes only its own dates.
                Dictionary<DateTime, int> dateColumnMap = new Dictionary<DateTime, int>();
                Dictionary<DateTime, int> dateRowMap = new Dictionary<DateTime, int>();
                XL.Names names = sheet.Names;

                XL.Range dateRange = names.Item("DateRange").RefersToRange;
                XL.Range monthLabelTemplateCell = names.Item("MonthName").RefersToRange;
                XL.Range date1Cell = names.Item("Date1").RefersToRange;
                XL.Range date2Cell = names.Item("Date2").RefersToRange;
                // Width of one month block and the step between blocks, taken from the columns of
                // the MonthName range.
                int monthColumnWidth = monthLabelTemplateCell.Columns.Count;
                int monthNameColumn = monthLabelTemplateCell.Column;
                // Rows the template gives one day, measured between Date1 and Date2; compared with
                // _maxItemsPerDay to insert or delete rows.
                int heightInCells = date2Cell.Row - date1Cell.Row;
                // Starting at 0 makes the first month's label include its year.
                int currentYear = 0;

                // Set title
                dateRange.Value = sheetName;

                // Initialize other vars
                bool firstTime = true;
                // Collects only the items actually placed, so the legend lists what is shown.
                List<IScheduleItem> entireDataset = new List<IScheduleItem>();

                // Get all the dates from each column and stash them away in a dictionary for 
                // later
                while (start < toDate)
                {
                    // The first month shown and every January get "MMM yyyy"; other months show
                    // only the month abbreviation.
                    if (currentYear != start.Year)
                    {
                        sheet.Cells[monthLabelTemplateCell.Row, monthNameColumn].Value = start.ToString("MMM yyyy");
                        currentYear = start.Year;
                    }
                    else
                    {
                        sheet.Cells[monthLabelTemplateCell.Row, monthNameColumn].Value = start.ToString("MMM");
                    }

                    // Backs up to the Monday on or before the 1st, so slot 1 is always a Monday; a
                    // month beginning on a Thursday puts its 1st in slot 4.
                    DateTime weekStart = start;
                    while (weekStart.DayOfWeek != DayOfWeek.Monday)
                    {
                        weekStart = weekStart.AddDays(-1);
                    }

                    DateTime dayCollection = weekStart;

                    int rowIndex = date1Cell.Row;
                    // Slots outside the month are cleared because every later block is copied from
                    // the first block and still holds that month's dates.
                    for (int i = 1; i <= 37; i++)
                    {
                        // Update the range with the current date collection value
                        if (dayCollection.Month == start.Month && dayCollection.Year == start.Year)
                        {
                            sheet.Cells[rowIndex, monthNameColumn].Value = dayCollection;
                            dateRowMap.Add(dayCollection, rowIndex);
                            dateColumnMap.Add(dayCollection, monthNameColumn + 1);
                        }
                        else
                        {
                            sheet.Cells[rowIndex, monthNameColumn].Value = null;
                        }

                        // Rows are resized only while laying out the first month, since inserting
                        // or deleting entire rows changes every column at once and later blocks
                        // are copied from this one; with heightInCells 3 and 4 items per day, one
                        // row is inserted below each date row.
                        if (firstTime)
                        {
                            // Adjust the number of cells in the date column to accommodate our maximum number of 
                            // items per day
                            if (heightInCells < _maxItemsPerDay)
                            {
                                // The number of rows in the english set are too few to accommodate our maximum number
                                // of items per day, so add rows as necessary
                                sheet.Range[sheet.Cells[rowIndex + 1, monthNameColumn].EntireRow, sheet.Cells[rowIndex + (_maxItemsPerDay - heightInCells), monthNameColumn].EntireRow].Insert(XL.XlInsertShiftDirection.xlShiftToRight, Type.Missing);
                            }
                            else if (heightInCells > _maxItemsPerDay)
                            {
                                // The number of rows in the english set is too high, so we need to remove un-needed
                                // rows.  Do this by finding the last row in our set and deleting it and the immediately
                                // preceeding rows
                                XL.Range startRow = sheet.Range[sheet.Cells[rowIndex + 1, 1], sheet.Cells[rowIndex + 1, 1]].EntireRow;
                                // Removes heightInCells minus _maxItemsPerDay rows starting right
                                // below the date row; heightInCells 6 and 4 items per day removes
                                // rows +1 and +2.
                                XL.Range endRow = sheet.Range[sheet.Cells[rowIndex + (heightInCells - _maxItemsPerDay), 1], sheet.Cells[rowIndex + (heightInCells - _maxItemsPerDay), 1]].EntireRow;
                                sheet.Range[startRow, endRow].Delete(Type.Missing);
                            }
                        }

                        // Steps by _maxItemsPerDay rows, which equals the day height once the
                        // first month has been resized.
                        rowIndex += _maxItemsPerDay;
                        dayCollection = dayCollection.AddDays(1);
                    }

                    // don't want to do this anymore after the first sheet
                    firstTime = false;

                    // The next cell to our right contains the starting date of our next month.
                    start = start.AddMonths(1);
                    // The next block starts monthColumnWidth columns to the right of the current
                    // one.
                    monthNameColumn += monthColumnWidth;


                    // When another month follows, the template block from the MonthName column
                    // across its width is copied to the new position, bringing formatting and the
                    // resized rows; its dates are rewritten in the next iteration.
                    if (start < toDate)
                    {
                        // copy the month's columns to the next month
                        XL.Range currentMonthDateColumn = sheet.Columns[monthLabelTemplateCell.Column];
                        // Last column of the template block, monthColumnWidth - 1 columns right of
                        // the MonthName column.
                        XL.Range nextMonthDate1Column = sheet.Columns[monthLabelTemplateCell.Column + monthColumnWidth - 1];
                        sheet.Range[currentMonthDateColumn.EntireColumn, nextMonthDate1Column.EntireColumn].Copy(sheet.Columns[monthNameColumn]);
                    }
                }

                // Put back the main title
                dateRange.UnMerge();
                // The title is merged again from its first cell to the last column of the final
                // block, since monthNameColumn now points one column past it.
                dateRange = sheet.Range[sheet.Cells[dateRange.Row, dateRange.Column], sheet.Cells[dateRange.Row, monthNameColumn - 1]];
                dateRange.Merge();

                // For each date, the columns already taken by vertical multi-day bars; row items
                // stop before these columns.
                Dictionary<DateTime, List<int>> columnUsageMap = new Dictionary<DateTime, List<int>>();
                start = monthStart.Date;
                // end is the last minute of the month being processed, the window used by every
                // intersection test below.
                end = monthStart.AddMonths(1).AddMinutes(-1);

                status.EndOperation();

                // With 12 months each month advances progress by about 3.33 percent.
                double percentPerMonth = 40d / numberOfMonths;
                while (start < toDate)
                {
                    status.StartOperation("Processing " + start.ToString("MMMM yyyy") + "...", status.PercentComplete + percentPerMonth);
                    // All-day items for the whole range are fetched again for every month and kept
                    // only when they start and end on different dates.
                    List<IScheduleItem> allDayItems = calendars.GetItemsInRange(monthStart, toDate, true, true, true, false).Where(x => x.StartDateTime.Date != x.EndDateTime.Date).ToList();
                    // Items placed in this month; the check below keeps a multi-day item from
                    // being drawn twice in one month, and the list feeds the legend.
                    var thisMonthCellsUsed = new List<IScheduleItem>();

                    // Handle overlapping cells for all day items
                    int itemXOffset = dateColumnMap[start] + monthColumnWidth - 2;
                    foreach (IScheduleItem itemToOutput in allDayItems)
                    {
                        if (!thisMonthCellsUsed.Contains(itemToOutput) && CalendarUtils.TimeRangesIntersect(itemToOutput.StartDateTime, itemToOutput.EndDateTime, start, end))
                        {
                            var cell = new ScheduleItemCell();
                            // The time format and start-time flags feed the item's text, with bold
                            // times as chosen.
                            cell.Initialize(itemToOutput, _timeFormat, _showStartTime, _showStartTime, false, false, false, false, false, _boldTimeText);

                            int xOffsetToUse = itemXOffset;
                            int itemStartRow = -1;
                            int itemEndRow = -1;
                            // date begins at the item's first day, which can fall in an earlier
                            // month; those days are scanned and marked too.
                            DateTime date = itemToOutput.StartDateTime.Date;

                            // make sure this cells fits in the calendar as it's configured
                            if (itemToOutput.StartDateTime < start)
                            {
                                // this cell spans multiple months
                                itemStartRow = dateRowMap[start];
                            }
                            else
                            {
                                // Items that start inside the month begin at their own day's first
                                // row; earlier starts are clipped to the row of the 1st.
                                itemStartRow = dateRowMap[date];
                            }

                            if (itemToOutput.EndDateTime > end)
                            {
                                // this cell spans multiple months
                                itemEndRow = dateRowMap[end.Date] + _maxItemsPerDay - 1;
                            }
                            else
                            {
                                // The bar runs to the last of the _maxItemsPerDay rows of its
                                // final day, or of the month's last day when the item continues
                                // past the month.
                                itemEndRow = dateRowMap[itemToOutput.EndDateTime.Date] + _maxItemsPerDay - 1;
                            }

                            // Check each day to find an empty row
                            while (date <= itemToOutput.EndDateTime.Date)
                            {
                                // On each day that already holds bars, xOffsetToUse moves left
                                // past taken columns; it carries over from day to day and never
                                // moves back right.
                                if (columnUsageMap.ContainsKey(date.Date))
                                {
                                    List<int> usedCells = columnUsageMap[date.Date];
                                    for (; usedCells.Contains(xOffsetToUse); xOffsetToUse--)
                                    {
                                    }

                                    // With date column c and a five-column block, bars can use c+4
                                    // down to c+1, so a fifth bar overlapping the same days is
                                    // dropped.
                                    if (xOffsetToUse < dateColumnMap[start])
                                    {
                                        // if stacking this further up won't allow it to fit on any one date, then abort
                                        xOffsetToUse = -1;
                                        break;
                                    }
                                }

                                date = date.AddDays(1);
                            }

                            // -1 means no column was found; the item is neither drawn nor marked
                            // as used.
                            if (xOffsetToUse > 0)
                            {
                                date = itemToOutput.StartDateTime.Date;
                                while (date <= itemToOutput.EndDateTime.Date)
                                {
                                    // The chosen column is marked on every day of the item,
                                    // including days outside this month.
                                    if (!columnUsageMap.ContainsKey(date.Date))
                                    {
                                        columnUsageMap.Add(date.Date, new List<int>());
                                    }

                                    columnUsageMap[date.Date].Add(xOffsetToUse);
                                    date = date.AddDays(1);
                                }

                                // One merged range spans the item's rows in its column, forming
                                // the vertical bar.
                                var mergedCell = sheet.Range[sheet.Cells[itemStartRow, xOffsetToUse], sheet.Cells[itemEndRow, xOffsetToUse]];
                                mergedCell.Merge();
                                // Text is rotated to read down the bar and anchored at its top.
                                mergedCell.Orientation = -90;
                                mergedCell.VerticalAlignment = XL.XlVAlign.xlVAlignTop;

                                PopulateCell(cell, mergedCell);
                                thisMonthCellsUsed.Add(itemToOutput);
                            }
                        }
                    }

                    // now handle non-all day items
                    List<IScheduleItem> timedItems = calendars.GetItemsInRange(monthStart, toDate, false, true, false, false);
                    // Absolute sheet rows already holding a row item this month; shared by the
                    // timed and remaining loops, so each row takes one item.
                    List<int> thisMonthConsumedYOffsets = new List<int>();

                    // Row items start in the first item column, one right of the date column.
                    itemXOffset = dateColumnMap[start];
                    foreach (IScheduleItem timedItemToOutput in timedItems)
                    {
                        // NB: The way we handle the time displayed on a given day is tightly coupled wit the way
                        // this report is laid out. Since each day of the month is made up of a column of rows
                        // and we allot each day a set number of rows equal to the number of events that can be
                        // displayed each day, we know that we can always display timed events in the row
                        // the cooresponds to the start of their day.
                        if (CalendarUtils.TimeRangesIntersect(timedItemToOutput.StartDateTime, timedItemToOutput.EndDateTime, start, end))
                        {
                            var timedCell = new ScheduleItemCell();
                            // Timed items show only the start time, not the end time.
                            timedCell.Initialize(timedItemToOutput, _timeFormat, _showStartTime, false, false, false, false, false, false);

                            int xOffset = itemXOffset;
                            int endXOffset = itemXOffset;
                            // Starts at the first row of the item's start day; only the start day
                            // is used, even for items running longer.
                            int yOffset = dateRowMap[timedItemToOutput.StartDateTime.Date];

                            // Check each day to find an empty row
                            while (thisMonthConsumedYOffsets.Contains(yOffset))
                            {
                                // Moves down the day's rows; reaching first row + _maxItemsPerDay
                                // means the day is full and the item is skipped.
                                yOffset++;
                                if (yOffset >= dateRowMap[timedItemToOutput.StartDateTime.Date] + _maxItemsPerDay)
                                {
                                    yOffset = -1;
                                    break;
                                }
                            }

                            bool foundSomethingToUse = false;
                            if (yOffset > 0)
                            {
                                int idx = 0;
                                // Scans right from the first item column and stops at the first
                                // column a bar takes on the start day; with date column c and
                                // width 5, idx runs c+1 to c+4, so no bar gives c+1 to c+4, a bar
                                // at c+3 gives c+1 to c+2, and a bar at c+1 leaves no room.
                                for (idx = itemXOffset; idx < itemXOffset + monthColumnWidth - 1; idx++)
                                {
                                    if (columnUsageMap.ContainsKey(timedItemToOutput.StartDateTime.Date))
                                    {
                                        if (columnUsageMap[timedItemToOutput.StartDateTime.Date].Contains(idx))
                                        {
                                            break;
                                        }
                                    }

                                    // Set only once some column has passed the bar check, so an
                                    // immediate break leaves it false.
                                    foundSomethingToUse = true;
                                }

                                if (foundSomethingToUse)
                                {
                                    // There was enough room to put this cell into the area it started in without
                                    // overlapping another event on the day we planned to insert it into....so great.
                                    // Remember to de-increment the index so that we write to where we found
                                    // the empty cell
                                    endXOffset = idx - 1;
                                }
                                else
                                {
                                    // A bar in the first item column leaves no room, marking the
                                    // item as skipped.
                                    xOffset = -1;
                                }
                            }

                            // All three checks must pass before the row is claimed, so a skipped
                            // item consumes no row.
                            if (yOffset > 0 && xOffset > 0 && endXOffset >= xOffset)
                            {
                                // The row is claimed only once the item is placed, so the next
                                // item on this day moves down.
                                thisMonthConsumedYOffsets.Add(yOffset);
                                var mergedCell = sheet.Range[sheet.Cells[yOffset, xOffset], sheet.Cells[yOffset, endXOffset]];
                                mergedCell.Merge();
                                PopulateCell(timedCell, mergedCell);
                                thisMonthCellsUsed.Add(timedItemToOutput);
                            }
                        }
                    }

                    // then handle the remaining items the same way
                    List<IScheduleItem> remainingItems = calendars.GetItemsInRange(monthStart, toDate, true, false, false, false);

                    // The same placement as timed items, for the items from the last query; rows
                    // claimed by timed items stay taken.
                    itemXOffset = dateColumnMap[start];
                    foreach (IScheduleItem remainingItemToOutput in remainingItems)
                    {
                        if (CalendarUtils.TimeRangesIntersect(remainingItemToOutput.StartDateTime, remainingItemToOutput.EndDateTime, start, end))
                        {
                            var remainingCell = new ScheduleItemCell();
                            // Unlike timed items, these also pass the bold-times flag.
                            remainingCell.Initialize(remainingItemToOutput, _timeFormat, _showStartTime, false, false, false, false, false, false, _boldTimeText);

                            int xOffset = itemXOffset;
                            int endXOffset = itemXOffset;
                            DateTime itemDate = remainingItemToOutput.StartDateTime.Date;
                            int yOffset = dateRowMap[itemDate];

                            // Find a row of this day that isn't taken yet
                            while (thisMonthConsumedYOffsets.Contains(yOffset))
                            {
                                yOffset++;
                                // Past the day's last row the day is full and this item is
                                // skipped.
                                if (yOffset >= dateRowMap[itemDate] + _maxItemsPerDay)
                                {
                                    yOffset = -1;
                                    break;
                                }
                            }

                            bool foundRoom = false;
                            if (yOffset > 0)
                            {
                                int idx = 0;
                                for (idx = itemXOffset; idx < itemXOffset + monthColumnWidth - 1; idx++)
                                {
                                    // The first column holding a bar on this item's date ends the
                                    // span.
                                    if (columnUsageMap.ContainsKey(itemDate) && columnUsageMap[itemDate].Contains(idx))
                                    {
                                        break;
                                    }

                                    foundRoom = true;
                                }

                                if (foundRoom)
                                {
                                    // The span ends one column before the bar found, or at the
                                    // block's last item column when none was found.
                                    endXOffset = idx - 1;
                                }
                                else
                                {
                                    xOffset = -1;
                                }
                            }

                            // Placement needs a free row and at least one free column.
                            if (yOffset > 0 && xOffset > 0 && endXOffset >= xOffset)
                            {
                                thisMonthConsumedYOffsets.Add(yOffset);
                                var mergedCell = sheet.Range[sheet.Cells[yOffset, xOffset], sheet.Cells[yOffset, endXOffset]];
                                mergedCell.Merge();
                                PopulateCell(remainingCell, mergedCell);
                                thisMonthCellsUsed.Add(remainingItemToOutput);
                            }
                        }
                    }

                    // Only items placed in this month reach the legend's dataset.
                    entireDataset.AddRange(thisMonthCellsUsed);

                    // Advance our scanning window to the next month
                    start = start.AddMonths(1);
                    // Moves the window to the next month, ending at its last minute.
                    end = start.AddMonths(1).AddMinutes(-1);
                    status.EndOperation();
                }

                // Legend and mini calendar are placed from the sheet's names after every month is
                // filled.
                ExcelUtils.InsertLegend(names, workbook, entireDataset);
                ExcelUtils.InsertMiniMonthCalendar(names, workbook, monthStart);
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and not rethrown, ending Generate.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Writes an item's text and appearance into its merged range: font, text color, alignment,
        /// fill, border and a tooltip comment.
        /// </summary>
        private void PopulateCell(ScheduleItemCell itemCell, XL.Range cell)
        {
            // The border is applied here and again after the text, font and fill are set.
            UpdateBorder(itemCell, cell);
            cell.Value = itemCell.Text;

            if (_overrideFontSize.HasValue)
            {
                cell.Font.Size = _overrideFontSize.Value;
            }
            else
            {
                // The appearance size is applied only when above 1; otherwise the cell keeps its
                // current size.
                if (itemCell.Appearance.FontSize > 1)
                {
                    cell.Font.Size = itemCell.Appearance.FontSize;
                }
            }

            if (!String.IsNullOrEmpty(itemCell.Appearance.FontName))
            {
                cell.Font.Name = itemCell.Appearance.FontName;
            }

            cell.Font.Bold = itemCell.Appearance.IsBold;
            cell.Font.Italic = itemCell.Appearance.IsItalic;
            cell.Font.Underline = itemCell.Appearance.IsUnderline;

            ExcelUtils.FormatCellText(cell);

            // With a fill, text takes the fore color; without one it takes the border color, then
            // the background color, then the fore color, skipping any that is fully transparent or
            // white.
            if (_onlyUseBackgroundForAllDayItems == false || itemCell.IsMultiday || itemCell.IsAllDay)
            {
                cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.ForeColor);
            }
            else
            {
                if (itemCell.Appearance.BorderColor.A != 0 && itemCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.BorderColor);
                }
                else if (itemCell.Appearance.BackgroundColor.A != 0 && itemCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.BackgroundColor);
                }
                else
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.ForeColor);
                }
            }
            // Alignments other than these three leave the cell's alignment unchanged.
            switch (itemCell.Appearance.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    cell.HorizontalAlignment = XL.XlHAlign.xlHAlignCenter;
                    break;
                case HorizontalAlignment.Left:
                    cell.HorizontalAlignment = XL.XlHAlign.xlHAlignLeft;
                    break;
                case HorizontalAlignment.Right:
                    cell.HorizontalAlignment = XL.XlHAlign.xlHAlignRight;
                    break;
            }

            // Fill is set under the same rule as the text color above, so items drawn as plain
            // text get none.
            if (_onlyUseBackgroundForAllDayItems == false || itemCell.IsMultiday || itemCell.IsAllDay)
            {
                cell.Interior.Color = ColorTranslator.ToOle(itemCell.Appearance.BackgroundColor);
            }

            UpdateBorder(itemCell, cell);

            if (!String.IsNullOrEmpty(itemCell.Tooltip) && itemCell.Text != itemCell.Tooltip)
            {
                // Existing comments are cleared first, since Excel's AddComment fails on a cell
                // that already has one.
                cell.ClearComments();
                XL.Comment comment = cell.AddComment(itemCell.Tooltip);

                comment.Shape.TextFrame.AutoSize = true;
                // An autosized comment wider than 400 points is narrowed to 400 and made taller
                // with the same area, so 800 by 20 becomes 400 by 40.
                if (comment.Shape.Width > 400)
                {
                    // Make sure that long Comments aren't cut off below view screen
                    float area = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = area / 400;
                }
            }
            // Wrapping and shrinking are turned off, so long text runs past the cell at its set
            // font size.
            cell.WrapText = false;
            cell.ShrinkToFit = false;
        }

        /// <summary>
        /// Draws a continuous border in the item's border color when that color is not fully
        /// transparent and the item gets a fill; borders that already match are left alone, and any
        /// error from Excel is swallowed so the cell keeps its text without a border.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, XL.Range cell)
        {
            // For performance reasons, I'm only setting the border when it's all day 
            //(no performance issue) or a multiday.  Ideally scheduled items would
            // get borders that were more opaque colors than their background.
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                if (_onlyUseBackgroundForAllDayItems == false || calendarCell.IsMultiday || calendarCell.IsAllDay)
                {
                    try
                    {
                        int borderCellColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        // Skips the three border writes when the color and line style already
                        // match.
                        if (cell.Borders.Color != borderCellColor || cell.Borders.LineStyle.ToString() != XL.XlLineStyle.xlContinuous.ToString())
                        {
                            cell.Borders.LineStyle = XL.XlLineStyle.xlContinuous;
                            cell.Borders.Color = borderCellColor;
                            // The appearance's border thickness is converted to an Excel border
                            // weight.
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Pairs a worksheet range with the item cells shown in it; the parameterless constructor
        /// leaves both fields null, and the other starts the list with one item.
        /// </summary>
        private class DateInfo
        {
            public XL.Range Cell;
            public List<ScheduleItemCell> Items;

            public DateInfo()
            {
            }

            public DateInfo(XL.Range cell, ScheduleItemCell item)
            {
                Cell = cell;
                Items = new List<ScheduleItemCell>();
                Items.Add(item);
            }
        }
    }
}
