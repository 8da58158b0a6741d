namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a type of calendar source.
    /// </summary>
    public interface ICalendarSourceType
    {
        /// <summary>
        /// Gets the name of the calendar source type.
        /// </summary>
        string SourceName { get; }
    }
}
