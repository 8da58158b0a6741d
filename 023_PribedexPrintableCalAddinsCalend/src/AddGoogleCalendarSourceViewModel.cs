/*
 * Fills the tree of selectable Google calendars for the add-calendar dialog. It connects the
 * chosen account through the shared GoogleService. Then, on the dispatcher thread, it sorts the
 * account's calendars into a writable root and a read-only root and pre-checks those already in
 * the calendar collection. The result tells the caller whether the list was built, and connection
 * failures are shown in message boxes instead of being thrown.
 */
using Google.Apis.Calendar.v3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	public class AddGoogleCalendarSourceViewModel : AddGoogleSourceViewModelBase
	{
		GoogleCalendarSource _calendarSource;

		public AddGoogleCalendarSourceViewModel(ICalendarCollection calendars, Dispatcher dispatcher, GoogleCalendarSource calendarSource) : base(calendars, dispatcher)
		{
			_calendarSource = calendarSource;
		}

		#region Methods

		protected override async Task<bool> RefreshCalendarListAsync()
		{
			bool success = false;

			try
			{
				// When a new account is being added, the typed name becomes the selected account,
				// so both the connection and the duplicate check below use it.
				if (AccountOption == AccountOption.AddNewAccount) {
					SelectedAccountName = AddAccountName;
				}

				GoogleService googleService = GoogleService.Instance;
				// ConfigureAwait(false) lets the rest run off the UI thread, which is why every
				// cursor, collection and message box change below goes through Dispatcher.Invoke.
				await googleService.ConnectAsync(SelectedAccountName).ConfigureAwait(false);
				var service = googleService.CalendarService;

				Dispatcher.Invoke(() =>
				{
					Mouse.OverrideCursor = Cursors.Wait;

					// build tree of calendars
					AvailableCalendars.Clear();

					List<string> existingCalendars = new List<string>();

					ICalendarCollection currentCalendars = this.CurrentCalendars;

					// Only calendars from this source and this same account count, so the same
					// calendar id under another account stays unchecked.
					foreach (ICalendarSource c in currentCalendars.Where(c => c.SourceName == GoogleCalendarSource.SOURCE_NAME && c.DataLocation == this.SelectedAccountName))
					{
						existingCalendars.Add(c.CalendarId);
					}

					CalendarNodeViewModel myCalendarsNode = new CalendarNodeViewModel(CalendarNodeType.MyCalendarsRoot);
					CalendarNodeViewModel otherCalendarsNode = new CalendarNodeViewModel(CalendarNodeType.OtherCalendarsRoot);

					if (service == null)
					{
						MessageBox.Show("Unable to connect to Google Calendar.", "Error Connecting to Google Calendar", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
					else if (googleService.Calendars != null)
					{
						foreach (Google.Apis.Calendar.v3.Data.CalendarListEntry entry in googleService.Calendars.OrderBy(x => x.Summary))
						{
							CalendarNodeViewModel c = new CalendarNodeViewModel(entry, _calendarSource.UseModernColors);

							// Owner or writer access puts a calendar under the my-calendars root,
							// and any other role goes under other calendars.
							if (entry.AccessRole == "owner" || entry.AccessRole == "writer")
							{
								myCalendarsNode.AvailableCalendars.Add(c);
							}
							else
							{
								otherCalendarsNode.AvailableCalendars.Add(c);
							}

							c.IsChecked = existingCalendars.Contains(c.Id);
						}

					   AvailableCalendars.Add(myCalendarsNode);
					   AvailableCalendars.Add(otherCalendarsNode);

							// This is the only path that reports success, so a null service or a
							// null calendar list leaves the result false.
							success = true;
					}
					else
					{
						MessageBox.Show("Unable to connect to Google Calendar.", "Error Connecting to Google Calendar", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				});
		}
			catch (Exception ex)
			{
				Dispatcher.Invoke(() =>
				{
					MessageBox.Show("A problem occurred while attempting to connect to Google Calendar:\n" + ex.Message, "Error Connecting to Google Calendar", MessageBoxButton.OK, MessageBoxImage.Error);
				});
			}
		finally
		{
				// This runs after both success and failure, so the wait cursor set above is always
				// cleared.
				Dispatcher.Invoke(() =>
				{
					Mouse.OverrideCursor = null;
				});
				}

			return success;
		}

		#endregion
	}
}
