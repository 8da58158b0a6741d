// Stand-in for the resources and requests of the Google Calendar API v3 client (Google.Apis.Calendar.v3):
// that client package isn't served and Google can't be reached here. Execute answers from the signed-in
// account's CalendarStore the way the API does: the calendar list, the colours, and a calendar's events
// filtered by time range and status, recurring events expanded into instances when SingleEvents is set,
// paged by MaxResults and PageToken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Google.Apis.Calendar.v3.Data;

namespace Google.Apis.Calendar.v3
{
    public class CalendarListResource
    {
        private readonly CalendarService _service;

        internal CalendarListResource(CalendarService service)
        {
            _service = service;
        }

        public virtual ListRequest List() => new ListRequest(_service);

        public class ListRequest
        {
            private readonly CalendarService _service;

            internal ListRequest(CalendarService service)
            {
                _service = service;
            }

            public virtual CalendarList Execute() => new CalendarList { Items = _service.Store.Calendars() };
        }
    }

    public class ColorsResource
    {
        private readonly CalendarService _service;

        internal ColorsResource(CalendarService service)
        {
            _service = service;
        }

        public virtual GetRequest Get() => new GetRequest(_service);

        public class GetRequest
        {
            private readonly CalendarService _service;

            internal GetRequest(CalendarService service)
            {
                _service = service;
            }

            public virtual Colors Execute() => _service.Store.Colors;
        }
    }

    public class EventsResource
    {
        private readonly CalendarService _service;

        internal EventsResource(CalendarService service)
        {
            _service = service;
        }

        public virtual ListRequest List(string calendarId) => new ListRequest(_service, calendarId);

        public class ListRequest
        {
            /// <summary>How many instances of an endless series are made when TimeMax is not set.</summary>
            private const int OpenSeriesLimit = 730;

            private readonly CalendarService _service;

            internal ListRequest(CalendarService service, string calendarId)
            {
                _service = service;
                CalendarId = calendarId;
            }

            public virtual string CalendarId { get; }

            /// <summary>Lower bound (exclusive) for an event's end.</summary>
            public virtual DateTime? TimeMin { get; set; }

            /// <summary>Upper bound (exclusive) for an event's start.</summary>
            public virtual DateTime? TimeMax { get; set; }

            /// <summary>Whether recurring events are returned as their instances.</summary>
            public virtual bool? SingleEvents { get; set; }

            /// <summary>Whether cancelled events are returned.</summary>
            public virtual bool? ShowDeleted { get; set; }

            /// <summary>The store holds no hidden invitations; accepted as the API does.</summary>
            public virtual bool? ShowHiddenInvitations { get; set; }

            /// <summary>Events per page: 250 unless set, at most 2500.</summary>
            public virtual int? MaxResults { get; set; }

            public virtual string PageToken { get; set; }

            public virtual Events Execute()
            {
                List<Event> events = _service.Store.EventsOf(CalendarId);
                if (events == null)
                    throw new GoogleApiException(_service.Name, "Not Found") { HttpStatusCode = HttpStatusCode.NotFound };
                if (!int.TryParse(PageToken ?? "0", out int offset) || offset < 0)
                    throw new GoogleApiException(_service.Name, "Invalid page token value.") { HttpStatusCode = HttpStatusCode.BadRequest };

                var found = new List<Event>();
                foreach (Event e in events.Where(e => e.Status != "cancelled" || ShowDeleted == true))
                {
                    List<Event> inRange = Instances(e).Where(i => (TimeMin == null || When(i.End) > Local(TimeMin.Value)) &&
                                                                  (TimeMax == null || When(i.Start) < Local(TimeMax.Value))).ToList();
                    if (SingleEvents == true)
                        found.AddRange(inRange);
                    else if (inRange.Count > 0)
                        found.Add(e);
                }

                int pageSize = Math.Min(MaxResults ?? 250, 2500);
                List<Event> page = found.OrderBy(e => When(e.Start)).Skip(offset).Take(pageSize).ToList();
                bool more = offset + page.Count < found.Count;
                return new Events { Items = page, NextPageToken = more ? (offset + page.Count).ToString(CultureInfo.InvariantCulture) : null };
            }

            /// <summary>The event itself, or a recurring event's instances up to TimeMax.</summary>
            private IEnumerable<Event> Instances(Event e)
            {
                if (e.Recurrence == null || e.Recurrence.Count == 0)
                    return new[] { e };

                DateTime first = When(e.Start);
                TimeSpan length = When(e.End) - first;
                bool allDay = e.Start.DateTime == null;
                IEnumerable<DateTime> starts = RecurrenceRule.Starts(first, e.Recurrence);
                starts = TimeMax == null ? starts.Take(OpenSeriesLimit) : starts.TakeWhile(s => s < Local(TimeMax.Value));
                return starts.Select(start =>
                {
                    Event instance = e.Copy();
                    instance.Recurrence = null;
                    instance.RecurringEventId = e.Id;
                    instance.Id = e.Id + "_" + (allDay ? start.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
                        : start.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture));
                    instance.Start = Stamp(start, allDay);
                    instance.End = Stamp(start + length, allDay);
                    return instance;
                });
            }

            private static EventDateTime Stamp(DateTime time, bool allDay)
            {
                return allDay ? new EventDateTime { Date = time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) }
                    : new EventDateTime { DateTime = time };
            }

            private static DateTime When(EventDateTime time)
            {
                return time.DateTime.HasValue ? Local(time.DateTime.Value)
                    : DateTime.ParseExact(time.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            private static DateTime Local(DateTime time)
            {
                return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
            }
        }
    }
}
