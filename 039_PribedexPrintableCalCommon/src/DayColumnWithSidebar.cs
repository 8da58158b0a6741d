/*
 * Lays out one day's timed items in a single top-to-bottom sweep, giving each item a narrow
 * sidebar column that spans its duration and a text area to its right. Items still running are
 * kept in a holder list. A new item starts in the column after the rightmost running item, and the
 * text of running items stops growing when new items start beside them. Items move to
 * TimeslotItems when they end or when the sweep finishes, after which one-row text areas may be
 * extended on small rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
	public class DayColumnWithSidebar
	{
		public List<TimeSlotItemWithSidebar> TimeslotItems { get; } = new List<TimeSlotItemWithSidebar>();

		private List<ScheduleItemType> _excludeItemTypes = new List<ScheduleItemType>();
		private Dictionary<TimeSlotItem, List<TimeSpan>> _itemsToTimeslots = new Dictionary<TimeSlotItem, List<TimeSpan>>();
		private TimeSpan _endTime;
		private TimeSpan _interval;
		private int _maxColumns;
		private TimeSpan _startTime;

		public void ExcludeItemType(ScheduleItemType itemType)
		{
			_excludeItemTypes.Add(itemType);
		}

		public void Initialize(ICalendarCollection calendars, DateTime startTime, DateTime endTime, TimeSpan interval, int maxColumns, double rowHeight, bool includeTimedMultidayItems)
		{
			_startTime = startTime.TimeOfDay;
			_endTime = endTime.TimeOfDay;
			_interval = interval;
			_maxColumns = maxColumns;
			List<IScheduleItem> foundItems = calendars.GetItemsInRange(startTime, endTime, true, false, includeTimedMultidayItems, false);
			Initialize(startTime, endTime, interval, maxColumns, rowHeight, foundItems);
		}

		private void Initialize(DateTime startTime, DateTime endTime, TimeSpan interval, int maxColumns, double rowHeight, List<IScheduleItem> items)
		{
			DateTime currentTime = startTime;
			int currentSidebarCol = 0;
			int currentRow = 0;


			List<TimeSlotItemWithSidebar> holderList = new List<TimeSlotItemWithSidebar>();

			while (currentTime < endTime)
			{

				// Check the holder list to see if there are any items that need to be removed
				foreach (TimeSlotItemWithSidebar item in holderList.Where(x => x.Item.EndDateTime <= currentTime).ToList())
				{
					// An item that ends before its text height was set gets text as tall as its
					// sidebar.
					if (item.TextHeight == 0)
						item.TextHeight = item.SidebarHeight;

					TimeslotItems.Add(item);
					holderList.Remove(item);
				}
				// New items start one column right of the rightmost running item, or at column 0
				// when none are running.
				if (holderList.Count > 0)
					currentSidebarCol = (holderList.Max(x => x.StartColumn)) + 1;
				else
					currentSidebarCol = 0;


				DateTime nextTimeslot = currentTime + interval;
				// Get the next group of items that have start times within the current time period after removing them from the items list
				List<IScheduleItem> foundItems = items.Where(x => x.StartDateTime < nextTimeslot).ToList();
				// Found items are removed from the passed list, so each item is placed only once.
				if (foundItems.Count > 0)
				{
					// Add text height to the current ones to do that don't have text height yet
					foreach (TimeSlotItemWithSidebar item in holderList.Where(x => x.TextHeight == 0 && x.StartColumn >= currentSidebarCol - 1))
					{
						// Running items in the rightmost occupied column get their text height
						// fixed at the rows they have run so far, since new items now start beside
						// them.
						item.TextHeight = currentRow - item.StartRow;
					}
					foreach (IScheduleItem item in foundItems)
					{
						items.Remove(item);
					}
				}

				int freeColumns = maxColumns - currentSidebarCol;
				for (int i = 0; i < foundItems.Count; i++)
				{
					TimeSlotItemWithSidebar tsItem = new TimeSlotItemWithSidebar(foundItems[i]);
					tsItem.StartColumn = currentSidebarCol;
					tsItem.StartRow = currentRow;

					int readbleColumns = currentSidebarCol + 1;
					if (foundItems.Count > 1)
					{
						// Several new items share the free columns. For example, with 12 columns,
						// start column 2 and 3 items, they start at columns 2, 5 and 8 with text
						// widths 2, 2 and, for the last one, 3.
						readbleColumns = currentSidebarCol + (freeColumns) / foundItems.Count;
						tsItem.TextWidth = readbleColumns - currentSidebarCol - 1;
					}
					if (i == foundItems.Count - 1)
					{
						// The last new item's text reaches the grid's last column; a single item
						// at column 0 of 12 gets text width 11.
						tsItem.TextWidth = maxColumns - tsItem.StartColumn - 1;
					}

					currentSidebarCol = readbleColumns;
					holderList.Add(tsItem);
				}

				// Set the height of the sidebar items
				foreach (TimeSlotItemWithSidebar item in holderList.Where(x => x.SidebarHeight == 0))
				{
					DateTime itemEndTime = item.Item.EndDateTime;
					if (itemEndTime > endTime)
						itemEndTime = endTime;
					int height = 0;
					// Sidebar height counts interval steps from the current row to the item's end,
					// clamped to endTime, with a minimum of 1; for example, 9:00 to 10:15 in
					// 30-minute steps gives 3.
					for (DateTime sidebarTime = currentTime; sidebarTime < itemEndTime; sidebarTime += interval)
					{
						height++;
					}
					if (height == 0)
						height = 1;
					item.SidebarHeight = height;
				}
				currentTime = currentTime + interval;
				currentRow++;
			}

			// Add the holder items back in once there is no more text height to add
			foreach (TimeSlotItemWithSidebar item in holderList.Where(x => x.TextHeight == 0))
			{
				// Items still running when the sweep ends get text down to the last row.
				item.TextHeight = currentRow - item.StartRow;
			}


			foreach (TimeSlotItemWithSidebar item in holderList)
			{
				TimeslotItems.Add(item);
			}

			// When rowHeight is below 23, a one-row text area outside the last row grows to two
			// rows if no later item whose text reaches this item's column starts in the very next
			// row.
			if (rowHeight < 23)
			{
				foreach (TimeSlotItemWithSidebar item in TimeslotItems.Where(x => x.TextHeight == 1 && x.StartRow < currentRow - 1))
				{
					TimeSlotItemWithSidebar nextItem = TimeslotItems.OrderBy(x => x.StartRow).FirstOrDefault(x => x.StartRow > item.StartRow && !(x.StartColumn + x.TextWidth < item.StartColumn));
					if ((nextItem == null) || (nextItem.StartRow > item.StartRow + 1))
						item.TextHeight = 2;
				}
			}
		}
	}
}
