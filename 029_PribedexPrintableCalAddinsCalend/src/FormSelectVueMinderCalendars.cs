/*
 * Lets the user choose which VueMinder calendars feed the calendar collection passed to the
 * constructor, and edits that collection in place. On Load it reads calendar owners from the
 * default VueMinder data folder into an UltraCalendarInfo. It builds a two-level tree of group
 * nodes and checkbox calendar nodes keyed by calendar ID, and pre-checks the IDs already present
 * as VueMinder sources. AfterCheck keeps group and calendar check states consistent, using a flag
 * to block re-entry. OK adds newly checked calendars as sources and drops sources whose VueMinder
 * calendar ended unchecked, using the UltraCalendarInfo kept from Load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Pribedex.Applications.Vueminder.Data;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTree;

using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    /// <summary>
    /// Form that allows the user to select VueMinder calendars as input sources.
    /// </summary>
    public class FormSelectVueMinderCalendars : System.Windows.Forms.Form
    {
        /// <summary>
        /// The caller's collection, held by reference, so the additions and removals made in the OK
        /// handler are seen by the caller directly.
        /// </summary>
        private ICalendarCollection m_calendars = null;
        /// <summary>
        /// Filled in Load and kept so the OK handler can look up an owner by node key. It is null
        /// until Load runs, and it is disposed with the form.
        /// </summary>
        private UltraCalendarInfo m_calendarInfo = null;
        /// <summary>
        /// Maps a group name to its top-level tree node so calendars sharing a group end up under
        /// one node. Keys use the default string comparer, so names differing only in case get
        /// separate nodes.
        /// </summary>
        private Dictionary<string,UltraTreeNode> m_groupNodes = new Dictionary<string,UltraTreeNode>();
        /// <summary>
        /// Cleared while AfterCheck changes other nodes' check states, so those changes do not
        /// re-run the handler's logic.
        /// </summary>
        private bool m_processEvents = true;

        /// <summary>
        /// Image keys must match the names given by SetKeyName in InitializeComponent. Only Normal,
        /// Tasks and Notes are used by the shown code.
        /// </summary>
        private const string IMAGE_SHARED = "Shared";
        private const string IMAGE_SUBSCRIBED_AND_PUBLISHED = "Subscribed_Published";
        private const string IMAGE_PUBLISHED = "Published";
        private const string IMAGE_SUBSCRIBED = "Subscribed";

        private const string IMAGE_OUTLOOK = "Outlook";
        private const string IMAGE_EXCHANGE = "Exchange";
        private const string IMAGE_GOOGLE = "Google";

        private const string IMAGE_GOOGLE_TASKS = "Google_Tasks";
        private const string IMAGE_SHARED_TASKS = "Shared_Tasks";

        private const string IMAGE_SHARED_NOTES = "Shared_Notes";

        private const string IMAGE_NORMAL = "Normal";
        private const string IMAGE_TASKS = "Tasks";
        private const string IMAGE_NOTES = "Notes";

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraButton ultraButtonOK;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private Infragistics.Win.UltraWinTree.UltraTree ultraTreeCalendars;
        private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
        private ImageList imageListCalendars;

        /// <summary>
        /// Only stores the collection; the tree is built later, when Load fires.
        /// </summary>
        public FormSelectVueMinderCalendars(ICalendarCollection calendars)
        {
            this.InitializeComponent();
            m_calendars = calendars;
        }

        private void FormSelectVueMinderCalendars_Load(object sender, EventArgs e)
        {
            // IDs of the VueMinder sources already in the collection, used to start their nodes
            // checked.
            List<string> selectedCalendars = new List<string>();
            foreach (ICalendarSource source in m_calendars)
            {
                if (source.SourceName == VueMinderSource.SOURCE_NAME)
                {
                    selectedCalendars.Add(source.CalendarId);
                }
            }

            m_calendarInfo = new UltraCalendarInfo();
            // LoadCalendarInfo reports success as a bool. On failure the tree is never built and
            // the form closes.
            if (VueMinderUtils.LoadCalendarInfo(m_calendarInfo, CalendarInfoCategories.Owners, VueMinderUtils.DefaultVueMinderDataFolder))
            {
                foreach (Owner owner in m_calendarInfo.Owners)
                {
                    // The unassigned owner gets no node.
                    if (owner != m_calendarInfo.Owners.UnassignedOwner)
                    {
                        // The three branches differ only in the data type read from the tag and
                        // the icon used (Normal, Tasks, Notes). Owners with any other tag get no
                        // node.
                        if (owner.Tag is SerializableCalendarData)
                        {
                            CalendarData data = ((SerializableCalendarData)owner.Tag).Data;
                            string group = data.GroupName;
                            UltraTreeNode groupNode = null;
                            // Example: two calendars grouped "Work"; the first creates and records
                            // the group node, the second finds it here and reuses it.
                            if (!m_groupNodes.ContainsKey(group))
                            {
                                groupNode = ultraTreeCalendars.Nodes.Add(group);
                                m_groupNodes.Add(group, groupNode);
                            }
                            else
                            {
                                groupNode = m_groupNodes[group];
                            }

                            // The node key is the calendar ID, and the OK handler depends on this
                            // key both to find the owner and to match existing sources.
                            UltraTreeNode calNode = groupNode.Nodes.Add(data.CalendarID, owner.Name);

                            // The tree's default style is CheckBoxTriState, set in
                            // InitializeComponent; overriding it here makes calendar nodes
                            // two-state while group nodes stay tri-state.
                            calNode.Override.NodeStyle = NodeStyle.CheckBox;
                            calNode.LeftImages.Add(imageListCalendars.Images[IMAGE_NORMAL]);

                            if (selectedCalendars.Contains(data.CalendarID))
                            {
                                calNode.CheckedState = CheckState.Checked;
                            }
                        }
                        else if (owner.Tag is SerializableTaskCalendarData)
                        {
                            TaskCalendarData data = ((SerializableTaskCalendarData)owner.Tag).Data;
                            string group = data.GroupName;
                            UltraTreeNode groupNode = null;
                            if (!m_groupNodes.ContainsKey(group))
                            {
                                groupNode = ultraTreeCalendars.Nodes.Add(group);
                                m_groupNodes.Add(group, groupNode);
                            }
                            else
                            {
                                groupNode = m_groupNodes[group];
                            }

                            UltraTreeNode calNode = groupNode.Nodes.Add(data.CalendarID, owner.Name);

                            calNode.Override.NodeStyle = NodeStyle.CheckBox;
                            calNode.LeftImages.Add(imageListCalendars.Images[IMAGE_TASKS]);

                            if (selectedCalendars.Contains(data.CalendarID))
                            {
                                calNode.CheckedState = CheckState.Checked;
                            }

                        }

                        else if (owner.Tag is SerializableNoteCalendarData)
                        {
                            NoteCalendarData data = ((SerializableNoteCalendarData)owner.Tag).Data;
                            string group = data.GroupName;
                            UltraTreeNode groupNode = null;
                            if (!m_groupNodes.ContainsKey(group))
                            {
                                groupNode = ultraTreeCalendars.Nodes.Add(group);
                                m_groupNodes.Add(group, groupNode);
                            }
                            else
                            {
                                groupNode = m_groupNodes[group];
                            }

                            UltraTreeNode calNode = groupNode.Nodes.Add(data.CalendarID, owner.Name);

                            calNode.Override.NodeStyle = NodeStyle.CheckBox;
                            calNode.LeftImages.Add(imageListCalendars.Images[IMAGE_NOTES]);

                            if (selectedCalendars.Contains(data.CalendarID))
                            {
                                calNode.CheckedState = CheckState.Checked;
                            }

                        }
                    }
                }
                // Expansion indicators are hidden on this tree, so groups are expanded here to
                // make every calendar visible.
                ultraTreeCalendars.ExpandAll();
            }
            else
            {
                // Closing from Load ends the dialog before it shows any calendars.
                this.Close();
            }
        }

        private void ultraCalendarInfo_BeforeDisplayReminderDialog(object sender, Infragistics.Win.UltraWinSchedule.CancelableAppointmentEventArgs e)
        {
            // Cancels every reminder dialog request this handler receives.
            e.Cancel = true;
        }

        private void ultraTreeCalendars_AfterCheck(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    // Cleared before touching children or the parent, so their AfterCheck events
                    // fall through the outer if.
                    m_processEvents = false;
                    // Apply to all children if the node has children.
                    if (e.TreeNode.Nodes.Count > 0)
                    {
                        // A checked or unchecked group pushes its state to all of its calendars.
                        // For example, checking "Work" checks every calendar under it.
                        if (e.TreeNode.CheckedState != CheckState.Indeterminate)
                        {
                            foreach (UltraTreeNode childNode in e.TreeNode.Nodes)
                            {
                                childNode.CheckedState = e.TreeNode.CheckedState;
                            }
                        }
                        else
                        {
                            // A user click can move a tri-state group to Indeterminate.
                            // Re-enabling the flag first lets setting Unchecked run this handler
                            // again, which then unchecks every child; finally restores the flag
                            // afterwards.
                            m_processEvents = true;
                            e.TreeNode.CheckedState = CheckState.Unchecked;
                        }
                    }
                    else
                    {
                        // A childless node is always a calendar node, because group nodes are only
                        // created together with their first child, so Parent is set. The count
                        // includes the node itself.
                        int checkedCount = 0;
                        foreach (UltraTreeNode siblingNode in e.TreeNode.Parent.Nodes)
                        {
                            if (siblingNode.CheckedState == CheckState.Checked)
                                checkedCount++;
                        }

                        // Example: three calendars with two checked gives checkedCount 2, so the
                        // group shows Indeterminate; with three checked it shows Checked.
                        if (checkedCount == e.TreeNode.Parent.Nodes.Count)
                        {
                            e.TreeNode.Parent.CheckedState = CheckState.Checked;
                        }
                        else if (checkedCount == 0)
                        {
                            e.TreeNode.Parent.CheckedState = CheckState.Unchecked;
                        }
                        else
                        {
                            e.TreeNode.Parent.CheckedState = CheckState.Indeterminate;
                        }
                    }

                }
                finally
                {
                    // Runs even if an exception is thrown, so the handler is never left disabled.
                    m_processEvents = true;
                }
            }
        }

        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            // Starts as every current VueMinder source ID. Each ID still checked is removed below,
            // so whatever remains marks sources to drop.
            List<string> existingCalendars = new List<string>();
            foreach (ICalendarSource source in m_calendars)
            {
                if (source.SourceName == VueMinderSource.SOURCE_NAME)
                {
                    existingCalendars.Add(source.CalendarId);
                }
            }

            // Add Calendars
            foreach (UltraTreeNode groupNode in ultraTreeCalendars.Nodes)
            {
                foreach (UltraTreeNode calendarNode in groupNode.Nodes)
                {
                    if (calendarNode.CheckedState == CheckState.Checked)
                    {
                        string calendarId = calendarNode.Key;

                        // The calendar is already a source, so it is kept and taken off the
                        // pending-removal list.
                        if (existingCalendars.Contains(calendarId))
                        {
                            existingCalendars.Remove(calendarId);
                        }
                        else
                        {
                            // New one.
                            ICalendarSource newSource = new VueMinderSource();
                            // The owner found by the node key supplies the header appearance and
                            // name, and the data location is the same default folder Load read
                            // from.
                            Owner o = VueMinderUtils.GetCalendar(m_calendarInfo, calendarNode.Key);
                            newSource.ItemAppearance = VueMinderUtils.AppearanceSettingsFromAppearance(o.HeaderAppearance);
                            newSource.CalendarId = calendarNode.Key;
                            newSource.CalendarName = o.Name;
                            newSource.DataLocation = VueMinderUtils.DefaultVueMinderDataFolder;
                            m_calendars.Add(newSource);
                        }
                    }
                }
            }

            // Remove extras.
            {
                // Walks backward so removing an item does not shift indices that are still to be
                // visited. Example: existing {A,B}, checked {B,C}: C is added above, A stays in
                // the list and is removed here.
                for (int index = m_calendars.Count - 1; index >= 0; index--)
                {
                    ICalendarSource source = m_calendars[index];
                    // Matching is by CalendarId alone, without checking SourceName.
                    if (existingCalendars.Contains(source.CalendarId))
                    {
                        m_calendars.Remove(source);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The calendar info is disposed whatever the disposing flag is; designer components
            // only when it is true.
            if (m_calendarInfo != null)
                m_calendarInfo.Dispose();

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the dialog and wires the Load, AfterCheck and OK Click handlers. OK and Cancel
        /// carry DialogResult values, so either one closes a modal dialog; OK's handler runs first
        /// and commits the changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override ultraTreeOverride1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectVueMinderCalendars));
            this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraTreeCalendars = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.imageListCalendars = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ultraButtonOK
            // 
            this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ultraButtonOK.Location = new System.Drawing.Point(154, 503);
            this.ultraButtonOK.Name = "ultraButtonOK";
            this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonOK.TabIndex = 2;
            this.ultraButtonOK.Text = "OK";
            this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
            // 
            // ultraButtonCancel
            // 
            this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ultraButtonCancel.Location = new System.Drawing.Point(245, 503);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.TabIndex = 3;
            this.ultraButtonCancel.Text = "Cancel";
            // 
            // ultraTreeCalendars
            // 
            this.ultraTreeCalendars.AllowDrop = true;
            this.ultraTreeCalendars.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraTreeCalendars.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraTreeCalendars.ColumnSettings.AutoFitColumns = Infragistics.Win.UltraWinTree.AutoFitColumns.ResizeAllColumns;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ultraTreeCalendars.ColumnSettings.CellAppearance = appearance3;
            this.ultraTreeCalendars.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
            this.ultraTreeCalendars.FullRowSelect = true;
            this.ultraTreeCalendars.HideExpansionIndicators = Infragistics.Win.UltraWinTree.HideExpansionIndicators.True;
            this.ultraTreeCalendars.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ultraTreeCalendars.Location = new System.Drawing.Point(12, 32);
            this.ultraTreeCalendars.Name = "ultraTreeCalendars";
            this.ultraTreeCalendars.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            this.ultraTreeCalendars.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.None;
            ultraTreeOverride1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
            ultraTreeOverride1.TipStyleNode = Infragistics.Win.UltraWinTree.TipStyleNode.Hide;
            this.ultraTreeCalendars.Override = ultraTreeOverride1;
            this.ultraTreeCalendars.Size = new System.Drawing.Size(318, 465);
            this.ultraTreeCalendars.TabIndex = 1;
            this.ultraTreeCalendars.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTreeCalendars_AfterCheck);
            // 
            // ultraLabelInstructions
            // 
            appearance7.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelInstructions.Appearance = appearance7;
            this.ultraLabelInstructions.AutoSize = true;
            this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
            this.ultraLabelInstructions.Name = "ultraLabelInstructions";
            this.ultraLabelInstructions.Size = new System.Drawing.Size(256, 14);
            this.ultraLabelInstructions.TabIndex = 0;
            this.ultraLabelInstructions.Text = "Use the checkboxes to pick the desired calendars.";
            // 
            // imageListCalendars
            // 
            this.imageListCalendars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCalendars.ImageStream")));
            this.imageListCalendars.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCalendars.Images.SetKeyName(0, "Normal");
            this.imageListCalendars.Images.SetKeyName(1, "Shared");
            this.imageListCalendars.Images.SetKeyName(2, "Tasks");
            this.imageListCalendars.Images.SetKeyName(3, "Shared_Tasks");
            this.imageListCalendars.Images.SetKeyName(4, "Google_Tasks");
            this.imageListCalendars.Images.SetKeyName(5, "Notes");
            this.imageListCalendars.Images.SetKeyName(6, "Shared_Notes");
            this.imageListCalendars.Images.SetKeyName(7, "Google");
            this.imageListCalendars.Images.SetKeyName(8, "Outlook");
            this.imageListCalendars.Images.SetKeyName(9, "Exchange");
            this.imageListCalendars.Images.SetKeyName(10, "Published");
            this.imageListCalendars.Images.SetKeyName(11, "Subscribed");
            this.imageListCalendars.Images.SetKeyName(12, "Subscribed_Published");
            // 
            // FormSelectVueMinderCalendars
            // 
            this.AcceptButton = this.ultraButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(342, 542);
            this.Controls.Add(this.ultraLabelInstructions);
            this.Controls.Add(this.ultraTreeCalendars);
            this.Controls.Add(this.ultraButtonCancel);
            this.Controls.Add(this.ultraButtonOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSelectVueMinderCalendars";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Calendar Source - VueMinder";
            this.Load += new System.EventHandler(this.FormSelectVueMinderCalendars_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
