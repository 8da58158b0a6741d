/*
 * Converts one Outlook AppointmentItem into a ScheduleItem. It copies the categories, description,
 * all-day and recurrence flags, times, id, location, attendees and title. Failures while reading
 * the body or recipients are swallowed, leaving those fields unset or partly filled. For all-day
 * items, the end time is turned into the last second of the final day. ResolveAllDayFlag runs
 * last, after every field has been set.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;

public class OutlookScheduleItem : ScheduleItem
{

    public OutlookScheduleItem(ICalendarSource owner, AppointmentItem outlookAppointment) : base(owner)
    {
        if (outlookAppointment.Categories is not null)
        {
            // Splits on commas, trims each entry and drops blanks. Example: "Red, Blue,,  " gives
            // ["Red", "Blue"].
            Categories = outlookAppointment.Categories.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
        }


        var htmlConverter = new HtmlToText();
        try
        {
            if (!string.IsNullOrEmpty(outlookAppointment.Body))
            {
                var bodyTemp = outlookAppointment.Body;
                // CRLF pairs are removed before HTML-to-text conversion; any exception here leaves
                // Description unset.
                bodyTemp = bodyTemp.Replace("\r\n", "");
                Description = htmlConverter.ConvertHtml(bodyTemp);
            }


        }
        catch
        {
        }





        IsAllDay = outlookAppointment.AllDayEvent;
        // True for a series master, and also for a single occurrence or exception of a series.
        IsRecurring = outlookAppointment.IsRecurring ||
                      outlookAppointment.RecurrenceState == OlRecurrenceState.olApptOccurrence ||
                      outlookAppointment.RecurrenceState == OlRecurrenceState.olApptException;

        if (IsAllDay)
        {
            StartDateTime = outlookAppointment.Start.Date;
            // End is the start date plus the duration, minus one second. A one-day event on day D
            // (24 h) ends at D 23:59:59; a two-day event ends at D+1 23:59:59.
            EndDateTime = outlookAppointment.Start.Date + (outlookAppointment.End - outlookAppointment.Start) - new TimeSpan(0, 0, 1);
        }
        else
        {
            StartDateTime = outlookAppointment.Start;
            EndDateTime = outlookAppointment.End;
        }

        ID = outlookAppointment.EntryID;
        ItemType = ScheduleItemType.Event;
        Location = outlookAppointment.Location ?? "";


        try
        {
            // An exception partway through keeps the attendees already added and skips the rest.
            var recipients = outlookAppointment.Recipients;
            if (recipients is not null)
            {
                foreach (Recipient recipient in recipients)
                {
                    var attendee = new MeetingAttendee(recipient.Name, recipient.Address);
                    MeetingAttendees.Add(attendee);

                    // Each recipient COM object is released right after being copied.
                    if (Marshal.IsComObject(recipient)) Marshal.ReleaseComObject(recipient);
                }

                if (Marshal.IsComObject(recipients)) Marshal.ReleaseComObject(recipients);
            }



        }
        catch
        {
        }

        Title = outlookAppointment.Subject ?? "";
        ResolveAllDayFlag();

    }
}
