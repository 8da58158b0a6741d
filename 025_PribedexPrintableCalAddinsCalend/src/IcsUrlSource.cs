/*
 * Plug-in calendar source for iCalendar data fetched from a URL. It is exported through MEF as an
 * ICalendarSource, with its display name as metadata. Download and the other behaviour are
 * inherited from CalendarSourceICS, while this class supplies the add dialog, the name and the
 * icon.
 */
using System.ComponentModel.Composition;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using System.Drawing;
using System.Windows.Forms;

namespace Pribedex.PrintableCal.Addins.CalendarSources.IcsUrlSource
{
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class IcsUrlSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "iCalendar URL";

        public override ICalendarSource Create()
        {
            return new IcsUrlSource();
        }

        /// <summary>
        /// Shows FormAddIcsUrl modally and passes back its result; OK means the form has already
        /// added a new source to calendars.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            DialogResult result = DialogResult.Cancel;
            using (FormAddIcsUrl dialog = new FormAddIcsUrl(calendars))
            {
                result = dialog.ShowDialog();
            }
            return result;
        }

        public override string SourceName
        {
            get { return SOURCE_NAME; }
        }

        public override Image CalendarIcon
        {
            get { return Properties.Resources.iCalendar; }
        }
    }
}
