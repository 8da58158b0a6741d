/*
 * Exposes VueMinder calendars to the host as a calendar source plug-in, discovered through MEF
 * export. ShowAddCalendarForm creates one VueMinderSource for each calendar checked in the dialog
 * that is not already present. InitializeItems later loads the VueMinder data into an
 * UltraCalendarInfo, finds the calendar by its id and rebuilds _items from it. Calendars tagged as
 * task data go through InitializeTasks, and all others go through InitializeEventsAndNotes. Both
 * paths read the exclude-filtered option, and InitializeItems sets ColorMode from the color
 * option.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource.Properties;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    /// <summary>
    /// The export metadata carries the same name that SourceName returns, so the host can identify
    /// this source type by name.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class VueMinderSource : ICalendarSource
    {
        /// <summary>
        /// Also used in ShowAddCalendarForm to pick out existing VueMinder sources when skipping
        /// calendars that were already added.
        /// </summary>
        public const string SOURCE_NAME = "VueMinder";

        private string _calendarId;
        private string _calendarName;
        private string _dataLocation;
        private bool _isSelected;
        /// <summary>
        /// InitializeItems writes Source on this object without a null check, so it must be
        /// assigned before items are loaded; ShowAddCalendarForm assigns it from the dialog.
        /// </summary>
        private IAppearance _itemAppearance;
        private string _itemPrefix;
        /// <summary>
        /// Cleared and refilled on each InitializeItems call; Items returns this same list
        /// instance, so callers holding it see the new contents.
        /// </summary>
        private List<IScheduleItem> _items;

        /// <summary>
        /// The selected string is matched exactly against the three cases in InitializeItems, so
        /// the choice texts here and there must stay identical.
        /// </summary>
        private CalendarSourceOptionComboBox _optionColorItemsUsing;
        private CalendarSourceOptionCheckbox _optionExcludeFilteredItems;
        private List<ICalendarSourceOption> _options;

        public System.Drawing.Image CalendarIcon
        {
            get { return Resources.vueminder; }
        }

        public string CalendarIconXaml
        {
            get { return Resources.Icon; }
        }

        public string CalendarId
        {
            get { return _calendarId; }
            set { _calendarId = value; }
        }

        public string CalendarName
        {
            get { return _calendarName; }
            set { _calendarName = value; }
        }

        public List<ICalendarSourceOption> CalendarOptions
        {
            get { return _options; }
        }

        /// <summary>
        /// Assigned only in InitializeItems, so it keeps its default until the first load; a value
        /// matching none of the cases leaves the previous mode in place.
        /// </summary>
        public ColorModeType ColorMode { get; private set; }

        public string DataLocation
        {
            get { return _dataLocation; }
            set { _dataLocation = value; }
        }

        public bool IsAbleToImportCategories
        {
            get { return true; }
        }

        /// <summary>
        /// DataLocation is filled from the add dialog's data folder rather than edited directly.
        /// </summary>
        public bool IsDataLocationVisible
        {
            get { return false; }
        }

        public bool IsFeatured
        {
            get { return true; }
        }

        public bool IsOnline
        {
            get { return false; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        public IAppearance ItemAppearance
        {
            get { return _itemAppearance; }
            set { _itemAppearance = value; }
        }

        public string ItemPrefix
        {
            get { return _itemPrefix; }
            set { _itemPrefix = value; }
        }

        public List<IScheduleItem> Items
        {
            get { return _items; }
        }

        public string SourceName
        {
            get { return SOURCE_NAME; }
        }

        /// <summary>
        /// New sources start out selected, color items by data source colors and include items
        /// hidden by filters.
        /// </summary>
        public VueMinderSource()
        {
            _items = new List<IScheduleItem>();
            _isSelected = true;
            _optionColorItemsUsing = new CalendarSourceOptionComboBox("Color items using", "Calendar data source colors",
                new object[] { "Calendar data source colors", "Category colors", "Same colors shown in VueMinder" });
            _optionExcludeFilteredItems = new CalendarSourceOptionCheckbox("Exclude items hidden by filters", false);
            _options = new List<ICalendarSourceOption> { _optionColorItemsUsing, _optionExcludeFilteredItems };
        }

        /// <summary>
        /// Returns a fresh instance with default options; the id, name, appearance and data
        /// location of this instance are not carried over.
        /// </summary>
        public ICalendarSource Create()
        {
            return new VueMinderSource();
        }

        public void Dispose()
        {
        }


        /// <summary>
        /// Categories are read through VueMinderUtils; the async variant wraps this synchronous
        /// result in an already completed task.
        /// </summary>
        public List<ICategory> ImportCategories(ICalendarCollection calendars)
        {
            return VueMinderUtils.ImportCategories();
        }

        public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
        {
            return Task.FromResult(ImportCategories(calendars));
        }

        /// <summary>
        /// Returns false when the calendar is missing or any exception is thrown. Messages are
        /// appended to errors rather than replacing it, so several calendars can report into one
        /// string, each message ending with a blank line.
        /// </summary>
        public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
        {
            bool success = true;
            _itemAppearance.Source = CalendarName;

            try
            {
                // Choosing category colors also refreshes Categories from VueMinder, so the colors
                // used reflect the current category list.
                string usingColorMode = Convert.ToString(_optionColorItemsUsing.Value);
                switch (usingColorMode)
                {
                    case "Calendar data source colors":
                        ColorMode = ColorModeType.CalendarDataSourceColor;
                        break;
                    case "Category colors":
                        ColorMode = ColorModeType.CustomCategoryColor;
                        Categories.Update(VueMinderUtils.ImportCategories());
                        break;
                    case "Same colors shown in VueMinder":
                        ColorMode = ColorModeType.VueMinderColor;
                        break;
                }

                using (UltraCalendarInfo calendarInfo = new UltraCalendarInfo())
                {
                    VueMinderUtils.LoadCalendarInfo(calendarInfo, CalendarInfoCategories.All, DataLocation);

                    // Cleared only after the load succeeds, so if LoadCalendarInfo throws, the
                    // previous items remain and the catch below reports the error.
                    _items.Clear();

                    Owner vmCalendar = VueMinderUtils.GetCalendar(calendarInfo, _calendarId);
                    if (vmCalendar != null)
                    {
                        // The Tag type decides the path: task calendars keep only the tasks
                        // relevant to the range, while other calendars collect appointments in the
                        // range.
                        if (vmCalendar.Tag is Pribedex.Applications.Vueminder.Data.SerializableTaskCalendarData)
                        {
                            InitializeTasks(startRange, endRange, ref errors, calendarInfo, vmCalendar);
                        }
                        else
                        {
                            InitializeEventsAndNotes(startRange, endRange, ref errors, calendarInfo, vmCalendar);
                        }
                    }
                    else
                    {
                        success = false;
                        errors += "The calendar '" + CalendarName + "' could not be found in VueMinder. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" + ex.Message + "\r\n\r\n";
            }

            return success;
        }

        public void LoadSettings(Dictionary<string, object> settings)
        {
        }

        public void SaveSettings(Dictionary<string, object> settings)
        {
        }

        public bool UpdateCredentials(ICalendarCollection calendars)
        {
            return false;
        }

        public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            DialogResult dr = DialogResult.Cancel;

            var addVueMinderSourceWindow = new AddVueMinderSourceWindow(calendars);
            // The dialog returns a nullable bool, so comparing to true treats both false and null
            // as cancel.
            if (addVueMinderSourceWindow.ShowDialog() == true)
            {
                // Ids of VueMinder sources already in the collection, used to avoid adding the
                // same calendar twice.
                List<string> vueMinderCalendarIds = new List<string>();
                foreach (ICalendarSource source in calendars)
                {
                    if (source.SourceName == SOURCE_NAME)
                    {
                        vueMinderCalendarIds.Add(source.CalendarId);
                    }
                }

                AddVueMinderSourceViewModel vm = (AddVueMinderSourceViewModel) addVueMinderSourceWindow.DataContext;
                foreach (var checkedCalendar in vm.CheckedCalendars)
                {
                    if (!vueMinderCalendarIds.Contains(checkedCalendar.Id))
                    {
                        ICalendarSource vueMinder = new VueMinderSource
                            {ItemAppearance = checkedCalendar.Appearance, CalendarId = checkedCalendar.Id, CalendarName = checkedCalendar.Name, DataLocation = vm.DataFolder};
                        calendars.Add(vueMinder);
                    }
                }

                dr = DialogResult.OK;
            }

            return dr;
        }

        public event EventHandler OnInvalidCredentials;

        /// <summary>
        /// Tries the calendar's own range query first. A second query covers 1 Jan to 2 Jan of year
        /// 1, so appointments dated at the minimum date are also picked up. An
        /// ArgumentOutOfRangeException switches to a manual walk over all appointments.
        /// </summary>
        private void InitializeEventsAndNotes(
            DateTime startRange,
            DateTime endRange,
            ref string errors,
            UltraCalendarInfo calendarInfo,
            Owner vmCalendar)
        {
            bool excludeFiltered = Convert.ToBoolean(_optionExcludeFilteredItems.Value);

            try
            {
                using (AppointmentsSubsetCollection subset = vmCalendar.GetAppointmentsInRange(startRange, endRange))
                {
                    foreach (Appointment appointment in subset)
                    {
                        if (!appointment.IsRemoved)
                        {
                            // Equivalent to !excludeFiltered || appointment.Visible: hidden
                            // appointments are dropped only when the option is on.
                            if (!excludeFiltered || (excludeFiltered && appointment.Visible))
                            {
                                IScheduleItem item = new VueMinderScheduleItem(this, appointment);
                                _items.Add(item);
                            }
                        }
                    }
                }

                using (AppointmentsSubsetCollection subset = vmCalendar.GetAppointmentsInRange(new DateTime(1, 1, 1), new DateTime(1, 1, 2)))
                {
                    // Failures in this second pass are swallowed, keeping whatever the main range
                    // query already added.
                    try
                    {
                        foreach (Appointment appointment in subset)
                        {
                            if (!appointment.IsRemoved)
                            {
                                if (!excludeFiltered || (excludeFiltered && appointment.Visible))
                                {
                                    IScheduleItem item = new VueMinderScheduleItem(this, appointment);
                                    _items.Add(item);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Discards partial results from the failed range query before rebuilding the list
                // by hand.
                _items.Clear();
                foreach (Appointment appointment in calendarInfo.Appointments)
                {
                    if (appointment.Owner == vmCalendar && !appointment.IsRemoved)
                    {
                        // Keyed by each variance's original start, so the recurrence expansion
                        // below can skip occurrences that a variance replaces.
                        Dictionary<DateTime, Appointment> variancesByOriginalStart = new Dictionary<DateTime, Appointment>();

                        if (appointment.Recurrence != null)
                        {
                            foreach (Appointment variance in appointment.Recurrence.Variances)
                            {
                                if (CalendarUtils.TimeRangesIntersect(variance.StartDateTime, variance.EndDateTime, startRange, endRange))
                                {
                                    // Removed variances are recorded too, which suppresses the
                                    // occurrence they deleted even though nothing is added for
                                    // them. Example: a weekly series whose Tuesday occurrence was
                                    // moved to Wednesday adds the Wednesday variance and skips the
                                    // generated Tuesday occurrence.
                                    variancesByOriginalStart.Add(variance.OriginalStartDateTime, variance);
                                    if (!variance.IsRemoved)
                                    {
                                        IScheduleItem item = new VueMinderScheduleItem(this, variance);
                                        _items.Add(item);
                                    }
                                }
                            }
                        }

                        if (appointment.IsRecurringAppointmentRoot)
                        {
                            foreach (Appointment occurrence in appointment.Recurrence.GetAppointmentsInRange(startRange, endRange))
                            {
                                if (!variancesByOriginalStart.ContainsKey(occurrence.OriginalStartDateTime) && !occurrence.IsRemoved)
                                {
                                    IScheduleItem item = new VueMinderScheduleItem(this, occurrence);
                                    _items.Add(item);
                                }
                            }
                        }
                        else if (!appointment.IsVariance)
                        {
                            IScheduleItem item = new VueMinderScheduleItem(this, appointment);
                            _items.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a task when it has no due date, when it is incomplete and ended before the range,
        /// or when it overlaps the range. Example with a March range: an incomplete task due 20
        /// February is added as past due, a completed one is dropped, and one due 5 April is
        /// dropped.
        /// </summary>
        private void InitializeTasks(
            DateTime startRange,
            DateTime endRange,
            ref string errors,
            UltraCalendarInfo calendarInfo,
            Owner vmCalendar)
        {
            bool excludeFiltered = Convert.ToBoolean(_optionExcludeFilteredItems.Value);
            foreach (Appointment appointment in vmCalendar.GetOwnedNonRecurringAppointments())
            {
                if (!appointment.IsRemoved)
                {
                    if (!excludeFiltered || (excludeFiltered && appointment.Visible))
                    {
                        // A Tag of another type makes this cast throw, which reaches the catch in
                        // InitializeItems. The Data value is read and then discarded.
                        var tag = (Pribedex.Applications.Vueminder.Data.SerializableTaskData) appointment.Tag;
                        _ = tag.Data;
                        IScheduleItem item = new VueMinderScheduleItem(this, appointment);

                        bool addTask = false;
                        // Items that are not tasks leave addTask false, so a task calendar
                        // contributes only tasks.
                        if (item.ItemType == ScheduleItemType.Task)
                        {
                            // A minimum value on either the start or the end marks a task with no
                            // due date; such tasks are always included.
                            if (item.StartDateTime == DateTime.MinValue || item.EndDateTime == DateTime.MinValue)
                            {
                                // No due date
                                addTask = true;
                            }
                            else
                            {
                                if (!CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, startRange, endRange))
                                {
                                    if (!item.IsCompleted && item.EndDateTime < startRange)
                                    {
                                        // Past due
                                        addTask = true;
                                    }
                                }
                                else
                                {
                                    // Due within range
                                    addTask = true;
                                }
                            }
                        }

                        if (addTask)
                        {
                            _items.Add(item);
                        }
                    }
                }
            }
        }
    }
}
