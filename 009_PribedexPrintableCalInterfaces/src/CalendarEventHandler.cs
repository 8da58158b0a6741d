namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a method to handle the adding or updating of a calendar
    /// in a collection.
    /// </summary>
    public delegate void CalendarEventHandler(object source, CalendarEventArgs args);
}
