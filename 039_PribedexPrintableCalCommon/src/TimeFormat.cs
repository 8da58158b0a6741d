using System.ComponentModel;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// How a template writes an item's times (see CalendarUtils.GetTimeString). The description
    /// shows an example of each, for the list a user chooses from.
    /// </summary>
    public enum TimeFormat
    {
        /// <summary>12-hour clock with AM/PM, whatever the culture: "1:30 PM".</summary>
        [Description("1:30 PM")]
        Standard,

        /// <summary>12-hour clock with lowercase am/pm: "1:30pm".</summary>
        [Description("1:30pm")]
        AmPmLower,

        /// <summary>12-hour clock, lowercase a/p, minutes left out on the hour: "1:30p", "1p".</summary>
        [Description("1:30p, 1p")]
        ShortAllLowercaseOmitMinutesIfZero,

        /// <summary>24-hour clock: "13:30".</summary>
        [Description("13:30")]
        MilitaryTime,

        /// <summary>The current culture's short time pattern.</summary>
        [Description("System format")]
        LocalTime
    }
}
