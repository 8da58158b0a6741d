/*
 * Lays out one day's timed schedule items on a grid whose rows are fixed time intervals and whose
 * columns are shares of a fixed width, so items that overlap in time sit side by side. A public
 * Initialize stores the day's start time, interval and column count, fetches items and passes them
 * to the private Initialize. That method sweeps the rows repeatedly, placing each item as a
 * TimeSlotItem and splitting the columns among the items that share a row. ResolveConflicts then
 * trims rectangles that still collide, and CleanupEmptySpace widens items into unused columns.
 * ExcludeItemType must be called before Initialize to have any effect, and results are read from
 * TimeslotItems.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Linq;
using Pribedex.PrintableCal.Interfaces;

#endregion

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// DayColumn is focused on the "port" of the Infragistic export function to our
    /// placement algorithm. It is not intended to be especially precise - it is 
    /// organized to recreate the same process for evaluating precedence of code.
    /// </summary>
    public class DayColumn
    {
        #region Fields (6)

        /// <summary>
        /// Items of these types are dropped during placement, along with all-day items.
        /// </summary>
        private List<ScheduleItemType> _excludeItemTypes = new List<ScheduleItemType>();
        private Dictionary<TimeSlotItem, List<TimeSpan>> _itemsToTimeslots = new Dictionary<TimeSlotItem, List<TimeSpan>>();
        private TimeSpan _endTime;
        /// <summary>
        /// Time length of one grid row; every walk over rows steps by it.
        /// </summary>
        private TimeSpan _interval;
        /// <summary>
        /// Grid width in columns; start columns and widths are kept inside 0 to this value.
        /// </summary>
        private int _maxColumns;
        /// <summary>
        /// Time of day of row 0; row start times are measured from it.
        /// </summary>
        private TimeSpan _startTime;
        /// <summary>
        /// Every placed item; ResolveConflicts and CleanupEmptySpace work over this list.
        /// </summary>
        private List<TimeSlotItem> _timeslotItems = new List<TimeSlotItem>();
        /// <summary>
        /// Maps the time of day at which a row starts to the items occupying that row, in the order
        /// they were added; the columns of a row are split in this order.
        /// </summary>
        private Dictionary<TimeSpan, List<TimeSlotItem>> _timeslotsToItems = new Dictionary<TimeSpan, List<TimeSlotItem>>();

        #endregion Fields

        /// <summary>
        /// Grid rectangle in columns (x, width) and rows (y, height), used only for overlap tests.
        /// </summary>
        private struct Rect {
            public int height;
            public int width;
            public int x;
            public int y;
        }

        #region Properties (1)

        /// <summary>
        /// Gets the timeslot items.
        /// </summary>
        /// <value>
        /// The timeslot items.
        /// </value>
        public List<TimeSlotItem> TimeslotItems
        {
            get { return _timeslotItems; }
        }

        #endregion Properties

        #region Methods (14)

        // Public Methods (3) 

        public void ExcludeItemType(ScheduleItemType itemType)
        {
            _excludeItemTypes.Add(itemType);
        }

        /// <summary>
        /// The fields are set before placement because GetTimeslots reads _startTime and _interval;
        /// only the time-of-day parts are kept, and the date is taken from startTime when placing.
        /// </summary>
        public void Initialize(ICalendarCollection calendars, DateTime startTime, DateTime endTime, TimeSpan interval, int maxColumns, bool includeTimedMultidayItems)
        {
            _startTime = startTime.TimeOfDay;
            _endTime = endTime.TimeOfDay;
            _interval = interval;
            _maxColumns = maxColumns;
            List<IScheduleItem> foundItems = calendars.GetItemsInRange(startTime, endTime, true, false, includeTimedMultidayItems, false);
            Initialize(startTime, endTime, interval, maxColumns, foundItems);
        }

        /// <summary>
        /// Same as the other overload, but fetches items from one calendar source and passes false
        /// where the other overload passes includeTimedMultidayItems.
        /// </summary>
        public void Initialize(ICalendarCollection calendars, ICalendarSource calendar, DateTime startTime, DateTime endTime, TimeSpan interval, int maxColumns)
        {
            _startTime = startTime.TimeOfDay;
            _endTime = endTime.TimeOfDay;
            _interval = interval;
            _maxColumns = maxColumns;
            List<IScheduleItem> foundItems = calendars.GetItemsInRange(calendar, startTime, endTime, true, false, false, false);
            Initialize(startTime, endTime, interval, maxColumns, foundItems);
        }

        // Private Methods (11) 

        /// <summary>
        /// Cleanups the empty space.
        /// </summary>
        /// <param name="date">The date.</param>
        private void CleanupEmptySpace(DateTime date)
        {
            // If the item has no items in the same time period to the left then expand it to start at the leftmost position.
            foreach (TimeSlotItem item in _timeslotItems)
            {
                // Items already at column 0 cannot move further left.
                if (item.StartColumn > 0)
                {
                    TimeSpan firstTimeslot = new TimeSpan();
                    TimeSpan lastTimeslot = new TimeSpan();
                    GetTimeslots(item.Item, date, ref firstTimeslot, ref lastTimeslot);

                    TimeSpan currentTimeslot = firstTimeslot;
                    int maxColumn = 0;
                    // Scans every row the item covers, the last one included, for the rightmost
                    // right edge of another item that still lies at or left of this item's start.
                    while (currentTimeslot <= lastTimeslot)
                    {
                        if (_timeslotsToItems.ContainsKey(currentTimeslot))
                        {
                            foreach (TimeSlotItem testItem in _timeslotsToItems[currentTimeslot].Where(x => x != item).ToList())
                            {
                                int testMax = testItem.StartColumn + testItem.Width;
                                if (testMax > maxColumn && testMax <= item.StartColumn)
                                {
                                    maxColumn = testMax;
                                }
                            }
                        }
                        currentTimeslot += _interval;
                    }
                    // Moves the start left to that edge and grows the width by the same amount, so
                    // the right edge stays put. For example, start 4, width 2 and a neighbour edge
                    // at 2 give start 2, width 4. With no neighbour on the left, maxColumn stays 0
                    // and the item reaches column 0.
                    if (maxColumn < item.StartColumn)
                    {
                        int diff = item.StartColumn - maxColumn;
                        item.StartColumn = maxColumn;
                        item.Width += diff;
                    }
                }
            }

            foreach (TimeSlotItem item in _timeslotItems)
            {
                // Collects the other items that start at or right of this item's right edge.
                List<TimeSlotItem> items = _timeslotItems.Where(x => x != item && !(x.StartColumn < item.StartColumn + item.Width)).ToList();
                bool itemFits = true;
                Rect newWide = new Rect
                {
                    x = item.StartColumn,
                    y = item.StartRow,
                    width = item.Width,
                    height = item.Height
                };
                foreach (TimeSlotItem testItem in items)
                {
                    // The test rectangle takes this item's columns but the other item's rows, so
                    // the overlap test reduces to whether the two share any row.
                    Rect testRect = new Rect
                    {
                        x = item.StartColumn,
                        y = testItem.StartRow,
                        width = item.Width,
                        height = testItem.Height
                    };
                    if (RectOverlap(newWide, testRect))
                    {
                        itemFits = false;
                        break;
                    }
                }

                // With no item to its right in any shared row, the item stretches to the last
                // column; for example, start 2 in a 10-column grid gives width 8.
                if (itemFits)
                    item.Width = _maxColumns - item.StartColumn;
            }
        }

        /// <summary>
        /// Finds the start times of the first and last rows an item touches on the given date by
        /// stepping from _startTime by _interval up to the item's end time of day. first is the
        /// last step at or before the item's start, but only on the item's start date; on other
        /// dates it stays _startTime. last is the last step at or before the end. For example,
        /// start 8:00, a 30-minute interval and an item from 9:10 to 10:00 give first 9:00 and last
        /// 10:00. If the end is before _startTime, both stay _startTime.
        /// </summary>
        private void GetTimeslots(IScheduleItem item, DateTime date, ref TimeSpan first, ref TimeSpan last)
        {
            TimeSpan firstTime = _startTime;
            first = firstTime;
            last = firstTime;

            // Get the end time of the event
            TimeSpan itemEnd = item.EndDateTime.TimeOfDay;
            // An item that ends on a different date than it starts, and not on this date, runs to
            // the end of this day.
            if (item.EndDateTime.Date != item.StartDateTime.Date && item.EndDateTime.Date != date.Date)
                itemEnd = new TimeSpan(23, 59, 59);

            while (firstTime <= itemEnd)
            {
                if (date.Date == item.StartDateTime.Date)
                {
                    if (firstTime <= item.StartDateTime.TimeOfDay)
                    {
                        first = firstTime;
                    }
                }
                last = firstTime;
                firstTime += _interval;
            }
        }

        /// <summary>
        /// Initializes the algorithm.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="maxColumns">The maximum columns.</param>
        /// <param name="remainingItems">The remaining items.</param>
        private void Initialize(DateTime startTime, DateTime endTime, TimeSpan interval, int maxColumns, List<IScheduleItem> remainingItems)
        {
            // Each outer pass sweeps the day once from startTime. Placing an item advances
            // currentTime to its end, so one pass places a chain of items that do not overlap in
            // time. Items that overlap an item already placed wait for a later pass, where they
            // join occupied rows and the columns are split again. Passes repeat until every item
            // is placed or dropped.
            while (remainingItems.Count > 0)
            {
                DateTime currentTime = startTime;
                while (currentTime < endTime)
                {
                    bool found = false;
                    List<IScheduleItem> itemsToRemove = new List<IScheduleItem>();
                    foreach (IScheduleItem item in remainingItems)
                    {
                        // All-day and excluded items never get a cell; they are removed without
                        // counting as found.
                        if (item.IsAllDay || _excludeItemTypes.Contains(item.ItemType))
                        {
                            itemsToRemove.Add(item);
                            continue;
                        }
                        TimeSpan firstTimeslot = new TimeSpan();
                        TimeSpan lastTimeslot = new TimeSpan();
                        GetTimeslots(item, startTime.Date, ref firstTimeslot, ref lastTimeslot);
                        // An item is placed when its first row is not before the current row and
                        // its row span meets the current row, which runs from currentTime to one
                        // second before the next row.
                        if (firstTimeslot >= currentTime.TimeOfDay && CalendarUtils.TimeRangesIntersect(currentTime, currentTime.AddSeconds(-1) + _interval, startTime.Date + firstTimeslot, startTime.Date + lastTimeslot))
                        {
                            // StartRow counts whole intervals from startTime; for example, start
                            // 8:00, a 30-minute interval and currentTime 9:30 give 90 / 30 = 3.
                            TimeSlotItem workItem = new TimeSlotItem(item)
                            {
                                StartRow = Convert.ToInt32((currentTime - startTime).TotalMinutes / interval.TotalMinutes)
                            };

                            _timeslotItems.Add(workItem);
                            found = true;
                            bool exceedingWidth = false;
                            itemsToRemove.Add(item);
                            DateTime itemEndDateTime = item.EndDateTime;
                            // A zero-length item gets one extra second, so the loop below gives it
                            // at least one row.
                            if (item.StartDateTime == item.EndDateTime)
                                itemEndDateTime = itemEndDateTime.AddSeconds(1);
                            // Walks currentTime row by row to the item's end or the day's end,
                            // adding one row of height each time and registering the item in that
                            // row's list. currentTime is left after the item, so the remaining
                            // items in this pass are tested from there.
                            while (currentTime < itemEndDateTime && currentTime < endTime)
                            {
                                workItem.Height += 1;

                                if (!_timeslotsToItems.ContainsKey(currentTime.TimeOfDay))
                                    _timeslotsToItems.Add(currentTime.TimeOfDay, new List<TimeSlotItem>());

                                List<TimeSlotItem> workList = _timeslotsToItems[currentTime.TimeOfDay];
                                workList.Add(workItem);

                                int index = 0;
                                foreach (TimeSlotItem testItem in _timeslotsToItems[currentTime.TimeOfDay])
                                {
                                    // Each item in the row gets an equal share; for example, 10
                                    // columns and 3 items give 3 each. When there are more items
                                    // than columns, the share is 0 and the new item is dropped.
                                    int workWidth = maxColumns / workList.Count;
                                    if (workWidth < 1)
                                    {
                                        exceedingWidth = true;
                                        break;
                                    }

                                    // The last item in the row takes the leftover columns; for
                                    // example, with index 6 and 10 columns it gets 4.
                                    if (testItem == _timeslotsToItems[currentTime.TimeOfDay].Last() && (index + workWidth) < _maxColumns)
                                        workWidth = _maxColumns - index;

                                    // A width is reassigned when the share changed and still fits
                                    // in the grid, or in any case while the new item has no width
                                    // yet; only then does index move on.
                                    if ((workWidth != testItem.Width && testItem.StartColumn + workWidth <= _maxColumns) || workItem.Width == 0)
                                    {
                                        testItem.Width = workWidth;
                                        bool useIndex = true;
                                        // The start column is set to index only when no item in
                                        // the row already starts at that column.
                                        foreach (TimeSlotItem inner in workList)
                                        {
                                            if (inner.StartColumn == index)
                                            {
                                                useIndex = false;
                                                break;
                                            }
                                        }

                                        if (useIndex)
                                        {
                                            // SetStartColumn also narrows items in the same rows
                                            // that cross the new column.
                                            SetStartColumn(testItem, index, startTime);
                                        }
                                        index += workWidth;
                                    }
                                }
                                // A dropped item is removed from the placed list, from this row's
                                // list and from the remaining items, so later passes do not retry
                                // it.
                                if (exceedingWidth)
                                {
                                    _timeslotItems.Remove(workItem);
                                    workList.Remove(workItem);
                                    itemsToRemove.Add(item);
                                    break;
                                }
                                currentTime += interval;
                            }
                        }
                    }
                    foreach (IScheduleItem itemToRemove in itemsToRemove)
                    {
                        remainingItems.Remove(itemToRemove);
                    }
                    // Without a placement, moves on one row; after a placement, currentTime has
                    // already moved past the item.
                    if (!found)
                    {
                        currentTime += interval;
                    }
                }
            }
            // Conflicts are resolved before cleanup, so the widening step sees the trimmed
            // rectangles.
            ResolveConflicts();
            CleanupEmptySpace(startTime.Date);
        }

        /// <summary>
        /// Itemses the overlap.
        /// </summary>
        /// <param name="item1">The item1.</param>
        /// <param name="item2">The item2.</param>
        /// <returns></returns>
        private bool ItemsOverlap(TimeSlotItem item1, TimeSlotItem item2)
        {
            int item1Start = item1.StartRow;
            int item1End = item1.StartRow + item1.Height;
            int item2Start = item2.StartRow;
            int item2End = item2.StartRow + item2.Height;

            // Counts as overlap when item2 covers item1's start and ends within it, lies inside
            // item1, or starts within item1 (its end row included) and runs past item1's end.
            if ((item2Start <= item1Start && item2End > item1Start && item2End <= item1End) ||
                (item2Start >= item1Start && item2End <= item1End) ||
                (item2Start >= item1Start && item2Start <= item1End && item2End >= item1End))
            {
                return true;
            }
            return false;
        }

        private bool RectOverlap(Rect A, Rect B)
        {
            // Each axis overlaps when one start lies inside the other's span. Spans are half-open,
            // so rectangles that only touch, such as x 0 width 3 and x 3, do not overlap.
            bool xOverlap = ValueInRange(A.x, B.x, B.x + B.width) || ValueInRange(B.x, A.x, A.x + A.width);
            bool yOverlap = ValueInRange(A.y, B.y, B.y + B.height) || ValueInRange(B.y, A.y, A.y + A.height);

            return xOverlap && yOverlap;
        }

        /// <summary>
        /// Resolves the conflicts.
        /// </summary>
        private void ResolveConflicts()
        {
            // Checks every ordered pair of placed items. When their rectangles collide, the item
            // further left is narrowed to end where the other starts; when both start in the same
            // column, the second is moved just past the first and clipped to the grid. wide1 is
            // captured before the inner loop, so every test for item1 uses its size from before
            // that loop.
            foreach (TimeSlotItem item1 in _timeslotItems)
            {
                Rect wide1 = new Rect
                {
                    x = item1.StartColumn,
                    y = item1.StartRow,
                    width = item1.Width,
                    height = item1.Height
                };
                foreach (TimeSlotItem item2 in _timeslotItems.Where(x => x != item1))
                {
                    Rect testRect = new Rect
                    {
                        x = item2.StartColumn,
                        y = item2.StartRow,
                        width = item2.Width,
                        height = item2.Height
                    };
                    if (RectOverlap(wide1, testRect))
                    {
                        if (item1.StartColumn < item2.StartColumn)
                        {
                            item1.Width = item2.StartColumn - item1.StartColumn;
                        }
                        else if (item2.StartColumn < item1.StartColumn)
                        {
                            item2.Width = item1.StartColumn - item2.StartColumn;
                        }
                        else
                        {
                            item2.StartColumn = item1.StartColumn + item1.Width;
                            if ((item2.StartColumn + item2.Width) > _maxColumns)
                            {
                                item2.Width = _maxColumns - item2.StartColumn;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the start column.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="column">The column.</param>
        private void SetStartColumn(TimeSlotItem item, int column, DateTime date)
        {
            // After the item moves, any item in its rows that starts left of the new column and
            // extends past it is cut to end at that column, keeping a width of at least 1; the
            // item's last row is not scanned.
            item.StartColumn = column;

            TimeSpan firstTimeslot = new TimeSpan();
            TimeSpan lastTimeslot = new TimeSpan();
            GetTimeslots(item.Item, date, ref firstTimeslot, ref lastTimeslot);

            TimeSpan currentTimeslot = firstTimeslot;
            while (currentTimeslot < lastTimeslot)
            {
                if (_timeslotsToItems.ContainsKey(currentTimeslot))
                {
                    foreach (TimeSlotItem testItem in _timeslotsToItems[currentTimeslot])
                    {
                        if (testItem.StartColumn < column && (testItem.StartColumn + testItem.Width) > column)
                        {
                            testItem.Width = Math.Max(column - testItem.StartColumn, 1);
                        }
                    }
                }
                currentTimeslot += _interval;
            }
        }

        /// <summary>
        /// Values the in range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        private bool ValueInRange(int value, int min, int max)
        {
            // Half-open range: min is inside and max is not.
            return (value >= min) && (value < max);
        }
        #endregion Methods
    }
}
