/*
 * Runs a three-step wizard inside one ElementHost that fills the control: pick a template, set
 * that template's options, then pick calendar data sources. Each step's WPF control and view model
 * is built the first time the step is shown and reused afterwards, and switching steps only
 * changes elementHost.Child. Navigation events from the view models and from the selected template
 * file call the Show* methods. SelectedTemplate follows CreateCalendar.SelectedTemplateFile, and
 * its handlers move to each newly selected template. Outward events tell the owner when the
 * template step is shown or hidden, and when generating, customizing or options is requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using UI.Wpf.View;
using UI.Wpf.ViewModel;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using WF = System.Windows.Forms.Integration;

namespace Pribedex.PrintableCal.UI
{
    public class CreateCalendarPaneControl : UserControl
    {
        private readonly Pribedex.PrintableCal.Data.Calendars _calendarData;
        private readonly ICalendarCollection _calendars;
        private readonly IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> _sourceTypes;
        private readonly IEnumerable<Lazy<ITemplate, ITemplateType>> _templates;
        private AddInType _addInType;
        private CalendarDataSourcesViewModel _calendarDataSourcesViewModel;
        private CategoriesViewModel _categories;
        private CreateCalendarControl _createCalendarControl;
        private SelectDataSourcesControl _selectDataSourcesControl;
        private TemplateOptionsControl _templateOptionsControl;

        public event EventHandler CustomizeTemplateCommanded;
        public event EventHandler GenerateCalendarCommanded;
        public event EventHandler SelectTemplateStepHidden;
        public event EventHandler SelectTemplateStepShown;

        public event EventHandler ShowOptionsCommanded;

        /// <summary>
        /// InitializeComponent has to run before ShowCreateCalendarStep, because it creates the
        /// elementHost that the step writes to; the fields are set first because the step passes
        /// _templates and _addInType to the view model it builds.
        /// </summary>
        public CreateCalendarPaneControl(IEnumerable<Lazy<ITemplate, ITemplateType>> templates,
            IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, ICalendarCollection calendars, Calendars calendarData,
            CategoriesViewModel categories, ProgramSettings programSettings, AddInType addInType)
        {
            _templates = templates;
            _sourceTypes = sourceTypes;
            _calendars = calendars;
            _calendarData = calendarData;
            _categories = categories;
            _addInType = addInType;

            InitializeComponent();
            ShowCreateCalendarStep();
        }

        /// <summary>
        /// Stays null until ShowCreateCalendarStep first builds it, which is why Dispose checks it
        /// before calling Cleanup.
        /// </summary>
        public CreateCalendarViewModel CreateCalendar { get; private set; }
        /// <summary>
        /// Holds CreateCalendar.SelectedTemplateFile as of the last InitializeSelectedTemplate
        /// call, and is null if nothing was selected then.
        /// </summary>
        public TemplateFileViewModel SelectedTemplate { get; private set; }

        private void CalendarDataSourcesViewModel_BackCommanded(object sender, EventArgs e)
        {
            ShowTemplateOptionsStep();
        }

        /// <summary>
        /// The owner gets GenerateCalendarCommanded before the pane goes back to the template list;
        /// the Child is set directly rather than through ShowCreateCalendarStep, so
        /// SelectTemplateStepShown is not raised here.
        /// </summary>
        private void CalendarDataSourcesViewModel_DoneCommanded(object sender, EventArgs e)
        {
            GenerateCalendarCommanded?.Invoke(this, null);
            elementHost.Child = _createCalendarControl;
        }

        /// <summary>
        /// If no template has been wired yet, it is read from the view model now, so the options
        /// step gets the current selection rather than null where the view model has one.
        /// </summary>
        private void CreateCalendar_NextCommanded(object sender, EventArgs eventArgs)
        {
            if (SelectedTemplate == null)
            {
                InitializeSelectedTemplate();
            }
            ShowTemplateOptionsStep();
        }

        private void CreateCalendar_ShowOptionsCommanded(object sender, EventArgs e)
        {
            ShowOptionsCommanded?.Invoke(this, null);
        }

        private void CreateCalendarViewModel_CustomizeTemplateCommanded(object sender, EventArgs e)
        {
            CustomizeTemplateCommanded?.Invoke(this, null);
        }

        private void CreateCalendarViewModel_SelectedTemplateChanged(object sender, EventArgs eventArgs)
        {
            InitializeSelectedTemplate();
        }

        /// <summary>
        /// First detaches from the old template and then attaches to the new one, so each template
        /// view model holds at most one set of this pane's handlers. For example, selecting A then
        /// B removes A's three handlers and adds B's, so a Next from A no longer moves the wizard.
        /// </summary>
        private void InitializeSelectedTemplate()
        {
            if (SelectedTemplate != null)
            {
                SelectedTemplate.BackCommanded -= SelectedTemplate_BackCommanded;
                SelectedTemplate.NextCommanded -= SelectedTemplate_NextCommanded;
                SelectedTemplate.TemplateDoubleClicked -= SelectedTemplate_TemplateDoubleClicked;
            }

            SelectedTemplate = CreateCalendar.SelectedTemplateFile;
            if (SelectedTemplate != null)
            {
                SelectedTemplate.BackCommanded += SelectedTemplate_BackCommanded;
                SelectedTemplate.NextCommanded += SelectedTemplate_NextCommanded;
                SelectedTemplate.TemplateDoubleClicked += SelectedTemplate_TemplateDoubleClicked;
            }
        }

        private void SelectedTemplate_BackCommanded(object sender, EventArgs eventArgs)
        {
            ShowCreateCalendarStep();
        }

        /// <summary>
        /// Next serves two steps, told apart by comparing the current Child by reference: on the
        /// options page it goes to data sources, and from any other page it goes to options.
        /// </summary>
        private void SelectedTemplate_NextCommanded(object sender, EventArgs eventArgs)
        {
            if (elementHost.Child == _templateOptionsControl)
            {
                ShowSelectDataSourcesStep();
            }
            else
            {
                ShowTemplateOptionsStep();
            }
        }

        private void SelectedTemplate_TemplateDoubleClicked(object sender, EventArgs e)
        {
            ShowTemplateOptionsStep();
        }

        /// <summary>
        /// The if-block runs only once, so the view model handlers are added a single time no
        /// matter how often the step is shown again.
        /// </summary>
        private void ShowCreateCalendarStep()
        {
            if (_createCalendarControl == null)
            {
                var templateFiles = DataUtils.GetTemplateFiles();
                CreateCalendar = new CreateCalendarViewModel(_templates, templateFiles, _addInType);
                _createCalendarControl = new CreateCalendarControl(CreateCalendar);
                // The view model gets the WPF control's Dispatcher, which is only available once
                // the control has been built.
                CreateCalendar.Dispatcher = _createCalendarControl.Dispatcher;

                CreateCalendar.NextCommanded += CreateCalendar_NextCommanded;
                CreateCalendar.ShowOptionsCommanded += CreateCalendar_ShowOptionsCommanded;
                CreateCalendar.SelectedTemplateChanged += CreateCalendarViewModel_SelectedTemplateChanged;
                CreateCalendar.CustomizeTemplateCommanded += CreateCalendarViewModel_CustomizeTemplateCommanded;

                // Wires whatever template the new view model already has selected, before any
                // SelectedTemplateChanged event fires.
                InitializeSelectedTemplate();
            }

            elementHost.Child = _createCalendarControl;
            SelectTemplateStepShown?.Invoke(this, null);
        }

        /// <summary>
        /// The data sources view model is built once and kept, so choices made there survive going
        /// Back to options and Next again.
        /// </summary>
        private void ShowSelectDataSourcesStep()
        {
            if (_selectDataSourcesControl == null)
            {
                _calendarDataSourcesViewModel = new CalendarDataSourcesViewModel(_sourceTypes, _calendars, _calendarData, _categories);
                _calendarDataSourcesViewModel.BackCommanded += CalendarDataSourcesViewModel_BackCommanded;
                _calendarDataSourcesViewModel.DoneCommanded += CalendarDataSourcesViewModel_DoneCommanded;
                _selectDataSourcesControl = new SelectDataSourcesControl(_calendarDataSourcesViewModel);
            }

            elementHost.Child = _selectDataSourcesControl;
            SelectTemplateStepHidden?.Invoke(this, null);
        }

        /// <summary>
        /// Later visits only repoint DataContext to the current SelectedTemplate, so a template
        /// change shows up without rebuilding the options control.
        /// </summary>
        private void ShowTemplateOptionsStep()
        {
            if (_templateOptionsControl == null)
            {
                _templateOptionsControl = new TemplateOptionsControl(SelectedTemplate);
            }
            else
            {
                _templateOptionsControl.DataContext = SelectedTemplate;
            }

            elementHost.Child = _templateOptionsControl;
            SelectTemplateStepHidden?.Invoke(this, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Cleanup runs whether or not disposing is true, and only if the first step was ever
            // built.
            if (CreateCalendar != null)
            {
                CreateCalendar.Cleanup();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.BackColorTransparent = true;
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = null;
            // 
            // CreateCalendarPaneControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "CreateCalendarPaneControl";
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The single host whose Child is swapped to show each wizard step.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost;
    }
}
