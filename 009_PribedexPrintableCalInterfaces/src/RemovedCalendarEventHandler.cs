namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a method to handle a calendar's removal from a collection.
    /// </summary>
    public delegate void RemovedCalendarEventHandler(object source, CalendarEventArgs args);
}
