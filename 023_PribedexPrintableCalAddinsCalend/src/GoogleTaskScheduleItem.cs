using Google.Apis.Tasks.v1.Data;
using System;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// A task turned into an all-day schedule item, or into an undated item when it has no due
	/// date.
	/// </summary>
	class GoogleTaskScheduleItem : ScheduleItem
	{
		public GoogleTaskScheduleItem(ICalendarSource owner, Task googleTask) : base(owner)
		{
			ItemType = ScheduleItemType.Task;

			if (!String.IsNullOrEmpty(googleTask.Notes))
			{
				Description = googleTask.Notes;
			}

			// googleTask.Due is a UTC date that has been converted to local time, which can
			// shift it onto the previous or next day. Removing the local UTC offset restores
			// the original due date.

			if (googleTask.Due.HasValue)
			{
				IsAllDay = true;

				//fix due date
				// first - get offset
				TimeSpan offSet = System.TimeZone.CurrentTimeZone.GetUtcOffset((DateTime)googleTask.Due);
				// second - remove offset from due date
				DateTime dueDateCorrected = (DateTime)googleTask.Due - offSet;
				//third - get the date from corrected due date
				StartDateTime = dueDateCorrected.Date;
				// last - set end date time based on date from corrected due date 
				EndDateTime = dueDateCorrected.Date.AddDays(1).AddSeconds(-1);
			}
			else
			{
				// With no due date both ends are MinValue; the source keeps such tasks whatever
				// the print range.
				StartDateTime = DateTime.MinValue;
				EndDateTime = DateTime.MinValue;
			}

			Title = googleTask.Title;

			if (googleTask.Completed.HasValue)
			{
				IsCompleted = true;
				Title += " (Completed)";
			}
			InitializeAppearance();
		}

		static DateTime ConvertToDateTime(string googleTaskDueDate)
		{
			return System.Xml.XmlConvert.ToDateTime(googleTaskDueDate, System.Xml.XmlDateTimeSerializationMode.Utc);
		}
	}
}
