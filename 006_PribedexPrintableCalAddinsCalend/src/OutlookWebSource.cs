using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookWebSource
{
    /// <summary>
    /// A published Outlook.com calendar, read from its ICS address. Exported under SOURCE_NAME,
    /// which SourceName also returns.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class OutlookWebSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "Outlook.com";

        public override ICalendarSource Create()
        {
            return new OutlookWebSource();
        }

        /// <summary>
        /// Passes the collection to the modal form and returns whatever it reports. The form is
        /// disposed when ShowDialog returns.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            using (var dialog = new FormAddOutlookWebCalendar(calendars))
            {
                return dialog.ShowDialog();
            }
        }

        public override string SourceName => SOURCE_NAME;

        /// <summary>
        /// Each get calls ResourceManager.GetObject with the key outlook_web under the current
        /// resource culture.
        /// </summary>
        public override Image CalendarIcon => Properties.Resources.outlook_web;
    }
}
