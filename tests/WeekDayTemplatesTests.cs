using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Pribedex.PrintableCal.Common;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The week and day templates (011, 012, 014-017, 030, 034): each as MEF exports it, filling a
    /// workbook made from its default template file with the items of iCalendar files in the week
    /// of Monday 4 March 2024. Timeslots are the default 7:00 to 19:00 in quarter hours, so an
    /// item at 9:00 starts 8 rows below StartTime. The result is read back from the saved workbook.
    /// </summary>
    [Collection("LicenseValidator")]
    public class WeekDayTemplatesTests
    {
        static WeekDayTemplatesTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "week-day-templates-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        private static readonly DateTime Monday = new DateTime(2024, 3, 4);

        private static string Event(string title, string start, string end) =>
            $"BEGIN:VEVENT\r\nUID:{title}\r\nSUMMARY:{title}\r\nDTSTART{start}\r\nDTEND{end}\r\nEND:VEVENT\r\n";

        // Tuesday: Dentist 9:00-10:00 and Call 9:30-10:30 overlap; Wednesday: Holiday all day;
        // Thursday: Lunch 12:00-13:00; Saturday: Party 20:00-22:00.
        private static readonly string Week =
            Event("Dentist", ":20240305T090000", ":20240305T100000") + Event("Call", ":20240305T093000", ":20240305T103000") +
            Event("Holiday", ";VALUE=DATE:20240306", ";VALUE=DATE:20240307") + Event("Lunch", ":20240307T120000", ":20240307T130000") +
            Event("Party", ":20240309T200000", ":20240309T220000");

        private static XLWorkbook Generate(string assembly, string style, string file, (string Name, string Events)[] sources, params object[] options) =>
            TemplateRun.Saved(TemplateRun.Generate(assembly, style, file, sources, false, options));

        private static XLWorkbook Generate(string assembly, string style, string file, string events, params object[] options) =>
            Generate(assembly, style, file, new[] { ("Work", events) }, options);

        // Items with bold times are rich text.
        private static string Text(IXLCell cell) => cell.HasRichText ? cell.RichText.Text : cell.GetFormattedString();

        /// <summary>
        /// The cells the item whose text holds `title` covers (its merged block), or null.
        /// </summary>
        private static IXLRange Item(IXLWorksheet ws, string title)
        {
            IXLCell cell = ws.CellsUsed().SingleOrDefault(c => Text(c).Contains(title));
            return cell == null ? null : cell.IsMerged() ? cell.MergedRange() : cell.AsRange();
        }

        /// <summary>
        /// Asserts the item's block as first row, last row, first column, last column.
        /// </summary>
        private static void AssertAt(IXLWorksheet ws, string title, int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            IXLRange block = Item(ws, title);
            Assert.NotNull(block);
            Assert.Equal(new[] { firstRow, lastRow, firstColumn, lastColumn },
                new[] { block.FirstRow().RowNumber(), block.LastRow().RowNumber(), block.FirstColumn().ColumnNumber(), block.LastColumn().ColumnNumber() });
        }

        /// <summary>
        /// Items listed one a row under their day's name cell, in time order.
        /// </summary>
        private static void AssertListedUnder(IXLWorksheet ws, int row, int column, params string[] titles)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                Assert.Contains(titles[i], Text(ws.Cell(row + 1 + i, column)));
            }
            Assert.Equal("", Text(ws.Cell(row + 1 + titles.Length, column)));
        }

        [Fact]
        public void WeekGridListsEachDaysItemsUnderIt()
        {
            IXLWorksheet ws = Generate("WeekGridTemplate", "Week - Grid", "WeekGrid.xltp", Week, "Start date:", Monday).Worksheet(1);
            Assert.Equal("Mar 4 - Mar 10", ws.Name);
            for (int day = 0; day < 7; day++)
            {
                Assert.Equal(Monday.AddDays(day), ws.Cell(2, 1 + 2 * day).GetDateTime());
            }
            AssertListedUnder(ws, 2, 3, "Dentist", "Call");
            AssertListedUnder(ws, 2, 5, "Holiday");
            AssertListedUnder(ws, 2, 7, "Lunch");
            AssertListedUnder(ws, 2, 11, "Party");
        }

        [Fact]
        public void TwoWeeksPutsTheSecondWeekBelowTheFirst()
        {
            // Each Monday has 10 items: 7 fit in its week's rows, the rest go into "+3 more".
            string events = Week + Event("Review", ":20240312T140000", ":20240312T150000") +
                string.Concat(Enumerable.Range(0, 10).Select(i => Event("Busy" + i, $":20240304T{8 + i:D2}0000", $":20240304T{8 + i:D2}3000") +
                    Event("Late" + i, $":20240311T{8 + i:D2}0000", $":20240311T{8 + i:D2}3000")));
            XLWorkbook wb = Generate("TwoWeekGridTemplate", "Week - 2 Weeks/Page", "TwoWeekGrid.xltp", events, "Start date:", Monday, "Number of weeks:", 4);
            IXLWorksheet ws = wb.Worksheet(1);
            Assert.Equal(new[] { "Mar 4 - Mar 17", "Mar 18 - Mar 31" }, wb.Worksheets.Select(w => w.Name));
            Assert.Equal(Monday, ws.Cell(1, 1).GetDateTime());
            Assert.Equal(Monday.AddDays(7), ws.Cell(10, 1).GetDateTime());
            AssertListedUnder(ws, 1, 3, "Dentist", "Call");
            AssertListedUnder(ws, 1, 5, "Holiday");
            AssertListedUnder(ws, 10, 3, "Review");
            Assert.Contains("Busy6", Text(ws.Cell(8, 1)));
            Assert.Equal("+3 more", Text(ws.Cell(9, 1)));
            Assert.Contains("Late6", Text(ws.Cell(17, 1)));
            Assert.Equal("+3 more", Text(ws.Cell(18, 1)));
        }

        [Fact]
        public void WeekdaysOnlyLaysTimedItemsIntoTimeslotsOfTheirDay()
        {
            // Days are blocks of 6 columns from B; StartTime is A9 and the all-day rows 3 to 8.
            // Trip runs Thursday to Saturday; its location on a second line makes it 2 rows high.
            string trip = Event("Trip", ";VALUE=DATE:20240307", ";VALUE=DATE:20240310").Replace("END:VEVENT", "LOCATION:Lisbon\r\nEND:VEVENT");
            IXLWorksheet ws = Generate("WeekdayColumnTemplate", "Week - Weekdays Only", "WeekdayColumn.xltp", Week + trip, "Start date:", Monday).Worksheet(1);
            for (int day = 0; day < 5; day++)
            {
                Assert.Equal(Monday.AddDays(day), ws.Cell(2, 2 + 6 * day).GetDateTime());
            }
            AssertAt(ws, "Dentist", 17, 20, 8, 10);
            AssertAt(ws, "Call", 19, 22, 11, 13);
            AssertAt(ws, "Holiday", 3, 3, 14, 19);
            AssertAt(ws, "Lunch", 29, 32, 20, 25);
            Assert.Null(Item(ws, "Party"));
            AssertAt(ws, "Trip", 3, 4, 20, 31);

            // A Wednesday start shows the next week, with its items.
            ws = Generate("WeekdayColumnTemplate", "Week - Weekdays Only", "WeekdayColumn.xltp", Week + Event("Review", ":20240314T120000", ":20240314T130000"),
                "Start date:", Monday.AddDays(2)).Worksheet(1);
            Assert.Equal("Mar 11 - Mar 15", ws.Name);
            AssertAt(ws, "Review", 29, 32, 20, 25);
        }

        [Fact]
        public void FourDaysStartOnTheStartDate()
        {
            IXLWorksheet ws = Generate("FourDayTemplate", "Day - 4 Days/Page", "FourDay.xltp", Week, "Start date:", Monday.AddDays(1)).Worksheet(1);
            Assert.Equal("Mar 5 - Mar 8", ws.Name);
            AssertAt(ws, "Dentist", 17, 20, 2, 4);
            AssertAt(ws, "Call", 19, 22, 5, 7);
            AssertAt(ws, "Holiday", 3, 3, 8, 13);
            AssertAt(ws, "Lunch", 29, 32, 14, 19);
        }

        [Fact]
        public void OneDayPutsOverlappingItemsSideBySideUpToTheColumnLimit()
        {
            // With 2 columns a third item at the same time finds no column and is left out. The
            // all-day row spans the time column and the item columns.
            string events = Week + Event("Standup", ":20240305T094500", ":20240305T100000") +
                Event("Birthday", ";VALUE=DATE:20240305", ";VALUE=DATE:20240306");
            IXLWorksheet ws = Generate("SingleDayTemplate", "Day - 1 Day/Page", "SingleDay.xltp", events,
                "Start date:", Monday.AddDays(1), "Max. columns:", 2).Worksheet(1);
            Assert.Equal(Monday.AddDays(1), ws.Cell(1, 1).GetDateTime());
            Assert.Equal(DateTime.Today.AddHours(9).ToString("t"), Text(ws.Cell(16, 1)));
            AssertAt(ws, "Dentist", 16, 19, 2, 2);
            AssertAt(ws, "Call", 18, 21, 3, 3);
            Assert.Null(Item(ws, "Standup"));
            AssertAt(ws, "Birthday", 2, 2, 1, 3);
            Assert.Null(Item(ws, "Holiday"));
        }

        private const string Tasks =
            "BEGIN:VTODO\r\nUID:t1\r\nSUMMARY:File taxes\r\nDUE;VALUE=DATE:20240304\r\nEND:VTODO\r\n" +
            "BEGIN:VTODO\r\nUID:t2\r\nSUMMARY:Pay rent\r\nDUE;VALUE=DATE:20240305\r\nEND:VTODO\r\n" +
            "BEGIN:VTODO\r\nUID:t3\r\nSUMMARY:Buy milk\r\nDUE;VALUE=DATE:20240305\r\nSTATUS:COMPLETED\r\nEND:VTODO\r\n" +
            "BEGIN:VTODO\r\nUID:t4\r\nSUMMARY:Renew passport\r\nDUE;VALUE=DATE:20240301\r\nEND:VTODO\r\n" +
            "BEGIN:VTODO\r\nUID:t5\r\nSUMMARY:Sort photos\r\nEND:VTODO\r\n";

        [Fact]
        public void TaskListShowsTheTasksItsOptionsAskFor()
        {
            // Two days from Monday; Tuesday's sheet. By default overdue and undated tasks show, completed don't.
            // Tuesday's all-day Offsite of 9 lines wraps to row 6: the area's last row (7) stays for Pay rent, which no longer fits.
            IXLWorksheet ws = Generate("SingleDayWithTaskListTemplate", "Day - 1 Day/Page with Task List", "SingleDayWithTaskList.xltp",
                Week + Tasks + Event("Offsite\\n2\\n3\\n4\\n5\\n6\\n7\\n8\\n9", ";VALUE=DATE:20240305", ";VALUE=DATE:20240306"),
                "Start date:", Monday, "Number of days:", 2).Worksheet(2);
            Assert.Equal(Monday.AddDays(1), ws.Cell(1, 2).GetDateTime());
            AssertAt(ws, "Dentist", 16, 19, 2, 4);
            AssertAt(ws, "Offsite", 3, 6, 2, 8);
            Assert.Equal("Pay rent", Text(ws.Cell(7, 2)));
            var tasks = new[] { 2, 3, 4, 5, 6 }.Select(r => Text(ws.Cell(r, 10))).ToList();
            Assert.Equal(new[] { "File taxes", "Pay rent", "Renew passport", "Sort photos", "" }, tasks.Take(4).OrderBy(t => t).Concat(tasks.Skip(4)));
            Assert.Equal(Monday.AddDays(1), ws.Cell(tasks.IndexOf("Pay rent") + 2, 11).GetDateTime().Date);

            ws = Generate("SingleDayWithTaskListTemplate", "Day - 1 Day/Page with Task List", "SingleDayWithTaskList.xltp",
                Week + Tasks, "Start date:", Monday, "Number of days:", 2, "Show completed tasks", true, "Show overdue tasks", false,
                "Show tasks that have no due date", false).Worksheet(2);
            tasks = new[] { 2, 3, 4 }.Select(r => Text(ws.Cell(r, 10))).ToList();
            Assert.Equal(new[] { "Buy milk", "Pay rent", "" }, tasks.Take(2).OrderBy(t => t).Concat(tasks.Skip(2)));
            Assert.Equal("Completed", Text(ws.Cell(tasks.IndexOf("Buy milk") + 2, 11)));
        }

        private static readonly (string, string)[] TwoCalendars =
        {
            ("Work", Week),
            ("Home", Event("Gym", ":20240305T090000", ":20240305T100000") + Event("Birthday", ";VALUE=DATE:20240305", ";VALUE=DATE:20240306")),
        };

        [Fact]
        public void WithoutOverlayGivesEachCalendarItsOwnColumns()
        {
            // Each calendar has 4 columns from B: Work B to E, Home F to I. Home's all-day Offsite of 9 lines wraps
            // down to the all-day area's last row (8), not into 7:00.
            IXLWorksheet ws = Generate("SingleDayTemplateNoOverlay", "Day - 1 Day/Page Without Overlay", "SingleDayNoOverlay.xltp",
                new[] { TwoCalendars[0], ("Home", TwoCalendars[1].Item2 + Event("Offsite\\n2\\n3\\n4\\n5\\n6\\n7\\n8\\n9", ";VALUE=DATE:20240305", ";VALUE=DATE:20240306")) },
                "Start date:", Monday.AddDays(1)).Worksheet(1);
            Assert.Equal("Work", Text(ws.Cell(2, 2)));
            Assert.Equal("Home", Text(ws.Cell(2, 6)));
            AssertAt(ws, "Dentist", 17, 20, 2, 3);
            AssertAt(ws, "Call", 19, 22, 4, 5);
            AssertAt(ws, "Gym", 17, 20, 6, 9);
            AssertAt(ws, "Birthday", 3, 3, 6, 9);
            AssertAt(ws, "Offsite", 4, 8, 6, 9);
        }

        [Fact]
        public void CalendarColumnsGivesEachCalendarAColumnAndEachDayTenRows()
        {
            IXLWorksheet ws = Generate("CalendarColumnsTemplate", "Day - Calendar Columns", "CalendarColumns.xltp", TwoCalendars,
                "Start date:", Monday, "Number of days:", 3).Worksheet(1);
            Assert.Equal(new[] { "Work", "Home" }, new[] { Text(ws.Cell(2, 2)), Text(ws.Cell(2, 3)) });
            Assert.StartsWith(Monday.AddDays(1).ToString("ddd"), Text(ws.Cell(13, 1)));
            AssertListedUnder(ws, 12, 2, "Dentist", "Call");
            AssertListedUnder(ws, 12, 3, "Birthday", "Gym");
            AssertListedUnder(ws, 22, 2, "Holiday");
        }
    }
}
