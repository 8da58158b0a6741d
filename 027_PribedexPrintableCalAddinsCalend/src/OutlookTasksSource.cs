using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookTasksSource
{
	/// <summary>
	/// One task folder of the local Outlook profile, discovered through MEF under its SourceName
	/// metadata. CalendarId and DataLocation hold the folder's EntryID.
	/// </summary>
	[Export(typeof(ICalendarSource))]
	[ExportMetadata("SourceName", SOURCE_NAME)]
	public class OutlookTasksSource : ICalendarSource
	{
		public const string SOURCE_NAME = "Outlook Tasks (Local)";

		private readonly List<IScheduleItem> _items = new List<IScheduleItem>();

		public event EventHandler OnInvalidCredentials;

		public string CalendarId { get; set; } = "";
		public string CalendarName { get; set; } = "";
		public string DataLocation { get; set; } = "";
		public Image CalendarIcon { get { return Properties.Resources.outlook_tasks; } }
		public string CalendarIconXaml { get { return null; } }
		public List<ICalendarSourceOption> CalendarOptions { get { return null; } }
		public bool IsAbleToImportCategories { get { return false; } }
		public bool IsDataLocationVisible { get { return false; } }
		public bool IsFeatured { get { return false; } }
		public bool IsOnline { get { return false; } }
		public bool IsSelected { get; set; } = true;
		public IAppearance ItemAppearance { get; set; } = null;
		public List<IScheduleItem> Items { get { return _items; } }
		public string ItemPrefix { get; set; } = "";
		public string SourceName { get { return SOURCE_NAME; } }

		public ICalendarSource Create()
		{
			return new OutlookTasksSource();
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
		/// Reads the tasks from the folder, among the default task folder and its subfolders (the
		/// ones the dialog lists), whose EntryID is CalendarId: those due within the range, open ones
		/// overdue before it, and those with no due date.
		/// </summary>
		public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
		{
			_items.Clear();

			try
			{
				ItemAppearance.Source = CalendarName;

				Outlook.MAPIFolder folder = FindFolder(new Outlook.Application().GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderTasks));

				if (folder == null)
				{
					errors += "The Outlook task folder '" + CalendarName + "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";
					return false;
				}

				foreach (object obj in folder.Items)
				{
					if (obj is Outlook.TaskItem task)
					{
						IScheduleItem item = new OutlookTaskScheduleItem(this, task);

						if (CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, startRange, endRange) || (!item.IsCompleted && item.EndDateTime < startRange) || item.EndDateTime == DateTime.MinValue)
						{
							_items.Add(item);
						}
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" + ex.Message + "\r\n\r\n";
				return false;
			}
		}

		public void LoadSettings(Dictionary<string, object> settings)
		{
		}

		public void SaveSettings(Dictionary<string, object> settings)
		{
		}

		/// <summary>
		/// The form adds the checked folders to the collection and removes the unchecked ones itself.
		/// </summary>
		public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
		{
			using (FormSelectOutlookCalendars form = new FormSelectOutlookCalendars(calendars))
			{
				return form.ShowDialog();
			}
		}

		public bool UpdateCredentials(ICalendarCollection calendars)
		{
			return false;
		}

		private Outlook.MAPIFolder FindFolder(Outlook.MAPIFolder folder)
		{
			if (folder.EntryID == CalendarId)
			{
				return folder;
			}

			foreach (Outlook.MAPIFolder subFolder in folder.Folders)
			{
				Outlook.MAPIFolder found = FindFolder(subFolder);

				if (found != null)
				{
					return found;
				}
			}

			return null;
		}
	}
}
