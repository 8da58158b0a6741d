namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Defines an attendee for a schedule item.
    /// </summary>
    public interface IMeetingAttendee
    {
        /// <summary>
        /// Gets or sets the name of the attendee.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the email address of the attendee.
        /// </summary>
        string EmailAddress { get; set; }
    }
}
