/*
 * Builds a weekdays-only monthly calendar in an Excel workbook from a one-sheet template. The
 * constructor declares the user options and the named-cell rules the template sheet must meet.
 * Generate copies the template once per month, and again while items overflow, writes
 * Monday-to-Friday dates into DayNumber1..27, resizes each week's placeholder rows and lays
 * schedule items into them. PopulateItems places each item through FindAvailableCell, formats it
 * with PopulateCell and UpdateBorder, and grows it downward with WrapCellText; all of them share a
 * populatedCells map of row to occupied columns, which CondenseUnusedRows later reads. Option
 * values are copied into instance fields at the start of Generate, and the helper methods read
 * those fields, so they only behave as intended when called from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Addins.Templates.MonthWeekdaysTemplate
{
    /// <summary>
    /// Exported through MEF as an ITemplate whose Style metadata is the same string as STYLE, which
    /// is also passed to the base constructor.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Month - Weekdays Only")]
    public class MonthWeekdaysTemplate : TemplateBase
    {
        private static string STYLE = "Month - Weekdays Only";

        /// <summary>
        /// Each label is shown to the user and is also the key passed to GetTemplateOption.
        /// Combo-box selections are compared against the choice strings below, so changing one of
        /// those strings changes which branch Generate takes.
        /// </summary>
        private static string OPTION_CLIP_ITEMS = "Clip items in alternate months";
        private static string OPTION_CONDENSE_UNUSED_ROWS = "Condense unused rows";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_MAX_ROWS_PER_DAY = "Max rows per day:";
        private static string OPTION_MIN_ROWS_PER_DAY = "Min rows per day:";
        private static string OPTION_NUMBER_OF_MONTHS = "Number of months:";
        private static string OPTION_OVERFLOW = "If an item doesn't fit:";
        private static string OPTION_OVERFLOW_ADD_PAGES = "Overflow to additional page";
        private static string OPTION_OVERFLOW_N_MORE = "Show \"+ More\" indicator";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static string OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
        private static string OPTION_SORT_BY_STARTING_TIME = "Starting time";
        private static string OPTION_SORT_BY_CALENDAR_DATA_SOURCE = "Calendar data source";
        private static string OPTION_SORT_ORDER = "Item sort order:";
        private static string OPTION_START_AT_CURRENT_MONTH = "Current month";
        private static string OPTION_START_AT_NEXT_MONTH = "Next month";
        private static string OPTION_START_AT_SELECTED_MONTH = "Selected month";
        private static string OPTION_START_MONTH_AND_YEAR = "Start month:";
        private static string OPTION_START_OUTPUT_AT = "Start output at:";
        private static string OPTION_TEXT_BEHAVIOR = "Text behavior:";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_USE_BOLD_TITLES = "Use bold text for item titles";

        /// <summary>
        /// These defaults are overwritten from the options at the start of every Generate call; the
        /// helper methods read the fields, not the options.
        /// </summary>
        private bool _boldTimeText = true;
        private bool _boldTitleText = false;
        private bool _clipItemsInAlternateMonths = true;
        private bool _condenseUnusedRows = false;
        private bool _overflowToAdditionalPage = false;
        /// <summary>
        /// Null keeps each item's own font size; it is set only when the font-size option parses as
        /// an integer.
        /// </summary>
        private int? _overrideFontSize = null;
        /// <summary>
        /// Generate stores the option value minus one. During generation this is the number of
        /// placeholder rows below a date row that ordinary items may use, and the row after them is
        /// the "+ More" row.
        /// </summary>
        private int _maxRowsPerDay = 8;
        /// <summary>
        /// Unlike the maximum, this is stored exactly as entered; CondenseUnusedRows keeps every
        /// row that lies fewer than this many rows below its date row.
        /// </summary>
        private int _minRowsPerDay = 4;
        private bool _onlyUseBackgroundForAllDayItems = true;
        /// <summary>
        /// Generate sets this true at its start, and WrapCellText sets it false once any item is
        /// merged over extra rows. Nothing resets it within a run, so after that the second
        /// FitToPage call in Generate is skipped for every later month.
        /// </summary>
        private bool _resizeColumns = true;
        private bool _showDescription = false;
        private bool _showEndTime = false;
        private bool _showLocation = true;
        private bool _showStartTime = true;
        private bool _showTooltips = false;
        private bool _shrinkText = false;
        private bool _wrapText = true;
        private TimeFormat _timeFormat = TimeFormat.Standard;

        /// <summary>
        /// Declares the options with their defaults and the naming rules for the template sheet;
        /// Generate reads the options back using the same labels.
        /// </summary>
        public MonthWeekdaysTemplate() : base(STYLE)
        {
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_START_OUTPUT_AT, OPTION_START_AT_CURRENT_MONTH,
                new[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH, OPTION_START_AT_SELECTED_MONTH }, true));
            // Defaults to the first day of the current month. Its last two arguments name the
            // start-output option and its "Selected month" choice, and Generate reads this value
            // only when that choice is selected.
            TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR, new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1), true, OPTION_START_OUTPUT_AT, OPTION_START_AT_SELECTED_MONTH));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_MONTHS, 1, 1, 60, true));

            // Several options end with another option's label and a value, which relates them to
            // that option. Generate mirrors one such pairing itself: bold titles are honoured only
            // while descriptions are shown.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MIN_ROWS_PER_DAY, 4, 1, 60, true, OPTION_CONDENSE_UNUSED_ROWS, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ROWS_PER_DAY, 8, 1, 60, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true));
            // The first choice is a label rather than a size. Generate treats anything that fails
            // int.TryParse as no override, so only the numeric choices set _overrideFontSize.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_SORT_ORDER, OPTION_SORT_BY_STARTING_TIME,
                new[] { OPTION_SORT_BY_STARTING_TIME, OPTION_SORT_BY_CALENDAR_DATA_SOURCE }, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_OVERFLOW, OPTION_OVERFLOW_N_MORE,
                new[] { OPTION_OVERFLOW_N_MORE, OPTION_OVERFLOW_ADD_PAGES }, true));

            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false, true, OPTION_SHOW_TOOLTIPS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false, true, OPTION_SHOW_DESCRIPTION, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLES, false, true, OPTION_SHOW_DESCRIPTION, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CONDENSE_UNUSED_ROWS, false, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CLIP_ITEMS, true, true));

            // The sheet must define Year, Month, DayName1..5 and DayNumber1..27. The 27 day cells
            // hold five full Monday-to-Friday weeks plus the Monday and Tuesday of a sixth week.
            ValidationRules.Add(new NamedCellValidation("Year", "This name is used to determine where the year number should be placed."));
            ValidationRules.Add(new NamedCellValidation("Month", "This name is used to determine where the month name should be placed."));

            for (int x = 1; x <= 5; x++)
                ValidationRules.Add(new NamedCellValidation("DayName" + x.ToString(), "This name is used to determine where a day-of-week name should be placed."));

            for (int x = 1; x <= 27; x++)
                ValidationRules.Add(new NamedCellValidation("DayNumber" + x.ToString(), "This name is used to determine where a day number should be placed."));

            var cellNamesMessage = "The month template consists of 6 week rows. The cell names are used to determine which row and column should be used for each date, and must be defined in the correct order. Also, each date needs at least 3 placeholder rows.";

            // Pairs DayNumber1..21 with the cell five positions later, which is the same weekday
            // one week on. The argument 3 matches the message's demand for at least three
            // placeholder rows per date.
            for (int x = 1; x <= 21; x++)
                ValidationRules.Add(new CellOffsetValidation("DayNumber" + x.ToString(), 3, Direction.Below, "DayNumber" + (x + 5).ToString(), cellNamesMessage));

            // These loops check left-to-right order within each week row: 1-5, 6-10, 11-15, 16-20,
            // 21-25, and then 26-27. No rule links the last cell of one row to the first cell of
            // the next.
            for (int x = 01; x < 05; x++)
                ValidationRules.Add(new CellPositionValidation("DayNumber" + x.ToString(), Direction.Right, new [] { "DayNumber" + (x + 1).ToString() }, cellNamesMessage));
            for (int x = 06; x < 10; x++)
                ValidationRules.Add(new CellPositionValidation("DayNumber" + x.ToString(), Direction.Right, new[] { "DayNumber" + (x + 1).ToString() }, cellNamesMessage));
            for (int x = 11; x < 15; x++)
                ValidationRules.Add(new CellPositionValidation("DayNumber" + x.ToString(), Direction.Right, new[] { "DayNumber" + (x + 1).ToString() }, cellNamesMessage));
            for (int x = 16; x < 20; x++)
                ValidationRules.Add(new CellPositionValidation("DayNumber" + x.ToString(), Direction.Right, new[] { "DayNumber" + (x + 1).ToString() }, cellNamesMessage));
            for (int x = 21; x < 25; x++)
                ValidationRules.Add(new CellPositionValidation("DayNumber" + x.ToString(), Direction.Right, new[] { "DayNumber" + (x + 1).ToString() }, cellNamesMessage));
            ValidationRules.Add(new CellPositionValidation("DayNumber26", Direction.Right, new[] { "DayNumber27" }, cellNamesMessage));
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire Month template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0f;
            WordOptions.CellPaddingBottomPts = 0f;
            WordOptions.CellPaddingLeftPts = 2f;
            WordOptions.CellPaddingRightPts = 2f;
        }

        public override Image Icon => Properties.Resources.monthweekdays;

        /// <summary>
        /// Reads the options into fields, loads calendar data, then loops over the months, building
        /// one sheet per month plus extra sheets for the same month while items overflow. Any
        /// exception is shown through FormError instead of being rethrown, and the static grouping
        /// flag is reset in every case.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                var culture = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                // The default start is the first of the current month. "Next month" adds one
                // month, and "Selected month" uses the picked date unchanged.
                var startDate = new System.DateTime(System.DateTime.Today.Year, System.DateTime.Today.Month, 1);
                var startOutputAt = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
                if (startOutputAt == OPTION_START_AT_NEXT_MONTH)
                    startDate = startDate.AddMonths(1);
                else if (startOutputAt == OPTION_START_AT_SELECTED_MONTH)
                    startDate = (System.DateTime)GetTemplateOption(OPTION_START_MONTH_AND_YEAR);

                var monthCount = System.Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));

                // Last day shown across all months. Example: a March 1 start with 3 months gives
                // June 1 minus one day, which is May 31.
                var lastVisibleDate = startDate.AddMonths(monthCount).AddDays(-1);
                var currentVisibleDate = startDate;
                // The last day of the month. Example: a start of March 1 gives March 31.
                var currentEndOfMonth = startDate.AddMonths(1).AddDays(-1);
                // This is a static property, so the setting reaches beyond this instance until the
                // finally block sets it back to false.
                ScheduleItemComparer.GroupByCalendarDataSource = GetTemplateOption(OPTION_SORT_ORDER).ToString() == OPTION_SORT_BY_CALENDAR_DATA_SOURCE;
                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                _onlyUseBackgroundForAllDayItems = System.Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                _showStartTime = System.Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                _showEndTime = System.Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                _boldTimeText = System.Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                _showLocation = System.Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                _showDescription = System.Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                _showTooltips = System.Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
                // Bold titles apply only while descriptions are shown, whatever the bold-titles
                // checkbox says.
                _boldTitleText = _showDescription && System.Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLES));
                _minRowsPerDay = System.Convert.ToInt32(GetTemplateOption(OPTION_MIN_ROWS_PER_DAY));
                _maxRowsPerDay = System.Convert.ToInt32(GetTemplateOption(OPTION_MAX_ROWS_PER_DAY)) - 1; // -1 because first row is the one w/ the date on it
                _condenseUnusedRows = System.Convert.ToBoolean(GetTemplateOption(OPTION_CONDENSE_UNUSED_ROWS));
                // Wrap and shrink come from one combo box, so at most one of them is true; "Don't
                // wrap text" leaves both false.
                _wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                _shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                _clipItemsInAlternateMonths = System.Convert.ToBoolean(GetTemplateOption(OPTION_CLIP_ITEMS));
                _overflowToAdditionalPage = (GetTemplateOption(OPTION_OVERFLOW).ToString() == OPTION_OVERFLOW_ADD_PAGES);
                // Reset for each run because WrapCellText may have cleared it during an earlier
                // run.
                _resizeColumns = true;

                int overrideFontSize;
                // "Use default" does not parse and leaves no override; a numeric choice such as 10
                // becomes the override size.
                if (int.TryParse(System.Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out overrideFontSize))
                    _overrideFontSize = overrideFontSize;
                else
                    _overrideFontSize = null;

                // Weeks always start on Monday here. The day-name switch and the week-start search
                // both follow this value, and the date walks that jump from Saturday to Monday
                // depend on it.
                System.DayOfWeek workStart = System.DayOfWeek.Monday;
                // Progress share per month. With clipping, data for the whole range is loaded once
                // (to 50, then 60) and monthCount steps of 40/monthCount reach 100. Without
                // clipping, each month takes two steps of 80/(2*monthCount) starting from 20,
                // which also ends at 100; for example, 4 months give 10 per step.
                var monthIncrement = (40.0 / monthCount);

                if (_clipItemsInAlternateMonths)
                {
                    status.StartOperation("Retrieving data from calendar sources...", 50);
                    // When clipping, one Initialize call covers startDate through lastVisibleDate.
                    // Without clipping, each month loads its own range later, because its sheet
                    // also shows days of the neighbouring months.
                    calendars.Initialize(startDate, lastVisibleDate, status);
                    status.EndOperation();
                    status.StartOperation("Preparing output...", 60);
                }
                else
                {
                    monthIncrement = 80.0 / (2 * monthCount);
                    status.StartOperation("Preparing output...", 20);
                }

                string monthNameFormat = "MMM";

                // Adds the year to sheet names when the run crosses into another calendar year, so
                // that the same month in two years does not produce the same sheet name.
                if (startDate.Year != lastVisibleDate.Year)
                    monthNameFormat = "MMM yyyy";

                var startSheet = workbook.Sheets[1] as Worksheet;
                // The loop looks up names on each copied sheet's own Names collection, so the
                // template's names have to be scoped to the template sheet before it is copied.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, startSheet);
                Worksheet newSheet = startSheet;
                Worksheet firstSheet = null;

                // A hidden scratch sheet is appended at the end. WrapCellText uses its A1 cell to
                // measure how tall an item's wrapped text would be, and the sheet is deleted after
                // the loop.
                var testSheet = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]) as Worksheet;
                testSheet.Visible = XlSheetVisibility.xlSheetHidden;
                Range testCell = testSheet.Cells[1, 1];
                if (_wrapText)
                    ExcelUtils.UpdateNormalStyle(workbook, startSheet, _overrideFontSize, calendars);

                currentVisibleDate = startDate;
                currentEndOfMonth = currentVisibleDate.AddMonths(1).AddDays(-1);

                status.EndOperation();
                var monthNum = 1;
                var currentMonthIteration = 1;
                List<IScheduleItem> itemsForLegend = null;
                List<IScheduleItem> overflowItems = new List<IScheduleItem>();
                // Each pass builds one sheet. monthNum advances only when a pass leaves no
                // overflow items; otherwise the same month is built again from those items on
                // another sheet, numbered (2), (3) and so on.
                while (monthNum <= monthCount)
                {
                    // A new progress step starts only for a month's first sheet, not for its
                    // overflow sheets.
                    if (overflowItems.Count == 0)
                        status.StartOperation("Processing " + currentVisibleDate.ToString("MMMM yyyy") + "...", status.PercentComplete + monthIncrement);

                    // The template is copied after the most recent generated sheet, so the copy
                    // lands at newSheet.Index + 1 and the months stay in order.
                    startSheet.Copy(Type.Missing, newSheet);

                    var newWorksheet = workbook.Sheets[newSheet.Index + 1] as Worksheet;
                    var worksheetName = currentVisibleDate.ToString(monthNameFormat);
                    if (currentMonthIteration > 1)
                        worksheetName += " (" + currentMonthIteration.ToString() + ")";

                    ExcelUtils.SetWorkSheetName(workbook, newWorksheet, worksheetName);
                    newSheet = newWorksheet;

                    var names = newWorksheet.Names;
                    // Month receives the culture's full month name, and Year receives the number.
                    names.Item("Month", Type.Missing, Type.Missing).RefersToRange.set_Value(Type.Missing, culture.GetMonthName(currentVisibleDate.Month));
                    names.Item("Year", Type.Missing, Type.Missing).RefersToRange.set_Value(Type.Missing, currentVisibleDate.Year);

                    if (firstSheet == null)
                        firstSheet = newWorksheet;

                    var oldDayNameList = new[]
                    {
                        culture.GetDayName(System.DayOfWeek.Sunday),
                        culture.GetDayName(System.DayOfWeek.Monday),
                        culture.GetDayName(System.DayOfWeek.Tuesday),
                        culture.GetDayName(System.DayOfWeek.Wednesday),
                        culture.GetDayName(System.DayOfWeek.Thursday),
                        culture.GetDayName(System.DayOfWeek.Friday),
                        culture.GetDayName(System.DayOfWeek.Saturday)
                    };

                    string[] dayNameList;

                    // With workStart set to Monday this gives a Monday-first list, and only its
                    // first five names (Monday to Friday) are written.
                    switch (workStart)
                    {
                        case System.DayOfWeek.Monday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Monday),
                                culture.GetDayName(System.DayOfWeek.Tuesday),
                                culture.GetDayName(System.DayOfWeek.Wednesday),
                                culture.GetDayName(System.DayOfWeek.Thursday),
                                culture.GetDayName(System.DayOfWeek.Friday),
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday)
                            };
                            break;
                        case System.DayOfWeek.Tuesday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Tuesday),
                                culture.GetDayName(System.DayOfWeek.Wednesday),
                                culture.GetDayName(System.DayOfWeek.Thursday),
                                culture.GetDayName(System.DayOfWeek.Friday),
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday),
                                culture.GetDayName(System.DayOfWeek.Monday)
                            };
                            break;
                        case System.DayOfWeek.Wednesday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Wednesday),
                                culture.GetDayName(System.DayOfWeek.Thursday),
                                culture.GetDayName(System.DayOfWeek.Friday),
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday),
                                culture.GetDayName(System.DayOfWeek.Monday),
                                culture.GetDayName(System.DayOfWeek.Tuesday)
                            };
                            break;
                        case System.DayOfWeek.Thursday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Thursday),
                                culture.GetDayName(System.DayOfWeek.Friday),
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday),
                                culture.GetDayName(System.DayOfWeek.Monday),
                                culture.GetDayName(System.DayOfWeek.Tuesday),
                                culture.GetDayName(System.DayOfWeek.Wednesday)
                            };
                            break;
                        case System.DayOfWeek.Friday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Friday),
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday),
                                culture.GetDayName(System.DayOfWeek.Monday),
                                culture.GetDayName(System.DayOfWeek.Tuesday),
                                culture.GetDayName(System.DayOfWeek.Wednesday),
                                culture.GetDayName(System.DayOfWeek.Thursday)
                            };
                            break;
                        case System.DayOfWeek.Saturday:
                            dayNameList = new[]
                            {
                                culture.GetDayName(System.DayOfWeek.Saturday),
                                culture.GetDayName(System.DayOfWeek.Sunday),
                                culture.GetDayName(System.DayOfWeek.Monday),
                                culture.GetDayName(System.DayOfWeek.Tuesday),
                                culture.GetDayName(System.DayOfWeek.Wednesday),
                                culture.GetDayName(System.DayOfWeek.Thursday),
                                culture.GetDayName(System.DayOfWeek.Friday)
                            };
                            break;
                        default:
                            dayNameList = oldDayNameList;
                            break;
                    }

                    for (int x = 1; x <= 5; x++)
                    {
                        var name = "DayName" + x.ToString();
                        if (names.Item(name, Type.Missing, Type.Missing) != null)
                            names.Item(name, Type.Missing, Type.Missing).RefersToRange.set_Value(Type.Missing, dayNameList[x - 1]);
                    }

                    // Moves back to the Monday on or before the first of the month. Example: if
                    // the 1st is a Thursday, three steps back reach Monday; if it is a Saturday,
                    // five steps back reach the Monday before it.
                    var weekStartDate = currentVisibleDate;
                    while (weekStartDate.DayOfWeek != workStart)
                        weekStartDate = weekStartDate.AddDays(-1);

                    var dayNumber = weekStartDate;
                    var dateToNameMap = new Dictionary<System.DateTime, Name>();
                    var firstUsedRowsToSkip = new List<int>();
                    // Walks the 27 day names, writing consecutive weekdays starting from that
                    // Monday. It records each date's Name for placing items, and each distinct row
                    // holding day numbers; those rows are the date rows that head the week blocks.
                    for (int x = 1; x <= 27; x++)
                    {
                        var dayName = "DayNumber" + x.ToString();

                        var namedCell = names.Item(dayName, Type.Missing, Type.Missing);
                        if (namedCell != null)
                        {
                            var range = namedCell.RefersToRange;
                            if (range != null)
                            {
                                range.set_Value(Type.Missing, dayNumber);
                                // Dates of the neighbouring months at either end are mapped as
                                // well, so they can receive items when clipping is off.
                                dateToNameMap.Add(dayNumber, namedCell);
                            }

                            if (!firstUsedRowsToSkip.Contains(range.Row))
                                firstUsedRowsToSkip.Add(range.Row);
                        }

                        dayNumber = dayNumber.AddDays(1);
                        // The day after a Friday is Saturday, so adding two more days lands on
                        // Monday. Example: Friday the 5th is followed by Monday the 8th.
                        if (dayNumber.DayOfWeek == System.DayOfWeek.Saturday)
                            dayNumber = dayNumber.AddDays(2);
                    }

                    // For each date row, counts the rows down to the next date row, or past the
                    // last used row, and stores that count minus one. Example: a date row at 10
                    // with the next date row at 14 has placeholders 11 to 13; the walk ends with
                    // rowOffset 4 and stores 2.
                    var maxRowsMap = new Dictionary<int, int>();
                    var lastRow = newWorksheet.UsedRange[newWorksheet.UsedRange.Rows.Count, 1].Row;
                    for (int x = 0; x < firstUsedRowsToSkip.Count; x++)
                    {
                        var currentRow = firstUsedRowsToSkip[x] + 1;

                        int rowOffset = 1;
                        while (currentRow <= lastRow)
                        {
                            if (firstUsedRowsToSkip.Contains(currentRow))
                                break;

                            rowOffset++;
                            currentRow += 1;
                        }

                        maxRowsMap.Add(firstUsedRowsToSkip[x], rowOffset - 2);
                    }

                    // Blocks are adjusted from the bottom up, so rows inserted or deleted below
                    // one date row never shift a date row that is still to be processed.
                    firstUsedRowsToSkip.Sort();
                    for (int x = firstUsedRowsToSkip.Count - 1; x >= 0; x--)
                    {
                        // Brings each block to _maxRowsPerDay + 1 placeholder rows. Example: a max
                        // option of 8 is stored as 7; a block storing 2 gets offset 5, so rows
                        // date+2 through date+6 are inserted, turning 3 placeholders into 8.
                        var offset = _maxRowsPerDay - maxRowsMap[firstUsedRowsToSkip[x]];
                        if (offset > 0)
                        {
                            var cellToInsertBeforeObj = newWorksheet.Cells[firstUsedRowsToSkip[x] + 2, 1];
                            var cellToInsertAfterObj = newWorksheet.Cells[firstUsedRowsToSkip[x] + (offset) + 1, 1];
                            newWorksheet.Range[cellToInsertBeforeObj.EntireRow, cellToInsertAfterObj.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                        }
                        else if (offset < 0)
                        {
                            // Example: a max option of 4 (stored as 3) with a block storing 7
                            // gives offset -4, so rows date+1 through date+4 are deleted, leaving
                            // 4 placeholders.
                            var cellToDeleteBeforeObj = newWorksheet.Cells[firstUsedRowsToSkip[x] + 1, 1];
                            var cellToDeleteAfterObj = newWorksheet.Cells[firstUsedRowsToSkip[x] - (offset), 1];
                            newWorksheet.Range[cellToDeleteBeforeObj.EntireRow, cellToDeleteAfterObj.EntireRow].Delete(XlDeleteShiftDirection.xlShiftUp);
                        }
                    }

                    // When no condensing will follow, the sheet is fitted to the page now, before
                    // any items go in. Otherwise the only fitting is the later call, and that call
                    // depends on _resizeColumns.
                    if (!_condenseUnusedRows || (_minRowsPerDay == _maxRowsPerDay))
                        ExcelUtils.FitToPage(newWorksheet);

                    // fill calendar data
                    var finalDate = dayNumber.AddDays(-1);
                    // populatedCells maps a row number to the columns already taken in that row.
                    // PopulateItems and WrapCellText add to it, FindAvailableCell and WrapCellText
                    // skip what it lists, and CondenseUnusedRows keeps any row that appears in it.
                    var populatedCells = new Dictionary<int, List<int>>();

                    // Leftover items from the previous sheet become this sheet's whole item list.
                    // They are copied and sorted before overflowItems is cleared, because
                    // PopulateItems refills overflowItems with whatever still does not fit.
                    if (overflowItems.Count > 0)
                    {
                        itemsForLegend = new List<IScheduleItem>();
                        foreach (var item in overflowItems)
                            itemsForLegend.Add(item);

                        itemsForLegend.Sort();

                        overflowItems.Clear();
                    }
                    else if (_clipItemsInAlternateMonths)
                        itemsForLegend = calendars.GetItemsInRange(currentVisibleDate, currentEndOfMonth.AddMinutes(1439), true, true, true, false);
                    else
                    {
                        // finalDate is the date in DayNumber27, the Tuesday of the sixth week.
                        // Adding 1439 minutes reaches 23:59 of that day, so every date the sheet
                        // shows is loaded.
                        calendars.Initialize(weekStartDate, finalDate.AddMinutes(1439), status);
                        itemsForLegend = calendars.GetItemsInRange(weekStartDate, finalDate.AddMinutes(1439), true, true, true, false);
                        status.EndOperation();
                        status.StartOperation("Processing " + currentVisibleDate.ToString("MMMM yyyy") + "...", status.PercentComplete + monthIncrement);
                    }

                    // currentVisibleDate and currentEndOfMonth bound the clipping inside
                    // PopulateItems. itemsForLegend is both the list of items to place and the
                    // list the legend shows.
                    PopulateItems(workbook, newWorksheet, testCell, currentVisibleDate, currentEndOfMonth, dateToNameMap, populatedCells, itemsForLegend, overflowItems);

                    // Compares the raw minimum with the reduced maximum. Example: a minimum of 4
                    // with a max option of 8 (stored as 7) runs the condensing.
                    if (_condenseUnusedRows && (_minRowsPerDay < _maxRowsPerDay))
                        CondenseUnusedRows(newWorksheet, dateToNameMap, populatedCells);

                    if (_resizeColumns)
                        ExcelUtils.FitToPage(newWorksheet);

                    ExcelUtils.InsertLegend(names, workbook, itemsForLegend);
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, currentVisibleDate);

                    // With no leftovers the next month starts. Otherwise the month repeats, and on
                    // its first repeat the sheet just built is renamed with (1) to match the (2),
                    // (3) names of the sheets that follow.
                    if (overflowItems.Count == 0)
                    {
                        currentVisibleDate = currentVisibleDate.AddMonths(1);
                        currentEndOfMonth = currentVisibleDate.AddMonths(1).AddDays(-1);
                        monthNum++;
                        currentMonthIteration = 1;
                    }
                    else
                    {
                        if (currentMonthIteration == 1)
                        {
                            worksheetName = string.Format("{0} ({1})", currentVisibleDate.ToString(monthNameFormat), currentMonthIteration);
                            ExcelUtils.SetWorkSheetName(workbook, newWorksheet, worksheetName);
                        }

                        currentMonthIteration++;
                    }
                }

                // The template and scratch sheets are removed only after every month is built,
                // because each pass copies the template.
                startSheet.Delete();
                testSheet.Delete();

                if (firstSheet != null)
                    firstSheet.Activate();
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
            finally
            {
                // Runs even after an error, so later sorts are not left grouped by data source.
                ScheduleItemComparer.GroupByCalendarDataSource = false;
            }
        }

        /// <summary>
        /// Deletes empty placeholder rows from the bottom of the sheet upward. It keeps date rows,
        /// any row listed in populatedCells, the row just above each date row, and every row fewer
        /// than _minRowsPerDay below its date row. Working upward means each deletion only shifts
        /// rows already checked, so row numbers in populatedCells and the date-row list stay
        /// correct for the rows still ahead. It needs at least one date row, because the walk stops
        /// at the topmost one.
        /// </summary>
        private void CondenseUnusedRows(Worksheet ws, System.Collections.Generic.Dictionary<System.DateTime, Name> dayNameCells, System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> populatedCells)
        {
            System.Collections.Generic.List<int> dayNameCellLocation = new System.Collections.Generic.List<int>();

            foreach (Name dayNameCell in dayNameCells.Values)
            {
                var row = dayNameCell.RefersToRange;
                if (row != null && !dayNameCellLocation.Contains(row.Row))
                    dayNameCellLocation.Add(row.Row);
            }

            dayNameCellLocation.Sort();

            int lastUsedRow = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row;
            // Starts one row above the last used row, so the very last row is never deleted.
            for (int currentRow = lastUsedRow - 1; currentRow > dayNameCellLocation[0]; currentRow--)
            {
                if ((!populatedCells.ContainsKey(currentRow)) && (!dayNameCellLocation.Contains(currentRow)) && (!dayNameCellLocation.Contains(currentRow + 1)))
                {
                    // counter is the distance to the nearest date row above. Example: with a date
                    // row at 10 and a minimum of 4, rows 11 to 13 give 1 to 3 and are kept, while
                    // an empty row 14 gives 4 and is deleted.
                    int counter = 0;
                    int inner_currentRow = currentRow;
                    while (inner_currentRow >= 1)
                    {
                        if (dayNameCellLocation.Contains(inner_currentRow))
                            break;

                        inner_currentRow--;
                        counter++;
                    }

                    if (counter >= _minRowsPerDay)
                        ((Range)ws.Cells[currentRow, 1]).EntireRow.Delete(Type.Missing);
                }
            }
        }

        /// <summary>
        /// Finds the first free cell below a date's row in that date's column. It tries row
        /// date+offset for offsets up to maxRows, skipping any cell whose column is listed in
        /// populatedCells for its row. dateToKnownOffsetMap remembers the next offset to try, so
        /// later items on the same date resume below the last cell found. Returns null when the
        /// date has no day cell on the sheet or every allowed row is taken. Example: date row 10
        /// with row 11 held by a multi-day item returns row 12 and leaves the offset at 3.
        /// </summary>
        private Range FindAvailableCell(Worksheet ws, Names names, Dictionary<System.DateTime, Name> dateToNameMap, Dictionary<System.DateTime, int> dateToKnownOffsetMap, Dictionary<int, List<int>> populatedCells, System.DateTime date, int maxRows)
        {
            Range nextCell = null;
            if (dateToNameMap.ContainsKey(date))
            {
                Range startingCell = dateToNameMap[date].RefersToRange;
                var knownOffset = 1;
                if (dateToKnownOffsetMap.ContainsKey(date))
                    knownOffset = dateToKnownOffsetMap[date];

                var currentRow = startingCell.Row;
                var column = startingCell.Column;

                while (nextCell == null && knownOffset <= maxRows)
                {
                    currentRow = startingCell.Row + knownOffset;
                    if (!populatedCells.ContainsKey(currentRow) || !populatedCells[currentRow].Contains(column))
                        nextCell = ws.Cells[currentRow, column];

                    // Advances even when a cell was found, so the stored offset always points past
                    // the row just returned.
                    knownOffset++;

                    if (!dateToKnownOffsetMap.ContainsKey(date))
                        dateToKnownOffsetMap.Add(date, knownOffset);
                    else
                        dateToKnownOffsetMap[date] = knownOffset;
                }
            }

            return nextCell;
        }

        /// <summary>
        /// Writes one item's text and appearance into a cell or merged range: font, colours chosen
        /// by whether the item gets a filled background, alignment, border, an optional tooltip
        /// comment, and the text wrapping mode.
        /// </summary>
        private void PopulateCell(ScheduleItemCell calendarCell, Range cell)
        {
            cell.set_Value(Type.Missing, calendarCell.Text);

            // The override size wins over the item's size; an item size of 1 or less leaves the
            // cell's current size.
            if (_overrideFontSize.HasValue)
                cell.Font.Size = _overrideFontSize.Value;
            else if (calendarCell.Appearance.FontSize > 1)
                cell.Font.Size = calendarCell.Appearance.FontSize;

            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                cell.Font.Name = calendarCell.Appearance.FontName;

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;

            ExcelUtils.FormatCellText(cell);

            // Items that get a fill keep their fore colour; that means every item when the option
            // is off, and otherwise only multi-day and all-day items. Other items get no fill, so
            // their text takes the border colour if it is visible and not white, else the
            // background colour under the same test, else the fore colour.
            if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
                cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            else
            {
                if (calendarCell.Appearance.BorderColor.A > 0)
                {
                    if (calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                    else if (calendarCell.Appearance.BackgroundColor.A > 0)
                    {
                        if (calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                        else
                            cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                    }
                    else
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                }
                else if (calendarCell.Appearance.BackgroundColor.A > 0)
                {
                    if (calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                    else
                        cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                }
                else
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            }

            // Alignment values other than these three leave the cell's existing alignment.
            switch (calendarCell.Appearance.HorizontalAlignment)
            {
                case Interfaces.HorizontalAlignment.Center:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    break;
                case Interfaces.HorizontalAlignment.Left:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    break;
                case Interfaces.HorizontalAlignment.Right:
                    cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    break;
            }

            if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            else
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.Transparent);

            UpdateBorder(calendarCell, cell);

            // The comment is added only when the tooltip says more than the shown text. Existing
            // comments are cleared first, since a cell holds only one comment.
            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
            {
                cell.ClearComments();
                var comment = cell.AddComment(calendarCell.Tooltip);
                comment.Shape.TextFrame.AutoSize = true;

                // Wide comments are reflowed to 400 points while keeping their area. Example: 800
                // by 20 becomes 400 by 40.
                if (comment.Shape.Width > 400)
                {
                    var totalArea = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = totalArea / 400;
                }
            }

            // Exactly one text mode applies, matching the text-behavior choice.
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
        /// Places items in list order. Each item walks its dates, skipping weekends and dates with
        /// no day cell. A run of adjacent columns in one week row becomes a single merged range on
        /// one row, and a jump to a new week row starts a new segment, located again through
        /// FindAvailableCell. When a date has no free row, the item either goes to overflowItems
        /// for another sheet or is collected into that date's "+ More" row. After all items are
        /// placed, each "+ More" row shows its single item or a count with a tooltip.
        /// </summary>
        private void PopulateItems(Workbook wb, Worksheet ws, Range testCell, System.DateTime firstVisibleDate, System.DateTime lastVisibleDate, Dictionary<System.DateTime, Name> dateToNameMap, Dictionary<int, List<int>> populatedCells, List<IScheduleItem> items, List<IScheduleItem> overflowItems)
        {
            var dateToMoreItemsMap = new Dictionary<System.DateTime, MoreItemInfo>();
            var dateToKnownOffsetMap = new Dictionary<System.DateTime, int>();

            var names = ws.Names;

            foreach (var item in items)
            {
                try
                {
                    var calendarCell = new ScheduleItemCell();
                    calendarCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, _showDescription, _showTooltips, false, false, _boldTimeText, _boldTitleText);
                    var startDate = item.StartDateTime.Date;
                    var endDate = item.EndDateTime.Date;

                    // True when no later item in the list spans this item's whole date range;
                    // WrapCellText lets such an item grow into the "+ More" row. The operands are
                    // interface-typed, so == compares references, and only this exact item counts.
                    bool isLastItemOnDate = (items.LastOrDefault(x => x.StartDateTime.Date <= startDate && x.EndDateTime.Date >= endDate) == item);

                    // Keeps the item within the month. Example: an item from the 28th of the
                    // previous month to the 3rd starts on the 1st; an end past the month's last
                    // day becomes 23:59 on that day, so the <= test still includes the last day.
                    if (_clipItemsInAlternateMonths)
                    {
                        if (startDate < firstVisibleDate)
                            startDate = firstVisibleDate;
                        if (endDate > lastVisibleDate)
                            endDate = lastVisibleDate.AddDays(1).AddMinutes(-1);
                    }

                    var currentDate = startDate;

                    Range headCell = null;
                    Name cellName = null;
                    Name startCellName = null;
                    var startCol = -1;
                    var endCol = -1;

                    int cellRow = -1;
                    int previousColumn = -1;
                    while (currentDate <= endDate)
                    {
                        // A Saturday jumps straight to Monday. A Sunday has no day cell and is
                        // passed by the next test one day at a time.
                        if (currentDate.DayOfWeek == System.DayOfWeek.Saturday)
                        {
                            currentDate = currentDate.AddDays(2);
                            continue;
                        }
                        else if (!dateToNameMap.TryGetValue(currentDate, out cellName))
                        {
                            currentDate = currentDate.AddDays(1);
                            continue;
                        }

                        // When the next date's column is not directly to the right of the
                        // previous one, a new week row has started, so a new segment is begun.
                        if (cellName.RefersToRange.Column <= previousColumn || cellName.RefersToRange.Column > previousColumn + 1)
                        {
                            previousColumn = cellName.RefersToRange.Column;
                            cellRow = -1;
                        }

                        var alreadyMerged = false;
                        // A cellRow of -1 marks a new segment. The previous segment, if there is
                        // one, is finished and measured by WrapCellText before a row is searched
                        // for this week.
                        if (cellRow == -1)
                        {
                            if (headCell != null)
                            {
                                WrapCellText(wb, ws, testCell, populatedCells, calendarCell, headCell, startCellName, startCol, endCol, isLastItemOnDate, item, overflowItems, dateToKnownOffsetMap);
                                headCell = null;
                            }

                            startCellName = cellName;

                            // Overflow paging needs no "+ More" row, so one extra row may be used.
                            if (_overflowToAdditionalPage)
                                headCell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, currentDate, _maxRowsPerDay + 1);
                            else
                                headCell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, currentDate, _maxRowsPerDay);

                            if (headCell == null)
                            {
                                if (_overflowToAdditionalPage)
                                {
                                    // The item is deferred to a following page. Its remaining
                                    // dates are still visited, but it is added only once.
                                    if (!overflowItems.Contains(item))
                                        overflowItems.Add(item);
                                    currentDate = currentDate.AddDays(1);
                                    continue;
                                }
                                else
                                {
                                    // Without overflow paging, the item goes to the row just below
                                    // the usable rows, date + _maxRowsPerDay + 1. The first item
                                    // for a date clears that cell and opens a MoreItemInfo, and
                                    // later items are appended to it. The cell is marked taken so
                                    // no other item is placed there.
                                    headCell = ws.Cells[(cellName.RefersToRange.Row + _maxRowsPerDay + 1), cellName.RefersToRange.Column];

                                    if (!dateToMoreItemsMap.ContainsKey(currentDate))
                                    {
                                        headCell.set_Value(Type.Missing, "");
                                        dateToMoreItemsMap.Add(currentDate, new MoreItemInfo(headCell, calendarCell));
                                    }
                                    else
                                        dateToMoreItemsMap[currentDate].Items.Add(calendarCell);

                                    if (!populatedCells.ContainsKey(headCell.Row))
                                        populatedCells.Add(headCell.Row, new List<int>());
                                    populatedCells[headCell.Row].Add(headCell.Column);

                                    currentDate = currentDate.AddDays(1);
                                    continue;
                                }
                            }

                            // previousColumn, startCol and endCol now describe a one-column
                            // segment on headCell's row, and the cell is marked taken.
                            previousColumn = headCell.Column;
                            startCol = previousColumn;
                            endCol = previousColumn;

                            if (!populatedCells.ContainsKey(headCell.Row))
                                populatedCells.Add(headCell.Row, new List<int>());
                            populatedCells[headCell.Row].Add(headCell.Column);
                        }
                        else if (headCell != null)
                        {
                            // Extends the segment one column to the right on the same row: the
                            // range is merged again from startCol to the new column, and its
                            // border is redrawn. alreadyMerged stops the text from being written
                            // again, since a merged range keeps its first cell's content.
                            var nextCol = ws.Cells[headCell.Row, previousColumn + 1];
                            previousColumn += 1;
                            populatedCells[headCell.Row].Add(previousColumn);
                            endCol = previousColumn;
                            headCell = ws.Range[headCell, nextCol];
                            headCell.UnMerge();
                            headCell.Merge(Type.Missing);
                            alreadyMerged = true;

                            UpdateBorder(calendarCell, headCell);
                        }

                        if (headCell == null)
                            break;
                        else
                        {
                            if (!alreadyMerged)
                            {
                                cellRow = headCell.Row;
                                PopulateCell(calendarCell, headCell);
                            }

                            currentDate = currentDate.AddDays(1);
                        }
                    }

                    // Finishes the last segment; a null return means the item was moved to
                    // overflowItems.
                    headCell = WrapCellText(wb, ws, testCell, populatedCells, calendarCell, headCell, startCellName, startCol, endCol, isLastItemOnDate, item, overflowItems, dateToKnownOffsetMap);
                }
                catch
                {
                    // An exception on one item skips only that item, and any cells already written
                    // for it stay on the sheet.
                    continue;
                }
            }

            foreach (var itemInfo in dateToMoreItemsMap.Values)
            {
                var storage = itemInfo.Cell;
                var itemCount = itemInfo.Items.Count;

                // A lone item in the "+ More" row is shown as itself, top-aligned.
                if (itemCount == 1)
                {
                    PopulateCell(itemInfo.Items[0], storage);
                    storage.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else
                {
                    // With several items the cell reads "+N more" (for example "+3 more"). A
                    // comment lists each item's text with the bold tags removed, one per line, or
                    // separated by a blank line when descriptions are shown; Trim drops the
                    // trailing newlines.
                    var toolTip = "";

                    foreach (var item in itemInfo.Items)
                    {
                        if (!string.IsNullOrEmpty(item.Text))
                        {
                            toolTip += item.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                            if (_showDescription)
                                toolTip += "\n";
                        }
                    }

                    toolTip = toolTip.Trim();

                    storage.set_Value(Type.Missing, "+" + itemCount + " more");
                    storage.ClearComments();

                    var comment = storage.AddComment(toolTip);
                    comment.Shape.TextFrame.AutoSize = true;

                    if (comment.Shape.Width > 400)
                    {
                        var totalArea = comment.Shape.Width * comment.Shape.Height;
                        comment.Shape.Width = 400;
                        comment.Shape.Height = totalArea / 400;
                    }

                    if (!populatedCells.ContainsKey(storage.Row))
                        populatedCells.Add(storage.Row, new List<int>());

                    populatedCells[storage.Row].Add(storage.Column);
                }
            }
        }

        /// <summary>
        /// Draws a continuous border in the item's border colour and thickness around a cell or
        /// merged range, but only when that colour is visible and the item gets full styling. The
        /// range's conditional formats are deleted and the border rewritten only when its colour or
        /// line style differs, so repeated calls on an unchanged range change nothing. Excel errors
        /// are ignored and leave the border as it was.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
                {
                    try
                    {
                        var fromColor = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        if (cell.Borders.Color != fromColor || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
                        {
                            cell.FormatConditions.Delete();
                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = fromColor;
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                        }
                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Lets a wrapped item grow downward by merging it over free rows until its text fits, and
        /// returns the resulting range. It copies the text and font into the hidden test cell,
        /// widens that cell to the target's width, autofits the row and compares heights. Growth is
        /// limited by the date's row budget and stops above any row already taken in the segment's
        /// columns. In overflow mode, an item that would pass the budget and is not in the first
        /// row is cleared, added to overflowItems, and null is returned. Nothing changes unless
        /// wrapping is on and the cell has a value.
        /// </summary>
        private Range WrapCellText(Workbook wb, Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell, Range cell, Name resolvedDataName, int startCol, int endCol, bool isLastItemOnDate, IScheduleItem item, List<IScheduleItem> overflowItems, Dictionary<System.DateTime, int> dateToKnownOffsetMap)
        {
            if (_wrapText && cell != null && cell.get_Value(Type.Missing) != null && resolvedDataName != null)
            {
                testCell.set_Value(Type.Missing, calendarCell.Text);

                if (_overrideFontSize.HasValue)
                    testCell.Font.Size = _overrideFontSize.Value;
                else if (calendarCell.Appearance.FontSize > 1)
                    testCell.Font.Size = calendarCell.Appearance.FontSize;

                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                    testCell.Font.Name = calendarCell.Appearance.FontName;

                var columns = cell.Columns.Count;
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                ExcelUtils.FormatCellText(testCell);

                // Width is matched only when the range reports a single numeric ColumnWidth. The
                // scratch column starts at the column-width sum, capped at 250 to stay below
                // Excel's maximum of 255, then grows in half-character steps until its point width
                // reaches the target's.
                if (cell.ColumnWidth is double)
                {
                    try
                    {
                        testCell.ColumnWidth = System.Math.Min(cell.ColumnWidth * columns, 250);

                        while ((testCell.Width) < (cell.Width) && testCell.ColumnWidth < 250)
                            testCell.ColumnWidth += (0.5);
                    }
                    catch
                    {
                    }
                }

                testCell.WrapText = true;

                // AutoFit sets the scratch row to the height the wrapped text needs, which is then
                // compared with the target's height.
                testCell.EntireRow.AutoFit();

                double testCellHeight = testCell.Height;
                double cellHeight = cell.Height;

                if (testCellHeight > cellHeight)
                {
                    // The height ratio is rounded up only when its fraction exceeds
                    // ExcelUtils.WRAP_FUDGE_FACTOR, and one is taken off for the row already used.
                    // Example: 45 points of text in a 15-point row gives a ratio of 3.0, hence 2
                    // extra rows.
                    double heightRatio = testCellHeight / cellHeight;
                    int numCellsToMerge = Convert.ToInt32(heightRatio - Math.Truncate(heightRatio) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(heightRatio) : Math.Floor(heightRatio)) - 1;

                    // The furthest the item may reach is the date's "+ More" row. An item outside
                    // overflow mode that is not the last one covering its dates stops one row
                    // earlier, leaving that row free.
                    var maxCellExtent = resolvedDataName.RefersToRange.Row + _maxRowsPerDay + 1;

                    var isClipped = false;
                    if (!_overflowToAdditionalPage && !isLastItemOnDate)
                        maxCellExtent = maxCellExtent - 1;

					if ((cell.Row + numCellsToMerge) > maxCellExtent)
					{
						if (_overflowToAdditionalPage && !overflowItems.Contains(item))
						{
							// An item already in the first row under the date could not fit on any
							// later sheet either, so it is clipped in place instead of being
							// deferred.
							if (cell.Row == (resolvedDataName.RefersToRange.Row + 1))
							{
								numCellsToMerge = maxCellExtent - cell.Row;
								isClipped = true;
							}
							else
							{
								// Defers the item: its text and fill are cleared, its columns on
								// this row are freed, and the resume offset for each of its dates
								// is stepped back by one so the freed row can be found again.
								// Returning null makes the caller drop the range.
								overflowItems.Add(item);
								cell.set_Value(Type.Missing, "");
								cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.Transparent);

								if (populatedCells.ContainsKey(cell.Row))
								{
									for (int col = startCol; col <= endCol; col++)
										populatedCells[cell.Row].Remove(col);
								}

								for (var date = item.StartDateTime.Date; date <= item.EndDateTime.Date; date = date.AddDays(1))
								{
									if (dateToKnownOffsetMap.ContainsKey(date))
										dateToKnownOffsetMap[date] = dateToKnownOffsetMap[date] - 1;
								}

								return null;
							}
						}
						else
						{
							// Outside overflow mode, or for an item already deferred, growth is
							// cut at the limit and marked as clipped.
							numCellsToMerge = maxCellExtent - cell.Row;
							isClipped = true;
						}
					}

                    // Cuts the growth just above the first row where any of the segment's columns
                    // is already taken; the reduced bound then ends the outer loop. Example:
                    // starting at row 20 and asking for 3 rows, a taken cell in row 22 leaves 1.
                    for (int x = cell.Row + 1; x <= (cell.Row + numCellsToMerge); x++)
                    {
                        if (populatedCells.ContainsKey(x))
                        {
                            for (int y = startCol; y <= endCol; y++)
                            {
                                if (populatedCells[x].Contains(y))
                                {
                                    numCellsToMerge = x - cell.Row - 1;
                                    isClipped = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (numCellsToMerge > 0)
                    {
                        // Any vertical merge turns off the later column fitting in Generate for
                        // the rest of the run.
                        _resizeColumns = false;

                        for (var z = cell.Row + 1; z <= (cell.Row + numCellsToMerge); z++)
                        {
                            if (!populatedCells.ContainsKey(z))
                                populatedCells.Add(z, new List<int>());

                            for (int y = startCol; y <= endCol; y++)
                                populatedCells[z].Add(y);
                        }
                        // Merges the rectangle from the segment's first cell down to the last
                        // added row in column endCol.
                        var firstCellToMerge = cell;
                        var cellToMerge = ws.Cells[cell.Row + numCellsToMerge, endCol];
                        cell = ws.Range[firstCellToMerge, cellToMerge];
                        cell.UnMerge();
                        cell.Merge(Type.Missing);

                        UpdateBorder(calendarCell, cell);
                    }

                    // Clipped items are top-aligned so their text starts at the top of the
                    // shortened range.
                    if (isClipped)
                        cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
            }

            return cell;
        }
    }
}
