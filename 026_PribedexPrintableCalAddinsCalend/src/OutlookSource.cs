/*
 * Supplies calendar items and category colors from the locally installed Outlook through COM
 * interop, and registers through MEF as a calendar source. InitializeItems starts Outlook and,
 * when the option is on, merges Outlook's category colors into the shared Categories collection.
 * It then finds the stored folder by entry ID, exports the requested range to a temporary
 * iCalendar file and imports it, or reads appointments directly when the export is refused.
 * Finally it colors each item by its first category. When no folder matches, it raises
 * OnInvalidCredentials and retries if the calendar's identity changed. UpdateCredentials can
 * change that identity. Log text collects in a per-call StringBuilder and reaches a file only when
 * logging is enabled.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

using Outlook = Microsoft.Office.Interop.Outlook;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource
{
	/// <summary>
	/// MEF exports this type as an ICalendarSource, with SOURCE_NAME as its SourceName metadata.
	/// </summary>
	[Export(typeof(ICalendarSource))]
	[ExportMetadata("SourceName", SOURCE_NAME)]
	public class OutlookSource : ICalendarSource
	{
		/// <summary>
		/// The same text is returned by SourceName, and ShowAddCalendarForm compares it with each
		/// source's SourceName to find Outlook calendars that were already added.
		/// </summary>
		public const string SOURCE_NAME = "Outlook (Local)";
		/// <summary>
		/// While this is false, entries still collect in _logBuilder but are never written to
		/// _logFileName.
		/// </summary>
		private bool _enableLogging = false;
		/// <summary>
		/// InitializeItems, ShowAddCalendarForm and UpdateCredentials each replace this builder at
		/// their start. The builder is also handed to AddOutlookSourceWindow, so the window's
		/// entries land in the same log.
		/// </summary>
		private StringBuilder _logBuilder = null;
		/// <summary>
		/// Writes use File.AppendAllText, so each call adds to the file instead of replacing it.
		/// </summary>
		private string _logFileName = Path.Combine(FileUtils.LocalDataPath, "outlook.log");

		/// <summary>
		/// InitializeItems clears and refills this list, and Items returns this same instance
		/// rather than a copy.
		/// </summary>
		private readonly List<IScheduleItem> _items = new List<IScheduleItem>();
		private readonly List<ICalendarSourceOption> _options;
		/// <summary>
		/// This is the only entry in CalendarOptions. InitializeItems converts its Value with
		/// Convert.ToBoolean to decide whether Outlook category colors overwrite the shared
		/// categories.
		/// </summary>
		private readonly CalendarSourceOptionCheckbox _optionImportCategoryColors = new CalendarSourceOptionCheckbox(label: "Automatically update category colors", defaultValue: true, dependencyLabel: "");

		/// <summary>
		/// Raised with null event arguments when FindCalendar cannot match CalendarId.
		/// InitializeItems then checks whether the handler changed CalendarId, CalendarName or
		/// DataLocation.
		/// </summary>
		public event EventHandler OnInvalidCredentials;

		/// <summary>
		/// Holds the Outlook folder EntryID that FindCalendar compares against. ShowAddCalendarForm
		/// and UpdateCredentials set DataLocation to the same value.
		/// </summary>
		public string CalendarId { get; set; } = "";
		/// <summary>
		/// Used only as a case-insensitive fallback name match in FindCalendar, and as the Source
		/// of ItemAppearance.
		/// </summary>
		public string CalendarName { get; set; } = "";
		public string DataLocation { get; set; } = "";
		public System.Drawing.Image CalendarIcon { get { return Properties.Resources.outlook; } }
		public string CalendarIconXaml { get { return Properties.Resources.Icon; } }
		public List<ICalendarSourceOption> CalendarOptions { get { return _options; } }
		/// <summary>
		/// These fixed capability flags say that categories can be imported, the data location is
		/// hidden, the source is featured and it works offline.
		/// </summary>
		public bool IsAbleToImportCategories { get { return true; } }
		public bool IsDataLocationVisible { get { return false; } }
		public bool IsFeatured { get { return true;  } }
		public bool IsOnline { get { return false; } }
		public bool IsSelected { get; set; } = true;
		public IAppearance ItemAppearance { get; set; } = null;
		public List<IScheduleItem> Items { get { return _items;  } }
		public string ItemPrefix { get; set; } = "";
		public string SourceName { get { return SOURCE_NAME; } }

		/// <summary>
		/// The option list is built per instance, so each source has its own checkbox state.
		/// </summary>
		public OutlookSource()
		{
			_options = new List<ICalendarSourceOption>();

			_options.Add(_optionImportCategoryColors);
		}

		/// <summary>
		/// Returns a blank instance with a fresh option list; CalendarId, CalendarName and
		/// appearance are not carried over.
		/// </summary>
		public ICalendarSource Create()
		{
			return new OutlookSource();
		}

		/// <summary>
		/// No state is held between calls that needs disposing, because each method releases its
		/// own COM objects before returning.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Creates the mail client, reads its categories, and releases it.
		/// Returns an empty list when no instance is obtained.
		/// </summary>
		public List<ICategory> ImportCategories(ICalendarCollection calendars)
		{
			// Get Outlook object
			Outlook.Application outlookApplication = new Outlook.Application();

			// Starts empty so that the null branch below returns a list instead of null.
			List<ICategory> result = new List<ICategory>();

			if (outlookApplication != null)
			{
				result = ImportCategoriesInternal(outlookApplication);

				// Releasing the runtime callable wrapper drops this process's reference to the
				// Outlook application.
				if (Marshal.IsComObject(outlookApplication)) Marshal.ReleaseComObject(outlookApplication);

				outlookApplication = null;
			}

			return result;
		}

		/// <summary>
		/// Runs ImportCategories synchronously on the calling thread and wraps the finished list in
		/// a completed task.
		/// </summary>
		public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
		{
			return Task.FromResult(ImportCategories(calendars));
		}

		/// <summary>
		/// Returns false when an exception is caught or when no calendar is found and the user
		/// changes nothing. Each failure appends a message ending in a blank line to errors. Items
		/// and log entries are rebuilt on every call.
		/// </summary>
		public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
		{
			_logBuilder = new StringBuilder();

			AppendLog("Initializing items for " + CalendarName + " (" + CalendarId + ")...");

			bool result = true;

			// ItemAppearance must already be assigned, because this line runs before the try block
			// and a null here reaches the caller instead of errors.
			ItemAppearance.Source = CalendarName;

			try
			{
				AppendLog("Accessing Outlook...");

				Outlook.Application outlookApplication = new Outlook.Application();

				bool importCategoryColors = Convert.ToBoolean(_optionImportCategoryColors.Value);

				// Clearing before any import keeps repeated calls from piling up items from
				// earlier runs.
				_items.Clear();

				if (outlookApplication != null)
				{
					if (importCategoryColors)
					{
						AppendLog("Updating categories...");

						foreach (ICategory category in ImportCategoriesInternal(outlookApplication))
						{
							try
							{
								// Matching is by case-insensitive name. An existing category takes
								// Outlook's appearance object but keeps its own text color: for
								// example, a "Work" category with white text and a Blue Outlook
								// color ends up with Blue's background and border and white text.
								ICategory existingCategory = Categories.Collection.FirstOrDefault(x => x.Name.Equals(category.Name, StringComparison.CurrentCultureIgnoreCase));

								if (existingCategory != null)
								{
									// The font color is captured before the swap because the
									// assignment below replaces the whole appearance object.
									Color fontColor = existingCategory.Appearance.ForeColor;
									existingCategory.Appearance = category.Appearance;
									existingCategory.Appearance.ForeColor = fontColor;
								}
								else
								{
									// Categories unknown to the shared collection are added as
									// Outlook supplied them, including the text color chosen by
									// ImportCategoriesInternal.
									Categories.Collection.Add(category);
								}
							}
							catch { }
						}
					}

					// FindCalendar sets this to the first folder whose name matches CalendarName.
					// Only importCalendar, the entry-ID match, is exported; the fallback is only
					// released afterwards.
					Outlook.MAPIFolder fallbackCalendar = null;

					Outlook.MAPIFolder importCalendar = FindCalendar(outlookApplication, ref fallbackCalendar);

					if (importCalendar != null)
					{
						// Export calendar to .ics and import it
						string temporaryIcsPath = Path.GetTempFileName();
						// Declared outside the try so that the release step below can reach it
						// after either import path.
						Outlook.CalendarSharing exporter = null;

						AppendLog("Exporting '" + CalendarName + "' (" + CalendarId + ") to a temporary ics file at '" + temporaryIcsPath + "'...");

						try
						{
							// IncludeWholeCalendar is false, so only appointments between
							// StartDate and EndDate go into the file. Full detail keeps subjects
							// and categories, which the coloring step below needs.
							exporter = importCalendar.GetCalendarExporter();
							exporter.StartDate = startRange;
							exporter.EndDate = endRange;
							exporter.IncludeWholeCalendar = false;
							exporter.CalendarDetail = Outlook.OlCalendarDetail.olFullDetails;
							exporter.SaveAsICal(temporaryIcsPath);

							AppendLog("Importing the ics file at '" + temporaryIcsPath + "'...");

							// Parses the exported file and adds items within the range to _items.
							CalendarUtils.ImportIcsFile(temporaryIcsPath, this, startRange, endRange, _items);
						}
						catch (COMException ex)
						{
							// The message is compared as exact text. Any other COMException is
							// logged and rethrown to the outer catch, which turns it into an
							// errors entry and a false result.
							if (ex.Message == "The selected folder is not a calendar.")
							{
								AppendLog("Exporting to an ics file can't be done for this calendar. Importing using the Outlook API instead...");

								// Appends appointments read through the Outlook object model to
								// _items, in place of the iCalendar import.
								ImportFromFolder(importCalendar, startRange, endRange);
							}
							else
							{
								AppendLog("ERROR: Unable to export the calendar to an ics file.");
								throw;
							}
						}

						try
						{
							AppendLog("Coloring the imported events...");

							// Only the first category decides the color: an item tagged "Home"
							// then "Work" takes Home's appearance if Home exists. Items with no
							// category or no match share ItemAppearance.
							foreach (IScheduleItem item in _items)
							{
								try
								{
									// A null Categories list makes the comparison false, so such
									// items fall through to ItemAppearance.
									if (item.Categories?.Count > 0)
									{
										ICategory foundCategory = Categories.Collection.FirstOrDefault(x => ((x.Name != null) && x.Name.Equals(item.Categories[0],StringComparison.CurrentCultureIgnoreCase)));

										if (foundCategory != null)
										{
											// The item and the category share one appearance
											// object, so setting Source here also changes it on
											// the category itself.
											item.Appearance = foundCategory.Appearance;
											item.Appearance.Source = foundCategory.Name;
										}
										else
										{
											item.Appearance = ItemAppearance;
										}
									}
									else
									{
										item.Appearance = ItemAppearance;
									}
								}
								catch { }
							}
						}
						catch { }

						AppendLog("Deleting the temporary ics file and releasing Outlook resources...");

						// GetTempFileName creates an empty file on disk, so the path must be
						// deleted even after a successful import.
						File.Delete(temporaryIcsPath);

						if (Marshal.IsComObject(importCalendar)) Marshal.ReleaseComObject(importCalendar);

						// This guard keeps a single wrapper from being released twice when both
						// variables point to the same folder.
						if ((fallbackCalendar != null) && (fallbackCalendar != importCalendar))
						{
							if (Marshal.IsComObject(fallbackCalendar)) Marshal.ReleaseComObject(fallbackCalendar);
						}

						if (exporter != null)
						{							
							if (Marshal.IsComObject(exporter)) Marshal.ReleaseComObject(exporter);
						}

						if (Marshal.IsComObject(outlookApplication)) Marshal.ReleaseComObject(outlookApplication);

						importCalendar = null;
						fallbackCalendar = null;
						exporter = null;
						outlookApplication = null;
					}
					else
					{
						// These values are snapshotted so that any change made by the event
						// handler can be detected.
						string oldCalendarId = CalendarId;
						string oldCalendarName = CalendarName;
						string oldDataLocation = DataLocation;

						OnInvalidCredentials?.Invoke(this, null);

						// If any identity field changed, the whole import is retried with the new
						// identity. This call's result stays true, and a failing retry shows only
						// through the errors it appends.
						if ((CalendarId != oldCalendarId) || (CalendarName != oldCalendarName) || (DataLocation != oldDataLocation))
						{
							AppendLog("The user picked the desired calendar. The calendar's name is '" + CalendarName + "' and it's identifier is '" + CalendarId + "'.");

							if (_enableLogging)
							{
								// The log is written now because the recursive call replaces
								// _logBuilder with a new builder.
								File.AppendAllText(_logFileName, _logBuilder.ToString());
							}

							InitializeItems(startRange, endRange, ref errors);
						}
						else
						{
							result = false;

							errors += "The Outlook calendar '" + CalendarName + "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";

							AppendLog("ERROR: The user didn't select a calendar. PrintableCal is unable to import because it doesn't know which calendar should be imported.");
						}
					}
				}
				else
				{
					// This branch only writes a log entry; result stays true and errors is
					// unchanged.
					AppendLog("ERROR: Outlook could not be started!");
				}
			}
			catch (Exception ex)
			{
				result = false;

				errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" + ex.Message + "\r\n\r\n";

				AppendLog("ERROR: " + ex.Message);
				AppendLog(ex.StackTrace);
			}
			finally
			{
				// Runs after both the success path and the catch, so a failure's stack trace
				// reaches the file when logging is on.
				if (_enableLogging)
				{
					File.AppendAllText(_logFileName, _logBuilder.ToString());
				}
			}

			return result;
		}

		/// <summary>
		/// No settings are stored here; this source keeps nothing through this pair.
		/// </summary>
		public void LoadSettings(Dictionary<string, object> settings)
		{
		}

		public void SaveSettings(Dictionary<string, object> settings)
		{
		}

		/// <summary>
		/// Passing null as the third argument opens the window to add new calendars instead of
		/// replacing one. Any confirmed dialog returns OK, even when every checked calendar was
		/// already present.
		/// </summary>
		public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
		{
			_logBuilder = new StringBuilder();

			DialogResult result = DialogResult.Cancel;

			AddOutlookSourceWindow window = new AddOutlookSourceWindow(calendars, _logBuilder, null);

			bool? windowResult = window.ShowDialog();

			if (windowResult == true)
			{
				// Collects the IDs of Outlook sources that already exist so that they are not
				// added twice.
				List<string> outlookCalendarIds = new List<string>();

				foreach (ICalendarSource calendar in calendars)
				{
					if (calendar.SourceName == SourceName)
					{
						outlookCalendarIds.Add(calendar.CalendarId);
					}
				}

				AddOutlookSourceViewModel viewModel = (AddOutlookSourceViewModel)window.DataContext;

				foreach (CalendarNodeViewModel calendar in viewModel.CheckedCalendars)
				{
					if (!outlookCalendarIds.Contains(calendar.Id))
					{
						// This second check compares IDs across sources of every kind, so an ID
						// already used by any source is skipped.
						if (calendars.All(c => c.CalendarId != calendar.Id))
						{
							// Each new source gets its own random appearance. DataLocation mirrors
							// the folder ID, matching what UpdateCredentials assigns.
							ICalendarSource source = new OutlookSource()
							{
								ItemAppearance = DrawUtils.GetRandomAppearance(),
								CalendarId = calendar.Id,
								CalendarName = calendar.Name,
								DataLocation = calendar.Id
							};

							calendars.Add(source);
						}
					}
				}

				result = DialogResult.OK;
			}

			if (_enableLogging)
			{
				File.AppendAllText(_logFileName, _logBuilder.ToString());
			}

			return result;
		}

		/// <summary>
		/// Lets the user pick a replacement folder for this source. It returns true only when a
		/// checked calendar overwrites CalendarId, CalendarName and DataLocation, the fields
		/// InitializeItems compares after raising OnInvalidCredentials.
		/// </summary>
		public bool UpdateCredentials(ICalendarCollection calendars)
		{
			_logBuilder = new StringBuilder();

			bool updated = false;

			// Dispatcher.Invoke runs the window on FormError's dispatcher thread and blocks until
			// it closes, so updated is set before the log write and return below.
			FormError.Dispatcher.Invoke(new System.Action(() =>
			{
				AppendLog("Showing a window where the user can pick which calendar is supposed to be used for the calendar named '" + CalendarName + "'...");

				// Passing this instance opens the window in replace mode for this source, sharing
				// the current log builder.
				AddOutlookSourceWindow window = new AddOutlookSourceWindow(calendars, _logBuilder, this);

				window.Topmost = true;

				bool? windowResult = window.ShowDialog();

				if (windowResult == true)
				{
					AddOutlookSourceViewModel viewModel = (AddOutlookSourceViewModel)window.DataContext;

					// Only the first checked entry is used, even if more than one is checked.
					CalendarNodeViewModel calendar = viewModel.CheckedCalendars.FirstOrDefault(x => x.IsChecked);

					if (calendar != null)
					{
						AppendLog("The user selected a calendar to replace the previously connected calendar. The old calendar is '" + CalendarName + "' (" + CalendarId + "). The new calendar is '" + calendar.Name + "' (" + calendar.Id + ").");

						CalendarId = calendar.Id;
						CalendarName = calendar.Name;
						DataLocation = calendar.Id;
						updated = true;
					}
					else
					{
						AppendLog("The user clicked the OK button, but didn't check the box next to a calendar's name first. This won't end well!");
					}
				}
				else
				{
					AppendLog("The user cancelled selection of the desired calendar. This won't end well!");
				}
			}));

			if (_enableLogging)
			{
				File.AppendAllText(_logFileName, _logBuilder.ToString());
			}

			return updated;
		}

		/// <summary>
		/// Creates a builder on demand, so the method also works before any public method has set
		/// one.
		/// </summary>
		private void AppendLog(string text)
		{
			if (_logBuilder == null)
			{
				_logBuilder = new StringBuilder();
			}

			_logBuilder.AppendLine(ToLogEntry(text));
		}

		/// <summary>
		/// Visits each store's default calendar folder and then its subfolders, depth first. It
		/// stops at the first folder whose EntryID equals CalendarId and returns it still
		/// referenced, for the caller to release. Folders that neither match nor become the
		/// fallback are released once searched.
		/// </summary>
		private Outlook.MAPIFolder FindCalendar(Outlook.Application outlookApplication, ref Outlook.MAPIFolder fallbackCalendar)
		{
			Outlook.MAPIFolder importCalendar = null;
			Outlook.NameSpace nameSpace = outlookApplication.Session;
			Outlook.Stores stores = nameSpace.Stores;

			// COM collections in the Outlook object model are indexed from 1, hence the inclusive
			// bound.
			for (int s = 1; s <= stores.Count; s++)
			{
				Outlook.Store store = stores[s];

				Outlook.MAPIFolder calendarFolder;

				try
				{
					// The default calendar folder is fetched through late binding; any failure
					// skips that store.
					calendarFolder = (Outlook.MAPIFolder)store.GetType().InvokeMember("GetDefaultFolder", BindingFlags.GetProperty, null, store, new object[] { Outlook.OlDefaultFolders.olFolderCalendar });
				}
				catch
				{
					continue;
				}

				if (calendarFolder != null)
				{
					if (calendarFolder.EntryID == CalendarId)
					{
						importCalendar = calendarFolder;
					}
					else if ((fallbackCalendar == null) && calendarFolder.Name.Equals(CalendarName, StringComparison.CurrentCultureIgnoreCase))
					{
						fallbackCalendar = calendarFolder;

						// This folder is kept unreleased because fallbackCalendar now holds it for
						// the caller.
						importCalendar = FindCalendar(calendarFolder, ref fallbackCalendar);
					}
					else
					{
						importCalendar = FindCalendar(calendarFolder, ref fallbackCalendar);

						if (Marshal.IsComObject(calendarFolder)) Marshal.ReleaseComObject(calendarFolder);

						calendarFolder = null;
					}
				}

				// A match ends the search over stores, and the matching store is left unreleased.
				if (importCalendar != null)
				{
					break;
				}

				if (Marshal.IsComObject(store)) Marshal.ReleaseComObject(store);

				store = null;
			}

			if (Marshal.IsComObject(stores)) Marshal.ReleaseComObject(stores);
			if (Marshal.IsComObject(nameSpace)) Marshal.ReleaseComObject(nameSpace);

			stores = null;
			nameSpace = null;

			return importCalendar;
		}

		/// <summary>
		/// Applies the same three-way test to each subfolder in order, recursing before moving on.
		/// The first entry-ID match in pre-order wins: with folder Calendar containing Team, which
		/// contains Shared, a CalendarId equal to Shared's EntryID is found inside the Team
		/// recursion and returned up through both levels.
		/// </summary>
		private Outlook.MAPIFolder FindCalendar(Outlook.MAPIFolder calendarFolder, ref Outlook.MAPIFolder fallbackCalendar)
		{
			Outlook.MAPIFolder importCalendar = null;

			for (int i = 1; i <= calendarFolder.Folders.Count; i++)
			{
				Outlook.MAPIFolder calendarSubFolder = calendarFolder.Folders[i];

				if (calendarSubFolder.EntryID == CalendarId)
				{
					importCalendar = calendarSubFolder;
				}
				else if ((fallbackCalendar == null) && calendarSubFolder.Name.Equals(CalendarName, StringComparison.CurrentCultureIgnoreCase))
				{
					fallbackCalendar = calendarSubFolder;

					importCalendar = FindCalendar(calendarSubFolder, ref fallbackCalendar);
				}
				else
				{
					importCalendar = FindCalendar(calendarSubFolder, ref fallbackCalendar);

					if (Marshal.IsComObject(calendarSubFolder)) Marshal.ReleaseComObject(calendarSubFolder);

					calendarSubFolder = null;
				}

				if (importCalendar != null)
				{
					break;
				}
			}

			return importCalendar;
		}

		/// <summary>
		/// Reads the category list of each store that has a default calendar folder and maps each
		/// Outlook color to fixed background and border colors. Failures for a single store or
		/// category are swallowed, so the list holds whatever could be read.
		/// </summary>
		private List<ICategory> ImportCategoriesInternal(Outlook.Application outlookApplication)
		{
			Outlook.NameSpace nameSpace = outlookApplication.Session;
			Outlook.Stores stores = nameSpace.Stores;

			List<ICategory> result = new List<ICategory>();

			for (int s = 1; s <= stores.Count; s++)
			{
				try
				{
					Outlook.Store store = stores[s];

					try
					{
						Outlook.MAPIFolder calendarFolder = (Outlook.MAPIFolder)store.GetType().InvokeMember("GetDefaultFolder", System.Reflection.BindingFlags.GetProperty, null, store, new object[] { Outlook.OlDefaultFolders.olFolderCalendar });
						// Categories are read from the folder's own store; a null folder or store
						// yields no categories for that store.
						Outlook.Categories outlookCategories = ((calendarFolder != null) ? calendarFolder.Store?.Categories : null);

						if (outlookCategories != null)
						{
							for (int c = 1; c <= outlookCategories.Count; c++)
							{
								try
								{
									Outlook.Category outlookCategory = outlookCategories[c];
									IAppearance appearance = new Pribedex.PrintableCal.Common.Appearance();

									// Black text is the default; the darker cases in the switch
									// set white instead. A color not listed leaves BackgroundColor
									// and BorderColor as Appearance's defaults.
									appearance.ForeColor = Color.Black;

									switch (outlookCategory.Color)
									{
										case Outlook.OlCategoryColor.olCategoryColorRed:
											appearance.BackgroundColor = Color.FromArgb(240, 125, 136);
											appearance.BorderColor = Color.FromArgb(237, 97, 111);
											break;
										case Outlook.OlCategoryColor.olCategoryColorOrange:
											appearance.BackgroundColor = Color.FromArgb(255, 140, 97);
											appearance.BorderColor = Color.FromArgb(251, 111, 37);
											break;
										case Outlook.OlCategoryColor.olCategoryColorPeach:
											appearance.BackgroundColor = Color.FromArgb(254, 203, 111);
											appearance.BorderColor = Color.FromArgb(255, 180, 109);
											break;
										case Outlook.OlCategoryColor.olCategoryColorYellow:
											appearance.BackgroundColor = Color.FromArgb(255, 241, 0);
											appearance.BorderColor = Color.FromArgb(252, 109, 70);
											break;
										case Outlook.OlCategoryColor.olCategoryColorGreen:
											appearance.BackgroundColor = Color.FromArgb(95, 190, 125);
											appearance.BorderColor = Color.FromArgb(86, 166, 89);
											break;
										case Outlook.OlCategoryColor.olCategoryColorTeal:
											appearance.BackgroundColor = Color.FromArgb(51, 186, 177);
											appearance.BorderColor = Color.FromArgb(63, 162, 150);
											break;
										case Outlook.OlCategoryColor.olCategoryColorOlive:
											appearance.BackgroundColor = Color.FromArgb(163, 179, 103);
											appearance.BorderColor = Color.FromArgb(130, 160, 52);
											break;
										case Outlook.OlCategoryColor.olCategoryColorBlue:
											appearance.BackgroundColor = Color.FromArgb(85, 171, 229);
											appearance.BorderColor = Color.FromArgb(48, 150, 208);
											break;
										case Outlook.OlCategoryColor.olCategoryColorPurple:
											appearance.BackgroundColor = Color.FromArgb(168, 149, 226);
											appearance.BorderColor = Color.FromArgb(140, 130, 208);
											break;
										case Outlook.OlCategoryColor.olCategoryColorMaroon:
											appearance.BackgroundColor = Color.FromArgb(228, 139, 181);
											appearance.BorderColor = Color.FromArgb(212, 117, 167);
											break;
										case Outlook.OlCategoryColor.olCategoryColorSteel:
											appearance.BackgroundColor = Color.FromArgb(185, 192, 203);
											appearance.BorderColor = Color.FromArgb(155, 169, 188);
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkSteel:
											appearance.BackgroundColor = Color.FromArgb(76, 89, 110);
											appearance.BorderColor = Color.FromArgb(52, 62, 79);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorGray:
											appearance.BackgroundColor = Color.FromArgb(171, 171, 171);
											appearance.BorderColor = Color.FromArgb(150, 150, 150);
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkGray:
											appearance.BackgroundColor = Color.FromArgb(102, 102, 102);
											appearance.BorderColor = Color.FromArgb(79, 79, 79);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorBlack:
											appearance.BackgroundColor = Color.FromArgb(71, 71, 71);
											appearance.BorderColor = Color.FromArgb(33, 33, 33);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkRed:
											appearance.BackgroundColor = Color.FromArgb(145, 10, 25);
											appearance.BorderColor = Color.FromArgb(98, 3, 13);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkOrange:
											appearance.BackgroundColor = Color.FromArgb(206, 75, 40);
											appearance.BorderColor = Color.FromArgb(188, 46, 27);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkPeach:
											appearance.BackgroundColor = Color.FromArgb(164, 115, 50);
											appearance.BorderColor = Color.FromArgb(157, 87, 39);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkYellow:
											appearance.BackgroundColor = Color.FromArgb(176, 169, 35);
											appearance.BorderColor = Color.FromArgb(155, 145, 55);
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkGreen:
											appearance.BackgroundColor = Color.FromArgb(2, 104, 2);
											appearance.BorderColor = Color.FromArgb(14, 68, 14);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkTeal:
											appearance.BackgroundColor = Color.FromArgb(28, 99, 103);
											appearance.BorderColor = Color.FromArgb(20, 63, 67);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkOlive:
											appearance.BackgroundColor = Color.FromArgb(92, 106, 34);
											appearance.BorderColor = Color.FromArgb(56, 79, 17);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkBlue:
											appearance.BackgroundColor = Color.FromArgb(37, 64, 105);
											appearance.BorderColor = Color.FromArgb(17, 23, 56);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkPurple:
											appearance.BackgroundColor = Color.FromArgb(86, 38, 133);
											appearance.BorderColor = Color.FromArgb(30, 13, 59);
											appearance.ForeColor = Color.White;
											break;
										case Outlook.OlCategoryColor.olCategoryColorDarkMaroon:
											appearance.BackgroundColor = Color.FromArgb(128, 39, 93);
											appearance.BorderColor = Color.FromArgb(91, 7, 67);
											appearance.ForeColor = Color.White;
											break;
									}

									ICategory importedCategory = new Category(outlookCategory.Name, appearance);

									// When a name repeats across stores, the last one wins: if one
									// store lists "Work" as Red and a later one as Blue, the
									// result keeps Blue, moved to the end of the list.
									ICategory existingCategory = result.FirstOrDefault(x => x.Name.Equals(importedCategory.Name, StringComparison.CurrentCultureIgnoreCase));

									if (existingCategory != null)
									{
										result.Remove(existingCategory);
									}

									result.Add(importedCategory);

									if (Marshal.IsComObject(outlookCategory)) Marshal.ReleaseComObject(outlookCategory);

									outlookCategory = null;
								}
								catch { }
							}

							if (Marshal.IsComObject(outlookCategories)) Marshal.ReleaseComObject(outlookCategories);

							outlookCategories = null;
						}

						if (calendarFolder != null)
						{
							if (Marshal.IsComObject(calendarFolder)) Marshal.ReleaseComObject(calendarFolder);

							calendarFolder = null;
						}
					}
					catch
					{
						continue;
					}

					if (Marshal.IsComObject(store)) Marshal.ReleaseComObject(store);

					store = null;
				}
				catch { }
			}

			if (Marshal.IsComObject(stores)) Marshal.ReleaseComObject(stores);
			if (Marshal.IsComObject(nameSpace)) Marshal.ReleaseComObject(nameSpace);

			stores = null;
			nameSpace = null;

			return result;
		}

		/// <summary>
		/// Used when the export is refused. It keeps only appointment items, adds single
		/// appointments directly and expands recurring ones by asking for an occurrence on each day
		/// in the overlap of the pattern and the requested range.
		/// </summary>
		private void ImportFromFolder(Outlook.MAPIFolder importCalendar, DateTime startRange, DateTime endRange)
		{
			// Restrict filters on the Outlook side, so only items whose MessageClass is exactly
			// that value are enumerated.
			Outlook.Items items = importCalendar.Items.Restrict("[MessageClass] = 'IPM.Appointment'");

			foreach (object obj in items)
			{
				try
				{
					Outlook.AppointmentItem appointmentItem = null;

					try
					{
						// If the cast fails, appointmentItem stays null and the object is skipped.
						appointmentItem = (Outlook.AppointmentItem)obj;
					}
					catch { }

					if (appointmentItem != null)
					{
						if (appointmentItem.IsRecurring)
						{
							Outlook.RecurrencePattern recurrencePattern = appointmentItem.GetRecurrencePattern();
							// Both pattern bounds are cut to midnight so they can be compared with
							// the requested range by date.
							DateTime startPattern = recurrencePattern.PatternStartDate.Date;
							DateTime endPattern = recurrencePattern.PatternEndDate.Date;

							// Patterns lying wholly outside the range produce nothing and are
							// skipped.
							if (endPattern < startRange || startPattern > endRange)
							{
								continue;
							}

							// Clamps the probe window to the overlap: a pattern running from day 1
							// to day 31, with a range from day 10 to day 60, gives a window from
							// day 10 to day 31, which is 22 daily probes.
							DateTime importStart = startRange;
							DateTime importEnd = endRange;

							if (startPattern > importStart)
							{
								importStart = startPattern;
							}

							if (endPattern < importEnd)
							{
								importEnd = endPattern;
							}

							DateTime currentStart = importStart;

							if (Marshal.IsComObject(recurrencePattern)) Marshal.ReleaseComObject(recurrencePattern);

							recurrencePattern = null;

							// The recurrence pattern is fetched again and released on every pass,
							// so each probe uses a fresh COM reference.
							while (currentStart <= importEnd)
							{
								recurrencePattern = appointmentItem.GetRecurrencePattern();

								Outlook.AppointmentItem currentItem = null;

								try
								{
									// GetOccurrence throws for a date with no occurrence; the
									// catch leaves currentItem null and that day is skipped.
									currentItem = recurrencePattern.GetOccurrence(currentStart);
								}
								catch { }

								if (currentItem != null)
								{
									// The item is wrapped before currentItem is released just
									// below.
									IScheduleItem item = new OutlookScheduleItem(this, currentItem);

									_items.Add(item);

									if (Marshal.IsComObject(currentItem)) Marshal.ReleaseComObject(currentItem);

									currentItem = null;
								}

								// Steps one day at a time, so at most one occurrence is collected
								// for each probe time.
								currentStart = currentStart.AddDays(1);

								if (Marshal.IsComObject(recurrencePattern)) Marshal.ReleaseComObject(recurrencePattern);

								recurrencePattern = null;
							}
						}
						else
						{
							IScheduleItem item = new OutlookScheduleItem(this, appointmentItem);

							_items.Add(item);
						}

						if (Marshal.IsComObject(appointmentItem)) Marshal.ReleaseComObject(appointmentItem);

						appointmentItem = null;
					}
				}
				catch { }
			}

			if (Marshal.IsComObject(items)) Marshal.ReleaseComObject(items);

			items = null;
		}

		/// <summary>
		/// Prefixes local time, with milliseconds, and a tab in the fixed pattern year-month-day
		/// hour:minute:second.fraction, so that entries sort by time.
		/// </summary>
		private string ToLogEntry(string text)
		{
			return(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + text);
		}
	}
}
