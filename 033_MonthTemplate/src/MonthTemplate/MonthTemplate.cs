/*
 * Builds a month-grid calendar workbook in Excel. For each requested month it copies the first
 * worksheet, fills its named Month, Year, DayName and DayNumber cells, and resizes the block of
 * rows under each day number. It then writes calendar items into the free rows of each block.
 * Generate copies every option into the m_ fields, and the helper methods read those fields, so
 * the helpers only give meaningful results after Generate has set them. Items are placed through
 * FindAvailableCell, merged across adjacent days of a week, optionally merged downward by
 * WrapCellText after measuring text on a hidden scratch sheet, and recorded in a row-to-columns
 * map that CondenseUnusedRows later reads. Items that do not fit are either gathered into a "+N
 * more" cell or carried to an extra sheet for the same month.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel.Composition;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common.Validation;

namespace MonthTemplate
{
    /// <summary>
    /// Exported through MEF as an ITemplate and tagged with "Month" Style metadata.
    /// </summary>
    [Export(typeof(Pribedex.PrintableCal.Interfaces.ITemplate))]
    [ExportMetadata("Style", "Month")]
    public class MonthTemplate : TemplateBase
    {
        /// <summary>
        /// Passed to the base constructor as this template's style name.
        /// </summary>
        private static string STYLE = "Month";

        /// <summary>
        /// Each option label is used both when the option is registered in the constructor and as
        /// the key for GetTemplateOption in Generate, so editing a label changes both places at
        /// once.
        /// </summary>
        private static string OPTION_START_OUTPUT_AT = "Start output at:";
        /// <summary>
        /// These three choices are the combo box items, and Generate compares the stored value
        /// against them; a value that matches neither Next nor Selected falls back to the current
        /// month.
        /// </summary>
        private const string OPTION_START_AT_CURRENT_MONTH = "Current month";
        private const string OPTION_START_AT_NEXT_MONTH = "Next month";
        private const string OPTION_START_AT_SELECTED_MONTH = "Selected month";
        private static string OPTION_START_MONTH_AND_YEAR = "Start month:";

        private static string OPTION_NUMBER_OF_MONTHS = "Number of months:";

        private static string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
        private static string OPTION_MIN_ROWS_PER_DAY = "Min rows per day:";
        private static string OPTION_MAX_ROWS_PER_DAY = "Max rows per day:";
        private static string OPTION_TEXT_BEHAVIOR = "Text behavior:";

        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
        private static string OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
        private static string OPTION_CONDENSE_UNUSED_ROWS = "Condense unused rows";
        private static string OPTION_CLIP_ITEMS = "Clip items in alternate months";
        private static string OPTION_OVERFLOW = "If an item doesn't fit:";

        /// <summary>
        /// Generate only checks for OPTION_OVERFLOW_ADD_PAGES; any other stored value takes the "+N
        /// more" path in PopulateItems.
        /// </summary>
        private static string OPTION_OVERFLOW_N_MORE = "Show \"+ More\" indicator";
        private static string OPTION_OVERFLOW_ADD_PAGES = "Overflow to additional page";
        /// <summary>
        /// Wrap and shrink each become a boolean in Generate; "Don't wrap text" leaves both
        /// m_wrapText and m_shrinkText false, which PopulateCell treats as plain unwrapped text.
        /// </summary>
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";

        /// <summary>
        /// The initializers below are only defaults; Generate overwrites every one of these fields
        /// from the options before any sheet is built.
        /// </summary>
        private TimeFormat m_timeFormat;
        private bool m_showStartTime = true;
        private bool m_showEndTime;
        private bool m_showLocation = true;
        private bool m_showDescription;
        private bool m_showTooltips;
        /// <summary>
        /// Used by CondenseUnusedRows as an offset threshold below each day row, not as a count of
        /// rows to keep.
        /// </summary>
        private int m_minRowsPerDay = 6;
        /// <summary>
        /// After Generate this holds the option value minus one, an index rather than a count: a
        /// setting of 10 becomes 9. Inserted rows, FindAvailableCell limits and the "+N more" row
        /// position are all computed from this index.
        /// </summary>
        private int m_maxRowsPerDay = 10;
        private bool m_condenseUnusedRows = true;
        private bool m_wrapText = true;
        private bool m_overflowToAdditionalPage;
        private bool m_clipItemsInAlternateMonths = true;
        private bool m_onlyUseBackgroundForAllDayItems = true;
        private bool m_shrinkText;
        /// <summary>
        /// Set to true at the start of each Generate run and cleared by WrapCellText when it merges
        /// text down into extra rows; once cleared it stays false for the rest of that run's
        /// sheets, so FitToPage is skipped on them.
        /// </summary>
        private bool m_resizeColumns = true;

        /// <summary>
        /// Registers the user options in display order, then the template-layout validation rules,
        /// then the settings for Word output.
        /// </summary>
        public MonthTemplate()
            : base(STYLE)
        {
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_START_OUTPUT_AT, OPTION_START_AT_CURRENT_MONTH, new string[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH, OPTION_START_AT_SELECTED_MONTH }, true));
            // The default selected month is the first day of the month current when this object is
            // constructed, not when Generate runs.
            TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), true, OPTION_START_OUTPUT_AT, OPTION_START_AT_SELECTED_MONTH));

            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_MONTHS, 1, 1, 60, true));

            System.Globalization.DateTimeFormatInfo formatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            // The default first day comes from the current culture. The list holds localized day
            // names, and Generate maps the chosen name back to a DayOfWeek by comparing it against
            // GetDayName under the culture that is current at generation time.
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, formatInfo.GetDayName(formatInfo.FirstDayOfWeek), new object[] { formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday) }, true));

            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MIN_ROWS_PER_DAY, 6, 1, 60, true, OPTION_CONDENSE_UNUSED_ROWS, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ROWS_PER_DAY, 10, 1, 60, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new object[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true));
            TemplateOptions.Add(new TemplateOptionComboBox(OPTION_OVERFLOW, OPTION_OVERFLOW_N_MORE, new object[] { OPTION_OVERFLOW_N_MORE, OPTION_OVERFLOW_ADD_PAGES }, true));

            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false, true, OPTION_SHOW_TOOLTIPS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false, true, OPTION_SHOW_DESCRIPTION, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CONDENSE_UNUSED_ROWS, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CLIP_ITEMS, true, true));

            // All named-cell rules are warnings. Generate writes the month name and year through
            // the "Month" and "Year" names on each copied sheet.
            ValidationRules.Add(new NamedCellValidation("Year", "This name is used to determine where the year number should be placed.", ValidationResultType.Warning));
            ValidationRules.Add(new NamedCellValidation("Month", "This name is used to determine where the month name should be placed.", ValidationResultType.Warning));
            for (int i = 1; i <= 7; i++)
            {
                ValidationRules.Add(new NamedCellValidation("DayName" + i.ToString(), "This name is used to determine where a day-of-week name should be placed.", ValidationResultType.Warning));
            }
            for (int i = 1; i <= 36; i++)
            {
                ValidationRules.Add(new NamedCellValidation("DayNumber" + i.ToString(), "This name is used to determine where a day number should be placed.", ValidationResultType.Warning));
            }

            string offsetVerificationRuleDescription = "The month template consists of 6 week rows containing 7 days each. The cell names are used to determine which row and column should be used for each date, and must be defined in the correct order. Also, each date needs at least 3 placeholder rows.";
            // Pairs each DayNumber with the same weekday one week later (i+7) and asks for 3 rows
            // in the Below direction, matching the description's requirement of 3 placeholder rows
            // per date.
            for (int i = 1; i <= 29; i++)
            {
                ValidationRules.Add(new CellOffsetValidation("DayNumber" + i.ToString(), 3, Pribedex.PrintableCal.Common.Validation.Direction.Below, "DayNumber" + (i + 7).ToString(), offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            // This loop and the four that follow each pair consecutive numbers inside one group of
            // seven (1–7, 8–14, 15–21, 22–28, 29–…), so no rule links the last cell of one week to
            // the first cell of the next.
            for (int i = 1; i < 7; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i.ToString(), Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber" + (i + 1).ToString() }, offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            for (int i = 8; i < 14; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i.ToString(), Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber" + (i + 1).ToString() }, offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            for (int i = 15; i < 21; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i.ToString(), Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber" + (i + 1).ToString() }, offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            for (int i = 22; i < 28; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i.ToString(), Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber" + (i + 1).ToString() }, offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            for (int i = 29; i < 34; i++)
            {
                ValidationRules.Add(new CellPositionValidation("DayNumber" + i.ToString(), Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber" + (i + 1).ToString() }, offsetVerificationRuleDescription, ValidationResultType.Warning));
            }
            ValidationRules.Add(new CellPositionValidation("DayNumber36", Pribedex.PrintableCal.Common.Validation.Direction.Below, new string[] { "DayNumber37" }, offsetVerificationRuleDescription, ValidationResultType.Warning));

            // Informational only: the template is expected on one sheet, because Generate copies
            // only Sheets[1].
            ValidationRules.Add(new WorksheetCountValidation(1, "The entire Month template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Informational));

            // Word output uses landscape pages fitted to the page width, no vertical cell padding
            // and 2 points of horizontal padding.
            WordOptions.IsOrientationPortrait = false;
            WordOptions.AutoFitToPageWidth = true;
            WordOptions.CellPaddingTopPts = 0;
            WordOptions.CellPaddingBottomPts = 0;
            WordOptions.CellPaddingLeftPts = 2;
            WordOptions.CellPaddingRightPts = 2;
        }

        /// <summary>
        /// Returns the bitmap embedded in the assembly resources as this template's icon.
        /// </summary>
        public override Image Icon
        {
            get
            {
                return Pribedex.PrintableCal.Addins.Templates.MonthTemplate.Properties.Resources.month;
            }
        }

        /// <summary>
        /// Control runs in this order: options go into the fields, calendar data is loaded once for
        /// the whole date range, and then each month is processed. Each pass copies the template,
        /// writes the dates, sizes the day blocks, places the items, condenses rows and fits the
        /// page. A pass that leaves items in allOverflowItems repeats the same month on a new sheet
        /// instead of advancing. Any exception stops the run and is shown through FormError, and
        /// sheets created up to that point stay in the workbook.
        /// </summary>
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                System.Globalization.DateTimeFormatInfo formatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;

                // Starts from the first day of today's month; the Next and Selected choices below
                // replace it.
                DateTime firstOutputDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                string startOutputAt = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
                if (startOutputAt == OPTION_START_AT_NEXT_MONTH)
                {
                    firstOutputDate = firstOutputDate.AddMonths(1);
                }
                else if (startOutputAt == OPTION_START_AT_SELECTED_MONTH)
                {
                    // The selected-month option value is cast directly to DateTime, so that option
                    // must store a DateTime.
                    firstOutputDate = (DateTime)GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
                }

                int numMonths = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));
                // Last day of the last requested month. With numMonths 3 and a start on the first
                // of a month, AddMonths(3) lands on the first of the fourth month, and AddDays(-1)
                // steps back to the last day of the third.
                DateTime tempOutputLastDate = firstOutputDate.AddMonths(numMonths).AddDays(-1);

                // Last day of the month currently being output. It is the clipping end passed to
                // PopulateItems and is recomputed whenever the month advances.
                DateTime lastVisibleDateInFirstMonth = firstOutputDate.AddMonths(1).AddDays(-1);

                // Every option is copied into a field here because PopulateItems and its helpers
                // read the fields rather than the options.
                m_timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                m_onlyUseBackgroundForAllDayItems = Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));
                m_showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
                m_showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                m_showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                m_showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
                m_showTooltips = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
                // Unlike the maximum below, the minimum is kept as the raw option value.
                m_minRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MIN_ROWS_PER_DAY));
                // subtract 1 from rows per day since we want our maximum index for empty rows
                m_maxRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ROWS_PER_DAY)) - 1;
                m_condenseUnusedRows = Convert.ToBoolean(GetTemplateOption(OPTION_CONDENSE_UNUSED_ROWS));
                // Both flags are read from the same option, so at most one of them can be true.
                m_wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                m_shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
                m_clipItemsInAlternateMonths = Convert.ToBoolean(GetTemplateOption(OPTION_CLIP_ITEMS));
                m_overflowToAdditionalPage = GetTemplateOption(OPTION_OVERFLOW).ToString() == OPTION_OVERFLOW_ADD_PAGES;
                // Reset on every run because WrapCellText may have cleared it during an earlier
                // run.
                m_resizeColumns = true;

                // Sunday stays the default when the stored name matches no localized day name, for
                // example after a change of culture.
                DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;
                string firstDayOfWeekString = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
                if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Monday))
                {
                    firstDayOfWeek = DayOfWeek.Monday;
                }
                else if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Tuesday))
                {
                    firstDayOfWeek = DayOfWeek.Tuesday;
                }
                else if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Wednesday))
                {
                    firstDayOfWeek = DayOfWeek.Wednesday;
                }
                else if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Thursday))
                {
                    firstDayOfWeek = DayOfWeek.Thursday;
                }
                else if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Friday))
                {
                    firstDayOfWeek = DayOfWeek.Friday;
                }
                else if (firstDayOfWeekString == formatInfo.GetDayName(DayOfWeek.Saturday))
                {
                    firstDayOfWeek = DayOfWeek.Saturday;
                }

                // Calendar sources are initialized once for the first through last requested
                // dates; each month pass then asks them for items with GetItemsInRange.
                status.StartOperation("Retrieving data from calendar sources...", 50);
                calendars.Initialize(firstOutputDate, tempOutputLastDate, status);
                status.EndOperation();

                status.StartOperation("Preparing workbook...", 60);

                // first determine the display name of each month
                string nameFormat = "MMM";
                if (firstOutputDate.Year != tempOutputLastDate.Year)
                {
                    // display the year if we're printing a date range that includes months from more than one year
                    nameFormat = "MMM yyyy";
                }

                // The first sheet is the template; every output sheet is a copy of it, and it is
                // deleted after the loop.
                Worksheet templateWs = workbook.Sheets[1];
                Worksheet wsPrevious = templateWs;
                Worksheet firstVisible = null;
                // A hidden scratch sheet added after the last sheet. Its A1 cell is the testCell
                // that WrapCellText fills and auto-fits to measure how tall an item's text would
                // be. It is deleted at the end.
                Worksheet bufferSheet = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
                bufferSheet.Visible = XlSheetVisibility.xlSheetHidden;
                Range testCell = bufferSheet.Cells[1, 1];

                status.EndOperation();

                // Progress runs from 60 to 100 across the months; with 12 months each month adds
                // about 3.33 percent.
                double progressIncrement = 40 / (double)numMonths;
                // monthStep counts completed months; subStep numbers the sheets produced for the
                // current month when items overflow to extra pages.
                int monthStep = 1;

                int subStep = 1;
                // overflowItems is the list handed to PopulateItems for placement.
                // allOverflowItems collects items that found no room; when it is not empty, the
                // loop stays on the same month for another sheet.
                List<IScheduleItem> overflowItems = null;
                List<IScheduleItem> allOverflowItems = new List<IScheduleItem>();
                while (monthStep <= numMonths)
                {
                    // A status operation starts only on a month's first sheet, matching the
                    // EndOperation that runs only when the month is finished.
                    if (allOverflowItems.Count == 0)
                    {
                        status.StartOperation("Processing " + firstOutputDate.ToString("MMMM yyyy") + "...", Convert.ToInt32(status.PercentComplete + progressIncrement));
                    }

                    // create new worksheet
                    templateWs.Copy(Type.Missing, wsPrevious);
                    // Copy inserts the new sheet right after wsPrevious, so it sits at
                    // wsPrevious.Index + 1 and output sheets keep their date order.
                    Worksheet ws = workbook.Sheets[wsPrevious.Index + 1];
                    string sheetName = firstOutputDate.ToString(nameFormat);
                    // Second and later sheets of a month get " (n)". The first sheet only receives
                    // "(1)" further down, once it is known that the month overflowed.
                    if (subStep > 1)
                    {
                        sheetName += " (" + subStep.ToString() + ")";
                    }
                    ws.Name = sheetName;
                    wsPrevious = ws;
                    Names names = ws.Names;
                    names.Item("Month").RefersToRange.Value = formatInfo.GetMonthName(firstOutputDate.Month);
                    names.Item("Year").RefersToRange.Value = firstOutputDate.Year;

                    // The first output sheet is remembered so it can be activated after the
                    // template and scratch sheets are removed.
                    if (firstVisible == null)
                    {
                        firstVisible = ws;
                    }

                    // then, we need to find the corresponding named ranges and write the day name (depends on the FirstDayOfWeek setting) at the start of the row
                    string[] dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday) };
                    // Rotates the names so that dayNames[0] is the chosen first day; the Sunday
                    // case is covered by the initial array.
                    switch (firstDayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday) };
                            break;
                        case DayOfWeek.Tuesday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday) };
                            break;
                        case DayOfWeek.Wednesday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday) };
                            break;
                        case DayOfWeek.Thursday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday) };
                            break;
                        case DayOfWeek.Friday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Friday), formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday) };
                            break;
                        case DayOfWeek.Saturday:
                            dayNames = new string[] { formatInfo.GetDayName(DayOfWeek.Saturday), formatInfo.GetDayName(DayOfWeek.Sunday), formatInfo.GetDayName(DayOfWeek.Monday), formatInfo.GetDayName(DayOfWeek.Tuesday), formatInfo.GetDayName(DayOfWeek.Wednesday), formatInfo.GetDayName(DayOfWeek.Thursday), formatInfo.GetDayName(DayOfWeek.Friday) };
                            break;
                    }

                    // set the day names at the start of each row (e.g., "Sunday", "Monday", etc.)
                    for (int i = 1; i <= 7; i++)
                    {
                        string name = "DayName" + i.ToString();
                        if (names.Item(name) != null)
                        {
                            names.Item(name).RefersToRange.Value = dayNames[i - 1];
                        }
                    }

                    // now we need to determine the first day of the month and the days in that month
                    DateTime firstVisibleDateInMonth = firstOutputDate;
                    // Steps back at most six days to the start of the week. If the month begins on
                    // a Wednesday and weeks start on Sunday, three steps reach the preceding
                    // Sunday.
                    while (firstVisibleDateInMonth.DayOfWeek != firstDayOfWeek)
                    {
                        firstVisibleDateInMonth = firstVisibleDateInMonth.AddDays(-1);
                    }
                    DateTime currentDate = firstVisibleDateInMonth;
                    // Maps each date on the grid to the Name of its DayNumber cell. PopulateItems
                    // uses it both to decide which dates exist on this sheet and to locate their
                    // cells.
                    Dictionary<DateTime, Name> dateToNameMap = new Dictionary<DateTime, Name>();

                    // create a list of all the rows for which at least one day has "DayNumberXX" cells assigned
                    List<int> dayNameRows = new List<int>();

                    // find each day number placeholder cell
                    for (int i = 1; i <= 37; i++)
                    {
                        // currentDate advances even when a name is missing, so DayNumber i always
                        // stands for firstVisibleDateInMonth plus i−1 days.
                        string name = "DayNumber" + i.ToString();
                        Name namedRange = names.Item(name);
                        if (namedRange != null)
                        {
                            Range c = namedRange.RefersToRange;
                            if (c != null)
                            {
                                // The cell receives a DateTime value; how it appears depends on
                                // the number format in the template.
                                c.Value = currentDate;
                                dateToNameMap.Add(currentDate, namedRange);
                            }

                            // Collects each distinct row that holds a day number, in DayNumber
                            // order; the list is sorted before rows are adjusted.
                            if (!dayNameRows.Contains(c.Row))
                            {
                                dayNameRows.Add(c.Row);
                            }
                        }
                        currentDate = currentDate.AddDays(1);
                    }

                    // for each placeholder day row, we need to determine how many free rows they have below them before the next placeholder day row
                    Dictionary<int, int> dayToRowsBelowMap = new Dictionary<int, int>();
                    // Row number of the bottom row in the used range, which bounds the count of
                    // free rows under the last day row.
                    int rowCount = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row;
                    for (int i = 0; i < dayNameRows.Count; i++)
                    {
                        // rowsBelow starts at 1 and grows by one per non-day row. With day rows 5
                        // and 10, offsets 6–9 are counted, rowsBelow ends at 5, and 3 is stored:
                        // the highest offset index among the 4 free rows, on the same scale as
                        // m_maxRowsPerDay.
                        int offset = dayNameRows[i] + 1;
                        int rowsBelow = 1;
                        while (offset <= rowCount)
                        {
                            if (dayNameRows.Contains(offset))
                            {
                                break;
                            }
                            offset++;
                            rowsBelow++;
                        }
                        dayToRowsBelowMap.Add(dayNameRows[i], rowsBelow - 2);
                    }

                    // adjust number of placeholder rows for each day
                    // first add or remove rows from the template
                    dayNameRows.Sort();
                    // Works from the bottom up so that inserting or deleting rows under a lower
                    // day row does not shift the day rows still to be processed. The named ranges
                    // in dateToNameMap move with their cells, as Excel names do.
                    for (int i = dayNameRows.Count - 1; i >= 0; i--)
                    {
                        // If a day has index 3 (4 free rows) and m_maxRowsPerDay is 9, the
                        // adjustment is 6: rows dayRow+2 through dayRow+7 are inserted with
                        // formatting copied from above. That leaves 10 rows, offsets 1–10, where
                        // offset 10 (m_maxRowsPerDay + 1) is the row used for "+N more".
                        int adjustment = m_maxRowsPerDay - dayToRowsBelowMap[dayNameRows[i]];
                        if (adjustment > 0)
                        {
                            Range start = ws.Cells[dayNameRows[i] + 2, 1];
                            Range end = ws.Cells[dayNameRows[i] + adjustment + 1, 1];
                            ws.Range[start.EntireRow, end.EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                        }
                        else if (adjustment < 0)
                        {
                            // With an adjustment of -3, rows dayRow+1 through dayRow+3 are deleted
                            // and the rows below move up.
                            Range start = ws.Cells[dayNameRows[i] + 1, 1];
                            Range end = ws.Cells[dayNameRows[i] - adjustment, 1];
                            ws.Range[start.EntireRow, end.EntireRow].Delete(XlDeleteShiftDirection.xlShiftUp);
                        }
                    }

                    // now populate the items
                    DateTime tempLastDate = currentDate.AddDays(-1);
                    // Maps a row number to the columns already used on this sheet. PopulateItems,
                    // WrapCellText and FindAvailableCell fill it, and CondenseUnusedRows uses it
                    // to keep occupied rows.
                    Dictionary<int, List<int>> populatedCells = new Dictionary<int, List<int>>();

                    // On an overflow sheet only the carried-over items are placed. They are copied
                    // into a fresh list and the collector is cleared, so PopulateItems can refill
                    // it with whatever still does not fit.
                    if (allOverflowItems.Count > 0)
                    {
                        overflowItems = new List<IScheduleItem>();
                        foreach (IScheduleItem overflowItem in allOverflowItems)
                        {
                            overflowItems.Add(overflowItem);
                        }
                        allOverflowItems.Clear();
                    }
                    else
                    {
                        if (m_clipItemsInAlternateMonths)
                        {
                            // Clipping limits the query to the month's own days; AddMinutes(1439)
                            // moves the end to 23:59 so items on the last day are included.
                            overflowItems = calendars.GetItemsInRange(firstOutputDate, lastVisibleDateInFirstMonth.AddMinutes(1439), true, true, true, false);
                        }
                        else
                        {
                            // Without clipping, the query covers the whole grid, including leading
                            // and trailing days of adjacent months, through 23:59 of the last
                            // slot's date.
                            overflowItems = calendars.GetItemsInRange(firstVisibleDateInMonth, tempLastDate.AddMinutes(1439), true, true, true, false);
                        }
                    }

                    // The month's first and last days act as clipping bounds inside PopulateItems,
                    // and allOverflowItems receives the items that find no room.
                    PopulateItems(ws, testCell, firstOutputDate, lastVisibleDateInFirstMonth, dateToNameMap, populatedCells, overflowItems, allOverflowItems);

                    // delete extra rows that might still exist
                    if (m_condenseUnusedRows)
                    {
                        // Removes empty rows beyond the minimum, using the populatedCells map
                        // filled above.
                        CondenseUnusedRows(ws, dateToNameMap, populatedCells);
                    }
                    // and now resize columns
                    if (m_resizeColumns)
                    {
                        // Skipped once WrapCellText has merged rows during this run.
                        ExcelUtils.FitToPage(ws);
                    }

                    // No leftovers: move to the next month and recompute its last day. Otherwise
                    // the loop runs again for the same month with the leftover items.
                    if (allOverflowItems.Count == 0)
                    {
                        firstOutputDate = firstOutputDate.AddMonths(1);
                        lastVisibleDateInFirstMonth = firstOutputDate.AddMonths(1).AddDays(-1);

                        monthStep++;
                        subStep = 1;
                        status.EndOperation();
                    }
                    else
                    {
                        // Only the first sheet of an overflowing month still lacks a number, so it
                        // is renamed "(1)" here; later sheets were already named with their
                        // subStep.
                        if (subStep == 1)
                        {
                            sheetName = string.Format("{0} ({1})", firstOutputDate.ToString(nameFormat), subStep);
                            ws.Name = sheetName;
                        }

                        subStep++;
                    }
                }

                // delete the original template and temporary worksheets
                templateWs.Delete();
                // The scratch sheet used for text measurement is no longer needed once all sheets
                // are built.
                bufferSheet.Delete();
                // firstVisible is null only if the loop never ran.
                if (firstVisible != null)
                {
                    firstVisible.Activate();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so Generate returns normally
                // after a failure.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Places each item on the sheet. Each item is walked day by day. At the start of a week
        /// row it takes a free cell below that day; on following days of the same week it widens
        /// the cell by merging to the right. It then optionally merges the cell downward for long
        /// text. Items with no free row go either to overflowItems, when extra pages are enabled,
        /// or to a per-day "+N more" cell that is written after all items are placed.
        /// </summary>
        private void PopulateItems(Worksheet ws, Range testCell, DateTime firstVisibleDate, DateTime lastVisibleDate, Dictionary<DateTime, Name> dateToNameMap, Dictionary<int, List<int>> populatedCells, List<IScheduleItem> items, List<IScheduleItem> overflowItems)
        {
            // One entry per date that ran out of rows, holding its "+N more" cell and every item
            // that could not be placed on that date.
            Dictionary<DateTime, MoreItemInfo> moreItems = new Dictionary<DateTime, MoreItemInfo>();
            // Remembers, per date, the offset where FindAvailableCell should resume searching, so
            // rows already taken are not checked again.
            Dictionary<DateTime, int> dateToKnownOffsetMap = new Dictionary<DateTime, int>();
            Names names = ws.Names;
            foreach (IScheduleItem item in items)
            {
                try
                {
                    // Builds the item's display text, tooltip and appearance according to the
                    // current field settings.
                    ScheduleItemCell calendarCell = new ScheduleItemCell();
                    calendarCell.Initialize(item, m_timeFormat, m_showStartTime, m_showEndTime, m_showLocation, m_showDescription, m_showTooltips, false, false);

                    // Only the calendar date of the start and end is used; the time of day is
                    // dropped.
                    DateTime currentDateTime = item.StartDateTime.Date;
                    DateTime endDateTime = item.EndDateTime.Date;

                    // With clipping on, the item's span is cut to the output month, so items that
                    // begin or end in an adjacent month only draw across this month's days.
                    if (m_clipItemsInAlternateMonths)
                    {
                        if (currentDateTime < firstVisibleDate)
                        {
                            currentDateTime = firstVisibleDate;
                        }
                        if (endDateTime > lastVisibleDate)
                        {
                            // The end is set to 23:59 of the month's last day, which still passes
                            // the <= test for that date in the loop below.
                            endDateTime = lastVisibleDate.AddDays(1).AddMinutes(-1);
                        }
                    }

                    DateTime currentDate = currentDateTime;
                    // Span in days. Items under 2 days are the only ones that WrapCellText may
                    // extend downward.
                    TimeSpan diff = endDateTime - currentDateTime;

                    // cell is the current range for this item, possibly merged across columns;
                    // startCol and endCol bound the current week segment. previousResolvedRow of
                    // -1 means the next date must start a new segment.
                    Range cell = null;
                    Name resolvedDataName = null;
                    Name previousResolvedDataName = null;
                    int startCol = -1;
                    int endCol = -1;
                    int previousResolvedRow = -1;
                    int previousResolvedColumn = -1;
                    while (currentDate <= endDateTime)
                    {
                        // Dates that have no DayNumber cell on this sheet are skipped.
                        if (!dateToNameMap.TryGetValue(currentDate, out resolvedDataName))
                        {
                            currentDate = currentDate.AddDays(1);
                            continue;
                        }
                        else
                        {
                            // another little hack: reset the available line space if we are now dealing with a new row
                            if ((resolvedDataName.RefersToRange.Column <= previousResolvedColumn) || (resolvedDataName.RefersToRange.Column > (previousResolvedColumn + 1)))
                            {
                                // A date whose column is not directly right of the last one starts
                                // a new segment, either at a new week row or across a gap.
                                previousResolvedColumn = resolvedDataName.RefersToRange.Column;
                                previousResolvedRow = -1;
                            }
                        }

                        // this is kind of a hack...
                        bool isWrappedCell = false;
                        // Starting a segment: finish the previous one, then look for a free row
                        // under this date.
                        if (previousResolvedRow == -1)
                        {
                            // Before moving on to a new week row, the finished segment gets its
                            // chance to extend downward.
                            if (cell != null)
                            {
                                // only wrap text for one day events
                                if (diff.TotalDays < 2)
                                {
                                    WrapCellText(ws, testCell, populatedCells, calendarCell, cell, previousResolvedDataName, startCol, endCol);
                                }
                                cell = null;
                            }
                            previousResolvedDataName = resolvedDataName;

                            // only populate cells on days within this month; only allow previous and next months' days as overflow
                            if (m_overflowToAdditionalPage)
                            {
                                // With extra pages enabled, the search may use the reserved offset
                                // m_maxRowsPerDay + 1; otherwise it stops one row short so that
                                // row stays free for "+N more".
                                cell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, currentDate, m_maxRowsPerDay + 1);
                            }
                            else
                            {
                                cell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, currentDate, m_maxRowsPerDay);
                            }

                            if (cell == null)
                            {
                                // if there is no available cell to show this item in...
                                if (m_overflowToAdditionalPage)
                                {
                                    // populate it in the next month's output
                                    overflowItems.Add(item);
                                    // The item is queued for the next sheet of this month, and the
                                    // walk continues with the following date.
                                    currentDate = currentDate.AddDays(1);
                                    continue;
                                }
                                else
                                {
                                    // populate a special "More items..." cell on the specific day in this month's output
                                    cell = ws.Cells[resolvedDataName.RefersToRange.Row + m_maxRowsPerDay + 1, resolvedDataName.RefersToRange.Column];
                                    // The first unplaced item on a date clears the "+N more" cell
                                    // and creates its record; later items are added to the same
                                    // record.
                                    if (!moreItems.ContainsKey(currentDate))
                                    {
                                        cell.Value = "";
                                        moreItems.Add(currentDate, new MoreItemInfo(cell, calendarCell));
                                    }
                                    else
                                    {
                                        moreItems[currentDate].Items.Add(calendarCell);
                                    }
                                    // Marks the "+N more" row as used so that other searches and
                                    // condensing leave it alone.
                                    if (!populatedCells.ContainsKey(cell.Row))
                                    {
                                        populatedCells.Add(cell.Row, new List<int>());
                                    }
                                    populatedCells[cell.Row].Add(cell.Column);

                                    currentDate = currentDate.AddDays(1);
                                    continue;
                                }
                            }
                            else
                            {
                                // A new segment starts and ends at this column, and the cell is
                                // marked as used.
                                previousResolvedColumn = startCol = cell.Column;
                                endCol = startCol;
                                // yet another little hack... this is all so hacky...
                                if (!populatedCells.ContainsKey(cell.Row))
                                {
                                    populatedCells.Add(cell.Row, new List<int>());
                                }
                                populatedCells[cell.Row].Add(cell.Column);
                            }
                        }
                        else
                        {
                            if (cell != null)
                            {
                                // Continuing a segment on the next day of the same week uses the
                                // next column in the same row.
                                Range nextCell = ws.Cells[cell.Row, previousResolvedColumn + 1];
                                previousResolvedColumn++;
                                populatedCells[cell.Row].Add(previousResolvedColumn);

                                endCol = previousResolvedColumn;

                                // Unmerging before merging the full span lets the segment be
                                // re-merged from its start cell each time it grows by a day.
                                cell = ws.Range[cell, nextCell];
                                cell.UnMerge();
                                cell.Merge(Type.Missing);

                                // The merged range keeps the text of its upper-left cell, so
                                // PopulateCell is not run again; only the border is refreshed.
                                isWrappedCell = true;

                                UpdateBorder(calendarCell, cell);
                            }
                        }

                        // sanity check... if no cell could be found on this week to populate the item
                        if (cell == null)
                        {
                            // Stops walking this item when no cell is active for the current date.
                            break;
                        }

                        // remember which was the last line populated so that other items know not to overwrite it
                        if (!isWrappedCell)
                        {
                            // Recording the row marks the segment as active, so the next adjacent
                            // day extends it instead of searching again.
                            previousResolvedRow = cell.Row;
                            PopulateCell(calendarCell, cell);
                        }

                        currentDate = currentDate.AddDays(1);
                    }

                    // this is kind of a hack...
                    if (diff.TotalDays < 2)
                    {
                        // Handles the last segment, which the loop itself never wraps.
                        cell = WrapCellText(ws, testCell, populatedCells, calendarCell, cell, previousResolvedDataName, startCol, endCol);
                    }
                }
                catch
                {
                    // skip this item if it's determined that we have an invalid date placeholder
                }
            }

            // go back and add "More items..." indicator to cells
            foreach (MoreItemInfo item in moreItems.Values)
            {
                // Writes the collected "+N more" cells after every item has been tried.
                Range cell = item.Cell;
                int num = item.Items.Count;
                // A single unplaced item fits in the reserved row, so it is shown there like a
                // normal item.
                if (num == 1)
                {
                    PopulateCell(item.Items[0], cell);
                }
                else
                {
                    string comment = "";
                    foreach (ScheduleItemCell calendarCell in item.Items)
                    {
                        if (!String.IsNullOrEmpty(calendarCell.Text))
                        {
                            // Entries are separated by newlines, with a blank line between them
                            // when descriptions are shown.
                            comment += calendarCell.Text + "\n";
                            if (m_showDescription)
                            {
                                comment += "\n";
                            }
                        }
                    }
                    comment = comment.Trim();

                    // The cell shows the count, and the comment lists the item texts.
                    cell.Value = ("+" + num.ToString() + " more");
                    cell.ClearComments();
                    Comment commentObj = cell.AddComment(comment);
                    commentObj.Shape.TextFrame.AutoSize = true;
                    // Wide comments are capped at 400 points while keeping their area: a 600×50
                    // box becomes 400×75.
                    if (commentObj.Shape.Width > 400)
                    {
                        float area = commentObj.Shape.Width * commentObj.Shape.Height;
                        commentObj.Shape.Width = 400;
                        commentObj.Shape.Height = area / 400;
                    }

                    // The "+N more" row is marked as used so CondenseUnusedRows keeps it.
                    if (!populatedCells.ContainsKey(cell.Row))
                    {
                        populatedCells.Add(cell.Row, new List<int>());
                    }
                    populatedCells[cell.Row].Add(cell.Column);
                }
            }
        }

        #region Methods for wrapping long-running events across multiple days

        /// <summary>
        /// Merges a one-day item's cell down into the rows beneath when its text needs more height.
        /// It returns the merged range, or the unchanged cell when wrapping is off, the cell is
        /// empty, the text already fits, or the rows are not free.
        /// </summary>
        private Range WrapCellText(Worksheet ws, Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell, Range cell, Name resolvedDataName, int startCol, int endCol)
        {
            // Only applies in wrap mode and when a cell with content and its day's name are known.
            if (m_wrapText && cell != null && cell.Value != null && resolvedDataName != null)
            {
                // The scratch cell gets the same text and font as the item so that its auto-fitted
                // height matches what the real cell would need.
                testCell.Value = calendarCell.Text;
                if (calendarCell.Appearance.FontSize > 1)
                {
                    testCell.Font.Size = calendarCell.Appearance.FontSize;
                }
                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }
                int numCellsToSpan = cell.Columns.Count;
                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                if (cell.ColumnWidth is double)
                {
                    // The scratch column is sized to the span's width, with 0.57 added per column:
                    // a width of 10 across 2 columns gives 21.14.
                    testCell.ColumnWidth = (cell.ColumnWidth + 0.57f) * numCellsToSpan;
                }
                testCell.WrapText = true;
                // Auto-fitting the scratch row reveals the height the wrapped text needs.
                testCell.EntireRow.AutoFit();
                int testPointHeight = Convert.ToInt32(System.Convert.ToDouble(testCell.Height));
                int pointHeight = Convert.ToInt32(System.Convert.ToDouble(cell.Height));

                // Only text at least 1.25 times taller than the current cell triggers a merge
                // downward.
                if (testPointHeight >= (pointHeight * 1.25))
                {
                    // determine how many rows we need to wrap this text; one extra is added for luck
                    int rowsToSpan = (testPointHeight - pointHeight) / pointHeight + 1;

                    // and check to make sure those rows are available in every column spanned by this item's cell
                    bool rowsAvailable = true;
                    // Integer math: a 15-point cell and 45-point text give (45−15)/15 + 1 = 3
                    // extra rows.
                    for (int i = cell.Row + 1; i <= cell.Row + rowsToSpan; i++)
                    {
                        // Rows past day row + m_maxRowsPerDay are out of bounds, which keeps the
                        // "+N more" row free.
                        if (i > (resolvedDataName.RefersToRange.Row + m_maxRowsPerDay))
                        {
                            rowsAvailable = false;
                        }
                        else if (populatedCells.ContainsKey(i))
                        {
                            for (int j = startCol; j <= endCol; j++)
                            {
                                if (populatedCells[i].Contains(j))
                                {
                                    rowsAvailable = false;
                                    break;
                                }
                            }
                        }
                    }
                    // Every needed row must be free in every column from startCol to endCol, or
                    // nothing is merged.
                    if (rowsAvailable)
                    {
                        // Column fitting is turned off for the rest of the run, and the extra rows
                        // are marked as used across the whole span.
                        m_resizeColumns = false;
                        for (int i = cell.Row + 1; i <= cell.Row + rowsToSpan; i++)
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
                        // The merge reaches down rowsToSpan rows and across to endCol.
                        Range nextCell = ws.Cells[cell.Row + rowsToSpan, endCol];
                        cell = ws.Range[cell, nextCell];
                        cell.UnMerge();
                        cell.Merge(Type.Missing);

                        UpdateBorder(calendarCell, cell);
                    }
                }
            }

            // The caller at the end of the item loop keeps this range as the item's final cell.
            return cell;
        }

        /// <summary>
        /// Draws a continuous border in the item's border color. An alpha of 0 means the appearance
        /// defines no border. In "only background for all-day" mode, timed one-day items get no
        /// border.
        /// </summary>
        private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                if (!m_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
                {
                    try
                    {
                        int borderColor = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                        // The border is rewritten only when its color or line style differs;
                        // conditional formats are deleted first.
                        if ((cell.Borders.Color != borderColor) || (cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString()))
                        {
                            cell.FormatConditions.Delete();
                            cell.Borders.LineStyle = XlLineStyle.xlContinuous;
                            cell.Borders.Color = borderColor;
                        }
                    }
                    catch
                    {
                        // ignore this, may just be a problem with multiple fonts
                    }
                }
            }
        }

        #endregion

        #region Methods for populating output worksheets

        /// <summary>
        /// Writes one item's text and styling into a cell or merged range. Whether it is filled,
        /// outlined or only colored text depends on the item type and the background option.
        /// </summary>
        private void PopulateCell(ScheduleItemCell calendarCell, Range cell)
        {
            cell.Value = calendarCell.Text;
            // Font size and name are applied only when the appearance supplies them; otherwise the
            // template's font stays.
            if (calendarCell.Appearance.FontSize > 1)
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

            // All-day and multiday items, or any item when the background option is off, use the
            // normal fore color.
            if (!m_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
            {
                cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
            }
            else
            {
                // Timed items in background-only mode show the calendar color as text color
                // instead: the border color first, then the background color, then the fore color.
                if (calendarCell.Appearance.BorderColor.A != 0)
                {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                }
                else if (calendarCell.Appearance.BackgroundColor.A != 0)
                {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
                }
                else
                {
                    cell.Font.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
                }
            }
            // Alignment values other than these three leave the template's alignment in place.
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

            // Timed items in background-only mode get a transparent fill, so only their text
            // carries color.
            if (!m_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
            {
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
            }
            else
            {
                cell.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Transparent);
            }

            UpdateBorder(calendarCell, cell);

            // The tooltip becomes a cell comment, capped at 400 points wide with the same
            // area-preserving resize used for "+N more".
            if (!String.IsNullOrEmpty(calendarCell.Tooltip))
            {
                cell.ClearComments();
                Comment c = cell.AddComment(calendarCell.Tooltip);
                c.Shape.TextFrame.AutoSize = true;
                if (c.Shape.Width > 400)
                {
                    float area = c.Shape.Width * c.Shape.Height;
                    c.Shape.Width = 400;
                    c.Shape.Height = area / 400;
                }
            }

            // Applies the chosen text behavior; "Don't wrap" turns off both wrapping and
            // shrinking.
            if (m_wrapText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            }
            else if (m_shrinkText)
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

        #endregion

        #region Microsoft Excel Helper Methods

        /// <summary>
        /// Returns the first cell under a date's day number whose row, in that column, is not yet
        /// in populatedCells, searching offsets 1 to maxRows. It returns null when the date is not
        /// on the sheet or every offset is taken.
        /// </summary>
        private Range FindAvailableCell(Worksheet ws, Names names, Dictionary<DateTime, Name> dateToNameMap, Dictionary<DateTime, int> dateToKnownOffsetMap, Dictionary<int, List<int>> populatedCells, DateTime date, int maxRows)
        {
            Range cell = null;
            if (dateToNameMap.ContainsKey(date))
            {
                Range v = dateToNameMap[date].RefersToRange;
                int offset = 1;
                // Searching resumes from the cached offset instead of 1.
                if (dateToKnownOffsetMap.ContainsKey(date))
                {
                    offset = dateToKnownOffsetMap[date];
                }
                int row = v.Row;
                int col = v.Column;
                // If offsets 1 and 2 are taken, the loop returns the cell at offset 3 and caches
                // 4. The caller marks offset 3 as used, so the next search for that date starts at
                // 4.
                while ((cell == null) && (offset <= maxRows))
                {
                    row = v.Row + offset;
                    if (!populatedCells.ContainsKey(row) || !populatedCells[row].Contains(col))
                    {
                        cell = ws.Cells[row, col];
                    }

                    offset++;
                    // keep track of this to make it faster the next time a populated cell is discovered in this day's column
                    if (!dateToKnownOffsetMap.ContainsKey(date))
                    {
                        dateToKnownOffsetMap.Add(date, offset);
                    }
                    else
                    {
                        dateToKnownOffsetMap[date] = offset;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Deletes blank rows beneath each day block that lie at least m_minRowsPerDay rows below
        /// their day row. Rows that hold items or day numbers, and the row directly above each day
        /// row, are kept.
        /// </summary>
        private void CondenseUnusedRows(Worksheet ws, Dictionary<DateTime, Name> dayNameCells, Dictionary<int, List<int>> populatedCells)
        {
            // find all the rows that have dates, and make a list
            List<int> datedRows = new List<int>();
            // Builds the sorted list of rows that hold day numbers from the names in
            // dateToNameMap.
            foreach (Name name in dayNameCells.Values)
            {
                Range v = name.RefersToRange;
                if (v != null)
                {
                    if (!datedRows.Contains(v.Row))
                    {
                        datedRows.Add(v.Row);
                    }
                }
            }
            datedRows.Sort();

            // The scan starts one row above the last used row and moves upward, stopping above the
            // first day row. Deleting bottom-up keeps the numbers of the rows still to be checked,
            // and of their populatedCells entries, unchanged.
            int lastUsedRowIndex = ws.UsedRange[ws.UsedRange.Rows.Count, 1].Row;
            // go backwards row by row to find "blank" rows
            for (int i = lastUsedRowIndex - 1; i > datedRows[0]; i--)
            {
                // Rows with items, day rows, and the row just above a day row are never deleted.
                if (!populatedCells.ContainsKey(i) && !datedRows.Contains(i) && !datedRows.Contains(i + 1))
                {
                    // count the rows below
                    int rowsBelow = 0;
                    // Despite its name, rowsBelow counts upward to the nearest day row, which
                    // gives the row's offset under its day: with a day row at 10 and i = 16, it
                    // ends at 6.
                    int j = i;
                    while (j >= 1)
                    {
                        if (datedRows.Contains(j))
                        {
                            break;
                        }
                        j--;
                        rowsBelow++;
                    }
                    // Only rows at an offset of at least m_minRowsPerDay are removed; with a
                    // minimum of 6, empty rows at offsets 1–5 remain.
                    if (rowsBelow >= m_minRowsPerDay)
                    {
                        // delete the rows
                        ws.Cells[i, 1].EntireRow.Delete(Type.Missing);
                    }
                }
            }
        }

        #endregion
    }
}
