/*
 * Shows a dialog that lists the default Outlook task folder and every folder beneath it as
 * checkable items, then edits the shared calendar collection to match the ticks. On Load, the IDs
 * of sources already in the collection under this source's name are gathered first. The refresh
 * step then connects to Outlook and walks the folders recursively, pre-checking any folder whose
 * EntryID was gathered. When OK is clicked, the collection passed to the constructor is changed in
 * place: newly checked folders are added and previously held folders now unchecked are removed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Microsoft.Office.Interop.Outlook;
using Pribedex.PrintableCal.Addins.CalendarSources.OutlookTasksSource.Properties;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookTasksSource
{
    public class FormSelectOutlookCalendars : Form
    {
        /// <summary>
        /// EntryIDs of task folders already in the collection under this source.
        /// GetOutlookTaskFolders reads this list to set each item's first check state, so it must
        /// be filled before a refresh.
        /// </summary>
        private readonly List<string> m_previouslySelectedCalendars = new List<string>();
        private ICalendarCollection m_calendars;
        /// <summary>
        /// Created on the first refresh and then reused by later refreshes for as long as the form
        /// lives.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application m_outlookApplication;

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraButton ultraButtonOK;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
        private System.Windows.Forms.ImageList imageListCalendars;
        private Infragistics.Win.Misc.UltraLabel ultraLabelNoCalendars;
        private Infragistics.Win.UltraWinListView.UltraListView ultraListView;

        public FormSelectOutlookCalendars(ICalendarCollection calendars)
        {
            InitializeComponent();

            m_calendars = calendars;
        }

        /// <summary>
        /// Rebuilds the list from scratch and sets the two labels, which sit at the same spot, so
        /// that only one of them shows. Any exception is reported in a message box, and the cursor
        /// is reset in finally whether or not the walk succeeds.
        /// </summary>
        private void RefreshOutlookCalendarList()
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                ultraListView.Items.Clear();

                if (m_outlookApplication == null)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    m_outlookApplication = new Microsoft.Office.Interop.Outlook.Application();
                    Cursor.Current = Cursors.Default;
                }

                if (m_outlookApplication == null)
                {
                    ultraLabelInstructions.Text = "An Outlook profile could not be detected.";
                }
                else
                {
                    //Get MAPI task folders
                    var mapiNamespace = m_outlookApplication.GetNamespace("MAPI");
                    // Only the default tasks folder and its descendants are listed, so task
                    // folders elsewhere in the store do not appear.
                    var rootFolder = mapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderTasks);
                    GetOutlookTaskFolders(rootFolder);

                    //Modify screen labels based on data found
                    if (ultraListView.Items.Count > 0)
                    {
                        ultraLabelInstructions.Visible = true;
                        ultraLabelNoCalendars.Visible = false;
                        ultraLabelInstructions.Text = "Use the checkboxes to pick the desired task folders.";
                    }
                    else
                    {
                        ultraLabelInstructions.Visible = false;
                        ultraLabelNoCalendars.Visible = true;
                    }

                    //Cleanup
                    if (rootFolder != null)
                    {
                        // The root folder and namespace are released only after
                        // GetOutlookTaskFolders has finished enumerating the root's subfolders.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(rootFolder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(rootFolder);
                    }
                    if (mapiNamespace != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(mapiNamespace)) System.Runtime.InteropServices.Marshal.ReleaseComObject(mapiNamespace);
                    }
                }

                // Items are added in walk order, so this re-sorts them by folder name for display.
                ultraListView.MainColumn.Sorting = Sorting.Ascending;
                ultraListView.Items.RefreshSort(true);
            }
            catch (System.Exception ex)
            {
                ultraLabelInstructions.Text = "A problem occurred while attempting to connect to Outlook.";
                MessageBox.Show("A problem occurred while attempting to connect to Outlook:\n" + ex.Message,
                    "Error Connecting to Outlook",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds folders in depth-first preorder, keyed by EntryID and labelled with the folder
        /// name. For example, Tasks holding A and B, where B holds B1, is added as Tasks, A, B, B1.
        /// An exception is caught per call, so a failing subfolder shows an error while its
        /// siblings are still visited.
        /// </summary>
        private void GetOutlookTaskFolders(MAPIFolder rootCalendar)
        {
            try
            {
                var item = ultraListView.Items.Add(rootCalendar.EntryID, rootCalendar.Name);
                item.CheckState = CheckState.Unchecked;
                item.Appearance.Image = Resources.outlook_tasks;

                if (m_previouslySelectedCalendars.Contains(rootCalendar.EntryID))
                {
                    item.CheckState = CheckState.Checked;
                }

                foreach (MAPIFolder subCalendar in rootCalendar.Folders)
                {
                    GetOutlookTaskFolders(subCalendar);
                }
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// The previous selection is collected before RefreshOutlookCalendarList, because the walk
        /// needs it to pre-check folders.
        /// </summary>
        private void FormSelectOutlookCalendars_Load(object sender, EventArgs e)
        {
            m_previouslySelectedCalendars.Clear();
            foreach (var calendar in m_calendars)
            {
                if (calendar.SourceName == OutlookTasksSource.SOURCE_NAME)
                {
                    m_previouslySelectedCalendars.Add(calendar.CalendarId);
                }
            }

            RefreshOutlookCalendarList();
        }

        /// <summary>
        /// Turns the check states into changes to the collection. For example, if the collection
        /// holds X and Y and the list shows X checked, Y unchecked and Z checked, then X stays, Z
        /// is added with a random appearance, and Y is removed. Sources whose folders are not in
        /// the list are left untouched.
        /// </summary>
        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                var prevCalendars = new List<string>();
                var untickedCalendars = new List<string>();
                foreach (var calendar in m_calendars)
                {
                    if (calendar.SourceName == OutlookTasksSource.SOURCE_NAME)
                    {
                        prevCalendars.Add(calendar.CalendarId);
                    }
                }
                foreach (var item in ultraListView.Items)
                {
                    if (item.CheckState == CheckState.Checked)
                    {
                        // A checked folder that is already a source is kept as it is, so it is not
                        // added twice.
                        if (prevCalendars.Contains(item.Key))
                        {
                            prevCalendars.Remove(item.Key);
                        }
                        else
                        {
                            // The list key, an EntryID, serves as both the calendar ID and the
                            // data location of the new source.
                            ICalendarSource calendar = new OutlookTasksSource();
                            calendar.ItemAppearance = DrawUtils.GetRandomAppearance();
                            calendar.CalendarId = item.Key;
                            calendar.CalendarName = item.Text;
                            calendar.DataLocation = item.Key;
                            m_calendars.Add(calendar);
                        }
                    }
                    else if (prevCalendars.Contains(item.Key))
                    {
                        untickedCalendars.Add(item.Key);
                    }
                }

                // Walks backwards so that removing an entry does not shift the indices still to be
                // visited.
                for (var i = m_calendars.Count - 1; i >= 0; i--)
                {
                    var calendar = m_calendars[i];
                    // Only folders listed and now unchecked are removed; a folder not listed
                    // (Outlook could not be read) is kept.
                    if (untickedCalendars.Contains(calendar.CalendarId))
                    {
                        m_calendars.Remove(calendar);
                    }
                }
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. OK and Cancel carry dialog results, so either one closes the dialog. OK
        /// is also the AcceptButton, so pressing Enter runs its Click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectOutlookCalendars));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.imageListCalendars = new System.Windows.Forms.ImageList(this.components);
            this.ultraLabelNoCalendars = new Infragistics.Win.Misc.UltraLabel();
            this.ultraListView = new Infragistics.Win.UltraWinListView.UltraListView();
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraButtonOK
            // 
            this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ultraButtonOK.Location = new System.Drawing.Point(280, 503);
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
            this.ultraButtonCancel.Location = new System.Drawing.Point(371, 503);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.TabIndex = 3;
            this.ultraButtonCancel.Text = "Cancel";
            // 
            // ultraLabelInstructions
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelInstructions.Appearance = appearance1;
            this.ultraLabelInstructions.AutoSize = true;
            this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
            this.ultraLabelInstructions.Name = "ultraLabelInstructions";
            this.ultraLabelInstructions.Size = new System.Drawing.Size(256, 14);
            this.ultraLabelInstructions.TabIndex = 4;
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
            // ultraLabelNoCalendars
            // 
            this.ultraLabelNoCalendars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelNoCalendars.Appearance = appearance2;
            this.ultraLabelNoCalendars.Location = new System.Drawing.Point(12, 12);
            this.ultraLabelNoCalendars.Name = "ultraLabelNoCalendars";
            this.ultraLabelNoCalendars.Size = new System.Drawing.Size(444, 162);
            this.ultraLabelNoCalendars.TabIndex = 0;
            this.ultraLabelNoCalendars.Text = "No local Outlook task folders were found.";
            this.ultraLabelNoCalendars.Visible = false;
            // 
            // ultraListView
            // 
            this.ultraListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraListView.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraListView.Location = new System.Drawing.Point(12, 32);
            this.ultraListView.Name = "ultraListView";
            this.ultraListView.Size = new System.Drawing.Size(444, 465);
            this.ultraListView.TabIndex = 1;
            this.ultraListView.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.List;
            this.ultraListView.ViewSettingsList.CheckBoxStyle = Infragistics.Win.UltraWinListView.CheckBoxStyle.CheckBox;
            // 
            // FormSelectOutlookCalendars
            // 
            this.AcceptButton = this.ultraButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(468, 542);
            this.Controls.Add(this.ultraLabelNoCalendars);
            this.Controls.Add(this.ultraLabelInstructions);
            this.Controls.Add(this.ultraButtonCancel);
            this.Controls.Add(this.ultraButtonOK);
            this.Controls.Add(this.ultraListView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSelectOutlookCalendars";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Calendar Source - Outlook Tasks (Local)";
            this.Load += new System.EventHandler(this.FormSelectOutlookCalendars_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraListView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
