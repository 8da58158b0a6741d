/*
 * Builds a printable week-grid calendar in an Excel workbook from a template worksheet. The
 * constructor registers the user options, the validation rules for the named cells the template
 * must define, and the Word export settings. Generate copies the options into fields, loads
 * calendar items for the whole span, and copies the template sheet once per week before deleting
 * it. It then fills each copy's named day cells and stacks each day's items in the rows below,
 * merging rows for tall wrapped text and folding overflow into a "+N more" cell with a comment.
 * PopulateCell and UpdateBorder style one item cell from the fields Generate sets, so they must
 * run after Generate has read the options.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.Templates.WeekGridTemplate
{
  /// <summary>
  /// Exported through MEF as an ITemplate, with Style metadata equal to the style name passed to
  /// the base constructor.
  /// </summary>
  [Export(typeof(ITemplate))]
  [ExportMetadata("Style", "Week - Grid")]
  public class WeekGridTemplate : TemplateBase
  {
    /// <summary>
    /// These labels are also the keys passed to GetTemplateOption, and the text-behavior and
    /// font-size labels are the values compared against the user's selection, so renaming one
    /// changes both the display and the lookup.
    /// </summary>
    private static string
      STYLE = "Week - Grid",
      OPTION_START_DATE = "Start date:",
      OPTION_NUMBER_OF_WEEKS = "Number of weeks:",
      OPTION_TEXT_BEHAVIOR = "Text behavior:",
      OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text",
      OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text",
      OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit",
      OPTION_TIME_FORMAT = "Time format:",
      OPTION_SHOW_START_TIME = "Show start time",
      OPTION_SHOW_END_TIME = "Show end time",
      OPTION_USE_BOLD_TIMES = "Use bold text for item times",
      OPTION_SHOW_LOCATION = "Show location",
      OPTION_SHOW_DESCRIPTION = "Show descriptions within items",
      OPTION_ITEM_FONT_SIZE = "Item font size:",
      OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default",
      OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS = "Only use background color for all-day items";

    /// <summary>
    /// Per-run settings: Generate overwrites every one of these from the options before any cell is
    /// written, and PopulateCell and UpdateBorder read them.
    /// </summary>
    private bool _boldTimeText = true;
    /// <summary>
    /// Null means no override, so each item's own font size applies, or the template's size when
    /// the item's size is 1 or less.
    /// </summary>
    private int? _overrideFontSize;
    private bool _onlyUseBackgroundForAllDayItems = true;
    private bool _showDescription;
    private bool _showEndTime;
    private bool _showLocation = true;
    private bool _showStartTime = true;
    private TimeFormat _timeFormat;

    public WeekGridTemplate() : base(STYLE)
    {
      var date = DateTime.Today;

      // Steps back to the most recent Monday, which is today itself on a Monday; on a Thursday it
      // goes back three days.
      while (date.DayOfWeek != DayOfWeek.Monday)
        date = date.AddDays(-1);

      TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, date));
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_NUMBER_OF_WEEKS, 1, 1, 100));

      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_TEXT_BEHAVIOR, OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
        new object[]
        {
          OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
          OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT,
          OPTION_TEXT_BEHAVIOR_SHRINK_TEXT
        }));

      // "Use default" is the only non-numeric choice, so int.TryParse in Generate turns it into a
      // null override and every other entry into a fixed point size.
      TemplateOptions.Add(new TemplateOptionComboBox(OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT,
        new object[]
        {
          OPTION_ITEM_FONT_SIZE_DEFAULT, 5,6,7,8,9,10,11,12,14,16,18,20,22,24,26,28,30
        }));

      TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, default(TimeFormat), true,
        OPTION_SHOW_START_TIME, true));

      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS, true));
      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_START_TIME, true));

      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_END_TIME, true, true, OPTION_SHOW_START_TIME, true));

      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_USE_BOLD_TIMES, true, true, OPTION_SHOW_START_TIME, true));

      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_LOCATION, true));

      TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_SHOW_DESCRIPTION, false));

      // The names built here with numbers 1 to 7 are the same names Generate reads per day, so the
      // template must define all seven DayName and DayNumber cells or generation stops with an
      // exception.
      for (var dayNum = 1; dayNum <= 7; dayNum++)
      {
        ValidationRules.Add(new NamedCellValidation(
          $"DayName{dayNum}",
          "This name is used to determine where a day-of-week name should be placed.",
          ValidationResultType.Error));

        ValidationRules.Add(new NamedCellValidation(
          $"DayNumber{dayNum}",
          "This name is used to determine where a day number should be placed.",
          ValidationResultType.Error));

        // Checks DayNumber against DayName in the Right direction; the later scan for each day's
        // rows starts from the day-number row, so the two must share a row.
        ValidationRules.Add(new CellPositionValidation(
          $"DayName{dayNum}",
          Direction.Right,
          new[] {"DayNumber" + dayNum},
          "The day name and number cells must be on the same row for the template to properly generate.",
          ValidationResultType.Error));

        // StartEvents and EndEvents are only used by Generate when both exist for a day; with
        // either missing, the day's rows are found by scanning below the day number instead.
        ValidationRules.Add(new NamedCellValidation(
          $"StartEvents{dayNum}",
          "This name is used to determine where events should start in the date. This field is option. If it's not specified, events will start on the row below the day name.",
          ValidationResultType.Informational));

        ValidationRules.Add(new NamedCellValidation(
          $"EndEvents{dayNum}",
          "This name is used to determine where events should end in the date. This field is option. If it's not specified, events will end on the last row before a different day name, or the last row of the template.",
          ValidationResultType.Informational));
      }

      ValidationRules.Add(new WorksheetCountValidation(1,
        "The entire Week template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
        ValidationResultType.Informational));

      // These settings configure the portrait Word output with tight vertical cell padding and
      // 2-point side padding.
      WordOptions.IsOrientationPortrait = true;
      WordOptions.AutoFitToPageWidth = true;
      WordOptions.CellPaddingTopPts = 0;
      WordOptions.CellPaddingBottomPts = 0;
      WordOptions.CellPaddingLeftPts = 2;
      WordOptions.CellPaddingRightPts = 2;
    }

    public override Image Icon => Properties.Resources.weekgrid;

    public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
    {
      try
      {
        // Keyed by calendar date over all weeks; since the date advances one day per cell filled,
        // every key is added once per run and Add never meets a duplicate.
        var sheetTempStartDates = new Dictionary<DateTime, Name>();
        var sheetTempStartEventCells = new Dictionary<DateTime, Range>();
        var sheetTempEndEventCells = new Dictionary<DateTime, Range>();
        var startDate = (DateTime) GetTemplateOption(OPTION_START_DATE);
        var numWeeks = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_WEEKS));
        // Last day of the span: with 2 weeks it is start + 14 - 1 days, the second Sunday, and the
        // calendar sources are loaded for that whole range before any sheet is touched.
        var endDate = startDate.AddDays(7 * numWeeks).AddDays(-1);
        var displayStartDate = startDate;
        var displayEndDate = startDate.AddDays(6);

        // With neither wrap nor shrink selected, the "Don't wrap text" choice applies, and
        // PopulateCell turns off both WrapText and ShrinkToFit.
        var wrapText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
        var shrinkText = GetTemplateOption(OPTION_TEXT_BEHAVIOR).ToString() == OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;
        _timeFormat = (TimeFormat) GetTemplateOption(OPTION_TIME_FORMAT);
        _showStartTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_START_TIME));
        _showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
        _boldTimeText = Convert.ToBoolean(GetTemplateOption(OPTION_USE_BOLD_TIMES));
        _showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
        _showDescription = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTION));
        _onlyUseBackgroundForAllDayItems =
          Convert.ToBoolean(GetTemplateOption(OPTION_ONLY_USE_BACKGROUND_COLOR_FOR_ALL_DAY_ITEMS));

        // "Use default" fails to parse and clears the override, and a numeric choice such as 12
        // becomes the fixed item font size.
        if (int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out var fontSize))
          _overrideFontSize = fontSize;
        else
          _overrideFontSize = null;

        status.StartOperation("Retrieving data from calendar sources...", 50);
        calendars.Initialize(startDate, endDate, status);
        status.EndOperation();

        status.StartOperation("Preparing output...", 60);
        var dateFormat = "MMM d";
        // Sheet 1 is the template; its workbook names are rescoped to it so each copy made below
        // carries its own DayName1, DayNumber1 and other names, which Generate later reads through
        // currentSheet.Names.
        Worksheet sheetTemplateSheet = workbook.Sheets[1];
        ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, sheetTemplateSheet);

        // Interrop seems to have trouble when copying the sheet more than once, and then continue to modify an earlier one. Instead we'll push each
        // copy to the back of the worksheet sequence, which seems to operate more reliably.
        Worksheet lastSheetModified = sheetTemplateSheet;
        Worksheet firstSheetProcessed = null;
        for (var i = 1; i <= numWeeks; i++)
        {
          // Each copy goes after the previous one, so the copy for week i lands at index i + 1
          // while the template is still sheet 1; once the template is deleted, week i sits at
          // index i, which the processing loop relies on.
          sheetTemplateSheet.Copy(Type.Missing, lastSheetModified);
          var newSheet = (Worksheet)workbook.Sheets[i + 1];
          // Sheet names cover seven days in "MMM d - MMM d" form, the first one running from the
          // start date to six days later.
          ExcelUtils.SetWorkSheetName(workbook, newSheet, $"{displayStartDate.ToString(dateFormat)} - {displayEndDate.ToString(dateFormat)}");
          displayStartDate = displayStartDate.AddDays(7);
          displayEndDate = displayStartDate.AddDays(6);

          lastSheetModified = newSheet;
        }
        // A hidden scratch sheet added after the last week; its cell A1 is used only to measure
        // wrapped text height, and after the template is deleted it sits beyond index numWeeks, so
        // the week loop never visits it.
        var tempSheet = (Worksheet) workbook.Sheets.Add(Type.Missing, workbook.Sheets[workbook.Sheets.Count]);
        tempSheet.Visible = XlSheetVisibility.xlSheetHidden;
        var tempCell = ((Range) tempSheet.Cells[1, 1]);
        // Runs before the template is deleted because it takes the template sheet as an argument.
        if (wrapText)
          ExcelUtils.UpdateNormalStyle(workbook, sheetTemplateSheet, _overrideFontSize, calendars);
        sheetTemplateSheet.Delete();
        status.EndOperation();

        // The remaining 40 percent of progress is split evenly: with 4 weeks each sheet adds 10,
        // moving from 60 to 100.
        var percentageStep = (double) 40 / numWeeks;
        var sheetStartDate = startDate;
        var dayNumberCells = new List<Range>();
        for (var sheetNum = 1; sheetNum <= numWeeks; sheetNum++)
        {
          var rowsPerEvent = new Dictionary<int, List<int>>();
          displayStartDate = sheetStartDate.Date;
          // One minute before the next week begins, e.g. Monday 00:00 plus 7 days minus 1 minute
          // gives Sunday 23:59, for the date-range heading.
          displayEndDate = sheetStartDate.AddDays(7).AddMinutes(-1);

          var currentSheet = (Worksheet) workbook.Sheets[sheetNum];
          status.StartOperation($"Processing {currentSheet.Name}...",
            status.PercentComplete + percentageStep);

          // Remembered so the first week, not the last one processed, is active when generation
          // finishes.
          if (firstSheetProcessed == null)
            firstSheetProcessed = currentSheet;

          Names namedRanges = currentSheet.Names;

          // DateRange is optional: GetNamedRange returning null skips the heading, while the day
          // names below use Names.Item directly and must exist.
          var dateRange = ExcelUtils.GetNamedRange(namedRanges, "DateRange");
          var mergedRowsPerColumn = new Dictionary<int, int>();

          if (dateRange != null)
            dateRange.Value = TemplateUtilities.GetDateRangeText(displayStartDate, displayEndDate);

          for (var day = 1; day <= 7; day++)
          {
            var startDayNameLabel = $"DayName{day.ToString()}";
            var startDayNumberLabel = $"DayNumber{day.ToString()}";
            var dayNameRange = namedRanges.Item(startDayNameLabel).RefersToRange;
            var dayNumberRange = namedRanges.Item(startDayNumberLabel).RefersToRange;

            // Both cells receive the full date value for the current day of this week.
            dayNameRange.Value = sheetStartDate;
            dayNumberRange.Value = sheetStartDate;
            sheetTempStartDates.Add(sheetStartDate, namedRanges.Item(startDayNameLabel));
            dayNumberCells.Add(dayNumberRange);

            var startEventsRange = ExcelUtils.GetNamedRange(namedRanges, $"StartEvents{day}");
            var endEventsRange = ExcelUtils.GetNamedRange(namedRanges, $"EndEvents{day}");
            // The inclusive row count between the two cells becomes the day's slot count:
            // StartEvents on row 5 and EndEvents on row 12 give 8.
            if (startEventsRange != null && endEventsRange != null)
            {
              sheetTempStartEventCells.Add(sheetStartDate, startEventsRange);
              sheetTempEndEventCells.Add(sheetStartDate, endEventsRange);

              mergedRowsPerColumn.Add(day, endEventsRange.Row - startEventsRange.Row + 1);
            }

            sheetStartDate = sheetStartDate.AddDays(1);
          }

          // Indexing into UsedRange is relative to its top-left cell, so reading .Row yields the
          // absolute sheet row of its last row, even when the used range does not begin at row 1.
          var lastRowNum = currentSheet.UsedRange[currentSheet.UsedRange.Rows.Count, 1].Row;
          for (var day = 0; day < dayNumberCells.Count; day++)
          {
            // Fallback for days without StartEvents/EndEvents: walk down from the row below the
            // day number until another day-number cell in the same column is reached or the last
            // used row is passed.
            if (!mergedRowsPerColumn.ContainsKey(day + 1))
            {
              var curRow = dayNumberCells[day].Row + 1;
              var mergedRows = 0;
              var dayNumberFound = false;
              while (curRow <= lastRowNum)
              {
                foreach (Range dayNumberCell in dayNumberCells)
                {
                  if (dayNumberCell.Row != curRow || dayNumberCell.Column != dayNumberCells[day].Column)
                    continue;
                  dayNumberFound = true;
                  mergedRows++;
                  break;
                }
                if (dayNumberFound)
                  break;
                mergedRows++;
                curRow++;
              }
              // Example: a day number on row 3 with the next one in its column on row 10 counts
              // rows 4 to 9 as 6, then 7 on the match, so 6 slots are stored.
              mergedRowsPerColumn.Add(day + 1, mergedRows - 1);
            }
          }

          // Page fitting is applied before any items are written into the sheet.
          ExcelUtils.FitToPage(currentSheet);

          sheetStartDate = displayStartDate.Date;
          var scheduleItems = new List<IScheduleItem>();

          for (var day = 1; day <= 7; day++)
          {
            MoreItemInfo moreInfo = null;
            // Items are requested from the day's midnight to 23:59:59.
            var eventsForCurrentDay =
              calendars.GetItemsInRange(sheetStartDate, sheetStartDate.AddDays(1).AddSeconds(-1),
                true, true, true, false);

            var daysName = sheetTempStartDates[sheetStartDate].RefersToRange;
            var mergedRows = mergedRowsPerColumn[day];
            var row = 1;
            var startRow = daysName.Row;
            var startColumn = daysName.Column;

            // Without StartEvents, startRow is the day-name row, so the first item (row 1) goes on
            // the next row; with it, startRow is one row above, so the first item lands on the
            // StartEvents row itself.
            if (sheetTempStartEventCells.ContainsKey(sheetStartDate))
            {
              Range eventStart = sheetTempStartEventCells[sheetStartDate];
              startRow = eventStart.Row - 1;
              startColumn = eventStart.Column;
            }

            scheduleItems.AddRange(eventsForCurrentDay);

            foreach (var calendarItem in eventsForCurrentDay)
            {
              var calendarCell = new ScheduleItemCell();
              var showStart = _showStartTime;
              var showEnd = _showEndTime;

              // When only start times are shown, a timed item spanning several dates shows its
              // start time only on the sheet day matching its start date; later days drop it.
              if (_showStartTime && !showEnd && !calendarItem.IsAllDay)
              {
                if (calendarItem.StartDateTime.Date != calendarItem.EndDateTime.Date)
                {
                  // If this is the first day, show the time
                  if (sheetStartDate != calendarItem.StartDateTime.Date)
                    showStart = false;
                }
              }

              calendarCell.Initialize(calendarItem, _timeFormat, showStart, showEnd, _showLocation, _showDescription,
                false, false, false, _boldTimeText);

              // Slots run from row 1 to mergedRows - 1 and the last slot is kept for overflow:
              // with 6 slots below a day name on row 3, items fill rows 4 to 8 and row 9 receives
              // the overflow.
              if (row < mergedRows)
              {
                var height = 1;
                Range curCell = currentSheet.Cells[startRow + row, startColumn];

                // If we're wrapping text, let's do some estimation on how tall the row should be relative to its neighboring cell.
                if (wrapText && row < mergedRows)
                {
                  // The scratch cell gets the same text and font as the real cell so Excel's row
                  // AutoFit gives the height the text needs at that width.
                  tempCell.Value = calendarCell.Text;

                  if (_overrideFontSize.HasValue)
                    tempCell.Font.Size = _overrideFontSize.Value;
                  else if (calendarCell.Appearance.FontSize > 1)
                    tempCell.Font.Size = calendarCell.Appearance.FontSize;

                  if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                    tempCell.Font.Name = calendarCell.Appearance.FontName;

                  tempCell.Font.Bold = calendarCell.Appearance.IsBold;
                  tempCell.Font.Italic = calendarCell.Appearance.IsItalic;
                  tempCell.Font.Underline = calendarCell.Appearance.IsUnderline;
                  ExcelUtils.FormatCellText(tempCell);
                  // Widening in 0.5 steps stops once the scratch cell is at least as wide as the
                  // target or its column width reaches 250; any error while widening is swallowed
                  // and measurement goes on at the width reached.
                  if (curCell.ColumnWidth is double)
                  {
                    try
                    {
                      tempCell.ColumnWidth = curCell.ColumnWidth;
                      while (tempCell.Width < curCell.Width && tempCell.ColumnWidth < 250)
                        tempCell.ColumnWidth += 0.5;
                    }
                    catch { }
                  }

                  tempCell.WrapText = true;
                  tempCell.EntireRow.AutoFit();

                  var tempHeight = (double) tempCell.Height;
                  var curCellHeight = (double) curCell.Height;
                  if (tempHeight > curCellHeight)
                  {
                    // Converts the measured height into extra rows: a ratio of 2.5 rounds up to 3
                    // when 0.5 exceeds WRAP_FUDGE_FACTOR and down to 2 otherwise, so rowFits is 2
                    // or 1.
                    var rows = tempHeight / curCellHeight;
                    // see of the rows can be composed of 'half rows'
                    // if so, we will allow up it to 'lead' up to .2 rows - this is determined by trial and error
                    var rowFits = (int) (rows - Math.Truncate(rows) > ExcelUtils.WRAP_FUDGE_FACTOR ? Math.Ceiling(rows) : Math.Floor(rows)) - 1;
                    // Last item row before the overflow slot: startRow 3 with 6 slots gives row 8.
                    // The clamp keeps row + height at most mergedRows, so the overflow cell is the
                    // slot right after the last item row.
                    var maxRow = startRow + mergedRows - 1;

                    var subsequentMerges = false;
                    if (curCell.Row + rowFits > maxRow)
                    {
                      rowFits = maxRow - curCell.Row;
                      subsequentMerges = true;
                    }

                    // UnMerge first clears any merge already present in the span before merging
                    // the current cell with the rows below, and height becomes rowFits + 1 so the
                    // next item starts below the merged block.
                    if (rowFits > 0)
                    {
                      height = rowFits;
                      curCell = currentSheet.Range[curCell, currentSheet.Cells[curCell.Row + height,
                        curCell.Column]];
                      curCell.UnMerge();
                      curCell.Merge();
                      height++;
                    }

                    // If the content will make the cell render poorly with the next contiguous day's appointments, vertically align to the top.
                    if (subsequentMerges)
                      curCell.VerticalAlignment = XlVAlign.xlVAlignTop;
                  }
                }

                for (var i = curCell.Row; i < curCell.Row + curCell.Rows.Count; i++)
                {
                  if (!rowsPerEvent.ContainsKey(i))
                    rowsPerEvent.Add(i, new List<int>());
                  rowsPerEvent[i].Add(curCell.Column);
                }

                // Without wrapping, or when the text fits in one row, height stays 1 and the next
                // item takes the following row.
                PopulateCell(calendarCell, curCell, wrapText, shrinkText);
                row = row + height;
              }
              // MORE situation
              else if (moreInfo == null)
                moreInfo = new MoreItemInfo((Range) currentSheet.Cells[startRow + row, startColumn], calendarCell);
              else
                moreInfo.Items.Add(calendarCell);
            }

            if (moreInfo != null)
            {
              var moreCell = moreInfo.Cell;

              var itemsRemaining = moreInfo.Items.Count;
              if (itemsRemaining == 1)
              {
                // echo the single appointment out, no need for a MORE item.
                PopulateCell(moreInfo.Items[0], moreCell, wrapText, shrinkText);
                moreCell.VerticalAlignment = XlVAlign.xlVAlignTop;
              }
              else
              {
                // The tooltip lists every overflow item on its own line with bold tags removed,
                // and the cell shows the count, e.g. "+3 more" for three items.
                var moreTooltip = "";
                foreach (var calendarCell in moreInfo.Items)
                  moreTooltip += calendarCell.Text.Replace("<b>", "").Replace("</b>", "") + "\n";

                moreTooltip = moreTooltip.Trim();

                moreCell.Value = $"+{itemsRemaining.ToString()} more";
                moreCell.ClearComments();
                var comment = moreCell.AddComment(moreTooltip);
                comment.Shape.TextFrame.AutoSize = true;

                // Wide comments are reflowed to 400 points while keeping their area: 600 by 40
                // becomes 400 by 70 here, 60 plus the extra 10.
                if (comment.Shape.Width > 400)
                {
                  var area = comment.Shape.Width * comment.Shape.Height;
                  comment.Shape.Width = 400;
                  comment.Shape.Height = area / 400 + 10; // fudge factor
                }

                if (!rowsPerEvent.ContainsKey(moreCell.Row))
                  rowsPerEvent.Add(moreCell.Row, new List<int>());

                rowsPerEvent[moreCell.Row].Add(moreCell.Column);
              }
            }

            sheetStartDate = sheetStartDate.AddDays(1);
          }

          ExcelUtils.InsertLegend(namedRanges, workbook, scheduleItems);
          // The mini month is built from the overall start date, not from this sheet's week.
          ExcelUtils.InsertMiniMonthCalendar(namedRanges, workbook, startDate);

          status.EndOperation();
        }

        // Done after all weeks because every sheet's wrapped-height measurement uses the scratch
        // cell.
        tempSheet.Delete();

        if (firstSheetProcessed != null)
          firstSheetProcessed.Activate();
      }
      catch (Exception ex)
      {
        // Generate returns normally after showing the error; steps after the failure, including
        // deleting the scratch sheet, do not run.
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Writes one item into a cell: text and font first, then colors, alignment, border, tooltip
    /// and text behavior. A font override wins over the item's size, and an item size of 1 or less
    /// leaves the cell's existing size.
    /// </summary>
    private void PopulateCell(ScheduleItemCell calendarCell, Range cell, bool wrapText, bool shrinkText)
    {
      cell.Value = calendarCell.Text;
      if (_overrideFontSize.HasValue)
        cell.Font.Size = _overrideFontSize.Value;
      else if (calendarCell.Appearance.FontSize > 1) cell.Font.Size = calendarCell.Appearance.FontSize;

      if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
        cell.Font.Name = calendarCell.Appearance.FontName;

      cell.Font.Bold = calendarCell.Appearance.IsBold;
      cell.Font.Italic = calendarCell.Appearance.IsItalic;
      cell.Font.Underline = calendarCell.Appearance.IsUnderline;
      ExcelUtils.FormatCellText(cell);

      // All-day items, or all items when the restriction is off, use the item's own fore and
      // background colors; timed items under the restriction get a transparent background and take
      // their font color from the item's border or background color instead.
      if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsAllDay)
      {
        cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
      }
      else
      {
        // If the border color is defined and also set (not white default), then use that as the font color
        // If the border color is *not* defined, but the background color is defined, then use that as the font color
        // Otherwise, use the front color
        if (calendarCell.Appearance.BorderColor.A != 0 &&
            calendarCell.Appearance.BorderColor.ToArgb() != Color.White.ToArgb())
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
        else if (calendarCell.Appearance.BackgroundColor.A != 0 &&
                 calendarCell.Appearance.BackgroundColor.ToArgb() != Color.White.ToArgb())
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
        else
          cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);
      }

      // Alignments other than these three leave the cell's template alignment in place.
      switch (calendarCell.Appearance.HorizontalAlignment)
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

      if (!_onlyUseBackgroundForAllDayItems || calendarCell.IsAllDay)
        cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);
      else cell.Interior.Color = ColorTranslator.ToOle(Color.Transparent);

      UpdateBorder(calendarCell, cell);

      if (!string.IsNullOrEmpty(calendarCell.Tooltip))
      {
        cell.ClearComments();
        var comment = cell.AddComment(calendarCell.Tooltip);
        comment.Shape.TextFrame.AutoSize = true;

        if (comment.Shape.Width > 400)
        {
          var area = comment.Shape.Width * comment.Shape.Height;
          comment.Shape.Width = 400;
          // Same reflow as the overflow comment but without the extra 10 points: 600 by 40 becomes
          // 400 by 60.
          comment.Shape.Height = area / 400;
        }
      }

      // The three text behaviors map to mutually exclusive WrapText and ShrinkToFit settings, so
      // each cell ends up in exactly one of the three modes.
      if (wrapText)
      {
        cell.WrapText = true;
        cell.ShrinkToFit = false;
      }
      else if (shrinkText)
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
    /// Skipped when the border color has zero alpha, and for timed items under the all-day-only
    /// restriction, whose border color PopulateCell already used as font color. Otherwise
    /// conditional formats are removed and a continuous border in that color and converted weight
    /// is applied to the cell.
    /// </summary>
    private void UpdateBorder(ScheduleItemCell calendarCell, Range cell)
    {
      if (calendarCell.Appearance.BorderColor.A == 0) return;
      if (_onlyUseBackgroundForAllDayItems && !calendarCell.IsAllDay) return;
      var color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
      cell.FormatConditions.Delete();
      cell.Borders.LineStyle = XlLineStyle.xlContinuous;
      cell.Borders.Color = color;
      cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
    }
  }
}
