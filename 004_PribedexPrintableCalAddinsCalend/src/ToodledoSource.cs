/*
 * Adds Toodledo to the host's calendar sources through MEF. The class is exported as an
 * ICalendarSource, and Create hands out a fresh instance. Adding a calendar is passed to a
 * WinForms dialog. Everything else comes from CalendarSourceICS.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ToodledoSource
{
    /// <summary>
    /// Toodledo tasks, read from the account's iCalendar feed address. Exported under
    /// SOURCE_NAME, which SourceName also returns.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class ToodledoSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "Toodledo";

        public override ICalendarSource Create()
        {
            return new ToodledoSource();
        }

        /// <summary>
        /// Adds nothing itself: the form gets the collection, and its DialogResult is returned
        /// unchanged. The using block disposes the form once ShowDialog returns.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            using (var dialog = new FormAddToodledoCalendar(calendars))
            {
                return dialog.ShowDialog();
            }
        }

        public override string SourceName => SOURCE_NAME;

        public override Image CalendarIcon => Properties.Resources.toodledo;
    }
}
