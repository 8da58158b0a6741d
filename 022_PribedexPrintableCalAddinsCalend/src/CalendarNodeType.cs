namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// The kind of node in the folder tree: one of the two roots, or a folder below the mailbox's
    /// root or the public folders' root.
    /// </summary>
    public enum CalendarNodeType
    {
        MyCalendarsRoot,
        PublicCalendarsRoot,
        Folder,
        Calendar,
        Tasks,
        PublicFolder,
        PublicCalendar,
        PublicTasks
    }
}
