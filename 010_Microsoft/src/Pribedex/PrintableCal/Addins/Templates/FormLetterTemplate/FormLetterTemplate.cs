/*
 * Builds a workbook that holds one filled-in sheet per calendar item, using the first worksheet as
 * a form whose <<...>> placeholder text is replaced with item values. The class is exported
 * through MEF as an ITemplate with style metadata; the constructor registers its date-range
 * option, a validation rule and Word output settings, and Generate reads that option back to fetch
 * items from the calendar collection. For each item Generate copies the template sheet after the
 * last copy, names it with a running number, substitutes the placeholders and inserts legend and
 * mini-calendar support. At the end it deletes the template sheet and activates the first copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Composition;

using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;

using Excel = Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Addins.Templates.FormLetterTemplate
{
	/// <summary>
	/// The Style metadata value is the same text as STYLE, which is also passed to the base
	/// constructor.
	/// </summary>
	[Export(typeof(ITemplate))]
	[ExportMetadata("Style", "Form Letter")]
    public class FormLetterTemplate : TemplateBase
	{
		#region Private Constants

		/// <summary>
		/// Both the key registered in the constructor and the key Generate looks up, so the two
		/// uses stay in step only through this one field.
		/// </summary>
		private static string OPTION_DATE_RANGE = "Date range:";
		private static string STYLE = "Form Letter";

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
        public FormLetterTemplate()
			: base(STYLE)
		{
			// Configure date range
			DateTime dt = DateTime.Today;
			// The default range runs from today to 14 days later, e.g. opening on the 3rd gives
			// the 3rd through the 17th; Generate later stretches the end to the last second of the
			// end day.
			this.TemplateOptions.Add(new TemplateOptionDateRange(OPTION_DATE_RANGE,
				new DateRangeOptionData(dt, dt.AddDays(14)),
				true,
				string.Empty, 
				null));

			// Setup validation rules
			this.ValidationRules.Add(new WorksheetCountValidation(1, "The entire Form Letter template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

            // Word output defaults to portrait, scaled to the page width, with generation as an
            // image allowed.
            this.WordOptions.IsOrientationPortrait = true;
            this.WordOptions.AutoFitToPageWidth = true;
            this.WordOptions.AllowGenerateAsImage = true;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Image shown for this template, taken from the add-in's embedded resources.
		/// </summary>
		public override Image Icon
		{
			get
			{
				return Properties.Resources.formletter;
			}
		}

		#endregion
		#region TemplateBase Members

		/// <summary>
		/// Build Excel workbook from template
		/// </summary>
		/// <param name="workbook">Handle to Excel workbook object</param>
		/// <param name="calendars">Calendar sources to retrieve items from</param>
		/// <param name="status">Status object to display to the user</param>
        public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
		{
		    // Any exception raised during generation is caught below and passed to
		    // FormError.ShowError instead of propagating to the caller.
		    try
		    {
                // The cast relies on the option registered in the constructor still holding
                // DateRangeOptionData.
                DateRangeOptionData od = (DateRangeOptionData) GetTemplateOption(OPTION_DATE_RANGE);
                // Taking .Date drops any time component, so the window starts at midnight of the
                // start day.
                DateTime sDate = od.StartDate.Date;
                DateTime eDate = od.EndDate.Date;

                // Get data from calendars
                status.StartOperation("Retrieving data from calendar sources...", 50);
                // Initialize and the item query use the same window, which ends one second before
                // midnight after eDate so the whole end day is covered; e.g. an end on the 15th
                // becomes 23:59:59 on the 15th.
                calendars.Initialize(sDate, eDate.AddDays(1).AddSeconds(-1), status);
                List<IScheduleItem> scheduleItems = calendars.GetItemsInRange(sDate, eDate.AddDays(1).AddSeconds(-1), true , true, true, false);
                status.EndOperation();


                // Generate the outputs
                status.StartOperation("Preparing output...", 60);

                // Setup work space
                Excel.Worksheet templateSheet = workbook.Sheets[1];
                // Runs before the first Copy, so every copy is made from a template whose names
                // are already scoped to the sheet; each copy's own Names is later handed to the
                // legend and mini-calendar helpers.
                ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, templateSheet);
                // Each copy is inserted after lastExcelSheet, and advancing it after every copy
                // keeps the forms in item order behind the template.
                Excel.Worksheet lastExcelSheet = templateSheet;
                Excel.Worksheet firstExcelSheet = null;

                // Taken once from the untouched template, this count fixes how many rows each
                // copy's replacement range covers.
                int templateRowCount = templateSheet.UsedRange.Rows.Count;

                // Build the target sheets.
                double percentPerItem = 40d / scheduleItems.Count;
                // The 40 progress points are shared evenly among items, e.g. 8 items advance 5
                // points each; with no items the double division gives infinity, but the loop body
                // never runs to use it.
                double startPerc = status.PercentComplete;
                // Running number that becomes each copy's sheet name, starting at 1.
                int form = 1;
                foreach (IScheduleItem item in scheduleItems)
                {
                    // Convert.ToInt32 rounds the fractional percentage to the nearest integer,
                    // with ties going to the even value.
                    status.StartOperation("Processing form letter for '" + item.Title + "'...", System.Convert.ToInt32(startPerc));
                    // With Before missing and After set, the new sheet lands directly after
                    // lastExcelSheet, which is why the next line finds it at Index + 1.
                    templateSheet.Copy(Type.Missing, lastExcelSheet);

                    // Get the newly copied sheet.
                    Excel.Worksheet sht = workbook.Sheets[lastExcelSheet.Index + 1];

                    // Rename sheet
                    string newSheetName = form.ToString();
                    ExcelUtils.SetWorkSheetName(workbook, sht, newSheetName);
                    lastExcelSheet = sht;

                    // Whole rows 1 through templateRowCount are covered, so placeholders in any
                    // column of those rows get replaced.
                    Excel.Range formRange = sht.Range[sht.Rows[1], sht.Rows[templateRowCount]];


                    // Replace all the text.  I have set the max length to 255 due to excel restrictions.

                    string title = item.Title;
                    string location = item.Location;
                    string calName = item.Owner.CalendarName;

                    // Each text value is turned from null into empty and cut to 255 characters
                    // before it reaches Replace, e.g. a 300-character title keeps its first 255.
                    if (title == null) title = string.Empty;
                    else if (title.Length > 255) title = title.Substring(0, 255);

                    if (location == null) location = string.Empty;
                    else if (location.Length > 255) location = location.Substring(0, 255);

                    if (calName == null) calName = string.Empty;
                    else if (calName.Length > 255) calName = calName.Substring(0, 255);


                    formRange.Replace("<<Title>>", title, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<Location>>", location, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<Calendar>>", calName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    // Date tokens use the current culture's formats; ToString on a Date value
                    // still prints a midnight time part, while the Short and Long forms print the
                    // date only.
                    formRange.Replace("<<Start Date>>", item.StartDateTime.Date.ToString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<Start Date Short>>", item.StartDateTime.Date.ToShortDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<Start Date Long>>", item.StartDateTime.Date.ToLongDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<End Date>>", item.EndDateTime.Date.ToString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<End Date Short>>", item.EndDateTime.Date.ToShortDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<End Date Long>>", item.EndDateTime.Date.ToLongDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                    // Time tokens are filled for every item, all-day or not, in the standard time
                    // format from CalendarUtils.
                    formRange.Replace("<<Start Time>>", CalendarUtils.GetTimeString(TimeFormat.Standard, item.StartDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    formRange.Replace("<<End Time>>", CalendarUtils.GetTimeString(TimeFormat.Standard, item.EndDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    TimeSpan ts;
                    // All-day items get date-only text and a duration in whole days that includes
                    // the end day; timed items get date plus time text and the exact span.
                    if (item.IsAllDay)
                    {
                        formRange.Replace("<<Start Date/Time>>", item.StartDateTime.Date.ToString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time>>", item.EndDateTime.Date.ToString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<Start Date/Time Short>>", item.StartDateTime.Date.ToShortDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<Start Date/Time Long>>", item.StartDateTime.Date.ToLongDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time Short>>", item.EndDateTime.Date.ToShortDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time Long>>", item.EndDateTime.Date.ToLongDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        // Adding a day to the end date makes the count inclusive: a start on the
                        // 3rd and an end on the 4th gives 2 days, and one day alone gives 1.
                        ts = item.EndDateTime.Date.AddDays(1) - item.StartDateTime.Date;

                    }
                    else
                    {
                        formRange.Replace("<<Start Date/Time>>", item.StartDateTime.ToString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.StartDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time>>", item.EndDateTime.Date.ToString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.EndDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        // Timed items append the standard-format time after the date text,
                        // separated by one space.
                        formRange.Replace("<<Start Date/Time Short>>", item.StartDateTime.Date.ToShortDateString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.StartDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<Start Date/Time Long>>", item.StartDateTime.Date.ToLongDateString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.StartDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time Short>>", item.EndDateTime.Date.ToShortDateString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.EndDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        formRange.Replace("<<End Date/Time Long>>", item.EndDateTime.Date.ToLongDateString() + " " + CalendarUtils.GetTimeString(TimeFormat.Standard, item.EndDateTime), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                        // Timed items use the exact difference, e.g. 9:00 to 10:30 gives 1 hour 30
                        // minutes.
                        ts = item.EndDateTime - item.StartDateTime;
                    }

                    // ts is assigned on both branches above, so it always holds a value when
                    // CalendarUtils formats it here.
                    formRange.Replace("<<Duration>>", CalendarUtils.TimeSpanToString(ts), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);


                    // Set Description
                    string[] lines = item.Description.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                    for (int line = 1; line <= 99; line++)
                    {
                        string placeholder = string.Format("<<Description Line {0}>>", line);
                        if (line <= lines.Length)
                        {
                            string lineText = lines[line - 1];
                            if (lineText == null) lineText = string.Empty;
                            else if (lineText.Length > 255) lineText = lineText.Substring(0, 255); 
                            // Description lines get the same 255-character cut as the other text
                            // fields.
                            formRange.Replace(placeholder, lineText, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                        else
                        {
                            formRange.Replace(placeholder, "", Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        }
                    }

                    // Set first sheet reference
                    if (firstExcelSheet == null)
                    {
                        // Only the first item's sheet is kept here, for activation after the loop.
                        firstExcelSheet = sht;
                    }

                    // Create support sheets
                    ExcelUtils.InsertLegend(sht.Names, workbook, scheduleItems);
                    // Both support helpers run for every form, each getting that copy's own Names,
                    // the full item list or the window start.
                    ExcelUtils.InsertMiniMonthCalendar(sht.Names, workbook, sDate);

                    status.EndOperation();

                    // Advances the progress base that the next item's StartOperation reports.
                    startPerc += percentPerItem;
                    form++;
                }

                // Remove template sheet
                if (workbook.Sheets.Count > 1) templateSheet.Delete();

                // Try and activate the first built form
                if (firstExcelSheet != null) firstExcelSheet.Activate();
		    }
		    catch (Exception ex)
		    {
		        // Errors from any step, Excel calls included, end here; sheets already built stay
		        // in the workbook and the template may remain.
		        FormError.ShowError(ex);
		    }
		}

		#endregion
	}
}
