namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;

/// <summary>
/// The kind of node in the calendar tree: a store at the top level, or a calendar folder below it.
/// </summary>
public enum CalendarNodeType
{
    Folder,
    Calendar
}
