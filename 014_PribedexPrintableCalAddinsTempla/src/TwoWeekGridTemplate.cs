/*
 * Generates a printable calendar with two weeks per page into an Excel workbook, and is exported
 * through MEF as an ITemplate. The constructor registers the user-facing options, the validation
 * rules for the named DayName/DayNumber cells that the sheet must provide, and the Word export
 * settings. Generate first copies the template sheet once per page, then deletes it and fills each
 * copy week by week. It writes the dates, works out how many rows each day block spans, and places
 * the schedule items in those rows. Items that run past the bottom of a block are collapsed into a
 * "+N more" cell. PopulateCell and UpdateBorder apply each item's appearance using the option
 * fields that Generate sets at its start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.Templates.TwoWeekGridTemplate
{
    [Export(typeof(ITemplate)),
     ExportMetadata("Style", "Week - 2 Weeks/Page")]
    public class TwoWeekGridTemplate : TemplateBase
    {
        private static string STYLE = "Week - 2 Weeks/Page";

        /// <summary>
        /// Each option label is the key used both to register the option and to read it back with
        /// GetTemplateOption. The value constants below are compared against the ToString of the
        /// chosen option, so renaming one without the other breaks that match.
        /// </summary>
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_NUMBER_OF_WEEKS = "Number of weeks:";
        private static string OPTION_TEXT_BEHAVIOR = "Text behavior:";
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";

        /// <summary>
        /// These fields hold the chosen options for the current run. Generate overwrites them
        /// before any cell is filled, and PopulateCell and UpdateBorder read them, so those helpers
        /// depend on Generate having run first. A null font size means each item keeps its own font
        /// size.
        /// </summary>
        private int? _overrideFontSize = null;
        private bool _boldTimeText = true;
        private bool _showEndTime = false;
        private bool _showLocation = true;
        private bool _showStartTime = true;
        private TimeFormat _timeFormat;
        private bool _onlyUseBackgroundForAllDayItems = true;

        /// <summary>
        /// Registers the options and validation rules. Nothing is read from the workbook here.
        /// </summary>
        public TwoWeekGridTemplate()
            : base(STYLE)
        {
            //Initialize to the previous Monday.
            DayOfWeek _startOfWeek = DayOfWeek.Monday;
            DateTime defaultStartDate = DateTime.Today;
            // Steps back one day at a time, so the default is today when today is a Monday and
            // otherwise the most recent Monday, at most six steps back.
            while (defaultStartDate.DayOfWeek != _startOfWeek)
                defaultStartDate = defaultStartDate.AddDays(-1);

            this.TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, defaultStartDate));
            this.TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_WEEKS, 2, 2, 100, 2));

            List<object> timeOptions = new List<object>();
            for (int i = 2; i <= 60; i += 2)
                timeOptions.Add(i);

            this.TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }));
            // The "Use default" entry cannot be parsed as an integer, so in Generate it makes the
            // font size override null, while any numeric entry becomes the override.
            this.TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }));
            this.TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.ShortAllLowercaseOmitMinutesIfZero, true, OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, _onlyUseBackgroundForAllDayItems));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, true, true, OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true));

            //Add the DayName and DayNumber ranges to the validation rules.
            for (int i = 1; i <= 2; i++)
            {
                for (int j = 1; j <= 7; j++)
                {
                    // Adds three rules for each of the 14 day slots (two weeks of seven days),
                    // which gives 42 rules. These names are later looked up with names.Item in
                    // Generate, so a missing name would fail there.
                    this.ValidationRules.Add(new NamedCellValidation(string.Format("DayName{0}_{1}", i, j), "This name is used to determine where a day-of-week name should be placed.", ValidationResultType.Error));
                    this.ValidationRules.Add(new NamedCellValidation(string.Format("DayNumber{0}_{1}", i, j), "This name is used to determine where a day number should be placed.", ValidationResultType.Error));
                    this.ValidationRules.Add(new CellPositionValidation(string.Format("DayName{0}_{1}", i, j), Direction.Above, new string[] { string.Format("DayNumber{0}_{1}", i, j) }, "The day name and number cells must be on the same row for the template to properly generate.", ValidationResultType.Error));
                }
            }

            // This is only a warning, so extra sheets do not stop generation.
            this.ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            this.WordOptions.IsOrientationPortrait = true;
            this.WordOptions.AutoFitToPageWidth = true;
            this.WordOptions.CellPaddingTopPts = 0;
            this.WordOptions.CellPaddingBottomPts = 0;
            this.WordOptions.CellPaddingLeftPts = 2;
            this.WordOptions.CellPaddingRightPts = 2;
        }
        public override Image Icon
        {
            get { return Properties.Resources.twoweek; }
        }

        /// <summary>
        /// The work runs in order: read the options, load the calendar data for the whole range,
        /// and copy the template sheet once per two weeks. Next it adds a hidden measuring sheet
        /// and deletes the template, then fills every week's dates and items. Any exception is
        /// handed to FormError and is not rethrown, so a failure part way through leaves the
        /// workbook partly built.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                Dictionary<DateTime, Name> dayNames = new Dictionary<DateTime, Name>();

                DateTimeFormatInfo dtInfo = DateTimeFormatInfo.CurrentInfo;

                DateTime startDate = (DateTime)this.GetTemplateOption(OPTION_START_DATE);
                int numberOfWeeks = Convert.ToInt32(this.GetTemplateOption(OPTION_NUMBER_OF_WEEKS));
                // The end date is the last day shown. For example, with 2 weeks it is startDate
                // plus 14 days minus 1, which is startDate plus 13.
                DateTime endDate = startDate.AddDays(numberOfWeeks * 7).AddDays(-1);

                DateTime dtWeekStart = startDate;
                DateTime dtWeekEnd = startDate.AddDays(6);

                // The text behaviour is decided by comparing strings. When the choice matches
                // neither wrap nor shrink, both flags are false and PopulateCell turns off
                // wrapping and shrinking.
                bool wrapText = (this.GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT);
                bool shrinkText = (this.GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT);

                _timeFormat = (TimeFormat)this.GetTemplateOption(OPTION_TIME_FORMAT);

                _showStartTime = Convert.ToBoolean(this.GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = Convert.ToBoolean(this.GetTemplateOption(OPTION_SHOW_END_TIME));
                _boldTimeText = Convert.ToBoolean(this.GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _showLocation = Convert.ToBoolean(this.GetTemplateOption(OPTION_SHOW_LOCATION));
                _onlyUseBackgroundForAllDayItems = Convert.ToBoolean(this.GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));

                int fontSizeOverride;
                // The option value goes through Convert.ToString so that both the numeric entries
                // and the "Use default" string can be tried. Only values that parse become an
                // override.
                if (Int32.TryParse(Convert.ToString(this.GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out fontSizeOverride))
                    _overrideFontSize = fontSizeOverride;
                else
                    _overrideFontSize = null;

                status.StartOperation("Retrieving data from calendar sources...", 50);

                // Items are loaded once for the full range, and the later per-day GetItemsInRange
                // calls query this range.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                string halfWeekFormat = "MMM d";

                Worksheet currentWorksheet = workbook.Sheets[1];

                // The fill loop looks up each day cell through the worksheet's own Names
                // collection, so the names are rescoped before the copies are made, which lets
                // every copy carry its own set.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, currentWorksheet);

                Worksheet previousWorksheet = currentWorksheet;
                Worksheet firstWorksheet = null;

                // Makes one copy per pair of weeks, each placed after the previous copy. For
                // example, 4 weeks gives copies at i=2 and i=4, which become sheets 2 and 3 while
                // the template is still sheet 1.
                for (int i = 2; i <= numberOfWeeks; i += 2)
                {
                    currentWorksheet.Copy(Type.Missing, previousWorksheet);

                    int worksheetNumber = Convert.ToInt32(i / 2.0);
                    Worksheet sheet = (Worksheet)workbook.Sheets[worksheetNumber + 1];
                    // The tab name covers both weeks of the page, from the week start to 13 days
                    // later, written as an abbreviated month and day.
                    ExcelUtils.SetWorkSheetName(workbook, sheet, String.Format("{0} - {1}", dtWeekStart.ToString(halfWeekFormat), dtWeekEnd.AddDays(7).ToString(halfWeekFormat)));

                    dtWeekStart = dtWeekStart.AddDays(14);
                    // The next page starts 14 days later; its first week ends at start + 6.
                    dtWeekEnd = dtWeekStart.AddDays(6);

                    previousWorksheet = sheet;
                }

                // A hidden sheet added at the end is used as scratch space. Its cell A1 is filled
                // and auto-fitted to measure how tall wrapped item text will be, without
                // disturbing the calendar sheets.
                Worksheet testSheet = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                testSheet.Visible = XlSheetVisibility.xlSheetHidden;

                Range testCell = testSheet.Cells[1, 1];

                // This runs against the template sheet while it still exists, just before that
                // sheet is deleted.
                if (wrapText)
                    ExcelUtils.UpdateNormalStyle(workbook, currentWorksheet, _overrideFontSize, calendars);

                // After the deletion every copy shifts down one index, so the copy for weeks i-1
                // and i becomes sheet Ceiling(i/2).
                currentWorksheet.Delete(); //The original worksheet is only used for universal formatting.

                status.EndOperation();

                // Each week's progress step is 40 divided by the number of weeks. For example, 4
                // weeks gives steps of 10 points each, added to the current percentage.
                double percentPerPage = ((40.0d / numberOfWeeks));

                DateTime currentDate = startDate;

                // This list holds the rows of every DayNumber cell seen so far and, unlike
                // mergedCells, is never reset. Because all pages are copies of one template, the
                // rows repeat, and the Contains checks keep each row only once.
                List<int> rowsAlreadyAdjustedForMergedCells = new List<int>();
                Dictionary<int, List<int>> mergedCells = new Dictionary<int, List<int>>();

                for (int i = 1; i <= numberOfWeeks; i++)
                {
                    // Odd weeks fill the DayName1/DayNumber1 block and start a new page, so
                    // mergedCells is reset for them, while even weeks fill block 2 of the same
                    // sheet.
                    int index = 1;
                    if (i % 2 == 0)
                        index = 2;
                    else
                        mergedCells = new Dictionary<int, List<int>>();

                    dtWeekStart = currentDate.Date;
                    dtWeekEnd = currentDate.AddDays(7).AddMinutes(-1);

                    // Two weeks share one sheet. For example, weeks 3 and 4 both map to
                    // Ceiling(1.5) = Ceiling(2) = 2.
                    Worksheet worksheet = (Worksheet)workbook.Sheets[Convert.ToInt32(Math.Ceiling(i / 2.0))];

                    status.StartOperation("Processing " + worksheet.Name + "...", status.PercentComplete + percentPerPage);

                    if (firstWorksheet == null)
                        firstWorksheet = worksheet;

                    Names names = worksheet.Names;

                    //Fill in the day numbers first.
                    for (int j = 1; j <= 7; j++)
                    {
                        string dayNameString = String.Format("DayName{0}_{1}", index, j);
                        string dayNumberString = String.Format("DayNumber{0}_{1}", index, j);

                        Range dayName = names.Item(dayNameString, Type.Missing, Type.Missing).RefersToRange;
                        Range dayNumber = names.Item(dayNumberString, Type.Missing, Type.Missing).RefersToRange;

                        // Both cells receive the full date, and the formatting of each named cell
                        // decides whether a weekday name or a day number is shown.
                        dayName.Value = currentDate;
                        dayNumber.Value = currentDate;

                        //Store the name definition for the Day Name placeholder (which is anchored to both cells) in a dictionary with the associated date as the key. This is used later for scheduling events.
                        dayNames.Add(currentDate, names.Item(dayNameString, Type.Missing, Type.Missing));

                        currentDate = currentDate.AddDays(1);
                        // This first loop moves currentDate 7 days forward, and it is reset to
                        // dtWeekStart before the items are placed.
                        if (!rowsAlreadyAdjustedForMergedCells.Contains(dayNumber.Row))
                            rowsAlreadyAdjustedForMergedCells.Add(dayNumber.Row);
                    }

                    // Week 2's row bounds week 1 even before week 2 is filled.
                    Int32 secondWeekRow = names.Item("DayNumber2_1", Type.Missing, Type.Missing).RefersToRange.Row;
                    // Without this row, the first week's scan below would run all the way to the
                    // end of the used range instead of stopping at the second block.
                    if (!rowsAlreadyAdjustedForMergedCells.Contains(secondWeekRow))
                        rowsAlreadyAdjustedForMergedCells.Add(secondWeekRow);

                    // Maps each recorded day row to the number of rows in its block that are free
                    // for items. The Add calls rely on the rows in the list being unique.
                    Dictionary<int, int> rowMergedLevels = new Dictionary<int, int>();

                    //Count how many rows are merged.
                    Int32 lastNonEmptyRow = worksheet.UsedRange[worksheet.UsedRange.Rows.Count, 1].Row;
                    for (Int32 j = 0; j < rowsAlreadyAdjustedForMergedCells.Count; j++)
                    {
                        // Scans down from the row below the day row until it reaches the next
                        // recorded day row, or passes one row beyond the last used row. For
                        // example, with day rows 3 and 10, row 3 counts rows 4 through 9 plus the
                        // hit on row 10, which makes 7, and stores 6.
                        Int32 rowNum = rowsAlreadyAdjustedForMergedCells[j] + 1;
                        Int32 numMerged = 0;
                        while (rowNum <= lastNonEmptyRow + 1)
                        {
                            if (rowsAlreadyAdjustedForMergedCells.Contains(rowNum))
                            {
                                numMerged++;
                                break;
                            }
                            numMerged++;
                            rowNum++;
                        }
                        rowMergedLevels.Add(rowsAlreadyAdjustedForMergedCells[j], numMerged - 1);
                    }

                    // The sort happens after the levels are computed. The scan only uses Contains,
                    // so its result does not depend on the list order.
                    rowsAlreadyAdjustedForMergedCells.Sort();

                    ExcelUtils.FitToPage(worksheet);

                    //Fill in the events for each day.
                    currentDate = dtWeekStart.Date;

                    // Gathers every item shown in this week and passes them to InsertLegend after
                    // the seven days are filled.
                    List<IScheduleItem> legendItems = new List<IScheduleItem>();

                    for (int j = 1; j <= 7; j++)
                    {
                        MoreItemInfo lastMoreItem = null;


                        // Each day's window runs from midnight to one second before the next
                        // midnight.
                        List<IScheduleItem> itemsForDay = calendars.GetItemsInRange(currentDate, currentDate.AddDays(1).AddSeconds(-1), true, true, true, false);
                        legendItems.AddRange(itemsForDay);

                        Range dayNameRange = dayNames[currentDate].RefersToRange;
                        // With a stored level of 6 for day row r, items go on rows r+1 through r+5
                        // while currentRow is below 6, and row r+6 is left for the overflow cell.
                        int rangeHeight = rowMergedLevels[dayNameRange.Row];

                        int currentRow = 1;
                        foreach (IScheduleItem eventItem in itemsForDay)
                        {
                            ScheduleItemCell calendarCell = new ScheduleItemCell();

                            bool showStart = _showStartTime;
                            bool showEnd = _showEndTime;

                            // Drops the start time on the later days of a timed item that crosses
                            // midnight, but only when start times are shown and end times are not.
                            // For example, an item running from 22:00 to 02:00 the next day shows
                            // its start time only on the first day.
                            if (_showStartTime && !showEnd && !eventItem.IsAllDay)
                            {
                                //Check for an all-day-like event.
                                if (eventItem.StartDateTime.Date != eventItem.EndDateTime.Date)
                                {
                                    if (currentDate != eventItem.StartDateTime.Date)
                                    {
                                        showStart = false; //If this is not on the first day of the event, remove the start time.
                                    }
                                }
                            }


                            calendarCell.Initialize(eventItem, _timeFormat, showStart, showEnd, _showLocation, false, false, false, false, _boldTimeText, false);

                            //If there's room in the next row, insert another cell. Otherwise collapse into a MoreItemInfo.
                            if (currentRow < rangeHeight)
                            {
                                // The default is one row. The measurement below can raise it when
                                // wrapped text needs more height.
                                int numRowsUsed = 1;
                                Range eventRange = worksheet.Cells[dayNameRange.Row + currentRow, dayNameRange.Column];
                                
                                //The following accounts for extra space being merged into the cell because the previous continuous rows were blank.
                                if (wrapText && currentRow < rangeHeight)
                                {
                                    // Copies the item's text and font settings onto the hidden
                                    // test cell, so that its auto-fit height matches what the real
                                    // cell will need.
                                    testCell.Value = calendarCell.Text;

                                    if (_overrideFontSize != null)
                                        testCell.Font.Size = _overrideFontSize;
                                    else if (calendarCell.Appearance.FontSize > 1)
                                        testCell.Font.Size = calendarCell.Appearance.FontSize;

                                    if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
                                        testCell.Font.Name = calendarCell.Appearance.FontName;

                                    testCell.Font.Bold = calendarCell.Appearance.IsBold;
                                    testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                                    testCell.Font.Underline = calendarCell.Appearance.IsUnderline;

                                    ExcelUtils.FormatCellText(testCell);

                                    // Width matching is skipped when ColumnWidth is not a single
                                    // number, as Excel reports for ranges whose columns differ in
                                    // width.
                                    if (eventRange.ColumnWidth is double)
                                    {
                                        try
                                        {
                                            testCell.ColumnWidth = eventRange.ColumnWidth;

                                            // Widens the test column in half-character steps until
                                            // its width in points reaches the target cell's width.
                                            // The cap of 250 stops the loop from running without
                                            // end.
                                            while (testCell.Width < eventRange.Width && testCell.ColumnWidth < 250)
                                            {
                                                testCell.ColumnWidth += .5;
                                            }
                                        }
                                        catch
                                        {
                                            //Ignore - there are some columns we can't set the width. To prevent unexpected wide columns, the width is limited to 250.
                                        }
                                    }

                                    testCell.WrapText = true;

                                    // Auto-fitting the row after turning wrapping on gives the
                                    // height the wrapped text needs.
                                    testCell.EntireRow.AutoFit();

                                    double testHeight = testCell.Height;
                                    double currentCellHeight = eventRange.Height;

                                    if (testHeight > currentCellHeight)
                                    {
                                        double multiple = testHeight / currentCellHeight;

                                        // The ratio of needed height to current height is rounded
                                        // up only when its fractional part exceeds
                                        // WRAP_FUDGE_FACTOR, and then one is subtracted for the
                                        // row the item already has. For example, a ratio of 3.0
                                        // rounds to 3, so 2 extra rows are merged below the cell.
                                        int rowsRequired = Convert.ToInt32(((multiple - Math.Truncate(multiple)) > ExcelUtils.WRAP_FUDGE_FACTOR) ? Math.Ceiling(multiple) : Math.Floor(multiple)) - 1;

                                        int lastRowOfDay = dayNameRange.Row + rangeHeight - 1;
                                        bool isDone = false;
                                        // The extra rows are capped at the block's last item row,
                                        // which is the stored level minus one below the day row.
                                        // This keeps the reserved overflow row and the next block
                                        // free, and marks the item as filling the block.
                                        if (eventRange.Row + rowsRequired > lastRowOfDay)
                                        {
                                            rowsRequired = lastRowOfDay - eventRange.Row;
                                            isDone = true;
                                        }

                                        if (rowsRequired > 0)
                                        {
                                            numRowsUsed = rowsRequired;

                                            // UnMerge comes before Merge so that any earlier merge
                                            // inside these rows is replaced by one merge covering
                                            // exactly the item's rows.
                                            eventRange = worksheet.Range[eventRange, worksheet.Cells[eventRange.Row + numRowsUsed, eventRange.Column]];
                                            eventRange.UnMerge();
                                            eventRange.Merge(Type.Missing);

                                            // Adds one to count the item's own first row along
                                            // with the merged extra rows. For example, 2 extra
                                            // rows advance currentRow by 3.
                                            numRowsUsed += 1;
                                        }

                                        if (isDone)
                                        {
                                            // A clipped item is aligned to the top so that its
                                            // first lines remain visible.
                                            eventRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                                        }
                                    }
                                }


                                // Records every row the item covers, together with its column, in
                                // mergedCells for the current page.
                                for (int rangeRow = eventRange.Row; rangeRow < eventRange.Row + eventRange.Rows.Count; rangeRow++)
                                {
                                    if (!mergedCells.ContainsKey(rangeRow))
                                        mergedCells.Add(rangeRow, new List<int>());

                                    mergedCells[rangeRow].Add(eventRange.Column);
                                }

                                PopulateCell(calendarCell, eventRange, wrapText, shrinkText);

                                currentRow += numRowsUsed;
                            }
                            else
                            {
                                // Once the free rows are used up, every further item for the day
                                // goes into one MoreItemInfo anchored at the first row below the
                                // items. Because of the cap above, that is the block's reserved
                                // last row.
                                if (lastMoreItem == null)
                                    lastMoreItem = new MoreItemInfo(worksheet.Cells[dayNameRange.Row + currentRow, dayNameRange.Column], calendarCell);
                                else
                                    lastMoreItem.Items.Add(calendarCell);
                            }
                        }

                        //Add any "more" items.
                        if (lastMoreItem != null)
                        {
                            Range currentCell = lastMoreItem.Cell;
                            int count = lastMoreItem.Items.Count;
                            if (count == 1) //It doesn't make sense to show +1 more, so just add it.
                            {
                                PopulateCell(lastMoreItem.Items[0], currentCell, wrapText, shrinkText);
                                currentCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                            }
                            else
                            {
                                // Lists the hidden items in a cell comment, one per line, with <b>
                                // tags stripped because the comment shows plain text. The trailing
                                // newline is removed by the Trim.
                                string comment = "";
                                foreach (ScheduleItemCell calendarCell in lastMoreItem.Items)
                                {
                                    comment += calendarCell.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                                }

                                comment = comment.Trim();
                                // For example, three overflowing items show "+3 more", and their
                                // texts appear in the comment.
                                currentCell.Value = "+" + count.ToString() + " more";

                                currentCell.ClearComments();
                                Comment newComment = currentCell.AddComment(comment);
                                newComment.Shape.TextFrame.AutoSize = true;

                                // Wide comments are narrowed to 400 points while the height keeps
                                // roughly the same area, plus 10 points. For example, an 800 by 20
                                // box becomes 400 by 50.
                                if (newComment.Shape.Width > 400)
                                {
                                    float originalArea = newComment.Shape.Width * newComment.Shape.Height;
                                    newComment.Shape.Width = 400;
                                    newComment.Shape.Height = (originalArea / 400) + 10;
                                }

                                if (!mergedCells.ContainsKey(currentCell.Row))
                                    mergedCells.Add(currentCell.Row, new List<int>());

                                mergedCells[currentCell.Row].Add(currentCell.Column);
                            }
                        }

                        //Move to the next day.
                        currentDate = currentDate.AddDays(1);
                    }

                    // These run once per week, so twice per page, and the legend receives only
                    // this week's items.
                    ExcelUtils.InsertLegend(names, workbook, legendItems);
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, startDate);

                    status.EndOperation();
                }

                // The scratch sheet is removed only after every week has been measured and filled.
                testSheet.Delete();

                if (firstWorksheet != null)
                {
                    // Activates the first calendar sheet, so the workbook opens on the first page.
                    firstWorksheet.Activate();
                }
            }
            catch (Exception ex)
            {
                // The error is reported to the user instead of being thrown to the caller.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Writes one item into a cell or merged range. It sets the text, font, colours, alignment,
        /// border, tooltip comment and text-fit mode, using the option fields set by Generate.
        /// </summary>
        private void PopulateCell(ScheduleItemCell calendarCell, Range cell, bool wrapText, bool shrinkText)
        {
            cell.Value = calendarCell.Text;

            // An override font size from the options takes precedence, and an item size of 1 or
            // less leaves the cell's existing size in place.
            if (_overrideFontSize != null)
                cell.Font.Size = _overrideFontSize;
            else if (calendarCell.Appearance.FontSize > 1)
                cell.Font.Size = calendarCell.Appearance.FontSize;

            if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
                cell.Font.Name = calendarCell.Appearance.FontName;

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;

            ExcelUtils.FormatCellText(cell);

            // For timed items in background-only mode, the item's colour moves to the text,
            // because the fill is cleared further down. The border colour is used first, then the
            // background colour, and otherwise the foreground colour, skipping any colour that is
            // fully transparent or white.
            if (_onlyUseBackgroundForAllDayItems && !calendarCell.IsAllDay)
            {
                if (calendarCell.Appearance.BorderColor.A != 0 && calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                else if (calendarCell.Appearance.BackgroundColor.A != 0 && calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                else
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            }
            else
                cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

            // Alignments other than these three leave the cell's alignment as it was.
            switch (calendarCell.Appearance.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        break;
                    }
                case HorizontalAlignment.Left:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                        break;
                    }
                case HorizontalAlignment.Right:
                    {
                        cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                        break;
                    }
            }

            // This matches the font colour choice above: timed items in background-only mode get
            // no fill, while all other items take their background colour.
            if (_onlyUseBackgroundForAllDayItems && !calendarCell.IsAllDay)
                cell.Interior.Color = ColorTranslator.ToOle(Color.Transparent);
            else
                cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);

            // Borders follow the same rule as the fill: they are only drawn when the fill would be
            // shown too.
            UpdateBorder(calendarCell, cell);

            //If there is a tooltip, attach it as a comment.
            if (!String.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                // Any existing comment is cleared first, because a cell can hold only one comment.
                // The tooltip is added only when it differs from the visible text.
                cell.ClearComments();
                Comment newComment = cell.AddComment(calendarCell.Tooltip);
                newComment.Shape.TextFrame.AutoSize = true;

                // Same 400-point width limit as the "+N more" comment, but here the height is set
                // to exactly the original area divided by 400, without extra padding.
                if (newComment.Shape.Width > 400)
                {
                    float originalArea = newComment.Shape.Width * newComment.Shape.Height;
                    newComment.Shape.Width = 400;
                    newComment.Shape.Height = (originalArea / 400);
                }
            }

            // Exactly one of three modes is applied: wrap, shrink, or neither. Each mode sets both
            // flags, so a cell reused from the template does not keep an earlier setting.
            if (wrapText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
                return;
            }

            if (shrinkText)
            {
                cell.WrapText = false;
                cell.ShrinkToFit = true;
                return;
            }

            cell.WrapText = false;
            cell.ShrinkToFit = false;
        }

        /// <summary>
        /// Draws the item's border colour and thickness around the cell. It does nothing when the
        /// border colour is fully transparent, or when the item is a timed item and only all-day
        /// items may use a background.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsAllDay)
                {
                    int borderColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);

                    // The cell's conditional formats are deleted before the border is set, so they
                    // cannot override it.
                    cell.FormatConditions.Delete();
                    cell.Borders.LineStyle = XlLineStyle.xlContinuous; ;
                    cell.Borders.Color = borderColor;
                    cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                }
            }
        }
    }
}
