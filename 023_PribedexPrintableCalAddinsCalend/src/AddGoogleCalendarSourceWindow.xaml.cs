/*
 * Code-behind for the dialog that adds a Google Calendar source. It binds an
 * AddGoogleCalendarSourceViewModel built from the existing calendars and the given source, and
 * closes with a true or false dialog result.
 */
using System.Windows;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// Interaction logic for AddGoogleCalendarSourceWindow.xaml
	/// </summary>
	public partial class AddGoogleCalendarSourceWindow : Window
	{
		public AddGoogleCalendarSourceWindow(
			ICalendarCollection calendars, 
			GoogleCalendarSource calendarSource)
		{
			InitializeComponent();
			// The window's own Dispatcher is passed so the view model's asynchronous work can run
			// its UI updates on this window's thread.
			DataContext = new AddGoogleCalendarSourceViewModel(calendars, Dispatcher, calendarSource);
		}

		void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		void OkButton_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}
	}
}
