/*
 * Plugs Google Tasks into the calendar host as an exported ICalendarSource, where each instance
 * stands for one task list of one account. ShowAddCalendarForm lets the user pick task lists and
 * adds a new instance for each list not already present, keeping its id, name, appearance and
 * account. InitializeItems later connects that account through the shared GoogleService, reads
 * every page of the list and turns the tasks into schedule items in Items. Categories, settings
 * and credential updates do nothing here.
 */
using Google;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	/// <summary>
	/// Exported through MEF as an ICalendarSource, with SOURCE_NAME attached as metadata.
	/// </summary>
	[Export(typeof(ICalendarSource))]
	[ExportMetadata("SourceName", SOURCE_NAME)]
	public class GoogleTasksSource : ICalendarSource, ICalendarSourceType, IDisposable
	{
		public const string SOURCE_NAME = "Google Tasks";
		const int MAX_RESULTS = 2500;

		string _calendarId = "";
		string _calendarName = "";
		string _dataLocation = "";
		bool _isSelected = true;
		string _itemPrefix = "";
		List<IScheduleItem> _items = new List<IScheduleItem>();
		/// <summary>
		/// Must be assigned before InitializeItems runs, because that method writes to it first,
		/// outside its try block, and would throw if it were null.
		/// </summary>
		IAppearance _itemAppearance;

		public GoogleTasksSource()
		{
		}

		#region ICalendarSource Members

		/// <summary>
		/// This event is only here to support the UpdateCredentials method.
		/// </summary>
		public event EventHandler OnInvalidCredentials;

		public Image CalendarIcon
		{
			get { return Properties.Resources.google_tasks_16; }
		}

		public string CalendarIconXaml => Properties.Resources.GoogleTasksIcon;

		public string CalendarId
		{
			get { return _calendarId; }
			set { _calendarId = value; }
		}

		public string CalendarName
		{
			get { return _calendarName; }
			set { _calendarName = value; }
		}

		/// <summary>
		/// Null means this source offers no extra options.
		/// </summary>
		public List<ICalendarSourceOption> CalendarOptions
		{
			get { return null; }
		}

		public string DataLocation
		{
			get { return _dataLocation; }
			set { _dataLocation = value; }
		}

		public bool IsAbleToImportCategories
		{
			get { return false; }
		}

		public bool IsDataLocationVisible
		{
			get { return true; }
		}

		public bool IsFeatured
		{
			get { return false; }
		}

		public bool IsOnline
		{
			get { return true; }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		public IAppearance ItemAppearance
		{
			get { return _itemAppearance; }
			set { _itemAppearance = value; }
		}

		public string ItemPrefix
		{
			get { return _itemPrefix; }
			set { _itemPrefix = value; }
		}

		public List<IScheduleItem> Items
		{
			get { return _items; }
		}

		public string SourceName
		{
			get { return SOURCE_NAME; }
		}

		public ICalendarSource Create()
		{
			return new GoogleTasksSource();
		}

		public void Dispose()
		{
		}

		public List<ICategory> ImportCategories(ICalendarCollection calendars)
		{
			return new List<ICategory>();
		}

		public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
		{
			return Task.FromResult(ImportCategories(calendars));
		}

		/// <summary>
		/// Blocks on the async connect, so callers wait for the whole download. Failures are
		/// appended to errors and reported by a false return rather than thrown.
		/// </summary>
		public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
		{
			bool success = true;
			this._itemAppearance.Source = this.CalendarName;

			try
			{
				// Clearing first stops repeated calls from piling up duplicates of the same tasks.
				this._items.Clear();
				GoogleService googleService = GoogleService.Instance;
				googleService.ConnectAsync(DataLocation).GetAwaiter().GetResult();
				var listTasksRequest = googleService.TasksService.Tasks.List(this._calendarId);

				var tasksSource = listTasksRequest.Execute();

				// A null response is reported as a missing list; a null Items is an empty page.
				if (tasksSource != null)
				{
					bool complete = false;
					while (!complete)
					{
						foreach (Google.Apis.Tasks.v1.Data.Task googleTask in tasksSource.Items ?? new List<Google.Apis.Tasks.v1.Data.Task>())
						{
							// A task that fails to convert is skipped silently and does not change
							// the result.
							try
							{
								IScheduleItem si = new GoogleTaskScheduleItem(this, googleTask);

								// Keeps undated tasks, tasks whose due day overlaps the range, and
								// unfinished overdue tasks. For example, an open task due last
								// week still shows in next month's range, but a completed one does
								// not.
								if (googleTask.Due.HasValue == false || CalendarUtils.TimeRangesIntersect(si.StartDateTime, si.EndDateTime, startRange, endRange) || 
									(si.IsCompleted == false && si.EndDateTime < DateTime.Today))
								{
									this._items.Add(si);
								}
							}
							catch
							{
								// do nothing
							}
						}

						// Follows NextPageToken with the same request until a page arrives without
						// one.
						if (!String.IsNullOrEmpty(tasksSource.NextPageToken))
						{
							listTasksRequest.PageToken = tasksSource.NextPageToken;
							tasksSource = listTasksRequest.Execute();
						}
						else
						{
							complete = true;
						}
					}
				}
				else
				{
					success = false;
					errors += "The Google task list '" + this.CalendarName + "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";
				}
			}
			catch (Exception ex)
			{
				success = false;

				errors += "An error was encountered while processing the calendar '" + this.CalendarName + "':\r\n" +
							ex.Message.ToString() + "\r\n\r\n";
			}

			return success;
		}

		public void LoadSettings(Dictionary<string, object> settings)
		{
		}

		public void SaveSettings(Dictionary<string, object> settings)
		{
		}

		public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
		{
			DialogResult result = DialogResult.Cancel;

			AddGoogleTasksSourceWindow addGoogleTasksSourceWindow = new AddGoogleTasksSourceWindow(calendars);
			bool? dialogResult = addGoogleTasksSourceWindow.ShowDialog();
			if (dialogResult == true)
			{
				// get pre-existing calendars of the same type
				List<String> existingCalendars = new List<string>();

				// Duplicates are matched on CalendarId across all Google Tasks calendars, whatever
				// account they belong to.
				foreach (ICalendarSource c in calendars)
				{
					if (c.SourceName == GoogleTasksSource.SOURCE_NAME)
					{
						existingCalendars.Add(c.CalendarId);
					}
				}

				// if the calendar does not already exist add it
				AddGoogleTasksSourceViewModel vm = (AddGoogleTasksSourceViewModel)addGoogleTasksSourceWindow.DataContext;

				foreach (CalendarNodeViewModel node in vm.CheckedCalendars)
				{
					if (!existingCalendars.Contains(node.Id))
					{
						ICalendarSource calendar = new GoogleTasksSource()
						{
							ItemAppearance = node.Appearance,
							CalendarId = node.Id,
							CalendarName = node.Name,
							DataLocation = vm.SelectedAccountName
						};

						calendars.Add(calendar);
					}
				}

				// OK is returned whenever the dialog is accepted, even if every checked list
				// already existed and nothing was added.
				result = DialogResult.OK;
			}

			return result;
		}

		/// <summary>
		/// Always returns false, so this source never reports updated credentials.
		/// </summary>
		public bool UpdateCredentials(ICalendarCollection calendars)
		{
			return false;
		}

		#endregion
	}
}
