using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource
{
    /// <summary>
    /// A Remember The Milk task list, read from its iCalendar (Events) address. Exported under
    /// SOURCE_NAME, which SourceName also returns. The add dialog is the WinForms form, which checks
    /// the address by downloading it and names the list; the WPF AddRtmSourceWindow is not shown.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class RememberTheMilkSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "Remember The Milk";

        public override ICalendarSource Create()
        {
            return new RememberTheMilkSource();
        }

        /// <summary>
        /// The form adds the calendar to calendars itself on OK; this only returns the dialog's
        /// result.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            using (var dialog = new FormAddRtmCalendar(calendars))
            {
                return dialog.ShowDialog();
            }
        }

        public override string SourceName => SOURCE_NAME;

        public override Image CalendarIcon => Properties.Resources.remember_the_milk;
    }
}
