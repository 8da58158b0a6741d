/*
 * Runs a calendar-generation add-in inside Excel. At startup it finds plug-ins with MEF, loads
 * protobuf-serialized settings and calendar sources, and attaches a task pane control to the
 * active workbook: one per workbook on Excel versions above 14, or one shared pane on older ones.
 * Commands raised by that control come back into handlers here, which generate a calendar workbook
 * from a template, insert a date or a legend at the active cell, or save the active workbook as a
 * template. Generation either writes to a file the user picks in the running Excel, or builds the
 * workbook in a hidden second Excel instance and copies its sheets into the active workbook.
 * Settings, calendar sources and the pane width are written back before each generation and at
 * shutdown, and the edit-template command hands off to the WorkbookOpen handler through a flag.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;
using Tools = Microsoft.Office.Tools;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Controls;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.UI.Utilities;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace PrintableCalExcel
{
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0), System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Maps each workbook to the pane created for it, so activation events can point the ribbon
        /// at that workbook's control instead of building a new one. Keys are Excel COM workbook
        /// objects, and all of them are released and cleared whenever a workbook opens.
        /// </summary>
        private Dictionary<Excel.Workbook, Tools.CustomTaskPane> m_taskPanes = new Dictionary<Excel.Workbook, Tools.CustomTaskPane>();
        /// <summary>
        /// The pane that the ribbon, generation and template saving act on. On Excel versions of 14
        /// or below, CreateTaskPane reuses it for every workbook, and the WorkbookOpen handler sets
        /// it to null to force a fresh pane.
        /// </summary>
        private Tools.CustomTaskPane m_activeTaskPane;
        /// <summary>
        /// Samples the active pane's width at the interval set at startup, because the width
        /// reaches application settings only by this polling and by visibility changes.
        /// </summary>
        private System.Windows.Forms.Timer m_settingsTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Replaced wholesale by the deserialized file at startup. This default instance stays in
        /// use when no settings file exists or reading it fails.
        /// </summary>
        private ProgramSettings m_programSettings = new ProgramSettings();
        /// <summary>
        /// Serializable mirror of the calendar collection, loaded at startup and rebuilt from the
        /// live collection each time SaveCalendars runs.
        /// </summary>
        private Calendars m_calendarData = new Calendars();
        private UpdateInfo m_applicationUpdateInfo;
        private FormUpdate m_updateForm;
        /// <summary>
        /// Created on the first failed validation and reused afterwards, so its two save events are
        /// wired only once.
        /// </summary>
        private FormValidation m_validationForm;

        /// <summary>
        /// Captured on the UI thread at startup, so that the update check's completion, raised on
        /// another thread, can be marshalled back before any form is shown.
        /// </summary>
        private SynchronizationContext m_context;
        /// <summary>
        /// Passed for optional COM parameters that must stay unspecified, such as the Before
        /// argument when copying sheets.
        /// </summary>
        private object missing = Type.Missing;
        /// <summary>
        /// Set by the edit-template command and read by the next WorkbookOpen, which switches the
        /// new pane into template-saving mode for m_editTemplate and then clears the flag.
        /// </summary>
        private bool m_editTemplateCommanded;
        private TemplateFile m_editTemplate;
        /// <summary>
        /// Cleared while an existing template is being edited, so saving it back silently
        /// overwrites the file of the same name. It is set again after a successful save.
        /// </summary>
        private bool m_showTemplateOverwritePrompt = true;

        /// <summary>
        /// Gets the active task pane for the add-in.
        /// </summary>
        public Tools.CustomTaskPane ActiveTaskPane
        {
            get { return m_activeTaskPane; }
        }

        /// <summary>
        /// Exposes the plug-in template list with its style metadata to callers outside this class.
        /// </summary>
        public IEnumerable<Lazy<ITemplate, ITemplateType>> Templates
        {
            get { return m_templates; }
        }

        /// <summary>
        /// Saves the user settings.
        /// </summary>
        private void SaveSettings()
        {
            // Any failure, including a folder that cannot be created or written, is swallowed
            // here, so a lost settings save goes unreported. The calendar save below reports its
            // errors instead.
            try
            {
                if (!Directory.Exists(FileUtils.RoamingDataPath))
                {
                    Directory.CreateDirectory(FileUtils.RoamingDataPath);
                }

                // Opened with append set to false, so each save replaces the whole file. Protobuf
                // writes through the underlying stream rather than through the text writer.
                using (StreamWriter writer = new StreamWriter(FileUtils.SettingsDataFile, false))
                {
                    ProtoBuf.Serializer.Serialize(writer.BaseStream, m_programSettings);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Saves the calendar data.
        /// </summary>
        private void SaveCalendars()
        {
            try
            {
                if (!Directory.Exists(FileUtils.LocalDataPath))
                {
                    Directory.CreateDirectory(FileUtils.LocalDataPath);
                }

                // When the collection is empty nothing is written, so any previous calendars file
                // on disk stays as it was.
                if (m_calendarCollection.Count > 0)
                {
                    // The serializable list is rebuilt from scratch on each save. The id list
                    // keeps only the first source seen for each CalendarId; for example, two
                    // sources that both have id "A" produce one stored entry.
                    m_calendarData.Data.Clear();
                    List<string> calendarIds = new List<string>();
                    foreach (ICalendarSource calendar in m_calendarCollection)
                    {
                        if (!calendarIds.Contains(calendar.CalendarId))
                        {
                            m_calendarData.Data.Add(DataUtils.ConvertToCalendarData(calendar));
                            calendarIds.Add(calendar.CalendarId);
                        }
                    }

                    using (StreamWriter writer = new StreamWriter(FileUtils.CalendarsDataFile, false))
                    {
                        ProtoBuf.Serializer.Serialize(writer.BaseStream, m_calendarData);
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike the settings save, a failure here is reported to the user as a warning
                // that includes the exception message.
                MessageBox.Show("An error occurred while attempting to save the list of calendar data sources:\n" + e.Message,
                    "PrintableCal - Error Saving Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Handles the UpdateCheckCompleted event of the UpdateChecker class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="updateInfo">Update info object containing information about updates.</param>
        private void updateChecker_UpdateCheckCompleted(object sender, UpdateInfo updateInfo)
        {
            // This event is raised from a separate thread so operations on the UI need to be synchronized
            m_context.Send(delegate { ProcessUpdateInfo(updateInfo); }, null);
        }

        /// <summary>
        /// Processes the update info object containing information about updates.
        /// </summary>
        /// <param name="updateInfo">Update info object.</param>
        private void ProcessUpdateInfo(UpdateInfo updateInfo)
        {
            // Nothing happens when no update is available. Otherwise the form for this update is
            // shown modally, or brought to the front if it is already visible.
            if (updateInfo.UpdateIsAvailable)
            {
                m_updateForm = FormUpdate.CreateInstance(m_programSettings, m_calendarSourceTypes, AddInType.Excel, updateInfo);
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

        /// <summary>
        /// Raised by Excel when a workbook window gains focus. It repeats the WorkbookActivate
        /// logic so that the ribbon's MainControl follows the pane of the focused workbook.
        /// </summary>
        void Application_WindowActivate(Excel.Workbook wb, Excel.Window wn)
        {
            try
            {

                if (m_taskPanes.ContainsKey(wb))
                {
                    m_activeTaskPane = m_taskPanes[wb];
                    // The cast relies on every registered pane holding the ControlMain that
                    // CreateTaskPane put into it.
                    Globals.Ribbons.Ribbon1.MainControl = (ControlMain)m_activeTaskPane.Control;
                }
                else
                {
                    // An unregistered workbook goes through CreateTaskPane, which either builds a
                    // new pane or, on versions of 14 or below, keeps the shared active pane.
                    CreateTaskPane(wb);
                }
            }
            catch (Exception e)
            {
                // Errors are shown in the add-in's error form rather than passed back into Excel's
                // event dispatch.
                FormError.ShowError(e);
            }
        }
        /// <summary>
        /// Runs the same lookup as the window handler, but for workbook activation.
        /// </summary>
        void Application_WorkbookActivate(Excel.Workbook wb)
        {
            try
            {
                if (m_taskPanes.ContainsKey(wb))
                {
                    m_activeTaskPane = m_taskPanes[wb];
                    Globals.Ribbons.Ribbon1.MainControl = (ControlMain)m_activeTaskPane.Control;
                }
                else
                {
                    CreateTaskPane(wb);
                }
            }
            catch (Exception e)
            {
                FormError.ShowError(e);
            }
        }

        private void ThisAddIn_NewWorkbook(Microsoft.Office.Interop.Excel.Workbook wb)
        {
        }

        /// <summary>
        /// Parses Application.Version and treats anything above 14 as the newer per-workbook
        /// behaviour. "15.0" gives true and "14.0" gives false; an unparsable string also gives
        /// false, because TryParse sets ver to 0 when it fails.
        /// </summary>
        private bool IsExcel2013
        {
            get
            {
                bool result = false;
                double ver = 14;
                double.TryParse(this.Application.Version, out ver);
                if (ver > 14)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Picks the pane for a workbook. On version 14 or below the one active pane is reused for
        /// all workbooks; on newer versions each workbook keeps its own. A new control is built
        /// only when no pane is found.
        /// </summary>
        private void CreateTaskPane(Excel.Workbook wb)
        {
            Tools.CustomTaskPane taskPane = null;

            if (!IsExcel2013)
            {
                taskPane = m_activeTaskPane;
            }
            else if (m_taskPanes.ContainsKey(wb))
            {
                taskPane = m_taskPanes[wb];
            }

            // Reached on the first call on older versions, after WorkbookOpen has cleared the
            // active pane, or for any unregistered workbook on newer versions.
            if (taskPane == null)
            {
                ControlMain mainControl = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Excel);

                mainControl = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Excel);
                // Wires the control's commands to handlers in this class, which is how generation,
                // template editing and saving, date insertion and legend insertion reach Excel.
                mainControl.EditTemplateCommanded += new ControlMain.EditTemplateEventHandler(mainControl_EditTemplateCommanded);
                mainControl.SaveTemplateCommanded += new ControlMain.SaveTemplateCommandedEventHandler(mainControl_SaveTemplateCommanded);
                mainControl.GenerateCalendarCommanded += new EventHandler(mainControl_GenerateCalendarCommanded);
                mainControl.DateSelected += new ControlMain.DateSelectedEventHandler(mainControl_DateSelected);
                mainControl.InsertLegendCommanded += new EventHandler(mainControl_InsertLegendCommanded);
                // The ribbon is pointed at the new control before the pane is added, so ribbon
                // toggles act on it straight away.
                Globals.Ribbons.Ribbon1.MainControl = mainControl;
                taskPane = this.CustomTaskPanes.Add(mainControl, "PrintableCal");
                try
                {
                    // The stored width comes from application settings. If reading it throws, the
                    // pane falls back to 450 and the settings are reset to defaults; a failed
                    // reset is ignored.
                    taskPane.Width = Properties.Settings.Default.TaskPaneWidth;
                }
                catch
                {
                    taskPane.Width = 450;
                    try
                    {
                        Properties.Settings.Default.Reset();
                    }
                    catch { }
                }
                // Hooked so that showing or hiding the pane records its width, and hiding it
                // unchecks the ribbon toggles.
                taskPane.VisibleChanged += new EventHandler(taskPane_VisibleChanged);

                // Only newly built panes are registered, so on older versions the dictionary holds
                // just the workbook that was active when the shared pane was created.
                m_taskPanes.Add(wb, taskPane);
            }

            // Whether reused or new, the chosen pane becomes the active one, which generation and
            // template saving later hide.
            m_activeTaskPane = taskPane;
        }

        /// <summary>
        /// Quick-generation path. It restores the default template's saved options and calendar
        /// selection, then runs the same generation as the pane's button.
        /// </summary>
        public void GenerateCalendar()
        {
            TemplateFile defaultTemplate = null;
            // Template files are matched by title against DefaultTemplateTitle, and the first
            // match wins.
            foreach (TemplateFile file in DataUtils.GetTemplateFiles())
            {
                if (file.Title == m_programSettings.DefaultTemplateTitle)
                {
                    defaultTemplate = file;
                    break;
                }
            }
            // When no template file has the default title, the user is told and the title is
            // dropped from the recent list so it is not offered again.
            if (defaultTemplate != null)
            {
                ITemplate template = null;
                // The plug-in is chosen as the first one whose Metadata.Style equals the template
                // file's Type.
                foreach (Lazy<ITemplate, ITemplateType> templateType in m_templates)
                {
                    if (templateType.Metadata.Style == defaultTemplate.Type)
                    {
                        template = templateType.Value;
                        break;
                    }
                }
                // Options are reset first, so any option without a saved value falls back to its
                // default instead of keeping a value from an earlier run.
                foreach (TemplateSettings templateSetting in m_programSettings.TemplateSettings)
                {
                    if (templateSetting.Style == defaultTemplate.Type)
                    {
                        foreach (ITemplateOption option in template.TemplateOptions)
                        {
                            option.ResetValue();
                        }
                        // Saved options are matched by Label. Only options marked persistent take
                        // the saved value, which is stored as bytes and converted back into an
                        // object.
                        foreach (ExtendedOption savedOption in templateSetting.ExtendedOptions)
                        {
                            ITemplateOption option = template.TemplateOptions.Find(delegate(ITemplateOption o) { return o.Label == savedOption.Label; });
                            if ((option != null) && (option.IsPersistent))
                            {
                                option.Value = DataUtils.ByteArrayToObject(savedOption.Value);
                            }
                        }
                        break;
                    }
                }
                // Restores the calendar selection last used with this template title: each source
                // is selected exactly when its id appears in the saved list, so sources that are
                // not listed are deselected.
                foreach (RecentCalendarsForTemplate recentCalendarTemplates in m_programSettings.RecentCalendars)
                {
                    if (recentCalendarTemplates.TemplateTitle == defaultTemplate.Title)
                    {
                        foreach (ICalendarSource calendar in m_calendarCollection)
                        {
                            calendar.IsSelected = recentCalendarTemplates.CalendarIds.Contains(calendar.CalendarId);
                        }
                        break;
                    }
                }

                // The overload below saves settings and records this template and its selection as
                // the most recent before generating.
                GenerateCalendar(defaultTemplate);
            }
            else
            {
                MessageBox.Show("The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.",
                    "Unable to Use Template", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Only the recent list changes here; DefaultTemplateTitle itself stays set.
                m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
            }
        }

        /// <summary>
        /// Generates the calendar and inserts it into the current Excel workbook.
        /// </summary>
        private void GenerateCalendar(TemplateFile selectedTemplate)
        {
            // Settings, calendar sources and application settings are all written before
            // generation starts, so they survive if generation or Excel fails later.
            SaveSettings();
            SaveCalendars();
            Properties.Settings.Default.Save();
            // The user's DisplayAlerts value is kept so the finally block can restore it exactly,
            // since alerts are switched off during generation.
            bool displayAlerts = Application.DisplayAlerts;

            // The progress form watches this status object, which the template plug-in updates
            // while it generates.
            Status status = new Status();
            FormProgress formProgress = new FormProgress(status);
            try
            {
                if (selectedTemplate != null)
                {
                    // Keeps a most-recently-used list of at most 8 titles, with the chosen title
                    // moved to the front. For example, a new title added to a full list of 8 makes
                    // 9 entries and RemoveRange(8, 1) drops the oldest, while reusing a title
                    // already in the list keeps the count at 8.
                    if (m_programSettings.RecentTemplateTitles.Contains(selectedTemplate.Title))
                    {
                        m_programSettings.RecentTemplateTitles.Remove(selectedTemplate.Title);
                    }
                    m_programSettings.RecentTemplateTitles.Insert(0, selectedTemplate.Title);
                    if (m_programSettings.RecentTemplateTitles.Count > 8)
                    {
                        m_programSettings.RecentTemplateTitles.RemoveRange(8, m_programSettings.RecentTemplateTitles.Count - 8);
                    }

                    // Records which calendars were selected for this template title, replacing an
                    // existing record or adding a new one, so the quick-generation path can
                    // restore them.
                    bool templateFound = false;
                    foreach (RecentCalendarsForTemplate recentCalendarsForTemplate in m_programSettings.RecentCalendars)
                    {
                        if (recentCalendarsForTemplate.TemplateTitle == selectedTemplate.Title)
                        {
                            recentCalendarsForTemplate.CalendarIds.Clear();
                            foreach (ICalendarSource calendar in m_calendarCollection)
                            {
                                if (calendar.IsSelected)
                                {
                                    recentCalendarsForTemplate.CalendarIds.Add(calendar.CalendarId);
                                }
                            }
                            templateFound = true;
                            break;
                        }
                    }
                    if (!templateFound)
                    {
                        RecentCalendarsForTemplate templateCalendars = new RecentCalendarsForTemplate();
                        templateCalendars.TemplateTitle = selectedTemplate.Title;
                        foreach (ICalendarSource calendar in m_calendarCollection)
                        {
                            if (calendar.IsSelected)
                            {
                                templateCalendars.CalendarIds.Add(calendar.CalendarId);
                            }
                        }
                        m_programSettings.RecentCalendars.Add(templateCalendars);
                    }
                }
                else
                {
                    // A null template stops here without generating. The message appears only when
                    // the default title is still in the recent list. Returning here still runs the
                    // finally block, which closes the never-shown progress form and restores
                    // DisplayAlerts.
                    if (m_programSettings.RecentTemplateTitles.Contains(m_programSettings.DefaultTemplateTitle))
                    {
                        MessageBox.Show("The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.",
                        "Unable to Use Template", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
                    }
                    return;
                }

                // The quick calendar button is refreshed now that the recent-template list has
                // changed.
                Globals.Ribbons.Ribbon1.RefreshQuickCalendarButton();

                // With alerts off, Excel prompts raised while the code below opens, saves and
                // closes workbooks do not interrupt generation.
                Application.DisplayAlerts = false;

                if (m_activeTaskPane != null)
                {
                    m_activeTaskPane.Visible = false;
                }

                // Default output path in the temp folder. It is used as is when generating into
                // the current workbook, and replaced by the chosen file otherwise.
                string templateFileName = Path.GetTempFileName() + ".xlsx";

                // Targeting the current workbook needs one to be open; with no active workbook the
                // code falls back to asking for a file.
                bool targetCurrent = m_programSettings.TargetCurrent;
                if (targetCurrent)
                {
                    if (Application.ActiveWorkbook == null)
                    {
                        targetCurrent = false;
                    }
                }
                // Prompt for a location to save the file, write it to a temporary location if not (to be able to recover later)
                if (!targetCurrent)
                {
                    using (SaveFileDialog formSaveFile = new SaveFileDialog())
                    {
                        formSaveFile.AddExtension = true;
                        formSaveFile.DefaultExt = "xlsx";
                        formSaveFile.Filter = "Excel Workbook (*.xlsx)|*.xlsx|All Files (*.*)|(*.*)";
                        formSaveFile.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        formSaveFile.OverwritePrompt = true;
                        formSaveFile.Title = "Save Calendar Workbook";
                        formSaveFile.FileName = m_programSettings.DefaultOutputFilename;
                        // Cancelling the dialog returns before any file is written. A chosen name
                        // is remembered as the next default.
                        if (formSaveFile.ShowDialog() == DialogResult.OK)
                        {
                            m_programSettings.DefaultOutputFilename = formSaveFile.FileName;
                            templateFileName = formSaveFile.FileName;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                formProgress.Show();

                // The template writes a fresh workbook file at the output path, which is then
                // opened below.
                selectedTemplate.CreateWorkbook(templateFileName);

                Excel.Workbook workbook = null;
                // front is the Excel hosting the add-in. back is the instance that opens and fills
                // the workbook, and it is the same as front unless the current workbook is the
                // target.
                Excel.Application front = Application;
                Excel.Application back = Application;
                if (targetCurrent)
                {
                    // A new Excel.Application. It is always a new instance, never the running host.
                    back = new Excel.Application();
                    back.DisplayAlerts = false;
                    back.Visible = false;
                }
                Excel.Sheets backWs;
                Excel.Sheets frontWs;
                Excel.Workbooks backWorkbooks = back.Workbooks;
                // The generated file is opened in back, so in the save-to-file case it appears
                // directly in the user's Excel.
                workbook = backWorkbooks.Open(templateFileName);
                Excel.Application workbookApp = workbook.Application;

                // Open and activate the new workbook
                try
                {
                    // Screen updating, recalculation and events are switched off on the instance
                    // that owns the workbook while it is generated. The finally block switches
                    // them back on even if generation throws.
                    workbookApp.ScreenUpdating = false;
                    workbookApp.Calculation = Excel.XlCalculation.xlCalculationManual;
                    workbookApp.EnableEvents = false;
                    // Letter is left as the template made it. Any other size is looked up and
                    // applied to each worksheet; a sheet that rejects the size is skipped, and a
                    // failed lookup skips them all, without stopping generation.
                    if (m_programSettings.PaperSize != Pribedex.PrintableCal.Data.PaperSize.Letter)
                    {
                        try
                        {
                            PaperInfo paperSizeInfo = PaperSizes.Get(m_programSettings.PaperSize);

                            Excel.Sheets wsSheets = workbook.Worksheets;
                            foreach (Excel.Worksheet ws in wsSheets)
                            {
                                Excel.PageSetup pgSetup = ws.PageSetup;
                                try
                                {
                                    pgSetup.PaperSize = paperSizeInfo.XlPaperSize;
                                }
                                catch
                                {
                                }
                                // Each COM wrapper obtained from Excel is released as soon as it
                                // is no longer needed, so lingering references do not hold the
                                // hidden instance open.
                                if (System.Runtime.InteropServices.Marshal.IsComObject(pgSetup)) System.Runtime.InteropServices.Marshal.ReleaseComObject(pgSetup);
                                if (System.Runtime.InteropServices.Marshal.IsComObject(ws)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                            }
                            if (System.Runtime.InteropServices.Marshal.IsComObject(wsSheets)) System.Runtime.InteropServices.Marshal.ReleaseComObject(wsSheets);
                        }
                        catch { }
                    }

                    // Create the calendar
                    foreach (Lazy<ITemplate, ITemplateType> templateType in m_templates)
                    {
                        // The first plug-in whose Style matches the template file's Type fills the
                        // workbook with the selected calendars. If none matches, the workbook
                        // stays as the template created it.
                        if (selectedTemplate.Type == templateType.Metadata.Style)
                        {
                            status.StartOperation("Generating " + templateType.Metadata.Style + "...", 100);
                            templateType.Value.Generate(workbook, m_calendarCollection, status);
                            status.EndOperation();
                            break;
                        }
                    }
                }
                finally
                {
                    // Switch back to automatic calculations and screen updating
                    workbookApp.ScreenUpdating = true;
                    // These are set to fixed values, not to whatever they were before generation.
                    workbookApp.Calculation = Excel.XlCalculation.xlCalculationAutomatic;
                    workbookApp.EnableEvents = true;
                }

                // For the current-workbook target, the generated workbook is saved in the hidden
                // instance and its theme colours are exported to a temp file. The hidden instance
                // is then shut down before the sheets move into the user's workbook.
                if (targetCurrent)
                {
                    string themeFile = System.IO.Path.GetTempFileName();
                    workbook.Save();
                    try
                    {
                        Office.OfficeTheme theme = workbook.Theme;
                        Office.ThemeColorScheme themeColors = theme.ThemeColorScheme;
                        // Failures while exporting the colour scheme are ignored, and the sheets
                        // are still copied.
                        themeColors.Save(themeFile);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(themeColors)) System.Runtime.InteropServices.Marshal.ReleaseComObject(themeColors);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(theme)) System.Runtime.InteropServices.Marshal.ReleaseComObject(theme);
                    }
                    catch { }
                    Excel.Workbooks backBooks = back.Workbooks;
                    // Closing every workbook in back and quitting it frees the generated file so
                    // the host instance can open it.
                    backBooks.Close();
                    back.Quit();

                    // The active workbook's name is read before the generated file is opened,
                    // because opening it makes the generated workbook active.
                    string currentWorkbook = front.ActiveWorkbook.Name;
                    Excel.Workbooks frontWorkbooks = front.Workbooks;
                    Excel.Workbook targetWorkbook = null;
                    Excel.Workbook generatedWorkbook = frontWorkbooks.Open(templateFileName);
                    // Open workbooks are matched by name, and wrappers that do not match are
                    // released as the loop goes. If none matches, a new workbook is added as the
                    // target.
                    foreach (Excel.Workbook w in frontWorkbooks)
                    {
                        if (w.Name == currentWorkbook)
                        {
                            targetWorkbook = w;
                            break;
                        }
                        else
                        {
                            if (System.Runtime.InteropServices.Marshal.IsComObject(w)) System.Runtime.InteropServices.Marshal.ReleaseComObject(w);
                        }
                    }
                    if (targetWorkbook == null)
                    {
                        targetWorkbook = frontWorkbooks.Add();
                    }
                    try
                    {
                        Office.OfficeTheme theme = targetWorkbook.Theme;
                        Office.ThemeColorScheme themeColors = theme.ThemeColorScheme;
                        // Loading the exported scheme lets the copied sheets keep the colours they
                        // were generated with; a failure leaves the target's colours unchanged.
                        themeColors.Load(themeFile);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(themeColors)) System.Runtime.InteropServices.Marshal.ReleaseComObject(themeColors);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(theme)) System.Runtime.InteropServices.Marshal.ReleaseComObject(theme);
                    }
                    catch { }

                    frontWs = targetWorkbook.Worksheets;
                    backWs = generatedWorkbook.Worksheets;
                    foreach (Excel.Worksheet ws in backWs)
                    {
                        // Each generated sheet is copied after the target's current last sheet.
                        // Count is read again on every pass, so the sheets land at the end in
                        // their original order.
                        ws.Copy(missing, frontWs[frontWs.Count]);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(ws)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                    }
                    // Closed without saving, since its content now lives in the target workbook.
                    generatedWorkbook.Close(false);

                    // Sets the theme after-the-fact
                    // Ideally this would be done prior to generation, but setting a theme has an event to recalculate which takes a very long time.
                    if (m_programSettings.DefaultTheme.Length > 0)
                    {
                        // The configured theme is applied only when its path names an existing
                        // file.
                        if (File.Exists(m_programSettings.DefaultTheme))
                        {
                            targetWorkbook.ApplyTheme(m_programSettings.DefaultTheme);
                        }
                    }

                    try
                    {
                        // Removing the temp colour-scheme file is best effort.
                        File.Delete(themeFile);
                    }
                    catch { }

                    // Every wrapper from both instances is released and the locals cleared, so
                    // this method holds no references to the hidden instance after it has quit.
                    if (System.Runtime.InteropServices.Marshal.IsComObject(backWs)) System.Runtime.InteropServices.Marshal.ReleaseComObject(backWs);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(frontWs)) System.Runtime.InteropServices.Marshal.ReleaseComObject(frontWs);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(targetWorkbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(targetWorkbook);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(generatedWorkbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(generatedWorkbook);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(frontWorkbooks)) System.Runtime.InteropServices.Marshal.ReleaseComObject(frontWorkbooks);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(backBooks)) System.Runtime.InteropServices.Marshal.ReleaseComObject(backBooks);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(back)) System.Runtime.InteropServices.Marshal.ReleaseComObject(back);
                    backBooks = null;
                    back = null;
                }

                // These three wrappers were taken in both branches, so they are released whatever
                // the target was.
                if (System.Runtime.InteropServices.Marshal.IsComObject(workbookApp)) System.Runtime.InteropServices.Marshal.ReleaseComObject(workbookApp);
                if (System.Runtime.InteropServices.Marshal.IsComObject(backWorkbooks)) System.Runtime.InteropServices.Marshal.ReleaseComObject(backWorkbooks);
                if (System.Runtime.InteropServices.Marshal.IsComObject(workbook)) System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
            }
            catch (Exception e)
            {
                // Any failure during generation is reported through the error form. The finally
                // block still closes the progress form and restores alerts.
                FormError.ShowError(e);
            }
            finally
            {
                formProgress.Close();
                formProgress.Dispose();

                Application.DisplayAlerts = displayAlerts;
            }
        }

        void Application_WorkbookBeforeClose(Excel.Workbook wb, ref bool Cancel)
        {
        }

        /// <summary>
        /// Any workbook opening resets all pane bookkeeping: stored workbook wrappers are released,
        /// the dictionary is emptied and the active pane cleared, so CreateTaskPane then builds a
        /// fresh control for the opened workbook.
        /// </summary>
        private void Application_WorkbookOpen(Excel.Workbook wb)
        {
            try
            {
                foreach (Excel.Workbook w in m_taskPanes.Keys)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(w)) System.Runtime.InteropServices.Marshal.ReleaseComObject(w);
                }
                m_taskPanes.Clear();
                m_activeTaskPane = null;
                CreateTaskPane(wb);

                // Completes the edit-template command: the template workbook it opened arrives
                // here, and the new pane is shown in its Save Template view with the edited
                // template preselected.
                if (m_editTemplateCommanded)
                {
                    Globals.Ribbons.Ribbon1.toggleButtonSaveAsTemplate.Checked = true;
                    Globals.Ribbons.Ribbon1.MainControl.VisibleControl = "Save Template";
                    Globals.Ribbons.Ribbon1.MainControl.SelectedTemplate = m_editTemplate;
                    ActiveTaskPane.Visible = true;
                    m_editTemplateCommanded = false;
                }
            }
            catch (Exception e)
            {
                FormError.ShowError(e);
            }
        }

        /// <summary>
        /// Acts only when the pane is visible and initialized and the selection is a single cell
        /// holding a date; the pane's date picker then follows the selected date. Any error is
        /// ignored, so selection changes never raise.
        /// </summary>
        void Application_SheetSelectionChange(object sh, Excel.Range target)
        {
            try
            {
                if (Globals.Ribbons.Ribbon1.MainControl != null)
                {
                    ControlMain mainControl = Globals.Ribbons.Ribbon1.MainControl;
                    if (mainControl.Visible)
                    {
                        if (mainControl.Initialized)
                        {
                            Excel.Range cells = target.Cells;
                            // Needed because the Value of a multi-cell range is an array rather
                            // than a DateTime.
                            if (cells.Count == 1)
                            {
                                if (target.Value is DateTime)
                                {
                                    mainControl.SelectDate((DateTime)target.Value);
                                }
                            }
                            if (System.Runtime.InteropServices.Marshal.IsComObject(cells)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cells);
                        }
                    }
                }
            }
            catch { }
        }

        private void mainControl_DateSelected(object sender, SelectedDateArgs e)
        {
            try
            {
                // Writes the date picked in the pane into the active cell; nothing happens when
                // there is no active cell.
                Excel.Range cell = Application.ActiveCell;
                if (cell != null)
                {
                    // "Short" and "Long" set the current thread culture's short or long date
                    // pattern as the number format. Any other setting leaves the cell's existing
                    // format.
                    switch (m_programSettings.InsertDateFormat)
                    {
                        case "Short":
                            cell.NumberFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
                            break;
                        case "Long":
                            cell.NumberFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongDatePattern;
                            break;
                    }
                    cell.Value = e.SelectedDate;

                    // The column is autofitted to show the date but never narrowed. For example, a
                    // width of 12 that autofits to 10 is set back to 12, while one that autofits
                    // to 15 stays at 15.
                    double columnWidth = cell.ColumnWidth;
                    Excel.Range column = cell.EntireColumn;
                    column.AutoFit();
                    if (cell.ColumnWidth < columnWidth)
                    {
                        cell.ColumnWidth = columnWidth;
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(column)) System.Runtime.InteropServices.Marshal.ReleaseComObject(column);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(cell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cell);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Inserts a legend of the calendars at the active cell, either as an embedded picture or
        /// as formatted cells, depending on the legend settings.
        /// </summary>
        private void mainControl_InsertLegendCommanded(object sender, EventArgs e)
        {
            try
            {
                ControlMain mainControl = (ControlMain)sender;

                Excel.Range cell = Application.ActiveCell;
                if (cell != null)
                {
                    if (m_programSettings.LegendSettings.InsertLegendAsPicture)
                    {
                        // The legend image is drawn using the control's Graphics, then saved as a
                        // temp PNG and embedded in the sheet.
                        using (Graphics g = mainControl.CreateGraphics())
                        {
                            using (CalendarLegend legend = new CalendarLegend(m_calendarCollection, g, m_programSettings.LegendSettings.MaxColumns, Color.FromArgb(m_programSettings.LegendSettings.ForegroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BackgroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BorderColorARGB)))
                            {
                                Bitmap image = legend.Image;
                                string fileName = System.IO.Path.GetTempFileName();
                                image.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);

                                Excel.Worksheet ws = Application.ActiveSheet;

                                float left = Convert.ToSingle(cell.Left);
                                float top = Convert.ToSingle(cell.Top);
                                // Pixels are converted to points at 72 per inch using the bitmap's
                                // resolution; for example, a 300-pixel-wide image at 96 dpi
                                // becomes 225 points.
                                float width = image.Width * 72 / image.HorizontalResolution;
                                float height = image.Height * 72 / image.VerticalResolution;
                                Excel.Shapes shapes = ws.Shapes;
                                // The picture is embedded rather than linked (LinkToFile false,
                                // SaveWithDocument true), which is why the temp file can be
                                // deleted immediately afterwards.
                                shapes.AddPicture(fileName, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue, left, top, width, height);
                                File.Delete(fileName);

                                if (System.Runtime.InteropServices.Marshal.IsComObject(shapes)) System.Runtime.InteropServices.Marshal.ReleaseComObject(shapes);
                                if (System.Runtime.InteropServices.Marshal.IsComObject(ws)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                            }
                        }
                    }
                    else
                    {
                        // The cell legend lays out the selected calendars from the active cell,
                        // filling a column down to rowLimit rows before moving one column right.
                        Excel.Worksheet ws = Application.ActiveSheet;
                        int row = cell.Row;
                        int minColumn = cell.Column;
                        int currentRow = cell.Row;
                        int currentColumn = cell.Column;
                        int maxColumn = cell.Column;
                        LegendSettings settings = m_programSettings.LegendSettings;
                        List<ICalendarSource> calendars = m_calendarCollection.SelectedCalendars;
                        int rowLimit = calendars.Count;
                        int columnLimit = settings.MaxColumns;
                        // When the column cap covers all calendars, they go in one row. Otherwise
                        // the row count is the number of calendars divided by the cap, rounded up.
                        if (settings.MaxColumns >= calendars.Count)
                        {
                            columnLimit = calendars.Count;
                            rowLimit = 1;
                        }
                        else
                        {
                            columnLimit = settings.MaxColumns;
                            // For example, 7 calendars with MaxColumns 3 give rowLimit 3 and a
                            // maxColumn two columns to the right of the start.
                            rowLimit = (int)(Math.Ceiling((double)calendars.Count / columnLimit));
                        }
                        maxColumn = minColumn + columnLimit - 1;
                        int count = 0;
                        foreach (ICalendarSource calendar in calendars)
                        {
                            // Each calendar's name goes into its own cell, formatted with that
                            // calendar's appearance.
                            Excel.Range box = ws.Cells[currentRow, currentColumn];
                            box.Value = calendar.CalendarName;

                            Excel.Font formatFont = box.Font;
                            // Font size is applied only when it is above 1, and the font name only
                            // when it is set, so unset appearance values leave the cell's current
                            // font.
                            if (calendar.ItemAppearance.FontSize > 1)
                            {
                                formatFont.Size = calendar.ItemAppearance.FontSize;
                            }
                            if (!string.IsNullOrEmpty(calendar.ItemAppearance.FontName))
                            {
                                formatFont.Name = calendar.ItemAppearance.FontName;
                            }
                            formatFont.Bold = calendar.ItemAppearance.IsBold;
                            formatFont.Italic = calendar.ItemAppearance.IsItalic;
                            formatFont.Underline = calendar.ItemAppearance.IsUnderline;
                            formatFont.Color = ColorTranslator.ToOle(calendar.ItemAppearance.ForeColor);

                            Excel.Interior formatInterior = box.Interior;
                            formatInterior.Color = ColorTranslator.ToOle(calendar.ItemAppearance.BackgroundColor);

                            // A border is drawn only when the border colour is not fully
                            // transparent. If the cell's border differs in colour or style, the
                            // cell's conditional formats are deleted and a continuous border in
                            // that colour is set; any failure skips the border.
                            if (calendar.ItemAppearance.BorderColor.A != 0)
                            {
                                try
                                {
                                    int borderColor = ColorTranslator.ToOle(calendar.ItemAppearance.BorderColor);
                                    Excel.Borders formatBorders = box.Borders;
                                    if (formatBorders.Color != borderColor || formatBorders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString())
                                    {
                                        Excel.FormatConditions conditions = box.FormatConditions;
                                        conditions.Delete();
                                        formatBorders.LineStyle = Excel.XlLineStyle.xlContinuous;
                                        formatBorders.Color = borderColor;
                                        if (System.Runtime.InteropServices.Marshal.IsComObject(conditions)) System.Runtime.InteropServices.Marshal.ReleaseComObject(conditions);
                                    }
                                    if (System.Runtime.InteropServices.Marshal.IsComObject(formatBorders)) System.Runtime.InteropServices.Marshal.ReleaseComObject(formatBorders);
                                }
                                catch
                                { }
                            }

                            currentRow++;
                            count++;
                            // On leaving a column, rowLimit is recomputed from the calendars still
                            // to place over the columns left. Continuing the 7-with-3 example, the
                            // first column takes 3, then ceil(4/2) = 2, then ceil(2/1) = 2, so the
                            // columns hold 3, 2 and 2.
                            if (currentRow - row >= rowLimit)
                            {
                                if (maxColumn > currentColumn)
                                {
                                    rowLimit = Convert.ToInt32(Math.Ceiling((calendars.Count - count) / Convert.ToDouble(maxColumn - currentColumn)));
                                }
                                currentRow = row;
                                currentColumn++;
                            }

                            if (System.Runtime.InteropServices.Marshal.IsComObject(formatFont)) System.Runtime.InteropServices.Marshal.ReleaseComObject(formatFont);
                            if (System.Runtime.InteropServices.Marshal.IsComObject(formatInterior)) System.Runtime.InteropServices.Marshal.ReleaseComObject(formatInterior);
                            if (System.Runtime.InteropServices.Marshal.IsComObject(box)) System.Runtime.InteropServices.Marshal.ReleaseComObject(box);
                        }
                        if (System.Runtime.InteropServices.Marshal.IsComObject(ws)) System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);
                    }
                    if (System.Runtime.InteropServices.Marshal.IsComObject(cell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(cell);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }


        /// <summary>
        /// Generates with whatever template the pane has selected; a null selection is handled
        /// inside the overload.
        /// </summary>
        private void mainControl_GenerateCalendarCommanded(object sender, EventArgs e)
        {
            TemplateFile selectedTemplate = ((ControlMain)sender).SelectedTemplate;
            GenerateCalendar(selectedTemplate);
        }

        /// <summary>
        /// Opens an existing template for editing. The ribbon's show and customize toggles are
        /// unchecked and the overwrite prompt is suppressed, so the template can be saved back
        /// under its own title. The template is then written to a temp workbook and opened, which
        /// triggers the WorkbookOpen handler to continue with the flag set here.
        /// </summary>
        private void mainControl_EditTemplateCommanded(object sender, TemplateEventArgs e)
        {
            m_editTemplateCommanded = true;
            ControlMain mainControl = (ControlMain)sender;
            Globals.Ribbons.Ribbon1.toggleButtonShow.Checked = false;
            Globals.Ribbons.Ribbon1.toggleButtonCustomize.Checked = false;
            m_showTemplateOverwritePrompt = false;
            mainControl.SelectedTemplate = e.Template;
            m_editTemplate = e.Template;

            string templateFileName = Path.GetTempFileName() + ".xlsx";
            e.Template.CreateWorkbook(templateFileName);
            Excel.Workbooks workbooks = Application.Workbooks;
            workbooks.Open(templateFileName);
            if (System.Runtime.InteropServices.Marshal.IsComObject(workbooks)) System.Runtime.InteropServices.Marshal.ReleaseComObject(workbooks);
        }

        /// <summary>
        /// Called from the validation form when the user accepts the warnings; it saves without
        /// validating again.
        /// </summary>
        void validationForm_SaveTemplateWithWarningsCommanded(object sender, SaveTemplateCommandedEventArgs e)
        {
            SaveTemplate(e, false);
        }

        /// <summary>
        /// Called from the pane and from the validation form's plain save, so that path validates
        /// again.
        /// </summary>
        void mainControl_SaveTemplateCommanded(object sender, SaveTemplateCommandedEventArgs e)
        {
            SaveTemplate(e, true);
        }

        /// <summary>
        /// Builds a template record from the event's style, title and description, optionally
        /// validates the active workbook with the matching plug-in, then writes an .xltp file to
        /// the user template folder.
        /// </summary>
        void SaveTemplate(SaveTemplateCommandedEventArgs e, bool validate)
        {
            bool displayAlerts = Application.DisplayAlerts;
            try
            {
                if (Application.ActiveWorkbook == null)
                {
                    MessageBox.Show("A workbook needs to be open before it can be saved as a template.",
                        "Unable to Save Template", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                Application.DisplayAlerts = false;

                TemplateFile template = new TemplateFile();
                template.Type = e.Style;
                template.Title = e.Title;
                template.Description = e.Description;
                template.IsValid = true;
                bool isValid = true;
                List<ValidationResult> results = new List<ValidationResult>();
                // If no plug-in matches the style, isValid stays true and the save goes ahead
                // unvalidated.
                if (validate)
                {
                    foreach (Lazy<ITemplate, ITemplateType> templateType in m_templates)
                    {
                        if (e.Style == templateType.Metadata.Style)
                        {
                            isValid = templateType.Value.Validate(Application.ActiveWorkbook, out results);
                            break;
                        }
                    }
                }
                // A failed validation shows its results in the reused validation form and stops;
                // that form's buttons call back into SaveTemplate with or without validation. On
                // success, a form left open from an earlier attempt is hidden.
                if (!isValid)
                {
                    if (m_validationForm == null)
                    {
                        m_validationForm = new FormValidation();
                        m_validationForm.SaveTemplateCommanded += new FormValidation.SaveTemplateCommandedEventHandler(mainControl_SaveTemplateCommanded);
                        m_validationForm.SaveTemplateWithWarningsCommanded += new FormValidation.SaveTemplateCommandedEventHandler(validationForm_SaveTemplateWithWarningsCommanded);
                    }
                    m_validationForm.Initialize(results, e);
                    m_validationForm.Show();
                    return;
                }
                else
                {
                    if (m_validationForm != null)
                    {
                        m_validationForm.Hide();
                    }
                }

                string templatePath = FileUtils.TemplatePathUserDefined;
                if (!Directory.Exists(templatePath))
                {
                    Directory.CreateDirectory(templatePath);
                }
                string templateName = FileUtils.GetValidFileName(e.Title);
                string templateFileName = Path.Combine(templatePath, templateName).Trim();
                bool save = true;
                // A title that yields an empty or blank file name is refused with a message, and
                // nothing is written.
                if (templateName.Trim().Length == 0)
                {
                    save = false;
                    MessageBox.Show("Unable to save the template. Please enter a valid name for the template. This name will be used to identify the template.",
                        "Please Enter a Template Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    templateFileName += ".xltp";
                    // An existing file with that name is overwritten only on Yes; No and Cancel
                    // both skip the save. While the prompt is suppressed during template editing,
                    // the answer defaults to Yes.
                    if (File.Exists(templateFileName))
                    {
                        save = false;

                        DialogResult overwriteResult = DialogResult.Yes;
                        if (m_showTemplateOverwritePrompt)
                        {
                            overwriteResult = MessageBox.Show("A template named '" + e.Title + "' already exists. Do you want to overwrite the template?",
                                "Overwrite Template?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        }
                        if (overwriteResult == DialogResult.Yes)
                        {
                            save = true;
                        }
                    }
                }

                if (save)
                {
                    // The template is written from the active workbook. The optional export shows
                    // its message only when Export reports success.
                    template.Save(templateFileName, Application.ActiveWorkbook);
                    if (m_programSettings.ExportTemplateWhenSaved)
                    {
                        if (template.Export())
                        {
                            MessageBox.Show("The template has been saved and will appear in the list of available templates when creating a new calendar. " +
                                "It can also be imported on other computers by copying the file and using the Import Template button.",
                                "Template Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show("The template has been saved and will appear in the list of available templates when creating a new calendar.",
                                "Template Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    // On success the pane is hidden and the overwrite prompt is re-enabled for
                    // later saves. When an overwrite is declined, both stay as they were.
                    ActiveTaskPane.Visible = false;
                    m_showTemplateOverwritePrompt = true;
                }
            }
            finally
            {
                // DisplayAlerts is restored on every path, including the early returns.
                Application.DisplayAlerts = displayAlerts;
            }
        }


        /// <summary>
        /// Only a visible active pane is sampled, and only a changed width is written. The value
        /// stays in memory until a generation or shutdown saves the application settings.
        /// </summary>
        private void settingsTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_activeTaskPane != null && m_activeTaskPane.Visible)
                {
                    if (m_activeTaskPane.Width != Properties.Settings.Default.TaskPaneWidth)
                    {
                        Properties.Settings.Default.TaskPaneWidth = m_activeTaskPane.Width;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Each show or hide stores the pane's width. Hiding also unchecks the four ribbon toggles
        /// tied to the pane, so they match its state.
        /// </summary>
        void taskPane_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                Tools.CustomTaskPane t = (Tools.CustomTaskPane)sender;
                Properties.Settings.Default.TaskPaneWidth = t.Width;
                if (!t.Visible)
                {
                    Globals.Ribbons.Ribbon1.toggleButtonShow.Checked = false;
                    Globals.Ribbons.Ribbon1.toggleButtonSaveAsTemplate.Checked = false;
                    Globals.Ribbons.Ribbon1.toggleButtonDatePicker.Checked = false;
                    Globals.Ribbons.Ribbon1.toggleButtonLegend.Checked = false;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Runs in order: the sync context and error dispatcher are captured first, plug-ins and
        /// templates are deployed and composed, stored settings and calendars are loaded, then the
        /// timer and Excel events are wired, and finally a pane is created if a workbook is already
        /// open.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // When no context is current, a Windows Forms context is created so
            // updateChecker_UpdateCheckCompleted still has one to Send through.
            m_context = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            VersionInfo.CurrentVersion = GetType().Assembly.GetName().Version;
            FormError.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Deployment runs before the add-in folder scan below.
            DataUtils.DeployAddins();
            DataUtils.DeployTemplates();

            // The plug-ins in the add-in folder, each from its exported types that load: under Mono a
            // plug-in that also holds WPF views can't load those (nor reflect on types using them),
            // and still takes part.
            AggregateCatalog catalog = new AggregateCatalog();
            // Only files matching the plug-in name pattern are loaded, and each one becomes its
            // own catalog inside the aggregate.
            foreach (string file in Directory.GetFiles(FileUtils.AddinPath, "Pribedex.PrintableCal.Addins.*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // Types that failed to load come back as null in the exception's list;
                    // dropping them keeps the types that did load.
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                // Only types that carry ExportAttribute declared directly on themselves (inherit
                // false) enter the catalog.
                catalog.Catalogs.Add(new TypeCatalog(types.Where(t => t.IsDefined(typeof(ExportAttribute), false))));
            }
            m_compositionContainer = new CompositionContainer(catalog);
            // Composition fills this add-in's imports from the catalog before settings and
            // calendars are loaded and the calendar sources are converted.
            m_compositionContainer.ComposeParts(this);

            // Any read failure is swallowed. For example, if the settings file loads but the
            // calendars file fails, the loaded settings are kept, the calendar data stays empty
            // and the proxy update is skipped.
            try
            {
                if (File.Exists(FileUtils.SettingsDataFile))
                {
                    using (FileStream stream = File.OpenRead(FileUtils.SettingsDataFile))
                    {
                        m_programSettings = ProtoBuf.Serializer.Deserialize<ProgramSettings>(stream);
                    }
                }
                if (File.Exists(FileUtils.CalendarsDataFile))
                {
                    using (FileStream stream = File.OpenRead(FileUtils.CalendarsDataFile))
                    {
                        m_calendarData = ProtoBuf.Serializer.Deserialize<Calendars>(stream);
                    }
                }
                WebUtils.UpdateDefaultWebProxy(m_programSettings);
            }
            catch { }

            // The live collection is built from the stored data, each entry turned back into a
            // source using the known source types.
            m_calendarCollection = new CalendarCollection(m_programSettings);
            foreach (CalendarData data in m_calendarData.Data)
            {
                m_calendarCollection.Add(DataUtils.ConvertToCalendarSource(data, m_calendarSourceTypes));
            }

            // At 1000 ms the pane width is sampled once a second.
            m_settingsTimer.Interval = 1000;
            m_settingsTimer.Tick += new EventHandler(settingsTimer_Tick);
            m_settingsTimer.Start();

            Application.WorkbookActivate += new Excel.AppEvents_WorkbookActivateEventHandler(Application_WorkbookActivate);
            Application.WindowActivate += new Excel.AppEvents_WindowActivateEventHandler(Application_WindowActivate);
            Application.WorkbookOpen += new Excel.AppEvents_WorkbookOpenEventHandler(Application_WorkbookOpen);
            Application.SheetSelectionChange += new Excel.AppEvents_SheetSelectionChangeEventHandler(Application_SheetSelectionChange);
            Application.WorkbookBeforeClose += new Excel.AppEvents_WorkbookBeforeCloseEventHandler(Application_WorkbookBeforeClose);
            Application.NewWorkbook += new Excel.AppEvents_NewWorkbookEventHandler(ThisAddIn_NewWorkbook);
            // Excel can start with a workbook already open, and no open or activate event has been
            // handled for it yet, so its pane is created here.
            if (Application.ActiveWorkbook != null)
            {
                CreateTaskPane(Application.ActiveWorkbook);
            }

            // At most one check a day, when the settings ask for it.
            if (m_programSettings.AutoUpdateCheckEnabled && new DateTime(m_programSettings.DateLastCheckedForUpdates).Date < DateTime.Today)
            {
                // The check date is stamped before the check starts, so even a check that fails or
                // never completes counts for today. On a first run the stored ticks are 0, which
                // gives the year 1 date, so a check runs.
                m_programSettings.DateLastCheckedForUpdates = DateTime.Now.Ticks;
                m_updateChecker = new UpdateChecker();
                m_updateChecker.UpdateCheckCompleted += new UpdateCheckCompletedEventHandler(updateChecker_UpdateCheckCompleted);
                m_updateChecker.CheckForUpdates();
            }
        }

        /// <summary>
        /// Stops the width polling, then writes settings, calendars and application settings, just
        /// as generation does before it starts.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            m_settingsTimer.Stop();
            SaveSettings();
            SaveCalendars();
            Properties.Settings.Default.Save();
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // FinishInitialization in the designer part calls this before OnStartup, so both
            // handlers are attached before Startup is raised.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
        
        #endregion
    }
}
