// Stand-in for the recurrence patterns of Exchange Web Services (Microsoft.Exchange.WebServices.Data):
// the client library isn't served and a server can't be had here. Each pattern yields its occurrence
// days, which ExchangeService.FindAppointments uses to expand a series as the server does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// EWS's enum goes on after Saturday with Day, Weekday and WeekendDay; this stub stops at
    /// Saturday and keeps the order of System.DayOfWeek, which WeeklyPattern's casts rely on.
    /// </summary>
    public enum DayOfTheWeek
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }

    public enum Month
    {
        January = 1, February, March, April, May, June, July, August, September, October, November, December
    }

    public abstract class Recurrence
    {
        protected Recurrence(DateTime startDate)
        {
            StartDate = startDate;
        }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? NumberOfOccurrences { get; set; }

        public bool HasEnd => EndDate.HasValue || NumberOfOccurrences.HasValue;

        public void NeverEnds()
        {
            EndDate = null;
            NumberOfOccurrences = null;
        }

        /// <summary>The series' occurrence days in order, up to its end (none: endless).</summary>
        internal IEnumerable<DateTime> OccurrenceDates()
        {
            int count = 0;
            foreach (DateTime day in Days().Where(d => d >= StartDate.Date))
            {
                if ((EndDate.HasValue && day > EndDate.Value.Date) || count == NumberOfOccurrences)
                    yield break;
                count++;
                yield return day;
            }
        }

        /// <summary>The pattern's days in order, endless, from the period holding StartDate.</summary>
        protected abstract IEnumerable<DateTime> Days();

        public abstract class IntervalPattern : Recurrence
        {
            protected IntervalPattern(DateTime startDate, int interval) : base(startDate)
            {
                Interval = interval;
            }

            /// <summary>
            /// EWS throws ArgumentOutOfRangeException for an interval below one; this stub keeps
            /// any value, and Step counts it as one.
            /// </summary>
            public int Interval { get; set; }

            protected int Step => Math.Max(1, Interval);
        }

        public sealed class DailyPattern : IntervalPattern
        {
            public DailyPattern(DateTime startDate, int interval) : base(startDate, interval) { }

            protected override IEnumerable<DateTime> Days()
            {
                for (DateTime day = StartDate.Date; ; day = day.AddDays(Step))
                    yield return day;
            }
        }

        public sealed class WeeklyPattern : IntervalPattern
        {
            public WeeklyPattern(DateTime startDate, int interval, params DayOfTheWeek[] daysOfTheWeek) : base(startDate, interval)
            {
                DaysOfTheWeek = daysOfTheWeek.ToList();
            }

            /// <summary>The week days it falls on; none: the start date's.</summary>
            public List<DayOfTheWeek> DaysOfTheWeek { get; }

            protected override IEnumerable<DateTime> Days()
            {
                var days = DaysOfTheWeek.Count > 0 ? DaysOfTheWeek.Distinct().OrderBy(d => d).ToList()
                    : new List<DayOfTheWeek> { (DayOfTheWeek)StartDate.DayOfWeek };
                for (DateTime sunday = StartDate.Date.AddDays(-(int)StartDate.DayOfWeek); ; sunday = sunday.AddDays(7 * Step))
                    foreach (DayOfTheWeek day in days)
                        yield return sunday.AddDays((int)day);
            }
        }

        public sealed class MonthlyPattern : IntervalPattern
        {
            public MonthlyPattern(DateTime startDate, int interval, int dayOfMonth) : base(startDate, interval)
            {
                DayOfMonth = dayOfMonth;
            }

            /// <summary>1-31; in a shorter month the series falls on its last day.</summary>
            public int DayOfMonth { get; set; }

            protected override IEnumerable<DateTime> Days()
            {
                for (DateTime month = new DateTime(StartDate.Year, StartDate.Month, 1); ; month = month.AddMonths(Step))
                    yield return month.AddDays(Math.Min(DayOfMonth, DateTime.DaysInMonth(month.Year, month.Month)) - 1);
            }
        }

        public sealed class YearlyPattern : Recurrence
        {
            public YearlyPattern(DateTime startDate, Month month, int dayOfMonth) : base(startDate)
            {
                Month = month;
                DayOfMonth = dayOfMonth;
            }

            public Month Month { get; set; }

            public int DayOfMonth { get; set; }

            protected override IEnumerable<DateTime> Days()
            {
                for (int year = StartDate.Year; ; year++)
                    yield return new DateTime(year, (int)Month, Math.Min(DayOfMonth, DateTime.DaysInMonth(year, (int)Month)));
            }
        }
    }
}
