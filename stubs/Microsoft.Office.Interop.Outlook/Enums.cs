// Stand-in for Outlook's enumerations (Microsoft.Office.Interop.Outlook): Outlook is a host program
// that can't be had here. The members the code names, with Outlook's values.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderCalendar = 9,
        olFolderTasks = 13,
    }

    public enum OlItemType
    {
        olAppointmentItem = 1,
        olTaskItem = 3,
    }

    /// <summary>
    /// Outlook also has olFreeBusyOnly (0) and olFreeBusyAndSubject (1).
    /// </summary>
    public enum OlCalendarDetail
    {
        olFullDetails = 2,
    }

    public enum OlRecurrenceState
    {
        olApptNotRecurring = 0,
        olApptMaster = 1,
        olApptOccurrence = 2,
        olApptException = 3,
    }

    /// <summary>
    /// Outlook also has olRecursMonthNth (3) and olRecursYearNth (6), which are left out here.
    /// </summary>
    public enum OlRecurrenceType
    {
        olRecursDaily = 0,
        olRecursWeekly = 1,
        olRecursMonthly = 2,
        olRecursYearly = 5,
    }

    [System.Flags]
    public enum OlDaysOfWeek
    {
        olSunday = 1,
        olMonday = 2,
        olTuesday = 4,
        olWednesday = 8,
        olThursday = 16,
        olFriday = 32,
        olSaturday = 64,
    }

    public enum OlCategoryColor
    {
        olCategoryColorNone = 0,
        olCategoryColorRed = 1,
        olCategoryColorOrange = 2,
        olCategoryColorPeach = 3,
        olCategoryColorYellow = 4,
        olCategoryColorGreen = 5,
        olCategoryColorTeal = 6,
        olCategoryColorOlive = 7,
        olCategoryColorBlue = 8,
        olCategoryColorPurple = 9,
        olCategoryColorMaroon = 10,
        olCategoryColorSteel = 11,
        olCategoryColorDarkSteel = 12,
        olCategoryColorGray = 13,
        olCategoryColorDarkGray = 14,
        olCategoryColorBlack = 15,
        olCategoryColorDarkRed = 16,
        olCategoryColorDarkOrange = 17,
        olCategoryColorDarkPeach = 18,
        olCategoryColorDarkYellow = 19,
        olCategoryColorDarkGreen = 20,
        olCategoryColorDarkTeal = 21,
        olCategoryColorDarkOlive = 22,
        olCategoryColorDarkBlue = 23,
        olCategoryColorDarkPurple = 24,
        olCategoryColorDarkMaroon = 25,
    }
}
