namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Contains arguments for when a calendar is added, removed, or updated
    /// in a collection.
    /// </summary>
    public class CalendarEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the calendar that was added, removed, or updated.
        /// </summary>
        public ICalendarSource Calendar { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarEventArgs"/> class.
        /// </summary>
        public CalendarEventArgs(ICalendarSource calendar)
        {
            // The calendar is stored without a null check, and one args type serves add, remove
            // and update, so the event raised tells which change happened.
            Calendar = calendar;
        }
    }
}
