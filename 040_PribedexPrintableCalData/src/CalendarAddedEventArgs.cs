/*
 * Event data that carries the calendar source an added-calendar notification refers to.
 */
using System;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data {
	public class CalendarAddedEventArgs : EventArgs {
		public CalendarAddedEventArgs(ICalendarSource calendar) {
			Calendar = calendar;
		}

		public ICalendarSource Calendar { get; }
	}
}
