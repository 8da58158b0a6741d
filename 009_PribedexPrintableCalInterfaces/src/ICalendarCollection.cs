using System;
using System.Collections.Generic;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a collection of calendars.
    /// </summary>
    public interface ICalendarCollection : IList<ICalendarSource>, IDisposable
    {
        /// <summary>
        /// Occurs when a calendar is added to the collection.
        /// </summary>
        event CalendarEventHandler CalendarAdded;

        /// <summary>
        /// Occurs when a calendar is removed from the collection.
        /// </summary>
        event CalendarEventHandler CalendarRemoved;

        /// <summary>
        /// Occurs when a calendar is updated.
        /// </summary>
        event CalendarEventHandler CalendarUpdated;

        /// <summary>
        /// Gets the items without specified dates on all the calendars in the collection.
        /// </summary>
        List<IScheduleItem> ItemsWithoutDates { get; }

        /// <summary>
        /// Gets the selected calendars in the collection.
        /// </summary>
        List<ICalendarSource> SelectedCalendars { get; }

        /// <summary>
        /// Gets an item within a time span from all calendars in the collection.
        /// </summary>
        /// <param name="start">The start of the time span.</param>
        /// <param name="end">The end of the time span.</param>
        /// <param name="includeTimedItems">Include schedule items with a start time that have a duration of at least 1 minute but less than 1 day.</param>
        /// <param name="includeAllDayItems">Include schedule items that have an IsAllDay property equal to true.</param>
        /// <param name="includeMultiDayItems">Include schedule items that have a start time that is less than 1 day but has a duration of at least 1 day.</param>
        /// <param name="includeOverdueTasks">Include schedule items that are tasks which extend past the end time of the time span.</param>
        /// <returns>The selected schedule items.</returns>
        List<IScheduleItem> GetItemsInRange(DateTime start, DateTime end, bool includeTimedItems = true, bool includeAllDayItems = true, bool includeMultiDayItems = true, bool includeOverdueTasks = false);

        /// <summary>
        /// Gets an item as a page from a calendar within a time span.
        /// </summary>
        /// <param name="calendar">The calendar source.</param>
        /// <param name="start">The start of the time span.</param>
        /// <param name="end">The end of the time span.</param>
        /// <param name="includeTimedItems">Include schedule items with a start time that have a duration of at least 1 minute but less than 1 day.</param>
        /// <param name="includeAllDayItems">Include schedule items that have an IsAllDay property equal to true.</param>
        /// <param name="includeMultiDayItems">Include schedule items that have a start time that is less than 1 day but has a duration of at least 1 day.</param>
        /// <param name="includeOverdueTasks">Include schedule items that are tasks which extend past the end time of the time span.</param>
        /// <returns>The selected schedule items.</returns>
        List<IScheduleItem> GetItemsInRange(ICalendarSource calendar, DateTime start, DateTime end, bool includeTimedItems = true, bool includeAllDayItems = true, bool includeMultiDayItems = true, bool includeOverdueTasks = false);

        /// <summary>
        /// Gets the calendar associated with the specified ID.
        /// </summary>
        ICalendarSource GetCalendar(string calendarId);

        /// <summary>
        /// Initializes each calendar in the collection.
        /// </summary>
        /// <param name="startRange">The beginning of the time span.</param>
        /// <param name="endRange">The end of the time span.</param>
        /// <param name="status">The status object in which to report progress and status.</param>
        void Initialize(DateTime startRange, DateTime endRange, IStatus status);

        /// <summary>
        /// Reorders the calendars in the collection.
        /// </summary>
        /// <param name="updatedCalendarOrder">A list of calendars in the new order they should appear.</param>
        void Reorder(IList<ICalendarSource> updatedCalendarOrder);
    }
}
