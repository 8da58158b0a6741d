using System.Windows;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    /// <summary>
    /// Lets the user pick the VueMinder data folder and check the calendars to add. The caller
    /// reads the checked calendars from the view model (DataContext) after a true DialogResult.
    /// </summary>
    public partial class AddVueMinderSourceWindow : Window
    {
        public AddVueMinderSourceWindow(ICalendarCollection calendars)
        {
            InitializeComponent();
            DataContext = new AddVueMinderSourceViewModel(calendars, Dispatcher);
            Closed += (sender, e) => ((AddVueMinderSourceViewModel) DataContext).Cleanup();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
