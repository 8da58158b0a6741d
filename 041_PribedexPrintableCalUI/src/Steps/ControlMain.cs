/*
 * Hosts a wizard-style tab control whose pages are separate step controls, and moves between those
 * pages when each step raises its Next or Back event. The constructor only stores the shared
 * program settings, add-in lists and calendar collection and loads a style library, so Initialize
 * must run before any tab or step control exists. Each step control is initialized lazily with the
 * shared state the first time its tab is shown. Leaving the Create Calendar step matches the
 * chosen template to a template add-in and restores its saved option values. The final step and
 * several child commands are re-raised as this control's own events, and any exception from those
 * handlers is shown through FormError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.UI.Forms;

namespace Pribedex.PrintableCal.UI.Steps
{
    public class ControlMain : UserControl
    {

        /// <summary>
        /// Tab keys; the VisibleControl setter and InitializeComponent both use them, so a key
        /// renamed here moves both the lookup and the tab it finds.
        /// </summary>
        public const string CONTROL_CUSTOMIZE_TEMPLATE = "Customize Template";
        public const string CONTROL_SAVE_TEMPLATE = "Save Template";
        public const string CONTROL_CREATE_CALENDAR = "Create Calendar";
        /// <summary>
        /// Template Settings and Page Setup have no Show method, so the VisibleControl setter
        /// reaches them through its default branch without initializing their step controls.
        /// </summary>
        public const string CONTROL_TEMPLATE_SETTINGS = "Template Settings";
        public const string CONTROL_PAGE_SETUP = "Page Setup";
        public const string CONTROL_SELECT_CALENDARS = "Select Calendars";
        public const string CONTROL_DATE_PICKER = "Date Picker";
        public const string CONTROL_INSERT_LEGEND = "Insert Legend";

        public delegate void SaveTemplateCommandedEventHandler(object sender, SaveTemplateCommandedEventArgs e);
        public event SaveTemplateCommandedEventHandler SaveTemplateCommanded;

        public delegate void EditTemplateEventHandler(object sender, Pribedex.PrintableCal.UI.Controls.TemplateEventArgs e);
        public event EditTemplateEventHandler EditTemplateCommanded;

        public delegate void DateSelectedEventHandler(object sender, SelectedDateArgs e);
        public event DateSelectedEventHandler DateSelected;

        public event EventHandler GenerateCalendarCommanded;
        public event EventHandler InsertLegendCommanded;

        private Calendars m_calendarData = new Calendars();
        private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates;
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceTypes;
        private ProgramSettings m_programSettings = new ProgramSettings();
        private ICalendarCollection m_calendarCollection;
        private AddInType m_addInType;
        private bool m_initialized = false;
        /// <summary>
        /// Static, so the evaluation dialog appears at most once per process across all ControlMain
        /// instances, not once per control.
        /// </summary>
        private static bool m_nagShown = false;

        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private ControlSaveTemplate controlSaveTemplate;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
        private ControlCreateCalendar controlCreateCalendar;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl3;
        private ControlSelectCalendars controlSelectCalendars;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
        private ControlTemplateSettings controlTemplateSettings;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl5;
        private ControlPageSetup controlPageSetup;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl6;
        private ControlDatePicker controlDatePicker;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl7;
        private ControlInsertLegend controlInsertLegend;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl8;
        private ControlCustomizeTemplate controlCustomizeTemplate;

        public ProgramSettings ProgramSettings
        {
            get { return m_programSettings; }
        }

        /// <summary>
        /// The getter reads the Create Calendar step while the setter writes the Save Template
        /// step, so a value set here is not what the getter returns; both throw
        /// NullReferenceException before Initialize because the step controls do not exist yet.
        /// </summary>
        public TemplateFile SelectedTemplate
        {
            get { return controlCreateCalendar.SelectedTemplate; }
            set { controlSaveTemplate.CurrentTemplate = value; }
        }

        public IEnumerable<Lazy<ITemplate, ITemplateType>> TemplateAddins
        {
            get { return m_templates; }
        }

        public IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> CalendarSourceAddins
        {
            get { return m_calendarSourceTypes; }
        }

        /// <summary>
        /// The getter returns the active tab's key, or an empty string before Initialize or when no
        /// tab is active.
        /// </summary>
        public string VisibleControl
        {
            get
            {
                string control = "";
                if (ultraTabControl != null && ultraTabControl.ActiveTab != null)
                {
                    control = ultraTabControl.ActiveTab.Key;
                }
                return control;
            }
            set
            {
                // Keys with a Show method get their step control initialized before activation;
                // any other key goes straight to the tab collection.
                switch (value)
                {
                    case CONTROL_CUSTOMIZE_TEMPLATE: ShowCustomizeTemplate(); break;
                    case CONTROL_SAVE_TEMPLATE: ShowSaveTemplate(); break;
                    case CONTROL_CREATE_CALENDAR: ShowCreateCalendar(); break;
                    case CONTROL_SELECT_CALENDARS: ShowSelectCalendars(); break;
                    case CONTROL_DATE_PICKER: ShowDatePicker(); break;
                    case CONTROL_INSERT_LEGEND: ShowInsertLegend(); break;
                    default: 
                        ultraTabControl.Tabs[value].Active = true;
                        ultraTabControl.Tabs[value].Selected = true;
                        break;
                }

                // The flag is set before ShowDialog, so the dialog is shown once even when it is
                // closed abnormally; a licensed copy or an expired evaluation never sets the flag.
                if (!m_nagShown && LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
                {
                    using (FormNag form = new FormNag(m_programSettings, m_calendarSourceTypes))
                    {
                        m_nagShown = true;
                        form.ShowDialog();
                    }
                }
            }
        }

        public bool Initialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// Builds no child controls; callers must call Initialize before using SelectDate,
        /// SelectedTemplate or the VisibleControl setter.
        /// </summary>
        public ControlMain(Pribedex.PrintableCal.Data.Calendars calendarData, ProgramSettings settings, ICalendarCollection calendarCollection,
                           IEnumerable<Lazy<ITemplate,ITemplateType>> templates, 
                           IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> calendarSourceTypes, AddInType addInType)
        {
            m_calendarData = calendarData;
            m_programSettings = settings;
            m_calendarCollection = calendarCollection;
            m_templates = templates;
            m_calendarSourceTypes = calendarSourceTypes;
            m_addInType = addInType;

            // Loads the application style library from an embedded resource before any
            // Infragistics control is created.
            Infragistics.Win.AppStyling.StyleManager.Load(System.Reflection.Assembly.GetAssembly(typeof(ControlMain)).GetManifestResourceStream("Pribedex.PrintableCal.UI.Resources.PribeDex.isl"));
        }

        /// <summary>
        /// Creates every tab page and step control and wires their events; until this runs, no step
        /// event reaches this class, and Initialized stays false.
        /// </summary>
        public void Initialize()
        {
            Cursor.Current = Cursors.WaitCursor;
            InitializeComponent();
            m_initialized = true;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Requests made before the date picker step has been shown are dropped rather than queued.
        /// </summary>
        public void SelectDate(DateTime date)
        {
            if (controlDatePicker.IsInitialized)
            {
                controlDatePicker.SelectDate(date);
            }
        }

        #region Saved Template

        /// <summary>
        /// Forwards the original sender, not this control, so subscribers see the Save Template
        /// step as the source.
        /// </summary>
        private void controlSaveTemplate_SaveTemplateCommanded(object sender, SaveTemplateCommandedEventArgs e)
        {
            try
            {
                if (SaveTemplateCommanded != null)
                {
                    SaveTemplateCommanded(sender, e);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region Create Calendar

        /// <summary>
        /// Runs when Create Calendar's Next is pressed: it finds the add-in for the selected
        /// template, restores or creates its saved settings, initializes the later steps with them
        /// and moves to Template Settings.
        /// </summary>
        private void controlCreateCalendar_NextCommanded(object sender, EventArgs e)
        {
            try
            {
                // The template's Type string is matched against each add-in's Style metadata; the
                // first match wins.
                string style = controlCreateCalendar.SelectedTemplate.Type;

                ITemplate template = null;
                foreach (Lazy<ITemplate, ITemplateType> template1 in m_templates)
                {
                    if (template1.Metadata.Style == style)
                    {
                        // Reading Value creates the add-in instance on first use, which is
                        // deferred by Lazy until this point.
                        template = template1.Value;
                        break;
                    }
                }

                if (template != null)
                {
                    TemplateSettings settings = null;
                    // Only the first TemplateSettings entry with this style is used.
                    foreach (TemplateSettings s in m_programSettings.TemplateSettings)
                    {
                        if (s.Style == style)
                        {
                            // Options are keyed by label; two options with the same label make
                            // Dictionary.Add throw, which the catch below shows as an error.
                            Dictionary<string, ITemplateOption> options = new Dictionary<string, ITemplateOption>();
                            foreach (ITemplateOption option in template.TemplateOptions)
                            {
                                options.Add(option.Label, option);
                            }
                            // Saved values are deserialized and copied only onto options whose
                            // label still exists. For example, with current options "Title" and
                            // "Start" and saved entries "Title" and "Old", Title takes the saved
                            // value, Start keeps its default and Old is ignored.
                            foreach (ExtendedOption option in s.ExtendedOptions)
                            {
                                if (options.ContainsKey(option.Label))
                                {
                                    options[option.Label].Value = DataUtils.ByteArrayToObject(option.Value);
                                }
                            }

                            settings = s;
                            break;
                        }
                    }
                    // When no saved settings exist for this style, new ones are appended to the
                    // program settings so that later steps and saves share the same object.
                    if (settings == null)
                    {
                        settings = new TemplateSettings();
                        settings.Style = template.Style;
                        settings.OutputOptions = DataUtils.ConvertToOutputOptions(template.WordOptions);
                        m_programSettings.TemplateSettings.Add(settings);
                    }
                    // Covers saved settings that were restored without output options.
                    if (settings.OutputOptions == null)
                    {
                        settings.OutputOptions = DataUtils.ConvertToOutputOptions(template.WordOptions);
                    }

                    controlTemplateSettings.Initialize(template, m_programSettings);

                    // Page Setup is set up only for Word; its last argument is the inverse of
                    // TargetCurrent, the same flag that later decides whether the Page Setup tab
                    // is visited.
                    if (m_addInType == AddInType.Word)
                    {
                        controlPageSetup.Initialize(m_programSettings, settings.OutputOptions, !m_programSettings.TargetCurrent);
                    }
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Active = true;
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Selected = true;
                }
                else
                {
                    // Thrown inside the try so the message reaches the user through FormError
                    // instead of escaping the event handler.
                    throw new Exception("There is no add-in for the template style '" + style + "'. Unable to generate calendar.");
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region Template Settings

        private void controlTemplateSettings_BackCommanded(object sender, EventArgs e)
        {
            try
            {
                ShowCreateCalendar();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// For Word, Page Setup is visited only when TargetCurrent is false; every other add-in
        /// type goes straight to Select Calendars.
        /// </summary>
        private void controlTemplateSettings_NextCommanded(object sender, EventArgs e)
        {
            try
            {
                if (m_addInType == AddInType.Word)
                {
                    if (m_programSettings.TargetCurrent)
                    {
                        ShowSelectCalendars();
                    }
                    else
                    {
                        ultraTabControl.Tabs[CONTROL_PAGE_SETUP].Active = true;
                        ultraTabControl.Tabs[CONTROL_PAGE_SETUP].Selected = true;
                    }
                }
                else
                {
                    ShowSelectCalendars();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region Select Calendars

        /// <summary>
        /// Mirrors the forward path: Excel and Word with TargetCurrent return to Template Settings,
        /// and all other cases return to Page Setup.
        /// </summary>
        private void controlSelectCalendars_BackCommanded(object sender, EventArgs e)
        {
            try
            {
                if (m_addInType == AddInType.Excel)
                {
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Active = true;
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Selected = true;
                }
                else if (m_programSettings.TargetCurrent)
                {
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Active = true;
                    ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Selected = true;
                }
                else
                {
                    ultraTabControl.Tabs[CONTROL_PAGE_SETUP].Active = true;
                    ultraTabControl.Tabs[CONTROL_PAGE_SETUP].Selected = true;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// The last wizard step raises GenerateCalendarCommanded with this control as sender and
        /// null event args, so subscribers must not read the args.
        /// </summary>
        private void controlSelectCalendars_NextCommanded(object sender, EventArgs e)
        {
            try
            {
                if (GenerateCalendarCommanded != null)
                {
                    GenerateCalendarCommanded(this, null);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region Page Setup

        /// <summary>
        /// Page Setup is only reached from Template Settings, so Back always returns there.
        /// </summary>
        private void controlPageSetup_BackCommanded(object sender, EventArgs e)
        {
            try
            {
                ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Active = true;
                ultraTabControl.Tabs[CONTROL_TEMPLATE_SETTINGS].Selected = true;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }        
        }

        private void controlPageSetup_NextCommanded(object sender, EventArgs e)
        {
            try
            {
                ShowSelectCalendars();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        /// <summary>
        /// Select Calendars is initialized once with the calendar source add-ins and the shared
        /// calendar collection; later visits keep whatever the user already selected.
        /// </summary>
        private void ShowSelectCalendars()
        {
            try
            {
                if (!controlSelectCalendars.IsInitialized)
                {
                    controlSelectCalendars.Initialize(m_calendarSourceTypes, m_calendarCollection, m_programSettings);
                }
                ultraTabControl.Tabs[CONTROL_SELECT_CALENDARS].Active = true;
                ultraTabControl.Tabs[CONTROL_SELECT_CALENDARS].Selected = true;            
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reached from Template Settings' Back and from the VisibleControl setter; Create Calendar
        /// is initialized once with the add-in type, which it receives as an argument.
        /// </summary>
        private void ShowCreateCalendar()
        {
            try
            {
                if (!controlCreateCalendar.IsInitialized)
                {
                    controlCreateCalendar.Initialize(m_templates, m_programSettings, m_addInType);
                }
                ultraTabControl.Tabs[CONTROL_CREATE_CALENDAR].Active = true;
                ultraTabControl.Tabs[CONTROL_CREATE_CALENDAR].Selected = true;            
            }
            catch
            {
            }        
        }

        /// <summary>
        /// Customize Template is built from the same template add-ins and settings as Create
        /// Calendar, but only the first time its tab is shown.
        /// </summary>
        private void ShowCustomizeTemplate()
        {
            try
            {
                if (!controlCustomizeTemplate.IsInitialized)
                {
                    controlCustomizeTemplate.Initialize(m_templates, m_programSettings);
                }
                ultraTabControl.Tabs[CONTROL_CUSTOMIZE_TEMPLATE].Active = true;
                ultraTabControl.Tabs[CONTROL_CUSTOMIZE_TEMPLATE].Selected = true;
            }
            catch
            {
            }        
        }

        /// <summary>
        /// Save Template receives the template list on its first display; its current template is
        /// set separately through the SelectedTemplate setter.
        /// </summary>
        private void ShowSaveTemplate()
        {
            try
            {
                if (!controlSaveTemplate.IsInitialized)
                {
                    controlSaveTemplate.Initialize(m_templates, m_programSettings);
                }
                ultraTabControl.Tabs[CONTROL_SAVE_TEMPLATE].Active = true;
                ultraTabControl.Tabs[CONTROL_SAVE_TEMPLATE].Selected = true;
            }
            catch
            {
            }        
        }

        /// <summary>
        /// Once this has run, SelectDate calls are forwarded to the picker.
        /// </summary>
        private void ShowDatePicker()
        {
            try
            {
                if (!controlDatePicker.IsInitialized)
                {
                    controlDatePicker.Initialize(m_programSettings);
                }
                ultraTabControl.Tabs[CONTROL_DATE_PICKER].Active = true;
                ultraTabControl.Tabs[CONTROL_DATE_PICKER].Selected = true;
            }
            catch
            {
            }        
        }

        /// <summary>
        /// Insert Legend takes the same sources and collection as Select Calendars, plus the add-in
        /// type.
        /// </summary>
        private void ShowInsertLegend()
        {
            try
            {
                if (!controlInsertLegend.IsInitialized)
                {
                    controlInsertLegend.Initialize(m_calendarSourceTypes, m_calendarCollection, m_programSettings, m_addInType);
                }
                ultraTabControl.Tabs[CONTROL_INSERT_LEGEND].Active = true;
                ultraTabControl.Tabs[CONTROL_INSERT_LEGEND].Selected = true;
            }
            catch
            {
            }        
        }

        /// <summary>
        /// Create Calendar and Customize Template both raise edit requests, and both are re-raised
        /// with this control as sender and the original template args.
        /// </summary>
        private void controlCreateCalendar_EditTemplateCommanded(object sender, Pribedex.PrintableCal.UI.Controls.TemplateEventArgs e)
        {
            try
            {
                if (EditTemplateCommanded != null)
                {
                    EditTemplateCommanded(this, e);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void controlCustomizeTemplate_EditTemplateCommanded(object sender, Pribedex.PrintableCal.UI.Controls.TemplateEventArgs e)
        {
            try
            {
                if (EditTemplateCommanded != null)
                {
                    EditTemplateCommanded(this, e);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Unlike the edit forwarders, this passes the picker as sender.
        /// </summary>
        private void controlDatePicker_DateSelected(object sender, SelectedDateArgs e)
        {
            try
            {
                if (DateSelected != null)
                {
                    DateSelected(sender, e);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Re-raised with this control as sender so subscribers need not know about the legend
        /// step.
        /// </summary>
        private void controlInsertLegend_InsertLegendCommanded(object sender, EventArgs e)
        {
            try
            {
                if (InsertLegendCommanded != null)
                {
                    InsertLegendCommanded(this, e);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Releases the designer component container when disposing; the base call disposes the
        /// child controls added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds eight wizard tabs, each with a page holding one docked step control, and
        /// subscribes to the step events that drive navigation. Only the Create Calendar page
        /// starts on screen; the others are placed off screen. Page Setup is the only tab with
        /// visible text.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab5 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab8 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl3 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl8 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl6 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabPageControl7 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.controlSaveTemplate = new ControlSaveTemplate();
            this.controlCreateCalendar = new ControlCreateCalendar();
            this.controlSelectCalendars = new ControlSelectCalendars();
            this.controlTemplateSettings = new ControlTemplateSettings();
            this.controlPageSetup = new ControlPageSetup();
            this.controlDatePicker = new ControlDatePicker();
            this.controlInsertLegend = new ControlInsertLegend();
            this.controlCustomizeTemplate = new ControlCustomizeTemplate();
            this.ultraTabPageControl2.SuspendLayout();
            this.ultraTabPageControl4.SuspendLayout();
            this.ultraTabPageControl5.SuspendLayout();
            this.ultraTabPageControl3.SuspendLayout();
            this.ultraTabPageControl8.SuspendLayout();
            this.ultraTabPageControl1.SuspendLayout();
            this.ultraTabPageControl6.SuspendLayout();
            this.ultraTabPageControl7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).BeginInit();
            this.ultraTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.controlCreateCalendar);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(0, 0);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.controlTemplateSettings);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl5
            // 
            this.ultraTabPageControl5.Controls.Add(this.controlPageSetup);
            this.ultraTabPageControl5.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl5.Name = "ultraTabPageControl5";
            this.ultraTabPageControl5.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl3
            // 
            this.ultraTabPageControl3.Controls.Add(this.controlSelectCalendars);
            this.ultraTabPageControl3.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl3.Name = "ultraTabPageControl3";
            this.ultraTabPageControl3.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl8
            // 
            this.ultraTabPageControl8.Controls.Add(this.controlCustomizeTemplate);
            this.ultraTabPageControl8.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl8.Name = "ultraTabPageControl8";
            this.ultraTabPageControl8.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.controlSaveTemplate);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl6
            // 
            this.ultraTabPageControl6.Controls.Add(this.controlDatePicker);
            this.ultraTabPageControl6.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl6.Name = "ultraTabPageControl6";
            this.ultraTabPageControl6.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabPageControl7
            // 
            this.ultraTabPageControl7.Controls.Add(this.controlInsertLegend);
            this.ultraTabPageControl7.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl7.Name = "ultraTabPageControl7";
            this.ultraTabPageControl7.Size = new System.Drawing.Size(350, 580);
            // 
            // ultraTabControl
            // 
            this.ultraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl2);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl3);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl4);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl5);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl6);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl7);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl8);
            this.ultraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTabControl.Location = new System.Drawing.Point(0, 0);
            this.ultraTabControl.Name = "ultraTabControl";
            this.ultraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.ultraTabControl.Size = new System.Drawing.Size(350, 580);
            this.ultraTabControl.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
            this.ultraTabControl.TabIndex = 0;
            ultraTab1.Key = CONTROL_CREATE_CALENDAR;
            ultraTab1.TabPage = this.ultraTabPageControl2;
            ultraTab1.Text = "";
            ultraTab2.Key = CONTROL_TEMPLATE_SETTINGS;
            ultraTab2.TabPage = this.ultraTabPageControl4;
            ultraTab2.Text = "";
            ultraTab3.Key = CONTROL_PAGE_SETUP;
            ultraTab3.TabPage = this.ultraTabPageControl5;
            ultraTab3.Text = CONTROL_PAGE_SETUP;
            ultraTab4.Key = CONTROL_SELECT_CALENDARS;
            ultraTab4.TabPage = this.ultraTabPageControl3;
            ultraTab4.Text = "";
            ultraTab5.Key = CONTROL_CUSTOMIZE_TEMPLATE;
            ultraTab5.TabPage = this.ultraTabPageControl8;
            ultraTab5.Text = "";
            ultraTab6.Key = CONTROL_SAVE_TEMPLATE;
            ultraTab6.TabPage = this.ultraTabPageControl1;
            ultraTab6.Text = "";
            ultraTab7.Key = CONTROL_DATE_PICKER;
            ultraTab7.TabPage = this.ultraTabPageControl6;
            ultraTab7.Text = "";
            ultraTab8.Key = CONTROL_INSERT_LEGEND;
            ultraTab8.TabPage = this.ultraTabPageControl7;
            ultraTab8.Text = "";
            this.ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4,
            ultraTab5,
            ultraTab6,
            ultraTab7,
            ultraTab8});
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(350, 580);
            // 
            // controlSaveTemplate
            // 
            this.controlSaveTemplate.CurrentTemplate = null;
            this.controlSaveTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlSaveTemplate.Location = new System.Drawing.Point(0, 0);
            this.controlSaveTemplate.Name = "controlSaveTemplate";
            this.controlSaveTemplate.Size = new System.Drawing.Size(350, 580);
            this.controlSaveTemplate.TabIndex = 0;
            this.controlSaveTemplate.SaveTemplateCommanded += new ControlSaveTemplate.SaveTemplateCommandedEventHandler(this.controlSaveTemplate_SaveTemplateCommanded);
            // 
            // controlCreateCalendar
            // 
            this.controlCreateCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlCreateCalendar.Location = new System.Drawing.Point(0, 0);
            this.controlCreateCalendar.Name = "controlCreateCalendar";
            this.controlCreateCalendar.Size = new System.Drawing.Size(350, 580);
            this.controlCreateCalendar.TabIndex = 0;
            this.controlCreateCalendar.NextCommanded += new System.EventHandler(this.controlCreateCalendar_NextCommanded);
            this.controlCreateCalendar.EditTemplateCommanded += new ControlCreateCalendar.EditTemplateEventHandler(this.controlCreateCalendar_EditTemplateCommanded);
            // 
            // controlSelectCalendars
            // 
            this.controlSelectCalendars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlSelectCalendars.Location = new System.Drawing.Point(0, 0);
            this.controlSelectCalendars.Name = "controlSelectCalendars";
            this.controlSelectCalendars.Size = new System.Drawing.Size(350, 580);
            this.controlSelectCalendars.TabIndex = 0;
            this.controlSelectCalendars.NextCommanded += new System.EventHandler(this.controlSelectCalendars_NextCommanded);
            this.controlSelectCalendars.BackCommanded += new System.EventHandler(this.controlSelectCalendars_BackCommanded);
            // 
            // controlTemplateSettings
            // 
            this.controlTemplateSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlTemplateSettings.Location = new System.Drawing.Point(0, 0);
            this.controlTemplateSettings.Name = "controlTemplateSettings";
            this.controlTemplateSettings.Size = new System.Drawing.Size(350, 580);
            this.controlTemplateSettings.TabIndex = 0;
            this.controlTemplateSettings.NextCommanded += new System.EventHandler(this.controlTemplateSettings_NextCommanded);
            this.controlTemplateSettings.BackCommanded += new System.EventHandler(this.controlTemplateSettings_BackCommanded);
            // 
            // controlPageSetup
            // 
            this.controlPageSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlPageSetup.Location = new System.Drawing.Point(0, 0);
            this.controlPageSetup.Name = "controlPageSetup";
            this.controlPageSetup.Size = new System.Drawing.Size(350, 580);
            this.controlPageSetup.TabIndex = 0;
            this.controlPageSetup.NextCommanded += new System.EventHandler(this.controlPageSetup_NextCommanded);
            this.controlPageSetup.BackCommanded += new System.EventHandler(this.controlPageSetup_BackCommanded);
            // 
            // controlDatePicker
            // 
            this.controlDatePicker.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.controlDatePicker.BackColor = System.Drawing.Color.White;
            this.controlDatePicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlDatePicker.Location = new System.Drawing.Point(0, 0);
            this.controlDatePicker.Name = "controlDatePicker";
            this.controlDatePicker.Size = new System.Drawing.Size(350, 580);
            this.controlDatePicker.TabIndex = 0;
            this.controlDatePicker.DateSelected += new ControlDatePicker.DateSelectedEventHandler(this.controlDatePicker_DateSelected);
            // 
            // controlInsertLegend
            // 
            this.controlInsertLegend.BackColor = System.Drawing.Color.White;
            this.controlInsertLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlInsertLegend.Location = new System.Drawing.Point(0, 0);
            this.controlInsertLegend.Name = "controlInsertLegend";
            this.controlInsertLegend.Size = new System.Drawing.Size(350, 580);
            this.controlInsertLegend.TabIndex = 0;
            this.controlInsertLegend.InsertLegendCommanded += new System.EventHandler(this.controlInsertLegend_InsertLegendCommanded);
            // 
            // controlCustomizeTemplate
            // 
            this.controlCustomizeTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlCustomizeTemplate.Location = new System.Drawing.Point(0, 0);
            this.controlCustomizeTemplate.Name = "controlCustomizeTemplate";
            this.controlCustomizeTemplate.Size = new System.Drawing.Size(350, 580);
            this.controlCustomizeTemplate.TabIndex = 0;
            this.controlCustomizeTemplate.EditTemplateCommanded += new ControlCustomizeTemplate.EditTemplateEventHandler(this.controlCustomizeTemplate_EditTemplateCommanded);
            // 
            // ControlMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ultraTabControl);
            this.Name = "ControlMain";
            this.Size = new System.Drawing.Size(350, 580);
            this.ultraTabPageControl2.ResumeLayout(false);
            this.ultraTabPageControl4.ResumeLayout(false);
            this.ultraTabPageControl5.ResumeLayout(false);
            this.ultraTabPageControl3.ResumeLayout(false);
            this.ultraTabPageControl8.ResumeLayout(false);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.ultraTabPageControl6.ResumeLayout(false);
            this.ultraTabPageControl7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).EndInit();
            this.ultraTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
