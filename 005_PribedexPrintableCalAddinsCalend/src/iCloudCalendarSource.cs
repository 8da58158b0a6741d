/*
 * Adds iCloud to the host's calendar sources through MEF as an exported ICalendarSource. Only the
 * factory, name, icon and add-calendar dialog are set here; everything else is inherited from
 * CalendarSourceICS.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.iCloudSource
{
    /// <summary>
    /// A public iCloud calendar, read from its iCalendar address. Exported under SOURCE_NAME,
    /// which SourceName also returns.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class iCloudCalendarSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "iCloud";

        public override ICalendarSource Create()
        {
            return new iCloudCalendarSource();
        }

        /// <summary>
        /// Blocks until the modal form closes, then returns its result and disposes it. Any change
        /// to the collection is made by the form, not by this method.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            using (var dialog = new FormAddiCloudCalendar(calendars))
            {
                return dialog.ShowDialog();
            }
        }

        public override string SourceName => SOURCE_NAME;

        public override Image CalendarIcon => Properties.Resources.icloud;
    }
}
