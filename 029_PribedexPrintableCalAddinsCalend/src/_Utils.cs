/*
 * Declares two enums: three color-source modes, and four node kinds, which are a group plus event,
 * task and note calendars.
 */
namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    public enum ColorModeType
    {
        CalendarDataSourceColor,
        CustomCategoryColor,
        VueMinderColor
    }

    public enum CalendarNodeType
    {
        Group,
        EventCalendar,
        TaskCalendar,
        NoteCalendar,
    }
}
