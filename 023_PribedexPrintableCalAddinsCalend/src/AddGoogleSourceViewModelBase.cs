using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// Shared wizard state for adding Google sources: pick or type an account, press Next to
	/// connect, then check entries in the returned tree.
	/// </summary>
	public abstract class AddGoogleSourceViewModelBase : ViewModelBase
	{
		AccountOption _accountOption;
		ICommand _backCommand;
		bool _isConnecting;
		bool _isShowingAvailableCalendars;
		ICommand _nextCommand;

		/// <summary>
		/// The available calendars.
		/// </summary>
		public ObservableCollection<CalendarNodeViewModel> AvailableCalendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

		/// <summary>
		/// The available accounts names.
		/// </summary>
		/// <remarks>
		/// We allow multiple source types and multiple calendars for each source type so we will allow 
		/// multiple accounts to be associated with each source type.
		/// </remarks>
		public ObservableCollection<string> ExistingAccountNames { get; } = new ObservableCollection<string>();

		/// <summary>
		/// InitializeAccountNames reads CurrentCalendars, so both properties must be assigned
		/// before it runs.
		/// </summary>
		protected AddGoogleSourceViewModelBase(ICalendarCollection calendars, Dispatcher dispatcher)
		{
			CurrentCalendars = calendars;
			Dispatcher = dispatcher;

			InitializeAccountNames();
		}

		/// <summary>
		/// The account option that is selected.
		/// </summary>
		public AccountOption AccountOption
		{
			get { return _accountOption; }
			set
			{
				if (_accountOption != value)
				{
					_accountOption = value;
					RaisePropertyChanged("AccountOption");
				}
			}
		}

		string _addAccountName = "";

		/// <summary>
		/// The user-supplied account name.
		/// </summary>
		public string AddAccountName
		{
			get { return _addAccountName; }
			set
			{
				// The stored name is the filename-sanitized form, so it may differ from what was
				// typed: invalid characters become '_'.
				var sanitizedName = PathSanitizer.SanitizeFilename(value, '_');

				if (_addAccountName != sanitizedName)
				{
					_addAccountName = sanitizedName;
					RaisePropertyChanged("AddAccountName");
					// Any change to the typed name selects the add-new-account option.
					AccountOption = AccountOption.AddNewAccount;
				}
			}
		}

		/// <summary>
		/// Command that aborts showing available calendars and returns to selecting an account.
		/// </summary>
		public ICommand BackCommand => _backCommand
			?? (_backCommand = new RelayCommand(
				() => { IsShowingAvailableCalendars = false; },
				() => (IsShowingAvailableCalendars)));

		/// <summary>
		/// The sources in <see cref="AvailableCalendars" /> that have been checked.
		/// </summary>
		public IList<CalendarNodeViewModel> CheckedCalendars
		{
			get
			{
				// A fresh list is built on every read, so changing it never changes the tree.
				var result = new List<CalendarNodeViewModel>();

				foreach (var node in AvailableCalendars)
				{
					if (node.IsChecked)
						result.Add(node);

					result.AddRange(node.CheckedCalendars);
				}

				return result;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this view model is communicating with Google to 
		/// connect, refresh and download.
		/// </summary>
		/// <remarks>
		/// This is true if the last call to <see cref="NextCommand"/> has not yet completed.
		/// </remarks>
		public bool IsConnecting
		{
			get { return _isConnecting; }
			set
			{
				if (_isConnecting != value)
				{
					_isConnecting = value;
					RaisePropertyChanged("IsConnecting");
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether or not to display the <see cref="AvailableCalendars"/>.
		/// </summary>
		/// <remarks>
		/// This is initially false and is set to true when the <see cref="NextCommand"/> starts.
		/// It is set to false again by the <see cref="BackCommand"/> or if connecting fails.
		/// </remarks>
		public bool IsShowingAvailableCalendars
		{
			get { return _isShowingAvailableCalendars; }
			set
			{
				if (_isShowingAvailableCalendars != value)
				{
					_isShowingAvailableCalendars = value;
					RaisePropertyChanged("IsShowingAvailableCalendars");
					RaisePropertyChanged(()=>AccountOption);
				}
			}
		}

		/// <summary>
		/// Command that attempts to connect to Google to refresh the calendar list, and then
		/// display that list in <see cref="AvailableCalendars"/>.  While this is taking place
		/// <see cref="IsConnecting"/> is set to true.
		/// </summary>
		public ICommand NextCommand => _nextCommand
			?? (_nextCommand = new RelayCommand(
				async () =>
				{
					// Set this true immediately so that the cancel button is visible to the user
					// during the (potentially long) subsequent calls (authenticating and downloading).
					IsShowingAvailableCalendars = true;
					// The command's can-execute check requires the list to be hidden and either a
					// selected existing name or a non-blank typed name.
					IsConnecting = true;
					try
					{
						// A false result means the refresh has already reported its own error;
						// hiding the list returns the user to the account step.
						if (!await RefreshCalendarListAsync())
						{
							IsShowingAvailableCalendars = false;
							return;
						}
						// Invoke keeps the collection change on the dispatcher's thread, whichever
						// thread the await resumed on.
						Dispatcher.Invoke(() =>
						{
							// Must restore the state where the window is only showing account options.
							if (AccountOption == AccountOption.AddNewAccount && !ExistingAccountNames.Contains(SelectedAccountName))
							{
								// A new account that connected is remembered in the drop list so
								// it can later be picked as an existing one.
								ExistingAccountNames.Add(SelectedAccountName);
								AccountOption = AccountOption.UseExistingAccount;
								AddAccountName = "";
								RaisePropertyChanged(()=>ExistingAccountNames);
								RaisePropertyChanged(()=>AccountOption);
							}
						});
					}
					catch (Exception ex)
					{
						IsConnecting = false;
						IsShowingAvailableCalendars = false;
						// Only exceptions that escape RefreshCalendarListAsync are reported here.
						FormError.ShowError(ex);
					}
					finally
					{
						// Always cleared, whether the refresh succeeded, returned false or threw.
						IsConnecting = false;
						
					}
				},
				() => (!IsShowingAvailableCalendars && 
					((AccountOption == AccountOption.UseExistingAccount && SelectedAccountName != null) ||
					(AccountOption == AccountOption.AddNewAccount && !string.IsNullOrWhiteSpace(AddAccountName))))));

		/// <summary>
		/// Static, so the selection is shared by every instance of this class and its subclasses; a
		/// new window starts on the last account used.
		/// </summary>
		static string _selectedAccountName = "";

		/// <summary>
		/// The user-selected account name.
		/// </summary>
		public string SelectedAccountName
		{
			get { return _selectedAccountName; }
			set
			{
				if (_selectedAccountName != value)
				{
					_selectedAccountName = value;
					RaisePropertyChanged("SelectedAccountName");

					// A known name switches to the use-existing-account option; an unknown name
					// leaves the option as it is.
					if (ExistingAccountNames.Contains(value))
						AccountOption = AccountOption.UseExistingAccount;
				}
			}
		}

		/// <summary>
		/// The calendars that already exist in PrintableCalendar.
		/// </summary>
		protected ICalendarCollection CurrentCalendars { get; }

		/// <summary>
		/// The dispatcher to use for performing UI actions.  This can also be substituted with unit tests.
		/// </summary>
		protected Dispatcher Dispatcher { get; }

		/// <summary>
		/// Pre-populates <see cref="ExistingAccountNames"/>.
		/// </summary>
		void InitializeAccountNames()
		{
			ExistingAccountNames.Clear();

			// Only Google calendar or task entries whose DataLocation is set and differs from
			// their CalendarId count as account names.
			foreach (var c in CurrentCalendars.Where(c=>
				(c.SourceName == GoogleCalendarSource.SOURCE_NAME 
				|| c.SourceName == GoogleTasksSource.SOURCE_NAME) 
				&& !String.IsNullOrEmpty(c.DataLocation) && c.DataLocation != c.CalendarId))
			{
				// Finding a calendar implies the data location given to it is an account name.
				// Note that CalendarSource types of Google Calendar or Google Tasks may each have 
				// their own account.  We label the DataLocation of the CalendarSource with the 
				// account name.
				if (!ExistingAccountNames.Contains(c.DataLocation))
					ExistingAccountNames.Add(c.DataLocation);
			}

			// Accounts the service knows about but that have no calendar yet are appended, without
			// duplicates.
			foreach (var accountName in GoogleService.Instance.AccountNames)
			{
				if (!ExistingAccountNames.Contains(accountName))
					ExistingAccountNames.Add(accountName);
			}

			if (ExistingAccountNames.Count > 0)
			{
				// A name kept in the static field from an earlier window is not overwritten.
				if(String.IsNullOrEmpty(SelectedAccountName))
					SelectedAccountName = ExistingAccountNames[0];

				AccountOption = AccountOption.UseExistingAccount;
			}
			else
			{
				// With no known accounts, adding one is the only possible path.
				AccountOption = AccountOption.AddNewAccount;
			}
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
		protected abstract Task<bool> RefreshCalendarListAsync();
	}
}
