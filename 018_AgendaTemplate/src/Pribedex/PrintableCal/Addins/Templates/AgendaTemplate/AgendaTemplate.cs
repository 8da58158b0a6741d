using System;
using System.ComponentModel.Composition;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;

namespace Pribedex.PrintableCal.Addins.Templates.AgendaTemplate
{
    /// <summary>
    /// Exported through MEF as an ITemplate, and the Style metadata matches STYLE.
    /// </summary>
    [Export(typeof(ITemplate))]
    [ExportMetadata("Style", "Agenda")]
    public class AgendaTemplate : TemplateBase
    {
        /// <summary>
        /// These strings are both labels and lookup keys for the options, so changing one changes
        /// what the option is stored and found under.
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
        
        public AgendaTemplate() : base(STYLE)
        {
            // The start date defaults to the day the template object is created, not the day it is
            // printed.
            DateTime startDate = DateTime.Today;

            TemplateOptions.Add(new TemplateOptionDate(
                OPTION_START_DATE,
                startDate));
            // Number of days defaults to 7 and is limited to the range 1 to 1000.
            TemplateOptions.Add(new TemplateOptionComboBox(
                OPTION_NUMBER_OF_DAYS, 7, 1, 1000, true));
            TemplateOptions.Add(new TemplateOptionComboBox(
                OPTION_INCLUDE_ITEMS_ON, ALL_DAYS, new object[] { ALL_DAYS, WEEKDAYS_ONLY, WEEKENDS_ONLY }, true));
            // The first entry is a text sentinel, not a size, so code reading this option must
            // check for it before treating the value as a number.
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

            // Only Date is reported as an error when absent; the other names are informational and
            // may be left out of a template.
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

            // Each item cell must sit below Date, because items are written row by row under a
            // per-day header that starts with the date.
            ValidationRules.Add(new CellPositionValidation(
                "Date",
                Direction.Below,
                new string[] { "CalendarColor", "Time", "Title", "TimeAndTitle", "Description" },
                "Items are listed under a header for each day. The day name is part of the header and must be above cells used for each item in the day.",
                ValidationResultType.Error));
            // A template with more than one worksheet is only reported as informational, not
            // rejected.
            ValidationRules.Add(new WorksheetCountValidation(
                1,
                "The entire Agenda template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.",
                ValidationResultType.Informational));

            // Agenda output defaults to portrait orientation when exported to Word.
            WordOptions.IsOrientationPortrait = true;
        }

        public override Image Icon { get { return Properties.Resources.agenda; } }

        private void SetRowHeight(Excel.Range row, double value)
        {
            // Setting the row height can throw through interop, for example for a value outside
            // the range Excel accepts; the failure is swallowed so one bad row does not stop
            // generation.
            try
            {
                row.EntireRow.RowHeight = value;
            }
            catch { }
        }
    }
}
