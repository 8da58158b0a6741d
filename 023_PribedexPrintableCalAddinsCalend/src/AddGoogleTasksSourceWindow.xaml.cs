/*
 * Code-behind for the dialog that adds Google Tasks lists. It binds an
 * AddGoogleTasksSourceViewModel built from the existing calendars, and closes with a dialog result
 * of true for OK or false for Cancel.
 */
using System.Windows;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
    /// <summary>
    /// Interaction logic for AddGoogleTasksSourceWindow.xaml
    /// </summary>
    public partial class AddGoogleTasksSourceWindow : Window
    {
        public AddGoogleTasksSourceWindow(ICalendarCollection calendars)
        {
            InitializeComponent();
            // The view model uses this Dispatcher to run list and cursor updates on the UI thread
            // after connecting asynchronously.
            DataContext = new AddGoogleTasksSourceViewModel(calendars, Dispatcher);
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
