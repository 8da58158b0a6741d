/*
 * Builds a month-grid calendar workbook in Excel from a template sheet whose cells are named
 * DayName1-7 and DayNumber1-37, and is exported through MEF as an ITemplate with Style metadata
 * "Month". The constructor registers the user options and the named-cell validation rules.
 * Generate reads the options into instance fields, loads items for every month, then copies the
 * template once per month and fills it. Each copy is filled in this order: month and day names,
 * dates, resized rows, items, optional row condensing, page fit, then legend and mini calendar.
 * Helpers share the per-sheet populatedCells map (row to occupied columns), and WrapCellText can
 * clear _resizeColumns.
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
using Color = System.Drawing.Color;
using DateTime = System.DateTime;
using Image = System.Drawing.Image;

namespace Pribedex.PrintableCal.Addins.Templates.MonthTemplate {

    /// <summary>
    /// Month-grid template: each generated worksheet shows one month as weeks of seven date cells,
    /// with schedule items stacked in the rows beneath each date. Items that do not fit either go
    /// into a "+N more" cell or are carried to an extra sheet for the same month.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Month")]
    public class MonthTemplate : TemplateBase {

        #region Template options

        /// <summary>
        /// Each label is both the text shown for an option and the key later passed to
        /// GetTemplateOption and used as a dependencyLabel, so renaming one changes every lookup
        /// that uses it.
        /// </summary>
        private static readonly string OPTION_START_OUTPUT_AT = "Start output at:";
        /// <summary>
        /// These choice values are compared by string equality in Generate; "Current month" is the
        /// default and the fallthrough case there.
        /// </summary>
        private const string OPTION_START_AT_CURRENT_MONTH = "Current month";
        private const string OPTION_START_AT_NEXT_MONTH = "Next month";
        private const string OPTION_START_AT_SELECTED_MONTH = "Selected month";
        /// <summary>
        /// This option only applies when the start option equals "Selected month" (see its
        /// dependency in the constructor).
        /// </summary>
        private static readonly string OPTION_START_MONTH_AND_YEAR = "Start month:";

        /// <summary>
        /// Read with Convert.ToInt32 in Generate and used as the loop bound for the months and as a
        /// divisor for progress percentages.
        /// </summary>
        private static readonly string OPTION_NUMBER_OF_MONTHS = "Number of months:";

        private static readonly string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";

        /// <summary>
        /// Min rows only matter when condensing is on; Generate subtracts one from the max value
        /// before storing it in _maxRowsPerDay.
        /// </summary>
        private static readonly string OPTION_MIN_ROWS_PER_DAY = "Min rows per day:";
        private static readonly string OPTION_MAX_ROWS_PER_DAY = "Max rows per day:";
        private static readonly string OPTION_CONDENSE_UNUSED_ROWS = "Condense unused rows";
        /// <summary>
        /// Of the three text behaviors, "Wrap text" sets _wrapText, "Shrink text to fit" sets
        /// _shrinkText, and "Don't wrap text" leaves both false.
        /// </summary>
        private static readonly string OPTION_TEXT_BEHAVIOR = "Text behavior:";
        private static readonly string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static readonly string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static readonly string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        /// <summary>
        /// "Use default" is not numeric, so Int32.TryParse fails in Generate and _overrideFontSize
        /// becomes null, letting each item keep its own font size.
        /// </summary>
        private static readonly string OPTION_ITEM_FONT_SIZE = "Item font size:";
        private static readonly string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        /// <summary>
        /// Choosing "Calendar data source" sets the static
        /// ScheduleItemComparer.GroupByCalendarDataSource flag for the length of one Generate call.
        /// </summary>
        private static readonly string OPTION_SORT_ORDER = "Item sort order:";
        private static readonly string OPTION_SORT_BY_STARTING_TIME = "Starting time";
        private static readonly string OPTION_SORT_BY_CALENDAR_DATA_SOURCE = "Calendar data source";
        /// <summary>
        /// "Overflow to additional page" sets _overflowToAdditionalPage; otherwise items that don't
        /// fit are gathered into a "+N more" cell.
        /// </summary>
        private static readonly string OPTION_OVERFLOW = "If an item doesn't fit:";
        private static readonly string OPTION_OVERFLOW_N_MORE = "Show \"+ More\" indicator";
        private static readonly string OPTION_OVERFLOW_ADD_PAGES = "Overflow to additional page";
        #endregion

        #region Member Fields
        /// <summary>
        /// These defaults are overwritten from the options at the start of every Generate call, so
        /// they only describe the state before the first run.
        /// </summary>
        private bool _boldTimeText = true;
        private bool _boldTitleText;
        private bool _clipItemsInAlternateMonths = true;
        private bool _condenseUnusedRows;
        /// <summary>
        /// After Generate this holds the "Max rows per day" value minus one: rows at offsets 1 to
        /// this value take items, and offset this value plus one is the "+N more" row, unless
        /// overflow pages are on.
        /// </summary>
        private int _maxRowsPerDay = 8;
        private int _minRowsPerDay = 4;
        private bool _onlyUseBackgroundForAllDayItems = true;
        private bool _overflowToAdditionalPage;
        /// <summary>
        /// Null means no override, so PopulateCell and WrapCellText use each item's own font size
        /// when it is above 1.
        /// </summary>
        private int? _overrideFontSize;
        /// <summary>
        /// Set true at the start of Generate and set false by WrapCellText whenever it merges rows
        /// downward; once false it stays false for the remaining months of that run, skipping the
        /// second FitToPage.
        /// </summary>
        private bool _resizeColumns = true;
        private bool _showDescription;
        private bool _showEndTime;
        private bool _showLocation = true;
        private bool _showStartTime = true;
        private bool _showTooltips;
        private bool _shrinkText;
        private TimeFormat _timeFormat;
        private bool _wrapText = true;



        /// <summary>
        /// Checkbox and time-format labels, also used as lookup keys and as dependency labels
        /// between options.
        /// </summary>
        private static readonly string OPTION_TIME_FORMAT = "Time format:";
        private static readonly string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static readonly string OPTION_SHOW_START_TIME = "Show start time";
        private static readonly string OPTION_SHOW_END_TIME = "Show end time";
        private static readonly string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static readonly string OPTION_SHOW_LOCATION = "Show location";
        private static readonly string OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
        private static readonly string OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
        private static readonly string OPTION_USE_BOLD_TITLES = "Use bold text for item titles";
        private static readonly string OPTION_CLIP_ITEMS = "Clip items in alternate months";


        // The name of the style.
        private static string STYLE = "Month";
        #endregion


        /// <summary>
        /// Parameterless constructor for MEF export; passes the "Month" style name to the protected
        /// constructor.
        /// </summary>
        public MonthTemplate() : this(STYLE) { }

        #region Constructors
        /// <summary>
        /// Registers options, validation rules and Word output settings; a derived template can
        /// pass its own style name.
        /// </summary>
        protected MonthTemplate(string style)
            : base(style) {


            // Populate TemplateOptions list.

            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_START_OUTPUT_AT, OPTION_START_AT_CURRENT_MONTH,
                                new string[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH,
                                OPTION_START_AT_SELECTED_MONTH }));

            // The default start month is the first day of the month current when this template
            // object is built, not when Generate runs.
            TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR,
                                            new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1),
                                            dependencyLabel: OPTION_START_OUTPUT_AT,
                                            dependencyValue: OPTION_START_AT_SELECTED_MONTH));

            // The three numbers follow the same pattern as the rows-per-day options below: a
            // default and then the two bounds of the list.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_MONTHS, 1, 1, 60));

            // Day names come from the current culture, and Generate compares the selected name
            // against the same culture's names; a name that matches none of Monday to Saturday
            // falls back to Sunday.
            var dfi = DateTimeFormatInfo.CurrentInfo;

            // The default first day is the culture's own first day of week, shown by its localized
            // name.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, dfi.GetDayName(dfi.FirstDayOfWeek),
                                new object[] { dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday)}));
            // Min rows is only enabled while "Condense unused rows" is checked, since
            // CondenseUnusedRows is its only reader.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MIN_ROWS_PER_DAY, 4, 1, 60,
                                dependencyLabel: OPTION_CONDENSE_UNUSED_ROWS, dependencyValue: true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ROWS_PER_DAY, 8, 1, 60));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
                                                new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
                                                               OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT,
                                                               OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }));
            // The list mixes the "Use default" string with integers; Generate converts the chosen
            // value to a string and parses it.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT,
                                new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12,
                                               14, 16, 18, 20, 22, 24, 26, 28, 30 }));

            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_SORT_ORDER, OPTION_SORT_BY_STARTING_TIME,
                                            new object[] { OPTION_SORT_BY_STARTING_TIME, OPTION_SORT_BY_CALENDAR_DATA_SOURCE }));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_OVERFLOW, OPTION_OVERFLOW_N_MORE,
                                            new object[] { OPTION_OVERFLOW_N_MORE, OPTION_OVERFLOW_ADD_PAGES }));
            // The time format option depends on "Show start time" being checked.
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard,
                                            dependencyLabel: OPTION_SHOW_START_TIME, dependencyValue: true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false,
                                dependencyLabel: OPTION_SHOW_START_TIME, dependencyValue: true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES,
                                dependencyLabel: OPTION_SHOW_START_TIME, dependencyValue: true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION));
            // Descriptions in cells and descriptions in tooltips each depend on the other being
            // unchecked, so at most one of them can be enabled through these dependencies.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false,
                                dependencyLabel: OPTION_SHOW_TOOLTIPS, dependencyValue: false));
            // Mirror of the previous dependency: tooltips are enabled only while in-cell
            // descriptions are off.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false,
                                dependencyLabel: OPTION_SHOW_DESCRIPTION, dependencyValue: false));
            // Bold titles depend on descriptions being shown, and Generate also ANDs this option
            // with _showDescription.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLES, false,
                                dependencyLabel: OPTION_SHOW_DESCRIPTION, dependencyValue: true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CONDENSE_UNUSED_ROWS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CLIP_ITEMS));

            // DayName1-7 must exist as named cells, otherwise validation reports an error.
            for (int iDayName = 1; iDayName <= 7; iDayName++) {
                ValidationRules.Add(new NamedCellValidation("DayName" + iDayName, "This name is used to determine where a day-of-week name should be placed.",
                                                            ValidationResultType.Error));
            }
            // DayNumber1-36 are required; Generate also reads DayNumber37 when it exists.
            for (int iDayNumber = 1; iDayNumber <= 36; iDayNumber++) {
                ValidationRules.Add(new NamedCellValidation("DayNumber" + iDayNumber, "This name is used to determine where a day number should be placed.",
                                                            ValidationResultType.Error));
            }
            var msgMonthTemplateNeeds3EmptyRows = "The month template consists of 6 week rows containing 7 days each. "
                                                + "The cell names are used to determine which row and column should be used "
                                                + "for each date, and must be defined in the correct order. "
                                                + "Also, each date needs at least 3 placeholder rows.";
            // Links each DayNumberN to DayNumberN+7, the same weekday in the next week, with an
            // offset of 3 below; N stops at 29 so N+7 never goes past DayNumber36.
            for (int iDayNumber = 1; iDayNumber <= 29; iDayNumber++) {
                ValidationRules.Add(new CellOffsetValidation("DayNumber" + iDayNumber, 3, Direction.Below,
                                                             "DayNumber" + (iDayNumber + 7),
                                                             msgMonthTemplateNeeds3EmptyRows, ValidationResultType.Error));
            }
            // Pairs 1-6, 8-13, 15-20, 22-27, 29-33 and 36 with the following day number.
            for (int iDayNumber = 1; iDayNumber < 37; iDayNumber++) {
                // These numbers are skipped because each is not followed by another day in the
                // same week row, or has no following required cell.
                if (iDayNumber == 7 || iDayNumber == 14 || iDayNumber == 21 || iDayNumber == 28 || iDayNumber == 34 || iDayNumber == 35) {
                    continue;
                }
                // Reuses the same message as the week-row rule above when the position check
                // fails.
                ValidationRules.Add(new CellPositionValidation("DayNumber" + iDayNumber, Direction.Below,
                                                               new string[] { "DayNumber" + (iDayNumber + 1) },
                                                               msgMonthTemplateNeeds3EmptyRows, ValidationResultType.Error));
            }
            // Only a warning: Generate always uses Sheets[1] as the template, whatever other
            // sheets exist.
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire Month template is defined on a single worksheet. "
                                + "Additional worksheets are unnecessary and may clutter the generated output.",
                                ValidationResultType.Warning));

            // Word output is landscape and fitted to page width, with no vertical cell padding and
            // 2 points of padding on the left and right.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0.0f;
            WordOptions.CellPaddingBottomPts = 0.0f;
            WordOptions.CellPaddingLeftPts = 2.0f;
            WordOptions.CellPaddingRightPts = 2.0f;
        }
        #endregion

        #region Properties and Methods

        public override System.Drawing.Image Icon => Properties.Resources.month;

        #endregion

        /// <summary>
        /// Main entry: reads options, loads calendar data, builds one or more sheets per month, and
        /// then removes the template and helper sheets. Any exception is shown through FormError
        /// instead of being thrown, and the finally block resets the static comparer flag, so it
        /// does not carry into later sorts.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status) {

            // Wraps the whole generation so Excel or data errors end in the error dialog rather
            // than propagating to the caller.
            try {

                // Determine start month, end month, day name mappings, etc.

                var dfi = DateTimeFormatInfo.CurrentInfo;

                // Starting point for "Current month"; the other two start options replace it
                // below.
                DateTime firstDayOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

                var startOption = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
                if (startOption == OPTION_START_AT_NEXT_MONTH) {
                    firstDayOfMonth = firstDayOfMonth.AddMonths(1);
                } else if (startOption == OPTION_START_AT_SELECTED_MONTH) {
                    // The selected month option holds a DateTime; its default is a first-of-month
                    // date built in the constructor.
                    firstDayOfMonth = (DateTime)GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
                }

                int numMonths = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));
                // The end date is the last day of the final month: starting on the 1st of March
                // with 3 months gives the 1st of June minus one day, the 31st of May.
                DateTime lastDayOfMonth = firstDayOfMonth.AddMonths(numMonths).AddDays(-1);

                // The flag is static, so it is reset in the finally block at the end of this
                // method.
                ScheduleItemComparer.GroupByCalendarDataSource = GetTemplateOption(OPTION_SORT_ORDER).ToString()
                                                              == OPTION_SORT_BY_CALENDAR_DATA_SOURCE;

                _timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                this._onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                this._showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                this._showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                this._boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
                this._showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                this._showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                this._showTooltips = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
                // Bold titles are only honored when descriptions are shown, even if the checkbox
                // was left checked.
                this._boldTitleText = this._showDescription && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLES));
                this._minRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MIN_ROWS_PER_DAY));
                // One is subtracted so rows at offsets 1 to max-1 hold items and the offset-max
                // row holds "+N more": for example 8 becomes 7, and the row-insertion step below
                // then leaves 8 rows under each date.
                this._maxRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ROWS_PER_DAY)) - 1;
                this._condenseUnusedRows = Convert.ToBoolean(GetTemplateOption(OPTION_CONDENSE_UNUSED_ROWS));
                // Both flags are read from the same option, so at most one is true; "Don't wrap
                // text" leaves both false.
                this._wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                this._shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                this._clipItemsInAlternateMonths = Convert.ToBoolean(GetTemplateOption(OPTION_CLIP_ITEMS));
                this._overflowToAdditionalPage = GetTemplateOption(OPTION_OVERFLOW).ToString() == OPTION_OVERFLOW_ADD_PAGES;
                // Reset on every run because WrapCellText may have set it false during an earlier
                // run.
                this._resizeColumns = true;

                int iFontSize;
                // Numeric choices become the override font size; "Use default" fails to parse and
                // clears the override.
                if (Int32.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out iFontSize)) {
                    this._overrideFontSize = iFontSize;
                } else {
                    this._overrideFontSize = null;
                }

                // Sunday is the default, and any selected name that matches none of the checks
                // below keeps it. Each branch sets the last day of week to the day just before the
                // first day.
                var firstDayOfWeek = DayOfWeek.Sunday;
                var lastDayOfWeek = DayOfWeek.Saturday;
                var sFirstDay = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Monday)) {
                    firstDayOfWeek = DayOfWeek.Monday;
                    lastDayOfWeek = DayOfWeek.Sunday;
                }
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Tuesday)) {
                    firstDayOfWeek = DayOfWeek.Tuesday;
                    lastDayOfWeek = DayOfWeek.Monday;
                }
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Wednesday)) {
                    firstDayOfWeek = DayOfWeek.Wednesday;
                    lastDayOfWeek = DayOfWeek.Tuesday;
                }
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Thursday)) {
                    firstDayOfWeek = DayOfWeek.Thursday;
                    lastDayOfWeek = DayOfWeek.Wednesday;
                }
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Friday)) {
                    firstDayOfWeek = DayOfWeek.Friday;
                    lastDayOfWeek = DayOfWeek.Thursday;
                }
                if (sFirstDay == dfi.GetDayName(DayOfWeek.Saturday)) {
                    firstDayOfWeek = DayOfWeek.Saturday;
                    lastDayOfWeek = DayOfWeek.Friday;
                }

                // The import phase gets 25 percent of progress split evenly by month, for example
                // 5 percent each for 5 months.
                var percentPerMonth = 25.0 / numMonths;

                status.StartOperation("Retrieving data from calendar sources...", 40);

                // When clipping, only the requested months are loaded; otherwise the range grows
                // to whole weeks so leading and trailing days from nearby months can also show
                // items.
                if (_clipItemsInAlternateMonths) {
                    calendars.Initialize(firstDayOfMonth, lastDayOfMonth, status);
                } else {
                    // When not clipping, the import share is halved per month; this value is only
                    // used by the import loop and is replaced before sheets are filled.
                    percentPerMonth = 25.0 / (2 * numMonths);

                    DateTime queryStart = firstDayOfMonth;
                    // Step back to the first day of the week, for example from a Wednesday 1st
                    // back to the previous Sunday when weeks start on Sunday.
                    while (queryStart.DayOfWeek != firstDayOfWeek) {
                        queryStart = queryStart.AddDays(-1);
                    }
                    // Step forward to the last day of the week; three more days are added to the
                    // loaded range, beyond the two days the per-month queries use below.
                    DateTime queryEnd = lastDayOfMonth;
                    while (queryEnd.DayOfWeek != lastDayOfWeek) {
                        queryEnd = queryEnd.AddDays(1);
                    }
                    calendars.Initialize(queryStart, queryEnd.AddDays(3), status);
                }

                status.EndOperation();
                status.StartOperation("Preparing output...", 50);

                // Sheet names carry the year only when the output spans more than one calendar
                // year, which keeps names unique across years.
                var format = "MMM";
                if (firstDayOfMonth.Year != lastDayOfMonth.Year) {
                    format = "MMM yyyy";
                }

                // The first sheet is the template: it is copied once per generated sheet and
                // deleted at the end. Names are rescoped before any copy is made, because each
                // copy reads its own cells through ws.Names.
                var wsTemplate = workbook.Sheets[1] as Worksheet;
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, wsTemplate);

                // Tracks the most recently added sheet so each new copy is placed right after it,
                // keeping the sheets in month order.
                Worksheet wsAfterInsert = wsTemplate;

                Worksheet wsFirstInLoop = null;

                // Add a hidden worksheet to the end of the workbook to use when testing column widths and text wrapping.

                var wsTest = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]) as Worksheet;
                // Hidden scratch sheet added at the end of the workbook; its A1 cell is where
                // WrapCellText measures wrapped text height, and it is deleted at the end.
                wsTest.Visible = XlSheetVisibility.xlSheetHidden;
                var testCell = wsTest.Cells[1, 1] as Range;

                if (_wrapText) {
                    // The Normal style is updated only when text wraps, since the wrapping
                    // measurements depend on cell fonts.
                    ExcelUtils.UpdateNormalStyle(workbook, wsTemplate, _overrideFontSize, calendars);
                }

                // Process all items ahead of time, then populate the worksheets month-by-month.

                DateTime firstDayOfSameSpecificMonth = firstDayOfMonth;
                // Last day of the month being processed: one month after its first day, minus one
                // day.
                DateTime lastDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1).AddDays(-1);

                // iSpecificMonthCount counts calendar months from 1 to numMonths; iAnyMonthCount
                // counts sheets made for the same month when items overflow to extra pages.
                int iSpecificMonthCount = 1;
                int iAnyMonthCount = 1;

                // overflowAppts is filled by PopulateItems and WrapCellText for items that did not
                // fit, and replaces the item list for the next sheet of the same month.
                List<IScheduleItem> overflowAppts = new List<IScheduleItem>();
                Dictionary<int, List<IScheduleItem>> monthIndexToApptsMap = new Dictionary<int, List<IScheduleItem>>();

                int totalApptsInAllMonths = 0;

                status.EndOperation();

                // First pass: fetch and store every month's items before any sheet is built, so
                // the total count can size the progress steps.
                while (iSpecificMonthCount <= numMonths) {
                    status.StartOperation("Importing items for " + firstDayOfSameSpecificMonth.ToString("MMMM yyyy") + "...",
                                          status.PercentComplete + percentPerMonth);

                    var start = firstDayOfSameSpecificMonth;
                    var end = lastDayOfSameSpecificMonth;

                    // Full-week range for this month's grid, used only by the non-clipping query
                    // below.
                    while (start.DayOfWeek != firstDayOfWeek) {
                        start = start.AddDays(-1);
                    }
                    while (end.DayOfWeek != lastDayOfWeek) {
                        end = end.AddDays(1);
                    }
                    if (this._clipItemsInAlternateMonths) {
                        // Clipped query from the 1st to 23:59 of the last day (1439 minutes after
                        // midnight).
                        var monthApptList = calendars.GetItemsInRange(firstDayOfSameSpecificMonth, lastDayOfSameSpecificMonth.AddMinutes(1439.0), true, true, true, false);
                        totalApptsInAllMonths += monthApptList.Count;
                        monthIndexToApptsMap.Add(iSpecificMonthCount, monthApptList);
                    } else {
                        // Unclipped query covering the whole visible grid, plus two more days, up
                        // to 23:59.
                        var monthApptList = calendars.GetItemsInRange(start, end.AddDays(2).AddMinutes(1439.0), true, true, true, false);
                        totalApptsInAllMonths += monthApptList.Count;
                        monthIndexToApptsMap.Add(iSpecificMonthCount, monthApptList);
                    }

                    // The end date is taken from the new first day, so months of any length get
                    // their correct last day.
                    firstDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1);
                    lastDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1).AddDays(-1);
                    iSpecificMonthCount++;

                    status.EndOperation();
                }

                // Reset the counters and dates so the second pass walks the same months again.
                iSpecificMonthCount = 1;
                firstDayOfSameSpecificMonth = firstDayOfMonth;
                lastDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1).AddDays(-1);

                // Sheet filling gets 25 percent split by item, for example 0.25 each for 100
                // items, or by month when no items were found, which avoids dividing by zero.
                percentPerMonth = totalApptsInAllMonths > 0 ? 25.0 / totalApptsInAllMonths : 25.0 / numMonths;

                // iSpecificMonthCount only advances when nothing overflowed, so one month can loop
                // several times and produce extra sheets.
                while (iSpecificMonthCount <= numMonths) {

                    // Copy the template worksheet and give it a unique name.

                    wsTemplate.Copy(Type.Missing, wsAfterInsert);
                    // Copy inserts right after wsAfterInsert, so the new sheet is at that sheet's
                    // index plus one.
                    Worksheet ws = workbook.Sheets[wsAfterInsert.Index + 1] as Worksheet;
                    var wsName = firstDayOfSameSpecificMonth.ToString(format);
                    // Extra overflow sheets get a count suffix, for example "Mar (2)"; the first
                    // sheet of that month is renamed "(1)" further down.
                    if (iAnyMonthCount > 1) {
                        wsName += " (" + iAnyMonthCount + ")";
                    }
                    ExcelUtils.SetWorkSheetName(workbook, ws, wsName);
                    wsAfterInsert = ws;
                    Names names = ws.Names;

                    // Update the month name and year (if those names exist in the template).

                    Range rangeMonth = ExcelUtils.GetNamedRange(names, "Month");
                    // Month, Year and MonthAndYear are optional names; each is filled only if it
                    // exists in the copy.
                    Range rangeYear = ExcelUtils.GetNamedRange(names, "Year");
                    Range rangeMonthAndYear = ExcelUtils.GetNamedRange(names, "MonthAndYear");

                    if (rangeMonth != null) {
                        rangeMonth.Value = dfi.GetMonthName(firstDayOfSameSpecificMonth.Month);
                    }
                    if (rangeYear != null) {
                        rangeYear.Value = firstDayOfSameSpecificMonth.Year;
                    }
                    if (rangeMonthAndYear != null) {
                        // MonthAndYear receives the DateTime itself, so the template cell's number
                        // format decides how it looks.
                        rangeMonthAndYear.Value = firstDayOfSameSpecificMonth;
                    }

                    if (wsFirstInLoop == null) {
                        wsFirstInLoop = ws;
                    }

                    // The default order suits a Sunday start; the switch below rotates it so index
                    // 0 is the chosen first day.
                    string[] days = new string[] { dfi.GetDayName(DayOfWeek.Sunday),
                        dfi.GetDayName(DayOfWeek.Monday),
                        dfi.GetDayName(DayOfWeek.Tuesday),
                        dfi.GetDayName(DayOfWeek.Wednesday),
                        dfi.GetDayName(DayOfWeek.Thursday),
                        dfi.GetDayName(DayOfWeek.Friday),
                        dfi.GetDayName(DayOfWeek.Saturday)};

                    // Sunday has no case because the default array already starts on Sunday.
                    switch (firstDayOfWeek) {
                        case DayOfWeek.Monday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday)};
                                break;
                            }
                        case DayOfWeek.Tuesday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday)};
                                break;
                            }
                        case DayOfWeek.Wednesday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday)};
                                break;
                            }
                        case DayOfWeek.Thursday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday)};
                                break;
                            }
                        case DayOfWeek.Friday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Friday),
                            dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday)};
                                break;
                            }
                        case DayOfWeek.Saturday: {
                                days = new string[] { dfi.GetDayName(DayOfWeek.Saturday),
                            dfi.GetDayName(DayOfWeek.Sunday),
                            dfi.GetDayName(DayOfWeek.Monday),
                            dfi.GetDayName(DayOfWeek.Tuesday),
                            dfi.GetDayName(DayOfWeek.Wednesday),
                            dfi.GetDayName(DayOfWeek.Thursday),
                            dfi.GetDayName(DayOfWeek.Friday)};
                                break;
                            }
                    }

                    // Update Day of Week names.

                    for (int iDayOfWeek = 1; iDayOfWeek <= 7; iDayOfWeek++) {
                        // Only DayName cells present on the sheet are filled, with days[0] going
                        // to DayName1.
                        string sDayCellName = "DayName" + iDayOfWeek;
                        if (names.Item(sDayCellName, Type.Missing, Type.Missing) != null) {
                            names.Item(sDayCellName, Type.Missing, Type.Missing).RefersToRange.Value = days[iDayOfWeek - 1];
                        }
                    }

                    DateTime day;
                    day = firstDayOfSameSpecificMonth;
                    // The grid starts on the first-day-of-week on or before the 1st, so the
                    // leading cells show dates from the previous month.
                    while (day.DayOfWeek != firstDayOfWeek) {
                        day = day.AddDays(-1);
                    }

                    // Maps each date shown on this sheet to its DayNumber name; PopulateItems uses
                    // it to find the column and row under a date.
                    var dayNameCells = new Dictionary<DateTime, Name>();
                    // Build a list of row indices where day-of-month values occur.
                    var rowsWithDates = new List<int>();

                    // A 31-day month whose 1st falls in the last column needs 6 leading days plus
                    // 31 dates, or 37 cells, hence DayNumber37.
                    for (int iDayNumber = 1; iDayNumber <= 37; iDayNumber++) {
                        string sDayCellName = "DayNumber" + iDayNumber;
                        Name cellName = names.Item(sDayCellName, Type.Missing, Type.Missing);
                        if (cellName != null) {
                            Range cell = cellName.RefersToRange;
                            if (cell != null) {
                                cell.Value = day;
                                dayNameCells.Add(day, cellName);
                            }
                            // Each week row is stored once, since seven date cells share it.
                            if (!rowsWithDates.Contains(cell.Row)) {
                                rowsWithDates.Add(cell.Row);
                            }
                        }
                        // The date advances even when a name is missing, so each DayNumberN keeps
                        // its fixed grid position.
                        day = day.AddDays(1);
                    }

                    Dictionary<int, int> rowIndexToAvailableRowCountMap = new Dictionary<int, int>();

                    // Row of the last used cell; it bounds the gap counting below for the bottom
                    // week.
                    int lastPopulatedRow = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row;

                    // For each row that has day-of-month values...
                    for (int i = 0; i < rowsWithDates.Count; i++) {
                        // Compute the number of empty rows between the day-of-month row and the next date row below it.
                        int rowNext = rowsWithDates[i] + 1;
                        // rowsAvail ends equal to the distance to the next date row: date rows 10
                        // and 14 give 4, meaning three blank rows in between.
                        int rowsAvail = 1;
                        while (rowNext <= lastPopulatedRow) {
                            if (rowsWithDates.Contains(rowNext)) {
                                break;
                            } else {
                                rowNext++;
                                rowsAvail++;
                            }
                        }
                        // Stores the blank row count minus one: rows 10 and 14 give 2. For the
                        // last week the count runs to lastPopulatedRow.
                        rowIndexToAvailableRowCountMap.Add(rowsWithDates[i], rowsAvail - 2);
                    }

                    // Rows are sorted and handled from the bottom up, so inserting or deleting
                    // rows under one week never moves a week row that is still waiting to be
                    // handled.
                    rowsWithDates.Sort();

                    // Insert table rows to ensure there are the max number of rows available under a day-of-month,
                    // or delete table rows to ensure there are the min number of rows.

                    for (int iRowWithDates = rowsWithDates.Count - 1; iRowWithDates >= 0; iRowWithDates--) {
                        // The result leaves max-option blank rows under every date: with option 8
                        // (_maxRowsPerDay 7) and a stored 2, 5 rows are inserted, giving 3 + 5 =
                        // 8.
                        int rowsRequired = _maxRowsPerDay - rowIndexToAvailableRowCountMap[rowsWithDates[iRowWithDates]];
                        if (rowsRequired > 0) {
                            // Rows are inserted from the second row under the date, so that row's
                            // formatting is copied into the new rows.
                            Range cell1 = ws.Cells[rowsWithDates[iRowWithDates] + 2, 1] as Range;
                            Range cell2 = ws.Cells[rowsWithDates[iRowWithDates] + rowsRequired + 1, 1] as Range;
                            ws.Range[cell1.EntireRow, cell2.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown,
                                                                              XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                        } else if (rowsRequired < 0) {
                            // A negative requirement deletes that many rows starting directly
                            // under the date row, for example rows R+1 to R+2 for -2.
                            Range cell1 = ws.Cells[rowsWithDates[iRowWithDates] + 1, 1] as Range;
                            Range cell2 = ws.Cells[rowsWithDates[iRowWithDates] - rowsRequired, 1] as Range;
                            ws.Range[cell1.EntireRow, cell2.EntireRow].Delete(XlDeleteShiftDirection.xlShiftUp);
                        }
                    }

                    // Fit now unless condensing will change row counts later; in that case the fit
                    // happens after condensing.
                    if (!this._condenseUnusedRows || this._minRowsPerDay == this._maxRowsPerDay) {
                        ExcelUtils.FitToPage(ws);
                    }

                    // Occupied cells as row to column list; it is shared by FindAvailableCell,
                    // PopulateItems, WrapCellText and CondenseUnusedRows for this sheet.
                    var populatedCells = new Dictionary<int, List<int>>();

                    var appts = monthIndexToApptsMap[iSpecificMonthCount];
                    // Progress per item; set to zero for overflow sheets so those items are not
                    // counted a second time.
                    double percentPerAppt = percentPerMonth;

                    // Items carried over from the previous sheet of this month replace the month's
                    // own list.
                    if (overflowAppts.Count > 0) {
                        appts = new List<IScheduleItem>();
                        // use the overflow appointments that were unable to fit in the prior month
                        foreach (var appt in overflowAppts) {
                            appts.Add(appt);
                        }
                        appts.Sort();
                        overflowAppts.Clear();
                        percentPerAppt = 0.0;
                    }

                    // Places the items and refills overflowAppts with any that still do not fit on
                    // this sheet.
                    PopulateItems(workbook, ws, testCell, firstDayOfSameSpecificMonth, lastDayOfSameSpecificMonth,
                                  dayNameCells, populatedCells, appts, overflowAppts, status, percentPerAppt);

                    // Condensing is skipped when min equals max, as there is no range of rows to
                    // remove.
                    if (_condenseUnusedRows && this._minRowsPerDay < this._maxRowsPerDay) {
                        CondenseUnusedRows(ws, dayNameCells, populatedCells);
                    }

                    // Skipped once WrapCellText has merged rows downward in this run.
                    if (_resizeColumns) {
                        ExcelUtils.FitToPage(ws);
                    }

                    // The legend is built from the items used for this sheet, which are the
                    // overflow items on extra pages.
                    ExcelUtils.InsertLegend(names, workbook, appts);
                    ExcelUtils.InsertMiniMonthCalendar(names, workbook, firstDayOfSameSpecificMonth);

                    // Move to the next month only when nothing overflowed; otherwise the next pass
                    // makes another sheet for the same month.
                    if (overflowAppts.Count == 0) {
                        firstDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1);
                        lastDayOfSameSpecificMonth = firstDayOfSameSpecificMonth.AddMonths(1).AddDays(-1);
                        iSpecificMonthCount++;
                        iAnyMonthCount = 1;
                    } else {
                        // On the first overflow for a month, the already-built sheet gets "(1)" so
                        // its name matches the numbered sheets that follow.
                        if (iAnyMonthCount == 1) {
                            wsName = string.Format("{0} ({1})", firstDayOfSameSpecificMonth.ToString(format), iAnyMonthCount);
                            ExcelUtils.SetWorkSheetName(workbook, ws, wsName);
                        }
                        iAnyMonthCount++;
                    }
                }

                // The template and the measuring sheet are removed only after every copy is done,
                // since each pass copies from the template.
                wsTemplate.Delete();
                wsTest.Delete();

                if (wsFirstInLoop != null) {
                    wsFirstInLoop.Activate();
                }
            } catch (Exception ex) {
                // Errors are reported in a dialog; sheets made so far, and the template and
                // measuring sheets, stay in the workbook.
                FormError.ShowError(ex);
            } finally {
                // Always clear the static grouping flag, even when an exception occurred.
                ScheduleItemComparer.GroupByCalendarDataSource = false;
            }
        }

        /// <summary>
        /// Deletes blank rows under each date while keeping the first min-rows offsets and the row
        /// just above the next week. Rows are walked from the bottom up, so deleting a row never
        /// shifts the rows still to be checked, and the row keys in populatedCells and dayNameRows
        /// stay valid for them.
        /// </summary>
        private void CondenseUnusedRows(Worksheet ws, Dictionary<DateTime, Name> dayNameCells, Dictionary<int, List<int>> populatedCells) {
            // Distinct week rows, found through the DayNumber names, which track any row inserts
            // and deletes already made.
            var dayNameRows = new List<int>();

            foreach (var cellName in dayNameCells.Values) {
                var cell = cellName.RefersToRange;
                if (cell != null && !dayNameRows.Contains(cell.Row)) {
                    dayNameRows.Add(cell.Row);
                }
            }
            dayNameRows.Sort();

            var lastRow = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row;
            // The top week row; the scan stops above it, so rows above the grid are never deleted.
            var startRow = dayNameRows[0];

            // Begins one row above the last used row, so the bottom row of the sheet is always
            // kept.
            for (var row = lastRow - 1; row > startRow; row--) {
                if (populatedCells.ContainsKey(row)) {
                    continue;
                }
                // Week rows and the row right above each week row are kept, so every week block
                // ends with one spacer row.
                if (dayNameRows.Contains(row) || dayNameRows.Contains(row + 1)) {
                    continue;
                }
                // blankCount is the distance up to the nearest week row: a row 5 rows below its
                // date row gives 5.
                int blankCount = 0;
                int r = row;
                while (r >= 1) {
                    if (dayNameRows.Contains(r)) {
                        break;
                    }
                    r--;
                    blankCount++;
                }
                // With min 4, a date row at 10 and the next week at 20, unpopulated rows 14 to 18
                // are deleted, leaving rows 11 to 13, any populated rows, and row 19.
                if (blankCount >= this._minRowsPerDay) {
                    var cell = ws.Cells[row, 1];
                    cell.EntireRow.Delete();
                }
            }
        }

        /// <summary>
        /// Returns the first unoccupied cell below a date, in the date's column, at row offsets
        /// from 1 to maxRows, or null if the date has no cell on this sheet or every slot is taken.
        /// The offset after the last one tried is saved per date, so the next item for that date
        /// begins its scan after the row just returned.
        /// </summary>
        private Range FindAvailableCell(Worksheet ws, Names names, Dictionary<DateTime, Name> dateToNameMap,
                                        Dictionary<DateTime, int> dateToKnownOffsetMap, Dictionary<int, List<int>> populatedCells,
                                        DateTime date, int maxRows) {
            Range cell = null;
            if (dateToNameMap.ContainsKey(date)) {
                var dateCell = dateToNameMap[date].RefersToRange;

                int i = 1;
                // Resume from the saved offset; WrapCellText lowers it when it removes an item, so
                // a freed row can be used again.
                if (dateToKnownOffsetMap.ContainsKey(date)) {
                    i = dateToKnownOffsetMap[date];
                }

                int row = dateCell.Row;
                int col = dateCell.Column;
                // A saved offset above maxRows means the date is full, and the loop returns null
                // without scanning.
                while (cell == null && i <= maxRows) {
                    row = dateCell.Row + i;
                    // A row is free when it has no entry in populatedCells or its entry does not
                    // list this column.
                    if (!populatedCells.ContainsKey(row) || !populatedCells[row].Contains(col)) {
                        cell = ws.Cells[row, col] as Range;
                    }
                    i++;
                    // Saves the next offset: finding row 12 under date row 10 saves 3.
                    if (!dateToKnownOffsetMap.ContainsKey(date)) {
                        dateToKnownOffsetMap.Add(date, i);
                    } else {
                        dateToKnownOffsetMap[date] = i;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Writes an item's text and look into a sheet cell: font, colour, alignment, fill, border,
        /// tooltip comment and text fit mode. The text fit mode comes from the option fields set by
        /// Generate.
        /// </summary>
        private void PopulateCell(ScheduleItemCell calendarCell, Range cell) {

            cell.Value = calendarCell.Text;
            // An override size wins; otherwise the item size is applied only when it is above 1,
            // leaving the cell's style size in place.
            if (_overrideFontSize.HasValue) {
                cell.Font.Size = _overrideFontSize.Value;
            } else if (calendarCell.Appearance.FontSize > 1) {
                cell.Font.Size = calendarCell.Appearance.FontSize;
            }
            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName)) {
                cell.Font.Name = calendarCell.Appearance.FontName;
            }
            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            ExcelUtils.FormatCellText(cell);
            // For timed items, when background colours are kept for all-day and multi-day items,
            // the item's colour moves to the text: the border colour if it is not transparent or
            // white, then the background colour on the same test, else the normal fore colour.
            if (this._onlyUseBackgroundForAllDayItems && !(calendarCell.IsMultiday || calendarCell.IsAllDay)) {
                if ((calendarCell.Appearance.BorderColor.A != 0x00) && (calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())) {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                } else if ((calendarCell.Appearance.BackgroundColor.A != 0x00) && (calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())) {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                } else {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                }
            } else {
                cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            }
            switch (calendarCell.Appearance.HorizontalAlignment) {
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
            // Background fill is applied when the option is off or the item is all-day or
            // multi-day; other items get a transparent fill.
            if (!this._onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay) {
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            } else {
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.Transparent);
            }
            UpdateBorder(calendarCell, cell);
            // A comment is added only when the tooltip differs from the visible text, and old
            // comments are cleared first so they don't pile up.
            if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip) {
                cell.ClearComments();
                var comment = cell.AddComment(calendarCell.Tooltip);
                comment.Shape.TextFrame.AutoSize = true;
                // Wide comments are capped at 400 points with their area kept: 600 by 50 becomes
                // 400 by 75.
                if (comment.Shape.Width > 400) {
                    float surface = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = surface / 400f;
                }
            }
            // The three text modes are exclusive; each branch sets both WrapText and ShrinkToFit,
            // so earlier cell formatting cannot leave both on.
            if (_wrapText) {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            } else if (_shrinkText) {
                cell.WrapText = false;
                cell.ShrinkToFit = true;
            } else {
                cell.WrapText = false;
                cell.ShrinkToFit = false;
            }
        }

        /// <summary>
        /// Places each item into cells under its dates: it clips to the month when set, splits
        /// multi-day items into one horizontal run per week row, merges each run across columns,
        /// then lets WrapCellText grow it downward. Items with no free slot go to overflowAppts or
        /// to a "+N more" cell per date; those cells are written after all items are placed.
        /// </summary>
        private void PopulateItems(Workbook wb, Worksheet ws, Range testCell,
                                   DateTime firstVisibleDate, DateTime lastVisibleDate,
                                   Dictionary<DateTime, Name> dateToNameMap, Dictionary<int, List<int>> populatedCells,
                                   List<IScheduleItem> appts, List<IScheduleItem> overflowAppts,
                                   IStatus status, double deltaPercent) {

            // Per-date "+N more" cell and the items gathered into it; dateToKnownOffsetMap holds
            // FindAvailableCell's scan offsets for this sheet.
            Dictionary<DateTime, MoreItemInfo> dateToMoreItemMap = new Dictionary<DateTime, MoreItemInfo>();
            Dictionary<DateTime, int> dateToKnownOffsetMap = new Dictionary<DateTime, int>();

            var names = ws.Names;

            // Each item is handled on its own: an exception is swallowed for that item only, and
            // the finally block closes its status step.
            foreach (IScheduleItem appt in appts) {
                try {
                    status.StartOperation("Processing " + firstVisibleDate.ToString("MMMM yyyy") + "...", status.PercentComplete + deltaPercent);

                    var calendarCell = new ScheduleItemCell();
                    calendarCell.Initialize(appt, _timeFormat, _showStartTime, _showEndTime, _showLocation, _showDescription, _showTooltips,
                        false, false, _boldTimeText, _boldTitleText);
                    var startDate = appt.StartDateTime.Date;
                    var endDate = appt.EndDateTime.Date;
                    var isLastApptOnDate = false;

                    // True when this item is the last one in the list whose dates cover its start
                    // and end dates (a reference match). WrapCellText then lets it grow into the
                    // "+N more" row.
                    if (appts.LastOrDefault(x => x.StartDateTime.Date <= startDate && x.EndDateTime.Date >= endDate) == appt) {
                        isLastApptOnDate = true;
                    }

                    // Clipping limits the dates to the month; the end becomes 23:59 of the last
                    // day, and that day's midnight still passes the day <= endDate check.
                    if (this._clipItemsInAlternateMonths) {
                        if (startDate < firstVisibleDate) {
                            startDate = firstVisibleDate;
                        }
                        if (endDate > lastVisibleDate) {
                            endDate = lastVisibleDate.AddDays(1).AddMinutes(-1);
                        }
                    }

                    // Walk state for one item: curCell is the current run, resolvedDataName its
                    // first date's name, colStart and colEnd its columns, and row is -1 until the
                    // run has a row.
                    var day = startDate;
                    Range curCell = null;
                    Name curDataName = null, resolvedDataName = null;
                    int colStart = -1;
                    int colEnd = -1;
                    int row = -1;
                    int col = -1;

                    while (day <= endDate) {
                        // Get the data name for the appointment for the particular date.

                        if (!dateToNameMap.TryGetValue(day, out curDataName)) {
                            // Dates outside this sheet's grid are skipped.
                            day = day.AddDays(1);
                            continue;
                        }

                        // Start a new cell when the date isn't in the column right after the current one.
                        if (curDataName.RefersToRange.Column <= col || curDataName.RefersToRange.Column > col + 1) {
                            // A run restarts when the next date's column is not the one right
                            // after col, such as at the first date (col is -1) or when a week
                            // wraps back to the first column; Friday to Tuesday with Sunday first
                            // gives two runs.
                            col = curDataName.RefersToRange.Column;
                            row = -1;
                        }

                        bool alreadyMergedCells = false;

                        // At the start of a run a free row is searched for; within a run the row
                        // chosen at the start is reused for each later column without checking
                        // populatedCells.
                        if (row == -1) {
                            // Populate the first row where the appointment starts.

                            if (curCell != null) {
                                // The previous run is finished before a new one starts; the return
                                // value is not kept here.
                                WrapCellText(wb, ws, testCell, populatedCells, calendarCell, curCell, resolvedDataName, colStart, colEnd,
                                             isLastApptOnDate, appt, overflowAppts, dateToKnownOffsetMap);
                                curCell = null;
                            }
                            resolvedDataName = curDataName;

                            if (_overflowToAdditionalPage) {
                                // With overflow pages the scan may also use the row that is
                                // otherwise kept for "+N more".
                                curCell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, day, _maxRowsPerDay + 1);
                            } else {
                                curCell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, day, _maxRowsPerDay);
                            }
                            if (curCell == null) {
                                // With overflow pages on, an item with no free slot is queued once
                                // for the next sheet, and the remaining dates are still tried.
                                if (_overflowToAdditionalPage) {
                                    if (!overflowAppts.Contains(appt)) {
                                        overflowAppts.Add(appt);
                                    }
                                    day = day.AddDays(1);
                                    continue;
                                }
                                // With no free slot, the item goes into the "+N more" row at the
                                // date row plus _maxRowsPerDay plus one; for option 8 that is 8
                                // rows below the date.
                                curCell = ws.Cells[curDataName.RefersToRange.Row + _maxRowsPerDay + 1, curDataName.RefersToRange.Column] as Range;
                                // The first item for a date clears the cell and creates its entry;
                                // later items are added to that entry's list.
                                if (!dateToMoreItemMap.ContainsKey(day)) {
                                    curCell.Value = "";
                                    dateToMoreItemMap.Add(day, new MoreItemInfo(curCell, calendarCell));
                                } else {
                                    dateToMoreItemMap[day].Items.Add(calendarCell);
                                }
                                if (!populatedCells.ContainsKey(curCell.Row)) {
                                    populatedCells.Add(curCell.Row, new List<int>());
                                }
                                populatedCells[curCell.Row].Add(curCell.Column);
                                day = day.AddDays(1);
                                continue;
                            } else {
                                // A new run starts as one column wide, and that cell is marked
                                // occupied at once.
                                col = curCell.Column;
                                colStart = col;
                                colEnd = col;
                                if (!populatedCells.ContainsKey(curCell.Row)) {
                                    populatedCells.Add(curCell.Row, new List<int>());
                                }
                                populatedCells[curCell.Row].Add(curCell.Column);
                            }
                        } else if (curCell != null) {
                            // Populate additional data names as we go across the appointment's dates.

                            var newCell = ws.Cells[curCell.Row, col + 1] as Range;
                            // Extends the run one column to the right on the same row and
                            // re-merges it; the border is redrawn around the whole merged range.
                            col++;
                            populatedCells[curCell.Row].Add(col);
                            colEnd = col;
                            curCell = ws.Range[curCell, newCell] as Range;
                            curCell.UnMerge();
                            curCell.Merge();
                            // Marks the cell as already merged, so the text and format written at
                            // the run start are not written again.
                            alreadyMergedCells = true;
                            UpdateBorder(calendarCell, curCell);
                        }

                        // Stops walking when no current cell is available.
                        if (curCell == null) {
                            break;
                        }

                        // row is set here, so the following adjacent dates extend this run instead
                        // of starting a new one.
                        if (!alreadyMergedCells) {
                            row = curCell.Row;
                            PopulateCell(calendarCell, curCell);
                        }

                        day = day.AddDays(1);
                    }
                    // Finishes the last run of the item, growing it downward if its text needs
                    // more height.
                    curCell = WrapCellText(wb, ws, testCell, populatedCells, calendarCell, curCell, resolvedDataName, colStart, colEnd,
                                           isLastApptOnDate, appt, overflowAppts, dateToKnownOffsetMap);
                } catch {
                    // Just suppress any error here.
                } finally {
                    // Closes the status step opened for this item, even when an error was
                    // swallowed.
                    status.EndOperation();
                }
            }

            // A "+N more" cell holding a single item shows that item normally, top aligned,
            // instead of a count.
            foreach (MoreItemInfo info in dateToMoreItemMap.Values) {
                Range cell = info.Cell;
                int itemCount = info.Items.Count;
                if (itemCount == 1) {
                    PopulateCell(info.Items[0], cell);
                    cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                } else {
                    // Tooltip text is built from every item's text, with bold tags removed, one
                    // line each and a blank line between items when descriptions are shown; Trim
                    // drops the trailing newlines.
                    string sTooltip = "";
                    foreach (ScheduleItemCell item in info.Items) {
                        if (!string.IsNullOrEmpty(item.Text)) {
                            sTooltip += item.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                            if (_showDescription) {
                                sTooltip += "\n";
                            }
                        }
                    }
                    sTooltip = sTooltip.Trim();
                    // For three items the cell reads "+3 more".
                    cell.Value = "+" + itemCount + " more";
                    cell.ClearComments();
                    var comment = cell.AddComment(sTooltip);
                    comment.Shape.TextFrame.AutoSize = true;
                    if (comment.Shape.Width > 400) {
                        float surface = comment.Shape.Width * comment.Shape.Height;
                        comment.Shape.Width = 400;
                        comment.Shape.Height = surface / 400f;
                    }
                    if (!populatedCells.ContainsKey(cell.Row)) {
                        populatedCells.Add(cell.Row, new List<int>());
                    }
                    populatedCells[cell.Row].Add(cell.Column);
                }
            }
        }

        /// <summary>
        /// Draws a continuous border in the item's border colour, but only when that colour is not
        /// fully transparent and background colours apply to this item. Failures are ignored.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell) {
            if ((calendarCell.Appearance.BorderColor.A != 0x00)) {
                if (!this._onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay) {
                    try {
                        var bc = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        var curValue = cell.Borders.Color;
                        // Rewrites the border only when its colour or line style differs, and
                        // clears conditional formats first so they cannot override it.
                        if (curValue != bc || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString()) {
                            cell.FormatConditions.Delete();
                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = bc;
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                        }
                    } catch {
                        // Just suppress any error here.
                    }
                }
            }
        }

        /// <summary>
        /// Grows a placed item's cell downward when its wrapped text is taller than one row, by
        /// measuring it in the hidden test cell with the same font and width. The growth is limited
        /// to the date's allowed rows and stops at the first occupied row. With overflow pages on,
        /// an item that can't fit is removed and queued instead. Returns the merged range, the cell
        /// unchanged, or null if the item was moved to overflow.
        /// </summary>
        private Range WrapCellText(Workbook wb, Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells,
                                   ScheduleItemCell calendarCell, Range cell, Name resolvedDataName, int startCol, int endCol,
                                   Boolean isLastApptOnDate, IScheduleItem appt, List<IScheduleItem> overflowAppts,
                                   Dictionary<DateTime, int> dateToKnownOffsetMap) {

            // Only applies when wrapping is on and there is a placed cell with a value and a known
            // date name.
            if (_wrapText && cell != null && cell.Value != null && resolvedDataName != null) {

                testCell.Value = calendarCell.Text;
                if (_overrideFontSize.HasValue) {
                    testCell.Font.Size = _overrideFontSize.Value;
                } else if (calendarCell.Appearance.FontSize > 1) {
                    testCell.Font.Size = calendarCell.Appearance.FontSize;
                }
                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName)) {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }

                // A run merged across several columns is measured at the width of all its columns
                // together.
                int spannedColumns = cell.Columns.Count;

                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                ExcelUtils.FormatCellText(testCell);

                // The test column width starts at the column width times the span, capped at 250,
                // then grows in 0.5 steps until the test cell is at least as wide as the real
                // range.
                if (cell.ColumnWidth is Double) {
                    try {
                        testCell.ColumnWidth = Math.Min(cell.ColumnWidth * spannedColumns, 250);
                        while (testCell.Width < cell.Width && testCell.ColumnWidth < 250) {
                            testCell.ColumnWidth += 0.5;
                        }
                    } catch {
                        // Just suppress any error here.
                    }
                }

                // Autofitting the wrapped test row gives the height the text needs at that width.
                testCell.WrapText = true;
                testCell.EntireRow.AutoFit();

                double testCellHeight = testCell.Height;
                double cellHeight = cell.Height;

                if (testCellHeight > cellHeight) {
                    // Figure out how many rows we need to add.

                    double rowFactor = testCellHeight / cellHeight;
                    // rowFactor 2.3 gives 3 rows if 0.3 is above ExcelUtils.WRAP_FUDGE_FACTOR and
                    // 2 rows if not; minus the existing row, that adds 2 or 1 rows.
                    int rowsAdded = Convert.ToInt32((rowFactor - Math.Truncate(rowFactor)) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(rowFactor) : Math.Floor(rowFactor)) - 1;

                    // Determine the last row that we can place an appointment.
                    int lastDataRowAllowed = resolvedDataName.RefersToRange.Row + _maxRowsPerDay + 1;
                    bool breakActivated = false;

                    if (!_overflowToAdditionalPage && !isLastApptOnDate) {
                        lastDataRowAllowed -= 1; // last row is for the 'more...' row
                    }

                    if (cell.Row + rowsAdded > lastDataRowAllowed) {
                        if (_overflowToAdditionalPage && !overflowAppts.Contains(appt)) {
                            // An item sitting directly under its date row is truncated to the
                            // limit instead of being moved, so it stays on this sheet.
                            if (cell.Row == resolvedDataName.RefersToRange.Row + 1) {
                                // the data name is adjacent to the empty cell
                                rowsAdded = lastDataRowAllowed - cell.Row;
                                breakActivated = true;
                            } else {
                                // Otherwise the item is moved to overflow: its text and fill are
                                // cleared, its columns are freed in this row, and null is returned
                                // so the caller drops the cell.
                                overflowAppts.Add(appt);
                                cell.Value = "";
                                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.Transparent);
                                if (populatedCells.ContainsKey(cell.Row)) {
                                    for (int i = startCol; i <= endCol; i++) {
                                        populatedCells[cell.Row].Remove(i);
                                    }
                                }

                                // Each date in the item's full range has its saved scan offset
                                // lowered by one, so the next item for those dates can reuse the
                                // freed row.
                                for (var dt = appt.StartDateTime.Date; dt <= appt.EndDateTime.Date; dt = dt.AddDays(1)) {
                                    if (dateToKnownOffsetMap.ContainsKey(dt)) {
                                        dateToKnownOffsetMap[dt] = dateToKnownOffsetMap[dt] - 1;
                                    }
                                }
                                return null;
                            }
                        } else {
                            // the rowsAdded takes this cell past the allowable row, so just set it to the last allowed row offset
                            rowsAdded = lastDataRowAllowed - cell.Row;
                            breakActivated = true;
                        }
                    }

                    // Make sure the range wrapping this cell vertically doesn't span any populated cells...
                    for (int offsetRow = cell.Row + 1; offsetRow <= cell.Row + rowsAdded; offsetRow++) {
                        // Growth stops above the first row below that has any of this run's
                        // columns occupied; rowsAdded then points to the row before it, which also
                        // ends the outer loop.
                        if (populatedCells.ContainsKey(offsetRow)) {
                            for (int col = startCol; col <= endCol; col++) {
                                if (populatedCells[offsetRow].Contains(col)) {
                                    rowsAdded = (offsetRow - cell.Row - 1);
                                    breakActivated = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The new rows are marked occupied for every column in the run before the
                    // range is merged down to the last of them.
                    if (rowsAdded > 0) {
                        // Once rows are merged, the page fit after populating is skipped for this
                        // and every later sheet of the run.
                        _resizeColumns = false;
                        for (int i = cell.Row + 1; i <= cell.Row + rowsAdded; i++) {
                            if (!populatedCells.ContainsKey(i)) {
                                populatedCells.Add(i, new List<int>());
                            }
                            for (int col = startCol; col <= endCol; col++) {
                                populatedCells[i].Add(col);
                            }
                        }
                        Range cell2 = ws.Cells[cell.Row + rowsAdded, endCol] as Range;
                        cell = ws.Range[cell, cell2] as Range;
                        cell.UnMerge();
                        cell.Merge();
                        UpdateBorder(calendarCell, cell);
                    }
                    // A truncated item is top aligned, so its first lines stay visible in the
                    // shorter merged range.
                    if (breakActivated) {
                        cell.VerticalAlignment = XlVAlign.xlVAlignTop;
                    }
                }
            }
            // The caller in the walk loop keeps this result only for its final run of an item.
            return cell;
        }
    }
}
