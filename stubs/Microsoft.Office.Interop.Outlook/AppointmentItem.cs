// Stand-in for Outlook's appointments, recurrence patterns, recipients and tasks
// (Microsoft.Office.Interop.Outlook): Outlook is a host program that can't be had here. Items are
// made by Items.Add; an appointment becomes recurring when its pattern is first asked for, as in
// Outlook (weekly on the start's weekday until the pattern is changed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class AppointmentItem
    {
        private RecurrencePattern m_pattern;

        internal AppointmentItem() { }

        public string EntryID { get; private set; } = Guid.NewGuid().ToString("N").ToUpperInvariant();

        public string MessageClass => "IPM.Appointment";

        public string Subject { get; set; }

        public string Body { get; set; }

        public string Location { get; set; }

        /// <summary>Category names separated by commas, as Outlook keeps them.</summary>
        public string Categories { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool AllDayEvent { get; set; }

        public Recipients Recipients { get; private set; } = new Recipients();

        public OlRecurrenceState RecurrenceState { get; private set; }

        public bool IsRecurring => RecurrenceState != OlRecurrenceState.olApptNotRecurring;

        public RecurrencePattern GetRecurrencePattern()
        {
            if (m_pattern == null)
            {
                m_pattern = new RecurrencePattern(this);
                RecurrenceState = OlRecurrenceState.olApptMaster;
            }
            return m_pattern;
        }

        internal AppointmentItem OccurrenceOn(DateTime date) => new AppointmentItem
        {
            EntryID = EntryID,
            Subject = Subject,
            Body = Body,
            Location = Location,
            Categories = Categories,
            AllDayEvent = AllDayEvent,
            Recipients = Recipients,
            Start = date.Date + Start.TimeOfDay,
            End = date.Date + Start.TimeOfDay + (End - Start),
            RecurrenceState = OlRecurrenceState.olApptOccurrence,
        };
    }

    public class RecurrencePattern
    {
        private readonly AppointmentItem m_master;

        internal RecurrencePattern(AppointmentItem master)
        {
            m_master = master;
            PatternStartDate = master.Start.Date;
            DayOfWeekMask = (OlDaysOfWeek)(1 << (int)master.Start.DayOfWeek);
            DayOfMonth = master.Start.Day;
            MonthOfYear = master.Start.Month;
        }

        public OlRecurrenceType RecurrenceType { get; set; } = OlRecurrenceType.olRecursWeekly;

        /// <summary>Days, weeks or months between occurrences (yearly patterns count months, 12 a year).</summary>
        public int Interval { get; set; } = 1;

        public OlDaysOfWeek DayOfWeekMask { get; set; }

        public int DayOfMonth { get; set; }

        public int MonthOfYear { get; set; }

        public DateTime PatternStartDate { get; set; }

        /// <summary>Outlook's "no end" is 12/31/4500.</summary>
        public DateTime PatternEndDate { get; set; } = new DateTime(4500, 12, 31);

        public AppointmentItem GetOccurrence(DateTime StartDate)
        {
            if (!OccursOn(StartDate.Date))
                throw new COMException("The appointment has no occurrence on " + StartDate.ToShortDateString() + ".");
            return m_master.OccurrenceOn(StartDate);
        }

        internal bool OccursOn(DateTime day)
        {
            DateTime first = PatternStartDate.Date;
            if (day < first || day > PatternEndDate.Date)
                return false;
            int months = (day.Year - first.Year) * 12 + day.Month - first.Month;
            int interval = Math.Max(1, Interval);
            switch (RecurrenceType)
            {
                case OlRecurrenceType.olRecursDaily:
                    return (day - first).Days % interval == 0;
                case OlRecurrenceType.olRecursWeekly:
                    int weeks = ((day - first).Days + (int)first.DayOfWeek) / 7;
                    return (DayOfWeekMask & (OlDaysOfWeek)(1 << (int)day.DayOfWeek)) != 0 && weeks % interval == 0;
                // A DayOfMonth that a month lacks, such as 31 in April, gives that month no
                // occurrence here. Outlook puts it on the month's last day instead.
                case OlRecurrenceType.olRecursMonthly:
                    return day.Day == DayOfMonth && months % interval == 0;
                // Every type other than daily, weekly and monthly lands here and is matched as a
                // yearly calendar date, including olRecursMonthNth and olRecursYearNth. Outlook
                // places those Nth patterns by week instance and weekday.
                default:
                    return day.Month == MonthOfYear && day.Day == DayOfMonth && months % interval == 0;
            }
        }
    }

    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> m_list = new List<Recipient>();

        internal Recipients() { }

        /// <summary>Name is an address, or "Display Name &lt;address&gt;".</summary>
        public Recipient Add(string Name)
        {
            int open = Name.IndexOf('<');
            var recipient = open < 0
                ? new Recipient { Name = Name, Address = Name }
                : new Recipient { Name = Name.Substring(0, open).Trim(), Address = Name.Substring(open + 1).TrimEnd('>', ' ') };
            m_list.Add(recipient);
            return recipient;
        }

        public IEnumerator GetEnumerator() => m_list.GetEnumerator();
    }

    public class Recipient
    {
        internal Recipient() { }

        public string Name { get; internal set; }

        public string Address { get; internal set; }
    }

    public class TaskItem
    {
        /// <summary>Outlook's "None" date.</summary>
        private static readonly DateTime s_none = new DateTime(4501, 1, 1);

        internal TaskItem() { }

        public string EntryID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();

        public string MessageClass => "IPM.Task";

        public string Subject { get; set; }

        public string Body { get; set; }

        public string Categories { get; set; }

        public DateTime StartDate { get; set; } = s_none;

        public DateTime DueDate { get; set; } = s_none;

        public bool Complete { get; set; }

        public DateTime DateCompleted { get; set; } = s_none;
    }
}
