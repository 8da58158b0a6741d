// Stand-in for the data classes of the Google Calendar API v3 client (Google.Apis.Calendar.v3.Data):
// that client package isn't served here; these carry what the service's answers hold, shaped as the
// callers read them.
using System.Collections.Generic;

namespace Google.Apis.Calendar.v3.Data
{
    public class CalendarList
    {
        public IList<CalendarListEntry> Items { get; set; }
    }

    public class CalendarListEntry
    {
        public string Id { get; set; }

        public string Summary { get; set; }

        /// <summary>"owner", "writer", "reader" or "freeBusyReader".</summary>
        public string AccessRole { get; set; }

        /// <summary>A key of Colors.Calendar.</summary>
        public string ColorId { get; set; }

        /// <summary>"#rrggbb".</summary>
        public string BackgroundColor { get; set; }
    }

    public class ColorDefinition
    {
        public string Background { get; set; }

        public string Foreground { get; set; }
    }

    public class Colors
    {
        public IDictionary<string, ColorDefinition> Calendar { get; set; } = new Dictionary<string, ColorDefinition>();

        /// <summary>The event colours (the API's "event" field).</summary>
        public IDictionary<string, ColorDefinition> Event__ { get; set; } = new Dictionary<string, ColorDefinition>();
    }

    public class Events
    {
        public IList<Event> Items { get; set; }

        public string NextPageToken { get; set; }
    }

    public class Event
    {
        public string Id { get; set; }

        public string Summary { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        /// <summary>"confirmed", "tentative" or "cancelled".</summary>
        public string Status { get; set; }

        /// <summary>A key of Colors.Event__.</summary>
        public string ColorId { get; set; }

        public EventDateTime Start { get; set; }

        /// <summary>Exclusive: an all-day event ends on the day after its last day.</summary>
        public EventDateTime End { get; set; }

        /// <summary>RRULE lines of a recurring event; null on an instance.</summary>
        public IList<string> Recurrence { get; set; }

        /// <summary>On an instance of a recurring event: the event's id.</summary>
        public string RecurringEventId { get; set; }

        public IList<EventAttendee> Attendees { get; set; }

        internal Event Copy() => (Event)MemberwiseClone();
    }

    public class EventDateTime
    {
        /// <summary>All-day: "yyyy-MM-dd".</summary>
        public string Date { get; set; }

        public System.DateTime? DateTime { get; set; }
    }

    public class EventAttendee
    {
        public string DisplayName { get; set; }

        public string Email { get; set; }
    }
}
