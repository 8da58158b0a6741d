// Stand-in for Outlook's calendar exporter (Microsoft.Office.Interop.Outlook): Outlook is a host
// program that can't be had here. SaveAsICal writes the folder's appointments within the dates as
// an iCalendar file: times are local (floating), all-day items are dates, recurring appointments
// are one event with their rule.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    public class CalendarSharing
    {
        private static readonly string[] s_days = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };

        private readonly MAPIFolder m_folder;

        internal CalendarSharing(MAPIFolder folder)
        {
            m_folder = folder;
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool IncludeWholeCalendar { get; set; } = true;

        /// <summary>
        /// Stored but never read by this stub, so every export carries full details. Outlook uses
        /// this setting to limit the export to free/busy times, or to times and subjects.
        /// </summary>
        public OlCalendarDetail CalendarDetail { get; set; } = OlCalendarDetail.olFullDetails;

        public void SaveAsICal(string Path)
        {
            var ics = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Outlook stand-in//EN\r\n");
            foreach (AppointmentItem item in m_folder.ItemList.OfType<AppointmentItem>().Where(InRange))
            {
                ics.Append("BEGIN:VEVENT\r\n");
                Line(ics, "UID", item.EntryID);
                Line(ics, item.AllDayEvent ? "DTSTART;VALUE=DATE" : "DTSTART", Time(item.Start, item.AllDayEvent));
                Line(ics, item.AllDayEvent ? "DTEND;VALUE=DATE" : "DTEND", Time(item.End, item.AllDayEvent));
                Line(ics, "SUMMARY", Escape(item.Subject));
                Line(ics, "LOCATION", Escape(item.Location));
                Line(ics, "DESCRIPTION", Escape(item.Body));
                if (!string.IsNullOrWhiteSpace(item.Categories))
                    Line(ics, "CATEGORIES", string.Join(",", item.Categories.Split(',').Select(c => Escape(c.Trim())).Where(c => c.Length > 0)));
                foreach (Recipient recipient in item.Recipients)
                    Line(ics, "ATTENDEE;CN=\"" + recipient.Name + "\"", "mailto:" + recipient.Address);
                // Here a series is written only as its rule. Deleted or changed occurrences get no
                // EXDATE lines or RECURRENCE-ID events, which Outlook's export includes.
                if (item.IsRecurring)
                    Line(ics, "RRULE", Rule(item.GetRecurrencePattern(), item.AllDayEvent));
                ics.Append("END:VEVENT\r\n");
            }
            ics.Append("END:VCALENDAR\r\n");
            File.WriteAllText(Path, ics.ToString(), new UTF8Encoding(false));
        }

        private bool InRange(AppointmentItem item)
        {
            if (IncludeWholeCalendar)
                return true;
            DateTime from = StartDate.Date, to = EndDate.Date.AddDays(1);
            if (item.IsRecurring)
            {
                RecurrencePattern pattern = item.GetRecurrencePattern();
                return pattern.PatternStartDate.Date < to && pattern.PatternEndDate.Date >= from;
            }
            return item.Start < to && item.End >= from;
        }

        private static string Rule(RecurrencePattern pattern, bool allDay)
        {
            string rule;
            switch (pattern.RecurrenceType)
            {
                case OlRecurrenceType.olRecursDaily:
                    rule = "FREQ=DAILY;INTERVAL=" + Math.Max(1, pattern.Interval);
                    break;
                case OlRecurrenceType.olRecursWeekly:
                    IEnumerable<string> days = Enumerable.Range(0, 7).Where(d => ((int)pattern.DayOfWeekMask & (1 << d)) != 0).Select(d => s_days[d]);
                    rule = "FREQ=WEEKLY;INTERVAL=" + Math.Max(1, pattern.Interval) + ";WKST=SU;BYDAY=" + string.Join(",", days);
                    break;
                case OlRecurrenceType.olRecursMonthly:
                    rule = "FREQ=MONTHLY;INTERVAL=" + Math.Max(1, pattern.Interval) + ";BYMONTHDAY=" + pattern.DayOfMonth;
                    break;
                default:
                    rule = "FREQ=YEARLY;INTERVAL=" + Math.Max(1, pattern.Interval / 12) + ";BYMONTH=" + pattern.MonthOfYear + ";BYMONTHDAY=" + pattern.DayOfMonth;
                    break;
            }
            if (pattern.PatternEndDate.Year < 4500)
                rule += ";UNTIL=" + (allDay ? pattern.PatternEndDate.ToString("yyyyMMdd") : pattern.PatternEndDate.Date.ToString("yyyyMMdd") + "T235959");
            return rule;
        }

        private static string Time(DateTime time, bool allDay) => time.ToString(allDay ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss");

        private static string Escape(string text) =>
            (text ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");

        /// <summary>Writes "NAME:value", folded into lines of at most 75 characters.</summary>
        private static void Line(StringBuilder ics, string name, string value)
        {
            string line = name + ":" + value;
            for (int i = 0; i < line.Length; i += 74)
                ics.Append(i == 0 ? "" : " ").Append(line.Substring(i, Math.Min(74, line.Length - i))).Append("\r\n");
        }
    }
}
