using System;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookTasksSource
{
	/// <summary>
	/// An Outlook task as an all-day item on its due date, or without dates (DateTime.MinValue)
	/// for Outlook's "None" due date, 1/1/4501.
	/// </summary>
	public class OutlookTaskScheduleItem : ScheduleItem
	{
		public OutlookTaskScheduleItem(ICalendarSource owner, TaskItem task) : base(owner)
		{
			ItemType = ScheduleItemType.Task;
			ID = task.EntryID;
			Title = task.Subject ?? "";
			Description = task.Body;
			IsCompleted = task.Complete;
			IsAllDay = true;
			StartDateTime = task.DueDate.Year < 4501 ? task.DueDate.Date : DateTime.MinValue;
			EndDateTime = task.DueDate.Year < 4501 ? task.DueDate.Date.AddDays(1).AddSeconds(-1) : DateTime.MinValue;

			if (task.Categories != null)
			{
				// Outlook keeps categories as one comma-separated string.
				Categories = task.Categories.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
			}

			// As the Outlook calendar source does, an item whose category is unknown takes the
			// calendar's appearance.
			InitializeAppearance();
			Appearance = Appearance ?? owner.ItemAppearance;
		}
	}
}
