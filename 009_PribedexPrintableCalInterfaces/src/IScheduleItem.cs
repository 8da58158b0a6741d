using System;
using System.Collections.Generic;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents an item on a schedule.
    /// </summary>
    public interface IScheduleItem : IComparable
    {
        /// <summary>
        /// Gets the ID of the item (as assigned by the schedule source).
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        ScheduleItemType ItemType { get; set; }

        /// <summary>
        /// Gets the list of meeting attendees for the item.
        /// </summary>
        IList<IMeetingAttendee> MeetingAttendees { get; }

        /// <summary>
        /// Gets the owner of the item.
        /// </summary>
        ICalendarSource Owner { get; }

        /// <summary>
        /// Gets or sets the occurrence number of the item (used for recurring items).
        /// </summary>
        int? OccurrenceNumber { get; set; }

        /// <summary>
        /// Gets or sets timezone that the item is located when displayed.
        /// </summary>
        string TimeZone { get; set; }

        /// <summary>
        /// Gets the start date and time of the item.
        /// </summary>
        DateTime StartDateTime { get; }

        /// <summary>
        /// Gets the end date and time of the item.
        /// </summary>
        DateTime EndDateTime { get; }

        /// <summary>
        /// Gets a value indicating if the item is all day (i.e. the start date is
        /// concerend but the time desgination isn't).
        /// </summary>
        bool IsAllDay { get; }

        /// <summary>
        /// Gets a value indicating if the item as complete/done.
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        /// Gets a valule indicating if the item is recurring.
        /// </summary>
        bool IsRecurring { get; }

        /// <summary>
        /// Gets the title for the item.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Gets the description for the item (typically brief).
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the location of the item.
        /// </summary>
        string Location { get; set; }

        /// <summary>
        /// Gets or sets the appearance information for the item.
        /// </summary>
        IAppearance Appearance { get; set; }

        /// <summary>
        /// Obsolete. Use the Appearance property.
        /// </summary>
        [Obsolete("Use the Appearance property instead.")]
        IAppearance CustomAppearance { get; set; }

        /// <summary>
        /// Gets the list of categories assigned to the item.
        /// </summary>
        List<string> Categories { get; }
    }
}
