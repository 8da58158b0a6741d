/*
 * Builds a one-year calendar in an Excel workbook. Generate reads the year, first-day-of-week,
 * time-format and color options, loads calendar items for that year, replaces the template's first
 * worksheet with a copy, and calls PopulateMonth once per month. The fields _colorDates,
 * _timeFormat and _firstDayOfWeek are set in Generate and must be set before PopulateMonth runs,
 * because it reads them. Generate also builds a queue of event-list slots from named ranges and a
 * list of items already seen. PopulateMonth takes slots from that queue in order and adds to that
 * list across all twelve months.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Addins.Templates.YearTemplate.Properties;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Utils = Pribedex.PrintableCal.Common.ExcelUtils;

namespace YearTemplate
{
    /// <summary>
    /// Template that draws all twelve months on a single worksheet. The constructor registers its
    /// options and the named cells it needs, and Generate does all of the output work.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Year")]
    public class YearTemplate : TemplateBase
    {
        /// <summary>
        /// Option captions also serve as lookup keys. The constructor registers each option under
        /// one of these strings and Generate reads it back by the same string, so the two uses must
        /// stay identical.
        /// </summary>
        private static string OPTION_COLOR_DATES = "Color dates";
        private static string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_YEAR = "Year:";
        /// <summary>
        /// Style name passed to the base constructor; it matches the Style export metadata on the
        /// class.
        /// </summary>
        private static string STYLE = "Year";
        /// <summary>
        /// Overwritten from the Color dates option at the start of each Generate call. When false,
        /// PopulateMonth leaves day cells uncolored but still fills the event list, whose color
        /// cells are colored either way.
        /// </summary>
        private bool _colorDates = true;
        /// <summary>
        /// Set in Generate, with Sunday as the default. PopulateMonth reads it to align each
        /// month's grid, and it is also passed to the week-number calculation.
        /// </summary>
        private DayOfWeek _firstDayOfWeek;
        /// <summary>
        /// Read from the Time format option in Generate and passed to every
        /// ScheduleItemCell.Initialize call in PopulateMonth.
        /// </summary>
        private TimeFormat _timeFormat;

        /// <summary>
        /// Registers the four user options with their defaults, validation rules for the named
        /// cells the generator reads, and the page layout used for Word output.
        /// </summary>
        public YearTemplate()
            : base(STYLE)
        {
            // Add template options.
            TemplateOptions.Add(new TemplateOptionYear(OPTION_YEAR, DateTime.Today.Year, true));
            // The combo box lists day names from Sunday to Saturday in the current culture, and
            // its default is that culture's first day of the week. Generate later matches the
            // chosen text against names from the same culture.
            var format = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, format.GetDayName(format.FirstDayOfWeek), new object[] { format.GetDayName(DayOfWeek.Sunday), format.GetDayName(DayOfWeek.Monday), format.GetDayName(DayOfWeek.Tuesday), format.GetDayName(DayOfWeek.Wednesday), format.GetDayName(DayOfWeek.Thursday), format.GetDayName(DayOfWeek.Friday), format.GetDayName(DayOfWeek.Saturday) }, true));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_COLOR_DATES, true, true));

            // Add validation rules.
            ValidationRules.Add(new NamedCellValidation("CalendarYear", "This name is used to determine where the year number should be placed."));
            // One named cell per month. PopulateMonth writes that month's weekday header one row
            // below this cell and its dates starting two rows below it.
            ValidationRules.Add(new NamedCellValidation("January", "This name is used to determine where the month of January should be placed."));
            ValidationRules.Add(new NamedCellValidation("February", "This name is used to determine where the month of February should be placed."));
            ValidationRules.Add(new NamedCellValidation("March", "This name is used to determine where the month of March should be placed."));
            ValidationRules.Add(new NamedCellValidation("April", "This name is used to determine where the month of April should be placed."));
            ValidationRules.Add(new NamedCellValidation("May", "This name is used to determine where the month of May should be placed."));
            ValidationRules.Add(new NamedCellValidation("June", "This name is used to determine where the month of June should be placed."));
            ValidationRules.Add(new NamedCellValidation("July", "This name is used to determine where the month of July should be placed."));
            ValidationRules.Add(new NamedCellValidation("August", "This name is used to determine where the month of August should be placed."));
            ValidationRules.Add(new NamedCellValidation("September", "This name is used to determine where the month of September should be placed."));
            ValidationRules.Add(new NamedCellValidation("October", "This name is used to determine where the month of October should be placed."));
            ValidationRules.Add(new NamedCellValidation("November", "This name is used to determine where the month of November should be placed."));
            ValidationRules.Add(new NamedCellValidation("December", "This name is used to determine where the month of December should be placed."));
            // Only a warning, so extra worksheets do not stop generation; Generate works only from
            // sheet 1.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire Year template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));
            // Word output is landscape and fitted to page width, with no top or bottom cell
            // padding and 2 points on the left and right.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0f;
            WordOptions.CellPaddingBottomPts = 0f;
            WordOptions.CellPaddingLeftPts = 2f;
            WordOptions.CellPaddingRightPts = 2f;
        }

        /// <summary>
        /// Icon for this template, taken from the embedded resources.
        /// </summary>
        override public Image Icon
        {
            get { return Resources.year; }
        }

        /// <summary>
        /// Runs the whole generation. Any exception is caught at the end and passed to FormError,
        /// so a failure part-way leaves the workbook as far as it got.
        /// </summary>
        override public void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // Get template options.
                int year = Convert.ToInt32(GetTemplateOption(OPTION_YEAR));
                // Options come back as objects. The time format is cast directly, so its stored
                // value must already be a TimeFormat.
                _colorDates = Convert.ToBoolean(GetTemplateOption(OPTION_COLOR_DATES));
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);

                DateTime startDate = new DateTime(year, 1, 1);
                DateTime endDate = new DateTime(year, 12, 31);

                // Retrieve schedule information for the calendar.
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // The calendars are initialized for the whole-year span before any per-day
                // GetItemsInRange call in PopulateMonth.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                // The whole year is on one worksheet, so copy the template sheet and fill in the copy.
                status.StartOperation("Preparing output...", 60);
                // Sheets is 1-based, so this is the template's first worksheet.
                Excel.Worksheet firstSheet = workbook.Sheets[1];
                // Called before the copy is made. All later name lookups go through the copied
                // sheet's Names collection.
                Utils.RescopeWorkbookNamesToWorksheet(workbook, firstSheet);

                // Type.Missing as Before and firstSheet as After place the copy directly after the
                // original, at index 2.
                firstSheet.Copy(Type.Missing, firstSheet);

                Excel.Worksheet yearSheet = workbook.Sheets[2];
                // Deleting the original leaves the copy as the output sheet. yearSheet still
                // refers to it even though its index becomes 1.
                firstSheet.Delete();

                var format = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                Excel.Names names = yearSheet.Names;
                // The sheet is named after the year, for example 2024.
                Utils.SetWorkSheetName(workbook, yearSheet, year.ToString());
                // CalendarYear is fetched directly rather than through GetNamedRange; the
                // constructor's validation rules require this name.
                names.Item("CalendarYear").RefersToRange.Value = year;

                // Determine the first day of the week (default to Sunday).
                _firstDayOfWeek = DayOfWeek.Sunday;

                // Find the list ranges.  These items are used to show the items that
                // will be colored in the year.
                Excel.Range list = Utils.GetNamedRange(names, "StartList");
                // Up to three list areas are supported: unsuffixed, 1 and 2. The loop below skips
                // any area whose start range is null.
                Excel.Range list1 = Utils.GetNamedRange(names, "StartList1");
                Excel.Range list2 = Utils.GetNamedRange(names, "StartList2");
                Excel.Range color_column = Utils.GetNamedRange(names, "ColorColumn");
                Excel.Range color_column1 = Utils.GetNamedRange(names, "ColorColumn1");
                Excel.Range color_column2 = Utils.GetNamedRange(names, "ColorColumn2");
                Excel.Range title_column = Utils.GetNamedRange(names, "TitleColumn");
                Excel.Range title_column1 = Utils.GetNamedRange(names, "TitleColumn1");
                Excel.Range title_column2 = Utils.GetNamedRange(names, "TitleColumn2");
                Excel.Range end_list = Utils.GetNamedRange(names, "EndList");
                Excel.Range end_list1 = Utils.GetNamedRange(names, "EndList1");
                Excel.Range end_list2 = Utils.GetNamedRange(names, "EndList2");
                // Queue of free event-list slots. It is filled in area order (StartList rows, then
                // StartList1, then StartList2), and PopulateMonth takes slots from the front.
                var availableListCells = new List<ListItem>();

                var startCells = new List<Excel.Range>
                {
                    list,
                    list1,
                    list2
                };

                var endCells = new List<Excel.Range>
                {
                    end_list,
                    end_list1,
                    end_list2
                };

                var colorColumnCells = new List<Excel.Range>
                {
                    color_column,
                    color_column1,
                    color_column2
                };

                var titleColumnCells = new List<Excel.Range>
                {
                    title_column,
                    title_column1,
                    title_column2
                };

                // The four lists are indexed together, so position i in each list belongs to the
                // same list area.
                for (int i = 0; i < startCells.Count; i++)
                {
                    var start = startCells[i];
                    var end = endCells[i];
                    var colorColumn = colorColumnCells[i];
                    var titleColumn = titleColumnCells[i];

                    if (start != null)
                    {
                        // Without an EndList name, the last slot row is the used range's row count
                        // minus one. For example, a used range of 40 rows gives endRow 39.
                        int endRow = end?.Row ?? yearSheet.UsedRange.Rows.Count - 1;

                        // Dates go in the start cell's column, with one slot per row from
                        // start.Row to endRow inclusive.
                        int dateColumn = start.Column;

                        for (int row = start.Row; row <= endRow; row++)
                        {
                            // -1 marks a missing color column; PopulateMonth colors a slot only
                            // when ColorColumn is positive.
                            int colorCol = colorColumn != null ? colorColumn.Column : -1;
                            // An explicit TitleColumn wins; otherwise the title goes right of the
                            // color column, or else right of the date. With dates in column 2 and
                            // colors in column 3, titles go to column 4; without a color column
                            // they go to column 3.
                            int titleCol = dateColumn + 1;

                            if (titleColumn != null)
                            {
                                titleCol = titleColumn.Column;
                            }
                            else if (colorCol > 0)
                            {
                                titleCol = colorCol + 1;
                            }

                            availableListCells.Add(new ListItem(row, dateColumn, colorCol, titleCol));
                        }
                    }
                }

                // Check for custom first day of week.
                var startDayOfWeekName = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();

                // Compares the chosen name with this culture's day names. Sunday, or any text that
                // matches no name, keeps the Sunday default set above.
                if (startDayOfWeekName == format.GetDayName(DayOfWeek.Monday))
                {
                    _firstDayOfWeek = DayOfWeek.Monday;
                }
                else if (startDayOfWeekName == format.GetDayName(DayOfWeek.Tuesday))
                {
                    _firstDayOfWeek = DayOfWeek.Tuesday;
                }
                else if (startDayOfWeekName == format.GetDayName(DayOfWeek.Wednesday))
                {
                    _firstDayOfWeek = DayOfWeek.Wednesday;
                }
                else if (startDayOfWeekName == format.GetDayName(DayOfWeek.Thursday))
                {
                    _firstDayOfWeek = DayOfWeek.Thursday;
                }
                else if (startDayOfWeekName == format.GetDayName(DayOfWeek.Friday))
                {
                    _firstDayOfWeek = DayOfWeek.Friday;
                }
                else if (startDayOfWeekName == format.GetDayName(DayOfWeek.Saturday))
                {
                    _firstDayOfWeek = DayOfWeek.Saturday;
                }

                // Prepare for week numbers.
                Excel.Range weekNumberRange = Utils.GetNamedRange(names, "WeekNumber");
                int? weekNumber = null;
                if (weekNumberRange != null)
                {
                    // Week numbers are produced only when the sheet defines a WeekNumber name. The
                    // count starts from the week containing January 1, and a null value tells
                    // PopulateMonth to skip the week column.
                    weekNumber = CalendarUtils.GetWeekNumber(startDate, _firstDayOfWeek);
                }
                status.EndOperation();

                // Each month's operation targets the current percent plus 100/30, about 3.33
                // points.
                double percentPerIteration = (100.0 / 30);

                // Process the schedules items and place them into the cells on the calendar.
                DateTime date = startDate;

                // Items already seen, kept across all months. It keeps a multi-day item from
                // taking more than one list slot and is passed to InsertLegend at the end.
                List<IScheduleItem> processedItems = new List<IScheduleItem>();

                // date starts on January 1 and moves one month per pass, so the loop runs twelve
                // times and stops at January 1 of the next year.
                while (date.Year == year)
                {
                    status.StartOperation("Processing " + date.ToString("MMMM yyyy") + "...", status.PercentComplete + percentPerIteration);

                    // Determine the cell containing the month name.
                    Excel.Range monthNameCell = null;

                    // Maps the month number to its named cell; the validation rules require all
                    // twelve names.
                    switch (date.Month)
                    {
                        case 1:
                            monthNameCell = yearSheet.Names.Item("January").RefersToRange;
                            break;
                        case 2:
                            monthNameCell = yearSheet.Names.Item("February").RefersToRange;
                            break;
                        case 3:
                            monthNameCell = yearSheet.Names.Item("March").RefersToRange;
                            break;
                        case 4:
                            monthNameCell = yearSheet.Names.Item("April").RefersToRange;
                            break;
                        case 5:
                            monthNameCell = yearSheet.Names.Item("May").RefersToRange;
                            break;
                        case 6:
                            monthNameCell = yearSheet.Names.Item("June").RefersToRange;
                            break;
                        case 7:
                            monthNameCell = yearSheet.Names.Item("July").RefersToRange;
                            break;
                        case 8:
                            monthNameCell = yearSheet.Names.Item("August").RefersToRange;
                            break;
                        case 9:
                            monthNameCell = yearSheet.Names.Item("September").RefersToRange;
                            break;
                        case 10:
                            monthNameCell = yearSheet.Names.Item("October").RefersToRange;
                            break;
                        case 11:
                            monthNameCell = yearSheet.Names.Item("November").RefersToRange;
                            break;
                        case 12:
                            monthNameCell = yearSheet.Names.Item("December").RefersToRange;
                            break;
                    }

                    // weekNumber is passed by reference so the count left after one month carries
                    // into the next.
                    PopulateMonth(yearSheet, date, monthNameCell, calendars, processedItems, availableListCells, ref weekNumber);

                    date = date.AddMonths(1);

                    status.EndOperation();
                }

                // These layout steps run after every month is filled: fit the sheet to a page, add
                // the legend built from the items seen, then the mini-month calendar for the
                // year's start date.
                Utils.FitToPage(yearSheet);

                Utils.InsertLegend(names, workbook, processedItems);

                Utils.InsertMiniMonthCalendar(names, workbook, startDate);
            }
            catch (Exception exc)
            {
                // The exception is passed to FormError.ShowError and not rethrown, so callers of
                // Generate see a normal return.
                FormError.ShowError(exc);
            }
        }

        /// <summary>
        /// Fills one month block: a weekday header one row below monthNameCell, six rows of seven
        /// dates from two rows below, optional week numbers in the column to the left, colors and
        /// comments for in-month days with items, and event-list slots for items not yet listed.
        /// date must be the first of the month.
        /// </summary>
        private void PopulateMonth(Excel.Worksheet ws, DateTime date, Excel.Range monthNameCell, ICalendarCollection calendars, List<IScheduleItem> processedItems, List<ListItem> availableListCells, ref int? weekNumber)
        {
            // Find the first date that should appear in the month.
            DateTime firstDate = date.Date;

            // Steps back from the 1st to the configured first weekday. For example, if the 1st is
            // a Friday and weeks start on Sunday, the grid begins five days earlier, on a Sunday
            // of the previous month.
            while (firstDate.DayOfWeek != _firstDayOfWeek)
            {
                firstDate = firstDate.AddDays(-1);
            }

            // Populate header for each column.

            DateTime tempDate = firstDate;
            for (int i = 0; i < 7; i++)
            {
                int row = monthNameCell.Row + 1;
                int column = monthNameCell.Column + i;

                // Each header cell gets only the first letter of the current culture's day name.
                ws.Cells[row, column].Value = tempDate.ToString("dddd").Substring(0, 1);

                tempDate = tempDate.AddDays(1);
            }

            // Populate dates for each column.

            tempDate = firstDate;
            bool isMonthFirst = true;

            // January 31 is used because 31 can only be a day, so a short date that begins with 31
            // is day-first. For example, "31/01/2020" sets isMonthFirst to false, while
            // "1/31/2020" keeps it true.
            DateTime testDate = new DateTime(2020, 1, 31);
            var testString = testDate.ToString("d");
            if (testString.Contains("/") || testString.Contains("."))
            {
                var testArray = testString.Split(new[] { '/', '.' });
                int val = 0;
                // isMonthFirst stays true for cultures with other separators or year-first
                // order, so the event list then uses month/day.
                if (testArray.Length > 0 && Int32.TryParse(testArray[0], out val) && val == 31)
                {
                    isMonthFirst = false;
                }
            }

            // Six rows of seven cells (42 dates) cover any month. Leading and trailing days of
            // neighboring months are written too, but they get no items.
            for (int r = monthNameCell.Row + 2; r <= monthNameCell.Row + 7; r++)
            {
                // At this point tempDate is the first day of row r, because the inner loop moves
                // it forward seven days per row.
                if (weekNumber.HasValue)
                {
                    // Week numbers go in the column just left of the month's first date column.
                    Excel.Range weekNameCell = ws.Cells[r, monthNameCell.Column - 1];
                    weekNameCell.Value = weekNumber;

                    // When January's first row shows week 52 or 53 of the previous year, the count
                    // resets so the next row shows 1.
                    if (weekNumber >= 52 && date.Month == 1)
                    {
                        // The first week is always 1.
                        weekNumber = 1;
                    }
                    else
                    {
                        // If the row's last day is still in this month, the count goes up for the
                        // next row. A week that runs into the next month of the same year leaves
                        // the count alone, so that month's first row shows the same number again.
                        if (tempDate.AddDays(6).Month == date.Month)
                        {
                            weekNumber++;
                        }
                        else if (tempDate.AddDays(6).Year > date.Year)
                        {
                            // A week running into the next year has its number recomputed from its
                            // last day, and the value written above is overwritten with it.
                            weekNumber = CalendarUtils.GetWeekNumber(tempDate.AddDays(6), _firstDayOfWeek);
                            weekNameCell.Value = weekNumber;
                            weekNumber++;
                        }
                        else if (tempDate.Month > date.Month || tempDate.Year > date.Year)
                        {
                            // Rows that start after the month has ended show no week number.
                            weekNameCell.Value = null;
                        }
                    }
                }

                for (int c = monthNameCell.Column; c <= monthNameCell.Column + 6; c++)
                {
                    Excel.Range dateCell = ws.Cells[r, c];
                    dateCell.Value = tempDate;

                    // Only put information inside this cell if it's part of the month.
                    if (tempDate.Month == date.Month)
                    {
                        // Retrieve any schedule items that are on this day.
                        DateInfo di = null;

                        // The range covers the whole day, from midnight to one second before the
                        // next midnight.
                        foreach (IScheduleItem item in calendars.GetItemsInRange(tempDate, tempDate.AddDays(1).AddSeconds(-1), true, true, true, false))
                        {
                            // Determine formatting.
                            ScheduleItemCell cell = new ScheduleItemCell();
                            cell.Initialize(item, _timeFormat, true, true, true, false, false, false, false);

                            // Format the cells with the appropriate background color.
                            if (di == null)
                            {
                                // Only the first item of a day sets the day cell's colors; later
                                // items are only collected for the comment.
                                di = new DateInfo(dateCell, cell);

                                if (_colorDates)
                                {
                                    dateCell.Font.Color = ColorTranslator.ToOle(cell.Appearance.ForeColor);
                                    dateCell.Interior.Color = ColorTranslator.ToOle(cell.Appearance.BackgroundColor);
                                    // A border color with alpha 0 means no border is applied.
                                    if (cell.Appearance.BorderColor.A != 0)
                                    {
                                        var bcolor = ColorTranslator.ToOle(cell.Appearance.BorderColor);
                                        try
                                        {
                                            // Borders are rewritten only when the color or line
                                            // style differs. Any exception while reading or
                                            // setting borders is ignored, and the fill colors set
                                            // above stay in place.
                                            if (dateCell.Borders.Color != bcolor || dateCell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                                            {
                                                dateCell.FormatConditions.Delete();
                                                dateCell.Borders.LineStyle = XlLineStyle.xlContinuous;
                                                dateCell.Borders.Color = bcolor;
                                                dateCell.Borders.Weight = Utils.ConvertToBorderWeight(cell.Appearance.BorderThickness);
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
                                di.Items.Add(cell);
                            }

                            // An item spanning several days is listed once, on the first in-month
                            // day it is found.
                            if (!processedItems.Contains(item))
                            {
                                processedItems.Add(item);

                                // Slots are taken from the front. Once none remain, new items are
                                // still recorded for the legend but are not listed.
                                ListItem listItem = availableListCells.FirstOrDefault();
                                if (listItem != null)
                                {
                                    availableListCells.RemoveAt(0);
                                    Excel.Range dateRange = ws.Cells[listItem.Row, listItem.DateColumn];
                                    Excel.Range titleRange = ws.Cells[listItem.Row, listItem.TitleColumn];
                                    Excel.Range colorRange = null;
                                    if (listItem.ColorColumn > 0)
                                    {
                                        colorRange = ws.Cells[listItem.Row, listItem.ColorColumn];
                                    }

                                    // Format the date in a MM/DD format and put it in the cell.
                                    if (item.StartDateTime.Date == item.EndDateTime.Date)
                                    {
                                        // In .NET custom formats "/" is the culture's date
                                        // separator, so an item on March 7 shows as 3/7, or as 7/3
                                        // when day-first, with the local separator.
                                        if (isMonthFirst)
                                        {
                                            dateRange.Value = item.StartDateTime.ToString("M/d");
                                        }
                                        else
                                        {
                                            dateRange.Value = item.StartDateTime.ToString("d/M");
                                        }
                                    }
                                    else
                                    {
                                        // Multi-day items show both the start and end dates; for
                                        // example, March 7 to 9 shows as 3/7-3/9 when month-first.
                                        if (isMonthFirst)
                                        {
                                            dateRange.Value = String.Format("{0:M/d}-{1:M/d}", item.StartDateTime, item.EndDateTime);
                                        }
                                        else
                                        {
                                            dateRange.Value = String.Format("{0:d/M}-{1:d/M}", item.StartDateTime, item.EndDateTime);
                                        }
                                    }

                                    if (colorRange != null)
                                    {
                                        // The slot's color cell always gets the item's background,
                                        // whether or not Color dates is on. Its border follows the
                                        // same rule as day cells.
                                        colorRange.Interior.Color = ColorTranslator.ToOle(cell.Appearance.BackgroundColor);
                                        if (cell.Appearance.BorderColor.A != 0)
                                        {
                                            var bcolor = ColorTranslator.ToOle(cell.Appearance.BorderColor);
                                            try
                                            {
                                                if (colorRange.Borders.Color != bcolor || colorRange.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                                                {
                                                    colorRange.FormatConditions.Delete();
                                                    colorRange.Borders.LineStyle = XlLineStyle.xlContinuous;
                                                    colorRange.Borders.Color = bcolor;
                                                    colorRange.Borders.Weight = Utils.ConvertToBorderWeight(cell.Appearance.BorderThickness);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }

                                    // The title cell gets the text produced by ScheduleItemCell
                                    // for this item.
                                    titleRange.Value = cell.Text;
                                }
                            }
                        }

                        // Insert a comment into the cell that displays all items that appear on this day.
                        if (di != null)
                        {
                            // The comment lists the text of every item on the day, one per line,
                            // skipping empty texts; Trim drops the trailing newline.
                            string strComment = "";
                            foreach (ScheduleItemCell item in di.Items)
                            {
                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    strComment += item.Text + "\n";
                                }
                            }
                            strComment = strComment.Trim();

                            // Existing comments are cleared first, because Excel's AddComment
                            // fails on a cell that already has one.
                            dateCell.ClearComments();
                            Excel.Comment comment = dateCell.AddComment(strComment);
                            comment.Shape.TextFrame.AutoSize = true;

                            // Limit the comment width to 400 and make it taller, keeping its area.
                            if (comment.Shape.Width > 400f)
                            {
                                // Width is capped at 400 while the area is kept. For example, a
                                // 600 by 30 comment (area 18000) becomes 400 by 45.
                                float area = comment.Shape.Width * comment.Shape.Height;
                                comment.Shape.Width = 400f;
                                comment.Shape.Height = area / 400f;
                            }
                        }
                    }

                    tempDate = tempDate.AddDays(1);
                }
            }
        }

        /// <summary>
        /// Per-day record built by PopulateMonth, holding the day cell and the ScheduleItemCell of
        /// each item on that day in query order. The two-argument constructor starts the list with
        /// the first item.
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
                this.Cell = cell;
                this.Items = new List<ScheduleItemCell>();
                this.Items.Add(item);
            }
        }

        /// <summary>
        /// One free row in an event-list area, holding that row's columns for the date range, color
        /// swatch and title. ColorColumn is -1 when the area has no color column.
        /// </summary>
        private class ListItem
        {
            public ListItem(int row, int dateColumn, int colorColumm, int titleColumn)
            {
                Row = row;
                DateColumn = dateColumn;
                ColorColumn = colorColumm;
                TitleColumn = titleColumn;
            }

            public int ColorColumn { get; }
            public int DateColumn { get; }
            public int Row { get; }
            public int TitleColumn { get; }
        }
    }
}
