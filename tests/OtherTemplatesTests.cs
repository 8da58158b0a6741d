using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Microsoft.Office.Core;
using Pribedex.PrintableCal.Common;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The List, Gantt Chart, Form Letter and Agenda templates (032, 031, 010, 018): each as MEF
    /// exports it, filling a workbook made from its default template file with the items of an
    /// iCalendar file for the week of 4 March 2024 (Monday to Sunday).
    /// </summary>
    [Collection("LicenseValidator")]
    public class OtherTemplatesTests
    {
        static OtherTemplatesTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "other-templates-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        // Dentist is listed before the earlier Standup; Launch is a milestone (no length); the
        // Conference spans the 7th and 8th; the hike is on Saturday. Of the tasks, Passport is open
        // and due before the week (overdue), Photos has no dates.
        private const string Events =
            "BEGIN:VEVENT\r\nUID:1\r\nSUMMARY:Dentist\r\nLOCATION:Main St\r\nDESCRIPTION:Bring card\\nAnd forms\r\nDTSTART:20240305T090000\r\nDTEND:20240305T100000\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:2\r\nSUMMARY:Standup\r\nDTSTART:20240305T080000\r\nDTEND:20240305T081500\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:3\r\nSUMMARY:Holiday\r\nDTSTART;VALUE=DATE:20240306\r\nDTEND;VALUE=DATE:20240307\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:4\r\nSUMMARY:Conference\r\nDTSTART;VALUE=DATE:20240307\r\nDTEND;VALUE=DATE:20240309\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:5\r\nSUMMARY:Launch\r\nDTSTART:20240308T120000\r\nDTEND:20240308T120000\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:6\r\nSUMMARY:Hike\r\nDTSTART:20240309T100000\r\nDTEND:20240309T120000\r\nEND:VEVENT\r\n" +
            "BEGIN:VTODO\r\nUID:7\r\nSUMMARY:Passport\r\nDUE;VALUE=DATE:20240301\r\nEND:VTODO\r\nBEGIN:VTODO\r\nUID:8\r\nSUMMARY:Photos\r\nEND:VTODO\r\n";

        private static string Time(int day, int hour, int minute = 0) => CalendarUtils.GetTimeString(TimeFormat.Standard, new DateTime(2024, 3, day, hour, minute, 0));

        private static Excel.Workbook Generate(string assembly, string style, string file, params object[] options) =>
            TemplateRun.Generate(assembly, style, file, new[] { ("Events", Events) }, true, options);

        private static XLWorkbook Saved(Excel.Workbook workbook) => TemplateRun.Saved(workbook);

        private static string Text(IXLCell cell) => cell.GetFormattedString();

        /// <summary>
        /// A row's first `columns` cells: dates as dates, the others as their text.
        /// </summary>
        private static object[] Row(IXLWorksheet ws, int row, int columns) => Enumerable.Range(1, columns).Select(c => ws.Cell(row, c))
            .Select(c => c.DataType == XLDataType.DateTime ? (object)c.GetDateTime() : Text(c)).ToArray();

        [Fact]
        public void ListHasOneRowPerItemInItsColumns()
        {
            IXLWorksheet ws = Saved(Generate("ListTemplate", "List", "List.xltp", "Start date:", Monday, "Number of days:", 7)).Worksheet(1);
            // Header row, the items without dates, then the others (overdue tasks too) in time order.
            Assert.Equal(new[] { "Photos", "Passport", "Standup", "Dentist", "Holiday", "Conference", "Launch", "Hike", "" },
                Enumerable.Range(2, 9).Select(r => Text(ws.Cell(r, 6))));
            IXLRow dentist = ws.Row(5);
            Assert.Equal(new DateTime(2024, 3, 5), dentist.Cell(2).GetDateTime());
            Assert.Equal(Time(5, 9), Text(dentist.Cell(3)));
            Assert.Equal(new DateTime(2024, 3, 5), dentist.Cell(4).GetDateTime());
            Assert.Equal(Time(5, 10), Text(dentist.Cell(5)));
            Assert.Equal(new[] { "Main St", "Events" }, new[] { Text(dentist.Cell(7)), Text(dentist.Cell(8)) });
            Assert.Equal("Bring card\nAnd forms", Text(dentist.Cell(10)));
            Assert.Equal(XLColor.FromColor(Color.LightBlue), dentist.Cell(1).Style.Fill.BackgroundColor);
            // An all-day item shows its dates only.
            IXLRow conference = ws.Row(7);
            Assert.Equal(new DateTime(2024, 3, 7), conference.Cell(2).GetDateTime());
            Assert.Equal(new DateTime(2024, 3, 8), conference.Cell(4).GetDateTime());
            Assert.Equal("", Text(conference.Cell(3)) + Text(conference.Cell(5)));
        }

        [Fact]
        public void GanttChartDrawsBarsAcrossTheDaysAndADiamondForAMilestone()
        {
            Excel.Workbook workbook = Generate("GanttChartTemplate", "Gantt Chart", "GanttChart.xltp",
                "Date range:", new DateRangeOptionData(Monday, Monday.AddDays(6)));
            Excel.Worksheet sheet = workbook.Sheets[1];
            IXLWorksheet ws = Saved(workbook).Worksheet(1);
            // Day columns from E: month name over the first, a date and a day letter over each.
            Assert.Equal("March", Text(ws.Cell(1, 5)));
            for (int d = 0; d < 7; d++)
            {
                Assert.Equal(Monday.AddDays(d), ws.Cell(2, 5 + d).GetDateTime());
            }
            Assert.Equal("M", Text(ws.Cell(3, 5)));
            // One task row each from row 4, numbered, in start order.
            Assert.Equal(new[] { "1", "Standup", "2" }, new[] { Text(ws.Cell(4, 1)), Text(ws.Cell(4, 2)), Text(ws.Cell(5, 1)) });
            Assert.Equal(new[] { "Dentist", "Holiday", "Conference", "Launch", "Hike" }, Enumerable.Range(5, 5).Select(r => Text(ws.Cell(r, 2))));
            Assert.Equal("2 days", Text(ws.Cell(7, 4)));
            // The Conference (7th, 8th: columns H, I) has one bar across its days; Dentist one cell.
            IXLRange bar = ws.Cell(7, 8).MergedRange();
            Assert.Equal(new[] { 8, 9 }, new[] { bar.FirstColumn().ColumnNumber(), bar.LastColumn().ColumnNumber() });
            Assert.Equal(XLColor.FromColor(Color.LightBlue), ws.Cell(7, 8).Style.Fill.BackgroundColor);
            Assert.Equal(XLColor.FromColor(Color.LightBlue), ws.Cell(5, 6).Style.Fill.BackgroundColor);
            Assert.NotEqual(XLColor.FromColor(Color.LightBlue), ws.Cell(5, 7).Style.Fill.BackgroundColor);
            // The task name beside the bar is a formula pointing at its title cell.
            Assert.Equal("$B$7", ws.Cell(7, 10).FormulaA1);
            // The milestone (Launch, the 8th) is a diamond over its day's cell.
            Excel.Shape diamond = sheet.Shapes.Cast<Excel.Shape>().Single();
            Excel.Range launch = sheet.Cells[8, 9];
            Assert.Equal(MsoAutoShapeType.msoShapeDiamond, diamond.AutoShapeType);
            Assert.Equal(new[] { (float)launch.Left, (float)launch.Top }, new[] { diamond.Left, diamond.Top });
            // Saved and opened again, as the add-in does before it copies the sheets, it is still there.
            Excel.Worksheet reopened = new Excel.Application().Workbooks.Open(workbook.FullName).Sheets[1];
            Assert.Equal(MsoAutoShapeType.msoShapeDiamond, reopened.Shapes.Cast<Excel.Shape>().Single().AutoShapeType);
        }

        [Fact]
        public void FormLetterMakesASheetPerItemWithItsPlaceholdersFilled()
        {
            XLWorkbook wb = Saved(Generate("FormLetterTemplate", "Form Letter", "FormLetter.xltp",
                "Date range:", new DateRangeOptionData(Monday, Monday.AddDays(6))));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, wb.Worksheets.Select(w => w.Name));
            Assert.Equal(new[] { "Standup", "Dentist", "Holiday", "Conference", "Launch", "Hike" }, wb.Worksheets.Select(w => Text(w.Cell(1, 1))));
            IXLWorksheet dentist = wb.Worksheet("2");
            Assert.Equal(new[] { "Calendar: Events", "Location: Main St", "Starts: " + new DateTime(2024, 3, 5).ToLongDateString() + " " + Time(5, 9),
                "Ends: " + new DateTime(2024, 3, 5).ToLongDateString() + " " + Time(5, 10), "Duration: 1 hour" }, Enumerable.Range(3, 5).Select(r => Text(dentist.Cell(r, 1))));
            Assert.Equal(new[] { "Bring card", "And forms", "" }, new[] { 10, 11, 12 }.Select(r => Text(dentist.Cell(r, 1))));
            Assert.DoesNotContain(wb.Worksheets.SelectMany(w => w.CellsUsed()), c => Text(c).Contains("<<"));
            // A range without items makes no form and keeps the template's only sheet.
            Assert.Single(Saved(Generate("FormLetterTemplate", "Form Letter", "FormLetter.xltp",
                "Date range:", new DateRangeOptionData(Monday.AddDays(14), Monday.AddDays(20)))).Worksheets);
        }

        [Fact]
        public void AgendaListsEachDaysItemsInTimeOrderWithTheChosenParts()
        {
            IXLWorksheet ws = Saved(Generate("AgendaTemplate", "Agenda", "Agenda.xltp", "Start date:", Monday, "Number of days:", 7,
                "Include items on:", "Weekdays only", "Show ending times", false, "Show calendar names", true, "Show descriptions", false)).Worksheet(1);
            object[] day(int d) => new object[] { "", new DateTime(2024, 3, d).ToString("dddd"), new DateTime(2024, 3, d), "" };
            object[] item(string time, string title) => new object[] { "", time, title, "" };
            object[] blank = item("", "");
            var expected = new[]
            {
                day(4),
                day(5), item(Time(5, 8), "Standup [Events]"), blank, item(Time(5, 9), "Dentist (Main St) [Events]"),
                day(6), item("", "Holiday [Events]"),
                day(7), item("", "Conference [Events]"),
                day(8), item("", "Conference [Events]"), blank, item(Time(8, 12), "Launch [Events]"),
                blank, blank,
            };
            // Weekends are left out; the template's rows are gone from below the last day.
            Assert.Equal(expected, Enumerable.Range(1, expected.Length).Select(r => Row(ws, r, 4)).ToArray());
            Assert.Equal(XLColor.FromColor(Color.LightBlue), ws.Cell(3, 1).Style.Fill.BackgroundColor);

            // By default: every day, with end times and descriptions; here titles in the calendar's colour.
            ws = Saved(Generate("AgendaTemplate", "Agenda", "Agenda.xltp", "Start date:", Monday, "Number of days:", 7, "Color item titles", true)).Worksheet(1);
            Assert.Equal(item(Time(5, 9) + " - " + Time(5, 10), "Dentist (Main St)").Take(3).Concat(new[] { "Bring card\nAnd forms" }), Row(ws, 5, 4));
            Assert.Equal(XLColor.FromColor(Color.Blue), ws.Cell(5, 3).Style.Font.FontColor);
            Assert.Equal(new[] { day(9), item(Time(9, 10) + " - " + Time(9, 12), "Hike"), day(10), blank }, Enumerable.Range(14, 4).Select(r => Row(ws, r, 4)));
        }
    }
}
