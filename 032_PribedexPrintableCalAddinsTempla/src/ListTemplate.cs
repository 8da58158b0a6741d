/*
 * Builds a printable list of calendar items on a single Excel worksheet, writing one row per item.
 * The constructor registers the user-editable options and the validation rules for the named cells
 * and ranges that a template workbook must define. Generate reads those options back by the same
 * name strings and loads the calendar sources over the chosen date window. It then finds the named
 * columns on the first worksheet and writes items downward from the StartRow row: undated items
 * first, if that option is on, then dated items in sorted order. Finally it adds a legend of every
 * written item and a mini month calendar, and any exception is shown to the user.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using System.Drawing;
using Pribedex.PrintableCal.Addins.Templates.ListTemplate.Properties;
using Task = System.Threading.Tasks.Task;

namespace Pribedex.PrintableCal.Addins.Templates.ListTemplate
{
    /// <summary>
    /// The Export attribute and its metadata make this class discoverable as an ITemplate with the
    /// style "List", the same value STYLE passes to the base constructor.
    /// </summary>
    [Export(typeof (ITemplate)), ExportMetadata("Style", "List")]
    public class ListTemplate : TemplateBase
    {
        /// <summary>
        /// Each option name is used twice: once to register the option in the constructor and once
        /// to read its value in Generate. The two strings must match exactly, or the lookup will
        /// not find the option.
        /// </summary>
        private static string OPTION_INCLUDE_COMPLETED_ITEMS = "Include completed items";
        private static string OPTION_INCLUDE_ITEMS_WITHOUT_DATES = "Include items without dates";
        private static string OPTION_INCLUDE_OVERDUE_TASKS = "Include overdue tasks";
        private static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string STYLE = "List";

        public ListTemplate() : base(STYLE)
        {
            // Set the defaults/options for each setting that appear in the Calendar Settings window
            var today = DateTime.Today;

            TemplateOptions.Add(new TemplateOptionDate(OPTION_START_DATE, today));
            // Generate reads 31 back as numDays, so the list covers 31 days from the start date
            // unless the user changes it.
            TemplateOptions.Add(new TemplateOptionNumericEditor(OPTION_NUMBER_OF_DAYS, 31, 1, 99999, 1));
            TemplateOptions.Add(new TemplateOptionTimeFormat(OPTION_TIME_FORMAT, TimeFormat.Standard));
            // These three checkboxes map to includeItemsWithoutDates, includeCompletedItems and
            // includeOverdueTasks in Generate. Undated items and overdue tasks are on, and
            // completed items are off.
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_INCLUDE_ITEMS_WITHOUT_DATES, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_INCLUDE_COMPLETED_ITEMS, false));
            TemplateOptions.Add(new TemplateOptionCheckbox(OPTION_INCLUDE_OVERDUE_TASKS, true));

            // Make sure this template has all the appropriate named ranges...
            ValidationRules.Add(
                new NamedCellValidation("ColumnColor", "This name is used to determine which column should show the colors associated calendars. If this column isn't defined, items won't be color-coded.", ValidationResultType.Warning));
            // Names validated as Error are the ones Generate dereferences without a null check
            // (the four date and time columns, ColumnTitle and StartRow). Names validated as
            // Warning are null-checked before use, so a missing one only drops that column from
            // the output.
            ValidationRules.Add(
                new NamedCellValidation("ColumnStartDate", "This name is used to determine which column should show the starting date of each item (if applicable).", ValidationResultType.Error));
            ValidationRules.Add(
                new NamedCellValidation("ColumnStartTime", "This name is used to determine which column should show the starting time of each item (if applicable).", ValidationResultType.Error));
            ValidationRules.Add(
                new NamedCellValidation("ColumnEndDate", "This name is used to determine which column should show the ending or due date of each item (if applicable).", ValidationResultType.Error));
            ValidationRules.Add(
                new NamedCellValidation("ColumnEndTime", "This name is used to determine which column should show the ending or due time of each item (if applicable).", ValidationResultType.Error));
            ValidationRules.Add(
                new NamedCellValidation("ColumnCalendar", "This name is used to determine which column should show the name of the calendar associated with each item. If this column isn't defined, calendar names will not be included in the output.", ValidationResultType.Warning));
            ValidationRules.Add(
                new NamedCellValidation("ColumnTitle", "This name is used to determine which column should show the title of each item.", ValidationResultType.Error));
            ValidationRules.Add(
                new NamedCellValidation("ColumnLocation", "This name is used to determine which column should show the location of each item. If this column isn't defined, item locations will not be included in the output.", ValidationResultType.Warning));
            ValidationRules.Add(
                new NamedCellValidation("ColumnCategory", "This name is used to determine which column should show the category of each item. If this column isn't defined, item categories will not be included in the output.", ValidationResultType.Warning));
            ValidationRules.Add(
                new NamedCellValidation("ColumnDescription", "This name is used to determine which column should show the description of each item. If this column isn't defined, descriptions will not be included in the output.", ValidationResultType.Warning));
            ValidationRules.Add(
                new NamedCellValidation("ColumnMeetingAttendees", "This name is used to determine which column should show meeting attendees. If this column isn't defined, meeting attendees will not be included in the output.", ValidationResultType.Warning));
            // Generate reads only the Row of this name. It uses that row as the first data row and
            // fills the rows below it one item at a time.
            ValidationRules.Add(
                new NamedCellValidation("StartRow", "This name is used to determine the first row of the output data.", ValidationResultType.Error));

            // Make sure the title cells are above the data cells
            ValidationRules.Add(
                new CellPositionValidation("StartRow", Direction.Above, new[] {"ColumnTitle"}, "The List template consists of a header row followed by data rows. The header row must come first. Otherwise it could be overwritten by the data rows when the calendar is generated.", ValidationResultType.Error));

            // Templates are defined on a single worksheet. Additional sheets may only clutter the template
            ValidationRules.Add(
                new WorksheetCountValidation(1, "The entire List template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // Options specific to Word output
            WordOptions.IsOrientationPortrait = false;
        }

        /// <summary>
        /// Returns the image resource named list, used to represent this template.
        /// </summary>
        public override Image Icon
        {
            get { return Resources.list; }
        }

        // Generate the calendar. Each calendar in the collection param represents a different source
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            // Everything runs inside this try. An exception partway through is shown through
            // FormError and is not rethrown, so any rows already written stay in the workbook.
            try
            {
                // Get template options. All should have been declared in the constructor.
                var startDate = (DateTime) GetTemplateOption(OPTION_START_DATE);
                var numDays = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));
                // This is an inclusive end that stops one second before the next midnight. With a
                // start at midnight on day 1 and numDays = 31, start + 31 days is midnight on day
                // 32, and minus one second gives 23:59:59 on day 31.
                var endDate = startDate.AddDays(numDays).AddSeconds(-1);

                var includeItemsWithoutDates = Convert.ToBoolean(GetTemplateOption(OPTION_INCLUDE_ITEMS_WITHOUT_DATES));
                var includeCompletedItems = Convert.ToBoolean(GetTemplateOption(OPTION_INCLUDE_COMPLETED_ITEMS));
                var includeOverdueTasks = Convert.ToBoolean(GetTemplateOption(OPTION_INCLUDE_OVERDUE_TASKS));
                // The direct casts unbox the stored values, so the start-date option must hold a
                // DateTime and the time-format option a TimeFormat. The number and checkbox values
                // go through Convert instead.
                var timeFormat = (TimeFormat) GetTemplateOption(OPTION_TIME_FORMAT);

                // Populate the calendar collection with data
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // The sources are loaded through endDate plus one day minus one second. For the
                // 31-day example that is 23:59:58 on day 32, a wider window than the endDate later
                // passed to GetItemsInRange.
                calendars.Initialize(startDate, endDate.AddDays(1).AddSeconds(-1), status);
                status.EndOperation();

                // Output each event
                status.StartOperation("Preparing output...", 60);
                // Excel interop collections are 1-based, so index 1 is the first sheet. The
                // template is expected to live entirely on this one sheet.
                Worksheet outputSheet = workbook.Sheets[1];
                // All later name lookups go through outputSheet.Names. This call therefore has to
                // run before them.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, outputSheet);
                Names names = outputSheet.Names;
                // The optional columns (color, calendar, location, category, description,
                // attendees) may come back null, and the writing loops skip them when they do. The
                // required columns are used directly.
                Range colorRange = ExcelUtils.GetNamedRange(names, "ColumnColor");
                Range startDateRange = ExcelUtils.GetNamedRange(names, "ColumnStartDate");
                Range startTimeRange = ExcelUtils.GetNamedRange(names, "ColumnStartTime");
                Range endDateRange = ExcelUtils.GetNamedRange(names, "ColumnEndDate");
                Range endTimeRange = ExcelUtils.GetNamedRange(names, "ColumnEndTime");
                Range calendarRange = ExcelUtils.GetNamedRange(names, "ColumnCalendar");
                Range titleRange = ExcelUtils.GetNamedRange(names, "ColumnTitle");
                Range locationRange = ExcelUtils.GetNamedRange(names, "ColumnLocation");
                Range categoryRange = ExcelUtils.GetNamedRange(names, "ColumnCategory");
                Range descriptionRange = ExcelUtils.GetNamedRange(names, "ColumnDescription");
                Range meetingAttendeesRange = ExcelUtils.GetNamedRange(names, "ColumnMeetingAttendees");
                // row is the only output cursor. Both loops write at it and then increment it, so
                // undated and dated items form one contiguous block starting at StartRow.
                var row = ExcelUtils.GetNamedRange(names, "StartRow").Row;
                status.EndOperation();

                // Assume the operation is 75% complete at this point (i.e., retrieving items is 50%
                // complete and preparing output is 25% complete)
                double percentComplete = 30;

                // This stays null when undated items are excluded. The loop that enumerates it is
                // guarded by the same flag, so a null list is never iterated.
                List<IScheduleItem> itemsWithoutDates = null;
                // Only includeOverdueTasks varies here. The window is startDate through endDate,
                // the inclusive end computed above.
                var collectionItems = calendars.GetItemsInRange(startDate, endDate, true, true, true, includeOverdueTasks);
                // The dated items are sorted by the items' own comparison, and the output rows
                // follow that order.
                collectionItems.Sort();

                // Combine all items into this one
                var allItems = new List<IScheduleItem>();

                // The percentComplete value is added to status.PercentComplete when the next
                // operation starts. When both phases run, each gets 30. When only the dated phase
                // runs, it gets 60.
                if (!includeItemsWithoutDates)
                {
                    // If this won't be executed, assume the operation is 100% complete at
                    // this point (i.e., retrieving items is 50% complete and preparing
                    // output is 50% complete).
                    percentComplete = 60;
                }
                else
                {
                    // Get the items without dates
                    itemsWithoutDates = calendars.ItemsWithoutDates;
                }

                // First do the items that don't have a start or end date (e.g., tasks)
                if (includeItemsWithoutDates)
                {
                    // Starts a progress step whose target is the current progress plus the 30
                    // reserved for this phase.
                    status.StartOperation("Processing items without dates...", status.PercentComplete + percentComplete);

                    // Undated items are written in the order the collection returns them, with no
                    // sorting.
                    foreach (var item in itemsWithoutDates)
                    {
                        // A skipped completed item uses no row and is left out of allItems, so it
                        // does not appear in the legend either.
                        if ((!includeCompletedItems) && (item.IsCompleted))
                            continue;

                        // Otherwise add it to the legend
                        allItems.Add(item);

                        // Determine the item's appearance
                        var cell = new ScheduleItemCell();
                        // Only the resulting Appearance (colors and border thickness) is used from
                        // this cell.
                        cell.Initialize(item, timeFormat, false, false, false, false, false, false, false);

                        // Initialize the cells...
                        if (colorRange != null)
                        {
                            // The color column shows the item's background color. A border is
                            // drawn only when the border color is not fully transparent (alpha of
                            // 0); otherwise the cell's existing borders are left alone.
                            var c = outputSheet.Cells[row, colorRange.Column];
                            // ColorTranslator.ToOle turns a System.Drawing.Color into the OLE
                            // color integer that Excel's Color properties accept.
                            c.Interior.Color = ColorTranslator.ToOle(cell.Appearance.BackgroundColor);
                            if (cell.Appearance.BorderColor.A != 0)
                            {
                                var color = ColorTranslator.ToOle(cell.Appearance.BorderColor);
                                c.Borders.LineStyle = XlLineStyle.xlContinuous;
                                c.Borders.Color = color;
                                c.Borders.Weight = ExcelUtils.ConvertToBorderWeight(cell.Appearance.BorderThickness);
                            }
                        }

                        // Here, we don't have start/end date, so just leave them blank...
                        outputSheet.Cells[row, startDateRange.Column].Value = null;
                        // The date and time cells are cleared explicitly so that nothing already
                        // in the template at this row is left in them.
                        outputSheet.Cells[row, startTimeRange.Column].Value = null;
                        outputSheet.Cells[row, endDateRange.Column].Value = null;
                        outputSheet.Cells[row, endTimeRange.Column].Value = null;
                        if (calendarRange != null)
                            outputSheet.Cells[row, calendarRange.Column].Value = item.Owner.CalendarName;
                        outputSheet.Cells[row, titleRange.Column].Value = item.Title;
                        if (locationRange != null)
                            outputSheet.Cells[row, locationRange.Column].Value = item.Location;
                        if (categoryRange != null)
                            outputSheet.Cells[row, categoryRange.Column].Value = string.Join("; ", item.Categories);
                        if (descriptionRange != null)
                            outputSheet.Cells[row, descriptionRange.Column].Value = item.Description;
                        if (meetingAttendeesRange != null)
                            outputSheet.Cells[row, meetingAttendeesRange.Column].Value =
                                string.Join("; ", item.MeetingAttendees.Select(x => x.ToString()));

                        // The row advances only after an item is written.
                        row++; // next row
                    }

                    // Closes the undated-items progress step before the dated phase begins.
                    status.EndOperation();
                }

                // Now do the items that occur within the given time period...
                status.StartOperation(
                    string.Format(
                        "Processing  items occurring between {0} and {1}...",
                        startDate.ToShortDateString(),
                        endDate.ToShortDateString()),
                    status.PercentComplete + percentComplete);
                // Dated items continue at the row where the undated items stopped, and they follow
                // the order set by the earlier Sort.
                foreach (var item in collectionItems)
                {
                    if ((!includeCompletedItems) && (item.IsCompleted))
                        continue;

                    // Otherwise add it to the legend
                    allItems.Add(item);

                    // Determine the item's appearance
                    var cell = new ScheduleItemCell();
                    cell.Initialize(item, timeFormat, false, false, false, false, false, false, false);

                    // Initialize the cells...
                    if (colorRange != null)
                    {
                        var c = outputSheet.Cells[row, colorRange.Column];
                        c.Interior.Color = ColorTranslator.ToOle(cell.Appearance.BackgroundColor);
                        if (cell.Appearance.BorderColor.A != 0)
                        {
                            var color = ColorTranslator.ToOle(cell.Appearance.BorderColor);
                            c.Borders.LineStyle = XlLineStyle.xlContinuous;
                            c.Borders.Color = color;
                            c.Borders.Weight = ExcelUtils.ConvertToBorderWeight(cell.Appearance.BorderThickness);
                        }
                    }

                    var startDateCell = outputSheet.Cells[row, startDateRange.Column];
                    // Only the date part goes in this column. The time is written separately so
                    // that the date and time columns stay independent.
                    startDateCell.Value = item.StartDateTime.Date;
                    var startTimeCell = outputSheet.Cells[row, startTimeRange.Column];
                    // All-day items get a blank start time, and the same rule applies to the end
                    // time below.
                    if (item.IsAllDay)
                    {
                        startTimeCell.Value = null;
                    }
                    else
                    {
                        // The time text follows the chosen time format through CalendarUtils
                        // rather than the cell's number format.
                        startTimeCell.Value = CalendarUtils.GetTimeString(timeFormat, item.StartDateTime);
                    }

                    var endDateCell = outputSheet.Cells[row, endDateRange.Column];
                    // The end date is written for every item, all-day or not, and only its date
                    // part is kept.
                    endDateCell.Value = item.EndDateTime.Date;
                    var endTimeCell = outputSheet.Cells[row, endTimeRange.Column];
                    if (item.IsAllDay)
                    {
                        endTimeCell.Value = null;
                    }
                    else
                    {
                        endTimeCell.Value = CalendarUtils.GetTimeString(timeFormat, item.EndDateTime);
                    }

                    if (calendarRange != null)
                        outputSheet.Cells[row, calendarRange.Column].Value = item.Owner.CalendarName;
                    outputSheet.Cells[row, titleRange.Column].Value = item.Title;
                    if (locationRange != null)
                        outputSheet.Cells[row, locationRange.Column].Value = item.Location;
                    if (categoryRange != null)
                        outputSheet.Cells[row, categoryRange.Column].Value = string.Join("; ", item.Categories);
                    if (descriptionRange != null)
                        outputSheet.Cells[row, descriptionRange.Column].Value = item.Description;
                    if (meetingAttendeesRange != null)
                        outputSheet.Cells[row, meetingAttendeesRange.Column].Value =
                            string.Join("; ", item.MeetingAttendees.Select(x => x.ToString()));

                    row++; // next row
                }

                // Done!
                ExcelUtils.InsertLegend(outputSheet.Names, workbook, allItems);
                // The mini month calendar is based on the start date option, not on the dates of
                // the items found.
                ExcelUtils.InsertMiniMonthCalendar(outputSheet.Names, workbook, startDate);
                // Closes the progress step for the dated items.
                status.EndOperation();
            }
            catch (Exception ex)
            {
                // The exception is reported to the user here instead of being passed to the
                // caller.
                FormError.ShowError(ex);
            }
        }
    }
}
