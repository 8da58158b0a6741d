using System;
using System.Collections.Generic;
using System.Linq;

using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Represents a row in the calendar
    /// </summary>
    public class CalendarRow
    {
        #region Private Members

        /// <summary>
        /// A timeslot that contains a list of calendar items
        /// </summary>
        /// Used to drive the iteration used in laying out calendar items in an agenda view
        private List<TimeSlotItem> _timeslotItems = new List<TimeSlotItem>();

        /// <summary>
        /// Maps a time of day to every placed item occupying that slot; it is keyed by time of day
        /// only, so the same clock time on different dates shares one list.
        /// </summary>
        private Dictionary<TimeSpan, List<TimeSlotItem>> _timeslotsToItems = new Dictionary<TimeSpan, List<TimeSlotItem>>();
        /// <summary>
        /// Not filled or read by any method in this class.
        /// </summary>
        private Dictionary<TimeSlotItem, List<TimeSpan>> _itemsToTimeslots = new Dictionary<TimeSlotItem, List<TimeSpan>>();

        private TimeSpan _startTime;
        private TimeSpan _endTime;
        private TimeSpan _interval;
        
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the lists of time slot items in this row
        /// </summary>
        public List<TimeSlotItem> TimeslotItems
        {
            get{ return _timeslotItems;}
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the row for a list of calendars.  Combines the information for multiple calendars only
        /// taking the visible items into consideration.
        /// </summary>
        /// <param name="calendars">List of visible calendars</param>
        /// <param name="calendar">The special calendar containing combined information</param>
        /// <param name="startTime">When the row starts</param>
        /// <param name="endTime">When the row ends</param>
        /// <param name="interval">The granularity of the layout</param>
        /// <param name="maxRows">the number of rows of calendar items that can be displayed</param>
        /// <param name="fillSpace">if the calendar items should fill up all the space in the timeslot</param>
        public void Initialize(ICalendarCollection calendars, ICalendarSource calendar, DateTime startTime, DateTime endTime, TimeSpan interval, int maxRows, bool fillSpace)
        {
            // Only the time of day is kept, so the GetTimeslots, CleanupEmptySpace and SetStartRow
            // walks always begin at this clock time.
            _startTime = startTime.TimeOfDay;
            _endTime = endTime.TimeOfDay;
            _interval = interval;
            // The combined calendar supplies the items; this list is consumed and emptied by the
            // private Initialize.
            List<IScheduleItem> tempItems = calendars.GetItemsInRange(calendar, startTime, endTime, true, true, true, false);
            Initialize(startTime, endTime, interval, maxRows, fillSpace, tempItems);
        }


        #endregion

        #region Private/Internal methods

        /// <summary>
        /// Initializes the calendar row
        /// </summary>
        /// <param name="startTime">When the row starts</param>
        /// <param name="endTime">When the row ends</param>
        /// <param name="interval">The granularity of the layout</param>
        /// <param name="maxRows">the number of rows of calendar items that can be displayed</param>
        /// <param name="fillSpace">if the calendar items should fill up all the space in the timeslot</param>
        /// <param name="remainingItems">the items to layout</param>
        private void Initialize(DateTime startTime, DateTime endTime, TimeSpan interval, int maxRows, bool fillSpace,
                                List<IScheduleItem> remainingItems)
        {
            List<IScheduleItem> itemsToRemove = new List<IScheduleItem>();

            // Iterate through the different timeslots
            while (remainingItems.Count > 0)
            {
                // Each pass over the row restarts at the row start; the outer loop ends only once
                // every item has been placed or dropped, so an item that never intersects any slot
                // keeps this loop running.
                DateTime currentTime = startTime;
                while (currentTime < endTime)
                {
                    bool addedItem = false;
                    itemsToRemove = new List<IScheduleItem>();
                    foreach (IScheduleItem item in remainingItems)
                    {
                        TimeSpan currentItemStartTime = new TimeSpan();
                        TimeSpan currentItemEndTime = new TimeSpan();
                        GetTimeslots(item, out currentItemStartTime, out currentItemEndTime);
                        // Items whose snapped start slot is earlier than the current slot are left
                        // for a later pass that restarts at the row start.
                        if (currentItemStartTime < currentTime.TimeOfDay)
                        {
                            // The first interval overlaps this item
                            continue;
                        }
                        // Rebuilds the item's start and end on its start date from the snapped
                        // slot times, e.g. start 9:10 with a 30 minute interval and a 9:00 row
                        // start snaps to 9:00.
                        DateTime itemStart = item.StartDateTime.Date + currentItemStartTime;
                        DateTime itemEnd = item.StartDateTime.Date + currentItemEndTime;
                        // if the item spans over a day wrap this way.
                        if (item.EndDateTime.Date > item.StartDateTime.Date)
                        {
                            // For items crossing midnight, pull the start and end onto the current
                            // slot's date so they can still intersect it.
                            if (itemStart.Date < currentTime.Date)
                            {
                                itemStart = currentTime.Date;
                            }
                            if (itemEnd.Date < currentTime.Date)
                            {
                                itemEnd = currentTime.Date + currentItemEndTime;
                            }
                        }
                        // The slot is treated as ending one second before the next one, so an item
                        // starting exactly on the next boundary does not match this slot.
                        if (item.IsAllDay || (CalendarUtils.TimeRangesIntersect(currentTime, currentTime.AddSeconds(-1) + _interval,
                                                                       itemStart, itemEnd)))
                        {
                            // ok so our current item overlaps - now lets add it.  
                            TimeSlotItem timeslot = new TimeSlotItem(item);
                            // Column index is the number of whole intervals from the row start,
                            // e.g. 10:30 with a 9:00 start and 30 minutes gives 3.
                            timeslot.StartColumn = Convert.ToInt32((currentTime - startTime).TotalMinutes / interval.TotalMinutes);
                            _timeslotItems.Add(timeslot);
                            addedItem = true;

                            itemsToRemove.Add(item);
                            // iterate through the rest of the timeslots for the items
                            bool maxRowReached = false;
                            // A zero-length item gets one extra second so the loop below still
                            // gives it at least one column.
                            DateTime itemEndTime = item.EndDateTime;
                            if (item.StartDateTime == item.EndDateTime) // if 0 length add 1 second.
                                itemEndTime = itemEndTime.AddSeconds(1);

                            // Rows and heights before this item, so they can be put back if it
                            // cannot be placed.
                            var savedLayout = _timeslotItems.ToDictionary(t => t, t => new { t.StartRow, t.Height });

                            // This advances the shared currentTime, so the outer scan resumes
                            // after the item's last slot rather than rescanning it.
                            while (currentTime < itemEndTime && currentTime < endTime)
                            {
                                //increment the width -- this is used to calculate how many columns the calendar item will take up in the grid
                                timeslot.Width++;

                                // now that the timeslot is associated -- if the timeslot isnt being used by
                                // item then add it to the timeslot dictionary
                                if (!_timeslotsToItems.ContainsKey(currentTime.TimeOfDay))
                                {
                                    _timeslotsToItems.Add(currentTime.TimeOfDay, new List<TimeSlotItem>());
                                }
                                List<TimeSlotItem> items = _timeslotsToItems[currentTime.TimeOfDay];
                                items.Add(timeslot);
                                // now set the height
                                int row = 0;
                                foreach (TimeSlotItem currentTimeslot in _timeslotsToItems[currentTime.TimeOfDay])
                                {
                                    // Rows are split evenly among items in this slot; with 5 rows
                                    // and 2 items each gets 2, and the last item takes the
                                    // leftover row.
                                    int height = maxRows / items.Count;
                                    // More items than rows leaves no room, so the new item is
                                    // dropped entirely.
                                    if (height < 1)
                                    {
                                        maxRowReached = true;
                                        break;
                                    }
                                    // The last item in the slot absorbs whatever rows remain below
                                    // it.
                                    if (currentTimeslot == _timeslotsToItems[currentTime.TimeOfDay].Last() && row + height < maxRows)
                                    {
                                        height = maxRows - row;
                                    }

                                    // Heights only ever shrink here, except when the new item has
                                    // no height yet.
                                    if (height < currentTimeslot.Height || timeslot.Height == 0)
                                    {
                                        if (fillSpace)
                                        {
                                            currentTimeslot.Height = height;
                                        }
                                        else
                                        {
                                            currentTimeslot.Height = 1;
                                        }

                                        // skip over setting the start row if its in a conflicting area
                                        bool addStartRow = true;
                                        // A row already claimed by an item in this slot keeps its
                                        // owner; only an unclaimed row is assigned.
                                        foreach (TimeSlotItem timeslotItem in items)
                                        {
                                            if (timeslotItem.StartRow == row)
                                            {
                                                addStartRow = false;
                                                break;
                                            }
                                        }

                                        if (addStartRow)
                                        {
                                            SetStartRow(currentTimeslot, row, fillSpace);
                                        }
                                    }

                                    // Rows accumulate from the current heights, so each following
                                    // item stacks below the previous one.
                                    row += currentTimeslot.Height;
                                }
                                if (maxRowReached)
                                {
                                    // maxRowReached -- meaning that the item cant fit -- so lets remove it from all
                                    _timeslotItems.Remove(timeslot);
                                    // The item is taken out of every slot list it joined, and
                                    // other items' rows and heights changed for it are restored.
                                    items.Remove(timeslot);
                                    foreach (List<TimeSlotItem> slotItems in _timeslotsToItems.Values)
                                    {
                                        slotItems.Remove(timeslot);
                                    }
                                    foreach (var saved in savedLayout)
                                    {
                                        saved.Key.StartRow = saved.Value.StartRow;
                                        saved.Key.Height = saved.Value.Height;
                                    }
                                    // Marked for removal so it is not retried, even though it
                                    // could not be placed.
                                    itemsToRemove.Add(item);
                                    // and break from the loop
                                    break;
                                }
                                else
                                {
                                    currentTime += interval;
                                }
                            }
                        }
                    }

                    // remove the previously completed items
                    for (int x = 0; x < itemsToRemove.Count; x++)
                    {
                        remainingItems.Remove(itemsToRemove[x]);
                    }
                    // Only advance when nothing was placed, because placing an item already moved
                    // currentTime past its slots.
                    if (!addedItem)
                    {
                        // nothing overlapped
                        currentTime += interval;
                    }
                }
            }

            // now lets remove any empty space
            CleanupEmptySpace(fillSpace);
        }

        /// <summary>
        /// Fills in the calendar row taking up space and such using logic to look up which timeslots contains the option
        /// </summary>
        /// <param name="fillSpace">whether or not the calendar should fill space when cleaning up empty space</param>
        private void CleanupEmptySpace(bool fillSpace)
        {
            // lets do another pass now to remove the extraneous blankspace
            foreach (TimeSlotItem item in _timeslotItems)
            {
                TimeSpan currentItemStartTime = new TimeSpan();
                TimeSpan currentItemEndTime = new TimeSpan();
                GetTimeslots(item.Item, out currentItemStartTime, out currentItemEndTime);

                TimeSpan time = currentItemStartTime;
                TimeSlotItem closestTimeSlotItem = null;
                while (time < currentItemEndTime)
                {
                    // Finds the nearest item above this one in any shared slot, which the later
                    // check needs to detect a gap.
                    if (_timeslotsToItems.ContainsKey(time))
                    {
                        // then we need to iterate the timeslots information and look 
                        foreach (TimeSlotItem overlapItem in _timeslotsToItems[time])
                        {
                            if (overlapItem != item)
                            {
                                if (closestTimeSlotItem == null)
                                {
                                    closestTimeSlotItem = overlapItem;
                                }
                                else
                                {
                                    // Keeps the overlapping item with the highest start row that
                                    // is still above this item's start row.
                                    if (overlapItem.StartRow > closestTimeSlotItem.StartRow &&
                                        overlapItem.StartRow < item.StartRow)
                                    {
                                        closestTimeSlotItem = overlapItem;
                                    }
                                }
                            }
                        }
                    }
                    time += _interval;
                }

                // now if this is the case we know we have overlap somewhere
                if (closestTimeSlotItem != null)
                {
                    // A gap exists when the nearest item above ends before this item starts, e.g.
                    // rows 0 to 2 with this item at row 4 moves it up to row 2.
                    if (closestTimeSlotItem.StartRow + closestTimeSlotItem.Height < item.StartRow)
                    {
                        // then we have space to fix
                        int newStartRow = closestTimeSlotItem.StartRow + closestTimeSlotItem.Height;
                        if (fillSpace)
                        {
                            // With fillSpace the bottom edge stays put and the item grows upward
                            // into the gap.
                            item.Height = (item.Height + item.StartRow) - newStartRow;
                        }
                        else
                        {
                            item.Height = 1;
                        }
                        item.StartRow = newStartRow;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the start row of a given TimeSlotItem
        /// </summary>
        /// <param name="item">the TimeSlotItem</param>
        /// <param name="row">the row to set</param>
        /// <param name="fillSpace">if the calendar should fill the available space</param>
        private void SetStartRow(TimeSlotItem item, int row, bool fillSpace)
        {
            // now that we set this one are there any other affected items?
            item.StartRow = row;

            TimeSpan currentItemStartTime = new TimeSpan();
            TimeSpan currentItemEndTime = new TimeSpan();
            GetTimeslots(item.Item, out currentItemStartTime, out currentItemEndTime);

            TimeSpan time = currentItemStartTime;
            while (time < currentItemEndTime ||
                   (time == currentItemEndTime &&
                    (time == currentItemStartTime || item.Item.EndDateTime.TimeOfDay > currentItemEndTime)))
            {
                if (_timeslotsToItems.ContainsKey(time))
                {
                    // then we need to iterate the timeslots information and look 
                    foreach (TimeSlotItem overlapItem in _timeslotsToItems[time])
                    {
                        // Any overlapping item that starts above the new row and extends into it
                        // is cut so it ends at that row, keeping at least one row.
                        if (overlapItem.StartRow < row && (overlapItem.StartRow + overlapItem.Height) > row)
                        {
                            if (fillSpace)
                            {
                                overlapItem.Height = Math.Max(row - overlapItem.StartRow, 1);
                            }
                            else
                            {
                                overlapItem.Height = 1;
                            }
                        }
                    }
                }
                time += _interval;
            }
        }

        /// <summary>
        /// Determines what timeslots the provided item overlaps
        /// </summary>
        /// <param name="item">The item to compare</param>
        /// <param name="first">the first time the item overlaps with</param>
        /// <param name="last">the last time the item overlaps with</param>
        private void GetTimeslots(IScheduleItem item, out TimeSpan first, out TimeSpan last)
        {
            // Slots are counted from the row start in interval steps, so the results are always
            // aligned to the grid.
            TimeSpan time = _startTime;
            first = time;
            last = time;
            // last becomes the slot containing the item's end time; an item ending before the row
            // start keeps both values at the row start.
            while (time <= item.EndDateTime.TimeOfDay)
            {
                // first becomes the last slot at or before the item's start, which is the slot
                // containing it.
                if (time <= item.StartDateTime.TimeOfDay)
                {
                    first = time;
                }
                last = time;
                time += _interval;
            }
        }

        #endregion
    }
}
