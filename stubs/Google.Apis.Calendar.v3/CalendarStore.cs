// The Google Calendar stand-in's own set-up API (not part of the Calendar v3 client): Google can't be
// reached here, so a test or host fills in-memory calendars, events and colours per account (the user
// id a UserCredential was signed in under). CalendarService answers from them.
using System;
using System.Collections.Generic;
using Google.Apis.Calendar.v3.Data;

namespace Google.Apis.Calendar.v3
{
    public sealed class CalendarStore
    {
        private static readonly Dictionary<string, CalendarStore> _accounts = new Dictionary<string, CalendarStore>();
        private readonly List<CalendarListEntry> _calendars = new List<CalendarListEntry>();
        private readonly Dictionary<string, List<Event>> _events = new Dictionary<string, List<Event>>();

        /// <summary>The account's store, made empty the first time it is asked for.</summary>
        public static CalendarStore For(string account)
        {
            lock (_accounts)
            {
                if (!_accounts.TryGetValue(account, out CalendarStore store))
                    _accounts.Add(account, store = new CalendarStore());
                return store;
            }
        }

        /// <summary>Forgets every account's store.</summary>
        public static void Clear()
        {
            lock (_accounts)
                _accounts.Clear();
        }

        /// <summary>What Colors.Get answers.</summary>
        public Colors Colors { get; set; } = new Colors();

        /// <summary>Adds a calendar to the account's calendar list (an id is made if it has none).</summary>
        public CalendarListEntry AddCalendar(CalendarListEntry entry)
        {
            entry.Id = entry.Id ?? Guid.NewGuid().ToString("N") + "@group.calendar.google.com";
            lock (_accounts)
            {
                _calendars.Add(entry);
                _events.Add(entry.Id, new List<Event>());
            }
            return entry;
        }

        /// <summary>Adds an event (an id is made if it has none) to a calendar added before.</summary>
        public Event AddEvent(string calendarId, Event calendarEvent)
        {
            calendarEvent.Id = calendarEvent.Id ?? Guid.NewGuid().ToString("N");
            lock (_accounts)
                _events[calendarId].Add(calendarEvent);
            return calendarEvent;
        }

        internal List<CalendarListEntry> Calendars()
        {
            lock (_accounts)
                return new List<CalendarListEntry>(_calendars);
        }

        internal List<Event> EventsOf(string calendarId)
        {
            lock (_accounts)
                return _events.TryGetValue(calendarId, out List<Event> events) ? new List<Event>(events) : null;
        }
    }
}
