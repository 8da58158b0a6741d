using System;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    ///   Represents a week of the year, as defined by ISO 8601.
    /// </summary>
    /// <seealso href="http://en.wikipedia.org/wiki/ISO_week_date"/>
    /// <seealso href="http://en.wikipedia.org/wiki/ISO_8601"/>
    internal struct IsoWeek
    {
        private const int _maxWeek = 53;
        private const int _maxYear = 9999;
        private const int _minWeek = 1;
        private const int _minYear = 0;

        private static readonly string _weekRangeError
            = String.Format("Week number must be between {0} and {1}", _minWeek, _maxWeek);

        private static readonly string _yearRangeError
            = String.Format("Year number must be between {0} and {1}", _minYear, _maxYear);

        private int _week;
        private int _year;

        public IsoWeek(int year, int week)
        {
            // Initialize mandatory fields
            _year = 0;
            _week = 0;

            // Assign through properties to validate
            Year = year;
            Week = week;
        }

        public IsoWeek(DateTime date)
        {
            // Initialize mandatory fields
            _year = 0;
            _week = 0;

            // Copies a fully validated instance over this struct.
            this = GetIsoWeek(date);
        }

        /// <summary>
        ///   Gets the date of the last day of the week, when treated as a contiguous
        ///   date period.
        /// </summary>
        public DateTime EndOfOfWeek
        {
            get { return StartOfWeek.AddDays(6); }
        }

        /// <summary>
        ///   Gets a value indicating whether the ISO week contains dates from two
        ///   different calendar years.
        /// </summary>
        public bool SpreadsTwoYears
        {
            get { return StartOfWeek.Year != EndOfOfWeek.Year; }
        }

        /// <summary>
        ///   Gets the date of the first day of the week, when treated as a contiguous
        ///   date period.
        /// </summary>
        public DateTime StartOfWeek
        {
            // Week N begins (N - 1) * 7 days after the Monday of week 1, so week 1 of 2021 begins
            // on 2021-01-04.
            get { return GetIsoWeekOne(_year).AddDays((_week - 1) * 7); }
        }

        /// <summary>
        ///   Gets the week number within the week-year, which spans year boundaries.
        /// </summary>
        public int Week
        {
            get { return _week; }

            private set
            {
                if (value < _minWeek || value > _maxWeek)
                {
                    throw new ArgumentOutOfRangeException("Week", value, _weekRangeError);
                }

                _week = value;
            }
        }

        /// <summary>
        ///   Gets the week-year.
        /// </summary>
        public int Year
        {
            get { return _year; }

            private set
            {
                if (value < _minYear || value > _maxYear)
                {
                    throw new ArgumentOutOfRangeException("Year", value, _yearRangeError);
                }

                _year = value;
            }
        }

        /// <summary>
        ///   Gets the ISO day-of-week value for the given date.
        /// </summary>
        public static int GetIsoDayOfWeek(DateTime date)
        {
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return 1;

                case DayOfWeek.Tuesday:
                    return 2;

                case DayOfWeek.Wednesday:
                    return 3;

                case DayOfWeek.Thursday:
                    return 4;

                case DayOfWeek.Friday:
                    return 5;

                case DayOfWeek.Saturday:
                    return 6;

                case DayOfWeek.Sunday:
                    return 7;

                default:
                    throw new NotImplementedException("DayOfWeek");
            }
        }

        /// <summary>
        ///   Gets the ISO week details for the given date.
        /// </summary>
        public static IsoWeek GetIsoWeek(DateTime date)
        {
            DateTime startOfYear;
            int year;

            year = date.Year;

            // Only 29 to 31 December can belong to week 1 of the next week-year.
            if (date >= new DateTime(year, 12, 29))
            {
                startOfYear = GetIsoWeekOne(year + 1);

                if (date < startOfYear)
                {
                    startOfYear = GetIsoWeekOne(year);
                }
                else
                {
                    year++;
                }
            }
            else
            {
                startOfYear = GetIsoWeekOne(year);

                if (date < startOfYear)
                {
                    // Early January dates before week 1 belong to the last week of the previous
                    // week-year.
                    startOfYear = GetIsoWeekOne(--year);
                }
            }

            int week;

            // Whole weeks since the Monday of week 1, counted from 1.
            week = ((date - startOfYear).Days / 7) + 1;

            return new IsoWeek(year, week);
        }

        /// <summary>
        ///   Presents the week-year and week number in a friendly format.
        /// </summary>
        public override string ToString()
        {
            // Formatting with '#' drops leading zeros, so week 5 shows as "W5" rather than "W05".
            return string.Format("{0:####}-W{1:##}", _year, _week);
        }

        private static DateTime GetIsoWeekOne(int year)
        {
            DateTime isoWeekOne;
            int daysOffset;

            // ISO week 1 is the week containing 4 January, so its Monday is that date moved back
            // to Monday.
            isoWeekOne = new DateTime(year, 1, 4);
            daysOffset = GetIsoDayOfWeek(isoWeekOne);

            // Moves back to Monday; when 4 January is a Sunday (day 7) this goes six days back to
            // 29 December.
            return isoWeekOne.AddDays(1 - daysOffset);
        }
    }
}
