/*
 * Checks the calendar utilities by their results: iCalendar text imported into schedule items
 * (timed and all-day events, tasks, zoned times, recurrence), a calendar read from a URL, time
 * strings written and read back, and the text a schedule item's cell shows. Import wraps the given
 * components in a calendar file on disk, imports it over a date range, and returns the items
 * sorted by start. Most tests then compare titles or times by position in that list. TestSource
 * and TestItem are the smallest concrete subclasses that let the source and cell code run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Xunit;

namespace PrintableCal.Tests
{
    public class CalendarUtilsTests
    {
        /// <summary>
        /// Fills in only what the abstract base requires: a fixed source name, no icon, Create
        /// giving another instance, and the add-calendar form answered with Cancel. Reading files
        /// and URLs comes from the base class.
        /// </summary>
        private class TestSource : CalendarSourceICS
        {
            public override string SourceName => "Test";
            public override Image CalendarIcon => null;
            public override ICalendarSource Create() => new TestSource();
            public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars) => DialogResult.Cancel;
        }

        private class TestItem : ScheduleItem
        {
            public TestItem(ICalendarSource owner, DateTime start, DateTime end, bool allDay = false) : base(owner)
            {
                StartDateTime = start;
                EndDateTime = end;
                IsAllDay = allDay;
                // Called after the dates and flag are set; the last test relies on it to turn an
                // unflagged midnight-to-midnight item into an all-day one.
                ResolveAllDayFlag();
            }
        }

        /// <summary>
        /// Imports through a TestSource the events that fall between start and end, and returns
        /// them ordered by start. OrderBy is stable, so items with equal starts keep their import
        /// order.
        /// </summary>
        private static List<IScheduleItem> Import(string events, DateTime start, DateTime end)
        {
            string path = Path.GetTempFileName();
            try
            {
                // The tests write lines ending in \n, and each becomes the CRLF that iCalendar
                // uses. This also makes a line that begins with spaces a folded continuation of
                // the line before it.
                File.WriteAllText(path, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nX-WR-CALNAME:Team\r\n" + events.Replace("\n", "\r\n") + "END:VCALENDAR\r\n");
                var items = new List<IScheduleItem>();
                CalendarUtils.ImportIcsFile(path, new TestSource(), start, end, items);
                Assert.Equal("Team", CalendarSourceICS.GetCalendarNameFromFile(path));
                return items.OrderBy(i => i.StartDateTime).ToList();
            }
            finally
            {
                // The temporary file is removed even when the import or the name check throws.
                File.Delete(path);
            }
        }

        [Fact]
        public void ImportReadsPlainAndAllDayEventsWithinTheRange()
        {
            // The range is January 2024. Event 3 (30 December) and event 4 (1 February) fall
            // outside it and are dropped, and so is task 7, completed on 14 December. In event 1,
            // the escaped comma reads as a comma and the escaped n as a newline. The folded line
            // joins as "second line" once the break and one leading space are removed. The alarm's
            // own DESCRIPTION doesn't replace the event's.
            var items = Import(
                "BEGIN:VEVENT\nUID:1\nDTSTART:20240105T093000\nDTEND:20240105T103000\nSUMMARY:Plan\\, review\nLOCATION:Room 1\n" +
                "DESCRIPTION:First line\\nsecond\n  line\nCATEGORIES:Work,Home\nBEGIN:VALARM\nDESCRIPTION:Reminder\nEND:VALARM\nEND:VEVENT\n" +
                "BEGIN:VEVENT\nUID:2\nDTSTART;VALUE=DATE:20240110\nDTEND;VALUE=DATE:20240112\nSUMMARY:Trip\nEND:VEVENT\n" +
                "BEGIN:VEVENT\nUID:3\nDTSTART:20231230T090000\nDURATION:PT1H\nSUMMARY:Before\nEND:VEVENT\n" +
                "BEGIN:VEVENT\nUID:4\nDTSTART:20240201T090000\nSUMMARY:After\nEND:VEVENT\n" +
                "BEGIN:VTODO\nUID:5\nDUE;VALUE=DATE:20240120\nSTATUS:COMPLETED\nSUMMARY:Report\nEND:VTODO\n" +
                "BEGIN:VTODO\nUID:6\nDUE:20231215T170000\nSUMMARY:Overdue\nEND:VTODO\n" +
                "BEGIN:VTODO\nUID:7\nDUE:20231215T170000\nCOMPLETED:20231214T120000Z\nSUMMARY:Done\nEND:VTODO\n" +
                "BEGIN:VTODO\nUID:8\nSTATUS:COMPLETED\nSUMMARY:Someday\nEND:VTODO\n",
                new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 59, 0));

            // Open tasks due before the range stay (overdue), and tasks without dates have none.
            Assert.Equal(new[] { "Someday", "Overdue", "Plan, review", "Trip", "Report" }, items.Select(i => i.Title));
            // The task with neither a due date nor a start gets DateTime.MinValue for both ends,
            // which is why it sorts first.
            Assert.Equal(new[] { DateTime.MinValue, DateTime.MinValue }, new[] { items[0].StartDateTime, items[0].EndDateTime });
            var plain = items[2];
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0), plain.StartDateTime);
            Assert.Equal(new DateTime(2024, 1, 5, 10, 30, 0), plain.EndDateTime);
            Assert.False(plain.IsAllDay);
            Assert.Equal("Room 1", plain.Location);
            Assert.Equal("First line\nsecond line", plain.Description);
            Assert.Equal(new[] { "Work", "Home" }, plain.Categories);

            var allDay = items[3];
            Assert.True(allDay.IsAllDay);
            Assert.Equal(new DateTime(2024, 1, 10), allDay.StartDateTime);
            // A date-valued DTEND is exclusive. A DTEND of 12 January ends the event after 11
            // January, so the item ends on the last second of the 11th.
            Assert.Equal(new DateTime(2024, 1, 11, 23, 59, 59), allDay.EndDateTime);

            // The task due 20 January sorts last. Its STATUS:COMPLETED sets IsCompleted, and being
            // due in range it is still kept.
            Assert.Equal(ScheduleItemType.Task, items[4].ItemType);
            Assert.True(items[4].IsCompleted);
        }

        // Zones as Outlook.com defines them: one with daylight time from the last Sunday of March
        // to the last of October, and one without; and one from the second Sunday of March to the
        // last of October, given by the month days the Sunday falls on.
        private const string Zones =
            "BEGIN:VTIMEZONE\nTZID:W. Europe Standard Time\nBEGIN:STANDARD\nDTSTART:16010101T030000\nTZOFFSETFROM:+0200\nTZOFFSETTO:+0100\n" +
            "RRULE:FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=10\nEND:STANDARD\nBEGIN:DAYLIGHT\nDTSTART:16010101T020000\nTZOFFSETFROM:+0100\n" +
            "TZOFFSETTO:+0200\nRRULE:FREQ=YEARLY;INTERVAL=1;BYDAY=-1SU;BYMONTH=3\nEND:DAYLIGHT\nEND:VTIMEZONE\n" +
            "BEGIN:VTIMEZONE\nTZID:India Standard Time\nBEGIN:STANDARD\nDTSTART:16010101T000000\nTZOFFSETFROM:+0530\nTZOFFSETTO:+0530\n" +
            "END:STANDARD\nBEGIN:DAYLIGHT\nDTSTART:16010101T000000\nTZOFFSETFROM:+0530\nTZOFFSETTO:+0530\nEND:DAYLIGHT\nEND:VTIMEZONE\n" +
            "BEGIN:VTIMEZONE\nTZID:Month Day Time\nBEGIN:STANDARD\nDTSTART:16010101T030000\nTZOFFSETFROM:+0200\nTZOFFSETTO:+0100\n" +
            "RRULE:FREQ=YEARLY;BYMONTH=10;BYDAY=SU;BYMONTHDAY=25,26,27,28,29,30,31\nEND:STANDARD\nBEGIN:DAYLIGHT\nDTSTART:16010101T020000\n" +
            "TZOFFSETFROM:+0100\nTZOFFSETTO:+0200\nRRULE:FREQ=YEARLY;BYMONTH=3;BYDAY=SU;BYMONTHDAY=8,9,10,11,12,13,14\nEND:DAYLIGHT\nEND:VTIMEZONE\n";

        /// <summary>
        /// Each start is given in UTC or in one of the zones above, and must come out in local
        /// time. W. Europe: 30 March 2024 is the Saturday before the last Sunday, so +01:00, and
        /// 10:00 is 09:00 UTC. On 31 March, after the 02:00 change, it is +02:00, so 08:00 UTC. 26
        /// October is still +02:00, and from 27 October, the last Sunday, it is +01:00 again. Month
        /// Day Time: 10 March 2024 is the Sunday within 8–14, so daylight. 28 October 2023 is the
        /// Saturday before the 29th, so still daylight.
        /// </summary>
        [Theory]
        [InlineData("DTSTART:20240105T150000Z", "20240105T1500")]
        [InlineData("DTSTART;TZID=UTC:20240105T150000", "20240105T1500")]
        [InlineData("DTSTART;TZID=W. Europe Standard Time:20240330T100000", "20240330T0900")]
        [InlineData("DTSTART;TZID=W. Europe Standard Time:20240331T100000", "20240331T0800")]
        [InlineData("DTSTART;TZID=W. Europe Standard Time:20241026T100000", "20241026T0800")]
        [InlineData("DTSTART;TZID=W. Europe Standard Time:20241027T100000", "20241027T0900")]
        [InlineData("DTSTART;TZID=India Standard Time:20240705T100000", "20240705T0430")]
        [InlineData("DTSTART;TZID=Month Day Time:20240310T100000", "20240310T0800")]
        [InlineData("DTSTART;TZID=Month Day Time:20231028T100000", "20231028T0800")]
        public void ImportShowsZonedTimesInLocalTime(string start, string utc)
        {
            // The expected value is the UTC instant converted to this machine's zone, so the cases
            // hold in whatever zone the test runs.
            var expected = TimeZoneInfo.ConvertTimeFromUtc(DateTime.ParseExact(utc, "yyyyMMdd'T'HHmm", null), TimeZoneInfo.Local);
            // The range reaches two days either side of the expected local date, so the one event
            // falls inside it for any offset. Single fails if the import gives none or more than
            // one.
            var item = Import(Zones + "BEGIN:VEVENT\nUID:1\n" + start + "\nDURATION:PT30M\nEND:VEVENT\n",
                expected.Date.AddDays(-2), expected.Date.AddDays(2)).Single();
            Assert.Equal(expected, item.StartDateTime);
            Assert.Equal(expected.AddMinutes(30), item.EndDateTime);
        }

        [Fact]
        public void ImportExpandsARecurringEventLessItsExceptionsAndOverrides()
        {
            // Mondays and Wednesdays from Monday 1 January, six times, gives 1, 3, 8, 10, 15 and
            // 17 January. EXDATE removes the 3rd, but the 3rd still counts toward COUNT, so no
            // 22nd appears. The second VEVENT with the same UID and a RECURRENCE-ID of the 10th
            // replaces that occurrence with Moved at 14:00. The range starts 2 January, which
            // drops the 1st and leaves four items.
            var items = Import(
                "BEGIN:VEVENT\nUID:r\nDTSTART:20240101T090000\nDTEND:20240101T100000\nSUMMARY:Class\n" +
                "RRULE:FREQ=WEEKLY;BYDAY=MO,WE;COUNT=6\nEXDATE:20240103T090000\nEND:VEVENT\n" +
                "BEGIN:VEVENT\nUID:r\nRECURRENCE-ID:20240110T090000\nDTSTART:20240110T140000\nDTEND:20240110T150000\nSUMMARY:Moved\nEND:VEVENT\n",
                new DateTime(2024, 1, 2), new DateTime(2024, 12, 31));

            Assert.Equal(new[] { "01-08 09:00 Class", "01-10 14:00 Moved", "01-15 09:00 Class", "01-17 09:00 Class" },
                items.Select(i => i.StartDateTime.ToString("MM-dd HH:mm") + " " + i.Title));
            // The moved override counts as recurring as well as the expanded occurrences.
            Assert.All(items, i => Assert.True(i.IsRecurring));
        }

        /// <summary>
        /// Each rule is expanded from an all-day start over 2024 and 2025 and compared as
        /// month-day. UNTIL is inclusive: 11 January and 18 January appear. A monthly rule on the
        /// 31st skips months without that day, giving January, March and May. A yearly last day of
        /// February gives the 29th, then the 28th.
        /// </summary>
        [Theory]
        [InlineData("20240105", "FREQ=DAILY;INTERVAL=2;UNTIL=20240111", "01-05 01-07 01-09 01-11")]
        [InlineData("20240126", "FREQ=MONTHLY;BYDAY=-1FR;COUNT=3", "01-26 02-23 03-29")]
        [InlineData("20240108", "FREQ=MONTHLY;BYDAY=2MO;COUNT=3", "01-08 02-12 03-11")]
        [InlineData("20240131", "FREQ=MONTHLY;COUNT=3", "01-31 03-31 05-31")]
        [InlineData("20240115", "FREQ=MONTHLY;BYMONTHDAY=1,-1;COUNT=3", "01-15 01-31 02-01")]
        [InlineData("20240229", "FREQ=YEARLY;BYMONTH=2;BYMONTHDAY=-1;COUNT=2", "02-29 02-28")]
        [InlineData("20240101", "FREQ=YEARLY;BYMONTH=3,6;BYDAY=1SU;COUNT=3", "01-01 03-03 06-02")]
        [InlineData("20240102", "FREQ=WEEKLY;INTERVAL=2;BYDAY=TU,TH;UNTIL=20240118T235959Z", "01-02 01-04 01-16 01-18")]
        public void ImportFollowsRecurrenceRules(string start, string rule, string expected)
        {
            // DTSTART is kept as the first occurrence even where the rule wouldn't produce it.
            // From 15 January with days 1 and -1, COUNT=3 gives 15 January, 31 January and 1
            // February. From 1 January with the first Sunday of March and June, it gives 1
            // January, 3 March and 2 June.
            var items = Import("BEGIN:VEVENT\nUID:r\nDTSTART;VALUE=DATE:" + start + "\nRRULE:" + rule + "\nEND:VEVENT\n",
                new DateTime(2024, 1, 1), new DateTime(2025, 12, 31));
            // With INTERVAL=2 and TU,TH from Tuesday 2 January, the week of the 9th is skipped,
            // giving 2, 4, 16 and 18 January.
            Assert.Equal(expected, string.Join(" ", items.Select(i => i.StartDateTime.ToString("MM-dd"))));
        }

        [Fact]
        public void SourceReadsACalendarServedAtItsUrl()
        {
            // Serves one event over HTTP on the loopback address and checks that a source whose
            // DataLocation is that URL reads it. The port is drawn from 20000 to 39999, and Start
            // throws if it is already taken.
            var listener = new HttpListener();
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                var serve = Task.Run(() =>
                {
                    // GetContext blocks until the source's request arrives. The task answers
                    // exactly one request with a fixed body.
                    var context = listener.GetContext();
                    var body = Encoding.UTF8.GetBytes("BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nUID:u\r\nDTSTART:20240105T090000\r\nSUMMARY:Served\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                });
                var source = new TestSource { DataLocation = "http://127.0.0.1:" + port + "/cal.ics" };
                string errors = "";
                // On failure InitializeItems returns false and puts the reason in errors, which
                // becomes the assertion's message.
                Assert.True(source.InitializeItems(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), ref errors), errors);
                Assert.Equal("Served", source.Items.Single().Title);
                // Waiting on the task rethrows any exception the serving side hit.
                serve.Wait();
            }
            finally
            {
                listener.Close();
            }
        }

        /// <summary>
        /// Each format writes 13:30 and 09:00 its own way, and the afternoon text must parse back
        /// to the same time of day. The short lowercase format drops the minutes only when they are
        /// zero: "9a" but "1:30p".
        /// </summary>
        [Theory]
        [InlineData(TimeFormat.Standard, "1:30 PM", "9:00 AM")]
        [InlineData(TimeFormat.AmPmLower, "1:30pm", "9:00am")]
        [InlineData(TimeFormat.ShortAllLowercaseOmitMinutesIfZero, "1:30p", "9a")]
        [InlineData(TimeFormat.MilitaryTime, "13:30", "09:00")]
        public void TimeStringsFollowTheFormatAndReadBack(TimeFormat format, string afternoon, string morning)
        {
            var time = new DateTime(2024, 1, 5, 13, 30, 0);
            Assert.Equal(afternoon, CalendarUtils.GetTimeString(format, time));
            Assert.Equal(morning, CalendarUtils.GetTimeString(format, time.Date.AddHours(9)));
            var read = TimeSpan.Zero;
            Assert.True(CalendarUtils.StringToTimeOfDay(afternoon, ref read, false));
            Assert.Equal(time.TimeOfDay, read);
        }

        /// <summary>
        /// "12a" and "12 p.m." read as midnight and noon, and "7:05" reads as a 24-hour time. A
        /// bare "9", "25:00" and a weekday name are refused. Midnight reads as 0 unless
        /// midnightIsEndOfDay is set, in which case "12:00 AM" becomes 24 hours (1440 minutes).
        /// </summary>
        [Theory]
        [InlineData("12a", false, true, 0)]
        [InlineData("12:00 AM", true, true, 24 * 60)]
        [InlineData("12 p.m.", false, true, 12 * 60)]
        [InlineData("7:05", false, true, 7 * 60 + 5)]
        [InlineData("9", false, false, 0)]
        [InlineData("25:00", false, false, 0)]
        [InlineData("Monday", false, false, 0)]
        public void StringToTimeOfDayReadsOnlyTimes(string text, bool midnightIsEndOfDay, bool isTime, int minutes)
        {
            // Starting at minus one minute shows that a refused string leaves the value untouched.
            var read = TimeSpan.FromMinutes(-1);
            Assert.Equal(isTime, CalendarUtils.StringToTimeOfDay(text, ref read, midnightIsEndOfDay));
            Assert.Equal(isTime ? TimeSpan.FromMinutes(minutes) : TimeSpan.FromMinutes(-1), read);
        }

        /// <summary>
        /// Cases for a timed item from 9:00 to 10:30. The end time joins the start with a dash. The
        /// location follows the title in brackets. When the location is set on its own line, title,
        /// location and description take one line each. With the time on its own line, bold wraps
        /// the time and the title in separate &lt;b&gt; tags.
        /// </summary>
        [Theory]
        [InlineData(true, false, false, false, false, false, false, false, "9:00 AM Meeting")]
        [InlineData(true, true, false, false, false, false, false, false, "9:00 AM - 10:30 AM Meeting")]
        [InlineData(true, false, true, false, false, false, false, false, "9:00 AM Meeting (Room 1)")]
        [InlineData(false, false, true, true, false, true, false, false, "Meeting\nRoom 1\nAgenda")]
        [InlineData(true, false, false, false, true, false, true, true, "<b>9:00 AM</b>\n<b>Meeting</b>")]
        public void CellTextFollowsTheShowFlags(bool start, bool end, bool location, bool description, bool timeOnSeparateLine,
            bool locationOnSeparateLine, bool boldTime, bool boldTitle, string expected)
        {
            var item = new TestItem(new TestSource(), new DateTime(2024, 1, 5, 9, 0, 0), new DateTime(2024, 1, 5, 10, 30, 0))
            {
                Title = "Meeting", Location = "Room 1", Description = "Agenda"
            };
            var cell = new ScheduleItemCell();
            // The seventh argument is false in every case; the last four are the separate-line and
            // bold flags.
            cell.Initialize(item, TimeFormat.Standard, start, end, location, description, false, timeOnSeparateLine,
                locationOnSeparateLine, boldTime, boldTitle);
            Assert.Equal(expected, cell.Text);
            // Timed items in these cases get an empty tooltip.
            Assert.Equal("", cell.Tooltip);
        }

        [Fact]
        public void CellOfAnAllDayItemShowsNoTimesAndGivesATooltip()
        {
            // The source's prefix "*" is put before the title, joined with a space.
            var source = new TestSource { ItemPrefix = "*" };
            var item = new TestItem(source, new DateTime(2024, 1, 5), new DateTime(2024, 1, 6, 23, 59, 59), true)
            {
                Title = "Trip", Location = "Rome"
            };
            var cell = new ScheduleItemCell();
            // The all-day item shows no times even though start and end are asked for, and its
            // tooltip adds the location on a second line. Since it covers 5 and 6 January, it
            // counts as multiday.
            cell.Initialize(item, TimeFormat.Standard, true, true, false, false, true, false, false);
            Assert.Equal("* Trip", cell.Text);
            Assert.Equal("* Trip\nRome", cell.Tooltip);
            Assert.True(cell.IsAllDay);
            Assert.True(cell.IsMultiday);

            // An item from midnight to midnight, not flagged all-day, is taken as all-day.
            cell.Initialize(new TestItem(source, new DateTime(2024, 1, 5), new DateTime(2024, 1, 6)) { Title = "Trip" },
                TimeFormat.Standard, true, true, false, false, true, false, false);
            Assert.Equal("* Trip", cell.Text);
            Assert.True(cell.IsAllDay);
            // Midnight 5 January to midnight 6 January covers a single day, so this item is not
            // multiday.
            Assert.False(cell.IsMultiday);
        }
    }
}
