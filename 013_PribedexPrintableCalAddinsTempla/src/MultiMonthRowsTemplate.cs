/*
 * Builds a printable calendar in Excel where each requested month takes one block of rows and each
 * day takes a run of columns. The constructor registers the user options, the named-cell and sheet
 * checks the template workbook must pass, and the Word export settings. Generate reads those
 * options into fields, copies the template sheet, writes one month block per requested month, and
 * then places items into the blocks in three passes. The first pass lays bars across days, and the
 * other two add rotated vertical cells. PopulateCell and UpdateBorder style each placed cell from
 * the fields that Generate sets, so Generate must fill them first.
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

namespace Pribedex.PrintableCal.Addins.Templates.MultiMonthRowsTemplate
{
    [Export(typeof(ITemplate)), ExportMetadata("Style", "Month - Multiple Months as Rows")]
    public class MultiMonthRowsTemplate : TemplateBase
    {
        /// <summary>
        /// Passes STYLE to the base class, which is the same text exported as Style metadata on the
        /// class. The option labels added here are the keys that Generate later hands to
        /// GetTemplateOption, so renaming a constant changes both the label and the lookup.
        /// </summary>
        public MultiMonthRowsTemplate() : base(STYLE)
        {
            // Set up template options.
            base.TemplateOptions.Add(new TemplateOptionComboBox
                (OPTION_START_OUTPUT_AT,
                OPTION_START_AT_CURRENT_MONTH,
                new string[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH, OPTION_START_AT_SELECTED_MONTH }
                ));
            // The default is the first day of the current month. The option is tied to the
            // "Selected month" choice, and Generate only reads it in that case, casting it
            // straight to DateTime.
            base.TemplateOptions.Add(new TemplateOptionMonthAndYear
                (OPTION_START_MONTH_AND_YEAR,
                new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1),
                isPersistent: true,
                dependencyLabel: OPTION_START_OUTPUT_AT,
                dependencyValue: OPTION_START_AT_SELECTED_MONTH
                    ));
            // Generate reads this as the month count. It sets how far finalDate reaches and how
            // the last 40 percent of progress is split.
            base.TemplateOptions.Add(new TemplateOptionComboBox
                (OPTION_NUMBER_OF_MONTHS,
                12,
                1, 60)
                );
            base.TemplateOptions.Add(new TemplateOptionTimeFormat(
                OPTION_TIME_FORMAT,
                TimeFormat.MilitaryTime,
                true,
                OPTION_SHOW_START_TIME,
                true));
            // Generate uses this value as the exact number of sheet columns each day occupies. It
            // also bounds how far right a vertical item may shift within its day.
            base.TemplateOptions.Add(new TemplateOptionComboBox
                (OPTION_MAX_ITEMS_PER_DAY,
                4,
                3, 8)
                );
            // The first entry is a string and the rest are numbers. Generate tries to parse the
            // chosen value as an integer, so "Use default" fails to parse and leaves
            // _overrideFontSize null, which keeps each item's own font size.
            base.TemplateOptions.Add(new TemplateOptionComboBox
                (OPTION_ITEM_FONT_SIZE,
                OPTION_ITEM_FONT_SIZE_DEFAULT,
                new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 })
                );
            // When this is on, PopulateCell and UpdateBorder give fill and border only to items
            // flagged multi-day or all-day. Other items get colored text instead.
            base.TemplateOptions.Add(new TemplateOptionCheckbox
                (OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS,
                defaultValue: true, isPersistent: true
                ));
            // Show start time
            base.TemplateOptions.Add(new TemplateOptionCheckbox
                (OPTION_SHOW_START_TIME,
                defaultValue: true,
                isPersistent: true
                ));
            // This option depends on the start-time checkbox being true. Generate still reads it
            // unconditionally into _boldTimeText.
            base.TemplateOptions.Add(new TemplateOptionCheckbox
               (OPTION_USE_BOLD_TIMES,
               defaultValue: true,
               isPersistent: true,
               dependencyLabel: OPTION_SHOW_START_TIME,
               dependencyValue: true
                ));

            // Generate writes the tab name (for example "Apr - Jun 2025"-style text) into the cell
            // this name refers to.
            base.ValidationRules.Add(new NamedCellValidation(
                "DateRange", "This name is used to determine where the date range label should be placed.", ValidationResultType.Error
                ));

            // The row count of this name's range sets the height of one month block, and its first
            // row is where the first month starts. Its column receives each month's label.
            base.ValidationRules.Add(new NamedCellValidation(
                "MonthName", "This name is used to determine where the month label should be placed.", ValidationResultType.Error
                ));

            // 37 columns cover the widest possible month on a Monday-first grid. A 31-day month
            // whose first day is a Sunday needs 6 lead-in days plus 31, which is 37.
            const int CELL_COUNT = 37;
            for (int i = 1; i <= CELL_COUNT; i++)
            {
                base.ValidationRules.Add(new NamedCellValidation(
                    "Date" + i, "This name is used to determine where the date number should be placed.", ValidationResultType.Error));
            }

            // This adds a Direction.Right rule between DateN and DateN+1 for N from 1 to 36, so
            // each adjacent pair of the 37 cells is checked. Generate only reads Date1 and Date2
            // and takes their column distance as the width of one day.
            for (int i = 1; i < CELL_COUNT; i++)
            {
                base.ValidationRules.Add(new CellPositionValidation(
                    "Date" + i, Direction.Right, new string[] { "Date" + (i + 1) }, "This template assumes each month is defined starting on the same row. Dates are in separate columns but must start on the same row as the month that contains the dates.", ValidationResultType.Error));
            }


            // Since item text is used, there's only one worksheet.
            base.ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // These settings give a landscape page fitted to the page width, with no vertical
            // padding and 2 points of horizontal padding in each cell.
            base.WordOptions.IsOrientationPortrait = false;
            base.WordOptions.AutoFitToPageWidth = true;
            base.WordOptions.CellPaddingTopPts = 0;
            base.WordOptions.CellPaddingBottomPts = 0;
            base.WordOptions.CellPaddingLeftPts = 2;
            base.WordOptions.CellPaddingRightPts = 2;
        }

        public override System.Drawing.Image Icon { get { return Pribedex.PrintableCal.Addins.Templates.MultiMonthRowsTemplate.Properties.Resources.multimonth; } }

        /// <summary>
        /// These fields are overwritten from the options at the start of each Generate call and
        /// read by PopulateCell and UpdateBorder. The initializers only matter if those helpers run
        /// before Generate.
        /// </summary>
        private bool _boldTimeText = true;
        private int _maxItemsPerDay = 4;
        private bool _onlyUseBackgroundForAllDayItems = true;
        private bool _showStartTime = true;
        /// <summary>
        /// A null value means no override, and PopulateCell then falls back to the item's own font
        /// size when that size is above 1.
        /// </summary>
        private int? _overrideFontSize;
        private TimeFormat _timeFormat;

        /// <summary>
        /// Runs in four stages. It works out the month range, loads calendar data for it, and
        /// rebuilds the first sheet as a renamed copy with one row block per month and widened or
        /// narrowed day columns. It then places items month by month, and finally adds the legend
        /// and mini calendar. Any exception anywhere is caught and shown with FormError, so a
        /// partly built sheet can remain.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // "Current month" is the default. The start is always the first day of a month,
                // because the next-month case adds one month to a first-of-month date and the
                // selected-month option holds a first-of-month value by default.
                DateTime firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                string startPoint = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
                if (startPoint == OPTION_START_AT_NEXT_MONTH)
                {
                    firstMonth = firstMonth.AddMonths(1);
                }
                else if (startPoint == OPTION_START_AT_SELECTED_MONTH)
                {
                    firstMonth = (DateTime)this.GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
                }
                int numOfMonths = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));
                // This is one minute before the first day after the range. For a January start and
                // 12 months, finalDate is the last minute of December in the same year. The month
                // loops below test currDate < finalDate, so they run exactly numOfMonths times.
                DateTime finalDate = firstMonth.AddMonths(numOfMonths).AddMinutes(-1);

                DateTime currDate = firstMonth;
                // This value is only a placeholder. It is replaced by the last minute of the month
                // before items are placed.
                DateTime endOfMonth = firstMonth.AddMonths(1).AddDays(-1);

                // These assignments must come before any PopulateCell call, because the color,
                // border and font decisions there read these fields.
                _onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);

                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _maxItemsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ITEMS_PER_DAY));
                int tempFontSize;
                // A numeric choice becomes the override size. The "Use default" string fails to
                // parse and clears any override left from an earlier run.
                if (Int32.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out tempFontSize))
                {
                    _overrideFontSize = tempFontSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                // The second argument appears to be the progress percentage to reach. Data loading
                // ends at 50, layout ends at 60, and item placement adds up to 40 more.
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Calendar data is loaded once for the whole span. The GetItemsInRange calls below
                // then ask for the same span every month.
                calendars.Initialize(firstMonth, finalDate, status);
                status.EndOperation();
                status.StartOperation("Preparing output...", 60);

                string tabName = "";
                // Examples: January plus 12 months gives just the year. April plus 3 months ends
                // in June and gives "Apr - Jun" followed by the year. November plus 3 months
                // crosses a year and gives both years. A single month gives one month and year.
                // The first case is tested only on month numbers, so a span from January to
                // December over two years is also labeled with the first year alone.
                if (firstMonth.Month == 1 && finalDate.Month == 12)
                {
                    tabName = firstMonth.ToString("yyyy");
                }
                else if (firstMonth.Year == finalDate.Year && firstMonth.Month != finalDate.Month)
                {
                    tabName = firstMonth.ToString("MMM") + " - " + finalDate.ToString("MMM yyyy");
                }
                else if (firstMonth.Year != finalDate.Year)
                {
                    tabName = firstMonth.ToString("MMM yyyy") + " - " + finalDate.ToString("MMM yyyy");
                }
                else
                {
                    tabName = firstMonth.ToString("MMM yyyy");
                }

                // Workbook names are rescoped to this sheet before it is copied, so that the copy
                // carries its own sheet-level names. Generate later reads those names through
                // targetSheet.Names.
                Worksheet template = workbook.Sheets[1];
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, template);
                // Passing Type.Missing for Before and the template for After puts the copy
                // directly after the template. With the template as sheet 1, the copy is sheet 2.
                template.Copy(Type.Missing, template);
                Worksheet targetSheet = workbook.Sheets[2];
                ExcelUtils.SetWorkSheetName(workbook, targetSheet, tabName);
                // The template is removed after the copy is renamed, which leaves the generated
                // sheet as the output.
                template.Delete();


                // Both maps are keyed by date at midnight and cover every in-month date of every
                // block. dateItemRow holds the first item row under the date row, and dateColumn
                // holds the day's leftmost column. Each date belongs to only one month, so each
                // key is added once.
                Dictionary<DateTime, int> dateItemRow = new Dictionary<DateTime, int>();
                Dictionary<DateTime, int> dateColumn = new Dictionary<DateTime, int>();
                // We'll use the named cells to get the layout of the template.
                var names = targetSheet.Names;
                Range dateRangeCell = names.Item("DateRange", Type.Missing, Type.Missing).RefersToRange;
                Range nameCell = names.Item("MonthName", Type.Missing, Type.Missing).RefersToRange;
                Range date1Cell = names.Item("Date1", Type.Missing, Type.Missing).RefersToRange;
                Range date2Cell = names.Item("Date2", Type.Missing, Type.Missing).RefersToRange;

                // Some settings can be figured out here and used repeatedly in the loop.
                int numOfRowsInCalendar = nameCell.Rows.Count;
                // This is the number of columns one day uses in the template. It is compared with
                // _maxItemsPerDay to decide how many columns to insert or delete.
                int cellOffset = date2Cell.Column - date1Cell.Column;
                int currMonthStartRow = nameCell.Row;
                // Starting at 0 forces the year into the first month's label. After that, the year
                // appears only when the year changes, as in "Jan 2026" after "Dec".
                int lastYear = 0;

                dateRangeCell.Value = tabName;

                bool firstRow = true;
                // One pass per month. It writes the label and the 37 date cells, then copies the
                // first block's rows below for the next month.
                while (currDate < finalDate)
                {
                    if (lastYear != currDate.Year)
                    {
                        targetSheet.Cells[currMonthStartRow, nameCell.Column].Value = currDate.ToString("MMM yyyy");
                        lastYear = currDate.Year;
                    }
                    else
                    {
                        targetSheet.Cells[currMonthStartRow, nameCell.Column].Value = currDate.ToString("MMM");
                    }

                    // Move date back to Monday.
                    DateTime loopDate = currDate;
                    // The grid starts on the Monday on or before the 1st. A month starting on a
                    // Thursday begins three columns early, and those cells are cleared.
                    while (loopDate.DayOfWeek != System.DayOfWeek.Monday)
                    {
                        loopDate = loopDate.AddDays(-1);
                    }

                    // Date
                    DateTime printDate = loopDate;
                    int currCol = date1Cell.Column;
                    // Cells outside the month are set to null. This also clears dates carried over
                    // from the copied first block.
                    for (int i = 1; i <= 37; i++)
                    {
                        if (printDate.Month == currDate.Month &&
                            printDate.Year == currDate.Year)
                        {
                            targetSheet.Cells[currMonthStartRow, currCol].Value = printDate;
                            dateColumn.Add(printDate, currCol);
                            // Items for a month go below its date row. The value is the same for
                            // every date in the month, and later code reads it only through the
                            // first day.
                            dateItemRow.Add(printDate, currMonthStartRow + 1); // We'll need this for overflow items.
                        }
                        else
                        {
                            targetSheet.Cells[currMonthStartRow, currCol].Value = null;
                        }
                        // Also make space for all possible items for this day. Weeks start on Monday, so the last column will be Sunday.
                        if (firstRow)
                        {
                            // This runs only while filling the first block, because whole columns
                            // are inserted or deleted and that affects every later block copied
                            // from it. With cellOffset 2 and max 4, columns currCol+1 to currCol+2
                            // are inserted. With cellOffset 6 and max 4, columns currCol+2 to
                            // currCol+3 are deleted. In both cases each day ends up exactly max
                            // columns wide before currCol moves on.
                            if (cellOffset < _maxItemsPerDay)
                            {
                                // Expand the range to accommodate all the possible items.
                                targetSheet.Range[targetSheet.Cells[currMonthStartRow, currCol + 1].EntireColumn, targetSheet.Cells[currMonthStartRow, currCol + (_maxItemsPerDay - cellOffset)].EntireColumn].Insert(XlInsertShiftDirection.xlShiftToRight);
                            }
                            else if (cellOffset > _maxItemsPerDay)
                            {
                                // Reduce the range.
                                targetSheet.Range[targetSheet.Cells[1, currCol + cellOffset - (_maxItemsPerDay - 1)],
                                    targetSheet.Cells[1, currCol + 2]].EntireColumn.Delete();
                            }
                        }

                        // After the resize, the next day starts exactly _maxItemsPerDay columns to
                        // the right. The columns recorded in dateColumn rely on this for every
                        // block.
                        currCol = currCol + _maxItemsPerDay;
                        printDate = printDate.AddDays(1);
                    }

                    // Only needed first row.
                    firstRow = false;

                    // Increment to next month.
                    currDate = currDate.AddMonths(1);
                    // Blocks are stacked with no gap. A template month block of 8 rows starting at
                    // row 10 puts the next month at row 18.
                    currMonthStartRow = currMonthStartRow + numOfRowsInCalendar;

                    if (currDate < finalDate)
                    {
                        // Copy Range
                        Range copyRange = targetSheet.Rows[nameCell.Row];
                        Range pasteRange = targetSheet.Rows[nameCell.Row + numOfRowsInCalendar - 1];
                        // This copies the first block's rows, including its formatting and merged
                        // layout, to the next block's start row. The next pass overwrites the
                        // copied labels and dates.
                        targetSheet.Range[copyRange.EntireRow, pasteRange.EntireRow].Copy(targetSheet.Rows[currMonthStartRow]);
                    }

                }
                // This maps a date to the absolute sheet rows already taken by horizontal bars on
                // that day. Rows differ between month blocks, so entries recorded for one block
                // never match rows of another.
                Dictionary<DateTime, List<int>> usage = new Dictionary<DateTime, List<int>>();
                List<IScheduleItem> itemsProcessed = new List<IScheduleItem>();

                currDate = firstMonth.Date;
                // This is the last minute of the month. Its Date part is the month's last day,
                // which is used to find the rightmost column for bars that run past the month.
                endOfMonth = firstMonth.AddMonths(1).AddMinutes(-1);

                status.EndOperation();

                // For 12 months each month advances progress by about 3.33, taking it from 60 to
                // 100.
                double percentPerStep = 40d / numOfMonths;

                // Place the items for each month.
                while (currDate < finalDate)
                {
                    status.StartOperation("Processing " + currDate.ToString("MMMM yyyy") + "...", status.PercentComplete + percentPerStep);

                    // All day item sorting needs to be done all at once.
                    List<IScheduleItem> allDayMultiDayItems = calendars.GetItemsInRange(firstMonth, finalDate, true, true, true, false).Where(x => !x.StartDateTime.Date.Equals(x.EndDateTime.Date)).ToList();
                    // This list stops the same bar being placed twice in one month. It also feeds
                    // itemsProcessed, which decides what the legend shows.
                    List<IScheduleItem> itemsAddedForMonth = new List<IScheduleItem>();

                    // currDate is always the first of the month here, so this is the first item
                    // row of the current block.
                    int row = dateItemRow[currDate];
                    // Each item whose date range overlaps the month gets one merged bar. The bar
                    // runs from its start day, or the 1st if it began earlier, to the last column
                    // of its end day, or of the month's last day if it runs on.
                    foreach (IScheduleItem item in allDayMultiDayItems)
                    {
                        if (!itemsAddedForMonth.Contains(item) &&
                           CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, currDate, endOfMonth))
                        {
                            ScheduleItemCell itemCell = new ScheduleItemCell();
                            itemCell.Initialize(item, _timeFormat, _showStartTime, _showStartTime, false, false, false, false, false, _boldTimeText);

                            int availableRow = row;
                            int col = -1;
                            int endCol = -1;
                            DateTime dateInLoop = item.StartDateTime.Date;

                            if (item.StartDateTime < currDate)
                            {
                                // Already in progress.
                                col = dateColumn[currDate];
                            }
                            else
                            {
                                col = dateColumn[dateInLoop];
                            }

                            if (item.EndDateTime > endOfMonth)
                            {
                                // Adding max minus 1 reaches the rightmost of the day's columns.
                                // With max 4 and the day starting at column 30, the bar ends at
                                // column 33.
                                endCol = dateColumn[endOfMonth.Date] + _maxItemsPerDay - 1; // The last column is for 'here comes the next month', so move back one.
                            }
                            else
                            {
                                endCol = dateColumn[item.EndDateTime.Date] + _maxItemsPerDay - 1; // Since this can take up multiple columns, we need the rightmost one.
                            }
                            // This walks every day of the item, including days outside this month,
                            // and pushes availableRow down past rows already used on each day. The
                            // row only ever moves down, and days already checked are not checked
                            // again.
                            while (dateInLoop <= item.EndDateTime.Date)
                            {
                                // For each day in the rage, check the usage
                                if (usage.ContainsKey(dateInLoop.Date))
                                {
                                    List<int> rowsInUse = usage[dateInLoop.Date];
                                    while (rowsInUse.Contains(availableRow))
                                    {
                                        availableRow++;
                                    }

                                    // Rows at or beyond row + numOfRowsInCalendar - 1 belong to the
                                    // next month's block, so the item is skipped. -1 marks this.
                                    if (availableRow >= row + numOfRowsInCalendar - 1)
                                    {
                                        // This one won't fit.
                                        availableRow = -1;
                                        break;
                                    }
                                }
                                dateInLoop = dateInLoop.AddDays(1);
                            }

                            // A row was found before the block's end. The row is claimed on every
                            // day of the item, so later bars and vertical items avoid it.
                            if (availableRow > 0)
                            {
                                // It'll fit! Save to the usage grid.
                                dateInLoop = item.StartDateTime.Date;
                                while (dateInLoop <= item.EndDateTime.Date)
                                {
                                    if (!usage.ContainsKey(dateInLoop.Date))
                                    {
                                        usage.Add(dateInLoop.Date, new List<int>());
                                    }
                                    usage[dateInLoop.Date].Add(availableRow);
                                    dateInLoop = dateInLoop.AddDays(1);
                                }

                                // The merged range spans all of the bar's day columns on one row.
                                // PopulateCell then styles it.
                                Range cell = targetSheet.Range[targetSheet.Cells[availableRow, col], targetSheet.Cells[availableRow, endCol]];
                                cell.Merge();
                                PopulateCell(itemCell, cell);
                                itemsAddedForMonth.Add(item);
                            }
                        }
                    }

                    // Multiday NON all day items.
                    List<IScheduleItem> nonAllDayMultiDayItems = calendars.GetItemsInRange(firstMonth, finalDate, false, true, false, false);

                    // Items show halfway through the day, rather than sequentially. i.e. Appointment 1 goes Monday - Friday and shows on the Wednesday, meaning it needs more space on Monday and Tuesday for other items.
                    // Horizontal placement is for each day, need the column; no need to start at row 1.
                    // Instead, we go for the first column;

                    List<int> columnsUsed = new List<int>();
                    // These are vertical items. Each takes one whole column, and columnsUsed (per
                    // month) keeps a column to a single item. An item shifts right within its
                    // start day's columns, and it is dropped once all _maxItemsPerDay columns are
                    // taken.
                    row = dateItemRow[currDate];
                    foreach (IScheduleItem item in nonAllDayMultiDayItems)
                    {
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, currDate, endOfMonth))
                        {
                            ScheduleItemCell itemCell = new ScheduleItemCell();
                            itemCell.Initialize(item, _timeFormat, _showStartTime, false, false, false, false, false, false);

                            // Both bounds start at the block's last row. With a date row of 10 and
                            // 8 rows, row is 11 and the search starts at 17.
                            int rowStartSearch = row + numOfRowsInCalendar - 2; // Reserve top row for 'occurs at this time below'; bottom row will be completely reserved for 'continues from earlier' and 'continues into next day'.
                            int rowEndSearch = row + numOfRowsInCalendar - 2;
                            int col = dateColumn[item.StartDateTime.Date];
                            while (columnsUsed.Contains(col))
                            {
                                col++;
                                if (col >= dateColumn[item.StartDateTime.Date] + _maxItemsPerDay)
                                {
                                    col = -1; // Can't put it here.
                                    break;
                                }
                            }

                            bool gotOne = false;
                            if (col > 0)
                            {
                                int rowToTest = rowEndSearch;
                                // The scan runs upward from the bottom row and stops at the first
                                // row a bar holds on the item's start day. Rows 11 and 12 held on
                                // that day give a free span of 13 to 17. If nothing blocks,
                                // rowToTest ends at row minus 1, so the span starts at row.
                                for (; rowToTest >= row; rowToTest--)
                                {
                                    // See if there's an item blocking the space.
                                    if (usage.ContainsKey(item.StartDateTime.Date))
                                    {
                                        if (usage[item.StartDateTime.Date].Contains(rowToTest))
                                        {
                                            break;
                                        }
                                    }
                                    gotOne = true;
                                }

                                if (gotOne)
                                {
                                    // Unlike bars, these items are not added to usage. They only
                                    // reserve their column through columnsUsed.
                                    rowStartSearch = rowToTest + 1;
                                }
                                else
                                {
                                    rowEndSearch = -1;
                                }
                            }

                            if (col > 0 && rowStartSearch > 0 && rowEndSearch >= rowStartSearch)
                            {
                                columnsUsed.Add(col);
                                Range cell = targetSheet.Range[targetSheet.Cells[rowStartSearch, col], targetSheet.Cells[rowEndSearch, col]];
                                cell.Merge();
                                // The text is rotated 90 degrees so that it reads along the tall,
                                // narrow merged cell.
                                cell.Orientation = 90;
                                PopulateCell(itemCell, cell);
                                itemsAddedForMonth.Add(item);
                            }
                        }
                    }

                    // Single days for the remainder.
                    List<IScheduleItem> nonAllDayNonMultiDayItems = calendars.GetItemsInRange(firstMonth, finalDate, true, false, false, false);

                    // Items show halfway through the day, rather than sequentially. i.e. Appointment 1 goes Monday - Friday and shows on the Wednesday, meaning it needs more space on Monday and Tuesday for other items.
                    // Horizontal placement is for each day, need the column; no need to start at row 1.
                    // Instead, we go for the first column;
                    row = dateItemRow[currDate];

                    // This pass uses the same column and upward row search as the previous one,
                    // and shares its columnsUsed. Items placed earlier in the month therefore keep
                    // their columns, and these items shift further right.
                    foreach (IScheduleItem item in nonAllDayNonMultiDayItems)
                    {
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, currDate, endOfMonth))
                        {
                            ScheduleItemCell itemCell = new ScheduleItemCell();
                            itemCell.Initialize(item, _timeFormat, _showStartTime, false, false, false, false, false, false, _boldTimeText);

                            int rowStartSearch = row + numOfRowsInCalendar - 2; // Reserve top row for 'occurs at this time below'; bottom row will be completely reserved for 'continues from earlier' and 'continues into next day'.
                            int rowEndSearch = row + numOfRowsInCalendar - 2;
                            int col = dateColumn[item.StartDateTime.Date];
                            while (columnsUsed.Contains(col))
                            {
                                col++;
                                if (col >= dateColumn[item.StartDateTime.Date] + _maxItemsPerDay)
                                {
                                    col = -1; // Can't put it here.
                                    break;
                                }
                            }

                            bool gotOne = false;
                            if (col > 0)
                            {
                                int rowToTest = rowEndSearch;
                                for (; rowToTest >= row; rowToTest--)
                                {
                                    // See if there's an item blocking the space.
                                    if (usage.ContainsKey(item.StartDateTime.Date))
                                    {
                                        if (usage[item.StartDateTime.Date].Contains(rowToTest))
                                        {
                                            break;
                                        }
                                    }
                                    gotOne = true;
                                }

                                if (gotOne)
                                {
                                    rowStartSearch = rowToTest + 1;
                                }
                                else
                                {
                                    rowEndSearch = -1;
                                }
                            }

                            if (col > 0 && rowStartSearch > 0 && rowEndSearch >= rowStartSearch)
                            {
                                columnsUsed.Add(col);
                                Range cell = targetSheet.Range[targetSheet.Cells[rowStartSearch, col], targetSheet.Cells[rowEndSearch, col]];
                                cell.Merge();
                                cell.Orientation = 90;
                                PopulateCell(itemCell, cell);
                                itemsAddedForMonth.Add(item);
                            }
                        }
                    }

                    // The month's placed items are collected for the legend. An item placed in
                    // several months appears once per month in this list.
                    itemsProcessed.AddRange(itemsAddedForMonth);
                    currDate = currDate.AddMonths(1);
                    // currDate stays on the first of a month, so this keeps endOfMonth at the last
                    // minute of the new month.
                    endOfMonth = currDate.AddMonths(1).AddMinutes(-1);
                    status.EndOperation();
                }

                // The legend and mini calendar rely on the sheet-level names read earlier.
                ExcelUtils.InsertLegend(names, workbook, itemsProcessed);
                ExcelUtils.InsertMiniMonthCalendar(names, workbook, firstMonth);
            }
            catch (Exception e)
            {
                FormError.ShowError(e);
            }
        }

        /// <summary>
        /// Writes the item's text into a merged range and styles it. The font, text color,
        /// alignment, fill, border and comment come from the item's Appearance together with the
        /// option fields.
        /// </summary>
        private void PopulateCell(ScheduleItemCell itemCell, Range cell)
        {
            // UpdateBorder is called both before and after the fill. The second call re-applies
            // the border only if the color or line style no longer match.
            UpdateBorder(itemCell, cell);

            cell.Value = itemCell.Text;
            // Font settings
            if (_overrideFontSize != null)
            {
                // An explicit size from the options overrides the item's size. Without one, a size
                // of 1 or less leaves the template's font size in place.
                cell.Font.Size = _overrideFontSize.Value;
            }
            else if (itemCell.Appearance.FontSize > 1)
            {
                cell.Font.Size = itemCell.Appearance.FontSize;
            }
            if (!String.IsNullOrEmpty(itemCell.Appearance.FontName))
            {
                cell.Font.Name = itemCell.Appearance.FontName;
            }
            cell.Font.Bold = itemCell.Appearance.IsBold;
            cell.Font.Italic = itemCell.Appearance.IsItalic;
            cell.Font.Underline = itemCell.Appearance.IsUnderline;
            ExcelUtils.FormatCellText(cell);

            // Color
            if (!_onlyUseBackgroundForAllDayItems || itemCell.IsMultiday || itemCell.IsAllDay)
            {
                // Items that get a fill use their normal text color. Otherwise the text takes the
                // border color, then the background color, and skips any that are fully
                // transparent or pure white. This keeps a color cue for items drawn without a
                // fill, and falls back to the fore color when neither cue works.
                cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.ForeColor);
            }
            else
            {
                // Use the border
                if (itemCell.Appearance.BorderColor.A != 0 &&
                    itemCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.BorderColor);
                }
                // Otherwise use the background color
                else if (itemCell.Appearance.BackgroundColor.A != 0 &&
                    itemCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.BackgroundColor);
                }
                // All repsective colors are invalid, so use the default.
                else
                {
                    cell.Font.Color = ColorTranslator.ToOle(itemCell.Appearance.ForeColor);
                }
            }

            // Alignment
            switch (itemCell.Appearance.HorizontalAlignment)
            {
                // Alignments not listed here leave the cell's existing alignment unchanged.
                case Interfaces.HorizontalAlignment.Center:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        break;
                    }
                case Interfaces.HorizontalAlignment.Left:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        break;
                    }
                case Interfaces.HorizontalAlignment.Right:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        break;
                    }
            }

            // Background
            if (!_onlyUseBackgroundForAllDayItems || itemCell.IsMultiday || itemCell.IsAllDay)
            {
                // Items with no fill keep the template's interior color.
                cell.Interior.Color = ColorTranslator.ToOle(itemCell.Appearance.BackgroundColor);
            }

            // Border
            UpdateBorder(itemCell, cell);

            // Tooltip
            if (!String.IsNullOrEmpty(itemCell.Tooltip) && itemCell.Text != itemCell.Tooltip)
            {
                // Clear any comment from the grid.
                cell.ClearComments();
                // Add it back and resize it.
                Comment comment = cell.AddComment(itemCell.Tooltip);
                // An auto-sized comment wider than 400 points is narrowed to 400 while its area
                // stays the same. For example, 800 by 20 becomes 400 by 40.
                comment.Shape.TextFrame.AutoSize = true;
                if (comment.Shape.Width > 400)
                {
                    float area = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = area / 400;
                }
            }

            // Shrink/Wrap
            cell.WrapText = false;
            // Both flags are cleared, so the text is neither wrapped nor shrunk to fit the merged
            // cell.
            cell.ShrinkToFit = false;
        }

        /// <summary>
        /// Draws a continuous border in the item's border color and thickness. It applies only when
        /// that color is not fully transparent and the item qualifies for fill under the
        /// background-only option. Any failure while converting or applying the color is ignored,
        /// so a bad color never stops generation.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
                {
                    try
                    {
                        int borderColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        // The border is rewritten only if its color or line style differ, which
                        // makes the second call from PopulateCell cheap when nothing changed.
                        if (cell.Borders.Color != borderColor || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                        {
                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = borderColor;
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                        }
                    }
                    catch
                    {
                        // Errors converting color to Excel colors or applying the border occur occasionally in testing. Appears to be an issue with the colors, so we'lls swallow any errors.
                    }
                }
            }
        }

        /// <summary>
        /// Each string is both the label shown for an option or choice and the key used to read it
        /// back. Generate compares the start choice against these exact strings.
        /// </summary>
        private static string OPTION_START_OUTPUT_AT = "Start output at:";
        private static string OPTION_START_AT_CURRENT_MONTH = "Current month";
        private static string OPTION_START_AT_NEXT_MONTH = "Next month";
        private static string OPTION_START_AT_SELECTED_MONTH = "Selected month";
        private static string OPTION_START_MONTH_AND_YEAR = "Start month:";
        private static string OPTION_NUMBER_OF_MONTHS = "Number of months:";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_MAX_ITEMS_PER_DAY = "Max items per day:";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";

        private static string STYLE = "Month - Multiple Months as Rows";

        /// <summary>
        /// Pairs a range with a list of item cells. The parameterless constructor leaves both
        /// fields null, while the other starts the list with one item.
        /// </summary>
        private class DateInfo
        {
            public Range Cell;
            public List<ScheduleItemCell> Items; // We need to track the items we've added in order to determine where all-day vs appointments need to go.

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
    }
}
