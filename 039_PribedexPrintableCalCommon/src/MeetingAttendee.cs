/*
 * Holds an attendee's name and email address and formats them for display.
 */
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public class MeetingAttendee : IMeetingAttendee
    {
        public MeetingAttendee()
        {
        }

        /// <summary>
        /// Null arguments become empty strings. The parameterless constructor instead leaves both
        /// properties null.
        /// </summary>
        public MeetingAttendee(string name, string emailAddress)
        {
            Name = name ?? string.Empty;
            EmailAddress = emailAddress ?? string.Empty;
        }

        public string EmailAddress { get; set; }
        
        public string Name { get; set; }

        /// <summary>
        /// Whitespace-only values count as missing. If both are present the result is Name
        /// &lt;EmailAddress&gt;; otherwise it is the email, then the name, then an empty string.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrWhiteSpace(Name) && !string.IsNullOrWhiteSpace(EmailAddress))
            {
                return Name + " <" + EmailAddress + ">";
            }
            if (!string.IsNullOrWhiteSpace(EmailAddress))
            {
                return EmailAddress;
            }
            if (!string.IsNullOrWhiteSpace(Name))
            {
                return Name;
            }
            return string.Empty;
        }
    }
}
