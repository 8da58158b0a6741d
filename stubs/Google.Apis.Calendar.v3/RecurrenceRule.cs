// Part of the Google Calendar API v3 client stand-in (Google.Apis.Calendar.v3): Google expands a
// recurring event's RRULE on its side; the stand-in does it here for the rule parts FREQ
// (DAILY, WEEKLY, MONTHLY, YEARLY), INTERVAL, COUNT, UNTIL and, for WEEKLY, BYDAY. Other parts or lines
// are refused rather than expanded wrongly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Google.Apis.Calendar.v3
{
    internal static class RecurrenceRule
    {
        private static readonly string[] WeekDays = { "MO", "TU", "WE", "TH", "FR", "SA", "SU" };

        /// <summary>The series' start times in order, beginning with first.</summary>
        internal static IEnumerable<DateTime> Starts(DateTime first, IList<string> recurrence)
        {
            if (recurrence.Count != 1 || !recurrence[0].StartsWith("RRULE:", StringComparison.Ordinal))
                throw new NotSupportedException("The calendar stand-in expands a single RRULE line only.");

            var parts = recurrence[0].Substring(6).Split(';').Select(p => p.Split('='))
                .ToDictionary(p => p[0].ToUpperInvariant(), p => p.Length > 1 ? p[1] : "");
            string unknown = parts.Keys.Except(new[] { "FREQ", "INTERVAL", "COUNT", "UNTIL", "BYDAY", "WKST" }).FirstOrDefault();
            if (unknown != null || (parts.ContainsKey("BYDAY") && parts["FREQ"] != "WEEKLY"))
                throw new NotSupportedException("The calendar stand-in doesn't expand " + (unknown ?? "BYDAY") + " in " + recurrence[0]);

            int interval = parts.TryGetValue("INTERVAL", out string i) ? Math.Max(1, int.Parse(i, CultureInfo.InvariantCulture)) : 1;
            int? count = parts.TryGetValue("COUNT", out string c) ? int.Parse(c, CultureInfo.InvariantCulture) : (int?)null;
            DateTime? until = parts.TryGetValue("UNTIL", out string u) ? Until(u) : null;

            int n = 0;
            foreach (DateTime start in Candidates(first, parts["FREQ"], interval, parts.TryGetValue("BYDAY", out string d) ? d : null)
                         .Where(s => s >= first))
            {
                if (n == count || start > until)
                    yield break;
                n++;
                yield return start;
            }
        }

        private static IEnumerable<DateTime> Candidates(DateTime first, string freq, int interval, string byDay)
        {
            switch (freq)
            {
                case "DAILY":
                    for (DateTime day = first; ; day = day.AddDays(interval))
                        yield return day;
                case "WEEKLY":
                    int[] offsets = byDay == null ? new[] { ((int)first.DayOfWeek + 6) % 7 }
                        : byDay.Split(',').Select(w => Array.IndexOf(WeekDays, w.ToUpperInvariant())).OrderBy(o => o).ToArray();
                    if (offsets.Any(o => o < 0))
                        throw new NotSupportedException("The calendar stand-in doesn't expand BYDAY=" + byDay);
                    for (DateTime monday = first.Date.AddDays(-(((int)first.DayOfWeek + 6) % 7)); ; monday = monday.AddDays(7 * interval))
                        foreach (int offset in offsets)
                            yield return monday.AddDays(offset) + first.TimeOfDay;
                case "MONTHLY":
                    // Months without the day are skipped, as RFC 5545 says.
                    for (DateTime month = new DateTime(first.Year, first.Month, 1); ; month = month.AddMonths(interval))
                        if (first.Day <= DateTime.DaysInMonth(month.Year, month.Month))
                            yield return month.AddDays(first.Day - 1) + first.TimeOfDay;
                case "YEARLY":
                    for (int year = first.Year; ; year += interval)
                        if (first.Day <= DateTime.DaysInMonth(year, first.Month))
                            yield return new DateTime(year, first.Month, first.Day) + first.TimeOfDay;
                default:
                    throw new NotSupportedException("The calendar stand-in doesn't expand FREQ=" + freq);
            }
        }

        /// <summary>UNTIL is inclusive: a date means up to the end of that day; a UTC time is made local.</summary>
        private static DateTime Until(string value)
        {
            if (value.Length == 8)
                return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(1).AddTicks(-1);
            return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
        }
    }
}
