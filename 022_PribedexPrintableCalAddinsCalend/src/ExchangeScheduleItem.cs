using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.WebServices.Data;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// An Exchange appointment, or an Exchange task, as a schedule item.
    /// </summary>
    public class ExchangeScheduleItem : ScheduleItem
    {
        /// <summary>
        /// recurringMasters holds the series the source bound (keyed by ChangeKey) when occurrence
        /// numbers are shown; a found occurrence carries no number within its series, so
        /// OccurrenceNumber stays unset.
        /// </summary>
        public ExchangeScheduleItem(ICalendarSource owner, Appointment appointment, Dictionary<string, Appointment> recurringMasters) : base(owner)
        {
            ItemType = ScheduleItemType.Event;
            ID = appointment.Id.UniqueId;
            Title = appointment.Subject ?? "";
            // The body may be HTML; Description converts it to text.
            Description = appointment.Body?.Text;
            Location = appointment.Location ?? "";
            Categories = appointment.Categories.ToList();
            IsAllDay = appointment.IsAllDay;
            IsRecurring = appointment.IsRecurring;

            if (IsAllDay)
            {
                // All-day end is inclusive: 23:59:59 of the last day.
                StartDateTime = appointment.Start.Date;
                EndDateTime = appointment.Start.Date + (appointment.End - appointment.Start) - new TimeSpan(0, 0, 1);
            }
            else
            {
                StartDateTime = appointment.Start;
                EndDateTime = appointment.End;
            }

            foreach (Attendee attendee in appointment.RequiredAttendees.Concat(appointment.OptionalAttendees))
            {
                MeetingAttendees.Add(new MeetingAttendee(attendee.Name, attendee.Address));
            }

            InitializeAppearance();
            ResolveAllDayFlag();
        }

        /// <summary>
        /// A task as an all-day item from its start date to its due date (either one alone gives a
        /// single day; with neither, both ends are MinValue).
        /// </summary>
        public ExchangeScheduleItem(ICalendarSource owner, Task task) : base(owner)
        {
            ItemType = ScheduleItemType.Task;
            ID = task.Id.UniqueId;
            Title = task.Subject ?? "";
            Description = task.Body?.Text;
            Categories = task.Categories.ToList();
            IsRecurring = task.IsRecurring;
            IsCompleted = task.Status == TaskStatus.Completed;
            IsAllDay = true;

            DateTime? start = task.StartDate ?? task.DueDate;
            DateTime? due = task.DueDate ?? task.StartDate;
            if (start.HasValue)
            {
                StartDateTime = start.Value.Date;
                EndDateTime = due.Value.Date.AddDays(1).AddSeconds(-1);
            }
            else
            {
                StartDateTime = DateTime.MinValue;
                EndDateTime = DateTime.MinValue;
            }

            InitializeAppearance();
        }
    }
}
