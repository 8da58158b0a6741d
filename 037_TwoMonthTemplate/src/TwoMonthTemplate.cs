/*
 * Fills an Excel workbook with a calendar laid out as two months per worksheet: the left calendar
 * uses names ending in 1 and the right one names ending in 2. The constructor registers the user
 * options and the validation rules for the named cells the layout needs. Generate reads the
 * options into fields, makes one copy of the first sheet for each pair of months, then writes the
 * dates and adjusts the week rows. PopulateItems places each schedule item through
 * FindAvailableCell, PopulateCell and WrapCellText. A row-to-columns "populated" map is shared by
 * both months on a sheet and by all the helpers, and WrapCellText can turn off the final column
 * resize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using SM = Pribedex.PrintableCal.Common;
using SMI = Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using TemplateOptionCheckbox = Pribedex.PrintableCal.Common.TemplateOptionCheckbox;
using TemplateOptionComboBox = Pribedex.PrintableCal.Common.TemplateOptionComboBox;
using TemplateOptionTimeFormat = Pribedex.PrintableCal.Common.TemplateOptionTimeFormat;
using TimeFormat = Pribedex.PrintableCal.Common.TimeFormat;

namespace TwoMonthTemplate
{
  /// <summary>
  /// Exported to the host as an ITemplate; the Style metadata repeats the STYLE text given to the
  /// base constructor.
  /// </summary>
  [Export(typeof(ITemplate))]
  [ExportMetadata("Style", "Month - 2 Months/Page")]
  public class TwoMonthTemplate : TemplateBase
  {
    /// <summary>
    /// Each label is both the option's caption and the key later passed to GetTemplateOption.
    /// Combo-box values are matched by plain string equality in Generate, so changing a value
    /// constant changes which branch is taken.
    /// </summary>
    private const string OPTION_CLIP_ITEMS = "Clip items in alternate months";
    private const string OPTION_CONDENSE_UNUSED_ROWS = "Condense unused rows";
    private const string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
    private const string OPTION_ITEM_FONT_SIZE = "Item font size:";
    /// <summary>
    /// This entry fails int.TryParse in Generate, which leaves _overrideFontSize null so each
    /// item's own font size applies.
    /// </summary>
    private const string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
    private const string OPTION_MAX_ROWS_PER_DAY = "Max rows per day:";
    private const string OPTION_MIN_ROWS_PER_DAY = "Min rows per day:";
    private const string OPTION_NUMBER_OF_MONTHS = "Number of months:";
    private const string OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";
    private const string OPTION_SHOW_DESCRIPTION = "Show descriptions within items";
    private const string OPTION_SHOW_END_TIME = "Show end time";
    private const string OPTION_SHOW_LOCATION = "Show location";
    private const string OPTION_SHOW_START_TIME = "Show start time";
    private const string OPTION_SHOW_TOOLTIPS = "Show descriptions in tooltips";
    private const string OPTION_SORT_BY_CALENDAR_DATA_SOURCE = "Calendar data source";
    private const string OPTION_SORT_BY_STARTING_TIME = "Starting time";
    private const string OPTION_SORT_ORDER = "Item sort order:";
    private const string OPTION_START_MONTH_AND_YEAR = "Start month:";
    private const string OPTION_START_OUTPUT_AT = "Start output at:";
    private const string OPTION_TEXT_BEHAVIOR = "Text behavior:";
    private const string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
    private const string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
    private const string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
    private const string OPTION_TIME_FORMAT = "Time format:";
    private const string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
    private const string OPTION_USE_BOLD_TITLES = "Use bold text for item titles";
    /// <summary>
    /// The three possible values of the "Start output at:" combo box; any value other than Next or
    /// Selected behaves like the current month.
    /// </summary>
    private const string OPTION_START_AT_CURRENT_MONTH = "Current month";
    private const string OPTION_START_AT_NEXT_MONTH = "Next month";
    private const string OPTION_START_AT_SELECTED_MONTH = "Selected month";
    private const string STYLE = "Month - 2 Months/Page";

    /// <summary>
    /// These defaults are overwritten from the options at the start of every Generate call; the
    /// helper methods read these fields rather than the options.
    /// </summary>
    private bool _boldTimeText = true;
    private bool _boldTitleText;
    private bool _clipItemsInAlternateMonths = true;
    private bool _condenseUnusedRows;
    /// <summary>
    /// After Generate runs, this holds the option value minus one: item rows use offsets 1..this
    /// value below a date row, and the next row is reserved for the "+N more" cell. For example, 8
    /// rows per day gives 7 item rows plus one overflow row.
    /// </summary>
    private int _maxRowsPerDay = 8;
    private int _minRowsPerDay = 4;
    private bool _onlyUseBackgroundForAllDayItems = true;
    /// <summary>
    /// Generate sets this to true once per run, and WrapCellText clears it as soon as it grows a
    /// cell over extra rows. Once cleared, it stays false for the remaining months of that run.
    /// </summary>
    private bool _resizeColumns = true;
    /// <summary>
    /// Null means each item keeps its own appearance font size; otherwise this point size applies
    /// to every item cell and to the test cell.
    /// </summary>
    private int? _overrideFontSize;
    private bool _showDescription;
    private bool _showEndTime;
    private bool _showLocation = true;
    private bool _showStartTime = true;
    private bool _showTooltips;
    /// <summary>
    /// _wrapText and _shrinkText come from the same combo box, so at most one is true; both false
    /// means text neither wraps nor shrinks.
    /// </summary>
    private bool _shrinkText;
    private TimeFormat _timeFormat;
    private bool _wrapText = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="TwoMonthTemplate" /> class.
    /// This constructor must be declared for the addin to be exported and loaded by PrintableCalendar.
    /// </summary>
    public TwoMonthTemplate() : base(STYLE)
    {
      // Defaults to starting at the current month.
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_START_OUTPUT_AT, OPTION_START_AT_CURRENT_MONTH, new[] { OPTION_START_AT_CURRENT_MONTH, OPTION_START_AT_NEXT_MONTH, OPTION_START_AT_SELECTED_MONTH }, true, ""));
      // Supplies the month Generate uses when "Start output at:" is set to the selected-month
      // value, to which this option is linked by its arguments.
      TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), true, OPTION_START_OUTPUT_AT, OPTION_START_AT_SELECTED_MONTH));
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_MONTHS, 2, 2, 60, 2, true, ""));
      var dtfi = DateTimeFormatInfo.CurrentInfo;
      // Day names come from the current culture, and the default is that culture's first day of
      // the week; Generate maps the chosen name back to a DayOfWeek by comparing it with the same
      // localized names.
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, dtfi.GetDayName(dtfi.FirstDayOfWeek), new[] { dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)) }, true, ""));
      // Linked to the condense option, because the minimum only matters when unused rows are
      // condensed.
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MIN_ROWS_PER_DAY, 4, 1, 60, true, OPTION_CONDENSE_UNUSED_ROWS, true));
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_MAX_ROWS_PER_DAY, 8, 1, 60, true, ""));
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT, new[] { OPTION_TEXT_BEHAVIOR_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true, ""));
      // Mixes the string default with integer sizes, which is why the array is typed object[].
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true, ""));
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_SORT_ORDER, OPTION_SORT_BY_STARTING_TIME, new[] { OPTION_SORT_BY_STARTING_TIME, OPTION_SORT_BY_CALENDAR_DATA_SOURCE }, true, ""));
      TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.MilitaryTime, true, OPTION_SHOW_START_TIME, true));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true, true, ""));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true, true, ""));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, false, true, OPTION_SHOW_START_TIME, true));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true, true, ""));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false, true, OPTION_SHOW_TOOLTIPS, false));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_TOOLTIPS, false, true, OPTION_SHOW_DESCRIPTION, false));
      // Generate honours bold titles only when descriptions are also shown.
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TITLES, false, true, OPTION_SHOW_DESCRIPTION, true));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CONDENSE_UNUSED_ROWS, false, true, ""));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_CLIP_ITEMS, true, true, ""));

      // The same set of required names is checked for both calendars: suffix 1 for the left month
      // and suffix 2 for the right.
      for (var i = 1; i <= 2; i++)
      {
        ValidationRules.Add(new NamedCellValidation("Year" + i, "This name is used to determine where the year number should be placed.", ValidationResultType.Error));
        ValidationRules.Add(new NamedCellValidation("Month" + i, "This name is used to determine where the month name should be placed.", ValidationResultType.Error));

        for (var j = 1; j <= 7; j++)
        {
          ValidationRules.Add(new NamedCellValidation("DayName" + i + "_" + j, "This name is used to determine where a day-of-week name should be placed.", ValidationResultType.Error));
        }

        // Validation requires 36 day-number cells, while Generate reads up to DayNumber_37 and
        // skips any name it cannot resolve.
        for (var j = 1; j <= 36; j++)
        {
          ValidationRules.Add(new NamedCellValidation("DayNumber" + i + "_" + j, "This name is used to determine where a day number should be placed.", ValidationResultType.Error));
        }

        const string txt = "The month template consists of 6 week rows containing 7 days each. The cell names are used to determine which row and column should be used for each date, and must be defined in the correct order. Also, each date needs at least 3 placeholder rows.";

        // Each date cell must have at least 3 rows of space before the cell seven positions later,
        // which is the same weekday in the next week. For j = 29 that is DayNumber_36, the last
        // required name.
        for (var j = 1; j <= 29; j++)
        {
          ValidationRules.Add(new CellOffsetValidation("DayNumber" + i + "_" + j, 3, Direction.Below, "DayNumber" + i + "_" + (j + 7), txt, ValidationResultType.Error));
        }

        // These five loops chain the cells inside each week row: 1→7, 8→14, 15→21, 22→28 and
        // 29→34. Each cell's successor must lie in the DownAndToTheRight direction from it.
        for (var j = 1; j < 7; j++)
        {
          ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + j, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + (j + 1) }, txt, ValidationResultType.Error));
        }

        for (var j = 8; j < 14; j++)
        {
          ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + j, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + (j + 1) }, txt, ValidationResultType.Error));
        }

        for (var j = 15; j < 21; j++)
        {
          ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + j, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + (j + 1) }, txt, ValidationResultType.Error));
        }

        for (var j = 22; j < 28; j++)
        {
          ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + j, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + (j + 1) }, txt, ValidationResultType.Error));
        }

        for (var j = 29; j < 34; j++)
        {
          ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + j, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + (j + 1) }, txt, ValidationResultType.Error));
        }

        ValidationRules.Add(new CellPositionValidation("DayNumber" + i + "_" + 36, Direction.DownAndToTheRight, new[] { "DayNumber" + i + "_" + 37 }, txt, ValidationResultType.Error));
      }

      // Only a warning, because the layout still works if the two calendars are arranged
      // differently.
      ValidationRules.Add(new CellPositionValidation("Month1", Direction.DownAndToTheRight, new[] { "Month2" }, "The template is defined to show two months. The first month should be to the left of the second month.", ValidationResultType.Warning));
      ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

      // Word output is landscape, fitted to the page width, with no vertical cell padding and 2
      // points of horizontal padding.
      WordOptions.IsOrientationPortrait = false;
      WordOptions.AutoFitToPageWidth = true;
      WordOptions.CellPaddingTopPts = 0f;
      WordOptions.CellPaddingBottomPts = 0f;
      WordOptions.CellPaddingLeftPts = 2f;
      WordOptions.CellPaddingRightPts = 2f;
    }

    public override Image Icon => global::Pribedex.PrintableCal.Addins.Templates.TwoMonthTemplate.Properties.Resources.twomonth;

    /// <summary>
    /// Generate output from the template.
    /// </summary>
    /// <param name="workbook">The workbook.</param>
    /// <param name="calendars">The calendars.</param>
    /// <param name="status">The status.</param>
    public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
    {
      // Any exception is shown to the user through FormError instead of being rethrown. The
      // finally block resets the static sort flag, because it is shared by every use of
      // ScheduleItemComparer.
      try
      {
        var dtfi = DateTimeFormatInfo.CurrentInfo;

        // The first visible date is always the 1st of a month, which the grid and the sheet naming
        // depend on.
        var firstVisibleDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        var startType = GetTemplateOption(OPTION_START_OUTPUT_AT).ToString();
        if (startType == OPTION_START_AT_NEXT_MONTH)
        {
          firstVisibleDate = firstVisibleDate.AddMonths(1);
        }
        else if (startType == OPTION_START_AT_SELECTED_MONTH)
        {
          // The stored option value is the DateTime month chosen by the user.
          firstVisibleDate = (DateTime) GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
        }

        var monthCount = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_MONTHS));
        // Example: a start of 1 Mar 2024 with 4 months gives 1 Jul 2024 minus one day, so the last
        // visible date is 30 Jun 2024.
        var lastVisibleDate = firstVisibleDate.AddMonths(monthCount).AddDays(-1);

        var monthStart = firstVisibleDate;
        // End of the current month at midnight; later fetches add 1439 minutes to reach 23:59 of
        // that day.
        var monthEnd = firstVisibleDate.AddMonths(1).AddDays(-1);

        // A static flag on the comparer, so it affects all item sorting until the finally block
        // resets it.
        SM.ScheduleItemComparer.GroupByCalendarDataSource = GetTemplateOption(OPTION_SORT_ORDER).ToString() == OPTION_SORT_BY_CALENDAR_DATA_SOURCE;
        _timeFormat = (TimeFormat) GetTemplateOption(OPTION_TIME_FORMAT);
        _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
        _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
        _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
        _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
        _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
        _showTooltips = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_TOOLTIPS));
        // Bold titles depend on descriptions being shown, whatever the bold-titles checkbox says.
        _boldTitleText = _showDescription && Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TITLES));
        _minRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MIN_ROWS_PER_DAY));
        // One is subtracted so that _maxRowsPerDay is the last item offset below a date row,
        // keeping the following row for the overflow cell.
        _maxRowsPerDay = Convert.ToInt32(GetTemplateOption(OPTION_MAX_ROWS_PER_DAY)) - 1;
        _condenseUnusedRows = Convert.ToBoolean(GetTemplateOption(OPTION_CONDENSE_UNUSED_ROWS));
        _wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
        _shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
        _clipItemsInAlternateMonths = Convert.ToBoolean(GetTemplateOption(OPTION_CLIP_ITEMS));
        _resizeColumns = true;

        int tmpFontSize;
        // "Use default" fails to parse and gives null; a choice such as "12" gives 12.
        _overrideFontSize = int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out tmpFontSize)
                       ? tmpFontSize
                       : (int?) null;
        // Sunday is the fallback: any name that matches none of the Monday to Saturday names
        // leaves it unchanged.
        var firstDayOfWeek = DayOfWeek.Sunday;
        var firstDayOfWeekName = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();

        if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Monday))
        {
          firstDayOfWeek = DayOfWeek.Monday;
        }
        else if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Tuesday))
        {
          firstDayOfWeek = DayOfWeek.Tuesday;
        }
        else if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Wednesday))
        {
          firstDayOfWeek = DayOfWeek.Wednesday;
        }
        else if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Thursday))
        {
          firstDayOfWeek = DayOfWeek.Thursday;
        }
        else if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Friday))
        {
          firstDayOfWeek = DayOfWeek.Friday;
        }
        else if (firstDayOfWeekName == dtfi.GetDayName(DayOfWeek.Saturday))
        {
          firstDayOfWeek = DayOfWeek.Saturday;
        }

        // 40 percent of the progress bar is split evenly over the months.
        var progressIncrement = (double) 40 / (double) monthCount;

        // In clip mode all data for the whole range is fetched once up front, and each month later
        // reads only its own days. Otherwise each month initializes its own grid range, which can
        // include days of the neighbouring months.
        if (_clipItemsInAlternateMonths)
        {
          status.StartOperation("Retrieving data from calendar sources...", 50);
          calendars.Initialize(firstVisibleDate, lastVisibleDate, status);
          status.EndOperation();

          status.StartOperation("Preparing output...", 60);
        }
        else
        {
          // Without clipping, each month starts two progress operations, one before and one after
          // its data fetch, so 80 percent is split over 2 × monthCount steps.
          progressIncrement = (double) 80 / (2 * (double) monthCount);
          status.StartOperation("Preparing output...", 20);
        }

        // Sheet names show only month abbreviations unless the output crosses a year boundary. For
        // example, Dec 2024 to Mar 2025 adds the year to every name.
        var dateFormat = "MMM";

        if (firstVisibleDate.Year != lastVisibleDate.Year)
        {
          dateFormat = "MMM yyyy";
        }

        // Sheet 1 is the template. Its workbook names are rescoped to that sheet before copying,
        // because later steps look names up through each copy's own ws.Names.
        Excel.Worksheet monthSheet = workbook.Sheets[1];
        ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, monthSheet);
        Excel.Worksheet lastMonthSheet = monthSheet;
        Excel.Worksheet firstMonthSheet = null;

        // Clone the current sheet since it will be used for the next month
        for (var i = 2; i <= monthCount; i += 2)
        {
          monthSheet.Copy(Type.Missing, lastMonthSheet);
          var curMonthSheet = (int) Math.Ceiling(((double) i / 2));
          Excel.Worksheet wsNew = workbook.Sheets[curMonthSheet + 1];
          ExcelUtils.SetWorkSheetName(workbook, wsNew, monthStart.ToString(dateFormat) + " - " + monthStart.AddMonths(1).ToString(dateFormat));
          monthStart = monthStart.AddMonths(2);
          lastMonthSheet = wsNew;
        }

        // A hidden scratch sheet is added at the end; its A1 is the test cell WrapCellText uses to
        // measure wrapped text height without touching the calendar. It is deleted after all
        // months are written.
        var testSheet = workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
        testSheet.Visible = Excel.XlSheetVisibility.xlSheetHidden;

        var testCell = testSheet.Cells[1, 1] as Excel.Range;
        if (_wrapText)
        {
          // The normal style is updated while the template sheet still exists, before that sheet
          // is deleted below.
          ExcelUtils.UpdateNormalStyle(workbook, monthSheet, _overrideFontSize, calendars);
        }

        // Deleting the template shifts every copy down one index, so month pair n ends up on
        // Sheets[n].
        monthSheet.Delete();

        // Process each month
        monthStart = firstVisibleDate;
        monthEnd = monthStart.AddMonths(1).AddDays(-1);

        status.EndOperation();

        // Maps a row number to the columns already used on it. A new map is created for each left
        // month, so both calendars on a sheet share one map.
        var populatedCells = new Dictionary<int, List<int>>();
        var sheetItems = new List<IScheduleItem>();

        for (var curMonthCnt = 1; curMonthCnt <= monthCount; curMonthCnt++)
        {
          // Each operation moves the target percentage forward by one increment from the current
          // value.
          status.StartOperation("Processing " + monthStart.ToString("MMMM yyyy") + "...", status.PercentComplete + progressIncrement);

          // Months 1 and 2 go to sheet 1, months 3 and 4 to sheet 2, and so on.
          var curMonthSheet = (int) Math.Ceiling(curMonthCnt / 2.0);

          Excel.Worksheet ws = workbook.Sheets[curMonthSheet];

          var curCalNum = 1;

          // Even months fill the right-hand calendar (suffix 2). Odd months start a new sheet, so
          // the per-sheet populated map and the legend item list are reset.
          if (curMonthCnt % 2 == 0)
          {
            curCalNum = 2;
          }
          else
          {
            // just a left page of the month
            populatedCells = new Dictionary<int, List<int>>();
            sheetItems.Clear();
          }

          var curCalNumStr = curCalNum.ToString();

          var names = ws.Names;

          names.Item("Month" + curCalNumStr, Type.Missing, Type.Missing).RefersToRange.Value = dtfi.GetMonthName(monthStart.Month);
          names.Item("Year" + curCalNumStr, Type.Missing, Type.Missing).RefersToRange.Value = monthStart.Year;
          // The first sheet written is activated at the end so the output opens at the first
          // month.
          if (firstMonthSheet == null)
          {
            firstMonthSheet = ws;
          }

          // Rotates the day names so the first column matches the chosen first day of the week.
          string[] daysOfWeek = { dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)) };

          switch (firstDayOfWeek)
          {
            case DayOfWeek.Monday:
              daysOfWeek = new[] { dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday) };
              break;
            case DayOfWeek.Tuesday:
              daysOfWeek = new[] { dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday) };
              break;
            case DayOfWeek.Wednesday:
              daysOfWeek = new[] { dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday) };
              break;
            case DayOfWeek.Thursday:
              daysOfWeek = new[] { dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday) };
              break;
            case DayOfWeek.Friday:
              daysOfWeek = new[] { dtfi.GetDayName(DayOfWeek.Friday), (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday) };
              break;
            case DayOfWeek.Saturday:
              daysOfWeek = new[] { (dtfi.GetDayName(DayOfWeek.Saturday)), dtfi.GetDayName(DayOfWeek.Sunday), dtfi.GetDayName(DayOfWeek.Monday), dtfi.GetDayName(DayOfWeek.Tuesday), dtfi.GetDayName(DayOfWeek.Wednesday), dtfi.GetDayName(DayOfWeek.Thursday), dtfi.GetDayName(DayOfWeek.Friday) };
              break;
          }

          for (var i = 1; i <= 7; i++)
          {
            var name = "DayName" + curCalNumStr + "_" + i;
            if (names.Item(name, Type.Missing, Type.Missing) != null)
            {
              names.Item(name, Type.Missing, Type.Missing).RefersToRange.Value = daysOfWeek[i - 1];
            }
          }
          // Walks back to the grid's first date. For example, May 2024 starts on a Wednesday, so a
          // Sunday-first grid begins on 28 Apr 2024.
          var firstWeekday = monthStart;
          while (firstWeekday.DayOfWeek != firstDayOfWeek)
          {
            firstWeekday = firstWeekday.AddDays(-1);
          }

          var firstDayOfCal = firstWeekday;

          var dateToNameMap = new Dictionary<DateTime, Excel.Name>();
          var rowsWithDates = new List<int>();
          // Fills up to 37 consecutive dates into the DayNumber cells as real DateTime values. The
          // date-to-name map it builds drives item placement, and rowsWithDates collects each
          // distinct row that holds date cells.
          for (var i = 1; i <= 37; i++)
          {
            var name = "DayNumber" + curCalNumStr + "_" + i;
            var resolvedDataName = names.Item(name, Type.Missing, Type.Missing);
            if (resolvedDataName != null)
            {
              Excel.Range dateCell = resolvedDataName.RefersToRange;
              if (dateCell != null)
              {
                dateCell.Value = firstWeekday;
                dateToNameMap.Add(firstWeekday, resolvedDataName);
              }

              if (!rowsWithDates.Contains(dateCell.Row))
              {
                rowsWithDates.Add(dateCell.Row);
              }
            }

            // After the loop this is one day past the last slot, which is why lastDayInCal
            // subtracts a day.
            firstWeekday = firstWeekday.AddDays(1);
          }

          // Inserting or deleting entire rows also moves the right-hand calendar, so the week rows
          // are resized only once per sheet, on the left month.
          if (curMonthCnt % 2 != 0)
          {
            // Resize each week to the maximum rows per day
            var rowsPerDay = new Dictionary<int, int>();
            // The last used row bounds the gap counted after the lowest week.
            Excel.Range last = ws.UsedRange[ws.UsedRange.Rows.Count, 1];
            var shtMax = last.Row;
            // For each date row, counts the rows down to the next date row, storing the gap minus
            // one. Date rows 5 and 10 leave rows 6 to 9 between them, so 3 is stored.
            for (var i = 0; i < rowsWithDates.Count; i++)
            {
              var cur = rowsWithDates[i] + 1;
              var rowsAvail = 1;
              while (cur <= shtMax)
              {
                if (rowsWithDates.Contains(cur))
                {
                  break;
                }

                rowsAvail++;
                cur++;
              }

              // Each stored count is later compared with _maxRowsPerDay, so after adjustment every
              // date row is followed by exactly the option's rows-per-day count.
              rowsPerDay.Add(rowsWithDates[i], rowsAvail - 2);
            }

            // Rows are processed bottom-up, so inserting or deleting below a date row never shifts
            // the date rows still to be processed above it.
            rowsWithDates.Sort();
            for (var i = rowsWithDates.Count - 1; i >= 0; i += -1)
            {
              // Continuing the example: with 8 rows per day (_maxRowsPerDay 7) and 3 stored, 4
              // rows are inserted at rows 7 to 10, and the next date row moves to 14.
              var calRowDif = _maxRowsPerDay - rowsPerDay[rowsWithDates[i]];
              if (calRowDif > 0)
              {
                Excel.Range insertRangeT = ws.Cells[rowsWithDates[i] + 2, 1];
                Excel.Range insertRangeB = ws.Cells[rowsWithDates[i] + calRowDif + 1, 1];
                ws.get_Range(insertRangeT.EntireRow, insertRangeB.EntireRow).Insert(Excel.XlInsertShiftDirection.xlShiftDown, Excel.XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
              }
              else if (calRowDif < 0)
              {
                // A negative difference deletes rows just below the date row. For example, 9
                // stored against 7 removes rows row+1 to row+2.
                Excel.Range deleteRangeT = ws.Cells[rowsWithDates[i] + 1, 1];
                Excel.Range deleteRangeB = ws.Cells[rowsWithDates[i] - calRowDif, 1];
                ws.get_Range(deleteRangeT.EntireRow, deleteRangeB.EntireRow).Delete(Excel.XlDeleteShiftDirection.xlShiftUp);
              }
            }

            // autofit to the pages existing dimensions
            if (!_condenseUnusedRows || _minRowsPerDay == _maxRowsPerDay)
            {
              ExcelUtils.FitToPage(ws);
            }
          }

          // The last date shown in this grid, including any days from the following month.
          var lastDayInCal = firstWeekday.AddDays(-1);
          List<IScheduleItem> items = null;
          if (_clipItemsInAlternateMonths)
          {
            // Fetch items for this month
            items = calendars.GetItemsInRange(monthStart, monthEnd.AddMinutes(1439), true, true, true, false);
            PopulateItems(workbook, ws, testCell, monthStart, monthEnd, dateToNameMap, populatedCells, items);
          }
          else
          {
            // Fetch items for this month
            calendars.Initialize(firstDayOfCal, lastDayInCal.AddMinutes(1439), status);
            items = calendars.GetItemsInRange(firstDayOfCal, lastDayInCal.AddMinutes(1439), true, true, true, false);
            PopulateItems(workbook, ws, testCell, firstDayOfCal, monthEnd, dateToNameMap, populatedCells, items);
            status.EndOperation();
            status.StartOperation("Processing " + monthStart.ToString("MMMM yyyy") + "...", status.PercentComplete + progressIncrement);
          }

          // Items from both months of the sheet are collected so the legend covers the whole page.
          sheetItems.AddRange(items);

          // Condense unused rows
          if (_condenseUnusedRows && curMonthCnt % 2 == 0 && _minRowsPerDay < _maxRowsPerDay)
          {
            CondenseUnusedRows(ws, dateToNameMap, populatedCells);
          }

          // Readjust column widths based on reduced row heights
          if (_resizeColumns)
          {
            ExcelUtils.FitToPage(ws);
          }

          // The legend and mini calendar are added once per sheet, after its second calendar is
          // filled.
          if (curCalNum == 2)
          {
            // Add mini month and legend to the calendar
            ExcelUtils.InsertLegend(names, workbook, sheetItems);
            ExcelUtils.InsertMiniMonthCalendar(names, workbook, firstVisibleDate);
          }

          monthStart = monthStart.AddMonths(1);
          monthEnd = monthStart.AddMonths(1).AddDays(-1);

          status.EndOperation();
        }

        // The scratch sheet is removed before returning, so it never appears in the output.
        testSheet.Delete();

        if (firstMonthSheet != null)
        {
          firstMonthSheet.Activate();
        }
      }
      catch (Exception exc)
      {
        FormError.ShowError(exc);
      }
      finally
      {
        SM.ScheduleItemComparer.GroupByCalendarDataSource = false;
      }
    }

    /// <summary>
    /// Deletes empty rows inside each day block, but keeps the row just above every date row and
    /// never shrinks a block below the minimum rows per day. Rows are checked bottom-up, from the
    /// second-to-last used row to just below the first date row, so deleting a row does not shift
    /// the rows still to be checked.
    /// </summary>
    private void CondenseUnusedRows(Excel.Worksheet ws, Dictionary<DateTime, Excel.Name> dayNameCells, Dictionary<int, List<int>> populatedCells)
    {
      // Only the row numbers are needed here; both calendars share the same date rows.
      var dayNameRows = new List<int>();
      foreach (var name in dayNameCells.Values)
      {
        Excel.Range dateCell = name.RefersToRange;
        if (dateCell != null && !dayNameRows.Contains(dateCell.Row))
        {
          dayNameRows.Add(dateCell.Row);
        }
      }

      dayNameRows.Sort();

      Excel.Range last = ws.UsedRange[ws.UsedRange.Rows.Count, 1];

      for (var i = last.Row - 1; i > dayNameRows[0]; i--)
      {
        // A row counts as populated if any column on it is used, which protects rows used by
        // either calendar on the sheet.
        if (!populatedCells.ContainsKey(i) && !dayNameRows.Contains(i) && !dayNameRows.Contains(i + 1))
        {
          // this row wasn't populated and isn't a spacer between months
          var rowCount = 0;
          // Count the rows back to the date row above
          for (var j = i; j >= 1; j--)
          {
            if (dayNameRows.Contains(j))
            {
              break;
            }

            rowCount += 1;
          }

          if (rowCount >= _minRowsPerDay)
          {
            // Delete the row
            ws.Cells[i, 1].EntireRow.Delete();
          }
        }
      }
    }

    /// <summary>
    /// Returns the first cell in the date's column below its date cell whose row and column are not
    /// yet marked as used, trying offsets 1 to maxRows. Returns null if the date has no cell or
    /// every offset is taken. It does not mark the cell as used; the caller does that.
    /// </summary>
    private Excel.Range FindAvailableCell(Excel.Worksheet ws, Excel.Names names, Dictionary<DateTime, Excel.Name> dateToNameMap, Dictionary<DateTime, int> dateToKnownOffsetMap, Dictionary<int, List<int>> populatedCells, DateTime date, int maxRows)
    {
      // Let's find a place to put this thing
      Excel.Range cell = null;
      if (dateToNameMap.ContainsKey(date))
      {
        Excel.Range dateCell = dateToNameMap[date].RefersToRange;
        var curDayOffset = 1;
        // The known-offset map remembers where the previous search for this date stopped, so later
        // items on the same date skip rows already handed out. The map belongs to one
        // PopulateItems call, so it applies to one month only.
        if (dateToKnownOffsetMap.ContainsKey(date))
        {
          curDayOffset = dateToKnownOffsetMap[date];
        }

        var curRow = dateCell.Row;
        var curCol = dateCell.Column;

        while (cell == null && curDayOffset <= maxRows)
        {
          curRow = dateCell.Row + curDayOffset;
          if (!populatedCells.ContainsKey(curRow) || !populatedCells[curRow].Contains(curCol))
          {
            cell = ws.Cells[curRow, curCol] as Excel.Range;
          }

          // The offset is stored after each step, including the step that found a cell, so the
          // next item for this date starts one row lower. For example, a hit at offset 1 stores 2.
          curDayOffset += 1;
          if (!dateToKnownOffsetMap.ContainsKey(date))
          {
            dateToKnownOffsetMap.Add(date, curDayOffset);
          }
          else
          {
            dateToKnownOffsetMap[date] = curDayOffset;
          }
        }
      }

      return cell;
    }

    /// <summary>
    /// Writes one item's text and appearance into a cell. Font size comes from the override, else
    /// from the item if larger than 1.
    /// </summary>
    private void PopulateCell(ScheduleItemCell calendarCell, Excel.Range cell)
    {
      cell.Value = calendarCell.Text;
      if (_overrideFontSize != null)
      {
        cell.Font.Size = (int) _overrideFontSize;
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
      // When background colour is limited to all-day items, a timed single-day item shows its
      // border colour, or failing that its background colour, as the text colour. Colours that are
      // transparent (alpha 0) or white are skipped, and the fore colour is the final fallback.
      if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
      {
        cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
      }
      else
      {
        if ((calendarCell.Appearance.BorderColor.A != 0) && (calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb()))
        {
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
        }
        else if ((calendarCell.Appearance.BackgroundColor.A != 0) && (calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb()))
        {
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
        }
        else
        {
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
        }
      }

      switch (calendarCell.Appearance.HorizontalAlignment)
      {
        case SMI.HorizontalAlignment.Center:
          cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
          break;
        case SMI.HorizontalAlignment.Left:
          cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
          break;
        case SMI.HorizontalAlignment.Right:
          cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
          break;
      }

      // The same rule gives timed single-day items a transparent fill while the option is on.
      if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay)
      {
        cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
      }
      else
      {
        cell.Interior.Color = ColorTranslator.ToOle(Color.Transparent);
      }

      UpdateBorder(calendarCell, cell);

      // Tooltip handling
      if (!string.IsNullOrEmpty(calendarCell.Tooltip) && calendarCell.Text != calendarCell.Tooltip)
      {
        cell.ClearComments();
        Excel.Comment moreItemComment = cell.AddComment(calendarCell.Tooltip);
        moreItemComment.Shape.TextFrame.AutoSize = true;
        // Wide comments are capped at 400 points while keeping the area. For example, 600×50
        // becomes 400×75.
        if (moreItemComment.Shape.Width > 400)
        {
          var area = moreItemComment.Shape.Width * moreItemComment.Shape.Height;
          moreItemComment.Shape.Width = 400;
          moreItemComment.Shape.Height = area / 400;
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
    /// Places every item of one month into the grid. Each item takes the first free row under its
    /// first date and is merged across adjacent columns for multi-day spans, starting a new cell
    /// when the span wraps to the next week row. When a date has no free row, items go to that
    /// date's overflow row, which is rendered after all items as either the single item or a "+N
    /// more" cell with a tooltip listing them.
    /// </summary>
    private void PopulateItems(Excel.Workbook wb, Excel.Worksheet ws, Excel.Range testCell, DateTime firstVisibleDate, DateTime lastVisibleDate, Dictionary<DateTime, Excel.Name> dateToNameMap, Dictionary<int, List<int>> populatedCells, List<IScheduleItem> items)
    {
      // Collects the overflow items for each date; they are rendered in the loop at the end of
      // this method.
      var moreDateToCellMap = new Dictionary<DateTime, MoreItemInfo>();
      // this will keep track of offsets we've already seen for a month row
      var dateToKnownOffsetMap = new Dictionary<DateTime, int>();
      Excel.Names names = ws.Names;
      foreach (IScheduleItem item in items)
      {
        try
        {
          var calendarCell = new ScheduleItemCell();
          calendarCell.Initialize(item, _timeFormat, _showStartTime, _showEndTime, _showLocation, _showDescription, _showTooltips, false, false, _boldTimeText, _boldTitleText);
          var startDate = item.StartDateTime.Date;
          var endDate = item.EndDateTime.Date;

          // True when no later item in the list covers this item's whole date span. WrapCellText
          // may then grow the item into the reserved overflow row. This is computed from the
          // unclipped dates.
          var isLastItemOnDate = items.LastOrDefault(x => (x.StartDateTime.Date <= startDate) && (x.EndDateTime.Date >= endDate)) == item;

          if (_clipItemsInAlternateMonths)
          {
            // The PopulateCell routine will draw to all the available cells, which if crossing over month boundaries
            // will look weird. If we are clipping by month, we either update the item boundaries (and force it to be a single
            // day event) or pass an all-day flag. This is important for calculating the cell width for the spanned particular day.
            if (startDate < firstVisibleDate)
            {
              startDate = firstVisibleDate;
            }

            if (endDate > lastVisibleDate)
            {
              // Clips to 23:59 of the month's last day. Because itemDate steps from midnight in
              // whole days, the last day is still included by the <= test.
              endDate = lastVisibleDate.AddDays(1).AddMinutes(-1);
            }
          }

          var itemDate = startDate;

          Excel.Range cell = null;
          Excel.Name resolvedDataName = null;
          Excel.Name lastResolvedDataName = null;
          var startCol = -1;
          var endCol = -1;
          var lastTestRow = -1;
          var col = -1;

          // Steps through the item's days one at a time; days with no grid cell, for example
          // outside the 37 slots, are skipped.
          while (itemDate <= endDate)
          {
            if (dateToNameMap.TryGetValue(itemDate, out resolvedDataName))
            {
              // A new week row or a non-adjacent column starts a new cell
              if (resolvedDataName.RefersToRange.Column <= col || resolvedDataName.RefersToRange.Column > col + 1)
              {
                col = resolvedDataName.RefersToRange.Column;
                lastTestRow = -1;
              }

              var alreadyMerged = false;

              if (lastTestRow == -1)
              {
                // First item for this date.  If we already created a cell for a previous date, wrap up the text for that cell.
                if (cell != null)
                {
                  // Short circuit previous assumptions about row height due to text wrapping
                  WrapCellText(wb, ws, testCell, populatedCells, calendarCell, cell, lastResolvedDataName, startCol, endCol, isLastItemOnDate);
                  cell = null;
                }

                lastResolvedDataName = resolvedDataName;

                // Find an available cell for this date
                cell = FindAvailableCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, itemDate, _maxRowsPerDay);

                if (cell == null)
                {
                  // If we couldn't find an empty cell, lump this item into the more... category for the current date
                  cell = ws.Cells[resolvedDataName.RefersToRange.Row + _maxRowsPerDay + 1, resolvedDataName.RefersToRange.Column] as Excel.Range;
                  if (!moreDateToCellMap.ContainsKey(itemDate))
                  {
                    // Clear out this cell
                    cell.Value = "";
                    moreDateToCellMap.Add(itemDate, new MoreItemInfo(cell, calendarCell));
                  }
                  else
                  {
                    moreDateToCellMap[itemDate].Items.Add(calendarCell);
                  }

                  // Mark this cell as populated
                  if (!populatedCells.ContainsKey(cell.Row))
                  {
                    populatedCells.Add(cell.Row, new List<int>());
                  }

                  populatedCells[cell.Row].Add(cell.Column);

                  // We've processed this day. Go on to the next date.
                  itemDate = itemDate.AddDays(1);
                  continue;
                }

                // Initialize the column range
                col = cell.Column;
                startCol = col;
                endCol = col;

                // Mark this cell as populated
                if (!populatedCells.ContainsKey(cell.Row))
                {
                  populatedCells.Add(cell.Row, new List<int>());                  
                }

                populatedCells[cell.Row].Add(cell.Column);
              }
              else
              {
                // Merge neighboring cells to accomodate for the multi-day text
                if (cell != null)
                {
                  Excel.Range newCell = ws.Cells[cell.Row, col + 1] as Excel.Range;

                  // Mark this cell as populated
                  col = col + 1;
                  populatedCells[cell.Row].Add(col);
                  endCol = col;

                  cell = ws.get_Range(cell, newCell);
                  // Unmerging first lets the range be merged again after it grows from an already
                  // merged segment.
                  cell.UnMerge();
                  cell.Merge(Type.Missing);
                  alreadyMerged = true;
                  UpdateBorder(calendarCell, cell);
                }
              }

              // this means we couldn't find a place to put this date's info :(
              if (cell == null)
              {
                break;
              }

              // Text is written only when a segment is started; a merged extension keeps the text
              // already in its first cell.
              if (!alreadyMerged)
              {
                // Update starting row for last print
                lastTestRow = cell.Row;
                PopulateCell(calendarCell, cell);
              }

              itemDate = itemDate.AddDays(1);
            }
            else
            {
              itemDate = itemDate.AddDays(1);
            }
          }

          // Check to see if we have any items to shove in the more render cells
          cell = WrapCellText(wb, ws, testCell, populatedCells, calendarCell, cell, lastResolvedDataName, startCol, endCol, isLastItemOnDate);
        }
        catch (Exception exc)
        {
          throw exc;
        }
      }

      foreach (MoreItemInfo mii in moreDateToCellMap.Values)
      {
        Excel.Range moreItemCell = mii.Cell;
        var itemCount = mii.Items.Count;
        // With a single overflow item, that item is shown in full instead of a "+1 more" label.
        if (itemCount == 1)
        {
          // Special case, in case the "more..." is a false alarm. If there's only one item, let's show it instead.
          PopulateCell(mii.Items[0], moreItemCell);
          moreItemCell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
        }
        else
        {
          var fullItemTooltip = "";
          foreach (ScheduleItemCell sic in mii.Items)
          {
            // Bold tags are removed because the tooltip is plain comment text; when descriptions
            // are shown, a blank line separates the items.
            if (!string.IsNullOrEmpty(sic.Text))
            {
              fullItemTooltip = fullItemTooltip + sic.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
              if (_showDescription)
              {
                fullItemTooltip = fullItemTooltip + "\n";
              }
            }
          }

          fullItemTooltip = fullItemTooltip.Trim();
          // For example, three overflow items on a date show "+3 more", and the full list is in
          // the comment.
          moreItemCell.Value = "+" + itemCount + " more";
          moreItemCell.ClearComments();
          Excel.Comment moreItemComment = moreItemCell.AddComment(fullItemTooltip);
          moreItemComment.Shape.TextFrame.AutoSize = true;
          if (moreItemComment.Shape.Width > 400)
          {
            var area = moreItemComment.Shape.Width * moreItemComment.Shape.Height;
            moreItemComment.Shape.Width = 400;
            moreItemComment.Shape.Height = area / 400;
          }

          // Mark this cell as populated
          if (!populatedCells.ContainsKey(moreItemCell.Row))
          {
            populatedCells.Add(moreItemCell.Row, new List<int>());
          }

          populatedCells[moreItemCell.Row].Add(moreItemCell.Column);
        }
      }
    }

    /// <summary>
    /// Draws a continuous border in the item's border colour and thickness. This applies only when
    /// the border colour is not fully transparent and the item is all-day, multi-day, or background
    /// colouring is not limited to all-day items. Errors raised by Excel while setting the border
    /// are ignored, leaving the border as it was.
    /// </summary>
    private void UpdateBorder(ScheduleItemCell calendarCell, Excel.Range cell)
    {
      if (calendarCell.Appearance.BorderColor.A != 0 && (!_onlyUseBackgroundForAllDayItems || calendarCell.IsMultiday || calendarCell.IsAllDay))
      {
        try
        {
          var curColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
          // Excel doesn't let us work with multiple conditional formats on a range, but it might already have a format
          // that is set to exactly what we need. Let's check.
          if (cell.Borders.Color != curColor || (cell.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString()))
          {
            // If the border isn't what we want, assign it. Otherwise leave the range alone so Excel doesn't get confused.
            cell.FormatConditions.Delete();
            cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
            cell.Borders.Color = curColor;
            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
          }
        }
        catch
        {
        }
      }
    }

    // Fit text to cell using a special test cell reference that is not part of the calendar ranges
    private Excel.Range WrapCellText(Excel.Workbook wb, Excel.Worksheet ws, Excel.Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell, Excel.Range cell, Excel.Name resolvedDataName, int startCol, int endCol, bool isLastItemOnDate)
    {
      // Does nothing unless text wraps and the cell holds text for a known date; in that case the
      // original cell is returned unchanged.
      if (_wrapText && cell != null && cell.Value != null && resolvedDataName != null)
      {
        // The test cell copies the item's text and font so its autofitted height matches what the
        // real cell needs.
        testCell.Value = calendarCell.Text;
        if (_overrideFontSize != null)
        {
          testCell.Font.Size = (int) _overrideFontSize;
        }
        else if (calendarCell.Appearance.FontSize > 1)
        {
          testCell.Font.Size = calendarCell.Appearance.FontSize;
        }

        if (!String.IsNullOrEmpty(calendarCell.Appearance.FontName))
        {
          testCell.Font.Name = calendarCell.Appearance.FontName;
        }

        var colCount = cell.Columns.Count;

        // Normalize with the text that will be rendered. This might have been modified since the last time we updated the normal text style.
        testCell.Font.Bold = calendarCell.Appearance.IsBold;
        testCell.Font.Italic = calendarCell.Appearance.IsItalic;
        testCell.Font.Underline = calendarCell.Appearance.IsUnderline;
        ExcelUtils.FormatCellText(testCell);

        if (cell.ColumnWidth is double)
        {
          try
          {
            // The test column starts at the cell's column width times its column count, capped at
            // 250 characters. It is then widened in 0.5 steps until its point width reaches the
            // merged cell's width.
            testCell.ColumnWidth = Math.Min(cell.ColumnWidth * colCount, 250);

            while (testCell.Width < cell.Width && testCell.ColumnWidth < 250)
            {
              testCell.ColumnWidth += 0.5;
            }
          }
          catch
          {
          }
        }

        testCell.WrapText = true;

        // Row resizing
        testCell.EntireRow.AutoFit();

        // Use an int ratio division and compare against original remainder to calculate a more mathematically expected # of rows it should take
        double wrapHeight = testCell.Height;
        double cellHeight = cell.Height;

        // Extra rows are only considered when the wrapped text is taller than the cell.
        if (wrapHeight > cellHeight)
        {
          // Calculate the number of extra rows necessary to fit the data
          double rowRatio = (wrapHeight / cellHeight);
          // The height ratio is rounded up only when its fraction exceeds WRAP_FUDGE_FACTOR. For
          // example, 45/15 = 3.0 gives 2 added rows, while 50/15 ≈ 3.33 gives 3 added rows if 0.33
          // exceeds the factor and 2 otherwise.
          int rowsAdded = Convert.ToInt32(((rowRatio - Math.Truncate(rowRatio)) > ExcelUtils.WRAP_FUDGE_FACTOR) ? Math.Ceiling(rowRatio) : Math.Floor(rowRatio)) - 1;

          // The last row allowed is the overflow row. It is left free unless this is the last item
          // covering its dates.
          int lastDataRowAllowed = resolvedDataName.RefersToRange.Row + _maxRowsPerDay + 1;
          // This flag determinds whether to tell Excel to adjust the vertical alignment to top (because of a blank row that didn't get overridden due to a size limitation)
          var triggerAlignTop = false;
          if (!isLastItemOnDate) {
              lastDataRowAllowed = lastDataRowAllowed - 1;
          }
          // For example, a date row at 10 with _maxRowsPerDay 7 allows up to row 18. A cell at row
          // 12 asking for 8 extra rows is cut back to 6 and aligned to the top.
          if (cell.Row + rowsAdded > lastDataRowAllowed)
          {
            // This runs off the end of the calendar...
            rowsAdded = lastDataRowAllowed - cell.Row;
            triggerAlignTop = true;
          }

          // Check for population and adjust as last resort (actually, checking populated rows supercedes the before checks when using the less greedy method)
          for (int i = cell.Row+1; i <= cell.Row + rowsAdded ; i++)
          {
              if (populatedCells.ContainsKey(i))
              {
                  for (int n = startCol; n <= endCol; n++)
                  {
                      if (populatedCells[i].Contains(n))
                      {
                          rowsAdded = i - cell.Row - 1;
                          triggerAlignTop = true;
                          break;
                      }
                  }
              }
          }

          if (rowsAdded > 0)
          {
            // We're using a non-greedy column expansion method, so we must disable resizing columns at the end of the month to ensure we don't accidentally destroy the previous work.
            _resizeColumns = false;

            // Mark the rows as populated
            int cnt;
            // The added rows are marked as used in every column the segment spans, so later items
            // and the condense step treat them as occupied.
            for (cnt = cell.Row + 1; cnt <= cell.Row + rowsAdded; cnt++)
            {
              if (!populatedCells.ContainsKey(cnt))
              {
                populatedCells.Add(cnt, new List<int>());
              }

              for (int j = startCol; j <= endCol; j++)
              {
                populatedCells[cnt].Add(j);
              }
            }

            // The segment is merged down to cover the added rows across its full column span, and
            // the border is redrawn for the larger range.
            Excel.Range growCell = ws.Cells[cell.Row + rowsAdded, endCol] as Excel.Range;
            cell = ws.get_Range(cell, growCell);
            cell.UnMerge();
            cell.Merge(Type.Missing);
            UpdateBorder(calendarCell, cell);
          }

          if (triggerAlignTop)
          {
            cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
          }
        }
      }

      // Returns the grown range, or the original cell when no rows were added.
      return cell;
    }
  }
}
