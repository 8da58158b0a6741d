using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Tools.Word;
using System.Windows.Forms;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Reflection;
using System.IO;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Office = Microsoft.Office.Core;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Calendars;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.UI.Dialogs;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.UI.Utilities;
using ProtoBuf;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.UI.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Media;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace PrintableCalWord
{
    [StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn
    {
        private System.Windows.Forms.Timer m_settingsTimer = null;
        private ProgramSettings m_programSettings = null;
        private Calendars m_calendarData = null;
        private ICalendarCollection m_calendarCollection = null;
        private CompositionContainer m_compositionContainer = null;
        private Microsoft.Office.Tools.CustomTaskPane m_activeTaskPane = null;
        private UpdateChecker m_updateChecker = null;
        private FormUpdate m_updateForm = null;
        /// <summary>
        /// Context used to marshal update-check results back before any form is shown.
        /// </summary>
        private SynchronizationContext m_context = null;

        /// <summary>
        /// Filled by MEF composition and stays null until the container composes this instance.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates = null;
        [ImportMany]
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceTypes = null;

        /// <summary>
        /// Looked up lazily and cached until a document closes or another window activates. Returns
        /// null when no window or matching pane is found, or when Word throws while windows are
        /// enumerated. Finding a pane also points the ribbon at that pane's ControlMain.
        /// </summary>
        public Microsoft.Office.Tools.CustomTaskPane ActiveTaskPane
        {
            get
            {
                if (m_activeTaskPane == null)
                {
                    try
                    {
                        var win = Globals.ThisAddIn.Application.ActiveWindow;
                        if (win == null)
                        {
                            foreach (Window cWin in this.Application.Windows)
                            {
                                if (cWin.Active)
                                {
                                    win = cWin;
                                    break;
                                }
                            }
                        }

                        // When Word first starts, no windows are active
                        // So here we just set the active window to this first window found
                        // so the panel will show up with the ribbon button click

                        if (win == null)
                        {
                            // Falls back to the first window in the collection so the ribbon
                            // button can still show a pane.
                            foreach (Window cWin in this.Application.Windows)
                            {
                                win = cWin;
                                break;
                            }
                        }

                        if (win != null)
                        {
                            // Loop through each custom task pane
                            foreach (var ctp in this.CustomTaskPanes)
                            {
                                // Reading Window on a pane whose window is gone can throw. Here
                                // such panes are skipped, not removed.
                                try
                                {
                                    // If the task pane matches our active window
                                    // then make it our active pane.
                                    if (ctp.Window == win)
                                    {
                                        m_activeTaskPane = ctp;
                                        Globals.Ribbons.PrintableCalRibbon.MainControl = (ControlMain)ctp.Control;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                    }
                    catch
                    {
                        // When Word first starts, no windows are active
                        // So here we return nothing (so show nothing in the ribbon)
                    }
                }
                return m_activeTaskPane;
            }
        }

        public IEnumerable<Lazy<ITemplate, ITemplateType>> Templates
        {
            get
            {
                return m_templates;
            }
        }

        /// <summary>
        /// Any failure, including an unwritable data folder, is silently ignored.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                if (!Directory.Exists(FileUtils.RoamingDataPath))
                {
                    Directory.CreateDirectory(FileUtils.RoamingDataPath);
                }
                // The file is overwritten, not appended. protobuf-net writes binary data straight
                // to BaseStream, and the writer is only the owner of that stream.
                using (StreamWriter stream = new StreamWriter(FileUtils.SettingsDataFile, false))
                {
                    Serializer.Serialize(stream.BaseStream, m_programSettings);
                    stream.Flush();
                    stream.Close();
                }
            }
            catch
            {
            }
        }
        private void SaveCalendars()
        {
            try
            {
                if (!Directory.Exists(FileUtils.LocalDataPath))
                {
                    Directory.CreateDirectory(FileUtils.LocalDataPath);
                }

                // When the collection is empty, nothing is written, so the file on disk keeps its
                // previous contents.
                if (m_calendarCollection.Count > 0)
                {
                    // The stored list is rebuilt from scratch. For duplicate CalendarIds only the
                    // first source is kept.
                    m_calendarData.Data.Clear();
                    List<string> Ids = new List<string>();

                    // Add the calendar data sources
                    //
                    foreach (var source in m_calendarCollection)
                    {
                        if (!Ids.Contains(source.CalendarId))
                        {
                            m_calendarData.Data.Add(DataUtils.ConvertToCalendarData(source));
                            Ids.Add(source.CalendarId);
                        }
                    }

                    // Serialize the calendar data sources to disk
                    //
                    using (StreamWriter stream = new StreamWriter(FileUtils.CalendarsDataFile, false))
                    {
                        Serializer.Serialize(stream.BaseStream, m_calendarData);
                        stream.Flush();
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred while attempting to save the list of calendar data sources:\n" + ex.Message, "PrintableCal - Error Saving Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        } 

        private void updateChecker_UpdateCheckCompleted(object sender, UpdateInfo updateInfo)
        {
            // Send runs ProcessUpdateInfo synchronously on the captured context, so the form is
            // created on that context's thread. The calling thread stays blocked until
            // ProcessUpdateInfo returns, which includes the whole ShowDialog session.
            m_context.Send
            (
                new SendOrPostCallback
                (
                    (object state) =>
                    {
                        ProcessUpdateInfo(updateInfo);
                    }
                 ),
                 null
            );
        }

        private void ProcessUpdateInfo(UpdateInfo updateInfo)
        {
            if (updateInfo.UpdateIsAvailable)
            {
                m_updateForm = FormUpdate.CreateInstance(m_programSettings, m_calendarSourceTypes, AddInType.Word, updateInfo);
                // If the returned form is already showing, it is brought forward instead of being
                // opened modally a second time.
                if (!m_updateForm.Visible)
                {
                    m_updateForm.ShowDialog();
                }
                else
                {
                    m_updateForm.BringToFront();
                }
            }
        }

        private void Application_WindowActivate(Word.Document doc, Window wn)
        {
            try
            {
                // Dead panes are collected and removed after the loop, because removing from
                // CustomTaskPanes inside its own foreach would invalidate the enumeration. Because
                // of the break, only panes visited before the match are checked.
                List<Microsoft.Office.Tools.CustomTaskPane> deadTaskPanes = new List<Microsoft.Office.Tools.CustomTaskPane>();
                foreach (var taskpane in this.CustomTaskPanes)
                {
                    try
                    {
                        if (taskpane.Window == wn)
                        {
                            m_activeTaskPane = taskpane;
                            Globals.Ribbons.PrintableCalRibbon.MainControl = (ControlMain)taskpane.Control;
                            break;
                        }
                    }
                    catch
                    {
                        // Task pane probably dead (no window), remove it
                        deadTaskPanes.Add(taskpane);
                    }
                }

                // Remove any dead task panes
                //
                foreach (var deadTaskPane in deadTaskPanes)
                {
                    CustomTaskPanes.Remove(deadTaskPane);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ThisAddIn_NewDocument(Word.Document doc)
        {
            try
            {
                CreateTaskPane(doc);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void CreateTaskPane(Word.Document doc)
        {
            try
            {
                ControlMain mainControl = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Word);
                mainControl.GenerateCalendarCommanded += new EventHandler(mainControl_GenerateCalendarCommanded);
                mainControl.DateSelected += new ControlMain.DateSelectedEventHandler(mainControl_DateSelected);
                mainControl.InsertLegendCommanded += new EventHandler(mainControl_InsertLegendCommanded);
                Globals.Ribbons.PrintableCalRibbon.MainControl = mainControl;

                Microsoft.Office.Tools.CustomTaskPane taskPane = this.CustomTaskPanes.Add(mainControl, "PrintableCal");
                // Each document gets its own pane. Its width is restored from the last width
                // remembered in the user settings.
                taskPane.Width = PrintableCalWord.Properties.Settings.Default.TaskPaneWidth;
                taskPane.VisibleChanged += new EventHandler(taskPane_VisibleChanged);
                m_activeTaskPane = taskPane;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        public void GenerateCalendar()
        {
            TemplateFile template = null;
            List<TemplateFile> templates = DataUtils.GetTemplateFiles();

            foreach (var templateFile in templates)
            {
                if (templateFile.Title == m_programSettings.DefaultTemplateTitle)
                {
                    template = templateFile;
                    break;
                }
            }

            // Found a matching template that was selected last time
            // Use that template with its settings
            //
            if (template != null)
            {
                // Set the template
                //
                ITemplate selectedTemplate = null;
                foreach (var proxy in m_templates)
                {
                    if (proxy.Metadata.Style == template.Type)
                    {
                        selectedTemplate = proxy.Value;
                        break;
                    }
                }

                // Load the template's extended settings
                //
                foreach (var templateSetting in m_programSettings.TemplateSettings)
                {
                    if (templateSetting.Style == template.Type)
                    {
                        // Every option is reset first, so options absent from the saved set end up
                        // at their defaults rather than keeping values from an earlier run.
                        foreach (var option in selectedTemplate.TemplateOptions)
                        {
                            option.ResetValue();
                        }

                        // Apply the saved settings
                        //
                        foreach (var savedOption in templateSetting.ExtendedOptions)
                        {
                            var option = selectedTemplate.TemplateOptions.Find(
                                delegate(ITemplateOption templateOption)
                                {
                                    return templateOption.Label == savedOption.Label;
                                }
                            );
                            if ((option != null) && option.IsPersistent)
                            {
                                option.Value = DataUtils.ByteArrayToObject(savedOption.Value);
                            }
                        }
                        // Only the first settings record with the template's style is applied.
                        break;
                    }
                }

                // Mark the list of calendars that were "chosen" last time
                //
                foreach (var record in m_programSettings.RecentCalendars)
                {
                    if (record.TemplateTitle == template.Title)
                    {
                        foreach (var match in m_calendarCollection)
                        {
                            // This also deselects every calendar not listed in the record. If no
                            // record matches the title, the current selection is left untouched.
                            match.IsSelected = record.CalendarIds.Contains(match.CalendarId);
                        }
                        break;
                    }
                }

                GenerateCalendar(template);
            }
            else
            {
                MessageBox.Show("The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.", "Unable to Use Template", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The missing title is dropped from the recent list so it is not offered again.
                m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
            }
        }

        private void Application_DocumentChange()
        {
        }

        private void Application_DocumentBeforeClose(Word.Document doc, ref bool cancel)
        {
            try
            {
                if (m_activeTaskPane != null)
                {
                    ControlMain main = (ControlMain)m_activeTaskPane.Control;
                    // Removing a freshly created delegate works because delegate equality compares
                    // target and method. This detaches the handlers attached in CreateTaskPane.
                    main.GenerateCalendarCommanded -= new EventHandler(mainControl_GenerateCalendarCommanded);
                    main.DateSelected -= new ControlMain.DateSelectedEventHandler(mainControl_DateSelected);
                    main.InsertLegendCommanded -= new EventHandler(mainControl_InsertLegendCommanded);
                    
                    // The control is disposed before its pane is removed, and the field is cleared
                    // so ActiveTaskPane searches again on next use.
                    main.Dispose();
                    this.CustomTaskPanes.Remove(m_activeTaskPane);
                    m_activeTaskPane = null;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void Application_DocumentOpen(Word.Document doc)
        {
            try
            {
                CreateTaskPane(doc);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void settingsTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Hidden panes are skipped, and the setting is only assigned when the width has
                // actually changed. Settings are not saved here.
                if ((m_activeTaskPane != null) && m_activeTaskPane.Visible)
                {
                    if (m_activeTaskPane.Width != PrintableCalWord.Properties.Settings.Default.TaskPaneWidth)
                    {
                        PrintableCalWord.Properties.Settings.Default.TaskPaneWidth = m_activeTaskPane.Width;
                    }
                }
            }
            catch
            {
            }
        }

        private void taskPane_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                Microsoft.Office.Tools.CustomTaskPane taskPane = (Microsoft.Office.Tools.CustomTaskPane)sender;
                // The width is captured on both show and hide.
                PrintableCalWord.Properties.Settings.Default.TaskPaneWidth = taskPane.Width;
                if (!taskPane.Visible)
                {
                    // Closing the pane from its own close box unchecks the ribbon toggles so they
                    // match the pane state.
                    Globals.Ribbons.PrintableCalRibbon.toggleButtonShow.Checked = false;
                    Globals.Ribbons.PrintableCalRibbon.toggleButtonDatePicker.Checked = false;
                    Globals.Ribbons.PrintableCalRibbon.toggleButtonLegend.Checked = false;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void mainControl_GenerateCalendarCommanded(object sender, EventArgs e)
        {
            ControlMain main = (ControlMain)sender;
            TemplateFile template = main.SelectedTemplate;
            GenerateCalendar(template);
        }

        private void mainControl_DateSelected(object sender, SelectedDateArgs e)
        {
            try
            {
                Selection selection = this.Application.Selection;
                // With Overtype on, TypeText would overwrite the characters after the cursor. The
                // option is switched off and is not restored afterward.
                if (this.Application.Options.Overtype)
                {
                    this.Application.Options.Overtype = false;
                }

                // A trailing space separates the date from following text. Only the exact value
                // "Short" picks the short format, and any other value gives the long format. Both
                // use the current culture.
                string date = e.SelectedDate.ToLongDateString() + " ";
                if (m_programSettings.InsertDateFormat == "Short")
                {
                    date = e.SelectedDate.ToShortDateString() + " ";
                }

                if (selection.Type == WdSelectionType.wdSelectionIP)
                {
                    selection.TypeText(date);
                }
                else if (selection.Type == WdSelectionType.wdSelectionNormal)
                {
                    // Collapsing to the start keeps the selected text and puts the date in front
                    // of it instead of replacing it. Other selection types, such as column or
                    // block selections, get nothing inserted.
                    if (this.Application.Options.ReplaceSelection)
                    {
                        object direction = WdCollapseDirection.wdCollapseStart;
                        selection.Collapse(ref direction);
                    }
                    selection.TypeText(date);
                }

            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void mainControl_InsertLegendCommanded(object sender, EventArgs e)
        {
            try
            {
                Word.Document doc = this.Application.ActiveDocument;
                if (doc != null)
                {
                    Selection selection = this.Application.Selection;
                    // Frames, table rows, shapes and empty selections cannot take an inline
                    // picture here, so the legend is only inserted for other selection types.
                    if ((selection.Type != WdSelectionType.wdNoSelection) &&
                        (selection.Type != WdSelectionType.wdSelectionFrame) &&
                        (selection.Type != WdSelectionType.wdSelectionRow) &&
                        (selection.Type != WdSelectionType.wdSelectionShape)
                        )
                    {
                        Range selectionRange = this.Application.Selection.Range;
                        // The sender's Graphics supplies the screen context the legend is drawn
                        // and measured with.
                        using (var gfx = ((System.Windows.Forms.Control)sender).CreateGraphics())
                        using (CalendarLegend legend = new CalendarLegend(m_calendarCollection, gfx, m_programSettings.LegendSettings.MaxColumns, Color.FromArgb(m_programSettings.LegendSettings.ForegroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BackgroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BorderColorARGB)))
                        {
                            Bitmap bmp = legend.Image;
                            // AddPicture takes a file path, so the bitmap goes through a temp
                            // file. That file keeps its temp name even though it holds PNG data.
                            string temp = Path.GetTempFileName();
                            bmp.Save(temp, ImageFormat.Png);
                            (selectionRange.InlineShapes.AddPicture(temp, false, true, Missing.Value)).ConvertToShape().ZOrder(Office.MsoZOrderCmd.msoBringInFrontOfText);                            
                            File.Delete(temp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void InternalStartup()
        {
            // Called from FinishInitialization before OnStartup, so these handlers are attached
            // before Startup fires.
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
        
    }

}
