// Stand-in for Infragistics' schedule data (Infragistics.Win.UltraWinSchedule): the library can't
// be had here. UltraCalendarInfo holds owners (calendars) and appointments (with recurrences and
// their variances), the active day and selection; Save writes that data to a file with .NET
// binary serialization and Load reads it back (owners, appointments or both).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinSchedule
{
    [Flags]
    public enum CalendarInfoCategories { Appointments = 1, Owners = 2, All = 3 }
    public enum RecurrencePatternFrequency { Daily, Weekly, Monthly, Yearly }

    [Serializable]
    public class Owner
    {
        internal Owner(string key, string name) { Key = key; Name = name; }

        public string Key { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public AppearanceBase HeaderAppearance { get; set; } = new Appearance();
        [NonSerialized] UltraCalendarInfo calendarInfo;
        internal UltraCalendarInfo CalendarInfo { get { return calendarInfo; } set { calendarInfo = value; } }

        IEnumerable<Appointment> Owned { get { return CalendarInfo == null ? Enumerable.Empty<Appointment>() : CalendarInfo.Appointments.Where(a => a.Owner == this); } }

        /// <summary>This owner's appointments and recurring occurrences that intersect the range.</summary>
        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end)
        {
            var result = new List<Appointment>();
            foreach (Appointment a in Owned)
            {
                if (a.IsVariance) continue;
                if (a.IsRecurringAppointmentRoot) result.AddRange(a.Recurrence.GetAppointmentsInRange(start, end));
                else if (a.Intersects(start, end)) result.Add(a);
            }
            return new AppointmentsSubsetCollection(result);
        }

        public AppointmentsSubsetCollection GetOwnedNonRecurringAppointments()
        {
            return new AppointmentsSubsetCollection(Owned.Where(a => !a.IsRecurringAppointmentRoot && !a.IsVariance).ToList());
        }

    }

    [Serializable]
    public class Appointment
    {
        internal Appointment(DateTime start, DateTime end) { StartDateTime = start; EndDateTime = end; }

        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public bool AllDayEvent { get; set; }
        public object Tag { get; set; }
        public Owner Owner { get; set; }
        public bool Visible { get; set; } = true;
        public bool IsRemoved { get; set; }
        AppearanceBase appearance;
        public AppearanceBase Appearance { get { return appearance ?? (appearance = new Infragistics.Win.Appearance()); } set { appearance = value; } }
        public bool HasAppearance { get { return appearance != null; } }
        AppointmentRecurrence recurrence;

        /// <summary>The rule that repeats this appointment; it becomes the recurrence's root.</summary>
        public AppointmentRecurrence Recurrence { get { return recurrence; } set { recurrence = value; if (value != null && RecurringAppointmentRoot == null) value.Root = this; } }
        public Appointment RecurringAppointmentRoot { get; internal set; }
        public DateTime OriginalStartDateTime { get; internal set; }
        public bool IsVariance { get; internal set; }
        public bool IsRecurringAppointmentRoot { get { return Recurrence != null && RecurringAppointmentRoot == null; } }
        public TimeSpan Duration { get { return EndDateTime - StartDateTime; } }

        internal bool Intersects(DateTime start, DateTime end) { return StartDateTime < end && EndDateTime > start || StartDateTime == start; }

        internal Appointment CreateOccurrence(DateTime start)
        {
            var copy = (Appointment)MemberwiseClone();
            copy.recurrence = null;
            copy.RecurringAppointmentRoot = this;
            copy.OriginalStartDateTime = start;
            copy.StartDateTime = start;
            copy.EndDateTime = start + Duration;
            return copy;
        }
    }

    /// <summary>A recurrence rule (every Interval days, weeks, months or years until RangeEndDate) and its variances.</summary>
    [Serializable]
    public class AppointmentRecurrence
    {
        public AppointmentRecurrence() { Variances = new VariancesCollection(this); }

        public RecurrencePatternFrequency PatternFrequency { get; set; }
        public int PatternInterval { get; set; } = 1;
        public DateTime RangeEndDate { get; set; } = DateTime.MaxValue;
        public VariancesCollection Variances { get; }
        internal Appointment Root { get; set; }

        /// <summary>The occurrences that intersect the range; a variance stands in for the occurrence it replaces.</summary>
        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end)
        {
            var result = new List<Appointment>();
            if (Root != null)
            {
                int interval = Math.Max(1, PatternInterval);
                for (int n = 0; ; n++)
                {
                    DateTime s = Next(Root.StartDateTime, n * interval);
                    if (s > RangeEndDate || s >= end) break;
                    Appointment variance = Variances.FirstOrDefault(v => v.OriginalStartDateTime == s);
                    Appointment occurrence = variance ?? Root.CreateOccurrence(s);
                    if (occurrence.Intersects(start, end)) result.Add(occurrence);
                }
            }
            return new AppointmentsSubsetCollection(result);
        }

        /// <summary>
        /// Weekly adds seven days per step from the root's start, so every occurrence falls on the
        /// root's weekday. In Infragistics, a weekly pattern can name several days of the week.
        /// </summary>
        DateTime Next(DateTime first, int steps)
        {
            switch (PatternFrequency)
            {
                case RecurrencePatternFrequency.Daily: return first.AddDays(steps);
                case RecurrencePatternFrequency.Weekly: return first.AddDays(7 * steps);
                case RecurrencePatternFrequency.Monthly: return first.AddMonths(steps);
                default: return first.AddYears(steps);
            }
        }
    }

    [Serializable]
    public class VariancesCollection : System.Collections.ObjectModel.Collection<Appointment>
    {
        readonly AppointmentRecurrence recurrence;
        internal VariancesCollection(AppointmentRecurrence recurrence) { this.recurrence = recurrence; }

        /// <summary>A variance replaces the occurrence that would start at its OriginalStartDateTime.</summary>
        public Appointment Add(DateTime originalStart)
        {
            var variance = recurrence.Root != null ? recurrence.Root.CreateOccurrence(originalStart) : new Appointment(originalStart, originalStart);
            Add(variance);
            return variance;
        }

        protected override void InsertItem(int index, Appointment item)
        {
            item.IsVariance = true;
            if (item.OriginalStartDateTime == default(DateTime)) item.OriginalStartDateTime = item.StartDateTime;
            item.RecurringAppointmentRoot = recurrence.Root;
            base.InsertItem(index, item);
        }
    }

    public class AppointmentsSubsetCollection : IEnumerable<Appointment>, IDisposable
    {
        readonly List<Appointment> items;
        internal AppointmentsSubsetCollection(List<Appointment> items) { this.items = items; }
        public IEnumerator<Appointment> GetEnumerator() { return items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { }
    }

    public class OwnersCollection : IEnumerable<Owner>
    {
        readonly UltraCalendarInfo info;
        internal List<Owner> Items = new List<Owner>();
        internal OwnersCollection(UltraCalendarInfo info) { this.info = info; UnassignedOwner = Attach(new Owner("(Unassigned)", "Unassigned")); }

        public Owner UnassignedOwner { get; internal set; }
        public Owner Add(string key, string name) { var owner = Attach(new Owner(key, name)); Items.Add(owner); return owner; }
        internal Owner Attach(Owner owner) { owner.CalendarInfo = info; return owner; }
        public IEnumerator<Owner> GetEnumerator() { yield return UnassignedOwner; foreach (var o in Items) yield return o; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class AppointmentsCollection : IEnumerable<Appointment>
    {
        readonly UltraCalendarInfo info;
        internal List<Appointment> Items = new List<Appointment>();
        internal AppointmentsCollection(UltraCalendarInfo info) { this.info = info; }

        public Appointment Add(DateTime start, DateTime end, string subject)
        {
            var a = new Appointment(start, end) { Subject = subject, Owner = info.Owners.UnassignedOwner };
            Items.Add(a);
            return a;
        }
        public IEnumerator<Appointment> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CancelableAppointmentEventArgs : CancelEventArgs
    {
        public CancelableAppointmentEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
    }


    /// <summary>
    /// Only the binding-context control is kept, and this stub binds to no data source. The
    /// Infragistics data bindings map a data source's fields onto appointments or owners.
    /// </summary>
    public class DataBindings
    {
        public Control BindingContextControl { get; set; }
    }

    public class Day
    {
        internal Day(UltraCalendarInfo info, DateTime date) { CalendarInfo = info; Date = date.Date; }
        public DateTime Date { get; }
        internal UltraCalendarInfo CalendarInfo { get; }
        public bool Selected { get { return CalendarInfo.SelectedDateRanges.Contains(Date); } }
        public override bool Equals(object obj) { return obj is Day d && d.Date == Date && d.CalendarInfo == CalendarInfo; }
        public override int GetHashCode() { return Date.GetHashCode(); }
    }

    public class Month
    {
        internal Month(UltraCalendarInfo info, int year, int month) { CalendarInfo = info; Year = year; MonthNumber = month; }
        internal UltraCalendarInfo CalendarInfo { get; }
        internal int Year { get; }
        internal int MonthNumber { get; }
        internal DateTime FirstDate { get { return new DateTime(Year, MonthNumber, 1); } }
        internal string LongDescription { get { return FirstDate.ToString("MMMM yyyy"); } }
        public override bool Equals(object obj) { return obj is Month m && m.Year == Year && m.MonthNumber == MonthNumber; }
        public override int GetHashCode() { return Year * 12 + MonthNumber; }
    }

    /// <summary>The selected days (one contiguous range when a day is activated).</summary>
    internal class SelectedDateRanges
    {
        internal DateTime? Start, End;
        public bool Contains(DateTime date) { return Start != null && date.Date >= Start && date.Date <= End; }
        public void Clear() { Start = End = null; }
    }

    [Serializable]
    class CalendarData
    {
        public Owner Unassigned;
        public List<Owner> Owners;
        public List<Appointment> Appointments;
    }

    public class UltraCalendarInfo : Component
    {
        Day activeDay;

        public UltraCalendarInfo() { Owners = new OwnersCollection(this); Appointments = new AppointmentsCollection(this); }
        public UltraCalendarInfo(IContainer container) : this() { container?.Add(this); }

        public OwnersCollection Owners { get; }
        public AppointmentsCollection Appointments { get; }
        internal SelectedDateRanges SelectedDateRanges { get; } = new SelectedDateRanges();
        public DataBindings DataBindingsForAppointments { get; } = new DataBindings();
        public DataBindings DataBindingsForOwners { get; } = new DataBindings();
        public DayOfWeek FirstDayOfWeek { get; set; } = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

        public event EventHandler AfterSelectedDateRangeChange;
        internal event EventHandler DisplayChanged;

        public Day ActiveDay { get { return activeDay; } }
        internal Day GetDay(DateTime date) { return new Day(this, date); }
        public Month GetMonth(DateTime date) { return new Month(this, date.Year, date.Month); }

        /// <summary>Makes the date the active day and the single selected day, its month in view.</summary>
        public void ActivateDay(DateTime date)
        {
            activeDay = GetDay(date);
            SelectedDateRanges.Start = SelectedDateRanges.End = date.Date;
            DisplayChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A click on a day: it is activated, and the selection change raised.</summary>
        internal void ClickDay(DateTime date)
        {
            ActivateDay(date);
            AfterSelectedDateRangeChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Writes the owners and/or appointments to a file.</summary>
        public void Save(string fileName, CalendarInfoCategories categories)
        {
            var data = new CalendarData();
            if ((categories & CalendarInfoCategories.Owners) != 0) { data.Unassigned = Owners.UnassignedOwner; data.Owners = Owners.Items; }
            if ((categories & CalendarInfoCategories.Appointments) != 0) data.Appointments = Appointments.Items;
            using (var stream = File.Create(fileName)) new BinaryFormatter().Serialize(stream, data);
        }


        /// <summary>Reads what Save wrote, replacing the categories asked for that the file holds.</summary>
        public void Load(string fileName, CalendarInfoCategories categories)
        {
            CalendarData data;
            using (var stream = File.OpenRead(fileName)) data = (CalendarData)new BinaryFormatter().Deserialize(stream);
            if ((categories & CalendarInfoCategories.Owners) != 0 && data.Owners != null)
            {
                Owners.UnassignedOwner = Owners.Attach(data.Unassigned);
                Owners.Items = data.Owners;
                foreach (Owner o in data.Owners) Owners.Attach(o);
            }
            if ((categories & CalendarInfoCategories.Appointments) != 0 && data.Appointments != null)
            {
                Appointments.Items = data.Appointments;
                foreach (Appointment a in data.Appointments)
                {
                    if (a.Owner != null) Owners.Attach(a.Owner);
                    if (a.Recurrence != null) a.Recurrence.Root = a;
                }
            }
        }


    }
}
