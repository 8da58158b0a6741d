/*
 * Calendar helpers for formatting and parsing times, week numbers, weekday-only durations and
 * occurrence numbering, plus an iCalendar importer. ImportIcsFile reads the file's unfolded
 * content lines (ReadIcsProperties) and groups them into events, tasks and time-zone definitions
 * (ReadIcsComponents). It registers the file's own zones for TZIDs the system doesn't know and
 * notes which occurrences RECURRENCE-ID items replace. For each component it then parses DTSTART,
 * DTEND, DUE and DURATION into IcsTime values and expands any RRULE through ExpandRule,
 * PeriodDays, MonthDays and ByDay. It adds one IcsScheduleItem per occurrence that is kept. A
 * single zones dictionary, passed through the whole import, caches every TZID lookup, misses
 * included.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Infragistics.Win.UltraWinSchedule;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public static class CalendarUtils
    {
        /// <summary>
        /// Group 1 is the hour (one or two digits), group 2 the minutes after ':' or '.', and group
        /// 3 the a or p of an am/pm marker with optional dots and m; "1:30 p.m." gives 1, 30 and p.
        /// The whole text must match, apart from surrounding spaces.
        /// </summary>
        private static readonly Regex TimeOfDayPattern = new Regex(@"^\s*(\d{1,2})(?:[:.](\d{2}))?\s*(?:([ap])\.?\s*m?\.?)?\s*$", RegexOptions.IgnoreCase);
        /// <summary>
        /// The duration form of RFC 5545: group 1 is the sign, then weeks, days, hours, minutes and
        /// seconds in groups 2 to 6; "-PT1H30M" gives "-" in group 1, 1 in group 4 and 30 in group
        /// 5.
        /// </summary>
        private static readonly Regex DurationPattern = new Regex(@"^([+-])?P(?:(\d+)W)?(?:(\d+)D)?(?:T(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)S)?)?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// True when the two ranges share a moment. Both ends are inclusive, so callers pass an end
        /// one second before the next range starts.
        /// </summary>
        public static bool TimeRangesIntersect(DateTime start1, DateTime end1, DateTime start2, DateTime end2)
        {
            return start1 <= end2 && start2 <= end1;
        }

        public static string GetTimeString(TimeFormat format, DateTime time)
        {
            var invariant = CultureInfo.InvariantCulture;
            switch (format)
            {
                case TimeFormat.AmPmLower:
                    // For example, 13:05 gives "1:05pm".
                    return time.ToString("h:mmtt", invariant).ToLowerInvariant();
                case TimeFormat.ShortAllLowercaseOmitMinutesIfZero:
                    // Drops zero minutes and appends a single a or p, so 13:00 gives "1p" and 9:05
                    // gives "9:05a"; the "%" is needed because a lone "h" would be read as a
                    // standard format specifier.
                    return time.ToString(time.Minute == 0 ? "%h" : "h:mm", invariant) + (time.Hour < 12 ? "a" : "p");
                case TimeFormat.MilitaryTime:
                    return time.ToString("HH:mm", invariant);
                case TimeFormat.LocalTime:
                    // The only case that follows the current culture's short time pattern; the
                    // others fix invariant output.
                    return time.ToString("t", CultureInfo.CurrentCulture);
                default:
                    // For example, 13:05 gives "1:05 PM".
                    return time.ToString("h:mm tt", invariant);
            }
        }

        /// <summary>
        /// Spells out a duration, e.g. "1 day 2 hours" or "1 hour 30 minutes".
        /// </summary>
        public static string TimeSpanToString(TimeSpan span)
        {
            var parts = new List<string>();
            // Only Days, Hours and Minutes are spelled out and seconds are dropped; 1.02:30:00
            // gives "1 day 2 hours 30 minutes".
            if (span.Days != 0) parts.Add(CountOf(span.Days, "day"));
            if (span.Hours != 0) parts.Add(CountOf(span.Hours, "hour"));
            // Minutes are written when nothing else was, so a zero or seconds-only span reads "0
            // minutes" rather than an empty string.
            if (span.Minutes != 0 || parts.Count == 0) parts.Add(CountOf(span.Minutes, "minute"));
            return string.Join(" ", parts);
        }

        private static string CountOf(int count, string unit)
        {
            return count + " " + unit + (count == 1 ? "" : "s");
        }

        /// <summary>
        /// Reads a time of day written in any of the TimeFormat styles ("1:30 PM", "1:30pm", "1p",
        /// "13:30") or the culture's own. A bare number is no time. With midnightIsEndOfDay, a
        /// midnight is read as the end of the day (24 hours). Returns false and leaves timeOfDay as it
        /// was when the text is no time.
        /// </summary>
        public static bool StringToTimeOfDay(string text, ref TimeSpan timeOfDay, bool midnightIsEndOfDay)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;
            TimeSpan result;
            var match = TimeOfDayPattern.Match(text);
            if (match.Success)
            {
                // The pattern allows at most two digits, so int.Parse cannot overflow here.
                int hour = int.Parse(match.Groups[1].Value);
                int minute = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
                if (match.Groups[3].Success)
                {
                    // With a marker the hour must be on a 12-hour clock; 12 maps to 0 before 12 is
                    // added for pm, so 12a is 00:00, 12p is 12:00 and 1p is 13:00.
                    if (hour < 1 || hour > 12)
                        return false;
                    hour = hour % 12 + (char.ToLowerInvariant(match.Groups[3].Value[0]) == 'p' ? 12 : 0);
                }
                else if (!match.Groups[2].Success)
                {
                    // Without a marker, a number needs minutes to count as a time, so "13" fails
                    // here at once instead of going to the culture parser, while "13:00" passes.
                    return false;
                }
                // 24:00 is accepted as the end of the day; 24:01, or any minute value above 59, is
                // refused.
                if (hour > 24 || minute > 59 || (hour == 24 && minute > 0))
                    return false;
                result = new TimeSpan(hour, minute, 0);
            }
            else
            {
                DateTime parsed;
                // NoCurrentDateDefault leaves the date at DateTime.MinValue's when the text names
                // none, so any text that includes a date is refused and only a pure time passes.
                if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed) || parsed.Date != DateTime.MinValue.Date)
                    return false;
                result = parsed.TimeOfDay;
            }
            // For example, "12am" with midnightIsEndOfDay yields 1.00:00:00, an end time that
            // closes the day.
            if (midnightIsEndOfDay && result == TimeSpan.Zero)
                result = TimeSpan.FromDays(1);
            timeOfDay = result;
            return true;
        }

        /// <summary>
        /// Weeks starting on Monday are numbered as ISO 8601 has them; other first days follow the
        /// current culture's week rule.
        /// </summary>
        public static int GetWeekNumber(DateTime date, DayOfWeek firstDayOfWeek)
        {
            if (firstDayOfWeek == DayOfWeek.Monday)
                return new IsoWeek(date).Week;
            var culture = CultureInfo.CurrentCulture;
            // Follows the culture's CalendarWeekRule, so the same date can get a different number
            // under another culture.
            return culture.Calendar.GetWeekOfYear(date, culture.DateTimeFormat.CalendarWeekRule, firstDayOfWeek);
        }

        /// <summary>
        /// The time from start to end that falls on Monday to Friday.
        /// </summary>
        public static TimeSpan SubtractDateExcludingWeekends(DateTime end, DateTime start)
        {
            var total = TimeSpan.Zero;
            // Walks day by day from start's midnight, and each weekday adds only the part of it
            // inside start..end. Friday 18:00 to Monday 06:00 adds 6 hours of Friday and 6 of
            // Monday, 12 hours in all.
            for (var day = start.Date; day < end; day = day.AddDays(1))
            {
                if (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                    continue;
                var from = day < start ? start : day;
                var to = day.AddDays(1) > end ? end : day.AddDays(1);
                total += to - from;
            }
            return total;
        }

        /// <summary>
        /// The number of an occurrence within its series, counting from startOccurrenceNumber for
        /// the first.
        /// </summary>
        public static int GetOccurrenceNumber(Appointment appointment, int startOccurrenceNumber)
        {
            var root = appointment.RecurringAppointmentRoot;
            int number = startOccurrenceNumber;
            // Counts the series' occurrences from the root's start that began before this one,
            // ranking them by OriginalStartDateTime. The third weekly occurrence with
            // startOccurrenceNumber 1 has two earlier ones and gets 3.
            foreach (Appointment occurrence in root.Recurrence.GetAppointmentsInRange(root.StartDateTime, appointment.OriginalStartDateTime))
            {
                if (occurrence.OriginalStartDateTime < appointment.OriginalStartDateTime)
                    number++;
            }
            return number;
        }

        #region iCalendar

        /// <summary>
        /// Adds the events and tasks of an iCalendar (RFC 5545) file that fall within start..end to
        /// items, in local time, with the open tasks due before start and the tasks without dates
        /// (DateTime.MinValue start and end). Recurring items are expanded (FREQ
        /// DAILY/WEEKLY/MONTHLY/YEARLY with INTERVAL, COUNT, UNTIL, BYDAY, BYMONTHDAY, BYMONTH), less
        /// their EXDATEs and the occurrences that a RECURRENCE-ID item replaces. A TZID that names no
        /// zone known here is read by the file's VTIMEZONE of that TZID, or else as local time.
        /// </summary>
        public static void ImportIcsFile(string path, ICalendarSource source, DateTime start, DateTime end, List<IScheduleItem> items)
        {
            // Shared by every lookup in this import: system zones found by TZID, zones the file
            // defines, and nulls for names found nowhere, so each TZID is resolved only once.
            var zones = new Dictionary<string, TimeZoneInfo>();
            var components = ReadIcsComponents(path);
            // A TZID that names no zone known here takes the zone the file defines for it.
            foreach (var definition in components.Where(c => c.Type == "VTIMEZONE"))
            {
                // FindZone also records the system result, or null, under this TZID; a null is
                // then replaced by the file's own definition.
                if (FindZone(definition.Get("TZID").Value, zones) == null)
                    zones[definition.Get("TZID").Value] = ReadZone(definition);
            }

            // Local starts of the occurrences replaced by a RECURRENCE-ID item, by UID.
            var replaced = new Dictionary<string, List<DateTime>>();
            foreach (var component in components)
            {
                var recurrenceId = component.Get("RECURRENCE-ID");
                // Overrides without a UID are grouped under the empty key.
                var uid = component.Get("UID")?.Value ?? "";
                if (recurrenceId == null)
                    continue;
                if (!replaced.ContainsKey(uid))
                    replaced[uid] = new List<DateTime>();
                // Kept in local time because the expansion below compares each occurrence's start
                // after converting it to local time.
                replaced[uid].AddRange(ParseTimes(recurrenceId, zones).Select(t => t.Local));
            }

            foreach (var component in components)
            {
                // Overrides were collected before this check, so a cancelled RECURRENCE-ID item
                // still removes its occurrence from the series while showing nothing itself; a
                // cancelled series is dropped whole.
                if (string.Equals(component.Get("STATUS")?.Value.Trim(), "CANCELLED", StringComparison.OrdinalIgnoreCase))
                    continue;
                bool isTask = component.Type == "VTODO";
                // Only the first value of a multi-valued DTSTART or DTEND is used, and the result
                // is null when the property is absent or unreadable.
                var dtStart = ParseTimes(component.Get("DTSTART"), zones).FirstOrDefault();
                var dtEnd = ParseTimes(component.Get(isTask ? "DUE" : "DTEND"), zones).FirstOrDefault();
                if (dtStart == null)
                    dtStart = dtEnd; // a task with a due date only
                if (dtStart == null && !isTask)
                    continue; // an event without a start, or a VTIMEZONE
                if (dtStart == null)
                    dtStart = new IcsTime { Value = DateTime.MinValue }; // a task without dates

                TimeSpan length = TimeSpan.Zero;
                var duration = component.Get("DURATION");
                // DURATION takes precedence over DTEND or DUE. Two dates are subtracted as
                // written; otherwise both ends are taken to local time first, so a start and end
                // in different zones are reconciled.
                if (duration != null)
                    length = ParseDuration(duration.Value);
                else if (dtEnd != null)
                    length = dtStart.IsDate && dtEnd.IsDate ? dtEnd.Value - dtStart.Value : dtEnd.Local - dtStart.Local;
                // An all-day item covers at least one day, so a lone date DTSTART, or a DTEND on
                // the same date, still fills its day; a negative length is clamped to zero below.
                if (dtStart.IsDate && length < TimeSpan.FromDays(1))
                    length = TimeSpan.FromDays(1);
                if (length < TimeSpan.Zero)
                    length = TimeSpan.Zero;

                // A component without a UID gets a new Guid, so it never matches the overrides
                // grouped under the empty key.
                string uid = component.Get("UID")?.Value ?? Guid.NewGuid().ToString();
                var rule = component.Get("RRULE");
                bool isOverride = component.Get("RECURRENCE-ID") != null;
                // An override is shown once, at its own DTSTART, even if it also carries an RRULE.
                bool recurring = rule != null && !isOverride;
                // EXDATEs can be spread over several lines, and each line can hold several values.
                var exceptions = component.All("EXDATE").SelectMany(p => ParseTimes(p, zones)).ToList();
                List<DateTime> replacedStarts;
                replaced.TryGetValue(uid, out replacedStarts);
                // A task counts as completed when it has a COMPLETED time or STATUS:COMPLETED.
                bool isCompleted = isTask && (component.Get("COMPLETED") != null
                    || string.Equals(component.Get("STATUS")?.Value.Trim(), "COMPLETED", StringComparison.OrdinalIgnoreCase));

                // ExpandRule is lazy and is only asked for periods up to two days past end, and
                // the loop stops at the first local start after end, so a rule with no COUNT or
                // UNTIL still ends.
                var starts = recurring ? ExpandRule(rule.Value, dtStart, end.AddDays(2)) : new[] { dtStart.Value };
                int number = 0;
                foreach (var occurrence in starts)
                {
                    // Occurrences come out in the item's own zone; ToLocal converts each with the
                    // offset in force on its own date.
                    var localStart = dtStart.ToLocal(occurrence);
                    if (localStart > end)
                        break;
                    // An EXDATE date removes any occurrence on that date, compared in the item's
                    // own time, while an EXDATE date-time or an override removes only an exact
                    // local-start match.
                    if (recurring && (exceptions.Any(x => x.IsDate ? x.Value.Date == occurrence.Date : x.Local == localStart)
                                      || (replacedStarts != null && replacedStarts.Contains(localStart))))
                        continue;
                    // Counts every occurrence that is not excluded, even those before start, so
                    // OccurrenceNumber is the position in the series; the fifth kept occurrence is
                    // 5 even when it alone falls in the range.
                    number++;
                    var localEnd = localStart + length;
                    // Ranges are compared with inclusive ends, so the last moment is one second
                    // before the end. An event from 10:00 to 11:00 ends at 10:59:59 and doesn't
                    // touch a range starting at 11:00, and a zero-length item is just its start.
                    var lastMoment = localEnd > localStart ? localEnd.AddSeconds(-1) : localStart;
                    // Outside the range, a task is still added when it has no dates (MinValue
                    // start), or when it is open and was due before start, so overdue tasks carry
                    // onto the printed range.
                    if (!TimeRangesIntersect(localStart, lastMoment, start, end)
                        && !(isTask && (localStart == DateTime.MinValue || (!isCompleted && lastMoment < start))))
                        continue;

                    // Each occurrence of a series gets its own id, the UID plus "_" plus the local
                    // start's ticks. All-day items end at their last moment, for example 23:59:59
                    // of their last day, while timed items keep the exclusive end.
                    var item = new IcsScheduleItem(source, recurring ? uid + "_" + localStart.Ticks : uid, localStart,
                        dtStart.IsDate ? lastMoment : localEnd, dtStart.IsDate, ReadCategories(component));
                    item.ItemType = isTask ? ScheduleItemType.Task : ScheduleItemType.Event;
                    item.IsRecurring = recurring || isOverride;
                    item.OccurrenceNumber = recurring ? number : (int?)null;
                    item.IsCompleted = isCompleted;
                    if (component.Get("SUMMARY") != null)
                        item.Title = Unescape(component.Get("SUMMARY").Value);
                    if (component.Get("LOCATION") != null)
                        item.Location = Unescape(component.Get("LOCATION").Value);
                    if (component.Get("DESCRIPTION") != null)
                        item.Description = Unescape(component.Get("DESCRIPTION").Value);
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// The content lines of an iCalendar file, unfolded and split into name, parameters and value.
        /// </summary>
        internal static List<IcsProperty> ReadIcsProperties(string path)
        {
            var properties = new List<IcsProperty>();
            // Unfolds content lines by removing each line break that is followed by one space or
            // tab, so "DESCRIPTION:ab", a break, then " c" becomes "DESCRIPTION:abc".
            string text = Regex.Replace(File.ReadAllText(path), @"\r?\n[ \t]", "");
            foreach (var line in text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = -1;
                bool quoted = false;
                // The first colon outside double quotes ends the name and parameters, because a
                // quoted parameter value may itself contain colons; a line with no such colon is
                // skipped.
                for (int i = 0; i < line.Length && colon < 0; i++)
                {
                    if (line[i] == '"')
                        quoted = !quoted;
                    else if (line[i] == ':' && !quoted)
                        colon = i;
                }
                if (colon < 0)
                    continue;
                // Parameters are split on ';' without regard to quotes, and one without '=' is
                // ignored; the property name is trimmed and upper-cased, while the value is kept
                // exactly as written.
                var head = line.Substring(0, colon).Split(';');
                var property = new IcsProperty { Name = head[0].Trim().ToUpperInvariant(), Value = line.Substring(colon + 1) };
                for (int i = 1; i < head.Length; i++)
                {
                    int equals = head[i].IndexOf('=');
                    if (equals > 0)
                        property.Parameters[head[i].Substring(0, equals).Trim()] = head[i].Substring(equals + 1).Trim().Trim('"');
                }
                properties.Add(property);
            }
            return properties;
        }

        /// <summary>
        /// The VEVENTs, VTODOs and VTIMEZONEs of the file, each with its own properties, and the
        /// components inside it (VALARM, STANDARD, DAYLIGHT) with theirs.
        /// </summary>
        private static List<IcsComponent> ReadIcsComponents(string path)
        {
            var components = new List<IcsComponent>();
            var open = new Stack<IcsComponent>();
            foreach (var property in ReadIcsProperties(path))
            {
                // A stack of BEGIN and END pairs sends each property to the innermost open
                // component; END pops that component without checking its name.
                if (property.Name == "BEGIN")
                {
                    // VEVENT, VTODO and VTIMEZONE go in the result at whatever depth they appear.
                    // Any other component is attached to its parent if one is open, so the outer
                    // VCALENDAR and its own properties are not returned.
                    var component = new IcsComponent { Type = property.Value.Trim().ToUpperInvariant() };
                    if (component.Type == "VEVENT" || component.Type == "VTODO" || component.Type == "VTIMEZONE")
                        components.Add(component);
                    else if (open.Count > 0)
                        open.Peek().Components.Add(component);
                    open.Push(component);
                }
                else if (property.Name == "END")
                {
                    if (open.Count > 0)
                        open.Pop();
                }
                else if (open.Count > 0)
                {
                    open.Peek().Properties.Add(property);
                }
            }
            return components;
        }

        internal static string Unescape(string value)
        {
            var text = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                // A backslash before n or N gives a newline, and before any other character it
                // stands for that character, as in escaped commas, semicolons and backslashes; a
                // lone backslash at the end is kept.
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char next = value[++i];
                    text.Append(next == 'n' || next == 'N' ? '\n' : next);
                }
                else
                {
                    text.Append(value[i]);
                }
            }
            return text.ToString();
        }

        private static List<string> ReadCategories(IcsComponent component)
        {
            // Splits each CATEGORIES line at commas without a backslash before them, so an escaped
            // comma stays inside a name; names from several lines are joined into one list and
            // blank ones dropped.
            return component.All("CATEGORIES")
                .SelectMany(p => Regex.Split(p.Value, @"(?<!\\),"))
                .Select(x => Unescape(x).Trim())
                .Where(x => x.Length > 0)
                .ToList();
        }

        private static List<IcsTime> ParseTimes(IcsProperty property, Dictionary<string, TimeZoneInfo> zones)
        {
            var times = new List<IcsTime>();
            if (property == null)
                return times;
            string tzid;
            // The TZID parameter applies to every comma-separated value of the property; a
            // trailing Z marks UTC and takes precedence over it.
            property.Parameters.TryGetValue("TZID", out tzid);
            foreach (var part in property.Value.Split(','))
            {
                var value = part.Trim();
                bool utc = value.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
                if (utc)
                    value = value.Substring(0, value.Length - 1);
                DateTime time;
                // A date-only value becomes IsDate with no zone, while a date-time, with or
                // without seconds, keeps its zone. A part matching neither form is skipped, so a
                // malformed value yields an empty list rather than an exception.
                if (DateTime.TryParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    times.Add(new IcsTime { Value = time, IsDate = true });
                else if (DateTime.TryParseExact(value, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                    times.Add(new IcsTime { Value = time, Zone = utc ? TimeZoneInfo.Utc : FindZone(tzid, zones) });
            }
            return times;
        }

        /// <summary>
        /// The zone a TZID names, tried as written and then without leading segments (as in
        /// "/mozilla.org/20050126_1/America/New_York"); null (local time) if none is known here.
        /// Names already in zones (found before, or defined by the file) are not looked up again.
        /// </summary>
        private static TimeZoneInfo FindZone(string tzid, Dictionary<string, TimeZoneInfo> zones)
        {
            if (string.IsNullOrEmpty(tzid))
                return null;
            TimeZoneInfo zone;
            if (!zones.TryGetValue(tzid, out zone))
            {
                // Strips one leading segment on each pass, so "a/b/c" tries "a/b/c", then "b/c",
                // then "c", stopping at the first zone found.
                for (var id = tzid; zone == null && id.Length > 0; id = id.IndexOf('/') < 0 ? "" : id.Substring(id.IndexOf('/') + 1))
                {
                    try
                    {
                        zone = TimeZoneInfo.FindSystemTimeZoneById(id);
                    }
                    catch (Exception)
                    {
                        // not a zone known here
                    }
                }
                // A miss is cached as null too, so an unknown TZID is looked up only once per
                // import and read as local time.
                zones[tzid] = zone;
            }
            return zone;
        }

        /// <summary>
        /// The zone a VTIMEZONE defines: its STANDARD offset, and its DAYLIGHT offset between the
        /// yearly changes that the two give by DTSTART time and RRULE (BYMONTH and a numbered BYDAY,
        /// as "-1SU", or a BYDAY within BYMONTHDAY=25,...,31). A DAYLIGHT without RRULE (as for a zone without daylight time) is left out.
        /// </summary>
        private static TimeZoneInfo ReadZone(IcsComponent definition)
        {
            string id = definition.Get("TZID").Value;
            // Only the first STANDARD, and the first DAYLIGHT that has an RRULE, are used.
            var standard = definition.Components.First(c => c.Type == "STANDARD");
            var daylight = definition.Components.FirstOrDefault(c => c.Type == "DAYLIGHT" && c.Get("RRULE") != null);
            // The standard offset becomes the base, and the daylight offset minus it the saving;
            // TZOFFSETTO +0100 and +0200 give a base of one hour and a one-hour saving. The single
            // rule spans all dates, so every year gets the same two changes.
            var offset = ParseOffset(standard.Get("TZOFFSETTO").Value);
            var rules = daylight == null ? new TimeZoneInfo.AdjustmentRule[0] : new[]
            {
                TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(DateTime.MinValue.Date, DateTime.MaxValue.Date,
                    ParseOffset(daylight.Get("TZOFFSETTO").Value) - offset, ReadChange(daylight), ReadChange(standard))
            };
            return TimeZoneInfo.CreateCustomTimeZone(id, offset, id, id, id, rules);
        }

        private static TimeZoneInfo.TransitionTime ReadChange(IcsComponent observance)
        {
            // The change happens at the wall-clock time of the observance's DTSTART; that date is
            // ignored, and the yearly rule alone places the change.
            var time = ParseTimes(observance.Get("DTSTART"), null).First().Value.TimeOfDay;
            var rule = observance.Get("RRULE").Value.ToUpperInvariant();
            var day = Regex.Match(rule, @"BYDAY=([+-]?\d*)(\w\w)");
            int month = int.Parse(Regex.Match(rule, @"BYMONTH=(\d+)").Groups[1].Value);
            int week;
            // A numbered BYDAY gives the week directly: "2SU" is the second Sunday and "-1SU" (-1)
            // the last.
            if (day.Groups[1].Value != "")
                week = int.Parse(day.Groups[1].Value);
            else
            {
                // The day falls in the seven from the first BYMONTHDAY: the last week where they end the month.
                int end = int.Parse(Regex.Match(rule, @"BYMONTHDAY=(\d+)").Groups[1].Value) + 6;
                // BYMONTHDAY=25 in a 31-day month gives 25 + 6 = 31, which reaches the month's end
                // and so means the last week; BYMONTHDAY=8 gives 14 / 7 = 2, the second week. A
                // fixed non-leap year supplies the month length.
                week = end >= DateTime.DaysInMonth(2001, month) ? -1 : end / 7;
            }
            // TransitionTime takes weeks 1 to 5, with 5 meaning the last, so any negative week
            // maps to 5; the time rides on the first day of year 1 because only its time of day
            // counts.
            return TimeZoneInfo.TransitionTime.CreateFloatingDateRule(new DateTime(1, 1, 1) + time,
                month, week < 0 ? 5 : week, ParseDay(day.Groups[2].Value));
        }

        /// <summary>
        /// A UTC offset as "+0100" or "-0500".
        /// </summary>
        private static TimeSpan ParseOffset(string value)
        {
            // Reads the four digits after the sign as hours and minutes, so "-0530" gives minus
            // 5:30; the seconds of a six-digit offset are not read.
            var span = TimeSpan.ParseExact(value.Trim().Substring(1, 4), "hhmm", CultureInfo.InvariantCulture);
            return value.Trim()[0] == '-' ? span.Negate() : span;
        }

        private static TimeSpan ParseDuration(string value)
        {
            var match = DurationPattern.Match(value.Trim());
            // An unreadable duration counts as zero length rather than failing the import.
            if (!match.Success)
                return TimeSpan.Zero;
            Func<int, int> part = i => match.Groups[i].Success ? int.Parse(match.Groups[i].Value) : 0;
            // Each week becomes 7 days, so P1W2DT3H gives 9 days and 3 hours.
            var span = new TimeSpan(part(2) * 7 + part(3), part(4), part(5), part(6));
            return match.Groups[1].Value == "-" ? span.Negate() : span;
        }

        /// <summary>
        /// The starts of a recurring item in its own time, first included, in order, while the
        /// period looked at starts no later than limit.
        /// </summary>
        private static IEnumerable<DateTime> ExpandRule(string rule, IcsTime start, DateTime limit)
        {
            var first = start.Value;
            var parts = new Dictionary<string, string>();
            // Rule parts are split on ';' and at the first '=' and upper-cased, and a repeated
            // part's later value replaces the earlier one.
            foreach (var pair in rule.Split(';').Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2))
                parts[pair[0].Trim().ToUpperInvariant()] = pair[1].Trim().ToUpperInvariant();
            string value;
            string freq = parts.TryGetValue("FREQ", out value) ? value : "";
            // An INTERVAL below 1 is taken as 1.
            int interval = parts.TryGetValue("INTERVAL", out value) ? Math.Max(1, int.Parse(value)) : 1;
            int? count = parts.TryGetValue("COUNT", out value) ? int.Parse(value) : (int?)null;
            DateTime? until = null;
            if (parts.TryGetValue("UNTIL", out value))
            {
                var untilTime = ParseTimes(new IcsProperty { Value = value }, null).FirstOrDefault();
                // A date-only UNTIL includes its whole day, up to its last tick. No zones are
                // passed to ParseTimes here, so the only zone a date-time can get is UTC, from a
                // trailing Z.
                if (untilTime != null && untilTime.IsDate)
                    until = untilTime.Value.AddDays(1).AddTicks(-1);
                else if (untilTime != null && untilTime.Zone != null) // UTC, compared in the item's own time
                    until = TimeZoneInfo.ConvertTimeFromUtc(untilTime.Value, start.Zone ?? TimeZoneInfo.Local);
                else if (untilTime != null)
                    until = untilTime.Value;
            }
            // Weeks start on Monday unless WKST says otherwise; this only moves where WEEKLY
            // periods begin.
            var weekStart = parts.TryGetValue("WKST", out value) ? ParseDay(value) : DayOfWeek.Monday;
            var byDay = new List<Tuple<int, DayOfWeek>>();
            if (parts.TryGetValue("BYDAY", out value))
            {
                foreach (var day in value.Split(','))
                {
                    var d = day.Trim();
                    // A numeric prefix picks the nth such weekday, so "-1FR" becomes (-1, Friday)
                    // and "TU" becomes (0, Tuesday).
                    byDay.Add(Tuple.Create(d.Length > 2 ? int.Parse(d.Substring(0, d.Length - 2)) : 0, ParseDay(d.Substring(d.Length - 2))));
                }
            }
            var byMonthDay = parts.TryGetValue("BYMONTHDAY", out value) ? value.Split(',').Select(int.Parse).ToList() : new List<int>();
            var byMonth = parts.TryGetValue("BYMONTH", out value) ? value.Split(',').Select(int.Parse).ToList() : new List<int>();

            // DTSTART is yielded first and counts toward COUNT whether or not it matches the BY
            // parts.
            yield return first;
            int produced = 1;
            if (count.HasValue && produced >= count)
                yield break;
            // Periods step from the one holding DTSTART by INTERVAL units of FREQ: days, weeks
            // aligned to WKST, calendar months or calendar years. An unknown FREQ yields DTSTART
            // alone.
            for (int period = 0; ; period++)
            {
                DateTime periodStart;
                switch (freq)
                {
                    case "DAILY":
                        periodStart = first.Date.AddDays(period * interval);
                        break;
                    case "WEEKLY":
                        // A Wednesday DTSTART with WKST Monday gives (7 + 3 - 1) % 7 = 2, so the
                        // first week starts two days earlier, on the Monday.
                        periodStart = first.Date.AddDays(-((7 + (int)first.DayOfWeek - (int)weekStart) % 7) + 7 * period * interval);
                        break;
                    case "MONTHLY":
                        periodStart = new DateTime(first.Year, first.Month, 1).AddMonths(period * interval);
                        break;
                    case "YEARLY":
                        periodStart = new DateTime(first.Year, 1, 1).AddYears(period * interval);
                        break;
                    default:
                        yield break;
                }
                // Stops once a period starts after limit, which is what bounds a rule that has
                // neither COUNT nor UNTIL.
                if (periodStart > limit)
                    yield break;
                // A period's days are de-duplicated and sorted so that COUNT and UNTIL apply in
                // time order.
                foreach (var day in PeriodDays(freq, periodStart, first, byDay, byMonthDay, byMonth).Distinct().OrderBy(d => d))
                {
                    var occurrence = day + first.TimeOfDay;
                    // Days at or before DTSTART are skipped, because DTSTART was already yielded
                    // and earlier matches in the first period come before it.
                    if (occurrence <= first)
                        continue;
                    // Occurrences ascend, so the first one past UNTIL ends the series.
                    if (until.HasValue && occurrence > until.Value)
                        yield break;
                    yield return occurrence;
                    if (count.HasValue && ++produced >= count)
                        yield break;
                }
            }
        }

        private static IEnumerable<DateTime> PeriodDays(string freq, DateTime periodStart, DateTime first,
            List<Tuple<int, DayOfWeek>> byDay, List<int> byMonthDay, List<int> byMonth)
        {
            IEnumerable<DateTime> days;
            switch (freq)
            {
                case "DAILY":
                    // DAILY keeps the day when it is on one of BYDAY's weekdays (any numbers are
                    // ignored) and matches BYMONTHDAY; BYMONTH is applied to every FREQ at the
                    // end.
                    days = new[] { periodStart }.Where(d => (byDay.Count == 0 || byDay.Any(b => b.Item2 == d.DayOfWeek))
                                                            && (byMonthDay.Count == 0 || MatchesMonthDay(d, byMonthDay)));
                    break;
                case "WEEKLY":
                    // WEEKLY without BYDAY repeats on DTSTART's weekday.
                    days = Enumerable.Range(0, 7).Select(i => periodStart.AddDays(i))
                        .Where(d => byDay.Count > 0 ? byDay.Any(b => b.Item2 == d.DayOfWeek) : d.DayOfWeek == first.DayOfWeek);
                    break;
                case "MONTHLY":
                    days = MonthDays(periodStart, first, byDay, byMonthDay);
                    break;
                default:
                    // YEARLY with BYMONTH or BYMONTHDAY, or without BYDAY, works month by month
                    // (DTSTART's month when BYMONTH is absent), so a numbered BYDAY counts within
                    // the month. With only BYDAY it counts within the whole year, so 20MO is the
                    // year's twentieth Monday.
                    if (byMonth.Count > 0 || byMonthDay.Count > 0 || byDay.Count == 0)
                        days = (byMonth.Count > 0 ? byMonth : new List<int> { first.Month })
                            .SelectMany(m => MonthDays(new DateTime(periodStart.Year, m, 1), first, byDay, byMonthDay));
                    else
                        days = ByDay(Enumerable.Range(0, DateTime.IsLeapYear(periodStart.Year) ? 366 : 365).Select(i => periodStart.AddDays(i)).ToList(), byDay);
                    break;
            }
            return days.Where(d => byMonth.Count == 0 || byMonth.Contains(d.Month));
        }

        private static IEnumerable<DateTime> MonthDays(DateTime monthStart, DateTime first, List<Tuple<int, DayOfWeek>> byDay, List<int> byMonthDay)
        {
            var days = Enumerable.Range(0, DateTime.DaysInMonth(monthStart.Year, monthStart.Month)).Select(i => monthStart.AddDays(i)).ToList();
            // Without BYDAY or BYMONTHDAY a month repeats DTSTART's day number, so a series
            // started on the 31st skips months shorter than that.
            if (byDay.Count == 0 && byMonthDay.Count == 0)
                return days.Where(d => d.Day == first.Day);
            // BYDAY and BYMONTHDAY together keep only days that satisfy both, so FR with 13 gives
            // each Friday the 13th.
            var result = byDay.Count > 0 ? ByDay(days, byDay) : days;
            return byMonthDay.Count > 0 ? result.Where(d => MatchesMonthDay(d, byMonthDay)) : result;
        }

        /// <summary>
        /// The days of the period on the given weekdays; a number picks the nth of them in the
        /// period (2MO), counting from its end when negative (-1FR).
        /// </summary>
        private static IEnumerable<DateTime> ByDay(List<DateTime> days, List<Tuple<int, DayOfWeek>> byDay)
        {
            // Position is counted among the period's days of the same weekday: for 2MO a Monday
            // matches when it is the second Monday up to and including itself, and for -1FR when
            // no later Friday follows it.
            return days.Where(d => byDay.Any(b => b.Item2 == d.DayOfWeek && (b.Item1 == 0
                || (b.Item1 > 0 ? days.Count(x => x.DayOfWeek == d.DayOfWeek && x <= d) == b.Item1
                                : days.Count(x => x.DayOfWeek == d.DayOfWeek && x >= d) == -b.Item1))));
        }

        private static bool MatchesMonthDay(DateTime day, List<int> byMonthDay)
        {
            int length = DateTime.DaysInMonth(day.Year, day.Month);
            // A negative month day counts back from the end, so -1 is length + 1 - 1, the last
            // day.
            return byMonthDay.Any(n => n > 0 ? day.Day == n : day.Day == length + 1 + n);
        }

        private static DayOfWeek ParseDay(string day)
        {
            // An unknown code gives index -1, which casts to a DayOfWeek that matches no real day.
            return (DayOfWeek)Array.IndexOf(new[] { "SU", "MO", "TU", "WE", "TH", "FR", "SA" }, day.Trim().ToUpperInvariant());
        }

        internal class IcsProperty
        {
            public string Name = "";
            /// <summary>
            /// Parameter names are compared case-insensitively, so TZID and tzid find the same
            /// zone.
            /// </summary>
            public Dictionary<string, string> Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public string Value = "";
        }

        private class IcsComponent
        {
            public string Type;
            public List<IcsProperty> Properties = new List<IcsProperty>();
            public List<IcsComponent> Components = new List<IcsComponent>();

            public IcsProperty Get(string name)
            {
                // Returns the first property of that name, so a property that is repeated but used
                // as single-valued takes its first value.
                return Properties.FirstOrDefault(p => p.Name == name);
            }

            public IEnumerable<IcsProperty> All(string name)
            {
                return Properties.Where(p => p.Name == name);
            }
        }

        /// <summary>
        /// A DATE or DATE-TIME value as written, with the zone it is in (UTC, a TZID's zone, or null
        /// for floating and unknown zones, read as local).
        /// </summary>
        private class IcsTime
        {
            /// <summary>
            /// The time as written in the file, before any zone conversion; for a recurring item,
            /// occurrences are generated from it in the same zone.
            /// </summary>
            public DateTime Value;
            public TimeZoneInfo Zone;
            public bool IsDate;

            public DateTime Local
            {
                get { return ToLocal(Value); }
            }

            /// <summary>
            /// A time in this value's zone, in local time.
            /// </summary>
            public DateTime ToLocal(DateTime time)
            {
                if (IsDate || Zone == null)
                    return time;
                time = DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
                // A wall time skipped by a forward clock change cannot be converted, so it is
                // moved an hour on: 02:30 on the change day becomes 03:30.
                if (Zone.IsInvalidTime(time))
                    time = time.AddHours(1); // a time skipped by a clock change
                // Converts from the item's zone to the machine's local zone, and resets the kind
                // to Unspecified so the result compares like the file's floating times.
                return DateTime.SpecifyKind(TimeZoneInfo.ConvertTime(time, Zone, TimeZoneInfo.Local), DateTimeKind.Unspecified);
            }
        }

        private class IcsScheduleItem : ScheduleItem
        {
            public IcsScheduleItem(ICalendarSource owner, string id, DateTime start, DateTime end, bool isAllDay, List<string> categories) : base(owner)
            {
                ID = id;
                StartDateTime = start;
                EndDateTime = end;
                IsAllDay = isAllDay;
                Categories = categories;
                InitializeAppearance();
            }
        }

        #endregion
    }
}
