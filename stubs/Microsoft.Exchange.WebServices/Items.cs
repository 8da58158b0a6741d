// Stand-in for the items of Exchange Web Services (Microsoft.Exchange.WebServices.Data): Item,
// Appointment, Task and what they carry. The client library isn't served and a server can't be had
// here: items live in a StandInExchangeServer's folders; a recurring appointment is expanded into its
// occurrences for a CalendarView, as the server does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum AppointmentType
    {
        Single,
        Occurrence,
        Exception,
        RecurringMaster
    }

    public enum TaskStatus
    {
        NotStarted,
        InProgress,
        Completed,
        WaitingOnOthers,
        Deferred
    }

    public enum BodyType
    {
        HTML,
        Text
    }

    public sealed class ItemId
    {
        public ItemId(string uniqueId, string changeKey = null)
        {
            UniqueId = uniqueId;
            ChangeKey = changeKey;
        }

        public string UniqueId { get; }

        public string ChangeKey { get; }
    }

    public sealed class MessageBody
    {
        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        public BodyType BodyType { get; set; }

        public string Text { get; set; }

        public static implicit operator string(MessageBody body) => body?.Text;

        public static implicit operator MessageBody(string text) => new MessageBody(BodyType.HTML, text);

        public override string ToString() => Text;
    }

    public sealed class StringList : List<string>
    {
    }

    public sealed class Attendee
    {
        public Attendee(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; set; }

        public string Address { get; set; }
    }

    public sealed class AttendeeCollection : List<Attendee>
    {
        public Attendee Add(string name, string smtpAddress)
        {
            var attendee = new Attendee(name, smtpAddress);
            Add(attendee);
            return attendee;
        }
    }

    public class Item
    {
        /// <summary>A new, unsaved item; store it with Folder.AddItem.</summary>
        public Item()
        {
            // Unlike EWS, where a new item has no id until it is saved, this stub gives each item
            // a random 32-character id and an 8-character change key as it is built, so the item
            // can be found as soon as AddItem stores it.
            Id = new ItemId(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N").Substring(0, 8));
        }

        public ExchangeService Service { get; private set; }

        public ItemId Id { get; protected set; }

        public FolderId ParentFolderId { get; internal set; }

        public string Subject { get; set; }

        public MessageBody Body { get; set; } = new MessageBody(BodyType.Text, "");

        public StringList Categories { get; set; } = new StringList();

        /// <summary>Loads the properties again; the in-memory item always carries them, so this signs in and checks the folder.</summary>
        public void Load(PropertySet propertySet)
        {
            Service.Resolve(ParentFolderId);
        }

        internal T BoundTo<T>(ExchangeService service) where T : Item
        {
            var bound = (T)MemberwiseClone();
            bound.Service = service;
            return bound;
        }
    }

    public class Appointment : Item
    {
        private bool _isOccurrence;

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool IsAllDay { get; set; }

        public string Location { get; set; }

        /// <summary>Set on a series; an occurrence found through a CalendarView carries none.</summary>
        public Recurrence Recurrence { get; set; }

        public AttendeeCollection RequiredAttendees { get; } = new AttendeeCollection();

        public AttendeeCollection OptionalAttendees { get; } = new AttendeeCollection();

        /// <summary>
        /// EWS also reports Exception for a changed occurrence; this stub never does: an occurrence
        /// made by Expand is Occurrence, a series is RecurringMaster, and anything else is Single.
        /// </summary>
        public AppointmentType AppointmentType =>
            _isOccurrence ? AppointmentType.Occurrence : Recurrence != null ? AppointmentType.RecurringMaster : AppointmentType.Single;

        public bool IsRecurring => AppointmentType != AppointmentType.Single;

        public static Appointment BindToRecurringMaster(ExchangeService service, ItemId occurrenceId)
        {
            return service.ResolveRecurringMaster(occurrenceId);
        }

        /// <summary>This appointment, or this series' occurrences, where they overlap [from, to].</summary>
        internal IEnumerable<Appointment> Expand(DateTime from, DateTime to)
        {
            if (Recurrence == null)
            {
                if (Overlaps(Start, End, from, to))
                    yield return this;
                yield break;
            }

            TimeSpan duration = End - Start;
            int number = 0;
            foreach (DateTime day in Recurrence.OccurrenceDates())
            {
                number++;
                DateTime start = day.Date + Start.TimeOfDay;
                if (start > to)
                    yield break;
                if (!Overlaps(start, start + duration, from, to))
                    continue;

                var occurrence = (Appointment)MemberwiseClone();
                occurrence._isOccurrence = true;
                occurrence.Recurrence = null;
                // EWS ids are opaque; here an occurrence's id is its series' id, a '#' and its
                // number counted from the series' first occurrence (the third gives "id#3"), and
                // ResolveRecurringMaster splits it at '#'.
                occurrence.Id = new ItemId(Id.UniqueId + "#" + number, Id.ChangeKey + "#" + number);
                occurrence.Start = start;
                occurrence.End = start + duration;
                yield return occurrence;
            }
        }

        private static bool Overlaps(DateTime start, DateTime end, DateTime from, DateTime to)
        {
            return start == end ? start >= from && start <= to : start < to && end > from;
        }
    }

    public class Task : Item
    {
        public DateTime? StartDate { get; set; }

        public DateTime? DueDate { get; set; }

        public DateTime? CompleteDate { get; set; }

        public TaskStatus Status { get; set; }

        public bool IsComplete => Status == TaskStatus.Completed;

        public Recurrence Recurrence { get; set; }

        public bool IsRecurring => Recurrence != null;
    }

    public sealed class ItemView
    {
        /// <summary>
        /// EWS rejects a page size below one with an ArgumentException; this stub takes any value.
        /// </summary>
        public ItemView(int pageSize)
        {
            PageSize = pageSize;
        }

        public int PageSize { get; set; }

        public int Offset { get; set; }

        /// <summary>Which properties to return; the in-memory answers always carry them all.</summary>
        public PropertySet PropertySet { get; set; }
    }

    public sealed class CalendarView
    {
        public CalendarView(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public PropertySet PropertySet { get; set; }
    }

    public sealed class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        private FindItemsResults(IList<TItem> all, int offset, int pageSize)
        {
            Items = new Collection<TItem>(all.Skip(offset).Take(pageSize).ToList());
            TotalCount = all.Count;
            MoreAvailable = offset + Items.Count < all.Count;
            NextPageOffset = MoreAvailable ? offset + Items.Count : (int?)null;
        }

        internal static FindItemsResults<TItem> Page(IEnumerable<TItem> all, int offset, int pageSize)
        {
            return new FindItemsResults<TItem>(all.ToList(), offset, pageSize);
        }

        public Collection<TItem> Items { get; }

        public bool MoreAvailable { get; }

        public int? NextPageOffset { get; }

        public int TotalCount { get; }

        public IEnumerator<TItem> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
