/*
 * Builds a multi-week calendar in an Excel workbook from a template worksheet. The template holds
 * one week block: a header row, named day-name and day-number cells, and placeholder rows. That
 * block is resized to the configured rows per day, copied once per week and filled with schedule
 * items. The constructor registers the user options, validation rules and Word settings. Generate
 * reads those options into the instance fields, builds the sheet, then fetches items one week at a
 * time and passes them to PopulateItems. PopulateItems places items with FindAvailableCell,
 * PopulateCell and WrapCellText. The shared populatedCells map, from row to used columns, stops
 * items from overlapping and tells CondenseUnusedRows which rows are empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;

namespace MultiweekTemplate
{
    /// <summary>
    /// Exported through MEF as an ITemplate, with Style metadata equal to the STYLE text passed to
    /// the base constructor.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Week - Multiweek")]
    public class MultiweekTemplate : TemplateBase
    {
        /// <summary>
        /// Set from the options in Generate. Bold titles are only turned on when descriptions are
        /// shown.
        /// </summary>
        private bool _boldTitleText;
        /// <summary>
        /// When true, Generate runs CondenseUnusedRows after all weeks are filled and skips the
        /// earlier fit-to-page step, unless the min and max rows are equal.
        /// </summary>
        private bool _condenseUnusedRows;
        /// <summary>
        /// Null means each item keeps its own font size. A number replaces it in both PopulateCell
        /// and the wrap measurement in WrapCellText.
        /// </summary>
        private int? _overrideFontSize;
        private bool _showDescription;
        private bool _showEndTime;
        private bool _showTooltips;
        private bool _showWeekNumbers;
        private bool _shrinkText;
        /// <summary>
        /// Passed to ScheduleItemCell.Initialize so that item text is rendered with this time
        /// style.
        /// </summary>
        private TimeFormat _timeFormat;
        private bool _boldTimeText = true;
        /// <summary>
        /// After Generate runs, this holds the "Max rows per day" option minus one. Normal items go
        /// in offsets 1 through this value below a day-number cell, and the next row down is the
        /// overflow row. With the option at 8, this is 7: offsets 1–7 hold items and offset 8 holds
        /// "+N more".
        /// </summary>
        private int _maxRowsPerDay = 8;
        /// <summary>
        /// Read only by CondenseUnusedRows and the fit-to-page check in Generate. It sets how many
        /// rows under each day-number row survive condensing.
        /// </summary>
        private int _minRowsPerDay = 4;
        /// <summary>
        /// When true, timed single-day items get no fill or border, and their text is colored
        /// instead. All-day and multiday items keep their background and border.
        /// </summary>
        private bool _onlyUseBackgroundForAllDayItems = true;
        private bool _showLocation = true;
        private bool _showStartTime = true;
        private bool _wrapText = true;

        /// <summary>
        /// Works out a default start date from the culture and any saved first-day setting, then
        /// registers the options, validation rules and Word export settings.
        /// </summary>
        public MultiweekTemplate() : base(STYLE)
        {
            var currentInfo = DateTimeFormatInfo.CurrentInfo;
            var startDate = DateTime.Today;
            var weekStartingDate = DateTime.Today;
            var useStartDateFirstDayOfWeek = false;
            var firstDayOfWeek = currentInfo.FirstDayOfWeek;
            // A stored first-day value is matched against the culture's localized day names. Text
            // that matches none of them leaves the culture's own first day unchanged.
            if (GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK) != null)
            {
                var optionValue = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
                if (optionValue == "Use start date")
                {
                    useStartDateFirstDayOfWeek = true;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Monday))
                {
                    firstDayOfWeek = DayOfWeek.Monday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Tuesday))
                {
                    firstDayOfWeek = DayOfWeek.Tuesday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Wednesday))
                {
                    firstDayOfWeek = DayOfWeek.Wednesday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Thursday))
                {
                    firstDayOfWeek = DayOfWeek.Thursday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Friday))
                {
                    firstDayOfWeek = DayOfWeek.Friday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Saturday))
                {
                    firstDayOfWeek = DayOfWeek.Saturday;
                }
                else if (optionValue == currentInfo.GetDayName(DayOfWeek.Sunday))
                {
                    firstDayOfWeek = DayOfWeek.Sunday;
                }
            }
            // With "Use start date" and a stored start date, the culture's first day becomes that
            // date's weekday. The first-day combo box below then defaults to that day name.
            if (useStartDateFirstDayOfWeek && GetTemplateOption(OPTION_START_DATE) != null)
            {
                weekStartingDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                currentInfo.FirstDayOfWeek = weekStartingDate.DayOfWeek;
            }
            // Steps today back one day at a time until it reaches firstDayOfWeek, which takes at
            // most six steps. A Thursday with Monday first becomes the Monday three days earlier.
            while (startDate.DayOfWeek != firstDayOfWeek)
            {
                startDate = startDate.AddDays(-1);
            }

            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, startDate));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_WEEKS, 5, 1, 100));
            // The choices are the seven localized day names plus the literal "Use start date".
            // Generate matches the chosen text against the same names.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, currentInfo.GetDayName(currentInfo.FirstDayOfWeek), new object[] { currentInfo.GetDayName(DayOfWeek.Sunday), currentInfo.GetDayName(DayOfWeek.Monday), currentInfo.GetDayName(DayOfWeek.Tuesday), currentInfo.GetDayName(DayOfWeek.Wednesday), currentInfo.GetDayName(DayOfWeek.Thursday), currentInfo.GetDayName(DayOfWeek.Friday), currentInfo.GetDayName(DayOfWeek.Saturday), "Use start date" }));

            // This option is tied to the condense checkbox because its value only matters when
            // unused rows are being condensed.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MIN_ROWS_PER_DAY, 4, 1, 60, true, OPTION_CONDENSE_UNUSED_ROWS, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ROWS_PER_DAY, 8, 1, 60));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_SORT_ORDER, OPTION_SORT_BY_STARTING_TIME, new object[] { OPTION_SORT_BY_STARTING_TIME, OPTION_SORT_BY_CALENDAR_DATA_SOURCE }));

            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_WEEK_HEADER, OPTION_WEEK_HEADER_SHOW_DATE_RANGE, new object[] { OPTION_WEEK_HEADER_SHOW_WEEK_NUMBERS, OPTION_WEEK_HEADER_SHOW_DATE_RANGE }));

            // The time format option, like the end-time and bold-times checkboxes below, is linked
            // to "Show start time".
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.AmPmLower, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false, true, OPTION_SHOW_TOOLTIPS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false, true, OPTION_SHOW_DESCRIPTION, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLES, false, true, OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CONDENSE_UNUSED_ROWS, false));

            // Generate looks up DateRange, WeekHeader, DayName1–7 and DayNumber1–7 by name on the
            // sheet, so these rules check that the template defines each of them.
            ValidationRules.Add(new NamedCellValidation("DateRange", "This name is used to determine where the date range title should be placed."));
            ValidationRules.Add(new NamedCellValidation("WeekHeader", "This name is used to determine where the week header should be placed."));
            for (int i = 1; i <= 7; i++)
            {
                ValidationRules.Add(new NamedCellValidation("DayName" + i, "This name is used to determine where a day-of-week name should be placed."));
            }
            for (int i = 1; i <= 7; i++)
            {
                ValidationRules.Add(new NamedCellValidation("DayNumber" + i, "This name is used to determine where a day number should be placed."));
            }

            String cellNamesMessage = "The multiweek template consists of 1 repeating week row containing 7 days. " +
                "The cell names are used to determine which row and column should be used for each date, and must be defined in the correct order. " +
                "Also, each date needs at least 3 placeholder rows.";
            // Checks that DayNumber1 through DayNumber7 run left to right. Generate gives the
            // columns consecutive dates in that order, and PopulateItems merges a multiday item
            // only into the next column (previousColumn + 1).
            for (int i = 1; i < 7; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i, Pribedex.PrintableCal.Common.Validation.Direction.Right, new[] { "DayNumber" + (i + 1) }, cellNamesMessage));
            }

            // Only a warning: extra worksheets don't stop generation, because Generate always uses
            // sheet 1 as the template.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. " +
                "Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // Word output is landscape and fitted to the page width. Cells have 2 pt of padding on
            // the sides and none above or below.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;
        }

        /// <summary>
        /// These texts are both the labels shown to the user and the keys used to read the options
        /// back. Generate also compares the chosen combo text with them to decide behavior.
        /// </summary>
        private static String OPTION_CONDENSE_UNUSED_ROWS = "Condense unused rows";
        private static String OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
        private static String OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static String OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static String OPTION_MAX_ROWS_PER_DAY = "Max rows per day:";
        private static String OPTION_MIN_ROWS_PER_DAY = "Min rows per day:";
        private static String OPTION_NUMBER_OF_WEEKS = "Number of weeks:";
        private static String OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static String OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
        private static String OPTION_SHOW_END_TIME = "Show end time";
        private static String OPTION_SHOW_LOCATION = "Show location";
        private static String OPTION_SHOW_START_TIME = "Show start time";
        private static String OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
        private static String OPTION_SORT_BY_CALENDAR_DATA_SOURCE = "Calendar data source";
        private static String OPTION_SORT_BY_STARTING_TIME = "Starting time";
        private static String OPTION_SORT_ORDER = "Item sort order:";
        private static String OPTION_START_DATE = "Start date:";
        private static String OPTION_TEXT_BEHAVIOR = "Text behavior:";
        private static String OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static String OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static String OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static String OPTION_TIME_FORMAT = "Time format:";
        private static String OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static String OPTION_USE_BOLD_TITLES = "Use bold text for item titles";
        private static String OPTION_WEEK_HEADER = "Week header:";
        private static String OPTION_WEEK_HEADER_SHOW_DATE_RANGE  = "Show date range";
        private static String OPTION_WEEK_HEADER_SHOW_WEEK_NUMBERS = "Show week number";
        private static String STYLE = "Week - Multiweek";

        /// <summary>
        /// The icon shown for this template style comes from the project's resources.
        /// </summary>
        public override Image Icon => Pribedex.PrintableCal.Addins.Templates.MultiweekTemplate.Properties.Resources.multiweek;

        /// <summary>
        /// Reads the options, copies the template sheet, sizes and repeats the week block, writes
        /// the dates, and fills items week by week. Any exception is shown to the user. The
        /// comparer's grouping flag is always reset at the end.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                var currentInfo = DateTimeFormatInfo.CurrentInfo;
                var startDate = (DateTime)GetTemplateOption(OPTION_START_DATE);
                var numberOfWeeks = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_WEEKS));
                // The end date is the last day of the requested weeks. For example, 5 weeks gives
                // an end 34 days after the start. The value is adjusted again below once the start
                // is aligned.
                var endDate = startDate.AddDays((numberOfWeeks * 7) - 1);

                // This is a static flag on the comparer, so it affects how items are sorted for
                // every caller until the finally block clears it.
                ScheduleItemComparer.GroupByCalendarDataSource = GetTemplateOption(OPTION_SORT_ORDER).ToString() == OPTION_SORT_BY_CALENDAR_DATA_SOURCE;
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                _onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                _showTooltips = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
                _boldTitleText = _showDescription && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLES));
                _minRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MIN_ROWS_PER_DAY));
                // The minus one turns the user's row count into the last normal item offset. The
                // row after that offset is kept for overflow (see the field comment).
                _maxRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ROWS_PER_DAY)) - 1;
                _condenseUnusedRows = Convert.ToBoolean(GetTemplateOption(OPTION_CONDENSE_UNUSED_ROWS));
                // When neither wrap nor shrink is chosen, the "Don't wrap text" choice gives plain
                // unwrapped cells in PopulateCell.
                _wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                _shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                _showWeekNumbers = GetTemplateOption(OPTION_WEEK_HEADER).ToString() == OPTION_WEEK_HEADER_SHOW_WEEK_NUMBERS;

                // "Use default" does not parse as a number, so it gives null and items keep their
                // own font size.
                if (Int32.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out var overrideFontSize))
                {
                    _overrideFontSize = overrideFontSize;
                }
                else
                {
                    _overrideFontSize = null;
                }

                // Sunday is the starting value, so Sunday and any unmatched text both give Sunday.
                // "Use start date" takes the start date's own weekday, so the start is not moved
                // back.
                var firstDayOfWeek = DayOfWeek.Sunday;
                var option = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
                if (option == currentInfo.GetDayName(DayOfWeek.Monday))
                {
                    firstDayOfWeek = DayOfWeek.Monday;
                }
                else if (option == currentInfo.GetDayName(DayOfWeek.Tuesday))
                {
                    firstDayOfWeek = DayOfWeek.Tuesday;
                }
                else if (option == currentInfo.GetDayName(DayOfWeek.Wednesday))
                {
                    firstDayOfWeek = DayOfWeek.Wednesday;
                }
                else if (option == currentInfo.GetDayName(DayOfWeek.Thursday))
                {
                    firstDayOfWeek = DayOfWeek.Thursday;
                }
                else if (option == currentInfo.GetDayName(DayOfWeek.Friday))
                {
                    firstDayOfWeek = DayOfWeek.Friday;
                }
                else if (option == currentInfo.GetDayName(DayOfWeek.Saturday))
                {
                    firstDayOfWeek = DayOfWeek.Saturday;
                }
                else if (option == "Use start date")
                {
                    firstDayOfWeek = startDate.DayOfWeek;
                }

                // Moves the start back to the chosen first day of the week. A Wednesday start with
                // Monday first moves two days back.
                while (startDate.DayOfWeek != firstDayOfWeek)
                {
                    startDate = startDate.AddDays(-1);
                }
                // Moves the end forward until it falls on the last weekday of the start's week, so
                // the retrieval range always ends at a week boundary. This loop only ever moves
                // the end later, never earlier.
                while (startDate.AddDays(6).DayOfWeek != endDate.DayOfWeek)
                {
                    endDate = endDate.AddDays(1);
                }

                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Calendar data is loaded once for the whole span here. The later GetItemsInRange
                // calls read each week from this loaded data.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                String dateSheetNameFormat = "MMM d";
                // Sheet 1 is the template. Its names are rescoped to the sheet before copying, so
                // the copy has its own sheet-level names, which is what targetSheet.Names reads
                // below.
                Worksheet ws = workbook.Sheets[1];

                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, ws);

                ws.Copy(After: ws);

                Worksheet targetSheet = workbook.Sheets[2];
                ExcelUtils.SetWorkSheetName(workbook, targetSheet, startDate.ToString(dateSheetNameFormat) + " - " + endDate.ToString(dateSheetNameFormat));

                // A hidden scratch sheet whose cell A1 is used by WrapCellText to measure how tall
                // wrapped text becomes. The sheet is deleted once all weeks are done.
                Worksheet testSheet = workbook.Sheets.Add(After: workbook.Sheets[workbook.Sheets.Count]);
                testSheet.Visible = XlSheetVisibility.xlSheetHidden;

                Range testCell = testSheet.Cells[1, 1];

                // The normal style is updated from the template sheet while it still exists, which
                // is only done when text wraps. The template is deleted right after this.
                if (_wrapText)
                {
                    ExcelUtils.UpdateNormalStyle(workbook, ws, _overrideFontSize, calendars);
                }
                ws.Delete();
                var names = targetSheet.Names;

                // The year appears only once when both ends fall in the same year. Otherwise both
                // dates carry their year.
                if (startDate.Year == endDate.Year)
                {
                    names.Item("DateRange").RefersToRange.Value = startDate.ToString("MMMM dd") + " - " + endDate.ToString("MMMM dd, yyyy");
                }
                else
                {
                    names.Item("DateRange").RefersToRange.Value = startDate.ToString("MMMM dd, yyyy") + " - " + endDate.ToString("MMMM dd, yyyy");
                }

                // Index 0 must be the first day of the week. The Sunday-first order is the
                // default, and the switch below rotates it for the other first days.
                String[] dayNames = new String[7] {
                                currentInfo.GetDayName(DayOfWeek.Sunday),
                                currentInfo.GetDayName(DayOfWeek.Monday),
                                currentInfo.GetDayName(DayOfWeek.Tuesday),
                                currentInfo.GetDayName(DayOfWeek.Wednesday),
                                currentInfo.GetDayName(DayOfWeek.Thursday),
                                currentInfo.GetDayName(DayOfWeek.Friday),
                                currentInfo.GetDayName(DayOfWeek.Saturday)
                };
                switch (firstDayOfWeek)
                {
                    case DayOfWeek.Monday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Monday),
                                        currentInfo.GetDayName(DayOfWeek.Tuesday),
                                        currentInfo.GetDayName(DayOfWeek.Wednesday),
                                        currentInfo.GetDayName(DayOfWeek.Thursday),
                                        currentInfo.GetDayName(DayOfWeek.Friday),
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday)
                        };
                        break;
                    case DayOfWeek.Tuesday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Tuesday),
                                        currentInfo.GetDayName(DayOfWeek.Wednesday),
                                        currentInfo.GetDayName(DayOfWeek.Thursday),
                                        currentInfo.GetDayName(DayOfWeek.Friday),
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday),
                                        currentInfo.GetDayName(DayOfWeek.Monday)
                        };
                        break;
                    case DayOfWeek.Wednesday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Wednesday),
                                        currentInfo.GetDayName(DayOfWeek.Thursday),
                                        currentInfo.GetDayName(DayOfWeek.Friday),
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday),
                                        currentInfo.GetDayName(DayOfWeek.Monday),
                                        currentInfo.GetDayName(DayOfWeek.Tuesday)
                        };
                        break;
                    case DayOfWeek.Thursday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Thursday),
                                        currentInfo.GetDayName(DayOfWeek.Friday),
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday),
                                        currentInfo.GetDayName(DayOfWeek.Monday),
                                        currentInfo.GetDayName(DayOfWeek.Tuesday),
                                        currentInfo.GetDayName(DayOfWeek.Wednesday)
                        };
                        break;
                    case DayOfWeek.Friday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Friday),
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday),
                                        currentInfo.GetDayName(DayOfWeek.Monday),
                                        currentInfo.GetDayName(DayOfWeek.Tuesday),
                                        currentInfo.GetDayName(DayOfWeek.Wednesday),
                                        currentInfo.GetDayName(DayOfWeek.Thursday)
                        };
                        break;
                    case DayOfWeek.Saturday:
                        dayNames = new String[7] {
                                        currentInfo.GetDayName(DayOfWeek.Saturday),
                                        currentInfo.GetDayName(DayOfWeek.Sunday),
                                        currentInfo.GetDayName(DayOfWeek.Monday),
                                        currentInfo.GetDayName(DayOfWeek.Tuesday),
                                        currentInfo.GetDayName(DayOfWeek.Wednesday),
                                        currentInfo.GetDayName(DayOfWeek.Thursday),
                                        currentInfo.GetDayName(DayOfWeek.Friday)
                        };
                        break;
                }
                // Day names are written into DayName1 to DayName7 in the rotated order. DayName1
                // gets firstDayOfWeek.
                for (int i = 1; i <= 7; i++)
                {
                    var name = "DayName" + i;
                    if (names.Item(name) != null)
                    {
                        names.Item(name).RefersToRange.Value = dayNames[i - 1];
                    }
                }

                var weekHeader = names.Item("WeekHeader");
                // The number of template rows below the row after WeekHeader, using the used
                // range's row count minus the header row minus one. For example, a header on row 3
                // and a 10-row used range give 6.
                var rowCount = targetSheet.UsedRange.Rows.Count - weekHeader.RefersToRange.Row - 1;

                // A positive value means the block is shorter than the configured rows. Rows are
                // inserted starting two rows below the header, with formatting copied from above.
                // A negative value deletes rows starting one row below the header.
                var rowsToAddToTemplate = _maxRowsPerDay - rowCount;
                if (rowsToAddToTemplate > 0)
                {
                    Range range = targetSheet.Cells[weekHeader.RefersToRange.Row + 2, 1];
                    // With _maxRowsPerDay 7 and rowCount 4, three rows are inserted at header+2
                    // through header+4.
                    Range endRange = targetSheet.Cells[weekHeader.RefersToRange.Row + rowsToAddToTemplate + 1, 1];
                    targetSheet.Range[range.EntireRow, endRange.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                }
                else if (rowsToAddToTemplate < 0)
                {
                    Range range = targetSheet.Cells[weekHeader.RefersToRange.Row + 1, 1];
                    // With rowCount 9 and _maxRowsPerDay 7, rows header+1 and header+2 are
                    // deleted.
                    Range endRange = targetSheet.Cells[weekHeader.RefersToRange.Row - rowsToAddToTemplate, 1];
                    targetSheet.Range[range.EntireRow, endRange.EntireRow].Delete(XlDeleteShiftDirection.xlShiftUp);
                }
                // Adds the rows inserted (negative when deleted) plus two to the total, so later
                // copies of the block use this full height.
                rowCount += rowsToAddToTemplate + 2;
                // After the adjustment, rowCount equals _maxRowsPerDay + 2. The week block runs
                // from the header row through header + rowCount − 1. With the option at 8, that is
                // 9 rows, and every copy below uses that height.
                Range firstRow = targetSheet.Cells[weekHeader.RefersToRange.Row, 1];
                Range lastRow = targetSheet.Cells[weekHeader.RefersToRange.Row + rowCount - 1, 1];
                var dateToRangeMap = new Dictionary<DateTime, Range>();
                var currentDate = startDate;

                var line = weekHeader.RefersToRange.Row;
                var column = weekHeader.RefersToRange.Column;
                Range dateCell = targetSheet.Cells[line, column];
                // The first week's header is written straight into the named WeekHeader cell.
                // Later weeks write the same column on each copied block's first row.
                UpdateWeekHeader(currentDate, dateCell, firstDayOfWeek);

                // The second week's copy starts on the first row after the original block.
                line = lastRow.Row + 1;
                var templateColumns = new List<int>();
                // The first week's dates go into the named DayNumber cells. Their columns are
                // remembered for the copies. dateToRangeMap ties each date to its day-number cell,
                // which FindAvailableCell uses as the anchor for that day's rows.
                for (int i = 1; i <= 7; i++)
                {
                    var name = "DayNumber" + i;
                    var cell = names.Item(name);
                    templateColumns.Add(cell.RefersToRange.Column);
                    cell.RefersToRange.Value = currentDate;
                    dateToRangeMap.Add(currentDate, cell.RefersToRange);
                    currentDate = currentDate.AddDays(1);
                }

                // Copies the whole block, then writes the header and dates on the copy's first row
                // (the row that matches WeekHeader). The copied dates line up with the first
                // week's only when the DayNumber cells share the WeekHeader row.
                for (int i = 2; i <= numberOfWeeks; i++)
                {
                    Range startRange = targetSheet.Rows[firstRow.Row];
                    Range endRange = targetSheet.Rows[lastRow.Row];
                    targetSheet.Range[startRange.EntireRow, endRange.EntireRow].Copy(
                        targetSheet.Rows[line]);
                    dateCell = targetSheet.Cells[line, column];
                    UpdateWeekHeader(currentDate, dateCell, firstDayOfWeek);
                    foreach (var tc in templateColumns)
                    {
                        Range cell = targetSheet.Cells[line, tc];
                        cell.Value = currentDate;
                        // Dates keep increasing by one day, so Dictionary.Add never sees a
                        // duplicate key across weeks.
                        dateToRangeMap.Add(currentDate, cell);
                        currentDate = currentDate.AddDays(1);
                    }
                    line += rowCount;
                }

                // Fitting to the page is done now only when no rows will be deleted later. When
                // min equals max, the condense step below is skipped.
                if (!_condenseUnusedRows || _minRowsPerDay == _maxRowsPerDay)
                {
                    ExcelUtils.FitToPage(targetSheet);
                }

                status.EndOperation();

                currentDate = startDate;
                var populatedCells = new Dictionary<int, List<int>>();
                List<IScheduleItem> itemsInRange = null;
                // Progress goes from 60 up to 100 in equal steps per week: 40 points in total, or
                // 30 when condensing takes the final stretch to 100. For example, 5 weeks give
                // steps of 8, or 6 when condensing.
                var step = 40.0 / numberOfWeeks;
                if (_condenseUnusedRows)
                {
                    step = 30.0 / numberOfWeeks;
                }

                for (int i = 1; i <= numberOfWeeks; i++)
                {
                    status.StartOperation($"Processing {currentDate.ToString("MMM d")} - {currentDate.AddDays(6).ToString("MMM d")}...", status.PercentComplete + step);
                    // Covers the seven days of this week, up to 23:59 on the seventh day.
                    var lastday = currentDate.AddDays(6).AddMinutes(1439);
                    itemsInRange = calendars.GetItemsInRange(currentDate, lastday, true, true, true);
                    // populatedCells carries across weeks, but each call builds its own per-date
                    // offset and overflow maps.
                    PopulateItems(workbook, targetSheet, testCell, currentDate, lastday, dateToRangeMap, populatedCells, itemsInRange);
                    status.EndOperation();
                    currentDate = currentDate.AddDays(7);
                }

                // Runs only after every week is filled, because condensing removes rows by looking
                // at populatedCells.
                if (_condenseUnusedRows && _minRowsPerDay < _maxRowsPerDay)
                {
                    status.StartOperation("Condensing unused rows...", 100);
                    CondenseUnusedRows(targetSheet, dateToRangeMap, populatedCells);
                    status.EndOperation();
                }


                ExcelUtils.InsertLegend(names, workbook, itemsInRange);
                ExcelUtils.InsertMiniMonthCalendar(names, workbook, startDate);

                testSheet.Delete();
            }
            catch (Exception e)
            {
                // Errors are shown to the user and not rethrown, so the caller sees Generate
                // return normally.
                FormError.ShowError(e);
            }
            finally
            {
                ScheduleItemComparer.GroupByCalendarDataSource = false;
            }
        }

        /// <summary>
        /// Returns the first free cell below a date's day-number cell, searching offsets 1 through
        /// maxRows in that column. It returns null if the date is not on the sheet or every offset
        /// is taken. The caller is the one that marks the returned cell as used.
        /// </summary>
        private static Range FindAvailableCell(Worksheet ws, Names names, Dictionary<DateTime, Range> dateToRangeMap,
            Dictionary<DateTime, int> dateToKnownOffsetMap, Dictionary<int, List<int>> populatedCells, DateTime date, int maxRows)
        {
            Range cell = null;
            if (dateToRangeMap.ContainsKey(date))
            {
                var startingCell = dateToRangeMap[date];
                var i = 1;
                // The search resumes from the offset saved by the previous call for this date, so
                // rows already scanned are skipped.
                if (dateToKnownOffsetMap.ContainsKey(date))
                {
                    i = dateToKnownOffsetMap[date];
                }
                var line = startingCell.Row;
                var column = startingCell.Column;
                while (cell == null && i <= maxRows)
                {
                    line = startingCell.Row + i;
                    if (!populatedCells.ContainsKey(line) || !populatedCells[line].Contains(column))
                    {
                        cell = ws.Cells[line, column];
                    }
                    // The saved offset is one past the row just checked. If offsets 1 and 2 are
                    // taken, offset 3 is returned and 4 is saved. Once all offsets are exhausted,
                    // maxRows + 1 is saved, so later calls for that date return null straight
                    // away.
                    i++;
                    if (!dateToKnownOffsetMap.ContainsKey(date))
                    {
                        dateToKnownOffsetMap.Add(date, i);
                    }
                    else
                    {
                        dateToKnownOffsetMap[date] = i;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Deletes empty rows that lie at least _minRowsPerDay rows below their block's day-number
        /// row. The scan goes from bottom to top, so row numbers still to be checked, and the keys
        /// in populatedCells, are not shifted by a deletion.
        /// </summary>
        private void CondenseUnusedRows(Worksheet ws, Dictionary<DateTime, Range> dayRangeCells,
            Dictionary<int, List<int>> populatedCells)
        {
            // The distinct rows of the day-number cells, in ascending order. Each one marks the
            // start of a week block.
            var dateHeaderRows = new List<int>();
            foreach (var cell in dayRangeCells.Values)
            {
                if (cell != null && !dateHeaderRows.Contains(cell.Row))
                {
                    dateHeaderRows.Add(cell.Row);
                }
            }
            dateHeaderRows.Sort();
            // The scan starts one row above the last row of the used range and stops just below
            // the first day-number row.
            var topRow = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row - 1;

            for (var i = topRow; i > dateHeaderRows[0]; i--)
            {
                // A row is kept if any column in it holds an item, if it is a day-number row, or
                // if it lies directly above one, which is the last row of the previous block.
                if (!populatedCells.ContainsKey(i) && !dateHeaderRows.Contains(i) && !dateHeaderRows.Contains(i+1))
                {
                    var unusedRowCount = 0;
                    // Counts the rows from i up to the nearest day-number row above it. With a
                    // day-number row at 10 and i at 14, the count is 4.
                    var r = i;
                    while (r >= 1)
                    {
                        if (dateHeaderRows.Contains(r))
                        {
                            break;
                        }
                        r--;
                        unusedRowCount++;
                    }

                    // With a minimum of 4 and a day-number row at 10, rows 11 to 13 always remain,
                    // and empty rows from 14 down are removed.
                    if (unusedRowCount >= _minRowsPerDay)
                    {
                        ws.Cells[i, 1].EntireRow.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one item into one cell: the text, font, color, alignment, fill, border, tooltip
        /// comment and text-fit mode. Font size comes from the override when one is set, otherwise
        /// from the item when its size is greater than 1.
        /// </summary>
        private void PopulateCell(ScheduleItemCell calendarCell, Range cell)
        {
            cell.Value = calendarCell.Text;

            if (_overrideFontSize.HasValue)
            {
                cell.Font.Size = _overrideFontSize.Value;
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
            ExcelUtils.FormatCellText(cell);


            // For timed single-day items under the background-only option, the text takes the
            // border color, or failing that the background color. Colors that are fully
            // transparent (alpha 0) or pure white are skipped, and the item's fore color is used
            // last.
            if (_onlyUseBackgroundForAllDayItems && !calendarCell.IsMultiday && !calendarCell.IsAllDay)
            {
                if (calendarCell.Appearance.BorderColor.A != 0 && calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                }
                else if (calendarCell.Appearance.BackgroundColor.A != 0 && calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                {
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                }
                else
                {
                    cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                }
            }
            else
            {
                cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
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

            // These same timed single-day items get a transparent fill so only their colored text
            // shows. All other items keep their background color.
            if (_onlyUseBackgroundForAllDayItems && !calendarCell.IsMultiday && !calendarCell.IsAllDay)
            {
                cell.Interior.Color = ColorTranslator.ToOle(Color.Transparent);
            }
            else
            {
                cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            }

            UpdateBorder(calendarCell, cell);

            // A comment is added only when the tooltip adds something beyond the cell text. Any
            // comment already on the cell is cleared first.
            if (!String.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                cell.ClearComments();
                var comment = cell.AddComment(calendarCell.Tooltip);
                comment.Shape.TextFrame.AutoSize = true;
                // Wide comments are capped at 400 points wide, and the height is grown to keep the
                // same area. For example, 600 × 50 becomes 400 × 75.
                if (comment.Shape.Width > 400)
                {
                    var area = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = area / 400;
                }
            }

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
        /// Places one week's items. Each item runs from its first visible day to its last. Runs
        /// across adjacent day columns become one merged cell per week row, and a new cell starts
        /// wherever the columns are not adjacent, such as at a week boundary. Days with no free row
        /// send the item to that day's overflow cell, which is filled in at the end.
        /// </summary>
        private void PopulateItems(Workbook wb, Worksheet ws, Range testCell, DateTime firstVisibleDate, DateTime lastVisibleDate,
            Dictionary<DateTime, Range> dateToRangeMap, Dictionary<int, List<int>> populatedCells, List<IScheduleItem> items)
        {
            var rowOverrunDictionary = new Dictionary<DateTime, MoreItemInfo>();
            var dateToKnownOffsetMap = new Dictionary<DateTime, int>();
            var names = ws.Names;
            foreach (var item in items)
            {
                var calendarCell = new ScheduleItemCell();
                calendarCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, _showDescription, _showTooltips, false, false, _boldTimeText, _boldTitleText);
                var scheduleItemDate = item.StartDateTime.Date;
                // True when no later item in the list also covers this item's start date.
                // WrapCellText then lets the item grow into that day's overflow row.
                var isLastItemOnDate = items.LastOrDefault(x => x.StartDateTime.Date <= item.StartDateTime.Date && x.EndDateTime.Date >= item.StartDateTime.Date) == item;
                Range cell = null;
                Range dateRange = null;
                Range resolvedDateRange = null;
                var startCol = -1;
                var endCol = -1;
                var cellRow = -1;
                var previousColumn = -1;

                // Items that began before this week are clamped to start on its first day.
                if (scheduleItemDate < firstVisibleDate)
                {
                    scheduleItemDate = firstVisibleDate;
                }

                while (scheduleItemDate <= item.EndDateTime.Date && scheduleItemDate <= lastVisibleDate.Date)
                {
                    if (!dateToRangeMap.TryGetValue(scheduleItemDate, out dateRange))
                    {
                        scheduleItemDate = scheduleItemDate.AddDays(1);
                        continue;
                    }
                    resolvedDateRange = dateRange;
                    // A day whose column is not exactly one to the right of the previous one
                    // starts a new segment. This happens on the first visible day and when an item
                    // wraps to the next week's row.
                    if (dateRange.Column <= previousColumn
                        || dateRange.Column > previousColumn + 1)
                    {
                        previousColumn = dateRange.Column;
                        cellRow = -1;
                    }
                    var mergeCells = false;
                    if (cellRow == -1)
                    {
                        // Before a new segment starts, the previous one is finished by wrapping
                        // its text, which may make it taller.
                        if (cell != null)
                        {
                            WrapCellText(wb, ws, testCell, populatedCells, calendarCell, cell, resolvedDateRange, startCol, endCol, isLastItemOnDate);
                            cell = null;
                        }
                        cell = FindAvailableCell(ws, names, dateToRangeMap, dateToKnownOffsetMap, populatedCells, scheduleItemDate, _maxRowsPerDay);
                        if (cell == null)
                        {
                            // No free row is left, so the item is recorded on the day's overflow
                            // cell at offset _maxRowsPerDay + 1. That cell is marked as used, and
                            // the item moves on to the next day.
                            cell = ws.Cells[dateRange.Row + _maxRowsPerDay + 1, dateRange.Column];
                            if (!rowOverrunDictionary.ContainsKey(scheduleItemDate))
                            {
                                cell.Value = "";
                                rowOverrunDictionary.Add(scheduleItemDate, new MoreItemInfo(cell, calendarCell));
                            }
                            else
                            {
                                rowOverrunDictionary[scheduleItemDate].Items.Add(calendarCell);
                            }
                            if (!populatedCells.ContainsKey(cell.Row))
                            {
                                populatedCells.Add(cell.Row, new List<int>());
                            }
                            populatedCells[cell.Row].Add(cell.Column);
                            scheduleItemDate = scheduleItemDate.AddDays(1);
                            continue;
                        }
                        // The segment starts here. The start and end columns mark the column span
                        // that WrapCellText checks and reserves.
                        previousColumn = cell.Column;
                        startCol = previousColumn;
                        endCol = startCol;
                        if (!populatedCells.ContainsKey(cell.Row))
                        {
                            populatedCells.Add(cell.Row, new List<int>());
                        }
                        populatedCells[cell.Row].Add(cell.Column);
                    }
                    else if (cell != null)
                    {
                        // Continues the segment by merging one more column on the same row. The
                        // merged range keeps the text already written in its top-left cell, which
                        // is why PopulateCell is not called again.
                        Range nextCell = ws.Cells[cell.Row, previousColumn + 1];
                        previousColumn = previousColumn + 1;
                        populatedCells[cell.Row].Add(previousColumn);
                        endCol = previousColumn;
                        cell = ws.Range[cell, nextCell];
                        cell.UnMerge();
                        cell.Merge();
                        mergeCells = true;

                        UpdateBorder(calendarCell, cell);
                    }
                    if (cell == null)
                    {
                        break;
                    }

                    if (!mergeCells)
                    {
                        cellRow = cell.Row;
                        PopulateCell(calendarCell, cell);
                    }
                    scheduleItemDate = scheduleItemDate.AddDays(1);
                }

                // Wraps the item's last segment, which was not finished inside the loop.
                cell = WrapCellText(wb, ws, testCell, populatedCells, calendarCell, cell, resolvedDateRange, startCol, endCol, isLastItemOnDate);
            }

            foreach (var info in rowOverrunDictionary.Values)
            {
                var moreCell = info.Cell;
                var count = info.Items.Count;
                // A single overflow item is drawn as a normal item. Two or more become a "+N more"
                // cell, for example "+3 more", with their texts listed in a comment.
                if (count == 1)
                {
                    PopulateCell(info.Items[0], moreCell);
                    moreCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else
                {
                    var fullDescription = "";
                    var sb = new StringBuilder();
                    foreach (var cell in info.Items)
                    {
                        if (!string.IsNullOrEmpty(cell.Text))
                        {
                            // The comment text is plain, so bold markers are stripped from each
                            // item. A blank line separates items when descriptions are shown.
                            sb.AppendLine(cell.Text.Replace("<b>", "").Replace("</b>", ""));
                            if (_showDescription)
                            {
                                sb.AppendLine();
                            }
                        }
                    }
                    fullDescription = sb.ToString().Trim();
                    moreCell.Value = "+" + count + " more";
                    moreCell.ClearComments();
                    var comment = moreCell.AddComment(fullDescription);
                    comment.Shape.TextFrame.AutoSize = true;
                    if (comment.Shape.Width > 400)
                    {
                        var area = comment.Shape.Width * comment.Shape.Height;
                        comment.Shape.Width = 400;
                        comment.Shape.Height = area / 400;
                    }
                    if (!populatedCells.ContainsKey(moreCell.Row))
                    {
                        populatedCells.Add(moreCell.Row, new List<int>());
                    }
                    populatedCells[moreCell.Row].Add(moreCell.Column);
                }
            }
        }

        /// <summary>
        /// Draws a continuous border in the item's border color and thickness. This is skipped when
        /// the border color is fully transparent, or for timed single-day items under the
        /// background-only option. A cell that already has that color and style is left as it is.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0 &&
                (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay))
            {
                try
                {
                    var borderColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                    if (cell.Borders.Color != borderColor || (
                        cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString()))
                    {
                        // Conditional formats are removed before the border is written, so they
                        // cannot override the new border.
                        cell.FormatConditions.Delete();
                        cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                        cell.Borders.Color = borderColor;
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch
                {
                    // Don't let a failed cell border stop the rest of the process.
                }
            }
        }

        /// <summary>
        /// Writes either the week number for the week starting at currentDate or its seven-day
        /// range, such as "Jan 1 - Jan 7". Orientation 0 lays the week number horizontally.
        /// </summary>
        private void UpdateWeekHeader(DateTime currentDate, Range weekHeaderCell, DayOfWeek firstDayOfWeek)
        {
            if (_showWeekNumbers)
            {
                var number = CalendarUtils.GetWeekNumber(currentDate, firstDayOfWeek);
                weekHeaderCell.Value = number;
                weekHeaderCell.Orientation = 0;
            }
            else
            {
                weekHeaderCell.Value = currentDate.ToString("MMM d") + " - " + currentDate.AddDays(6).ToString("MMM d");
            }
        }

        /// <summary>
        /// Measures the item's wrapped text on the hidden test cell at the cell's width. When the
        /// text is taller, the cell is merged downward over enough rows. It never grows past the
        /// day's last allowed row or into a row already used in its columns. It returns the range
        /// that was possibly enlarged.
        /// </summary>
        private Range WrapCellText(Workbook wb, Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells,
            ScheduleItemCell calendarCell, Range cell, Range resolvedDateRange, int startCol, int endCol, bool isLastItemOnDate)
        {
            if (_wrapText && cell != null && cell.Value != null && resolvedDateRange != null)
            {
                testCell.Value = calendarCell.Text;

                if (_overrideFontSize.HasValue)
                {
                    testCell.Font.Size = _overrideFontSize.Value;
                }
                else if (calendarCell.Appearance.FontSize > 1)
                {
                    testCell.Font.Size = calendarCell.Appearance.FontSize;
                }

                if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
                {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }

                var mergedColumns = cell.Columns.Count;
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                ExcelUtils.FormatCellText(testCell);

                // A multi-column range whose columns differ in width does not report a double
                // ColumnWidth, so the test width is left as it was.
                if (cell.ColumnWidth is double)
                {
                    try
                    {
                        // The estimated width is the column width times the merged column count,
                        // capped at 250, the largest width Excel allows. It then grows by half a
                        // unit until its point width reaches the real cell's.
                        testCell.ColumnWidth = Math.Min(cell.ColumnWidth * mergedColumns, 250);
                        while (testCell.Width < cell.Width && testCell.ColumnWidth < 250)
                        {
                            testCell.ColumnWidth += 0.5;
                        }
                    }
                    catch
                    {
                        // Don't let a column width exception prevent us from wrapping the test cell text.
                        // It'll just mean that we over-estimate the height for the label.
                    }
                }
                testCell.WrapText = true;
                // Autofitting the test row gives the height the wrapped text needs at this width.
                testCell.EntireRow.AutoFit();
                var height = (double)testCell.Height;
                var cellHeight = (double)cell.Height;
                if (height > cellHeight)
                {
                    var rowsNeeded = (height / cellHeight);
                    // The rows needed are rounded up only when the fractional part exceeds
                    // ExcelUtils.WRAP_FUDGE_FACTOR, otherwise down. One row is then subtracted for
                    // the row the cell already takes. A ratio of 2.6 gives 2 extra rows when
                    // rounded up, and 1 when rounded down.
                    var rowsToAdd = Convert.ToInt32(rowsNeeded - Math.Truncate(rowsNeeded) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(rowsNeeded) : Math.Floor(rowsNeeded)) - 1;
                    var maxRow = resolvedDateRange.Row + _maxRowsPerDay;
                    var foundEarlierConflict = false;
                    // The last item on a date may also take the overflow row, since no later item
                    // for that date will need it.
                    if (isLastItemOnDate)
                    {
                        maxRow++;
                    }
                    if (cell.Row + rowsToAdd > maxRow)
                    {
                        rowsToAdd = maxRow - cell.Row;
                        foundEarlierConflict = true;
                    }
                    // Stops at the first row where any column in the segment's span is already
                    // used, and keeps only the rows above it. Lowering rowsToAdd also ends this
                    // outer loop.
                    for (int i = cell.Row + 1; i <= cell.Row + rowsToAdd; i++)
                    {
                        if (populatedCells.ContainsKey(i))
                        {
                            for (int j = startCol; j <= endCol; j++)
                            {
                                if (populatedCells[i].Contains(j))
                                {
                                    rowsToAdd = i - cell.Row - 1;
                                    foundEarlierConflict = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The added rows are reserved for every column in the span before merging, so
                    // later items and condensing see them as used.
                    if (rowsToAdd > 0)
                    {
                        for (int i = cell.Row + 1; i <= cell.Row + rowsToAdd; i++)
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
                        Range endRange = ws.Cells[cell.Row + rowsToAdd, endCol];
                        cell = ws.Range[cell, endRange];
                        cell.UnMerge();
                        cell.Merge();
                        UpdateBorder(calendarCell, cell);

                    }
                    // Text that could not get all the rows it needed is aligned to the top, so its
                    // beginning stays visible.
                    if (foundEarlierConflict)
                    {
                        cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                }
            }
            return cell;
        }
    }
}
