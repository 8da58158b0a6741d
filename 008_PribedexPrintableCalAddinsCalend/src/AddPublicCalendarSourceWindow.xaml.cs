/*
 * Hosts the public calendar picker dialog, binding it to a view model that uses this window's
 * dispatcher. OK and Cancel set DialogResult, so ShowDialog returns true only after OK.
 */
using System.Windows;
using System.Windows.Controls;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource
{
    public partial class AddPublicCalendarSourceWindow : Window
    {
        public AddPublicCalendarSourceWindow(ICalendarCollection calendars)
        {
            InitializeComponent();
            var vm = new AddPublicCalendarSourceViewModel(calendars,Dispatcher);
            DataContext = vm;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
