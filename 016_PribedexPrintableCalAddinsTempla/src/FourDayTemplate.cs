/*
 * Builds one schedule page for four consecutive days in an Excel workbook, starting from a
 * template worksheet whose named cells mark the date headers, the all-day area and the time-slot
 * column. Generate first reads every option into instance fields. It then copies the template
 * sheet, writes the headers and time labels, trims or grows the all-day rows and day columns, and
 * lays out timed items from DayColumn as merged cells. Last, it hands the all-day items to
 * PopulateAllDayArea, which shares a row-to-columns occupancy map with FindAvailableAllDayCell and
 * WrapAllDayCellText so that each placement sees the rows taken by earlier ones. The helper
 * methods read the option fields, so they rely on Generate having set them first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Excel=Microsoft.Office.Interop.Excel;

using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using System.ComponentModel.Composition;

namespace Pribedex.PrintableCal.Addins.Templates.FourDayTemplate
{
    /// <summary>
    /// Prints the schedule for four consecutive days on each sheet. Each page is printed in landscape orientation, 
    /// where each of the four days has a column having the same width.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Day - 4 Days/Page")]
    public class FourDayTemplate : TemplateBase
    {
        #region Private/Protected Fields
        /// <summary>
        /// Holds the same text as the Style value in the ExportMetadata attribute and is handed to
        /// the base constructor.
        /// </summary>
        private static string STYLE = "Day - 4 Days/Page";

        /// <summary>
        /// These strings serve both as the labels of the options created in the constructor and as
        /// the keys Generate passes to GetTemplateOption, so both uses must keep the same text and
        /// each key must stay distinct.
        /// </summary>
        private static string OPTION_START_DATE = "Start date:";
        private static string OPTION_TIMESLOTS = "Timeslots:";
        private static string OPTION_MAX_COLUMNS_PER_DAY = "Max. columns/day:";
        private static string OPTION_MAX_ALL_DAY_ROWS = "Max. all-day rows:";
        private static string OPTION_TEXT_BEHAVIOR = "All-day area text behavior:";
        /// <summary>
        /// The three text-behavior choices are compared against the chosen value's ToString() in
        /// Generate; "Don't wrap text" matches neither comparison there, so it leaves both wrap and
        /// shrink off.
        /// </summary>
        private static string OPTION_TEXT_BEHAVIOR_WRAP_TEXT = "Wrap text";
        private static string OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT = "Don't wrap text";
        private static string OPTION_TEXT_BEHAVIOR_SHRINK_TEXT = "Shrink text to fit";
        private static string OPTION_ITEM_FONT_SIZE = "Item font size:";
        /// <summary>
        /// This entry fails int.TryParse in Generate, which leaves _overrideFontSize null so item
        /// sizes come from each item's own appearance.
        /// </summary>
        private static string OPTION_ITEM_FONT_SIZE_DEFAULT = "Use default";
        private static string OPTION_TIME_FORMAT = "Time format:";
        private static string OPTION_SHOW_START_TIME = "Show start time";
        private static string OPTION_SHOW_END_TIME = "Show end time";
        private static string OPTION_SHOW_TIME_ON_SEPARATE_LINE = "Show time on separate line";
        private static string OPTION_SHOW_LOCATION = "Show location";
        private static string OPTION_SHOW_LOCATION_ON_SEPARATE_LINE = "Show location on separate line";
        private static string OPTION_SHOW_DESCRIPTION = "Show description";
        private static string OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION = "Show blank line above description";
        private static string OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA = "Show timed multiday items in all-day area";
        private static string OPTION_USE_BOLD_TIMES = "Use bold text for item times";
        private static string OPTION_USE_BOLD_TITLE = "Use bold text for item titles";


        /// <summary>
        /// The defaults here are overwritten near the start of every Generate call;
        /// PopulateAllDayArea, PopulateAllDayCell and WrapAllDayCellText read these fields instead
        /// of taking them as parameters.
        /// </summary>
        private bool _boldTimeText;
        private bool _boldTitleText;
        /// <summary>
        /// Counted from the row of each Date cell: FindAvailableAllDayCell searches offsets 1 up to
        /// one less than this value, and the row at exactly this offset holds overflow items.
        /// </summary>
        private int _maxAllDayRows = 6;
        /// <summary>
        /// Width in sheet columns of one day block; DayColumn receives it as its column limit for
        /// timed items, and each all-day day segment is merged across this many columns.
        /// </summary>
        private int _maxColumnsPerDay = 6;
        /// <summary>
        /// Null means no override; when set it replaces the appearance font size in timed cells,
        /// all-day cells and the hidden measuring cell.
        /// </summary>
        private int? _overrideFontSize = null;
        private bool _showEndTime = false;
        private bool _showStartTime = true;
        private bool _shrinkAllDayText;
        private bool _showDescription = true;
        private bool _showLocation = true;
        private bool _showLocationOnSeparateLine = true;
        private bool _showTimeOnSeparateLine = true;
        private bool _showTimedMultidayItemsInAllDayArea = true;
        private TimeFormat _timeFormat;
        private bool _blankLineAboveDescription = true;
        /// <summary>
        /// Both all-day text flags come from one option string, so at most one of _wrapAllDayText
        /// and _shrinkAllDayText is true after Generate reads them; wrap mode also turns on
        /// measurement and downward merging of all-day cells.
        /// </summary>
        private bool _wrapAllDayText = true;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FourDayTemplate"/> class.
        /// </summary>
        public FourDayTemplate()
            : base(FourDayTemplate.STYLE)
        {
            // The start date defaults to the day the template object is created; Generate later
            // casts this option's value straight to DateTime.
            var today = DateTime.Today;
            this.TemplateOptions.Add(new TemplateOptionDate(FourDayTemplate.OPTION_START_DATE, today, false));
            // Generate casts this option's value to TimeslotOptionData and uses its first
            // timeslot, last timeslot and slot length to write labels and to position timed items.
            this.TemplateOptions.Add(new TemplateOptionTimeslots(FourDayTemplate.OPTION_TIMESLOTS, new TimeslotOptionData(), true));

            this.TemplateOptions.Add(new TemplateOptionComboBox(FourDayTemplate.OPTION_MAX_COLUMNS_PER_DAY, 6, 2, 50, true));
            this.TemplateOptions.Add(new TemplateOptionComboBox(FourDayTemplate.OPTION_MAX_ALL_DAY_ROWS, 6, 3, 60, true));
            // The default choice is wrap text; Generate matches the chosen value by its string,
            // not by its position in this list.
            this.TemplateOptions.Add(new TemplateOptionComboBox(FourDayTemplate.OPTION_TEXT_BEHAVIOR, FourDayTemplate.OPTION_TEXT_BEHAVIOR_WRAP_TEXT,
                new object[] { FourDayTemplate.OPTION_TEXT_BEHAVIOR_WRAP_TEXT, FourDayTemplate.OPTION_TEXT_BEHAVIOR_DO_NOT_WRAP_TEXT, FourDayTemplate.OPTION_TEXT_BEHAVIOR_SHRINK_TEXT }, true));
            // The list mixes one string with integers; Generate converts the chosen value to a
            // string and parses it, so any numeric entry becomes the override size.
            this.TemplateOptions.Add(new TemplateOptionComboBox(FourDayTemplate.OPTION_ITEM_FONT_SIZE, FourDayTemplate.OPTION_ITEM_FONT_SIZE_DEFAULT,
                new object[] { FourDayTemplate.OPTION_ITEM_FONT_SIZE_DEFAULT, 5, 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 30 }, true));

            this.TemplateOptions.Add(new TemplateOptionTimeFormat(FourDayTemplate.OPTION_TIME_FORMAT, TimeFormat.LocalTime, true, FourDayTemplate.OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA, true, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_START_TIME, true, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_END_TIME, false, true, FourDayTemplate.OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_TIME_ON_SEPARATE_LINE, false, true, FourDayTemplate.OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_LOCATION, true, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_LOCATION_ON_SEPARATE_LINE, true, true, FourDayTemplate.OPTION_SHOW_LOCATION, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_DESCRIPTION, true, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION, false, true, FourDayTemplate.OPTION_SHOW_DESCRIPTION, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_USE_BOLD_TIMES, false, true, FourDayTemplate.OPTION_SHOW_START_TIME, true));
            this.TemplateOptions.Add(new TemplateOptionCheckbox(FourDayTemplate.OPTION_USE_BOLD_TITLE, false, true));

            // print-related defaults
            this.WordOptions.IsOrientationPortrait = false;
            // Cell paddings are in points: none above or below, two on each side.
            this.WordOptions.AutoFitToPageWidth = false;
            this.WordOptions.CellPaddingTopPts = 0;
            this.WordOptions.CellPaddingBottomPts = 0;
            this.WordOptions.CellPaddingLeftPts = 2;
            this.WordOptions.CellPaddingRightPts = 2;

            // validation rules
            var dateRangeCellValidation = new NamedCellValidation(
                "DateRange",
                "This name is used to determine where the date-range label should be placed.",
                ValidationResultType.Error
            );

            // These are error-level rules for names Generate looks up with no fallback:
            // AllDayRow1, StartTime, Date1 to Date4 and DayName1 to DayName4 are all read through
            // the sheet's names during the page loop.
            var allDayRow1CellValidation = new NamedCellValidation(
                "AllDayRow1",
                "This name is used to determine where the all-day area begins. The name should reference the top-left cell in the area where all-day items are to be listed.",
                ValidationResultType.Error
            );
            var date1CellValidation = new NamedCellValidation(
                "Date1",
                "This name is used to determine where the date number of the first day is to be placed.",
                ValidationResultType.Error
            );
            var date2CellValidation = new NamedCellValidation(
                "Date2",
                "This name is used to determine where the date number of the second day is to be placed.",
                ValidationResultType.Error
            );
            var date3CellValidation = new NamedCellValidation(
                "Date3",
                "This name is used to determine where the date number of the third day is to be placed.",
                ValidationResultType.Error
            );
            var date4CellValidation = new NamedCellValidation(
                "Date4",
                "This name is used to determine where the date number of the fourth day is to be placed.",
                ValidationResultType.Error
            );

            var dayName1CellValidation = new NamedCellValidation(
                "DayName1",
                "This name is used to determine where the day-of-week name of the first day is to be placed.",
                ValidationResultType.Error
            );
            var dayName2CellValidation = new NamedCellValidation(
                "DayName2",
                "This name is used to determine where the day-of-week name of the second day is to be placed.",
                ValidationResultType.Error
            );
            var dayName3CellValidation = new NamedCellValidation(
                "DayName3",
                "This name is used to determine where the day-of-week name of the third day is to be placed.",
                ValidationResultType.Error
            );
            var dayName4CellValidation = new NamedCellValidation(
                "DayName4",
                "This name is used to determine where the day-of-week name of the fourth day is to be placed.",
                ValidationResultType.Error
            );


            // StartTime marks the first label row; Generate writes one text label per slot
            // downward from it in the same column and uses its row as the origin for every timed
            // item's rows.
            var startTimeCellValidation = new NamedCellValidation(
                "StartTime",
                "This name is used to determine where the time slots begin. The name should reference the cell where the first time slot label is to be placed, such as 7:00 AM.",
                ValidationResultType.Error
            );
            // see if there's at least three rows between allDayRow1 and StartTime.
            var startTimeCellOffsetValidation = new CellOffsetValidation(
                "AllDayRow1",
                3,
                Direction.Below,
                "StartTime",
                "The all-day area must be above the time slot area, with at least 3 rows in the all-day area.",
                ValidationResultType.Error
            );

            // Each day's DayName must lie to the right of its Date cell; Generate inserts day
            // columns from three columns right of each Date cell and removes them from two columns
            // right, which keeps the Date cell and the cell beside it ahead of the changed range.
            var date1DayNameCellPosValidation = new CellPositionValidation(
                "Date1",
                Direction.Right,
                new string[] { "DayName1" },
                "Each date column includes a header where the date number and day of week are shown. " +
                    "The 4-day template requires the date number to be to the left of the day of week name.",
                ValidationResultType.Error
            );
            var date2DayNameCellPosValidation = new CellPositionValidation(
                "Date2",
                Direction.Right,
                new string[] { "DayName2" },
                "Each date column includes a header where the date number and day of week are shown. " +
                    "The 4-day template requires the date number to be to the left of the day of week name.",
                ValidationResultType.Error
            );
            var date3DayNameCellPosValidation = new CellPositionValidation(
                "Date3",
                Direction.Right,
                new string[] { "DayName3" },
                "Each date column includes a header where the date number and day of week are shown. " +
                    "The 4-day template requires the date number to be to the left of the day of week name.",
                ValidationResultType.Error
            );
            var date4DayNameCellPosValidation = new CellPositionValidation(
                "Date4",
                Direction.Right,
                new string[] { "DayName4" },
                "Each date column includes a header where the date number and day of week are shown. " +
                    "The 4-day template requires the date number to be to the left of the day of week name.",
                ValidationResultType.Error
            );

            // Dates must run left to right: Generate takes the column gap between Date1 and Date2
            // as the current width of every day, and PopulateAllDayArea extends a multi-day item
            // rightward into the next day's block.
            var date1to2CellPosValidation = new CellPositionValidation(
                "Date1",
                Direction.Right,
                new string[] { "Date2" },
                "The 4-day template is arranged with columns for each date, from left to right. " +
                    "The cell name for each date must be in the correct order relative to other dates.",
                ValidationResultType.Error
            );
            var date2to3CellPosValidation = new CellPositionValidation(
                "Date2",
                Direction.Right,
                new string[] { "Date3" },
                "The 4-day template is arranged with columns for each date, from left to right. " +
                    "The cell name for each date must be in the correct order relative to other dates.",
                ValidationResultType.Error
            );
            var date3to4CellPosValidation = new CellPositionValidation(
                "Date3",
                Direction.Right,
                new string[] { "Date4" },
                "The 4-day template is arranged with columns for each date, from left to right. " +
                    "The cell name for each date must be in the correct order relative to other dates.",
                ValidationResultType.Error
            );

            // This rule is informational, unlike the error-level rules above.
            var worksheetCountValidation = new WorksheetCountValidation(
                1,
                "The entire 4-day template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                ValidationResultType.Informational
            );

            // Rules are added in this order: named-cell checks first, then the StartTime offset
            // check, the date-order checks, the DayName placement checks and the worksheet count.
            this.ValidationRules.Add(dateRangeCellValidation);

            this.ValidationRules.Add(allDayRow1CellValidation);
            this.ValidationRules.Add(date1CellValidation);
            this.ValidationRules.Add(date2CellValidation);
            this.ValidationRules.Add(date3CellValidation);
            this.ValidationRules.Add(date4CellValidation);
            this.ValidationRules.Add(dayName1CellValidation);
            this.ValidationRules.Add(dayName2CellValidation);
            this.ValidationRules.Add(dayName3CellValidation);
            this.ValidationRules.Add(dayName4CellValidation);

            this.ValidationRules.Add(startTimeCellValidation);
            this.ValidationRules.Add(startTimeCellOffsetValidation);

            this.ValidationRules.Add(date1to2CellPosValidation);
            this.ValidationRules.Add(date2to3CellPosValidation);
            this.ValidationRules.Add(date3to4CellPosValidation);

            this.ValidationRules.Add(date1DayNameCellPosValidation);
            this.ValidationRules.Add(date2DayNameCellPosValidation);
            this.ValidationRules.Add(date3DayNameCellPosValidation);
            this.ValidationRules.Add(date4DayNameCellPosValidation);

            this.ValidationRules.Add(worksheetCountValidation);
        }

        #region Public Properties
        /// <summary>
        /// Gets the icon that represents the <see cref="ITemplate"/>.
        /// </summary>
        /// <value>The icon.</value>
        public override Image Icon
        {
            get
            {
                return Properties.Resources.fourday;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Generates output for the schedule from start date to end date 
        /// according to the template settings using output from calendar 
        /// sources in the given collection.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="calendars">The source item.</param>
        /// <param name="status">The status object to use to track progress 
        /// of the operation.</param>
        public override void Generate(Excel.Workbook workbook,
            ICalendarCollection calendars, IStatus status)
        {
            try
            {
                // The page spans the start date and the three following days, so ending and
                // lastVisibleDate are the fourth day at the start date's time, and lastUsedDate is
                // the day after.
                var starting = (DateTime)this.GetTemplateOption(OPTION_START_DATE);
                var ending = starting.AddDays(3);
                var lastVisibleDate = ending;
                var lastUsedDate = ending.AddDays(1);
                // One second before the day after the page, for example 23:59:59 on the fourth day
                // for a midnight start; the page-count loop below reassigns it in the same way.
                var lastCurrentDate = lastUsedDate.AddSeconds(-1);

                // Each field is set from its option before any sheet work, because the helper
                // methods further down read the fields and not the options.
                this._maxColumnsPerDay = Convert.ToInt32(this.GetTemplateOption(FourDayTemplate.OPTION_MAX_COLUMNS_PER_DAY));
                this._maxAllDayRows = Convert.ToInt32(this.GetTemplateOption(FourDayTemplate.OPTION_MAX_ALL_DAY_ROWS));
                this._timeFormat = (TimeFormat)this.GetTemplateOption(FourDayTemplate.OPTION_TIME_FORMAT);
                this._showStartTime = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_START_TIME));
                this._showEndTime = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_END_TIME));
                this._showTimeOnSeparateLine = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_TIME_ON_SEPARATE_LINE));
                this._showLocation = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_LOCATION));
                this._showLocationOnSeparateLine = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_LOCATION_ON_SEPARATE_LINE));
                this._showDescription = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_DESCRIPTION));
                this._showTimedMultidayItemsInAllDayArea = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_TIMED_MULTIDAY_ITEMS_IN_ALL_DAY_AREA));
                this._blankLineAboveDescription = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_SHOW_BLANK_LINE_ABOVE_DESCRIPTION));
                // Bold time text is honoured only when start times are shown; with _showStartTime
                // false, the bold-times option is ignored.
                this._boldTimeText = this._showStartTime && Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_USE_BOLD_TIMES));
                this._boldTitleText = Convert.ToBoolean(this.GetTemplateOption(FourDayTemplate.OPTION_USE_BOLD_TITLE));

                // Both comparisons read the same option: "Wrap text" sets only the first flag,
                // "Shrink text to fit" only the second, and "Don't wrap text" sets neither.
                this._wrapAllDayText = this.GetTemplateOption(FourDayTemplate.OPTION_TEXT_BEHAVIOR).ToString() == FourDayTemplate.OPTION_TEXT_BEHAVIOR_WRAP_TEXT;
                this._shrinkAllDayText = this.GetTemplateOption(FourDayTemplate.OPTION_TEXT_BEHAVIOR).ToString() == FourDayTemplate.OPTION_TEXT_BEHAVIOR_SHRINK_TEXT;

                int fs;
                // "Use default" does not parse and gives null; a value such as 12 parses and is
                // applied as the font size of every item cell.
                if (int.TryParse(Convert.ToString(this.GetTemplateOption(FourDayTemplate.OPTION_ITEM_FONT_SIZE)), out fs))
                {
                    this._overrideFontSize = fs;
                }
                else
                {
                    this._overrideFontSize = null;
                }

                var timeslotData = (TimeslotOptionData)this.GetTemplateOption(FourDayTemplate.OPTION_TIMESLOTS);

                // timeslots maps each slot's time of day to its sheet row; datesByOffset maps each
                // page date to its Date column after the columns are resized; datesByName maps
                // each date to its Date name for all-day placement.
                Dictionary<TimeSpan, int> timeslots = new Dictionary<TimeSpan, int>();
                Dictionary<DateTime, int> datesByOffset = new Dictionary<DateTime, int>();
                Dictionary<DateTime, Excel.Name> datesByName = new Dictionary<DateTime, Excel.Name>();

                DateTime firstPageDate = starting;
                DateTime lastPageDate = starting.AddDays(6);
                DateTime currentPageDate;
                // Short month and day, used to name each copied sheet after its first and fourth
                // day.
                string dateFormatString = "MMM d";

                Excel.Worksheet sheet = workbook.Sheets[1];
                // The page loop reads every name through currentWorksheet.Names on a copied sheet,
                // so the names are moved to worksheet scope here, before any copy is made.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, sheet);
                Excel.Worksheet prev = sheet; // used in copying sheets to get proper order.
                Excel.Worksheet activeSheet = null;

                DateTime startDate = starting;
                int pageCount = 0;

                // Because ending is three days after starting, the loop runs once: pageCount
                // becomes 1, and lastCurrentDate ends one second before the fifth day, the last
                // moment of the page.
                while (startDate <= ending)
                {
                    pageCount++;
                    startDate = startDate.AddDays(4);
                    lastCurrentDate = startDate.AddSeconds(-1);
                }

                // Fill in the data
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Loads calendar data for the whole span once, before any page is drawn.
                calendars.Initialize(starting, lastCurrentDate, status);
                status.EndOperation();

                status.StartOperation("Preparing output...", 60);

                currentPageDate = starting;
                // Each copy is placed after the previous one through prev, so the copies land in
                // date order at index 2 and up while the template is still sheet 1.
                for (int sheetCounter = 1; sheetCounter <= pageCount; sheetCounter++)
                {
                    sheet.Copy(System.Type.Missing, prev);
                    // The index is sheetCounter + 1 because the template still occupies index 1 at
                    // this point.
                    var ws = (Excel.Worksheet)workbook.Sheets[sheetCounter + 1];

                    // Named from the page's first and fourth dates; currentPageDate then advances
                    // four days for the next copy.
                    ExcelUtils.SetWorkSheetName(workbook, ws,
                        currentPageDate.ToString(dateFormatString) + " - " +
                            currentPageDate.AddDays(3).ToString(dateFormatString));

                    currentPageDate = currentPageDate.AddDays(4);
                    prev = ws;
                }

                // Hidden sheet used to measure text
                Excel.Worksheet testSheet = workbook.Sheets.Add(Type.Missing,
                    workbook.Sheets[workbook.Sheets.Count]);
                testSheet.Visible = Excel.XlSheetVisibility.xlSheetHidden;
                // testCell is cell A1 of a hidden sheet added at the end; WrapAllDayCellText
                // writes item text into it and autofits its row to measure how tall the wrapped
                // text would be.
                Excel.Range testCell = testSheet.Cells[1, 1];
                if (this._wrapAllDayText)
                {
                    // Called on the template sheet only in wrap mode, and before that sheet is
                    // deleted.
                    ExcelUtils.UpdateNormalStyle(workbook, sheet, this._overrideFontSize, calendars);
                }
                // Deleting the template shifts the copies down to indexes 1 through pageCount,
                // which the page loop relies on by starting wsIndex at 1.
                sheet.Delete();
                status.EndOperation();

                currentPageDate = starting;
                int wsIndex = 1;
                // Sets the progress step per page: the span is just under four days, so the
                // divisor is just under 5 and each page adds about 8 to the percentage begun at
                // 60.
                double increment = 40 / ((lastCurrentDate - currentPageDate).TotalDays + 1);

                // Runs once per page; at its end currentPageDate moves four days past the page's
                // first date, which passes lastCurrentDate after the last page.
                while (currentPageDate <= lastCurrentDate)
                {
                    // Cleared for each page because datesByName.Add would throw on a date already
                    // present.
                    datesByOffset.Clear();
                    datesByName.Clear();

                    firstPageDate = currentPageDate.Date;
                    // Last minute of the fourth day, for example 23:59 three days later for a
                    // midnight start; it is used for the date-range label and to bound the
                    // timed-item loop.
                    lastPageDate = currentPageDate.AddDays(4).AddMinutes(-1);

                    status.StartOperation("Processing " + firstPageDate.ToShortDateString()
                        + " to " + lastPageDate.ToShortDateString() + "...", status.PercentComplete + increment);

                    // Namespace for this new worksheet
                    Excel.Worksheet currentWorksheet = workbook.Sheets[wsIndex];
                    // All later name lookups for this page go through this sheet-scoped
                    // collection.
                    Excel.Names wsNames = currentWorksheet.Names;

                    // The first processed page is remembered and activated after the last page is
                    // done.
                    if (activeSheet == null)
                    {
                        activeSheet = currentWorksheet;
                    }

                    // Add Dates and Days of the Week
                    for (int DayCounter = 1; DayCounter <= 4; DayCounter++)
                    {
                        string DateName = "Date" + DayCounter.ToString();
                        string DayName = "DayName" + DayCounter.ToString();

                        // Both cells receive the full date value; which part each one shows
                        // follows that cell's formatting in the template.
                        wsNames.Item(DateName).RefersToRange.Value = currentPageDate;
                        wsNames.Item(DayName).RefersToRange.Value = currentPageDate;

                        // add to dictionary to be able to write out all-day items to the proper column.
                        datesByName.Add(currentPageDate, wsNames.Item(DateName));

                        currentPageDate = currentPageDate.AddDays(1);
                    }

                    // Restored because the header loop advanced it four days.
                    currentPageDate = firstPageDate;

                    // output date range in cell "Date Range"; if not present, use top row
                    Excel.Range dateRangeCell = null;
                    try
                    {
                        // A missing DateRange name makes the lookup throw; the empty catch leaves
                        // dateRangeCell null so that the fallback below applies.
                        dateRangeCell = wsNames.Item("DateRange").RefersToRange;
                    }
                    catch
                    {
                        // defined name not found
                    }

                    if (dateRangeCell == null)
                    {
                        // The fallback is cell C1, row 1 column 3.
                        dateRangeCell = currentWorksheet.Cells[1, 3];
                    }

                    if (dateRangeCell != null)
                    {
                        // Compares against the year of ending, the fourth day: when the first day
                        // falls in the same year, the year is shown only once at the end;
                        // otherwise both ends carry a year.
                        if (firstPageDate.Year == ending.Year)
                        {
                            dateRangeCell.Value =
                                firstPageDate.ToString("MMMM dd") + " - " + lastPageDate.ToString("MMMM dd, yyyy");
                        }
                        else
                        {
                            dateRangeCell.Value =
                                firstPageDate.ToString("MMMM dd, yyyy") + " - " + lastPageDate.ToString("MMMM dd, yyyy");
                        }
                    }

                    // Store off the timeslots
                    Excel.Range startTimeCell = wsNames.Item("StartTime").RefersToRange;
                    // Labels are written down from this row in this one column, one row per slot.
                    int currentRow = startTimeCell.Row;
                    int currentColumn = startTimeCell.Column; // all the same column
                    TimeSpan currentSlot = timeslotData.FirstTimeslot;
                    bool are24HourDaysRequired = false;

                    // Writes one label per slot from FirstTimeslot up to but not including
                    // LastTimeslot; with a one-hour length from 7:00 to 18:00, that is eleven
                    // rows.
                    while (currentSlot < timeslotData.LastTimeslot)
                    {
                        Excel.Range cell = currentWorksheet.Cells[currentRow, currentColumn];

                        // If any timeslot is not parseable, or is outside the range 0-24, assume 24-hour days are needed.
                        are24HourDaysRequired = true;

                        // The existing template value is inspected before it is overwritten. A
                        // time stored as a number is a fraction of a day, so 0.3125 times 24 gives
                        // 7.5 hours, inside 0 to 24. Because the flag is set to true again at the
                        // top of every pass, its value after the loop is decided by the last row
                        // read.
                        if (cell.Value is double)
                        {
                            double hr = Convert.ToDouble(cell.Value) * 24;
                            if (hr >= 0 && hr <= 24)
                            {
                                are24HourDaysRequired = false;
                            }
                        }
                        else if (cell.Value != null)
                        {
                            TimeSpan ts = default(TimeSpan);

                            // A text value counts as a time when CalendarUtils.StringToTimeOfDay
                            // accepts it; any other non-null value leaves the flag true.
                            if (CalendarUtils.StringToTimeOfDay(cell.Value.ToString(), ref ts, false))
                            {
                                are24HourDaysRequired = false;
                            }
                        }

                        // The label is written as a string, so the cell is switched to the text
                        // format "@" first; otherwise Excel would turn the string back into a time
                        // number.
                        if (cell.NumberFormat != "@")
                        {
                            cell.NumberFormat = "@";
                        }

                        // Today plus the slot only supplies a DateTime to format; the "t"
                        // short-time pattern of the current culture drops the date part.
                        DateTime dt = DateTime.Today + currentSlot;
                        cell.Value = dt.ToString("t");

                        // Guards against a duplicate key if the same slot time is reached twice.
                        if (!timeslots.ContainsKey(currentSlot))
                        {
                            timeslots.Add(currentSlot, currentRow);
                        }

                        currentRow++;
                        currentSlot += timeslotData.TimeslotLength;
                    }


                    // Leftover label rows below the written ones are removed only when the
                    // template's own slot labels looked like times.
                    if (!are24HourDaysRequired)
                    {
                        // go through and determine the time to leave off the page (before or after)
                        int startOffDayRowIndex = -1;
                        int endOffDayRowIndex = -1;

                        int cardinalTimeColumn = currentColumn;
                        // The deletion below spans from the time column through the fourth day's
                        // name column.
                        int endColumn = wsNames.Item("DayName4").RefersToRange.Column;

                        // Scans downward from the first row after the written labels. A row
                        // holding a time number or a parseable time string extends the leftover
                        // range, other text is passed over, and the first empty cell ends the
                        // scan.
                        for (int timeRow = currentRow; timeRow <= currentWorksheet.UsedRange.Rows.Count; timeRow++)
                        {
                            Excel.Range cell = currentWorksheet.Cells[timeRow, currentColumn];
                            TimeSpan ts = default(TimeSpan);
                            if (cell.Value is double)
                            {
                                if (startOffDayRowIndex < 0)
                                {
                                    startOffDayRowIndex = timeRow;
                                    endOffDayRowIndex = timeRow;
                                }
                                else
                                {
                                    endOffDayRowIndex = timeRow;
                                }
                            }
                            else if (cell.Value != null)
                            {
                                if (CalendarUtils.StringToTimeOfDay(cell.Value.ToString(), ref ts, false))
                                {
                                    if (startOffDayRowIndex < 0)
                                    {
                                        startOffDayRowIndex = timeRow;
                                        endOffDayRowIndex = timeRow;
                                    }
                                    else
                                    {
                                        endOffDayRowIndex = timeRow;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        // delete the remaining time rows in these columns
                        if (startOffDayRowIndex > 0)
                        {
                            // The first leftover row is kept; only the rows after it are deleted.
                            Excel.Range firstOffDayCell = currentWorksheet.Cells[startOffDayRowIndex, cardinalTimeColumn];

                            if (endOffDayRowIndex > startOffDayRowIndex)
                            {
                                // Removes rows start+1 to end in the columns from the time column
                                // to DayName4 and shifts cells up, so a leftover range of rows 30
                                // to 34 keeps row 30 and removes four rows.
                                currentWorksheet.Range[currentWorksheet.Cells[startOffDayRowIndex + 1, cardinalTimeColumn],
                                    currentWorksheet.Cells[endOffDayRowIndex, endColumn]].Delete(Excel.XlDeleteShiftDirection.xlShiftUp);
                            }

                            // spread the removed height over the timeslot rows
                            if (endOffDayRowIndex > startOffDayRowIndex)
                            {
                                // Multiplies the kept row's height by the number of leftover rows:
                                // five rows of 15 points give 75 points to redistribute.
                                double removedHeight = firstOffDayCell.Height * (endOffDayRowIndex - startOffDayRowIndex + 1);
                                firstOffDayCell.Value = null;

                                // Covers the rows from StartTime down to the row just above the
                                // kept leftover row, that is, all the written slot rows.
                                Excel.Range timeslotRows = currentWorksheet.Range[startTimeCell,
                                    currentWorksheet.Cells[startOffDayRowIndex - 1, cardinalTimeColumn]];

                                try
                                {
                                    // Adds an equal share to the slot rows, for example 75 points
                                    // over 25 rows adds 3 points each; any exception here is
                                    // swallowed and the heights stay as they were.
                                    timeslotRows.RowHeight += removedHeight / timeslotRows.Rows.Count;
                                }
                                catch
                                {
                                    // if the row's too small, just ignore it.
                                }
                            }
                        }
                    }


                    // update all day area, if needed
                    // Determine the maximum rows for all-day items
                    int dateHeaderRow = currentWorksheet.Names.Item("AllDayRow1").RefersToRange.Row;
                    // Counts the rows from AllDayRow1 down to the row above StartTime: AllDayRow1
                    // on row 5 and StartTime on row 12 give 7.
                    int currentMaxAllDayRows = (startTimeCell.Row - 1) - dateHeaderRow + 1;

                    if (this._maxAllDayRows > currentMaxAllDayRows)
                    {
                        // Extra rows are inserted starting two rows below AllDayRow1, so
                        // AllDayRow1 and the row under it stay in place while everything lower,
                        // including the time-slot area, moves down.
                        int newRows = this._maxAllDayRows - currentMaxAllDayRows;
                        Excel.Range firstRow = currentWorksheet.Cells[dateHeaderRow + 2, 1];
                        Excel.Range lastRow = currentWorksheet.Cells[dateHeaderRow + 2 + newRows, 1];

                        currentWorksheet.Range[firstRow.EntireRow,
                            lastRow.EntireRow].Insert(Excel.XlInsertShiftDirection.xlShiftDown,
                                Excel.XlInsertFormatOrigin.xlFormatFromLeftOrAbove);

                        // copy formatting
                        currentWorksheet.Cells[dateHeaderRow + 1, 1].EntireRow.Copy(currentWorksheet.Range[
                            currentWorksheet.Cells[dateHeaderRow + 2, 1].EntireRow,
                            currentWorksheet.Cells[dateHeaderRow + 2 + newRows, 1].EntireRow]);
                    }
                    else if (currentMaxAllDayRows > this._maxAllDayRows)
                    {
                        // Rows are deleted from the row under AllDayRow1 through rowsToRemove rows
                        // further down, an inclusive span of rowsToRemove + 1 rows. With 7 current
                        // rows and a maximum of 3, rowsToRemove is 3, so four rows go and three
                        // remain. A surplus of one row gives 0 and deletes nothing.
                        int rowsToRemove = currentMaxAllDayRows - this._maxAllDayRows - 1;

                        if (rowsToRemove > 0)
                        {
                            Excel.Range firstRowToRemove = currentWorksheet.Cells[dateHeaderRow + 1, 1];
                            Excel.Range lastRowToRemove = currentWorksheet.Cells[dateHeaderRow + 1 + rowsToRemove, 1];

                            currentWorksheet
                                .Range[firstRowToRemove.EntireRow,
                                    lastRowToRemove.EntireRow].Delete(System.Type.Missing);
                        }
                    }

                    // update day's widths, if needed
                    Excel.Range firstDate = wsNames.Item("Date1").RefersToRange;
                    // The gap between Date1 and Date2 is taken as every day's width: Date1 in
                    // column 2 and Date2 in column 8 means 6 columns per day.
                    int currentColumnsPerDay = wsNames.Item("Date2").RefersToRange.Column - firstDate.Column;

                    if (currentColumnsPerDay < this._maxColumnsPerDay)
                    {
                        // add columns
                        for (int DayCounter = 1; DayCounter <= 4; DayCounter++)
                        {
                            // The Date name is read again for each day, so columns inserted for
                            // earlier days are reflected in this day's position.
                            Excel.Range currentDay = wsNames.Item(string.Format("Date{0}", DayCounter)).RefersToRange;

                            // Inserts the difference starting three columns right of the Date
                            // cell: going from 6 to 8 columns adds two columns at Date+3 and
                            // Date+4.
                            Excel.Range firstColumn = currentWorksheet.Cells[1, currentDay.Column + 3];
                            Excel.Range lastColumn = currentWorksheet.Cells[1, currentDay.Column + 2 + (this._maxColumnsPerDay - currentColumnsPerDay)];

                            currentWorksheet.Range[firstColumn.EntireColumn,
                                lastColumn.EntireColumn].Insert(Excel.XlInsertShiftDirection.xlShiftToRight,
                                    Excel.XlInsertFormatOrigin.xlFormatFromRightOrBelow);
                        }
                    }
                    else if (currentColumnsPerDay > this._maxColumnsPerDay)
                    {
                        // remove columns
                        for (int DayCounter = 1; DayCounter <= 4; DayCounter++)
                        {
                            Excel.Range currentDay = wsNames.Item(string.Format("Date{0}", DayCounter)).RefersToRange;

                            // Deletes the surplus starting two columns right of the Date cell:
                            // going from 6 to 4 columns removes Date+2 and Date+3.
                            Excel.Range firstColumn = currentWorksheet.Cells[1, currentDay.Column + 2];
                            Excel.Range lastColumn = currentWorksheet.Cells[1, currentDay.Column + 1 + (currentColumnsPerDay - this._maxColumnsPerDay)];

                            currentWorksheet
                                .Range[firstColumn.EntireColumn,
                                    lastColumn.EntireColumn].Delete(Excel.XlInsertShiftDirection.xlShiftToRight);
                        }
                    }


                    // Reached only when the label loop added nothing, which happens when
                    // FirstTimeslot is not before LastTimeslot; with both equal, one entry maps
                    // that slot to the StartTime row.
                    if (timeslots.Count == 0)
                    {
                        currentRow = startTimeCell.Row;
                        currentColumn = startTimeCell.Column;
                        currentSlot = timeslotData.FirstTimeslot;

                        while (currentSlot <= timeslotData.LastTimeslot)
                        {
                            timeslots.Add(currentSlot, currentRow);
                            currentRow++;
                            currentSlot += timeslotData.TimeslotLength;
                        }
                    }


                    // store off the dates for each column
                    currentPageDate = firstPageDate;
                    // Built after the column resizing, so each date maps to the final column of
                    // its Date cell; the timed-item positions below are added to that column.
                    for (int currentDay = 1; currentDay <= 4; currentDay++)
                    {
                        var dayColumnName = "Date" + currentDay.ToString();

                        if (!datesByOffset.ContainsKey(currentPageDate))
                        {
                            datesByOffset.Add(currentPageDate, wsNames.Item(dayColumnName).RefersToRange.Column);
                        }

                        currentPageDate = currentPageDate.AddDays(1);
                    }


                    // Add timed items to corresponding columns
                    currentPageDate = firstPageDate;
                    currentSlot = timeslotData.FirstTimeslot;
                    // Collects every item shown on the page, timed and all-day, for the legend.
                    List<IScheduleItem> visibleItems = new List<IScheduleItem>();

                    // Covers the page's four days, since lastPageDate is the last minute of the
                    // fourth day.
                    while (currentPageDate <= lastPageDate)
                    {
                        var currDate = currentPageDate.Date;
                        // The last second before LastTimeslot on this date: a LastTimeslot of
                        // 18:00 gives 17:59:59.
                        var endDate = currDate.AddSeconds(-1) + timeslotData.LastTimeslot;

                        var dayColumn = new DayColumn();
                        // DayColumn returns each timed item between the first timeslot and endDate
                        // with a relative start row, height, start column and width, using
                        // _maxColumnsPerDay as its column limit; the last argument is true exactly
                        // when timed multiday items are not sent to the all-day area.
                        dayColumn.Initialize(calendars, currentPageDate.Date + timeslotData.FirstTimeslot,
                            endDate, timeslotData.TimeslotLength, this._maxColumnsPerDay,
                            !this._showTimedMultidayItemsInAllDayArea);

                        var timeslotItems = dayColumn.TimeslotItems;

                        List<TimeslotItemInfo> scheduleItems = new List<TimeslotItemInfo>();

                        foreach (var timeslotItem in timeslotItems)
                        {
                            var itemInfo = new TimeslotItemInfo();

                            itemInfo.Item = timeslotItem.Item;
                            // DayColumn rows are relative: with StartTime on row 12, StartRow 2
                            // and Height 3 put the item on rows 14 to 16.
                            itemInfo.FirstRow = startTimeCell.Row + timeslotItem.StartRow;
                            itemInfo.LastRow = itemInfo.FirstRow + timeslotItem.Height - 1;
                            // Columns are offset from the day's Date column: column 2 with
                            // StartColumn 1 and Width 2 gives columns 3 to 4.
                            itemInfo.FirstCol = datesByOffset[currentPageDate] + timeslotItem.StartColumn;
                            itemInfo.LastCol = itemInfo.FirstCol + timeslotItem.Width - 1;

                            scheduleItems.Add(itemInfo);
                            visibleItems.Add(itemInfo.Item);
                        }

                        foreach (var scheduleItem in scheduleItems)
                        {
                            var calendarCell = new ScheduleItemCell();
                            calendarCell.Initialize(scheduleItem.Item, this._timeFormat, this._showStartTime,
                                this._showEndTime, this._showLocation, false, false, this._showTimeOnSeparateLine,
                                this._showLocationOnSeparateLine, this._boldTimeText, this._boldTitleText);

                            Excel.Range cell = currentWorksheet.Range[currentWorksheet.Cells[scheduleItem.FirstRow, scheduleItem.FirstCol],
                                currentWorksheet.Cells[scheduleItem.LastRow, scheduleItem.LastCol]];

                            // Unmerging first clears any merged areas already inside the item's
                            // rectangle before it becomes one merged cell.
                            cell.UnMerge();
                            cell.Merge(System.Type.Missing);

                            ExcelUtils.ClearConditionalFormats(currentWorksheet, cell, calendarCell);

                            // add the description
                            string cellText = calendarCell.Text;

                            // The description goes below the item text after a line break, with a
                            // second break when a blank line is requested; a blank or
                            // whitespace-only description adds nothing.
                            if (this._showDescription)
                            {
                                if (!string.IsNullOrWhiteSpace(scheduleItem.Item.Description))
                                {
                                    cellText += "\n";

                                    if (this._blankLineAboveDescription)
                                    {
                                        cellText += "\n";
                                    }

                                    cellText += scheduleItem.Item.Description;
                                }
                            }

                            cell.Value = cellText;

                            cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                            cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                            cell.Borders.Color = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);
                            cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);

                            // if the item ends after the time slot, change outline for bottom edge
                            if (scheduleItem.Item.EndDateTime > endDate)
                            {
                                // An item running past endDate gets a dashed bottom edge to show
                                // it continues below the last slot; a thick border is drawn as a
                                // medium dashed edge, and other thicknesses keep their converted
                                // weight.
                                cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlDash;

                                if (calendarCell.Appearance.BorderThickness == BorderThicknessType.Thick)
                                {
                                    cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlMedium;
                                }
                                else
                                {
                                    cell.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                                }
                            }


                            // The override size wins; otherwise the appearance size is applied
                            // only when it is above 1, so 0 or 1 leaves the cell's current size.
                            if (this._overrideFontSize.HasValue)
                            {
                                cell.Font.Size = this._overrideFontSize.Value;
                            }
                            else
                            {
                                if (calendarCell.Appearance.FontSize > 1)
                                {
                                    cell.Font.Size = calendarCell.Appearance.FontSize;
                                }
                            }

                            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                            {
                                cell.Font.Name = calendarCell.Appearance.FontName;
                            }

                            // Bold here comes from the item's appearance, separately from the bold
                            // time and title options handled by FormatCellText below.
                            cell.Font.Bold = calendarCell.Appearance.IsBold;
                            cell.Font.Italic = calendarCell.Appearance.IsItalic;
                            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
                            cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

                            // Alignments other than these three leave the template's horizontal
                            // alignment in place.
                            switch (calendarCell.Appearance.HorizontalAlignment)
                            {
                                case HorizontalAlignment.Center:
                                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                                    break;
                                case HorizontalAlignment.Left:
                                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                                    break;
                                case HorizontalAlignment.Right:
                                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                                    break;
                            }

                            cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);

                            // Timed cells always wrap and never shrink, whatever the all-day text
                            // behavior option says.
                            cell.WrapText = true;

                            cell.ShrinkToFit = false;

                            // FormatCellText is called only when either bold option is set.
                            if (this._boldTimeText || this._boldTitleText)
                            {
                                ExcelUtils.FormatCellText(cell);
                            }
                        }

                        // After the last day, this leaves currentPageDate one day past the page,
                        // the value later passed to InsertMiniMonthCalendar.
                        currentPageDate = currentPageDate.AddDays(1);
                    }

                    // Add all-day events and tasks
                    var items = calendars.GetItemsInRange(starting.Date, starting.Date.AddDays(4).AddSeconds(-1),
                        false, true, true, false);

                    // The all-day query above is based on starting; since Generate produces a
                    // single page, starting equals this page's first date.
                    if (this._showTimedMultidayItemsInAllDayArea)
                    {
                        // A second query with different flags, filtered to the items whose start
                        // and end fall on different calendar dates.
                        var multidayItems = calendars.GetItemsInRange(starting.Date, starting.Date.AddDays(4).AddSeconds(-1),
                            true, false, true, false)
                            .Where(i => { return i.StartDateTime.Date != i.EndDateTime.Date; });

                        items.AddRange(multidayItems);

                        items.Sort(); // has to be resorted.
                    }

                    visibleItems.AddRange(items);

                    // Autofit rows
                    ExcelUtils.FitToPage(currentWorksheet, new int[] { });

                    // populate the all-day area
                    this.PopulateAllDayArea(currentWorksheet, testCell, firstPageDate, lastVisibleDate, datesByName, items);

                    // Add legend and mini calendar
                    ExcelUtils.InsertLegend(wsNames, workbook, visibleItems);
                    // Receives currentPageDate, which the timed-item loop left on the day after
                    // the page.
                    ExcelUtils.InsertMiniMonthCalendar(wsNames, workbook, currentPageDate);

                    // Moves past this page, which ends the page loop once the date exceeds
                    // lastCurrentDate.
                    currentPageDate = firstPageDate.AddDays(4);

                    wsIndex++;
                    status.EndOperation();
                }

                // Remove the measuring sheet
                testSheet.Delete();

                if (activeSheet != null)
                {
                    activeSheet.Activate();
                }
            }
            catch (Exception ex)
            {
                // Any exception during generation is shown to the user here and not rethrown; the
                // steps after the failing call, including removing the measuring sheet and
                // activating the first page, are skipped.
                FormError.ShowError(ex);
            }
        }
        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// Reapplies a continuous border in the item's color and weight, skipped when the border
        /// color's alpha is 0. Color and style are compared first and rewritten only when either
        /// differs, so a matching color and style keep the existing weight. Any exception from
        /// Excel is swallowed and the border stays unchanged.
        /// </summary>
        private static void UpdateBorder(ScheduleItemCell calendarCell, Excel.Range cell)
        {
            if (calendarCell.Appearance.BorderColor.A != 0)
            {
                try
                {
                    int oleColor = ColorTranslator.ToOle(calendarCell.Appearance.BorderColor);

                    if (cell.Borders.Color != oleColor ||
                        cell.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString())
                    {
                        cell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        cell.Borders.Color = oleColor;
                        cell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(calendarCell.Appearance.BorderThickness);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Finds the next available cell in which to add an all-day item.
        /// </summary>
        private Excel.Range FindAvailableAllDayCell(Excel.Worksheet ws, Excel.Names names,
            Dictionary<DateTime, Excel.Name> dateToNameMap, Dictionary<DateTime, int> dateToKnownOffsetMap,
            Dictionary<int, List<int>> populatedCells, DateTime date, int maxRows)
        {
            // Returns the first free cell below the date's Date cell in that cell's column, or
            // null when the date is not on the page or no row is left. Offsets run from 1 to
            // maxRows - 1, so with maxRows 6 the rows Date+1 to Date+5 are the candidates.
            Excel.Range retVal = null;

            if (dateToNameMap.ContainsKey(date))
            {
                Excel.Range nameCell = dateToNameMap[date].RefersToRange;
                // Starts from the cached offset for this date, so rows already handed out for it
                // are not checked again.
                int rowOffset = 1;

                if (dateToKnownOffsetMap.ContainsKey(date))
                {
                    rowOffset = dateToKnownOffsetMap[date];
                }

                int row = nameCell.Row;
                int col = nameCell.Column;

                while (retVal == null && rowOffset < maxRows)
                {
                    row = nameCell.Row + rowOffset;

                    // A row counts as taken only when populatedCells lists this exact column in
                    // it; other columns of the same row do not block it.
                    if (!populatedCells.ContainsKey(row) || !populatedCells[row].Contains(col))
                    {
                        retVal = (Excel.Range)ws.Cells[row, col];
                    }

                    rowOffset++;

                    // The cache advances past each row examined, including the one returned, so
                    // the next call for the same date starts one row lower; once the offset
                    // reaches maxRows, every later call for that date returns null at once.
                    if (!dateToKnownOffsetMap.ContainsKey(date))
                    {
                        dateToKnownOffsetMap.Add(date, rowOffset);
                    }
                    else
                    {
                        dateToKnownOffsetMap[date] = rowOffset;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Populates the all-day area with the given items.
        /// </summary>
        private void PopulateAllDayArea(Excel.Worksheet ws, Excel.Range testCell, DateTime firstVisibleDate, DateTime lastVisibleDate,
            Dictionary<DateTime, Excel.Name> dateToNameMap, List<IScheduleItem> items)
        {
            // populatedCells maps a row to the columns already taken in it. moreCells collects
            // overflow items per date, and dateToKnownOffsetMap caches the next row offset per
            // date.
            Dictionary<int, List<int>> populatedCells = new Dictionary<int, List<int>>();
            Dictionary<DateTime, MoreItemInfo> moreCells = new Dictionary<DateTime, MoreItemInfo>();
            Dictionary<DateTime, int> dateToKnownOffsetMap = new Dictionary<DateTime, int>();

            var names = ws.Names;

            // Items are placed in list order, so earlier items get the higher rows; a multi-day
            // item walks its dates one by one and extends one merged cell rightward across
            // consecutive visible days.
            foreach (IScheduleItem item in items)
            {
                try
                {
                    // Built once per item and reused for every day the item covers. It passes
                    // false where the timed-item call passes _boldTimeText, and passes
                    // _showDescription where that call passes false.
                    var calendarCell = new ScheduleItemCell();
                    calendarCell.Initialize(item, this._timeFormat, this._showStartTime, this._showEndTime, this._showLocation, false, this._showDescription, this._showTimeOnSeparateLine,
                        this._showLocationOnSeparateLine, false, this._boldTitleText);

                    // Iteration starts on the item's start date even when the item began before
                    // the page; dates not on the page are skipped below.
                    DateTime itemDate = item.StartDateTime.Date;
                    Excel.Range cell = null;
                    Excel.Name ename = null;
                    int lastCol = -1;
                    int cellRow = -1;
                    // previousMaxColumn holds the start column of the item's current day segment,
                    // lastCol the right edge of its merged cell so far, and cellRow stays -1 until
                    // a cell has been populated.
                    int previousMaxColumn = -1;

                    while (itemDate <= item.EndDateTime.Date)
                    {
                        // skip dates in item that don't exist in the set of visible days.
                        if (!dateToNameMap.TryGetValue(itemDate, out ename))
                        {
                            itemDate = itemDate.AddDays(1);
                            continue;
                        }

                        // start a new cell when the day column isn't to the right of the previous one.
                        if (ename.RefersToRange.Column <= previousMaxColumn)
                        {
                            // On the first visible date previousMaxColumn is -1, so this reset is
                            // triggered only when a day column does not follow the previous one
                            // from left to right.
                            previousMaxColumn = ename.RefersToRange.Column;
                            cellRow = -1;
                        }

                        bool skipPopulate = false;

                        if (cellRow == -1)
                        {
                            // Only the day's first column is searched. The offset cache in
                            // dateToKnownOffsetMap makes each later search for that date start below
                            // the rows already handed out.
                            cell = this.FindAvailableAllDayCell(ws, names, dateToNameMap, dateToKnownOffsetMap, populatedCells, itemDate, this._maxAllDayRows);

                            if (cell == null)
                            {
                                // With no free row left, the item goes to that day's overflow
                                // cell, maxAllDayRows below the date cell, and is collected per
                                // date for the "+N more" pass. cellRow stays -1, so the item's
                                // next day searches its own rows again.
                                cell = (Excel.Range)ws.Cells[ename.RefersToRange.Row + this._maxAllDayRows, ename.RefersToRange.Column];

                                // The first overflow item for a date empties the overflow cell and
                                // creates its MoreItemInfo; later ones are appended to that entry.
                                if (!moreCells.ContainsKey(itemDate))
                                {
                                    cell.Value = "";
                                    moreCells.Add(itemDate, new MoreItemInfo(cell, calendarCell));
                                }
                                else
                                {
                                    moreCells[itemDate].Items.Add(calendarCell);
                                }

                                if (!populatedCells.ContainsKey(cell.Row))
                                {
                                    populatedCells.Add(cell.Row, new List<int>());
                                }

                                populatedCells[cell.Row].Add(cell.Column);

                                itemDate = itemDate.AddDays(1);
                                continue;
                            }

                            // The segment starts at the found cell and spans _maxColumnsPerDay
                            // columns: a cell in column 2 with 6 columns per day covers columns 2
                            // to 7, and each of those columns is marked taken in that row.
                            previousMaxColumn = cell.Column;
                            int fc = previousMaxColumn;
                            lastCol = previousMaxColumn + this._maxColumnsPerDay - 1;

                            if (!populatedCells.ContainsKey(cell.Row))
                            {
                                populatedCells.Add(cell.Row, new List<int>());
                            }

                            for (int i = fc; i <= lastCol; i++)
                            {
                                populatedCells[cell.Row].Add(i);
                            }

                            Excel.Range cell2 = ws.Cells[cell.Row, lastCol];
                            cell = ws.Range[cell, cell2];

                            // Unmerge then merge, so an area that is already partly merged becomes
                            // one cell.
                            cell.UnMerge();

                            cell.Merge(System.Type.Missing);
                        }
                        else if (cell != null)
                        {
                            // The next day extends the same merged cell in the same row: after
                            // columns 2 to 7, the following day adds 8 to 13 and the merged cell
                            // becomes 2 to 13. No free-cell search is made for that day.
                            int startCol = lastCol + 1;
                            lastCol = startCol + this._maxColumnsPerDay - 1;
                            previousMaxColumn = startCol;

                            for (int i = startCol; i <= lastCol; i++)
                            {
                                populatedCells[cell.Row].Add(i);
                            }

                            Excel.Range lastCell = ws.Cells[cell.Row, lastCol];
                            cell = ws.Range[cell, lastCell];

                            cell.UnMerge();

                            cell.Merge(System.Type.Missing);

                            // The text was already written on the first day, so only the border is
                            // refreshed.
                            skipPopulate = true;
                            UpdateBorder(calendarCell, cell);
                        }

                        if (cell == null)
                        {
                            break;
                        }

                        if (!skipPopulate)
                        {
                            // cellRow records that this item now has a cell, so the following days
                            // extend it instead of searching.
                            cellRow = cell.Row;

                            this.PopulateAllDayCell(calendarCell, cell);
                        }

                        if (this._wrapAllDayText)
                        {
                            // Measured only once the merged cell has its final width, on the
                            // page's last day or on the item's last day.
                            if (itemDate == lastVisibleDate || itemDate == item.EndDateTime.Date)
                            {
                                // Compared by reference against the final list entry; only that
                                // item may grow into the overflow row.
                                bool isLast = items.Last<IScheduleItem>() == item;
                                cell = this.WrapAllDayCellText(ws, testCell, populatedCells, calendarCell, cell, ename, cell.Column, (cell.Column + cell.Columns.Count - 1), isLast);
                            }
                        }

                        itemDate = itemDate.AddDays(1);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions leave the method and reach the handler in Generate.
                    throw ex;
                }
            }

            // Runs after all items are placed, so each date's overflow list is complete.
            foreach (var item in moreCells.Values)
            {
                Excel.Range targetCell = item.Cell;

                int totalItems = item.Items.Count;
                // A single overflow item is written into the overflow cell like any other all-day
                // item.
                if (totalItems == 1)
                {
                    // populate the cell
                    this.PopulateAllDayCell(item.Items[0], targetCell);
                    item.Cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                }
                else
                {
                    string tooltip = "";

                    foreach (var eachItem in item.Items)
                    {
                        if (!string.IsNullOrEmpty(eachItem.Text))
                        {
                            // The tooltip lists each overflow item's text, one per line, with <b>
                            // tags removed; the whole text is trimmed afterwards.
                            tooltip += eachItem.Text.Replace("<b>", "").Replace("</b>", "") + "\n";
                        }
                    }

                    tooltip = tooltip.Trim();

                    // Three overflow items give "+3 more".
                    targetCell.Value = "+" + totalItems.ToString() + " more";
                    targetCell.ClearComments();
                    var comment = targetCell.AddComment(tooltip);
                    comment.Shape.TextFrame.AutoSize = true;

                    // The auto-sized comment is capped at 400 points wide with its area kept: 600
                    // by 20 becomes 400 by 30.
                    if (comment.Shape.Width > 400)
                    {
                        float area = comment.Shape.Width * comment.Shape.Height;

                        comment.Shape.Width = 400;
                        comment.Shape.Height = area / 400;
                    }

                    if (!populatedCells.ContainsKey(targetCell.Row))
                    {
                        populatedCells.Add(targetCell.Row, new List<int>());
                    }

                    populatedCells[targetCell.Row].Add(targetCell.Column);
                }
            }
        }

        /// <summary>
        /// Writes an item's text and appearance into an all-day cell, adds its tooltip as a comment
        /// when the tooltip differs from the text, and applies the chosen text behavior.
        /// </summary>
        private void PopulateAllDayCell(ScheduleItemCell calendarCell, Excel.Range cell)
        {
            cell.Value = calendarCell.Text;

            if (this._overrideFontSize.HasValue)
            {
                cell.Font.Size = this._overrideFontSize.Value;
            }
            else
            {
                if (calendarCell.Appearance.FontSize > 1)
                {
                    cell.Font.Size = calendarCell.Appearance.FontSize;
                }
            }

            if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
            {
                cell.Font.Name = calendarCell.Appearance.FontName;
            }

            cell.Font.Bold = calendarCell.Appearance.IsBold;
            cell.Font.Italic = calendarCell.Appearance.IsItalic;
            cell.Font.Underline = calendarCell.Appearance.IsUnderline;
            cell.Font.Color = ColorTranslator.ToOle(calendarCell.Appearance.ForeColor);

            switch (calendarCell.Appearance.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    break;
                case HorizontalAlignment.Left:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    break;
                case HorizontalAlignment.Right:
                    cell.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                    break;
            }

            cell.Interior.Color = ColorTranslator.ToOle(calendarCell.Appearance.BackgroundColor);

            UpdateBorder(calendarCell, cell);

            if (!string.IsNullOrEmpty(calendarCell.Tooltip))
                if (calendarCell.Text != calendarCell.Tooltip)
                {
                    // The comment goes on the top-left cell of a possibly merged range, after any
                    // earlier comment there is cleared.
                    Excel.Range sheetCell = cell.Worksheet.Cells[cell.Row, cell.Column];
                    sheetCell.ClearComments();
                    var comment = sheetCell.AddComment(calendarCell.Tooltip);

                    comment.Shape.TextFrame.AutoSize = true;

                    // The same 400-point cap as for overflow comments: 600 by 20 becomes 400 by
                    // 30.
                    if (comment.Shape.Width > 400)
                    {
                        float area = comment.Shape.Width * comment.Shape.Height;

                        comment.Shape.Width = 400;
                        comment.Shape.Height = area / 400;
                    }
                }

            // Wrap takes precedence over shrink; with neither set, the text neither wraps nor
            // shrinks.
            if (this._wrapAllDayText)
            {
                cell.WrapText = true;
                cell.ShrinkToFit = false;
            }
            else if (this._shrinkAllDayText)
            {
                cell.WrapText = false;
                cell.ShrinkToFit = true;
            }
            else
            {
                cell.WrapText = false;
                cell.ShrinkToFit = false;
            }

            if (this._boldTitleText)
            {
                ExcelUtils.FormatCellText(cell);
            }
        }

        /// <summary>
        /// Measures the item's wrapped text in the hidden test cell at the merged cell's width and,
        /// if the text needs more height, merges the cell down over free rows. Returns the possibly
        /// enlarged range, or the original cell when it cannot measure.
        /// </summary>
        private Excel.Range WrapAllDayCellText(Excel.Worksheet ws, Excel.Range testCell, Dictionary<int, List<int>> populatedCells, ScheduleItemCell calendarCell, Excel.Range cell, Excel.Name resolvedDataName, int startCol, int endCol, bool isLastItem)
        {
            if (this._wrapAllDayText && cell != null && cell.Value != null && resolvedDataName != null)
            {
                // Text and font are copied to the test cell; font settings skipped here keep
                // whatever the previous measurement left.
                testCell.Value = calendarCell.Text;

                if (this._overrideFontSize.HasValue)
                {
                    testCell.Font.Size = this._overrideFontSize.Value;
                }
                else
                {
                    if (calendarCell.Appearance.FontSize > 1)
                    {
                        testCell.Font.Size = calendarCell.Appearance.FontSize;
                    }
                }

                if (!string.IsNullOrEmpty(calendarCell.Appearance.FontName))
                {
                    testCell.Font.Name = calendarCell.Appearance.FontName;
                }

                int columnCount = endCol - startCol + 1;

                testCell.Font.Bold = calendarCell.Appearance.IsBold;
                testCell.Font.Italic = calendarCell.Appearance.IsItalic;
                testCell.Font.Underline = calendarCell.Appearance.IsUnderline;

                ExcelUtils.FormatCellText(testCell);

                // Resize the column:
                Excel.Range checkCell = cell;
                // A multi-column range whose widths differ gives no numeric ColumnWidth, so the
                // top-left cell's width is used instead.
                if (!(checkCell.ColumnWidth is double))
                {
                    checkCell = cell[1, 1];
                }

                if (checkCell.ColumnWidth is double)
                {
                    try
                    {
                        // Starts from the single-column width times the number of columns, capped
                        // at 250, then widens by half a unit until the test cell is at least as
                        // wide in points as the merged cell.
                        testCell.ColumnWidth = Math.Min(checkCell.ColumnWidth * columnCount, 250);

                        while (testCell.Width < cell.Width && testCell.ColumnWidth < 250)
                        {
                            testCell.ColumnWidth += (0.5);
                        }
                    }
                    catch
                    {
                        // Any failure while sizing ends the measurement and returns the cell
                        // unchanged.
                        return cell;
                    }
                }
                else
                {
                    return cell;
                }

                // This forces an autofit that may be more accurate for row height calculations.
                testCell.WrapText = true;
                // Autofitting the row with wrapping on gives the height the text needs at that
                // width.
                testCell.EntireRow.AutoFit(); // shrinks the height as appropriate.

                // Merge cells as necessary to display the entire text
                double currentHeight = testCell.Height;
                double shrunkSize = cell.Height;

                if (currentHeight > shrunkSize)
                {
                    // The ratio of needed to current height decides the extra rows: 45 over 15
                    // gives exactly 3, which rounds down to 3, so 2 rows are added. A fractional
                    // part above ExcelUtils.WRAP_FUDGE_FACTOR rounds up instead.
                    double heightRatio = currentHeight / shrunkSize;
                    int rowsToAdd = Convert.ToInt32((heightRatio - Math.Truncate(heightRatio) > ExcelUtils.WRAP_FUDGE_FACTOR) ? Math.Ceiling(heightRatio) : Math.Floor(heightRatio)) - 1;

                    // The lowest row allowed is the overflow row; items other than the last stop
                    // one row higher so that the overflow row stays free.
                    int lastMergeableRow = resolvedDataName.RefersToRange.Row + this._maxAllDayRows;

                    if (!isLastItem)
                    {
                        lastMergeableRow--;
                    }

                    // With an overflow row of 10, a non-last item on row 8 that wants 3 extra rows
                    // is limited to 1.
                    if ((cell.Row + rowsToAdd) > lastMergeableRow)
                    {
                        rowsToAdd = lastMergeableRow - cell.Row;
                    }

                    // check for interference.
                    for (int x = cell.Row + 1; x <= cell.Row + rowsToAdd; x++)
                    {
                        // Stops at the first row below where any of the item's columns is taken: a
                        // conflict on cell.Row + 2 sets rowsToAdd to 1, which also ends the outer
                        // loop because its bound drops below x.
                        if (populatedCells.ContainsKey(x))
                        {
                            for (int y = startCol; y <= endCol; y++)
                            {
                                if (populatedCells[x].Contains(y))
                                {
                                    rowsToAdd = x - cell.Row - 1;
                                    break;
                                }
                            }
                        }
                    }

                    if (rowsToAdd > 0)
                    {
                        // expand the population to later check for interferance.
                        for (int x = cell.Row + 1; x <= cell.Row + rowsToAdd; x++)
                        {
                            // The new rows are recorded as taken, so later searches and
                            // measurements skip them.
                            if (!populatedCells.ContainsKey(x))
                            {
                                populatedCells.Add(x, new List<int>());
                            }

                            for (int y = startCol; y <= endCol; y++)
                            {
                                populatedCells[x].Add(y);
                            }
                        }

                        // The merged area grows down to the last added row across the same
                        // columns.
                        Excel.Range cell2 = ws.Cells[cell.Row + rowsToAdd, endCol];

                        cell = ws.Range[cell, cell2];
                        cell.UnMerge();

                        cell.Merge(System.Type.Missing);
                        cell.VerticalAlignment = Excel.XlVAlign.xlVAlignTop;
                        UpdateBorder(calendarCell, cell);
                    }
                }
            }

            return cell;
        }
        #endregion
    }
}
