using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Microsoft.Office.Interop.Outlook;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource
{
	public partial class FormSelectOutlookCalendars : Form
	{
		/// <summary>
		/// Edited in place when OK is clicked.
		/// </summary>
		private ICalendarCollection m_calendars;
		private List<string> m_previouslySelectedCalendars = new List<string>();
		private Microsoft.Office.Interop.Outlook.Application m_outlookApplication;

		private const string IMAGE_CALENDAR = "CALENDAR";
		private const string IMAGE_FOLDER = "FOLDER";

		public FormSelectOutlookCalendars(ICalendarCollection calendars)
		{
			InitializeComponent();

			m_calendars = calendars;
		}
  
		/// <summary>
		/// Rebuilds the tree from scratch; the Outlook Application is created once and reused by
		/// later calls.
		/// </summary>
		private void RefreshOutlookCalendarList()
		{
			Cursor.Current = Cursors.WaitCursor;

			try
			{
				ultraTree.Nodes.Clear();

				if (m_outlookApplication == null)
				{
					Cursor.Current = Cursors.WaitCursor;
					m_outlookApplication = new Microsoft.Office.Interop.Outlook.Application();
					Cursor.Current = Cursors.Default;
				}

				if (m_outlookApplication == null)
				{
					ultraLabelInstructions.Text = "An Outlook profile could not be detected.";
					return;
				}

				NameSpace session = m_outlookApplication.Session;
				Stores outlookStores = session.Stores;

				// Add a top-level node for every Outlook Store
				for (int i = 1; i <= outlookStores.Count; i++)
				{
					// Outlook collections index from 1 to Count. A store whose display name is
					// already a node key is skipped along with all its calendars.
					Store outlookStore = outlookStores[i];

					// Don't add the same Store more than once
					if (!ultraTree.Nodes.Exists(outlookStore.DisplayName))
					{
						// Add a node representing the Store (account)
						UltraTreeNode displayNameNode = ultraTree.Nodes.Add(outlookStore.DisplayName);
						displayNameNode.LeftImages.Add(imageList.Images[IMAGE_FOLDER]);

						// Get the store's default Calendar folder
						MAPIFolder outlookRootCalendar = null;

						try
						{
							// Note: We do a late binding call to get the Default Folder, because older veresions of Exchange do not have a "GetDefaultFolder" method.
							outlookRootCalendar = (MAPIFolder)outlookStore.GetType().InvokeMember("GetDefaultFolder", System.Reflection.BindingFlags.GetProperty, null, outlookStore, new object[] { OlDefaultFolders.olFolderCalendar });
						}
						catch
						{
							// Some/many Stores (mailboxes) don't make the default Calendar folder accessible
							// We're just going to skip over these
							continue;
						}

						if (outlookRootCalendar != null)
						{
							// Recurse through the sub-folders of the store's default Calendar
							GetOutlookCalendars(displayNameNode, outlookRootCalendar);
						}
					}

					if (Marshal.IsComObject(outlookStore)) Marshal.ReleaseComObject(outlookStore);						
				}

				if (Marshal.IsComObject(outlookStores)) Marshal.ReleaseComObject(outlookStores);
				if (Marshal.IsComObject(session)) Marshal.ReleaseComObject(session);

				// Expansion indicators are hidden on this tree, so every node is expanded here or
				// nested calendars could not be reached.
				ultraTree.ExpandAll(Infragistics.Win.UltraWinTree.ExpandAllType.Always);
			}
			catch (System.Exception ex)
			{
				ultraLabelInstructions.Text = "A problem occurred while attempting to connect to Outlook.";
				MessageBox.Show("A problem occurred while attempting to connect to Outlook:\n" + ex.Message, "Error Connecting to Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void GetOutlookCalendars(UltraTreeNode parentNode, MAPIFolder rootCalendar)
		{
			try
			{
				// Ensure no duplicate nodes
				if (!parentNode.Nodes.Exists(rootCalendar.EntryID))
				{
					// Add the node
					UltraTreeNode calendarNode = parentNode.Nodes.Add(rootCalendar.EntryID, rootCalendar.Name);
					calendarNode.CheckedState = CheckState.Unchecked;
					calendarNode.LeftImages.Add(imageList.Images[IMAGE_CALENDAR]);

					// Was this calendar previously selected?
					if (m_previouslySelectedCalendars.Contains(rootCalendar.EntryID))
					{
						calendarNode.CheckedState = CheckState.Checked;
					}

					// Recurse through child folders
					for (int i = 1; i <= rootCalendar.Folders.Count; i++)
					{
						MAPIFolder subFolder = rootCalendar.Folders[i];
						GetOutlookCalendars(calendarNode, subFolder);
						if (Marshal.IsComObject(subFolder)) Marshal.ReleaseComObject(subFolder);
					}
				}
			}
			catch (System.Exception ex)
			{
				// Caught per folder, so a failing folder shows an error and ends only its own
				// branch; sibling folders and other stores still load.
				FormError.ShowError(ex);
			}
		}

		private void FormSelectOutlookCalendars_Load(object sender, EventArgs e)
		{
			// Which Outlook calendars are already selected?
			m_previouslySelectedCalendars.Clear();

			foreach (ICalendarSource source in m_calendars)
			{
				if (source.SourceName == OutlookSource.SOURCE_NAME)
				{
					m_previouslySelectedCalendars.Add(source.CalendarId);
				}
			}

			// Must run after the list above is filled, since building the tree reads it to
			// pre-tick nodes.
			RefreshOutlookCalendarList();
		}

		private void AddSelectedCalendars(UltraTreeNode parentNode)
		{
			// Children are visited even when their parent is unticked.
			foreach (UltraTreeNode node in parentNode.Nodes)
			{
				// Add this calendar?
				if (node.CheckedState == CheckState.Checked && !m_calendars.Any(c => c.CalendarId == node.Key))
				{
					// Only ticked nodes whose EntryID is not yet a calendar are added, so
					// confirming again keeps existing entries and their appearance. The EntryID
					// serves as both the ID and the data location.
					ICalendarSource calendar = new OutlookSource();
					calendar.ItemAppearance = DrawUtils.GetRandomAppearance();
					calendar.CalendarId = node.Key;
					calendar.CalendarName = node.Text;
					calendar.DataLocation = node.Key;
					m_calendars.Add(calendar);
				}

				// Add child calendars
				AddSelectedCalendars(node);
			}
		}

		/// <summary>
		/// The button's DialogResult closes the dialog after this runs; Cancel leaves the
		/// collection untouched.
		/// </summary>
		private void ultraButtonOK_Click(object sender, EventArgs e)
		{
			try
			{
				List<string> staleCalendarIds = new List<string>();

				// Initially populate the staleCalendarIds list with the IDs of the Outlook calendars already in the list
				foreach (ICalendarSource source in m_calendars)
				{
					if (source.SourceName == OutlookSource.SOURCE_NAME)
					{
						staleCalendarIds.Add(source.CalendarId);
					}
				}

				// Add each selected calendar to the global calendar source list
				foreach (UltraTreeNode node in ultraTree.Nodes)
				{
					// Starts at each store's children, so store nodes, though they show
					// checkboxes, are never added as calendars.
					AddSelectedCalendars(node);
				}

				// Cleanup Step 1: Remove calendars still ticked, or not shown in the tree, from the stale list
				for (int i = staleCalendarIds.Count - 1; i >= 0; i--)
				{
					UltraTreeNode staleNode = ultraTree.GetNodeByKey(staleCalendarIds[i]);

					if (staleNode == null || staleNode.CheckedState == CheckState.Checked)
					{
						staleCalendarIds.RemoveAt(i);
					}
				}

				// Cleanup Step 2: Remove remaining IDs in stale list from the global calendar source list
				for (int i = m_calendars.Count - 1; i >= 0; i--)
				{
					// Runs backwards so removing an item does not shift entries not yet visited.
					ICalendarSource source = m_calendars[i];

					if (staleCalendarIds.Contains(source.CalendarId))
					{
						m_calendars.Remove(source);
					}
				}
			}
			catch (System.Exception ex)
			{
				FormError.ShowError(ex);
			}
		}
	}
}
