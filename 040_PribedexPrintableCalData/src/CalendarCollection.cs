/*
 * Keeps an ordered list of calendar sources and turns the selected ones into date-bucketed
 * schedule items for printing. Add, Insert, Remove, RemoveAt, MoveDown and Reorder edit the list
 * and manage each source's invalid-credentials subscription, and all but Reorder raise
 * CalendarAdded or CalendarRemoved. Initialize must run before the range queries. It loads saved
 * options into each selected source, gathers and sorts their items, and rewrites items beyond the
 * licensed source count. It then splits all items into all-day, timed, multi-day and undated
 * lists. GetItemsInRange reads those lists, applies the settings' type, category and title
 * filters, drops duplicates and sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data
{
    /// <summary>
    /// Holds calendar sources in display order. Initialize loads the selected ones, and the range
    /// queries then read the four dated lists it fills. Only Add, Insert and Reorder subscribe to a
    /// source's OnInvalidCredentials. The indexer setter does not.
    /// </summary>
    public class CalendarCollection : ICalendarCollection
    {
        // Variables

        private ProgramSettings _settings;
        /// <summary>
        /// Only Initialize fills these lists. Each loaded item lands in exactly one of the four
        /// dated lists or in _itemsWithoutDates, so the range queries never see an undated item.
        /// </summary>
        private List<IScheduleItem> _allDayItems = new List<IScheduleItem>();
        private List<ICalendarSource> _calendars = new List<ICalendarSource>();
        private List<IScheduleItem> _itemsWithoutDates = new List<IScheduleItem>();
        private List<IScheduleItem> _multiDayAllDayItems = new List<IScheduleItem>();
        private List<IScheduleItem> _multiDayTimedItems = new List<IScheduleItem>();
        /// <summary>
        /// Every item from the selected calendars at the last Initialize, sorted. The dated lists
        /// are split from this.
        /// </summary>
        private List<IScheduleItem> _scheduleItems = new List<IScheduleItem>();
        private string _status = "";
        private List<IScheduleItem> _timedItems = new List<IScheduleItem>();

        // Delegates

        public delegate void AddedCalendarEventHandler(object source, CalendarAddedEventArgs args);

        // Events

        public event CalendarEventHandler CalendarAdded;

        public event CalendarEventHandler CalendarRemoved;

        public event CalendarEventHandler CalendarUpdated;

        public event EventHandler StatusChanged;

        // Properties

        public int Count
        {
            get { return _calendars.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public List<IScheduleItem> ItemsWithoutDates
        {
            get { return _itemsWithoutDates; }
        }

        /// <summary>
        /// Builds a new list on each call, in display order. Adding to or removing from the
        /// returned list does not change the collection.
        /// </summary>
        public List<ICalendarSource> SelectedCalendars
        {
            get
            {
                List<ICalendarSource> calendars = new List<ICalendarSource>();

                foreach (ICalendarSource calendar in _calendars)
                {
                    if (calendar.IsSelected)
                    {
                        calendars.Add(calendar);
                    }
                }

                return calendars;
            }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                // StatusChanged fires only when the text actually changes, and it passes null
                // event args.
                if (_status != value)
                {
                    _status = value;
                    if (StatusChanged != null)
                    {
                        StatusChanged(this, null);
                    }
                }
            }
        }

        public ICalendarSource this[int index]
        {
            get { return _calendars[index]; }
            // Besides skipping the subscription, the setter raises no event and does not check
            // whether the new source's id is already present.
            set { _calendars[index] = value; }
        }

        // Constructors

        public CalendarCollection(ProgramSettings programSettings)
        {
            _settings = programSettings;
        }

        // Methods

        public void Add(ICalendarSource item)
        {
            // A null item is silently ignored.
            if (item == null)
            {
                return;
            }

            // If calendar is already in collection, remove existing instance.

            ICalendarSource existing = GetCalendar(item.CalendarId);
            if (existing != null)
            {
                existing.OnInvalidCredentials -= CalendarSource_OnInvalidCredentials;
                // Remove unsubscribes again, which is harmless, and raises CalendarRemoved. The
                // replacement is then appended at the end rather than put back at the old
                // position.
                Remove(existing);
            }

            // Add calendar

            _calendars.Add(item);
            item.OnInvalidCredentials += CalendarSource_OnInvalidCredentials;

            if (CalendarAdded != null)
            {
                CalendarAdded(this, new CalendarEventArgs(item));
            }
        }

        public void Clear()
        {
            // Unsubscribes every source but raises no CalendarRemoved events.
            foreach (ICalendarSource calendar in _calendars)
            {
                calendar.OnInvalidCredentials -= CalendarSource_OnInvalidCredentials;
            }
            _calendars.Clear();
        }

        public bool Contains(ICalendarSource item)
        {
            return _calendars.Contains(item);
        }

        public void CopyTo(ICalendarSource[] array, int arrayIndex)
        {
            _calendars.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Disposes each source but leaves them in the list.
        /// </summary>
        public void Dispose()
        {
            foreach (ICalendarSource calendar in _calendars)
            {
                calendar.OnInvalidCredentials -= CalendarSource_OnInvalidCredentials;
                calendar.Dispose();
            }
        }

        /// <summary>
        /// Linear scan by id with ordinal string equality. It returns the first match, or null if
        /// none matches.
        /// </summary>
        public ICalendarSource GetCalendar(string calendarId)
        {
            ICalendarSource calendar = null;
            foreach (ICalendarSource scan in _calendars)
            {
                if (scan.CalendarId == calendarId)
                {
                    calendar = scan;
                    break;
                }
            }

            return calendar;
        }

        public IEnumerator<ICalendarSource> GetEnumerator()
        {
            return _calendars.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _calendars.GetEnumerator();
        }

        /// <summary>
        /// Collects items from the buckets Initialize built, each guarded by its include flag and
        /// the matching settings filter. It then applies the category and title filters, drops
        /// items DistintItemComparer treats as equal and sorts. The order the buckets are read in
        /// does not matter because of the final sort.
        /// </summary>
        public List<IScheduleItem> GetItemsInRange(DateTime start, DateTime end, bool includeTimedItems = true, bool includeAllDayItems = true, bool includeMultiDayItems = true, bool includeOverdueTasks = false)
        {
            List<IScheduleItem> items = new List<IScheduleItem>();

            if (includeMultiDayItems)
            {
                if (includeAllDayItems && !_settings.FilterAllDayItems)
                {
                    foreach (IScheduleItem item in _multiDayAllDayItems)
                    {
                        // All-day items are compared as whole days. Each side runs from its start
                        // date at 00:00 to its end date at 23:59:59. A query of 10:00 to 12:00 on
                        // one day therefore still matches an all-day item on that day. An
                        // incomplete task that ended before start is also included when
                        // includeOverdueTasks is set.
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime.Date, item.EndDateTime.Date.AddDays(1).AddSeconds(-1), start.Date, end.Date.AddDays(1).AddSeconds(-1)) ||
                            (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                        {
                            items.Add(item);
                        }
                    }
                }

                if (includeTimedItems && !_settings.FilterTimedItems)
                {
                    foreach (IScheduleItem item in _multiDayTimedItems)
                    {
                        // Timed items use their exact start and end times against the exact query
                        // bounds.
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, start, end) ||
                            (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            if (includeAllDayItems && !_settings.FilterAllDayItems)
            {
                foreach (IScheduleItem item in _allDayItems)
                {
                    if (CalendarUtils.TimeRangesIntersect(item.StartDateTime.Date, item.EndDateTime.Date.AddDays(1).AddSeconds(-1), start.Date, end.Date.AddDays(1).AddSeconds(-1)) ||
                        (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                    {
                        items.Add(item);
                    }
                }
            }

            if (includeTimedItems && !_settings.FilterTimedItems)
            {
                foreach (IScheduleItem item in _timedItems)
                {
                    if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, start, end) ||
                        (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                    {
                        items.Add(item);
                    }
                }
            }

            // Category filtering runs only when a filter type is chosen and the category text is
            // not empty. Title filtering below follows the same rule.
            if (_settings.CategoryFilterType != FilterType.None && !string.IsNullOrEmpty(_settings.FilterCategories))
            {
                items = FilterItemsByCategory(items);
            }

            if (_settings.TitleFilterType != FilterType.None && !string.IsNullOrEmpty(_settings.FilterTitles))
            {
                items = FilterItemsByTitle(items);
            }

            // Duplicates are removed before sorting. List.Sort uses the items' own default
            // comparison.
            items = items.Distinct(new DistintItemComparer()).ToList();

            items.Sort();

            return items;
        }

        /// <summary>
        /// Same as the overload above, but it keeps only items whose Owner is the given calendar
        /// instance.
        /// </summary>
        public List<IScheduleItem> GetItemsInRange(ICalendarSource calendar, DateTime start, DateTime end, bool includeTimedItems = true, bool includeAllDayItems = true, bool includeMultiDayItems = true, bool includeOverdueTasks = false)
        {
            List<IScheduleItem> items = new List<IScheduleItem>();

            if (includeMultiDayItems)
            {
                if (includeAllDayItems && !_settings.FilterAllDayItems)
                {
                    foreach (IScheduleItem item in _multiDayAllDayItems)
                    {
                        // Owner is matched by reference through the interface, so another instance
                        // with the same id does not match.
                        if (item.Owner == calendar)
                        {
                            if (CalendarUtils.TimeRangesIntersect(item.StartDateTime.Date, item.EndDateTime.Date.AddDays(1).AddSeconds(-1), start.Date, end.Date.AddDays(1).AddSeconds(-1)) ||
                                (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                            {
                                items.Add(item);
                            }
                        }
                    }
                }

                if (includeTimedItems && !_settings.FilterTimedItems)
                {
                    foreach (IScheduleItem item in _multiDayTimedItems)
                    {
                        if (item.Owner == calendar)
                        {
                            if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, start, end) ||
                                (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                            {
                                items.Add(item);
                            }
                        }
                    }
                }
            }

            if (includeAllDayItems && !_settings.FilterAllDayItems)
            {
                foreach (IScheduleItem item in _allDayItems)
                {
                    if (item.Owner == calendar)
                    {
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime.Date, item.EndDateTime.Date.AddDays(1).AddSeconds(-1), start.Date, end.Date.AddDays(1).AddSeconds(-1)) ||
                            (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            if (includeTimedItems && !_settings.FilterTimedItems)
            {
                foreach (IScheduleItem item in _timedItems)
                {
                    if (item.Owner == calendar)
                    {
                        if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, start, end) ||
                            (includeOverdueTasks && item.ItemType == ScheduleItemType.Task && !item.IsCompleted && item.EndDateTime < start))
                        {
                            items.Add(item);
                        }
                    }
                }
            }

            // Unlike the other overload, this runs whenever category text is set. With
            // FilterType.None, FilterItemsByCategory keeps every item because neither branch sets
            // exclude.
            if (!string.IsNullOrEmpty(_settings.FilterCategories))
            {
                items = FilterItemsByCategory(items);
            }

            if (_settings.TitleFilterType != FilterType.None && !string.IsNullOrEmpty(_settings.FilterTitles))
            {
                items = FilterItemsByTitle(items);
            }

            items = items.Distinct(new DistintItemComparer()).ToList();
            items.Sort();

            return items;
        }

        public int IndexOf(ICalendarSource item)
        {
            return _calendars.IndexOf(item);
        }

        /// <summary>
        /// Rebuilds all item lists from scratch. Every selected source loads its items for the
        /// range, and one failing source does not stop the others. Errors are collected and shown
        /// once at the end.
        /// </summary>
        public void Initialize(DateTime startRange, DateTime endRange, IStatus status)
        {
            bool success = true;
            string error = "";

            // Clear items

            _scheduleItems.Clear();
            _multiDayAllDayItems.Clear();
            _multiDayTimedItems.Clear();
            _allDayItems.Clear();
            _timedItems.Clear();
            _itemsWithoutDates.Clear();

            // Set endRange to 23:59:00 if not a time

            DateTime endOfDay = endRange;
            // An end exactly at midnight is treated as a whole day: adding 1439 minutes makes it
            // 23:59:00 on that same day. An end with any time of day is used as is.
            if (endRange.TimeOfDay.TotalMinutes == 0)
            {
                endOfDay = endRange.AddMinutes(1439);
            }

            // Process Selected Calendars

            double percentPerCalendar = (status.CurrentStatus.EndPercent - status.PercentComplete) / _calendars.Count;

            // The progress span is divided by all calendars, selected or not. For example, going
            // from 20 to 80 with four calendars gives 15 per calendar, so with two selected the
            // progress stops at 50.
            foreach (ICalendarSource calendar in _calendars)
            {
                if (calendar.IsSelected)
                {
                    // Load options from datastore

                    foreach (CalendarSourceSettings calendarSetting in _settings.CalendarSourceSettings)
                    {
                        // Only the first settings entry whose SourceName matches is applied; the
                        // break below stops the search. Sources without options skip this.
                        if (calendar.CalendarOptions != null && calendarSetting.SourceName == calendar.SourceName)
                        {
                            foreach (ExtendedOption savedValue in calendarSetting.ExtendedOptions)
                            {
                                foreach (ICalendarSourceOption option in calendar.CalendarOptions)
                                {
                                    if (option.Label == savedValue.Label)
                                    {
                                        // Saved values are stored as bytes and turned back into
                                        // objects. Each saved label sets the first option with
                                        // that label, and labels with no matching option are
                                        // ignored.
                                        option.Value = DataUtils.ByteArrayToObject(savedValue.Value);
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    }

                    // Retrieve calendar items

                    status.StartOperation("Processing " + calendar.CalendarName + "...", status.PercentComplete + percentPerCalendar);
                    // InitializeItems appends its message to error through ref. Once any source
                    // fails, success stays false, but the items that source returned are still
                    // added.
                    success &= calendar.InitializeItems(startRange, endOfDay, ref error);
                    _scheduleItems.AddRange(calendar.Items);
                    status.EndOperation();
                }
            }

            // Sort schedule items

            try
            {
                // If sorting throws, the failure is swallowed and the items keep whatever order
                // the sort left, so loading goes on.
                _scheduleItems.Sort();
            }
            catch
            {
                // Unhandled data issue
            }

            // Validate License

            List<ICalendarSource> sources = new List<ICalendarSource>();
            // Distinct owners are counted in sorted item order. Once the count exceeds the
            // licensed maximum, the condition below stays true for every later item, whatever its
            // owner.
            int maxSources = LicenseValidator.Instance.MaxDataSources;
            foreach (IScheduleItem item in _scheduleItems)
            {
                if (!sources.Contains(item.Owner))
                {
                    sources.Add(item.Owner);
                }
                // With maxSources 1 and sorted items A1, B1, A2, A1 is kept, while B1 and A2 are
                // both rewritten, because the count is already 2. With maxSources 0 every item is
                // rewritten.
                if (sources.Count > maxSources)
                {
                    item.Title = "Please Upgrade";
                    item.Location = "";
                    if (maxSources == 0)
                    {
                        item.Description = "Upgrading will enable calendar data sources to be included in the output.";
                    }
                    else if (maxSources == 1)
                    {
                        item.Description = "Upgrading will enable more than 1 calendar data source to be included in the output.";
                    }
                    else
                    {
                        item.Description = $"Upgrading will enable more than {maxSources} calendar data sources to be included in the output.";
                    }
                }
            }

            // Categorize items

            foreach (IScheduleItem item in _scheduleItems)
            {
                // DateTime.MinValue in either bound marks an undated item, which is kept apart
                // from every range query.
                if (item.StartDateTime == DateTime.MinValue || item.EndDateTime == DateTime.MinValue)
                {
                    _itemsWithoutDates.Add(item);
                }
                else if (item.StartDateTime.Date != item.EndDateTime.Date)
                {
                    // Multi-day means the calendar dates differ, not that the item lasts 24 hours.
                    // A timed item from 23:00 to 01:00 the next day goes to _multiDayTimedItems.
                    if (item.IsAllDay)
                    {
                        _multiDayAllDayItems.Add(item);
                    }
                    else
                    {
                        _multiDayTimedItems.Add(item);
                    }
                }
                else if (item.IsAllDay)
                {
                    _allDayItems.Add(item);
                }
                else
                {
                    _timedItems.Add(item);
                }
            }

            // Report errors

            if (!success)
            {
                // Uses a CRLF pair before the collected source errors, and a single dialog is
                // shown for all of them.
                error = "The following error was encountered while generating the calendar. Some items might not appear in the output...\r\n\r\n" + error;
                FormError.ShowError(error);
            }
        }

        /// <summary>
        /// Returns without doing anything if the item is null or its id already exists. Like Add, it
        /// subscribes OnInvalidCredentials and raises CalendarAdded, so a calendar moved by Remove
        /// and Insert keeps its reauthentication.
        /// </summary>
        public void Insert(int index, ICalendarSource item)
        {
            if (item == null || GetCalendar(item.CalendarId) != null)
            {
                return;
            }

            // List.Insert throws if index is negative or greater than Count. An index equal to
            // Count appends.
            _calendars.Insert(index, item);
            item.OnInvalidCredentials += CalendarSource_OnInvalidCredentials;
            CalendarAdded?.Invoke(this, new CalendarEventArgs(item));
        }

        /// <summary>
        /// Moves the calendar one place later by removing it and reinserting it at index + 1. This
        /// raises CalendarRemoved and then CalendarAdded. For example, with five calendars, the one
        /// at index 2 ends at index 3, and the last one is left alone.
        /// </summary>
        public void MoveDown(ICalendarSource calendar)
        {
            int index = IndexOf(calendar);
            if (index < Count - 1)
            {
                RemoveAt(index);
                Insert(index + 1, calendar);
            }
        }

        /// <summary>
        /// Returns false for null or for an item not in the list, and in that case raises no event
        /// and changes no subscription.
        /// </summary>
        public bool Remove(ICalendarSource item)
        {
            if (item != null && _calendars.Remove(item))
            {
                item.OnInvalidCredentials -= CalendarSource_OnInvalidCredentials;
                CalendarRemoved?.Invoke(this, new CalendarEventArgs(item));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the item before removing it, so the handler can be detached and the event can
        /// carry it. An out-of-range index throws from the list.
        /// </summary>
        public void RemoveAt(int index)
        {
            ICalendarSource item = _calendars[index];
            _calendars.RemoveAt(index);
            item.OnInvalidCredentials -= CalendarSource_OnInvalidCredentials;
            if (CalendarRemoved != null)
            {
                CalendarRemoved(this, new CalendarEventArgs(item));
            }
        }

        /// <summary>
        /// Clear detaches the old subscriptions, then the new list is adopted as given and each
        /// entry is subscribed once. No added or removed events are raised, and duplicate ids are
        /// not checked.
        /// </summary>
        public void Reorder(IList<ICalendarSource> updatedCalendarOrder)
        {
            Clear();
            _calendars.AddRange(updatedCalendarOrder);
            foreach (ICalendarSource source in _calendars)
            {
                source.OnInvalidCredentials += CalendarSource_OnInvalidCredentials;
            }
        }

        // Private methods

        /// <summary>
        /// Some sources require authentication.  This method handles reauthenticating via a calendar source callback.
        /// </summary>
        private void CalendarSource_OnInvalidCredentials(object sender, EventArgs e)
        {
            // The sender must be the ICalendarSource that raised OnInvalidCredentials. The
            // collection passes itself to UpdateCredentials.
            ICalendarSource calendar = (ICalendarSource)sender;

            if (calendar.UpdateCredentials(this))
            {
                // CalendarUpdated is raised through FormError's dispatcher, synchronously on its
                // thread, and only when UpdateCredentials reports success.
                FormError.Dispatcher.Invoke((Action)(() =>
                {
                    CalendarUpdated?.Invoke(this, new CalendarEventArgs(calendar));
                }));
            }
        }

        /// <summary>
        /// Returns a new list and leaves the input untouched. The filter text is a
        /// semicolon-separated list that is trimmed and de-duplicated before matching.
        /// </summary>
        private List<IScheduleItem> FilterItemsByCategory(List<IScheduleItem> items)
        {
            List<IScheduleItem> filteredItems = new List<IScheduleItem>();

            // Parse and sanitize the filter categories
            var filterCategories = _settings.FilterCategories
                .Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(filter => filter.Trim()) // Trim whitespace
                .Where(trimmedFilter => !string.IsNullOrWhiteSpace(trimmedFilter))
                .Distinct() // Remove duplicate categories
                .ToList();

            foreach (var item in items)
            {
                bool exclude = false;

                if (_settings.CategoryFilterType == FilterType.Exclude)
                {
                    foreach (var filterCategory in filterCategories)
                    {
                        // Categories match whole and ignore case. For example, with filter "
                        // Work;work; ;Home", the Distinct step keeps both "Work" and "work"
                        // because it is case-sensitive, but either one removes an item tagged
                        // "WORK".
                        if (item.Categories.Any(x => x.Equals(filterCategory, StringComparison.OrdinalIgnoreCase)))
                        {
                            exclude = true;
                            break;
                        }
                    }
                }
                else if (_settings.CategoryFilterType == FilterType.Include)
                {
                    // Include starts by excluding and keeps an item only if one of its categories
                    // matches. If the text holds only separators or blanks, the list is empty and
                    // every item is dropped.
                    exclude = true;
                    foreach (var filterCategory in filterCategories)
                    {
                        if (item.Categories.Any(x => x.Equals(filterCategory, StringComparison.OrdinalIgnoreCase)))
                        {
                            exclude = false;
                            break;
                        }
                    }
                }

                if (!exclude)
                {
                    filteredItems.Add(item);
                }
            }

            return filteredItems;
        }

        /// <summary>
        /// Works like FilterItemsByCategory, but it matches filter words as case-insensitive
        /// substrings of the item title.
        /// </summary>
        private List<IScheduleItem> FilterItemsByTitle(List<IScheduleItem> items)
        {
            List<IScheduleItem> filteredItems = new List<IScheduleItem>();

            // Parse and sanitize the filter titles
            var filterTitles = _settings.FilterTitles
                .Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(filter => filter.Trim()) // Trim whitespace
                .Where(trimmedFilter => !string.IsNullOrWhiteSpace(trimmedFilter))
                .Distinct() // Remove duplicate titles
                .ToList();

            foreach (var item in items)
            {
                bool exclude = false;

                if (_settings.TitleFilterType == FilterType.Exclude)
                {
                    foreach (var filterTitle in filterTitles)
                    {
                        // A filter of "meet" matches "Team Meeting", so an Exclude filter removes
                        // it.
                        if (item.Title.Contains(filterTitle, StringComparison.OrdinalIgnoreCase))
                        {
                            exclude = true;
                            break;
                        }
                    }
                }
                else if (_settings.TitleFilterType == FilterType.Include)
                {
                    // As with categories, an Include filter whose text parses to no titles drops
                    // every item.
                    exclude = true;
                    foreach (var filterTitle in filterTitles)
                    {
                        if (item.Title.Contains(filterTitle, StringComparison.OrdinalIgnoreCase))
                        {
                            exclude = false;
                            break;
                        }
                    }
                }

                if (!exclude)
                {
                    filteredItems.Add(item);
                }
            }

            return filteredItems;
        }
    }
}
