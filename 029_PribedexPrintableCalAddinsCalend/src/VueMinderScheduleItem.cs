/*
 * Converts one Infragistics Appointment into a ScheduleItem owned by the given calendar source.
 * The constructor copies text and times, normalizes unset dates and midnight end times, and builds
 * an ID that differs per recurring occurrence. It then reads event, task or note data from the
 * appointment's Tag for completion, categories and meeting attendees. Next it picks Appearance
 * from the owner's ColorMode, and ResolveAllDayFlag runs last, after every field it may read has
 * been set.
 */
using System;
using System.Drawing;
using System.Linq;
using Infragistics.Win.UltraWinSchedule;
using Pribedex.Applications.Vueminder.Data;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Font = System.Drawing.Font;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    public class VueMinderScheduleItem : ScheduleItem
    {

        public VueMinderScheduleItem(ICalendarSource owner, Appointment vmAppointment) : base(owner)
        {
            // Null for any other source type; the ColorMode switch then matches no case and
            // Appearance stays null.
            var vueMinderCalendar = owner as VueMinderSource;

            // GENERAL PROPERTIES

            Description = vmAppointment.Description;

            // Year 1 marks an unset DateTime, and any such value is forced to exactly
            // DateTime.MinValue. Example: 0001-01-01 10:00 becomes MinValue, so the MinValue test
            // below treats it as unset.
            if (vmAppointment.StartDateTime.Year > 1)
                StartDateTime = vmAppointment.StartDateTime;
            else
                StartDateTime = DateTime.MinValue;

            if (vmAppointment.EndDateTime.Year > 1)
                EndDateTime = vmAppointment.EndDateTime;
            else
                EndDateTime = DateTime.MinValue;

            IsAllDay = vmAppointment.AllDayEvent;
            IsRecurring = vmAppointment.RecurringAppointmentRoot != null;
            Location = vmAppointment.Location;
            Title = vmAppointment.Subject;

            // NON ALL-DAY EVENTS
            //
            // Non all-day events that end exactly at midnight are moved back one second, so
            // that they end on the previous day.

            if (!IsAllDay)
            {
                // Example: 09:00 to 00:00:00 the next day becomes 09:00 to 23:59:59 on the start
                // day. Unset ends and zero-length items at midnight are left unchanged.
                if (EndDateTime.TimeOfDay.TotalSeconds == 0
                    && EndDateTime != DateTime.MinValue
                    && StartDateTime != EndDateTime)
                    EndDateTime = EndDateTime.AddSeconds(-1);
            }

            // ID
            //
            // For a recurring event instance, the ticks of the original start date are appended
            // to the ID, so that the ID is unique for each occurrence.

            if (vmAppointment.RecurringAppointmentRoot != null)
                ID = VueMinderUtils.GetId(vmAppointment) + "_" + vmAppointment.OriginalStartDateTime.Ticks;
            else
                ID = VueMinderUtils.GetId(vmAppointment);

            // EVENT/TASK/NOTE SPECIFIC

            switch (vmAppointment.Tag)
            {
                // Only these three tag types set ItemType, completion and categories; any other
                // tag leaves them at the base class values. Blank category names are dropped in
                // every case.
                case SerializableEventData eventData:

                    var eData = eventData.Data;

                    IsCompleted = eData.Completed;
                    ItemType = ScheduleItemType.Event;

                    Categories = eData.Categories
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .ToList();

                    // Only recurring instances get an occurrence number; others keep the base
                    // value.
                    if (vmAppointment.RecurringAppointmentRoot != null)
                        OccurrenceNumber = CalendarUtils.GetOccurrenceNumber(vmAppointment,
                            eData.StartOccurrenceNumber);

                    // The organizer is added first, then required and optional attendees whose
                    // email is not yet present, then distribution lists by name with an empty
                    // email. Example: an organizer also listed as required appears once, under the
                    // organizer's name. The checks use string !=, so A@x and a@x are both kept.
                    if (eData.MeetingRequest != null)
                    {
                        if (!string.IsNullOrWhiteSpace(eData.MeetingRequest.OrganizerEmail))
                            MeetingAttendees.Add(new Common.MeetingAttendee(eData.MeetingRequest.OrganizerName,
                                eData.MeetingRequest.OrganizerEmail));

                        foreach (var attendee in eData.MeetingRequest.RequiredAttendees)
                            if (MeetingAttendees.All(x => x.EmailAddress != attendee.EmailAddress))
                                MeetingAttendees.Add(new Common.MeetingAttendee(attendee.Name,
                                    attendee.EmailAddress));

                        foreach (var attendee in eData.MeetingRequest.OptionalAttendees)
                            if (MeetingAttendees.All(x => x.EmailAddress != attendee.EmailAddress))
                                MeetingAttendees.Add(new Common.MeetingAttendee(attendee.Name,
                                    attendee.EmailAddress));

                        foreach (var distributionList in eData.MeetingRequest.RequiredDistributionLists)
                            if (MeetingAttendees.All(x => x.Name != distributionList))
                                MeetingAttendees.Add(new Common.MeetingAttendee(distributionList, string.Empty));

                        foreach (var distributionList in eData.MeetingRequest.OptionalDistributionLists)
                            if (MeetingAttendees.All(x => x.Name != distributionList))
                                MeetingAttendees.Add(new Common.MeetingAttendee(distributionList, string.Empty));
                    }

                    break;

                case SerializableTaskData taskData:

                    var tData = taskData.Data;

                    IsCompleted = tData.Completed;
                    ItemType = ScheduleItemType.Task;

                    Categories = tData.Categories
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .ToList();

                    break;

                // Notes set no completion state, so IsCompleted keeps the base value.
                case SerializableNoteData noteData:

                    var nData = noteData.Data;

                    ItemType = ScheduleItemType.Note;

                    Categories = nData.Categories
                        .Where(x => !string.IsNullOrWhiteSpace(x))
                        .ToList();
                    break;
            }

            // COLOR

            Appearance = null;
            switch (vueMinderCalendar?.ColorMode)
            {
                case ColorModeType.CalendarDataSourceColor:
                    // Every item uses the calendar-wide item appearance of its owner.
                    Appearance = owner.ItemAppearance;
                    break;

                case ColorModeType.CustomCategoryColor:
                    // Only the first category is looked up, matched case-insensitively by name
                    // against the shared category collection; no match leaves Appearance null, and
                    // a match also records the category name as its Source.
                    if (Categories.Count > 0)
                    {
                        var category = Pribedex.PrintableCal.Common.Categories.Collection.FirstOrDefault(x => x.Name.Equals(Categories[0], StringComparison.CurrentCultureIgnoreCase));
                        if (category != null)
                        {
                            Appearance = category.Appearance;
                            Appearance.Source = category.Name;
                        }
                    }
                    break;

                case ColorModeType.VueMinderColor:
                    // Items without their own appearance stay null in this mode.
                    if (vmAppointment.HasAppearance)
                        Appearance = VueMinderUtils.AppearanceSettingsFromAppearance(vmAppointment.Appearance);
                    break;

            }

            // ALL DAY RESOLUTION

            ResolveAllDayFlag();
        }
    }
}
