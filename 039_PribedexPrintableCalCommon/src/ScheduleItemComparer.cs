/*
 * Orders schedule items for display through a static method shaped like a Comparison delegate, so
 * it can be passed to a sort. Initialize supplies the calendar collection whose order ranks
 * calendars. GroupByCalendarDataSource switches between two orderings. By default, items sort by
 * time, with calendar and then title breaking ties. With grouping on, items that share both start
 * and end dates are ordered by calendar first. Both settings are static and shared by every
 * caller, so they must be set before sorting.
 */
using System;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public static class ScheduleItemComparer
    {
        /// <summary>
        /// While this is null, calendars are ranked by an ordinal comparison of their CalendarName
        /// instead of by their position in the collection.
        /// </summary>
        private static ICalendarCollection _calendarCollection;

        public static bool GroupByCalendarDataSource { get; set; }

        /// <summary>
        /// Any exception inside, such as one from a null item, is swallowed and yields 0, so the
        /// items compare as equal instead of failing the sort.
        /// </summary>
        public static int Compare(IScheduleItem item1, IScheduleItem item2)
        {
            int retVal = 0;
            try
            {
                if (GroupByCalendarDataSource)
                {
                    // Same day means both the start dates and the end dates match. Items from 9:00
                    // to 17:00 and from 8:00 to 12:00 on one date qualify, but an item ending the
                    // next day does not.
                    if (item1.StartDateTime.Date == item2.StartDateTime.Date && item1.EndDateTime.Date == item2.EndDateTime.Date)
                    {
                        //Items are for the same day.  Order by calendar source, then time, then title
                        if (ReferenceEquals(_calendarCollection, null))
                        {
                            // Without a collection this grouping ignores times. Items with the
                            // same owner sort by title alone, and different owners sort by
                            // calendar name.
                            if (ReferenceEquals(item1.Owner, item2.Owner))
                            {
                                retVal = string.Compare(item1.Title, item2.Title, StringComparison.Ordinal);
                            }
                            else
                            {
                                retVal = string.Compare(item1.Owner.CalendarName, item2.Owner.CalendarName,
                                    StringComparison.Ordinal);
                            }
                        }
                        else
                        {
                            int x = _calendarCollection.IndexOf(item1.Owner);
                            int y = _calendarCollection.IndexOf(item2.Owner);
                            if (x == y)
                            {
                                // Within one calendar, the earlier start comes first, then the
                                // later end, then the title.
                                if (item1.StartDateTime != item2.StartDateTime)
                                {
                                    retVal = item1.StartDateTime.CompareTo(item2.StartDateTime);
                                }
                                else if (item1.EndDateTime != item2.EndDateTime)
                                {
                                    // The operands are swapped so that the longer item comes
                                    // first. For two 9:00 starts ending at 10:00 and 11:00, the
                                    // one ending at 11:00 sorts ahead.
                                    retVal = item2.EndDateTime.CompareTo(item1.EndDateTime);
                                }
                                else
                                {
                                    retVal = string.Compare(item1.Title, item2.Title, StringComparison.Ordinal);
                                }
                            }
                            else
                            {
                                //Order items based on calendar source order
                                retVal = x.CompareTo(y);
                            }
                        }
                    }
                    else
                    {
                        //Items are for different days then order by start time, then end time
                        if (item1.StartDateTime != item2.StartDateTime)
                        {
                            // Items on different days sort by time only. If the start and end both
                            // match, the result stays 0, and calendar and title are not consulted.
                            retVal = item1.StartDateTime.CompareTo(item2.StartDateTime);
                        }
                        else if (item1.EndDateTime != item2.EndDateTime)
                        {
                            retVal = item2.EndDateTime.CompareTo(item1.EndDateTime);
                        }
                    }
                }
                else
                {
                    // Without grouping, time decides first regardless of calendar. Calendar and
                    // then title only break ties between identical start and end times.
                    if (item1.StartDateTime != item2.StartDateTime)
                    {
                        retVal = item1.StartDateTime.CompareTo(item2.StartDateTime);
                    }
                    else if (item1.EndDateTime != item2.EndDateTime)
                    {
                        retVal = item2.EndDateTime.CompareTo(item1.EndDateTime);
                    }
                    else // ReSharper disable once PossibleUnintendedReferenceComparison
                        if (ReferenceEquals(_calendarCollection, null))
                        {
                            // ReSharper disable once PossibleUnintendedReferenceComparison
                            if (ReferenceEquals(item1.Owner, item2.Owner))
                            {
                                retVal = string.Compare(item1.Title, item2.Title, StringComparison.Ordinal);
                            }
                            else
                            {
                                retVal = string.Compare(item1.Owner.CalendarName, item2.Owner.CalendarName,
                                    StringComparison.Ordinal);
                            }
                        }
                        else
                        {
                            // Time ties are ranked by each owner's position in the collection,
                            // then by title.
                            int x = _calendarCollection.IndexOf(item1.Owner);
                            int y = _calendarCollection.IndexOf(item2.Owner);
                            if (x == y)
                            {
                                retVal = string.Compare(item1.Title, item2.Title, StringComparison.Ordinal);
                            }
                            else
                            {
                                //Order items based on calendar source order
                                retVal = x.CompareTo(y);
                            }
                        }
                }
            }
        catch { }
            // This is 0 both for true ties and for comparisons that threw.
            return retVal;
        }

        /// <summary>
        /// Passing null makes calendars rank by name instead.
        /// </summary>
        public static void Initialize(ICalendarCollection calendarCollection)
        {
            _calendarCollection = calendarCollection;
        }
    }
}
