using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Pribedex.PrintableCal.Common;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The month, year and multi-month templates (007, 013, 019, 020, 033, 035-038): each as MEF
    /// exports it, filling a workbook made from its default template file with the items of an
    /// iCalendar file for March 2024. The result is read back from the saved workbook.
    /// </summary>
    [Collection("LicenseValidator")]
    public class MonthTemplatesTests
    {
        static MonthTemplatesTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "month-templates-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        private static readonly DateTime March = new DateTime(2024, 3, 1);
        private static readonly string Sunday = System.Globalization.DateTimeFormatInfo.CurrentInfo.GetDayName(DayOfWeek.Sunday);

        // A timed item on the 5th, an all-day item on the 12th and one spanning the 19th to 21st.
        private const string Events =
            "BEGIN:VEVENT\r\nUID:1\r\nSUMMARY:Dentist\r\nDTSTART:20240305T090000\r\nDTEND:20240305T100000\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:2\r\nSUMMARY:Holiday\r\nDTSTART;VALUE=DATE:20240312\r\nDTEND;VALUE=DATE:20240313\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:3\r\nSUMMARY:Conference\r\nDTSTART;VALUE=DATE:20240319\r\nDTEND;VALUE=DATE:20240322\r\nEND:VEVENT\r\n";

        // An item from the 7th over a week break to the 11th, with a description 12 lines long.
        private const string Trip =
            "BEGIN:VEVENT\r\nUID:4\r\nSUMMARY:Trip\r\nDESCRIPTION:1\\n2\\n3\\n4\\n5\\n6\\n7\\n8\\n9\\n10\\n11\\n12\r\n" +
            "DTSTART;VALUE=DATE:20240307\r\nDTEND;VALUE=DATE:20240312\r\nEND:VEVENT\r\n";

        /// <summary>
        /// The first sheet of the template's saved result for the events (TemplateRun.Generate).
        /// </summary>
        private static IXLWorksheet Generate(string assembly, string style, string file, string events, params object[] options) =>
            TemplateRun.Saved(TemplateRun.Generate(assembly, style, file, new[] { ("Events", events) }, false, options)).Worksheet(1);

        /// <summary>
        /// The cell holding the date within the given rows and columns (the whole sheet by default).
        /// </summary>
        private static IXLCell Find(IXLWorksheet ws, DateTime date, int top = 1, int left = 1, int bottom = 500, int right = 200)
        {
            return ws.Range(top, left, bottom, right).CellsUsed()
                .FirstOrDefault(c => c.DataType == XLDataType.DateTime && c.GetDateTime() == date);
        }

        private static string Text(IXLCell cell) => cell.HasRichText ? cell.RichText.Text : cell.GetFormattedString();

        /// <summary>
        /// The texts of the cells of the given rows and columns.
        /// </summary>
        private static List<string> Texts(IXLWorksheet ws, int top, int left, int bottom, int right)
        {
            return ws.Range(top, left, bottom, right).CellsUsed().Select(Text).ToList();
        }

        /// <summary>
        /// Month grids: each March date in the column of its weekday (Sunday first unless the grid
        /// has weekdays only), a week a block further down; each item under its date, the spanning
        /// one merged across its days.
        /// </summary>
        private static void AssertMonthGrid(IXLWorksheet ws, int left, bool weekdaysOnly)
        {
            IXLCell previous = null;
            for (var day = March; day.Month == 3; day = day.AddDays(1))
            {
                if (weekdaysOnly && (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday))
                {
                    Assert.Null(Find(ws, day, 1, left, 500, left + 6));
                    continue;
                }
                IXLCell cell = Find(ws, day, 1, left, 500, left + 6);
                Assert.NotNull(cell);
                Assert.Equal(left + (int)day.DayOfWeek - (weekdaysOnly ? 1 : 0), cell.Address.ColumnNumber);
                if (previous != null)
                {
                    Assert.True(cell.Address.ColumnNumber > previous.Address.ColumnNumber
                        ? cell.Address.RowNumber == previous.Address.RowNumber : cell.Address.RowNumber > previous.Address.RowNumber);
                }
                previous = cell;
            }
            AssertItemsUnderTheirDays(ws, left, left + 6);
        }

        /// <summary>
        /// Each item in the rows under its date (within the given columns), the spanning one
        /// merged across to the column of its last day.
        /// </summary>
        private static void AssertItemsUnderTheirDays(IXLWorksheet ws, int left, int right)
        {
            foreach (var item in new[] { ("Dentist", 5), ("Holiday", 12), ("Conference", 19) })
            {
                IXLCell date = Find(ws, March.AddDays(item.Item2 - 1), 1, left, 500, right);
                Assert.Contains(Texts(ws, date.Address.RowNumber + 1, date.Address.ColumnNumber, date.Address.RowNumber + 8, date.Address.ColumnNumber),
                    t => t.Contains(item.Item1));
            }
            IXLCell start = Find(ws, new DateTime(2024, 3, 19), 1, left, 500, right);
            IXLCell conference = ws.Range(start.Address.RowNumber + 1, start.Address.ColumnNumber, start.Address.RowNumber + 8, start.Address.ColumnNumber)
                .CellsUsed().First(c => Text(c).Contains("Conference"));
            Assert.Equal(Find(ws, new DateTime(2024, 3, 21), 1, left, 500, right).Address.ColumnNumber, conference.MergedRange().LastColumn().ColumnNumber());
        }

        /// <summary>
        /// With descriptions shown, the Trip's part before the week break grows down only within
        /// its own week, above the row of the 11th.
        /// </summary>
        private static void AssertTripStaysInItsWeek(string assembly, string style, string file, params object[] options)
        {
            IXLWorksheet ws = Generate(assembly, style, file, Events + Trip, options.Concat(new object[] { "Show descriptions within items", true }).ToArray());
            IXLCell trip = ws.CellsUsed().Where(c => Text(c).StartsWith("Trip")).OrderBy(c => c.Address.RowNumber).First();
            Assert.True(trip.MergedRange().LastRow().RowNumber() < Find(ws, new DateTime(2024, 3, 11)).Address.RowNumber);
        }

        /// <summary>
        /// Small-month blocks (a name row, a letter row, 6 weeks of 7 days from `top`, `left`):
        /// March's dates in place, and the days with items coloured with a note naming them.
        /// </summary>
        private static void AssertSmallMonth(IXLWorksheet ws, int top, int left)
        {
            for (var day = March; day.Month == 3; day = day.AddDays(1))
            {
                int index = (int)new DateTime(2024, 3, 1).DayOfWeek + day.Day - 1;
                IXLCell cell = ws.Cell(top + 2 + index / 7, left + index % 7);
                Assert.Equal(day, cell.GetDateTime());
                var items = new Dictionary<int, string> { { 5, "Dentist" }, { 12, "Holiday" }, { 19, "Conference" }, { 20, "Conference" }, { 21, "Conference" } };
                if (items.ContainsKey(day.Day))
                {
                    Assert.Contains(items[day.Day], cell.Comment.Text);
                    Assert.Equal(XLColor.FromColor(Color.LightBlue), cell.Style.Fill.BackgroundColor);
                }
                else
                {
                    Assert.False(cell.HasComment);
                }
            }
        }

        [Fact]
        public void MonthShowsTheMonthWithItsItems()
        {
            IXLWorksheet ws = Generate("MonthTemplate", "Month", "Month.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March, "First day of week:", Sunday);
            Assert.Equal("Mar", ws.Name);
            Assert.Equal("March", Text(ws.Cell(1, 1)));
            Assert.Equal("2024", Text(ws.Cell(1, 7)));
            Assert.Equal(new DateTime(2024, 2, 25), ws.Cell(3, 1).GetDateTime());
            AssertMonthGrid(ws, 1, false);
            AssertTripStaysInItsWeek("MonthTemplate", "Month", "Month.xltp",
                "Start output at:", "Selected month", "Start month:", March, "First day of week:", Sunday);
        }

        [Fact]
        public void MonthShowsMoreIndicatorForItemsThatDoNotFit()
        {
            string events = string.Concat(Enumerable.Range(1, 10).Select(i =>
                $"BEGIN:VEVENT\r\nUID:m{i}\r\nSUMMARY:Item {i:00}\r\nDTSTART:20240314T{7 + i:00}0000\r\nDTEND:20240314T{7 + i:00}3000\r\nEND:VEVENT\r\n"));
            IXLWorksheet ws = Generate("MonthTemplate", "Month", "Month.xltp", events,
                "Start output at:", "Selected month", "Start month:", March, "First day of week:", Sunday, "Max rows per day:", 8);
            IXLCell date = Find(ws, new DateTime(2024, 3, 14));
            int row = date.Address.RowNumber, column = date.Address.ColumnNumber;
            // 7 item rows under the date, then the note row for the 3 items left over.
            Assert.Equal(Enumerable.Range(1, 7).Select(i => $"Item {i:00}"),
                Enumerable.Range(1, 7).Select(i => Text(ws.Cell(row + i, column))).Select(t => t.Substring(t.IndexOf("Item"))));
            IXLCell more = ws.Cell(row + 8, column);
            Assert.Equal("+3 more", Text(more));
            Assert.Contains("Item 08", more.Comment.Text);
            Assert.Contains("Item 10", more.Comment.Text);

            // With overflow pages, 2 of 3 items on the 12th and 13th fit; the third goes to the next page once.
            events = string.Concat(new[] { "Alpha", "Beta", "Gamma" }.Select(t =>
                $"BEGIN:VEVENT\r\nUID:{t}\r\nSUMMARY:{t}\r\nDTSTART;VALUE=DATE:20240312\r\nDTEND;VALUE=DATE:20240314\r\nEND:VEVENT\r\n"));
            foreach (var template in new[] { ("MonthTemplate", "Month", "Month.xltp"), ("MonthWeekdaysTemplate", "Month - Weekdays Only", "MonthWeekdays.xltp") })
            {
                XLWorkbook wb = TemplateRun.Saved(TemplateRun.Generate(template.Item1, template.Item2, template.Item3, new[] { ("Events", events) }, false,
                    "Start output at:", "Selected month", "Start month:", March, "Max rows per day:", 2, "If an item doesn't fit:", "Overflow to additional page"));
                Assert.Single(wb.Worksheet(2).CellsUsed(), c => Text(c).Contains("Gamma"));
            }
        }

        [Fact]
        public void MonthWeekdaysOnlyLeavesOutWeekends()
        {
            IXLWorksheet ws = Generate("MonthWeekdaysTemplate", "Month - Weekdays Only", "MonthWeekdays.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March);
            Assert.Equal("March", Text(ws.Cell(1, 1)));
            Assert.Equal(new DateTime(2024, 2, 26), ws.Cell(3, 1).GetDateTime());
            AssertMonthGrid(ws, 1, true);
            AssertTripStaysInItsWeek("MonthWeekdaysTemplate", "Month - Weekdays Only", "MonthWeekdays.xltp",
                "Start output at:", "Selected month", "Start month:", March);
        }

        [Fact]
        public void TwoMonthsShowsMarchBesideApril()
        {
            IXLWorksheet ws = Generate("TwoMonthTemplate", "Month - 2 Months/Page", "TwoMonth.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March, "First day of week:", Sunday);
            Assert.Equal("March", Text(ws.Cell(1, 1)));
            Assert.Equal("April", Text(ws.Cell(1, 9)));
            AssertMonthGrid(ws, 1, false);
            Assert.Equal(ws.Cell(3, 10).GetDateTime(), new DateTime(2024, 4, 1));
            AssertTripStaysInItsWeek("TwoMonthTemplate", "Month - 2 Months/Page", "TwoMonth.xltp",
                "Start output at:", "Selected month", "Start month:", March, "First day of week:", Sunday);
        }

        [Theory]
        [InlineData("SixMonthTemplate", "Month - 6 Months/Page", "SixMonth.xltp", "Start month:", 3, 1)]
        [InlineData("TwelveMonthTemplate", "Month - 12 Months/Page", "TwelveMonth.xltp", "Start month:", 3, 1)]
        [InlineData("YearTemplate", "Year", "Year.xltp", "Year:", 3, 17)]
        public void SmallMonthsColourTheDaysWithItems(string assembly, string style, string file, string startOption, int top, int left)
        {
            object start = startOption == "Year:" ? (object)2024 : March;
            IXLWorksheet ws = Generate(assembly, style, file, Events, startOption, start, "First day of week:", Sunday);
            AssertSmallMonth(ws, top, left);
        }

        [Fact]
        public void MultipleMonthsAsRowsPutsEachDayInItsColumns()
        {
            IXLWorksheet ws = Generate("MultiMonthRowsTemplate", "Month - Multiple Months as Rows", "MultiMonthRows.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March, "Number of months:", 1);
            // Weeks start on Monday; each day takes 4 columns (the items per day) from column B.
            Assert.Equal("Mar 2024", ws.Name);
            // Five items on the 1st and 2nd: the fifth does not fit March's four item rows, so April's dates below (row 8) stay.
            IXLWorksheet months = Generate("MultiMonthRowsTemplate", "Month - Multiple Months as Rows", "MultiMonthRows.xltp",
                Events + string.Concat(Enumerable.Range(1, 5).Select(i => $"BEGIN:VEVENT\r\nUID:c{i}\r\nSUMMARY:Camp {i}\r\nDTSTART;VALUE=DATE:20240301\r\nDTEND;VALUE=DATE:20240303\r\nEND:VEVENT\r\n")),
                "Start output at:", "Selected month", "Start month:", March, "Number of months:", 13);
            Assert.Equal("Mar 2024 - Mar 2025", months.Name);
            Assert.Equal(new DateTime(2024, 4, 5), months.Cell(8, 18).GetDateTime());
            // The month label "Mar 2024" is read as a date, in the month-year format.
            Assert.Equal(new object[] { March, "mmm-yy" }, new object[] { ws.Cell(3, 1).GetDateTime(), ws.Cell(3, 1).Style.NumberFormat.Format });
            for (var day = March; day.Month == 3; day = day.AddDays(1))
            {
                Assert.Equal(day, ws.Cell(3, 2 + 4 * (day.Day + 3)).GetDateTime());
            }
            foreach (var item in new[] { ("Dentist", 5), ("Holiday", 12), ("Conference", 19) })
            {
                int column = 2 + 4 * (item.Item2 + 3);
                Assert.Contains(Texts(ws, 4, column, 7, column + 3), t => t.Contains(item.Item1));
            }
            Assert.Equal(2 + 4 * 24 + 3, ws.Range(4, 2 + 4 * 22, 7, 2 + 4 * 22 + 3).CellsUsed().Single().MergedRange().LastColumn().ColumnNumber());
        }

        [Fact]
        public void MultipleMonthsAsColumnsPutsEachDayInItsRows()
        {
            IXLWorksheet ws = Generate("MultiMonthColumnsTemplate", "Month - Multiple Months as Columns", "MultiMonthColumns.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March, "Number of months:", 1);
            // Weeks start on Monday; each day takes 4 rows (the items per day) from row 4.
            Assert.Equal("Mar 2024", ws.Name);
            Assert.Equal("Mar 2024 - Mar 2025", Generate("MultiMonthColumnsTemplate", "Month - Multiple Months as Columns", "MultiMonthColumns.xltp", Events,
                "Start output at:", "Selected month", "Start month:", March, "Number of months:", 13).Name);
            Assert.Equal(new object[] { March, "mmm-yy" }, new object[] { ws.Cell(3, 1).GetDateTime(), ws.Cell(3, 1).Style.NumberFormat.Format });
            for (var day = March; day.Month == 3; day = day.AddDays(1))
            {
                Assert.Equal(day, ws.Cell(4 + 4 * (day.Day + 3), 1).GetDateTime());
            }
            foreach (var item in new[] { ("Dentist", 5), ("Holiday", 12), ("Conference", 19) })
            {
                int row = 4 + 4 * (item.Item2 + 3);
                Assert.Contains(Texts(ws, row, 2, row + 3, 4), t => t.Contains(item.Item1));
            }
            Assert.Equal(4 + 4 * 24 + 3, ws.Range(4 + 4 * 22, 2, 4 + 4 * 22 + 3, 4).CellsUsed().Single().MergedRange().LastRow().RowNumber());
        }

        [Theory]
        [InlineData(8)]
        [InlineData(3)]
        [InlineData(2)]
        public void MultiweekShowsEachWeekWithItsItems(int maxRows)
        {
            // The template's block has 3 rows under the week header: 3 keeps them, 2 deletes one.
            IXLWorksheet ws = Generate("MultiweekTemplate", "Week - Multiweek", "Multiweek.xltp", Events,
                "Start date:", new DateTime(2024, 3, 3), "Number of weeks:", 3, "First day of week:", Sunday, "Max rows per day:", maxRows);
            Assert.Equal("Mar 3 - Mar 9", Text(ws.Cell(3, 1)));
            Assert.Equal("Mar 10 - Mar 16", Text(ws.Cell(3 + maxRows + 1, 1)));
            var previous = Find(ws, new DateTime(2024, 3, 3));
            Assert.Equal(2, previous.Address.ColumnNumber);
            for (var day = new DateTime(2024, 3, 4); day.Day <= 23; day = day.AddDays(1))
            {
                IXLCell cell = Find(ws, day);
                Assert.Equal(2 + (int)day.DayOfWeek, cell.Address.ColumnNumber);
                Assert.True(day.DayOfWeek == DayOfWeek.Sunday ? cell.Address.RowNumber > previous.Address.RowNumber : cell.Address.RowNumber == previous.Address.RowNumber);
                previous = cell;
            }
            AssertItemsUnderTheirDays(ws, 1, 8);
        }
    }
}
