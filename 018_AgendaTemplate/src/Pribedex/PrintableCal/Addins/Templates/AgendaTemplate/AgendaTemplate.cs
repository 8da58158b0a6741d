/*
 * Builds an agenda worksheet from a user-designed template. The class is exported as an ITemplate
 * with "Agenda" style metadata. The constructor registers the user options and the named-cell
 * checks. Generate reads those options and loads calendar items for the date range. It then finds
 * a template block on the first worksheet through named cells. For each included day it copies the
 * block's header rows, then one copy of its item rows per item, and fills in the values. Last, it
 * deletes the block and adds a legend and a mini month calendar. InsertTemplateRows, SetItemText
 * and SetRowHeight are the row-copying and cell-writing helpers that Generate calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;

namespace Pribedex.PrintableCal.Addins.Templates.AgendaTemplate
{
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Agenda")]
    public class AgendaTemplate : TemplateBase
    {
        /// <summary>
        /// These labels are shown to the user and are also the keys that Generate passes to
        /// GetTemplateOption. The three day-filter labels are compared by plain string equality in
        /// Generate, so they must stay identical to the combo box values.
        /// </summary>
        static string ALL_DAYS = "All days";
        static string OPTION_COLOR_TITLES = "Color item titles";
        static string OPTION_INCLUDE_ITEMS_ON = "Include items on:";
        static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        static string OPTION_NUMBER_OF_DAYS = "Number of days:";
        static string OPTION_SHOW_BLANK_LINE = "Show blank line between items";
        static string OPTION_SHOW_CALENDAR_NAME = "Show calendar names";
        static string OPTION_SHOW_DESCRIPTIONS = "Show descriptions";
        static string OPTION_SHOW_END_TIME = "Show ending times";
        static string OPTION_SHOW_LOCATION = "Show locations";
        static string OPTION_START_DATE = "Start date:";
        static string OPTION_TIME_FORMAT = "Time format:";
        static string STYLE = "Agenda";
        static string WEEKDAYS_ONLY = "Weekdays only";
        static string WEEKENDS_ONLY = "Weekends only";
        
        /// <summary>
        /// Options are registered here with their defaults: today as the start date, "All days",
        /// "Use default" font size, standard time format, and several checkboxes. Generate reads
        /// each one back by its label, so an option removed here would break Generate.
        /// </summary>
        public AgendaTemplate() : base(STYLE)
        {
            DateTime startDate = DateTime.Today;

            TemplateOptions.Add(new TemplateOptionDate(
                OPTION_START_DATE,
                startDate));
            TemplateOptions.Add(new TemplateOptionComboBox(
                OPTION_NUMBER_OF_DAYS, 7, 1, 1000, true));
            TemplateOptions.Add(new TemplateOptionComboBox(
                OPTION_INCLUDE_ITEMS_ON, ALL_DAYS, new object[] { ALL_DAYS, WEEKDAYS_ONLY, WEEKENDS_ONLY }, true));
            TemplateOptions.Add(new TemplateOptionComboBox(
                OPTION_ITEM_FONT_SIZE, OPTION_ITEM_FONT_SIZE_DEFAULT, new object[] { OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true));
            TemplateOptions.Add(new TemplateOptionTimeFormat(
                OPTION_TIME_FORMAT, TimeFormat.Standard, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_SHOW_END_TIME, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_COLOR_TITLES, false, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_SHOW_CALENDAR_NAME, false, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_SHOW_LOCATION, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_SHOW_DESCRIPTIONS, true, true));
            TemplateOptions.Add(new TemplateOptionCheckbox(
                OPTION_SHOW_BLANK_LINE, true, true));

            // Only the Date rule is an Error. Generate reads the Date name directly, while every
            // other named cell is looked up optionally and skipped when absent.
            ValidationRules.Add(new NamedCellValidation(
                "DayName",
                "This optional name is used to determine where the day-of-week title should be placed in relation to other text for each generated day.",
                ValidationResultType.Informational));
            ValidationRules.Add(new NamedCellValidation(
                "Date",
                "This name is used to determine where the date should be placed in relation to other text for each generated day.",
                ValidationResultType.Error));
            ValidationRules.Add(new NamedCellValidation(
                "CalendarColor",
                "This optional name is used to determine where an item's color should be be placed in relation to the item text in each generated day.",
                ValidationResultType.Informational));
            ValidationRules.Add(new NamedCellValidation(
                "Time",
                "This optional name is used to determine where each item time should be placed.",
                ValidationResultType.Informational));
            ValidationRules.Add(new NamedCellValidation(
                "TimeAndTitle",
                "This optional name is used to determine where each item time and title should be placed.",
                ValidationResultType.Informational));
            ValidationRules.Add(new NamedCellValidation(
                "Title",
                "This optional name is used to determine where each item title should be placed.",
                ValidationResultType.Informational));
            ValidationRules.Add(new NamedCellValidation(
                "Description",
                "This optional name is used to determine where each item description should be placed.",
                ValidationResultType.Informational));

            // Generate computes the header height as the first item row minus the top of the
            // block. With Date above every item cell, that height is positive and the item rows
            // follow the header rows.
            ValidationRules.Add(new CellPositionValidation(
                "Date",
                Direction.Below,
                new string[] { "CalendarColor", "Time", "Title", "TimeAndTitle", "Description" },
                "Items are listed under a header for each day. The day name is part of the header and must be above cells used for each item in the day.",
                ValidationResultType.Error));
            // Generate only uses workbook.Sheets[1], so nothing on further sheets reaches the
            // output.
            ValidationRules.Add(new WorksheetCountValidation(
                1,
                "The entire Agenda template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                ValidationResultType.Informational));

            WordOptions.IsOrientationPortrait = true;
        }

        public override Image Icon { get { return Properties.Resources.agenda; } }

        // Generate the agenda: for each day in range a header (day name and date) copied from the
        // template's header rows, then one copy of the template's item rows per item of the day.
        public override void Generate(Workbook workbook, ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // Get template options. All were declared in the constructor.
                DateTime startDate = ((DateTime)GetTemplateOption(OPTION_START_DATE)).Date;
                int numDays = Convert.ToInt32(GetTemplateOption(OPTION_NUMBER_OF_DAYS));
                // Subtracting one second gives the last moment of the final day. For example, 7
                // days gives the end of the 7th day, and the day loop below then runs exactly 7
                // times.
                DateTime endDate = startDate.AddDays(numDays).AddSeconds(-1);
                string includeItemsOn = Convert.ToString(GetTemplateOption(OPTION_INCLUDE_ITEMS_ON));
                TimeFormat timeFormat = (TimeFormat)GetTemplateOption(OPTION_TIME_FORMAT);
                bool showEndTime = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_END_TIME));
                bool colorTitles = Convert.ToBoolean(GetTemplateOption(OPTION_COLOR_TITLES));
                bool showCalendarName = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_CALENDAR_NAME));
                bool showLocation = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_LOCATION));
                bool showDescriptions = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_DESCRIPTIONS));
                bool showBlankLine = Convert.ToBoolean(GetTemplateOption(OPTION_SHOW_BLANK_LINE));
                // "Use default" does not parse, which keeps the template's own font size.
                int fontSize;
                // A numeric choice such as "14" parses to 14 and is applied by SetItemText to
                // every item cell written.
                int? overrideFontSize = int.TryParse(Convert.ToString(GetTemplateOption(OPTION_ITEM_FONT_SIZE)), out fontSize) ? fontSize : (int?)null;

                status.StartOperation("Retrieving data from calendar sources...", 50);
                // This must run before the per-day GetItemsInRange calls below, which read items
                // from the same collection within this range.
                calendars.Initialize(startDate, endDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);
                Worksheet sheet = workbook.Sheets[1];
                // Named cells are then resolved through sheet.Names, so the names are moved onto
                // this sheet first.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, sheet);
                Names names = sheet.Names;
                // Date is read with no null check, unlike the other names, whose lookups may
                // return null and are each tested before use.
                Excel.Range dateCell = names.Item("Date").RefersToRange;
                Excel.Range dayNameCell = ExcelUtils.GetNamedRange(names, "DayName");
                Excel.Range colorCell = ExcelUtils.GetNamedRange(names, "CalendarColor");
                Excel.Range timeCell = ExcelUtils.GetNamedRange(names, "Time");
                Excel.Range timeAndTitleCell = ExcelUtils.GetNamedRange(names, "TimeAndTitle");
                Excel.Range titleCell = ExcelUtils.GetNamedRange(names, "Title");
                Excel.Range descriptionCell = ExcelUtils.GetNamedRange(names, "Description");

                // The template block: header rows from the top of DayName/Date down to the first
                // item row, then the item rows. Positions are kept as numbers because the block
                // moves down as output rows are inserted above it.
                int blockTop = dayNameCell != null ? Math.Min(dayNameCell.Row, dateCell.Row) : dateCell.Row;
                int templateTop = blockTop;
                int[] itemRows = new[] { colorCell, timeCell, timeAndTitleCell, titleCell, descriptionCell }
                    .Where(c => c != null).Select(c => c.Row).ToArray();
                // With no item cells, the header ends just below Date and itemRowCount is 0, so
                // each day gets a header and no items.
                int itemTop = itemRows.Length > 0 ? itemRows.Min() : dateCell.Row + 1;
                int headerRowCount = itemTop - blockTop;
                int itemRowCount = itemRows.Length > 0 ? itemRows.Max() - itemTop + 1 : 0;
                status.EndOperation();

                status.StartOperation(
                    string.Format("Processing items occurring between {0} and {1}...", startDate.ToShortDateString(), endDate.ToShortDateString()),
                    status.PercentComplete + 40);
                var allItems = new List<IScheduleItem>();
                // row is the next output row. From here on it stays equal to templateTop: both
                // start at blockTop and advance together on every header, blank line and item. So
                // each insert at row lands directly above the template block, which then shifts
                // down by the rows inserted.
                int row = blockTop;
                for (DateTime day = startDate; day <= endDate; day = day.AddDays(1))
                {
                    bool weekend = day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday;
                    // Skipped days get no header at all and change neither row nor templateTop.
                    if ((includeItemsOn == WEEKDAYS_ONLY && weekend) || (includeItemsOn == WEEKENDS_ONLY && !weekend))
                        continue;

                    // Day header
                    InsertTemplateRows(sheet, row, templateTop, headerRowCount);
                    templateTop += headerRowCount;
                    if (dayNameCell != null)
                        sheet.Cells[row + dayNameCell.Row - blockTop, dayNameCell.Column].Value = day.ToString("dddd");
                    sheet.Cells[row + dateCell.Row - blockTop, dateCell.Column].Value = day;
                    row += headerRowCount;
                    int firstItemRow = row;

                    // Items of the day, in time order
                    if (itemRowCount == 0)
                        continue;
                    foreach (IScheduleItem item in calendars.GetItemsInRange(day, day.AddDays(1).AddSeconds(-1)))
                    {
                        // A blank line separates each item from the one before it on the day.
                        if (showBlankLine && row > firstItemRow)
                        {
                            // This is an empty row with no copied content; its formatting comes
                            // from the row below. It moves the template block down by one, hence
                            // the matching increments.
                            sheet.Range[sheet.Cells[row, 1].EntireRow, sheet.Cells[row, 1].EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                            templateTop++;
                            row++;
                        }
                        allItems.Add(item);
                        // The item rows of the template start headerRowCount rows below its top.
                        // Example: row 4 and templateTop 4 make the source start at 6. After the
                        // 2-row insert, those rows sit at 8–9 and are copied into 4–5.
                        InsertTemplateRows(sheet, row, templateTop + headerRowCount, itemRowCount);
                        templateTop += itemRowCount;

                        var cell = new ScheduleItemCell();
                        // Descriptions go into the cell text only when they are enabled and there
                        // is no separate Description cell.
                        cell.Initialize(item, timeFormat, false, false, showLocation, showDescriptions && descriptionCell == null, false, false, false);
                        string title = cell.Text;
                        if (showCalendarName && item.Owner != null)
                            title += " [" + item.Owner.CalendarName + "]";
                        // All-day items get no time. Otherwise the text is the start time, plus "
                        // - " and the end time when end times are enabled.
                        string time = item.IsAllDay ? null : CalendarUtils.GetTimeString(timeFormat, item.StartDateTime) +
                            (showEndTime ? " - " + CalendarUtils.GetTimeString(timeFormat, item.EndDateTime) : "");

                        if (colorCell != null)
                        {
                            Excel.Range c = sheet.Cells[row + colorCell.Row - itemTop, colorCell.Column];
                            c.Interior.Color = ColorTranslator.ToOle(cell.Appearance.BackgroundColor);
                        }
                        if (timeCell != null)
                            SetItemText(sheet.Cells[row + timeCell.Row - itemTop, timeCell.Column], time, overrideFontSize);
                        if (timeAndTitleCell != null)
                            SetItemText(sheet.Cells[row + timeAndTitleCell.Row - itemTop, timeAndTitleCell.Column],
                                (time != null && timeCell == null ? time + " " : "") + title, overrideFontSize);
                        Excel.Range titleOutput = null;
                        if (titleCell != null)
                        {
                            titleOutput = sheet.Cells[row + titleCell.Row - itemTop, titleCell.Column];
                            SetItemText(titleOutput, title, overrideFontSize);
                        }
                        else if (timeAndTitleCell != null)
                        {
                            // With no Title cell, title colouring falls back to the TimeAndTitle
                            // cell, even though its text was already written above.
                            titleOutput = sheet.Cells[row + timeAndTitleCell.Row - itemTop, timeAndTitleCell.Column];
                        }
                        if (descriptionCell != null)
                            SetItemText(sheet.Cells[row + descriptionCell.Row - itemTop, descriptionCell.Column],
                                showDescriptions ? item.Description : null, overrideFontSize);

                        // Titles take the calendar's colour: its border colour when set and not
                        // white, else its background colour, else its fore colour.
                        if (colorTitles && titleOutput != null)
                        {
                            IAppearance appearance = cell.Appearance;
                            // Example: a transparent border and a white background both fail their
                            // tests, so the fore colour is used.
                            Color color = appearance.BorderColor.A != 0 && appearance.BorderColor.ToArgb() != Color.White.ToArgb() ? appearance.BorderColor
                                : appearance.BackgroundColor.A != 0 && appearance.BackgroundColor.ToArgb() != Color.White.ToArgb() ? appearance.BackgroundColor
                                : appearance.ForeColor;
                            titleOutput.Font.Color = ColorTranslator.ToOle(color);
                        }

                        row += itemRowCount;
                    }
                }

                // Remove the template block, now below the output.
                sheet.Range[sheet.Cells[templateTop, 1].EntireRow, sheet.Cells[templateTop + headerRowCount + itemRowCount - 1, 1].EntireRow].Delete();

                // allItems holds every item that was written, across all included days, and is
                // passed on for the legend.
                ExcelUtils.InsertLegend(sheet.Names, workbook, allItems);
                ExcelUtils.InsertMiniMonthCalendar(sheet.Names, workbook, startDate);
                status.EndOperation();
            }
            catch (Exception ex)
            {
                // Any failure during generation is reported through the error form and not
                // rethrown.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Inserts count rows at row and copies the template's rows (starting at templateRow before
        /// the insert) into them, with their heights.
        /// </summary>
        private void InsertTemplateRows(Worksheet sheet, int row, int templateRow, int count)
        {
            // Zero-row requests (an empty header or no item rows) must return here; otherwise the
            // range below would run from row to row − 1.
            if (count == 0)
                return;
            // Callers must pass templateRow at or below row, so that this insert shifts the
            // template down by exactly count. The source is therefore read at templateRow + count.
            sheet.Range[sheet.Cells[row, 1].EntireRow, sheet.Cells[row + count - 1, 1].EntireRow].Insert(XlInsertShiftDirection.xlShiftDown, XlInsertFormatOrigin.xlFormatFromRightOrBelow);
            Excel.Range source = sheet.Range[sheet.Cells[templateRow + count, 1].EntireRow, sheet.Cells[templateRow + 2 * count - 1, 1].EntireRow];
            // Copy brings values, formats and merged cells, but not row heights, which the loop
            // below sets.
            source.Copy(sheet.Cells[row, 1].EntireRow);
            for (int i = 0; i < count; i++)
            {
                Excel.Range templateCell = sheet.Cells[templateRow + count + i, 1];
                // Each copied row takes the height of the matching template row.
                SetRowHeight(sheet.Cells[row + i, 1], Convert.ToDouble(templateCell.EntireRow.RowHeight));
            }
        }

        private static void SetItemText(Excel.Range cell, string text, int? fontSize)
        {
            // The font size is changed only when an override was chosen; otherwise the size copied
            // from the template stays.
            cell.Value = text;
            if (fontSize.HasValue)
                cell.Font.Size = fontSize.Value;
        }

        private void SetRowHeight(Excel.Range row, double value)
        {
            try
            {
                // Any exception from setting the height is ignored, so the row keeps whatever
                // height the insert gave it.
                row.EntireRow.RowHeight = value;
            }
            catch { }
        }
    }
}
