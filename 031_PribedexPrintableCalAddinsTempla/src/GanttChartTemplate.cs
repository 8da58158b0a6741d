/*
 * Builds a Gantt chart on the first worksheet of an Excel template from calendar items in a date
 * range the user picks. The constructor registers two options, date range and whether weekends
 * count toward durations, along with the named-cell rules the template must meet and landscape
 * Word output settings. Generate reads those options, fetches the items and finds the named start
 * cells. It then grows the sheet with extra rows and day columns and labels one column per day,
 * recording each column's date. Finally it writes one row per item with its number, title, dates
 * and a worded duration, and uses GetStartAndEndColumns and that column-to-date map to fill, merge
 * and border the covered columns or to mark them with a diamond.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Excel = Microsoft.Office.Interop.Excel;
using MsoAutoShapeType = Microsoft.Office.Core.MsoAutoShapeType;

namespace Pribedex.PrintableCal.Addins.Templates.GanttChartTemplate
{
    [System.ComponentModel.Composition.Export(typeof(ITemplate))]
    [System.ComponentModel.Composition.ExportMetadata("Style", "Gantt Chart")]
    public class GanttChartTemplate : TemplateBase
    {
        #region Constructors

        /// <summary>
        /// Registers options and validation rules once per instance; the option labels passed here
        /// are the same static strings Generate later uses to read the values back, so both places
        /// must use the same strings.
        /// </summary>
        public GanttChartTemplate() : base(STYLE)
        {
            // Default to the first day of this week
            DayOfWeek weekStart = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Steps back one day at a time until it reaches the culture's first day of the week,
            // e.g. on a Thursday with Sunday as week start it moves back four days; if today is
            // already that day the loop does not run.
            DateTime firstFullWeek = DateTime.Today;
            while (firstFullWeek.DayOfWeek != weekStart)
                firstFullWeek = firstFullWeek.AddDays(-1);
            // The default range runs from that week start through 45 days later; Generate treats
            // both ends as inclusive, so the default yields 46 day columns.
            base.TemplateOptions.Add(new TemplateOptionDateRange(OPTION_DATE_RANGE, new DateRangeOptionData(firstFullWeek, firstFullWeek.AddDays(45)), true, "", null));

            // Whether to count weekends as part of a task duration (e.g., if you're starting with a date instead of a duration)
            base.TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_INCLUDE_WEEKENDS_IN_DURATION, false, true, "", null));

            // Validation
            base.ValidationRules.Add(new NamedCellValidation("StartCellTaskNum", "This name is used to determine where the list of task numbers should start. Task numbers are listed starting on this row and below.", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellTaskName", "This name is used to determine where the list of task names should start. Task names are listed starting on this row and below.", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellDate", "This name is used to determine where the list of task dates should start.  Task dates are listed starting on this row and below.", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellDuration", "This name is used to determine where the list of task durations should start. Task durations are listed starting on this row and below.", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellTimeSlot1", "This name is used to determine where the most-significant timeslot labels should start (such as month names or year numbers). Timeslot labels are listed starting on this column and to the right. ", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellTimeSlot2", "This name is used to determine where the second most-significant timeslot labels should start (such as day or week numbers). Timeslot labels are listed starting on this column and to the right. ", ValidationResultType.Error));
            base.ValidationRules.Add(new NamedCellValidation("StartCellTimeSlot3", "This name is used to determine where the least significant timeslot labels should start (such as day of week letters or day numbers). Timeslot labels are listed starting on this column and to the right. ", ValidationResultType.Error));
            // StartCellDue is optional
            base.ValidationRules.Add(new CellPositionValidation("StartCellTaskNum", Direction.Below, new string[] { "StartCellTaskName" }, "Gantt Charts are structured such that each task is on a single row. If task information is on different rows, the template won't properly generate.", ValidationResultType.Error));
            // Each rule links one start cell to the next in the chain of number, name, date and
            // duration, so that all four task fields sit on one row, as the messages state.
            base.ValidationRules.Add(new CellPositionValidation("StartCellTaskName", Direction.Below, new string[] { "StartCellDate" }, "Gantt Charts are structured such that each task is on a single row. If task information is on different rows, the template won't properly generate.", ValidationResultType.Error));
            base.ValidationRules.Add(new CellPositionValidation("StartCellDate", Direction.Below, new string[] { "StartCellDuration" }, "Gantt Charts are structured such that each task is on a single row. If task information is on different rows, the template won't properly generate.", ValidationResultType.Error));
            // The three timeslot label cells are linked the same way, so each slot's three labels
            // share a column.
            base.ValidationRules.Add(new CellPositionValidation("StartCellTimeSlot1", Direction.Right, new string[] { "StartCellTimeSlot2" }, "Each timeslot has 3 labels to identify it. Typically, the first label will be the most-significant, such as the month name or year number. The second and third labels break down the timeslot into smaller segments. All timeslot labels must start on the same column for this to work properly.", ValidationResultType.Error));
            base.ValidationRules.Add(new CellPositionValidation("StartCellTimeSlot2", Direction.Right, new string[] { "StartCellTimeSlot3" }, "Each timeslot has 3 labels to identify it. Typically, the first label will be the most-significant, such as the month name or year number. The second and third labels break down the timeslot into smaller segments. All timeslot labels must start on the same column for this to work properly.", ValidationResultType.Error));
            // This is only a warning, since Generate reads sheet 1 alone and extra sheets do not
            // stop generation.
            base.ValidationRules.Add(new WorksheetCountValidation(1, "The entire Gantt Chart template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // Options specific to this Word Document and the design of this Gantt Chart template
            base.WordOptions.IsOrientationPortrait = false;
            // Landscape and fit-to-width suit a chart whose width grows by one column per day.
            base.WordOptions.AutoFitToPageWidth = true;
            // Change default cell padding since timeslot label text can get wordy otherwise and run together... along with table borders...
            base.WordOptions.CellPaddingTopPts = 0f;
            base.WordOptions.CellPaddingBottomPts = 0f;
            base.WordOptions.CellPaddingLeftPts = 1f;
            base.WordOptions.CellPaddingRightPts = 1f;
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Returns the embedded chart image as the template's icon.
        /// </summary>
        public override System.Drawing.Image Icon
        {
            get
            {
                return Properties.Resources.ganttchart;
            }
        }

        /// <summary>
        /// Runs the whole build inside one try block, and FormError shows any exception to the user
        /// instead of passing it to the caller. A failure part way through therefore leaves the
        /// workbook partly filled.
        /// </summary>
        public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                DateTimeFormatInfo dtfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;

                // Get user options
                DateRangeOptionData drd = (DateRangeOptionData)base.GetTemplateOption(OPTION_DATE_RANGE);
                // The checkbox value comes back as an object and is converted here; it decides
                // below whether durations skip Saturdays and Sundays.
                bool includeWeekends = Convert.ToBoolean(base.GetTemplateOption(OPTION_INCLUDE_WEEKENDS_IN_DURATION));
                // Fixed to the daily layout, which gives one column per day and drives both the
                // column count and the labeling switch below.
                string timeslotType = "Daily";
                // Times are dropped so the range covers whole days.
                DateTime rangeStartDate = drd.StartDate.Date;
                DateTime rangeEndDate = drd.EndDate.Date;

                // Retrieve data...
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // The end passed here is 23:59:59 on the last day (end date plus a day minus a
                // second), so items that fall at any time on the final day are fetched.
                calendars.Initialize(rangeStartDate, rangeEndDate.AddDays(1).AddSeconds(-1), status);
                List<IScheduleItem> schedule = calendars.GetItemsInRange(rangeStartDate, rangeEndDate.AddDays(1).AddSeconds(-1), true, true, true, false);
                status.EndOperation();

                // Format worksheet...
                status.StartOperation("Preparing output...", 60);

                // Find any map variables
                Excel.Worksheet worksheet = workbook.Sheets[1];
                // Called before the named cells are looked up through worksheet.Names below.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, worksheet);
                // Names.Item throws when a name is missing, and the outer catch reports it; the
                // validation rules registered in the constructor require these cells.
                Excel.Range startCellTaskNum = worksheet.Names.Item("StartCellTaskNum").RefersToRange;
                Excel.Range startCellTaskName = worksheet.Names.Item("StartCellTaskName").RefersToRange;
                Excel.Range startCellDate = worksheet.Names.Item("StartCellDate").RefersToRange;
                Excel.Range startCellDuration = worksheet.Names.Item("StartCellDuration").RefersToRange;
                Excel.Range startCellTimeSlot1 = worksheet.Names.Item("StartCellTimeSlot1").RefersToRange;
                Excel.Range startCellTimeSlot2 = worksheet.Names.Item("StartCellTimeSlot2").RefersToRange;
                Excel.Range startCellTimeSlot3 = worksheet.Names.Item("StartCellTimeSlot3").RefersToRange;
                Excel.Range startCellDue = null;
                // StartCellDue is optional: when it is absent the lookup throws, the empty catch
                // leaves it null, and no end date is written for any task.
                try { startCellDue = worksheet.Names.Item("StartCellDue").RefersToRange; }
                catch { }  // don't need to do any validation on this, just skip if not found

                // Add more rows to accommodate all schedule items (accomodate 1/row)
                int spareRows = worksheet.UsedRange.Rows.Count - startCellTaskName.Row + 1;
                if (schedule.Count > spareRows)  // duplicate last row to accomodate schedule
                {
                    int rowsToInsert = schedule.Count - spareRows;
                    Excel.Range rangeToDupStart = worksheet.Cells[startCellTaskName.Row + 2, 1];
                    Excel.Range rangeToDupEnd = worksheet.Cells[startCellTaskName.Row + 2 + rowsToInsert, 1];
                    // Whole rows are inserted starting two rows below the first task row and take
                    // their format from the row above, so the formatted task rows extend down to
                    // fit every item.
                    worksheet.Range[rangeToDupStart.EntireRow, rangeToDupEnd.EntireRow].Insert(Excel.XlInsertShiftDirection.xlShiftDown, Excel.XlInsertFormatOrigin.xlFormatFromLeftOrAbove);
                }

                // Add more columns to accommodate timeline (accomodate daily timeline)
                int daysToRender = 0;
                // Inclusive day count, e.g. 1 to 14 January is 13 days apart plus one, so 14
                // columns.
                int colsToDup = Convert.ToInt32((rangeEndDate - rangeStartDate).TotalDays + 1);
                if (timeslotType == "Daily")
                    daysToRender = colsToDup;
                // Counts the columns available from the least significant label column to the
                // right edge of the used range.
                int spareCols = worksheet.UsedRange.Columns.Count - startCellTimeSlot3.Column + 1;
                if (daysToRender > spareCols)
                {
                    Excel.Range rangeToDupStart = worksheet.Cells[1, startCellTimeSlot1.Column + 1];
                    Excel.Range rangeToDupEnd = worksheet.Cells[1, startCellTimeSlot1.Column + 2];
                    Excel.Range rangeToDupLastCol = worksheet.Cells[1, startCellTimeSlot1.Column + daysToRender - 1];
                    Excel.Range endOfDuplistedRange = worksheet.Range[rangeToDupEnd.EntireColumn, rangeToDupLastCol.EntireColumn];
                    // The column just right of the first label column is copied into every column
                    // from two to daysToRender-1 to its right, so the new day columns carry the
                    // same contents and formats.
                    rangeToDupStart.EntireColumn.Copy(endOfDuplistedRange);
                }

                // Label the timeslot (each timeslot has date-time, numeric, and alpha label)
                Dictionary<int, DateTime> colToDateMap = new Dictionary<int, DateTime>();
                DateTime currDate = rangeStartDate;
                int col, lastCol = startCellTimeSlot1.Column;
                string lastMonthName = "";
                // Stops at whichever comes first: the day after the range end, or the limit of the
                // third label's column plus the day count.
                for (col = startCellTimeSlot1.Column; currDate <= rangeEndDate && col < startCellTimeSlot3.Column + daysToRender; col++)
                {
                    Excel.Range firstLabel = worksheet.Cells[startCellTimeSlot1.Row, col];
                    Excel.Range secondLabel = worksheet.Cells[startCellTimeSlot2.Row, col];
                    Excel.Range thirdLabel = worksheet.Cells[startCellTimeSlot3.Row, col];
                    string currMonthName = "";
                    switch (timeslotType)
                    {
                        case "Daily":
                            currMonthName = dtfi.GetMonthName(currDate.Month);
                            // The month name is written only on the column where the month
                            // changes, e.g. for 30 January to 2 February the first column gets
                            // January and the 1 February column gets February; the other top
                            // labels keep whatever the template had.
                            if (currMonthName != lastMonthName)
                            {
                                lastMonthName = currMonthName;
                                firstLabel.Value = currMonthName;
                            }
                            // The second label holds the date value itself, so the cell's number
                            // format decides how it is shown.
                            secondLabel.Value = currDate;
                            thirdLabel.Value = dtfi.GetDayName(currDate.DayOfWeek).Substring(0, 1);  // Mon/Monday => M
                            colToDateMap.Add(col, currDate);
                            currDate = currDate.AddDays(1);
                            break;
                        case "Weekly":
                            currDate = currDate.AddDays(7);
                            break;
                        case "Monthly":
                            currDate = currDate.AddMonths(1);
                            break;
                        default:
                            break;
                    }
                    lastCol = col;
                }

                // Format gantt header
                ExcelUtils.InsertLegend(worksheet.Names, workbook, schedule);
                // By this point currDate has moved past the last labeled day, and that is the date
                // the mini month calendar receives.
                ExcelUtils.InsertMiniMonthCalendar(worksheet.Names, workbook, currDate);

                status.EndOperation();

                // Fill in cells, apply fills/borders/icons
                int taskRow = startCellTaskName.Row;
                int taskID = 1;
                // Column numbers are sorted left to right so GetStartAndEndColumns can walk the
                // dates in order and stop at the first column past an item's end.
                List<int> sortedColumnList = new List<int>(colToDateMap.Keys);  // from earlier dates to later dates
                sortedColumnList.Sort();
                schedule.Sort();  // sorts by event start date
                // The remaining 40 percent of progress is split evenly across the items; with no
                // items this division gives infinity, but the loop body then never runs.
                double percentIncPerItem = (40.0 / Convert.ToDouble(schedule.Count));
                foreach (IScheduleItem item in schedule)
                {
                    status.StartOperation("Processing tasks...", status.PercentComplete + percentIncPerItem);

                    Excel.Range numCell = (startCellTaskNum == null) ? null : worksheet.Cells[taskRow, startCellTaskNum.Column];
                    Excel.Range titleCell = worksheet.Cells[taskRow, startCellTaskName.Column];
                    Excel.Range startCell = worksheet.Cells[taskRow, startCellDate.Column];
                    Excel.Range endCell = (startCellDue == null) ? null : worksheet.Cells[taskRow, startCellDue.Column];
                    Excel.Range durationCell = worksheet.Cells[taskRow, startCellDuration.Column];
                    numCell.Value = taskID;  // int for sorting
                    titleCell.Value = item.Title;  // string
                    startCell.Value = item.StartDateTime;  // DateTime
                    // The end date is written only when the optional due column exists.
                    if (endCell != null)
                        endCell.Value = item.EndDateTime;  // DateTime
                    TimeSpan ts;
                    if (includeWeekends)
                    {
                        // All-day items count whole calendar days, last day included, e.g. Monday
                        // to Wednesday gives Thursday minus Monday, three days; timed items use
                        // their exact span.
                        if (item.IsAllDay)
                            ts = item.EndDateTime.Date.AddDays(1) - item.StartDateTime.Date;
                        else
                            ts = item.EndDateTime - item.StartDateTime;
                    }
                    else
                    {
                        // Covers the same two cases, but here CalendarUtils computes the span with
                        // weekend days left out, because the option is off.
                        if (item.IsAllDay)
                            ts = CalendarUtils.SubtractDateExcludingWeekends(item.EndDateTime.Date.AddDays(1), item.StartDateTime.Date);
                        else
                            ts = CalendarUtils.SubtractDateExcludingWeekends(item.EndDateTime, item.StartDateTime);
                    }
                    if (item.IsAllDay)
                    {
                        // All-day durations are rounded to whole days, and the singular is used
                        // only for exactly one.
                        string days = Convert.ToInt32(ts.TotalDays).ToString();
                        if (days == "1") durationCell.Value = days + " day";
                        else durationCell.Value = days + " days";
                    }
                    else if (ts.TotalHours < 1.0)
                    {
                        // Under an hour, minutes keep one decimal and a trailing .0 is trimmed,
                        // e.g. 30 minutes gives 30.0 and then 30, while 45.5 stays 45.5.
                        string mins = ts.TotalMinutes.ToString("0.0");
                        if (mins.EndsWith(".0")) mins = mins.Substring(0, mins.Length - 2);
                        if (mins == "1") durationCell.Value = mins + " minute";
                        else durationCell.Value = mins + " minutes";
                    }
                    else if (ts.TotalDays <= 4) // fewer sig figs for most-precise
                    {
                        // Spans of up to four days are shown in hours the same way, e.g. 2.5
                        // hours, 3 hours, or 96 hours at exactly four days.
                        string hours = ts.TotalHours.ToString("0.0");
                        if (hours.EndsWith(".0")) hours = hours.Substring(0, hours.Length - 2);
                        if (hours == "1") durationCell.Value = hours + " hour";
                        else durationCell.Value = hours + " hours";
                    }
                    else
                    {
                        // Longer spans are shown in days with one decimal, e.g. six and a half
                        // days becomes 6.5 days.
                        string days = ts.TotalDays.ToString("0.0");
                        if (days.EndsWith(".0")) days = days.Substring(0, days.Length - 2);
                        if (days == "1") durationCell.Value = days + " day";
                        else durationCell.Value = days + " days";
                    }

                    // Apply fills/borders/icons to the cell with the covered date.
                    // If even one of the days was covered, this is output somehow...
                    int startCol = -1, endCol = -1;
                    // Only items whose dates fall on at least one labeled column are drawn; the
                    // number, title, dates and duration above are written either way.
                    if (GetStartAndEndColumns(item, colToDateMap, sortedColumnList, out startCol, out endCol))
                    {
                        IAppearance app = item.Appearance;
                        int inkRgb = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray); // border.
                        int fillRgb = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.White); // fill

                        // A zero alpha is treated as no color set, which keeps the light gray
                        // border and white fill defaults.
                        if (app.BorderColor.A != 0)
                            inkRgb = System.Drawing.ColorTranslator.ToOle(app.BorderColor);
                        if (app.BackgroundColor.A != 0)
                            fillRgb = System.Drawing.ColorTranslator.ToOle(app.BackgroundColor);

                        // A timed item with no length counts as a milestone and is drawn as a
                        // diamond shape the size of its start column's cell instead of a bar.
                        if (item.StartDateTime == item.EndDateTime && !item.IsAllDay)
                        {
                            // Diamond icon at start column for milestone cell
                            Excel.Range iconCell = worksheet.Cells[taskRow, startCol];
                            Microsoft.Office.Interop.Excel.Shape s = worksheet.Shapes.AddShape(MsoAutoShapeType.msoShapeDiamond, (float)iconCell.Left, (float)iconCell.Top, (float)iconCell.Width, (float)iconCell.Height);
                            s.Line.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                            s.Line.Weight = 1f;
                            s.Line.ForeColor.RGB = inkRgb;
                            s.Fill.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                            s.Fill.ForeColor.RGB = fillRgb;
                            s.Fill.BackColor.RGB = fillRgb;
                        }
                        else
                        {
                            Excel.Range cell = null;

                            // Add a gantt bar in that cell for covered interval
                            if (startCol == endCol) // covers single column/timeslot
                            {
                                cell = worksheet.Cells[taskRow, startCol];
                            }
                            else // covers multiple columns/timeslots
                            {
                                Excel.Range rngToFmt = worksheet.Range[worksheet.Cells[taskRow, startCol], worksheet.Cells[taskRow, endCol]];
                                // Unmerging first lets Merge succeed when the row already holds
                                // merged cells from the template, and the merged range is then
                                // styled as a single bar.
                                rngToFmt.UnMerge();
                                rngToFmt.Merge(Type.Missing);
                                cell = rngToFmt;
                            }

                            // Apply requested fills
                            // Apply requested borders 
                            try
                            {
                                cell.Interior.Color = fillRgb;
                                // Borders are rewritten only when their color or line style
                                // differs; conditional formats are deleted first so they do not
                                // override the new bar look. Errors while styling are ignored so
                                // that one item cannot stop the rest.
                                if (cell.Borders.Color != inkRgb || cell.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString())
                                {
                                    cell.FormatConditions.Delete();
                                    cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                                    cell.Borders.Color = inkRgb;
                                    cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(app.BorderThickness);
                                }
                            }
                            catch { }
                        }

                        // Show the task name to the right of the bar
                        if (endCol + 1 <= lastCol)
                            worksheet.Cells[taskRow, endCol + 1].Formula = "=" + titleCell.Address[Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing];
                    }

                    // Both counters advance for every item, drawn or not, so the row and number
                    // stay in step with the sorted item order.
                    taskID++;
                    taskRow++;
                    
                    status.EndOperation();
                }

            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion Overrides

        #region Static Members

        /// <summary>
        /// These option labels also serve as the keys for GetTemplateOption and match those used in
        /// the constructor.
        /// </summary>
        private static string OPTION_DATE_RANGE = "Date range:";
        private static string OPTION_INCLUDE_WEEKENDS_IN_DURATION = "Include weekends when calculating task durations";
        private static string STYLE = "Gantt Chart";

        /// <summary>
        /// Walks the columns in date order, comparing each column's date with the item's start and
        /// end dates without their times. The first column dated on or after the start day and on
        /// or before the end day sets both ends. Later columns extend the end while their date is
        /// not past the end day, and the first column past it ends the walk. E.g. columns 5 to 14
        /// dated 1 to 10 January and an item from 3 January 10:00 to 5 January 09:00 give 7 and 9.
        /// Returns false, with both ends at -1, when no column date falls within the item's days.
        /// </summary>
        private static bool GetStartAndEndColumns(IScheduleItem item, Dictionary<int, DateTime> colToDateMap, List<int> sortedColumnList, out int startCol, out int endCol)
        {
            // Find the earliest column that the event covers
            bool itemOverlappedTimeSlotRange = false;
            startCol = -1;
            endCol = -1;
            foreach (int col in sortedColumnList)
            {
                DateTime timeSlotDate = colToDateMap[col];
                if (startCol == -1) // not found yet, still looking
                {
                    // While nothing has been found yet, columns dated before the item's start day
                    // are skipped.
                    if (timeSlotDate >= item.StartDateTime.Date) // Date check is expected behavior on the (typical) case: days
                    {
                        if (timeSlotDate <= item.EndDateTime.Date) // Date check is expected behavior on the (typical) case: days
                        {
                            startCol = col;
                            endCol = col;
                            itemOverlappedTimeSlotRange = true;
                        }
                    }
                }
                else // found first item's overlap and now counting items that covered
                {
                    if (timeSlotDate <= item.EndDateTime.Date)
                        endCol = col; // lag one step behind (works for next col, too)
                    else
                        break; // done
                }
            }
            return itemOverlappedTimeSlotRange;
        }

        #endregion Static Members
    }
}
