using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Google.Apis.Tasks.v1;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// This provides the view model for the <see cref="AddGoogleTasksSourceWindow"/>.
	/// </summary>
	/// <remarks>
	/// This has several capabilities:
	/// 
	///		<list type="bullet">
	///		<item><description>Enter an account name and type of (add new account).</description></item>
	///		<item><description>Select an account name and type of (use existing account) from a drop list.</description></item>
	///		</list>
	/// 
	/// Both capabilities are connected to the idea of clicking the Next button which
	/// attempts to connect to the Google account and obtain a list of calendars or task 
	/// lists that may be downloaded.  Once the connection succeeds, the user is
	/// shown the available calendars or task lists and they can check them.
	/// 
	/// Technically, it is only necessary to have an account name, but the interface
	/// may be a little confusing to the user, therefore there are two possible sets of
	/// controls with which the user can attempt to establish a connection.
	/// 
	/// <list type="bullet">
	/// <item><description><see cref="AddGoogleTasksSourceWindow"/> binds to an instance of this time.</description></item>
	/// <item><description>This class binds to a <see cref="GoogleService"/> instance.</description></item>
	/// <item><description><see cref="GoogleService"/> binds to a given Google account name.</description></item>
	/// </list>
	/// </remarks>
	public class AddGoogleTasksSourceViewModel : AddGoogleSourceViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AddGoogleTasksSourceViewModel"/> class.
		/// </summary>
		public AddGoogleTasksSourceViewModel(ICalendarCollection calendars, Dispatcher dispatcher) : base(calendars, dispatcher)
		{
		}

		/// <summary>
		/// Tries to connect to Google to refresh the source.
		/// </summary>
		/// <returns>True if successful.</returns>
		/// <remarks>
		/// Returns when the service has connected successfully, or we have a reason to believe
		/// that it will not be able to connect.
		/// 
		/// This method handles it own exceptions and reports them via various MessageBox instances.
		/// </remarks>
		protected override async Task<bool> RefreshCalendarListAsync()
		{
			var success = false;

			try
			{
				// For a new account the typed name becomes the selected one, so the connect call
				// and the existing-list check below both use it.
				if (AccountOption == AccountOption.AddNewAccount)
					SelectedAccountName = AddAccountName;
				var googleService = GoogleService.Instance;
				// ConfigureAwait(false) lets the rest run on any thread, so every UI change after
				// this goes through Dispatcher.Invoke.
				await googleService.ConnectAsync(SelectedAccountName).ConfigureAwait(false);
				var service = googleService.TasksService;

				Dispatcher.Invoke(() =>
				{
					Mouse.OverrideCursor = Cursors.Wait;
					AvailableCalendars.Clear();

					var calendarAlreadyExists = new List<string>();
					foreach (var c in CurrentCalendars)
						if (c.SourceName == GoogleTasksSource.SOURCE_NAME && c.DataLocation == SelectedAccountName)
						{
							calendarAlreadyExists.Add(c.CalendarId);
						}

					CalendarNodeViewModel node;

					node = new CalendarNodeViewModel(CalendarNodeType.TaskListsRoot);
					// Returning here exits only the lambda and leaves success false, so the caller
					// goes back to the account step.
					if (null == service)
					{
						MessageBox.Show("Unable to connect to Google Tasks.", "Error Connecting to Google Tasks", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}

					var entries = googleService.TaskLists;
					if (null == entries)
					{
						MessageBox.Show("Unable to connect to Google Tasks.", "Error Connecting to Google Tasks", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}

					foreach (var entry in entries)
					{
						var taskList = new CalendarNodeViewModel(entry);

						// Task lists already added for this account start checked.
						taskList.IsChecked = calendarAlreadyExists.Contains(taskList.Id);
						node.AvailableCalendars.Add(taskList);
					}

					AvailableCalendars.Add(node);
					// Invoke runs synchronously, so success is set before the return below reads
					// it.
					success = true;
				});
			}
			catch (Exception ex)
			{
				// The error is shown here and false is returned rather than rethrowing, so the
				// caller shows no second error.
				Dispatcher.Invoke(() => MessageBox.Show("A problem occurred while attempting to connect to Google Tasks:\n" + ex.Message,
					"Error Connecting to Google Tasks", MessageBoxButton.OK, MessageBoxImage.Error));
			}
			finally
			{
				// The wait cursor is reset even when connecting failed.
				Dispatcher.Invoke(() => Mouse.OverrideCursor = null);
			}

			return success;
		}
	}
}
