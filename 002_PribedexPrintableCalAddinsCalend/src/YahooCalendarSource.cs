using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.YahooCalendarSource
{
    /// <summary>
    /// A Yahoo! Calendar, read from its shared ICS address. Exported under SOURCE_NAME, which
    /// SourceName also returns.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class YahooCalendarSource : CalendarSourceICS
    {
        public const string SOURCE_NAME = "Yahoo! Calendar";

        public override ICalendarSource Create()
        {
            return new YahooCalendarSource();
        }

        /// <summary>
        /// Shows the WPF window; on OK adds one calendar whose address is both its id and its
        /// location, under the name the user entered.
        /// </summary>
        public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            var viewModel = new AddYahooCalendarSourceViewModel();
            var window = new AddYahooCalendarSourceWindow(viewModel);
            if (window.ShowDialog() != true)
            {
                return DialogResult.Cancel;
            }

            calendars.Add(new YahooCalendarSource
            {
                ItemAppearance = DrawUtils.GetRandomAppearance(),
                CalendarId = viewModel.Url,
                CalendarName = viewModel.CalendarName,
                DataLocation = viewModel.Url
            });
            return DialogResult.OK;
        }

        public override string SourceName => SOURCE_NAME;

        public override Image CalendarIcon => Properties.Resources.yahoo;
    }
}
