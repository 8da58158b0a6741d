/*
 * Lets the user choose Exchange calendars to add as calendar sources, or remove earlier ones,
 * through a checkbox tree with two fixed roots. On load it reads the settings of existing Exchange
 * sources, asks for connection details through FormConnect, connects, and selects "My Calendars".
 * Selecting or expanding a node fills in its child folders on demand through AfterSelect and
 * PopulateSelectedNode, and m_populatedNodes records which nodes are already filled. The
 * m_processEvents flag stops the tree changes made inside handlers from starting more handlers. OK
 * compares the checked calendars with m_previouslySelectedIds, then adds and removes sources in
 * the shared ICalendarCollection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win.UltraWinTree;

using Microsoft.Exchange.WebServices.Data;

using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
	public partial class FormSelectExchangeCalendars : Form
	{
		#region Variables

		/// <summary>
		/// Image keys that must match the key names the designer gives the images in imageList.
		/// </summary>
		private const string IMAGE_CALENDAR = "CALENDAR";
		private const string IMAGE_FOLDER = "FOLDER";
		private const string IMAGE_PUBLIC_CALENDAR = "PUBLIC_CALENDAR";
		private const string IMAGE_PUBLIC_FOLDER = "PUBLIC_FOLDER";

		/// <summary>
		/// Keys of the two root nodes. Child node keys are built from them by appending display
		/// names, so "My Calendars" &gt; "Calendar" gets the key NODE_MY_CALENDARS + "Calendar".
		/// </summary>
		private const string NODE_MY_CALENDARS = "PRINTABLECAL_MY_CALENDARS";
		private const string NODE_PUBLIC_CALENDARS = "PRINTABLECAL_PUBLIC_CALENDARS";

		private ICalendarCollection m_calendars;
		private string m_mailboxName = "";
		private ExchangeService m_exchangeService;
		private FormConnect m_formConnect;
		/// <summary>
		/// Nodes whose children have already been loaded. AfterSelect skips these so Exchange is
		/// not queried again.
		/// </summary>
		private List<UltraTreeNode> m_populatedNodes = new List<UltraTreeNode>();
		/// <summary>
		/// CalendarId of each existing Exchange source. Matching folders start checked, and OK uses
		/// this list to decide between adding and removing.
		/// </summary>
		private List<string> m_previouslySelectedIds = new List<string>();
		/// <summary>
		/// Re-entrancy guard. Handlers set it false while they change check state, selection or
		/// expansion, so the events those changes raise are ignored.
		/// </summary>
		private bool m_processEvents = true;
		/// <summary>
		/// False during the first population in Load, so a failure shows no message box there and
		/// Load reports it as a connection failure instead. It is set true afterwards.
		/// </summary>
		private bool m_showErrors = false;

		#endregion // Variables

		#region Lifetime

		public FormSelectExchangeCalendars (ICalendarCollection calendars)
		{
			// The two roots are added in this order, so Nodes[0] is "My Calendars", which Cleanup
			// depends on.
			InitializeComponent ();

            // Save information about open calendars.
			m_calendars = calendars;

            // Add the calendar nodes.
            UltraTreeNode nodeMyCalendars = ultraTree.Nodes.Add (NODE_MY_CALENDARS, "My Calendars");
            UltraTreeNode nodePublicCalendars = ultraTree.Nodes.Add (NODE_PUBLIC_CALENDARS, "Public Calendars");
			
			nodeMyCalendars.LeftImages.Add (imageList.Images[IMAGE_FOLDER]);
			nodePublicCalendars.LeftImages.Add (imageList.Images[IMAGE_PUBLIC_FOLDER]);
		}

		#endregion // Lifetime

		#region Methods

		/// <summary>
		/// Sets the state on this node and on all its descendants. Callers must have
		/// m_processEvents false, or each change would raise AfterCheck again.
		/// </summary>
		private void CheckNode (UltraTreeNode node, bool isChecked)
		{
			if (isChecked)
			{
				node.CheckedState = CheckState.Checked;
			}
			else
			{
				node.CheckedState = CheckState.Unchecked;
			}

			foreach (UltraTreeNode nodeChild in node.Nodes)
			{
				CheckNode (nodeChild, isChecked);
			}
		}

        /// <summary>
        /// Prunes only the "My Calendars" subtree, because that is the one PopulateNode loads in
        /// full.
        /// </summary>
        private void Cleanup ()
        {
            CleanupNode (ultraTree.Nodes [0]);
        }

        /// <summary>
        /// Works bottom-up, so a folder whose children were all pruned becomes empty and is removed
        /// too. The untagged root itself is removed when nothing is left under it, and Load checks
        /// for that.
        /// </summary>
        private void CleanupNode (UltraTreeNode node)
        {
            foreach (UltraTreeNode nodeChild in node.Nodes)
            {
                CleanupNode (nodeChild);
            }

            if ((! (node.Tag is CalendarFolder)) && (node.Nodes.Count == 0))
            {
                node.Remove ();
            }
        }
        
        /// <summary>
        /// Any state other than Unchecked, including Indeterminate, counts as selected. Calendars
        /// never loaded into the tree are in neither list, so their sources are left alone.
        /// </summary>
        private void GetSelectedCalendars (List<CalendarFolder> selectedCalendars, 
            List<CalendarFolder> unselectedCalendars, UltraTreeNode node)
		{
			if (node.Tag is CalendarFolder)
			{
                if (node.CheckedState == CheckState.Unchecked)
                {
                    unselectedCalendars.Add ((CalendarFolder) node.Tag);
                }
                else
                {
                    selectedCalendars.Add ((CalendarFolder) node.Tag);
                }
            }

            foreach (UltraTreeNode nodeChild in node.Nodes)
            {
                GetSelectedCalendars (selectedCalendars, unselectedCalendars, nodeChild);
            }
        }

		/// <summary>
		/// Recursively loads the whole subtree under a folder and returns the new node. Each
		/// created node goes into m_populatedNodes, so later selections do not query it again.
		/// </summary>
		private UltraTreeNode PopulateNode (UltraTreeNode parentNode, FolderView view, Microsoft.Exchange.WebServices.Data.Folder folder)
		{
            UltraTreeNode node = parentNode.Nodes.Add ();
            node.Key = parentNode.Key + folder.DisplayName;
            node.Text = folder.DisplayName;
            node.Tag = folder;

            if (folder is CalendarFolder)
            {
                node.LeftImages.Add (imageList.Images[IMAGE_CALENDAR]);

                // Pre-checks a calendar that already exists as a source. Without this, pressing OK
                // would remove it.
                if (m_previouslySelectedIds.Contains (folder.Id.UniqueId))
                {
                    node.CheckedState = CheckState.Checked;
                }
            }
            else
            {
                node.LeftImages.Add (imageList.Images[IMAGE_FOLDER]);
            }

            FindFoldersResults findResults = folder.FindFolders (view);
			foreach (Microsoft.Exchange.WebServices.Data.Folder fld in findResults)
			{
                // Folders that are not calendars and have no subfolders are skipped, because they
                // can never lead to a calendar.
                if ((fld is CalendarFolder) || (fld.ChildFolderCount > 0))
                {
                    PopulateNode (node, view, fld);
                }
			}
            // Added after the children are loaded, so the node is marked only once its subtree is
            // complete.
            m_populatedNodes.Add (node);

			return node;
		}

		/// <summary>
		/// Loads the children of the first selected node, but only while it has none. The "My
		/// Calendars" root gets its full subtree, while other nodes get one level of children.
		/// </summary>
		private void PopulateSelectedNode ()
		{
			// Populate the nodes for the selected calendars.
			if (ultraTree.SelectedNodes.Count > 0)
			{
				// Fetches at most 1000 folders per call. The property set requests only the fields
				// the tree and OK need; ParentFolderId becomes DataLocation of new sources.
				FolderView view = new FolderView (1000);
				view.PropertySet = new PropertySet (BasePropertySet.IdOnly);
				view.PropertySet.Add (FolderSchema.DisplayName);
				view.PropertySet.Add (FolderSchema.ChildFolderCount);
				view.PropertySet.Add (FolderSchema.ParentFolderId);
                view.PropertySet.Add (FolderSchema.EffectiveRights);
				// Shallow returns only direct children, so deeper levels load when those nodes are
				// selected or expanded.
				view.Traversal = FolderTraversal.Shallow;

                UltraTreeNode selectedNode = ultraTree.SelectedNodes[0];
				if (selectedNode.Nodes.Count == 0)
				{
					if (selectedNode.Key == NODE_MY_CALENDARS)
                    {
                        try
                        {
                            // Populate the "My Calendars" folder.
                            if (selectedNode.Nodes.Count == 0)
                            {
                                // Get the appropriate Calendar folder.
                                Mailbox mailbox = new Mailbox (m_mailboxName);

                                // Binds the well-known Calendar folder of the mailbox the user
                                // entered.
                                FolderId folderId = new FolderId (WellKnownFolderName.Calendar, mailbox);
                                CalendarFolder calendarFolder = CalendarFolder.Bind (m_exchangeService, folderId, view.PropertySet);
                                UltraTreeNode nodeNew = PopulateNode (selectedNode, view, calendarFolder);

                                m_populatedNodes.Add (selectedNode);
                                m_populatedNodes.Add (nodeNew);
                            }
                        }
                        catch (Exception ex)
                        {
                            // During the first load in Load the error is not shown. Cleanup then
                            // removes the empty root so Load can detect the failure.
                            if (m_showErrors)
                            {
                                MessageBox.Show ("Sorry, you do not have access to the selected calendar. The following error occurred:\n" + ex.Message,
                                    "Unable to Access Calendar", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }
                        }

                        // Runs after a failure too, removing nodes with no calendar anywhere below
                        // them.
                        Cleanup ();
                    }
					else if (selectedNode.Key == NODE_PUBLIC_CALENDARS)
					{
						// Populate the "Public Calendars" folder.
						FindFoldersResults findResults = m_exchangeService.FindFolders (WellKnownFolderName.PublicFoldersRoot, view);
						// Adds only the top-level public folders and marks none as populated. The
						// Nodes.Count check above prevents a second query once children exist.
						foreach (Microsoft.Exchange.WebServices.Data.Folder fld in findResults.Folders)
						{
                            if ((fld is CalendarFolder) || (fld.ChildFolderCount > 0))
                            {
                                UltraTreeNode node = selectedNode.Nodes.Add ();
                                node.Key = selectedNode.Key + fld.DisplayName;
                                node.Text = fld.DisplayName;
                                node.Tag = fld;

                                if (fld is CalendarFolder)
                                {
                                    node.LeftImages.Add (imageList.Images[IMAGE_PUBLIC_CALENDAR]);

                                    if (m_previouslySelectedIds.Contains (fld.Id.UniqueId))
                                    {
                                        node.CheckedState = CheckState.Checked;
                                    }
                                }
                                else
                                {
                                    node.LeftImages.Add (imageList.Images [IMAGE_PUBLIC_FOLDER]);
                                }
                            }
						}
					}
					else
					{
						// Populate the selected folder.
						FindFoldersResults findResults = (selectedNode.Tag as Microsoft.Exchange.WebServices.Data.Folder).FindFolders (view);
						foreach (Microsoft.Exchange.WebServices.Data.Folder fld in findResults.Folders)
						{
                            if ((fld is CalendarFolder) || (fld.ChildFolderCount > 0))
                            {
                                UltraTreeNode node = selectedNode.Nodes.Add ();
                                node.Key = selectedNode.Key + fld.DisplayName;
                                node.Text = fld.DisplayName;
                                node.Tag = fld;

                                if (fld is CalendarFolder)
                                {
                                    if (node.IsAncestorOf (ultraTree.Nodes[NODE_PUBLIC_CALENDARS]))
                                    {
                                        node.LeftImages.Add(imageList.Images[IMAGE_PUBLIC_CALENDAR]);
                                    }
                                    else
                                    {
                                        node.LeftImages.Add(imageList.Images[IMAGE_CALENDAR]);
                                    }

                                    if (m_previouslySelectedIds.Contains (fld.Id.UniqueId))
                                    {
                                        node.CheckedState = CheckState.Checked;
                                    }
                                }
                                else
                                {
                                    if (node.IsAncestorOf (ultraTree.Nodes [NODE_PUBLIC_CALENDARS]))
                                    {
                                        node.LeftImages.Add (imageList.Images[IMAGE_PUBLIC_FOLDER]);
                                    }
                                    else
                                    {
                                        node.LeftImages.Add (imageList.Images[IMAGE_FOLDER]);
                                    }
                                }
                            }
						}

                        // Marked as populated even when no child passed the filter, so an empty
                        // folder is not queried again.
                        m_populatedNodes.Add (selectedNode);
					}

					// Expand the selected node, so the children are shown.
					selectedNode.ExpandAll ();
				}
			}
		}

		#endregion // Methods

		#region Overrides

		/// <summary>
		/// Also disposes the FormConnect created in Load, which holds the connection details used
		/// by OK.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (m_formConnect != null)
			{
				m_formConnect.Dispose ();
			}

			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#endregion // Overrides

		#region Eventhandlers

		#region Form

		private void FormSelectExchangeCalendars_Load (object sender, EventArgs e)
		{
			// Get info about already existing calendars of this type.
            string mailboxName = "";
            bool useDefaultLogin = true;
            string username = "";
            System.Security.SecureString password = null;
			string exchangeServerUrl = "";
			string domain = "";

			// When there are several Exchange sources, each one overwrites the connection
			// settings, so the last one fills the login form.
			foreach (ICalendarSource cs in m_calendars)
			{
				if (cs.SourceName == ExchangeSource.SOURCE_NAME)
				{
                    m_previouslySelectedIds.Add (cs.CalendarId);

                    ExchangeSource exchange = (ExchangeSource) cs;
					mailboxName = exchange.MailboxName;
					useDefaultLogin = exchange.UseDefaultLogin;
                    username = exchange.Username;
                    password = exchange.Password;
					exchangeServerUrl = exchange.ExchangeServerUrl;
					domain = exchange.Domain;
				}
			}

			// Prompt the user to login.
			m_formConnect = new FormConnect (mailboxName, useDefaultLogin, username, password, exchangeServerUrl, domain);
			// Cancel closes this form without touching the tree or the calendar collection.
			if (m_formConnect.ShowDialog () == DialogResult.OK)
			{
				if (! String.IsNullOrEmpty (m_formConnect.MailboxName))
				{
					m_mailboxName = m_formConnect.MailboxName;
                    // The service is created only when a mailbox name was entered.
                    m_exchangeService = ExchangeServiceManager.Connect (m_mailboxName, ExchangeVersion.Exchange2007_SP1);
				}

				// Select "My Calendars" folder to list all calendars.
                ultraTree.Nodes[NODE_MY_CALENDARS].Selected = true;
				// Handles both failure outcomes: Cleanup removed the root, or the root is still
				// empty because no calendar folder was found.
				if ((! ultraTree.Nodes.Exists (NODE_MY_CALENDARS)) || (ultraTree.Nodes[NODE_MY_CALENDARS].Nodes.Count == 0))
				{
					MessageBox.Show ("PrintableCal is unable to connect to Microsoft Exchange using the specified mailbox name, server URL, or login information.",
						"Unable to Connect to Microsoft Exchange", MessageBoxButtons.OK);
					Close ();
				}
                m_showErrors = true;
			}
			else
			{
				Close ();
			}

			// Expand the tree.
			ultraTree.ExpandAll ();
		}

		#endregion //  Form

		#region Buttons

		/// <summary>
		/// The designer gives this button DialogResult.OK, so the dialog closes after the sources
		/// have been updated.
		/// </summary>
		private void ultraButtonOK_Click (object sender, EventArgs e)
		{
			// Get a list of all the calendars the user has selected.
			List<CalendarFolder> selectedCalendars = new List<CalendarFolder> ();
            List<CalendarFolder> unselectedCalendars = new List<CalendarFolder>();

            foreach (UltraTreeNode node in ultraTree.Nodes)
			{
                GetSelectedCalendars (selectedCalendars, unselectedCalendars, node);
            }

			// Add each newly selected calendar as a source.
			foreach (CalendarFolder cf in selectedCalendars)
			{
                // Only calendars not already present become new sources. Each one gets a random
                // appearance and the connection settings currently in FormConnect.
                if (! m_previouslySelectedIds.Contains (cf.Id.UniqueId))
                {
                    ExchangeSource es = new ExchangeSource ();
                    es.ItemAppearance = DrawUtils.GetRandomAppearance ();
                    es.CalendarId = cf.Id.UniqueId;
                    es.CalendarName = cf.DisplayName;
                    es.DataLocation = cf.ParentFolderId.UniqueId;
                    es.MailboxName = m_formConnect.MailboxName;
					es.UseDefaultLogin = m_formConnect.UseDefaultCredentials;
                    es.Username = m_formConnect.Username;
                    es.Password = m_formConnect.Password;
					es.ExchangeServerUrl = m_formConnect.ExchangeServerURL;
					es.Domain = m_formConnect.Domain;

                    m_calendars.Add (es);
                }
            }

			// Remove each unselected calendar as a source.
            foreach (CalendarFolder cf in unselectedCalendars)
            {
                // Removal applies only to calendars that were sources when the dialog opened.
                if (m_previouslySelectedIds.Contains (cf.Id.UniqueId))
                {
                    foreach (ICalendarSource cs in m_calendars)
                    {
                        if (cs.CalendarId == cf.Id.UniqueId)
                        {
                            m_calendars.Remove (cs);
                            // Stops after the first match, so only one source is removed for each
                            // id and the loop does not go on over the collection it just changed.
                            break;
                        }
                    }
                }
            }
        }

		#endregion // Buttons

		#region UltraTree

		/// <summary>
		/// Passes the new state down to the children, so checking a folder with three calendars
		/// checks all three. The guard ignores the AfterCheck events raised for each child.
		/// </summary>
		private void ultraTree_AfterCheck (object sender, NodeEventArgs e)
		{
			if (m_processEvents)
			{
				try
				{
					m_processEvents = false;

					// A leaf node needs nothing passed down.
					if (e.TreeNode.Nodes.Count > 0)
					{
						CheckNode (e.TreeNode, e.TreeNode.CheckedState == CheckState.Checked);
					}
				}
				finally
				{
					m_processEvents = true;
				}
			}
		}

		/// <summary>
		/// Expanding a node selects it, and that selection loads its children through AfterSelect.
		/// Inside AfterSelect the guard is false, so the ExpandAll in PopulateSelectedNode does not
		/// select nodes again.
		/// </summary>
		private void ultraTree_AfterExpand (object sender, NodeEventArgs e)
		{
			try
			{
				if (m_processEvents)
				{
					// Select each expanded node which triggers the populating of its children.
					e.TreeNode.Selected = true;
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError (ex);
			}
		}

		/// <summary>
		/// Only the first new selection is considered, which matches PopulateSelectedNode reading
		/// SelectedNodes[0].
		/// </summary>
		private void ultraTree_AfterSelect (object sender, SelectEventArgs e)
		{
			if (m_processEvents)
			{
				try
				{
					m_processEvents = false;

					// Populate the selected node if it hasn't been already.
					if (e.NewSelections.Count > 0)
					{
                        UltraTreeNode selectedNode = e.NewSelections [0];
						if (! m_populatedNodes.Contains (selectedNode))
                        {
                            // Exchange queries can be slow, so a wait cursor is shown. The finally
                            // block restores it even when loading fails.
                            Cursor.Current = Cursors.WaitCursor;
                            PopulateSelectedNode ();
						}
					}
				}
				catch (Exception ex)
				{
					// Errors that PopulateSelectedNode does not catch itself, such as failures in
					// the public or subfolder branches, are reported here.
					FormError.ShowError (ex);
				}
				finally
				{
					Cursor.Current = Cursors.Default;
					m_processEvents = true;
				}
			}
		}

		#endregion // UltraTree

		#endregion // Eventhandlers
	}
}
