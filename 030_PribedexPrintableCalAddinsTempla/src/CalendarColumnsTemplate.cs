/*
 * Builds a printable day-by-day calendar in an Excel workbook: one column per selected calendar
 * source and a block of rows per date, filled with that source's items for each day. Generate
 * reads every option into instance fields, copies the first sheet, widens and lengthens the copy
 * to fit the sources and the rows-per-day setting, then writes items and adds a legend and mini
 * month calendars. FormatCell and UpdateBorder read those same fields, so they depend on Generate
 * having set them first. Item text is measured on a hidden worksheet so wrapped items can be
 * merged across several rows, and items that do not fit in a day's block go into a last overflow
 * row.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.Templates.CalendarColumnsTemplate
{
    /// <summary>
    /// The MEF export under the ITemplate contract lets the host find this template, and the
    /// "Style" metadata holds the same text as STYLE.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Day - Calendar Columns")]
    public class CalendarColumnsTemplate : TemplateBase
    {
        #region Constructor

        /// <summary>
        /// Registers the user-editable options and the named-cell checks; the base class receives
        /// STYLE, the same text as the export metadata.
        /// </summary>
        public CalendarColumnsTemplate() : base(STYLE)
        {
            DateTime defaultDate = DateTime.Today;
            // DateTime.Today is read once, when the object is constructed, so the default start
            // date is the day the template instance was created, not the day Generate runs.
            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, defaultDate, false, "", null));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_DAYS, 28, 1, 365, true, "", null));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ROWS_PER_DAY, 10, 3, 60, true, "", null));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
                new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true, "", null));
            // The first choice is the "Use default" string and the others are integers; Generate
            // sees the string fail int.TryParse and then uses each item's own font size.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[]
            { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true, "", null));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true, true, "", null));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true, "", null));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TIME_ON_SEPARATE_LINE, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true, "", null));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, true, true, OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, true, OPTION_SHOW_DESCRIPTION, true));
            // Show-description and show-tooltips each name the other in the same argument position
            // with false, while the time-related checkboxes name OPTION_SHOW_START_TIME with true.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false, true, OPTION_SHOW_TOOLTIPS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false, true, OPTION_SHOW_DESCRIPTION, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLES, false, true, OPTION_SHOW_DESCRIPTION, true));

            // Generate looks up all three names on the copied sheet; only the DateRange lookup is
            // wrapped in a try, which matches its Warning level, while a missing StartDate or
            // StartCalendar throws inside Generate.
            ValidationRules.Add(new NamedCellValidation("DateRange", "This name is used to determine where the date-range label should be placed.", ValidationResultType.Warning));
            ValidationRules.Add(new NamedCellValidation("StartDate", "This name is used to determine where the date rows start.", ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation("StartCalendar", "This name is used to determine where the calendar columns start.", ValidationResultType.Error));
        }

        #endregion

        #region Properties

        /// <summary>
        /// These strings serve both as option keys and as the text the user sees, and the
        /// text-behavior choices are matched by string equality in Generate, so editing one value
        /// changes both the label and the match.
        /// </summary>
        private static string STYLE = "Day - Calendar Columns";
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        private static string OPTION_ROWS_PER_DAY = "Rows per day:";
        private static string OPTION_TEXT_BEHAVIOR = "Text behavior:";
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        private static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        private static string OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
        private static string OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
        private static string OPTION_USE_BOLD_TITLES = "Use bold text for item titles";

        public override System.Drawing.Image Icon => Pribedex.PrintableCal.Addins.Templates.CalendarColumnsTemplate.Properties.Resources.calendarcolumns;

        #endregion

        #region Methods

        /// <summary>
        /// The whole body is one try block: any exception is passed to FormError.ShowError and is
        /// not rethrown, so a failure partway through leaves the workbook holding whatever sheets
        /// and cells were already written.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                DateTime startDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                int numberOfDays = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));
                // The end date is inclusive: with 28 days the end is 27 days after the start, and
                // the item loop below runs while the current date is at most this value.
                DateTime endDate = startDate.AddDays(numberOfDays - 1);

                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                _onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _showTimeOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TIME_ON_SEPARATE_LINE));
                _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                _showLocationOnSeparateLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION_ON_SEPARATE_LINE));
                _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                _blankLineAboveDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION));
                _showTooltips = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
                // Bold titles are only turned on when descriptions are shown, whatever the
                // bold-titles checkbox holds.
                _boldTitleText = _showDescription && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLES));
                _rowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_ROWS_PER_DAY));
                // Both flags are false for "Don't wrap text"; FormatCell then turns off wrapping
                // and shrinking.
                _wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                _shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                int fontSize;
                // The option value is turned into a string and then parsed, so 12 yields an
                // override of 12 while "Use default" fails and leaves the override null.
                if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out fontSize))
                {
                    _overrideFontSize = fontSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                // The second argument is used as a percentage: 50 here, 60 for output, and each
                // source below adds 40 divided by the source count to PercentComplete, so the
                // per-source steps together add 40.
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Calendar data is loaded for the whole inclusive range before any per-day
                // GetItemsInRange call below.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);
                string sheetNameDateFormat = "MMM d";
                // Sheets is 1-based; the first sheet serves as the template, and copying it after
                // itself puts the copy at index 2, which is why the next lookup reads Sheets[2].
                Worksheet template = workbook.Sheets[1];
                // Names are rescoped to the template sheet before it is copied, so the copy gets
                // its own sheet-level names. The code then reads those names from
                // calendarSheet.Names.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, template);
                template.Copy(System.Type.Missing, template);
                Worksheet calendarSheet = workbook.Sheets[2];
                // The sheet is named after the range using the "MMM d" format on both dates,
                // giving an abbreviated month and day for each end.
                ExcelUtils.SetWorkSheetName(workbook, calendarSheet, startDate.ToString(sheetNameDateFormat) + " - " + endDate.ToString(sheetNameDateFormat));

                // Add a hidden worksheet whose first cell is used to measure item text.
                Worksheet testSheet = workbook.Sheets.Add(System.Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                // The hidden sheet keeps the measuring cell off the visible output.
                testSheet.Visible = XlSheetVisibility.xlSheetHidden;

                // This one cell is reused for every measurement; each wrapped item overwrites its
                // value, font and column width.
                Range testCell = testSheet.Cells[1, 1];
                // Change the cell style.
                if (_wrapText)
                {
                    // The Normal style is updated only when wrapping, and this call has to come
                    // before the template sheet is deleted on the next line because it takes the
                    // template as an argument.
                    ExcelUtils.UpdateNormalStyle(workbook, template, _overrideFontSize, calendars);
                }
                // Delete the template worksheet.
                template.Delete();

                // Print the calendar source-names.
                Microsoft.Office.Interop.Excel.Names names = calendarSheet.Names;
                // StartCalendar gives the header row and the column of the first source; sources
                // then take consecutive columns to the right.
                int column = names.Item("StartCalendar").RefersToRange.Column;
                int row = names.Item("StartCalendar").RefersToRange.Row;

                // Copy the column-format so we can change the count of columns accurately.
                if (calendars.SelectedCalendars.Count > 1)
                {
                    // Copying the first calendar column's whole-column format onto the columns
                    // that follow makes every source column match it; for example, first column 3
                    // with 4 sources formats columns 4 to 6 like column 3.
                    Range sourceLeft = calendarSheet.Cells[1, column];
                    Range sourceMiddle = calendarSheet.Cells[1, column + 1];
                    Range sourceRight = calendarSheet.Cells[1, column + calendars.SelectedCalendars.Count - 1];
                    Range target = calendarSheet.Range[sourceMiddle.EntireColumn, sourceRight.EntireColumn];
                    sourceLeft.EntireColumn.Copy(target);
                }

                int c = column;
                // Maps each source to its column so the item loop can find where to write that
                // source's items.
                Dictionary<ICalendarSource, int> calendarColumns = new Dictionary<ICalendarSource, int>();
                foreach (ICalendarSource source in calendars.SelectedCalendars)
                {
                    calendarColumns.Add(source, c);
                    Range cell = calendarSheet.Cells[row, c];
                    cell.Value = source.CalendarName;
                    // Header cells are formatted as all-day, so they always get the source's
                    // background and fore colors, and the centering on the next line replaces
                    // whatever alignment FormatCell applied.
                    FormatCell(cell, source.ItemAppearance, true, false);
                    cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    c++;
                }

                //--------------------------------------------------------------
                // Create a row for each date, with item properties for each calendar.
                //--------------------------------------------------------------

                // Insert extra rows or delete un-required rows, if the number of rows-per-day differs from the template's row count.
                int rowCount = names.Item("StartDate").RefersToRange.Rows.Count;
                // At most one of these is positive: with a template block of 5 rows and 10 rows
                // per day, 5 rows are inserted below the first row; with 3 rows per day, 2 rows
                // are deleted below it.
                int extraRows = _rowsPerDay - rowCount;
                int unusedRows = rowCount - _rowsPerDay;
                int r = names.Item("StartDate").RefersToRange.Row;
                c = names.Item("StartDate").RefersToRange.Column;

                if (extraRows > 0)
                {
                    // Rows are inserted starting below the block's first row, so the first row and
                    // its date cell stay in place and the template's other rows are pushed down,
                    // with new rows formatted from the row above.
                    Range sourceAbove = calendarSheet.Cells[r + 1, 1];
                    Range sourceBelow = calendarSheet.Cells[r + extraRows, 1];
                    Range insertRange = calendarSheet.Range[sourceAbove.EntireRow, sourceBelow.EntireRow];
                    insertRange.Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                }
                else if (unusedRows > 0)
                {
                    Range sourceAbove = calendarSheet.Cells[r + 1, 1];
                    Range sourceBelow = calendarSheet.Cells[r + unusedRows, 1];
                    Range deleteRange = calendarSheet.Range[sourceAbove.EntireRow, sourceBelow.EntireRow];

                    // Deletion also starts below the first row, so the row holding the first date
                    // label is always kept.
                    deleteRange.Delete(XlDeleteShiftDirection.xlShiftUp);
                }

                DateTime currentDate = startDate;
                // The label is the abbreviated weekday, a line break, then the current culture's
                // month-day pattern.
                calendarSheet.Cells[r, c].Value = currentDate.ToString("ddd") + Environment.NewLine + currentDate.ToString("M");

                // Fill out the remaining dates.
                for (int i = 1; i < numberOfDays; i++)
                {
                    Range sourceAbove = calendarSheet.Cells[r, 1];
                    Range sourceLast = calendarSheet.Cells[r + _rowsPerDay - 1, 1];
                    Range copyRange = calendarSheet.Range[sourceAbove.EntireRow, sourceLast.EntireRow];
                    Range appendRange = calendarSheet.Cells[r + _rowsPerDay, 1];
                    copyRange.EntireRow.Copy(appendRange);
                    r += _rowsPerDay;
                    currentDate = currentDate.AddDays(1);
                    calendarSheet.Cells[r, c].Value = currentDate.ToString("ddd") + Environment.NewLine + currentDate.ToString("M");
                }

                // Insert the date-range
                Range dateRangeCell = null;
                // A missing DateRange name throws when looked up; the exception is swallowed so
                // the label is simply skipped.
                try
                {
                    dateRangeCell = names.Item("DateRange").RefersToRange;
                }
                catch
                {
                }

                if (dateRangeCell != null)
                {
                    // The year is printed once, after the end date, when both dates fall in the
                    // same year; otherwise it follows each date.
                    if (startDate.Year == endDate.Year)
                    {
                        dateRangeCell.Value = startDate.ToString("MMMM dd") + " - " + endDate.ToString("MMMM dd, yyyy");
                    }
                    else
                    {
                        dateRangeCell.Value = startDate.ToString("MMMM dd, yyyy") + " - " + endDate.ToString("MMMM dd, yyyy");
                    }
                }

                //--------------------------------------------------------------
                // Insert items into the calendar.
                //--------------------------------------------------------------
                Dictionary<int, List<int>> occupiedCells = new Dictionary<int, List<int>>();
                // Splits the 40 percent set aside for item processing evenly across the sources.
                double percentIncrement = 40d / calendars.SelectedCalendars.Count;
                List<IScheduleItem> allItems = new List<IScheduleItem>();

                foreach (ICalendarSource source in calendars.SelectedCalendars)
                {
                    status.StartOperation("Processing " + source.CalendarName + "...", status.PercentComplete + percentIncrement);

                    // Starting one row above StartDate means itemIndex 1 addresses the first row
                    // of each day's block, the same row as that day's date label.
                    r = names.Item("StartDate").RefersToRange.Row - 1;
                    c = calendarColumns[source];

                    currentDate = startDate;
                    while (currentDate <= endDate)
                    {
                        MoreItemInfo moreItemInfo = null;
                        // The window runs from midnight to one second before the next midnight,
                        // and items from all sources are returned, so the Owner check below keeps
                        // only this column's source.
                        List<IScheduleItem> items = calendars.GetItemsInRange(currentDate, currentDate.AddDays(1).AddSeconds(-1), true, true, true, false);
                        int itemIndex = 1;
                        // With 10 rows per day, items can use rows 1 to 9 and row 10 is left for
                        // the overflow cell.
                        int maxItemRows = _rowsPerDay - 1; // reserve the last row for the overflow cell

                        foreach (IScheduleItem item in items)
                        {
                            if (item.Owner == source)
                            {
                                // Every item placed or overflowed for this source is collected for
                                // the legend built after the loops.
                                allItems.Add(item);
                                ScheduleItemCell scheduleItemCell = new ScheduleItemCell();
                                scheduleItemCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, false, _showTooltips, _showTimeOnSeparateLine, _showLocationOnSeparateLine, _boldTimeText, _boldTitleText);
                                string cellText = scheduleItemCell.Text;

                                // The description goes only into cellText; scheduleItemCell.Text
                                // stays without it, so the tooltip comparison and the overflow
                                // cell below use the text without the description.
                                if (_showDescription && !string.IsNullOrWhiteSpace(item.Description))
                                {
                                    cellText += "\n";
                                    if (_blankLineAboveDescription)
                                    {
                                        cellText += "\n";
                                    }
                                    cellText += item.Description;
                                }

                                if (itemIndex <= maxItemRows)
                                {
                                    int rowSpan = 1;
                                    // The item's first row is r plus itemIndex, which moves down
                                    // by each placed item's row span.
                                    Range itemCell = calendarSheet.Cells[r + itemIndex, c];

                                    // Show popup tooltip
                                    if (!string.IsNullOrEmpty(scheduleItemCell.Tooltip) && scheduleItemCell.Text != scheduleItemCell.Tooltip)
                                    {
                                        // Any comment already on the cell is cleared first because
                                        // Excel's AddComment fails on a cell that already has one.
                                        itemCell.ClearComments();
                                        Comment comment = itemCell.AddComment(scheduleItemCell.Tooltip);
                                        comment.Shape.TextFrame.AutoSize = true;
                                        // Caps the auto-sized comment at 400 points wide while
                                        // keeping its area, so a 600 by 50 box becomes 400 by 75.
                                        if (comment.Shape.Width > 400)
                                        {
                                            float area = comment.Shape.Width * comment.Shape.Height;
                                            comment.Shape.Width = 400;
                                            comment.Shape.Height = area / 400;
                                        }
                                    }

                                    // Measuring happens only while itemIndex is below maxItemRows,
                                    // so an item landing on the last item row stays one row tall.
                                    if (_wrapText && itemIndex < maxItemRows)
                                    {
                                        // The test cell is given the same text, font size, name
                                        // and styles that FormatCell will later apply to the real
                                        // cell, so its auto-fit height matches what the real cell
                                        // would need.
                                        testCell.Value = cellText;
                                        if (_overrideFontSize != null)
                                        {
                                            testCell.Font.Size = _overrideFontSize.Value;
                                        }
                                        else if (scheduleItemCell.Appearance.FontSize > 1)
                                        {
                                            testCell.Font.Size = scheduleItemCell.Appearance.FontSize;
                                        }

                                        if (!string.IsNullOrEmpty(scheduleItemCell.Appearance.FontName))
                                        {
                                            testCell.Font.Name = scheduleItemCell.Appearance.FontName;
                                        }

                                        testCell.Font.Bold = scheduleItemCell.Appearance.IsBold;
                                        testCell.Font.Italic = scheduleItemCell.Appearance.IsItalic;
                                        testCell.Font.Underline = scheduleItemCell.Appearance.IsUnderline;

                                        ExcelUtils.FormatCellText(testCell);

                                        // The width is copied only when it reads as a double; the
                                        // test column then grows in 0.5 steps until its point
                                        // width reaches the item cell's, stopping at 250, and any
                                        // failure keeps whatever width was reached.
                                        if (itemCell.ColumnWidth is double)
                                        {
                                            try
                                            {
                                                testCell.ColumnWidth = itemCell.ColumnWidth;
                                                while (testCell.Width < itemCell.Width && testCell.ColumnWidth < 250)
                                                {
                                                    testCell.ColumnWidth += 0.5;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        testCell.WrapText = true;
                                        testCell.EntireRow.AutoFit();
                                        // The fitted height of the test row, compared with one
                                        // item row's height, tells how many rows the wrapped text
                                        // needs.
                                        double rowTestHeight = testCell.Height;
                                        double rowCellHeight = itemCell.Height;
                                        if (rowTestHeight > rowCellHeight)
                                        {
                                            // Round up when the fractional part exceeds 0.2.
                                            double heightRatio = rowTestHeight / rowCellHeight;
                                            // The ratio rounds up when its fractional part exceeds
                                            // ExcelUtils.WRAP_FUDGE_FACTOR and down otherwise,
                                            // less the row the item already has; a ratio of 3.5
                                            // with that fraction above the factor gives 2 added
                                            // rows.
                                            int rowsToAdd = Convert.ToInt32((heightRatio - Math.Truncate(heightRatio)) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(heightRatio) : Math.Floor(heightRatio)) - 1;
                                            // Added rows are clamped so the merge never reaches
                                            // the reserved last row: at itemIndex 7 with 9 item
                                            // rows, at most 2 rows are added.
                                            if (rowsToAdd > maxItemRows - itemIndex)
                                            {
                                                rowsToAdd = maxItemRows - itemIndex;
                                            }
                                            rowSpan = rowsToAdd + 1;
                                            // The cell is widened to rowSpan rows in the same
                                            // column and merged, after an unmerge that clears any
                                            // merge the copied rows carried.
                                            itemCell = calendarSheet.Range[itemCell, calendarSheet.Cells[itemCell.Row + rowSpan - 1, itemCell.Column]];
                                            itemCell.UnMerge();
                                            itemCell.Merge();
                                        }
                                    }
                                    // Every row of the possibly merged item cell is recorded
                                    // against its column.
                                    for (int occupiedRow = itemCell.Row; occupiedRow < itemCell.Row + itemCell.Rows.Count; occupiedRow++)
                                    {
                                        if (!occupiedCells.ContainsKey(occupiedRow))
                                        {
                                            occupiedCells.Add(occupiedRow, new List<int>());
                                        }
                                        occupiedCells[occupiedRow].Add(itemCell.Column);
                                    }
                                    itemCell.Value = cellText;
                                    FormatCell(itemCell, scheduleItemCell.Appearance, scheduleItemCell.IsAllDay, scheduleItemCell.IsMultiday);
                                    // Moving down by rowSpan starts the next item just below the
                                    // merged block.
                                    itemIndex += rowSpan;
                                }
                                else if (moreItemInfo == null)
                                {
                                    // The first item that does not fit sets the overflow cell at
                                    // the row the index has reached, which is the block's last row
                                    // once the item rows are filled; later overflow items for the
                                    // same day join its list.
                                    Range moreCell = calendarSheet.Cells[r + itemIndex, c];
                                    moreItemInfo = new MoreItemInfo(moreCell, scheduleItemCell);
                                }
                                else
                                {
                                    moreItemInfo.Items.Add(scheduleItemCell);
                                }
                            }
                        }
                        // A single overflow item is written in full with its own formatting and
                        // tooltip; two or more become a "+N more" cell whose comment lists each
                        // item's text on its own line.
                        if (moreItemInfo != null)
                        {
                            Range target = moreItemInfo.Cell;
                            int count = moreItemInfo.Items.Count;
                            if (count == 1)
                            {
                                target.Value = moreItemInfo.Items[0].Text;
                                FormatCell(target, moreItemInfo.Items[0].Appearance, moreItemInfo.Items[0].IsAllDay, moreItemInfo.Items[0].IsMultiday);
                                // Show popup tooltip
                                if (!string.IsNullOrEmpty(moreItemInfo.Items[0].Tooltip))
                                {
                                    target.ClearComments();
                                    Comment comment = target.AddComment(moreItemInfo.Items[0].Tooltip);
                                    comment.Shape.TextFrame.AutoSize = true;
                                    if (comment.Shape.Width > 400)
                                    {
                                        float area = comment.Shape.Width * comment.Shape.Height;
                                        comment.Shape.Width = 400;
                                        comment.Shape.Height = area / 400;
                                    }
                                }
                            }
                            else
                            {
                                string toolTip = "";
                                foreach (ScheduleItemCell siCell in moreItemInfo.Items)
                                {
                                    toolTip += siCell.Text + "\n";
                                }
                                // Trim removes the newline left after the last item's text.
                                toolTip = toolTip.Trim();
                                target.Value = "+" + count + " more";
                                target.ClearComments();
                                Comment comment = target.AddComment(toolTip);
                                comment.Shape.TextFrame.AutoSize = true;
                                if (comment.Shape.Width > 400)
                                {
                                    float area = comment.Shape.Width * comment.Shape.Height;
                                    comment.Shape.Width = 400;
                                    // The extra 10 points of height is added only for this list
                                    // comment, not for single-item comments.
                                    comment.Shape.Height = area / 400 + 10;
                                }
                                // Add "more item" to occupied cells
                                if (!occupiedCells.ContainsKey(target.Row))
                                {
                                    occupiedCells.Add(target.Row, new List<int>());
                                }
                                occupiedCells[target.Row].Add(target.Column);
                            }
                        }
                        // Moves to the next day's block, keeping the one-row offset used by
                        // itemIndex.
                        r += _rowsPerDay;
                        currentDate = currentDate.AddDays(1);
                    }
                    status.EndOperation();
                }

                //--------------------------------------------------------------
                // Insert post-calendar items.
                //--------------------------------------------------------------

                // Insert the legend.
                ExcelUtils.InsertLegend(names, workbook, allItems);

                // Insert the mini month calendars.
                ExcelUtils.InsertMiniMonthCalendar(names, workbook, startDate);

                // Ends the "Preparing output" operation started before the sheet copy; each
                // per-source operation was already ended inside its loop.
                status.EndOperation();

                // Switch to the main worksheet.
                calendarSheet.Activate();
            }
            catch (Exception e)
            {
                FormError.ShowError(e);
            }
        }

        /// <summary>
        /// Font size comes from the override first, then from the appearance if above 1, otherwise
        /// the cell's existing size remains; timed items under the background-only-for-all-day
        /// option get no fill and take their text color from the border color, then the background
        /// color, and only then the fore color, skipping any that are transparent or white.
        /// </summary>
        private void FormatCell(Range cell, IAppearance appearance, bool allDay, bool multiDay)
        {
            if (_overrideFontSize != null)
            {
                cell.Font.Size = _overrideFontSize.Value;
            }
            else if (appearance.FontSize > 1)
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

            ExcelUtils.FormatCellText(cell);

            if (!_onlyUseBackgroundForAllDayItems || multiDay || allDay)
            {
                // With the option off, or for all-day and multi-day items, the fore color is used
                // as is together with the background fill below.
                cell.Font.Color = ColorTranslator.ToOle(appearance.ForeColor);
            }
            else
            {
                if (appearance.BorderColor.A != 0 && appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                {
                    // For example, a timed item with no border color and a blue background shows
                    // blue text on no fill.
                    cell.Font.Color = ColorTranslator.ToOle(appearance.BorderColor);
                }
                else if (appearance.BackgroundColor.A != 0 && appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(appearance.BackgroundColor);
                }
                else
                {
                    cell.Font.Color = ColorTranslator.ToOle(appearance.ForeColor);
                }
            }

            // Alignment values not matched here leave the cell's current horizontal alignment
            // unchanged.
            switch (appearance.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    break;

                case HorizontalAlignment.Left:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    break;

                case HorizontalAlignment.Right:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    break;
            }

            if (!_onlyUseBackgroundForAllDayItems || multiDay || allDay)
            {
                cell.Interior.Color = ColorTranslator.ToOle(appearance.BackgroundColor);
            }
            else
            {
                cell.Interior.Color = ColorTranslator.ToOle(Color.Transparent);
            }

            // Borders follow the same all-day and multi-day rule as the fill.
            UpdateBorder(cell, appearance, allDay, multiDay);

            // Wrapping and shrinking are mutually exclusive in Excel's formatting, so each branch
            // sets both flags explicitly.
            if (_wrapText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            }
            else if (_shrinkText)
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
        /// Nothing happens when the border color is fully transparent or when the background-only
        /// option applies to a timed item, so such cells keep the borders copied from the template.
        /// </summary>
        private void UpdateBorder(Range cell, IAppearance appearance, bool allDay, bool multiDay)
        {
            if (appearance.BorderColor.A != 0)
            {
                try
                {
                    if (!_onlyUseBackgroundForAllDayItems || multiDay || allDay)
                    {
                        int borderColor = ColorTranslator.ToOle(appearance.BorderColor);
                        // Borders are rewritten only when their color or line style differs, and
                        // conditional formats are deleted first, before the new border is applied.
                        if (cell.Borders.Color != borderColor
                            || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                        {
                            cell.FormatConditions.Delete();
                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = borderColor;
                            // Any failure while reading or setting borders is swallowed, leaving
                            // the cell's borders as they were.
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(appearance.BorderThickness);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// These initial values are overwritten by Generate from the template options before any
        /// cell is formatted.
        /// </summary>
        private bool _boldTimeText = true;
        private bool _boldTitleText;
        private bool _onlyUseBackgroundForAllDayItems = true;
        private int _rowsPerDay = 10;
        private bool _shrinkText;
        private bool _showDescription;
        private bool _showEndTime;
        private bool _showLocation = true;
        private bool _showLocationOnSeparateLine = true;
        private bool _showStartTime = true;
        private bool _showTimeOnSeparateLine = true;
        private bool _showTooltips;
        private TimeFormat _timeFormat;
        private bool _wrapText = true;
        #endregion Fields
        /// <summary>
        /// Null means each item's own font size, if above 1, is used; a number forces that size on
        /// every formatted cell and on the measuring cell.
        /// </summary>
        private int? _overrideFontSize;
        private bool _blankLineAboveDescription = true;
    }
}
