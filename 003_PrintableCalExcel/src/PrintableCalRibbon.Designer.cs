using Microsoft.Office.Tools.Ribbon;

namespace PrintableCalExcel
{
    public partial class PrintableCalRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private System.ComponentModel.IContainer components = null;

        public PrintableCalRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintableCalRibbon));
            this.tabPrintableCal = this.Factory.CreateRibbonTab();
            this.groupGenerate = this.Factory.CreateRibbonGroup();
            this.toggleButtonShow = this.Factory.CreateRibbonToggleButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.buttonQuickCalendar = this.Factory.CreateRibbonButton();
            this.menuRecentTemplates = this.Factory.CreateRibbonMenu();
            this.groupInsert = this.Factory.CreateRibbonGroup();
            this.toggleButtonDatePicker = this.Factory.CreateRibbonToggleButton();
            this.toggleButtonLegend = this.Factory.CreateRibbonToggleButton();
            this.groupTemplates = this.Factory.CreateRibbonGroup();
            this.toggleButtonCustomize = this.Factory.CreateRibbonToggleButton();
            this.toggleButtonSaveAsTemplate = this.Factory.CreateRibbonToggleButton();
            this.buttonImportTemplate = this.Factory.CreateRibbonButton();
            this.buttonMoreTemplates = this.Factory.CreateRibbonButton();
            this.groupAbout = this.Factory.CreateRibbonGroup();
            this.buttonUpgrade = this.Factory.CreateRibbonButton();
            this.buttonOptions = this.Factory.CreateRibbonButton();
            this.buttonGetVueMinder = this.Factory.CreateRibbonButton();
            this.buttonForums = this.Factory.CreateRibbonButton();
            this.buttonAbout = this.Factory.CreateRibbonButton();
            this.buttonActivate = this.Factory.CreateRibbonButton();
            this.buttonHelp = this.Factory.CreateRibbonButton();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.tabPrintableCal.SuspendLayout();
            this.groupGenerate.SuspendLayout();
            this.groupInsert.SuspendLayout();
            this.groupTemplates.SuspendLayout();
            this.groupAbout.SuspendLayout();
            // 
            // tabPrintableCal
            // 
            this.tabPrintableCal.Groups.Add(this.groupGenerate);
            this.tabPrintableCal.Groups.Add(this.groupInsert);
            this.tabPrintableCal.Groups.Add(this.groupTemplates);
            this.tabPrintableCal.Groups.Add(this.groupAbout);
            this.tabPrintableCal.Label = "PrintableCal";
            this.tabPrintableCal.Name = "tabPrintableCal";
            // 
            // groupGenerate
            // 
            this.groupGenerate.Items.Add(this.toggleButtonShow);
            this.groupGenerate.Items.Add(this.separator1);
            this.groupGenerate.Items.Add(this.buttonQuickCalendar);
            this.groupGenerate.Items.Add(this.menuRecentTemplates);
            this.groupGenerate.Label = "Generate";
            this.groupGenerate.Name = "groupGenerate";
            // 
            // toggleButtonShow
            // 
            this.toggleButtonShow.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.toggleButtonShow.Image = global::PrintableCalExcel.Properties.Resources.calendar;
            this.toggleButtonShow.Label = "Create Calendar";
            this.toggleButtonShow.Name = "toggleButtonShow";
            this.toggleButtonShow.ScreenTip = "Generate Calendar";
            this.toggleButtonShow.ShowImage = true;
            this.toggleButtonShow.SuperTip = "Generate a printable calendar from a variety of template layouts and data sources.";
            this.toggleButtonShow.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.toggleButtonShow_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // buttonQuickCalendar
            // 
            this.buttonQuickCalendar.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonQuickCalendar.Image = global::PrintableCalExcel.Properties.Resources.quick_calendar32;
            this.buttonQuickCalendar.Label = "Quick Calendar";
            this.buttonQuickCalendar.Name = "buttonQuickCalendar";
            this.buttonQuickCalendar.ScreenTip = "Quick Calendar";
            this.buttonQuickCalendar.ShowImage = true;
            this.buttonQuickCalendar.SuperTip = "Quickly re-generate a calendar using the most recently used template and settings.";
            this.buttonQuickCalendar.Visible = false;
            this.buttonQuickCalendar.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonQuickCalendar_Click);
            // 
            // menuRecentTemplates
            // 
            this.menuRecentTemplates.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.menuRecentTemplates.Dynamic = true;
            this.menuRecentTemplates.Image = global::PrintableCalExcel.Properties.Resources.recent32;
            this.menuRecentTemplates.ItemSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.menuRecentTemplates.Label = "Recent";
            this.menuRecentTemplates.Name = "menuRecentTemplates";
            this.menuRecentTemplates.ScreenTip = "Recent";
            this.menuRecentTemplates.ShowImage = true;
            this.menuRecentTemplates.SuperTip = "Generate a calendar by selecting from a list of recently used templates.";
            this.menuRecentTemplates.Visible = false;
            // 
            // groupInsert
            // 
            this.groupInsert.Items.Add(this.toggleButtonDatePicker);
            this.groupInsert.Items.Add(this.toggleButtonLegend);
            this.groupInsert.Label = "Insert";
            this.groupInsert.Name = "groupInsert";
            // 
            // toggleButtonDatePicker
            // 
            this.toggleButtonDatePicker.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.toggleButtonDatePicker.Image = global::PrintableCalExcel.Properties.Resources.date_picker;
            this.toggleButtonDatePicker.Label = "Date";
            this.toggleButtonDatePicker.Name = "toggleButtonDatePicker";
            this.toggleButtonDatePicker.ScreenTip = "Date Picker";
            this.toggleButtonDatePicker.ShowImage = true;
            this.toggleButtonDatePicker.SuperTip = "Show a date picker. Clicking a date will insert that date into the current cell.";
            this.toggleButtonDatePicker.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.toggleButtonDatePicker_Click);
            // 
            // toggleButtonLegend
            // 
            this.toggleButtonLegend.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.toggleButtonLegend.Image = global::PrintableCalExcel.Properties.Resources.legend;
            this.toggleButtonLegend.Label = "Legend";
            this.toggleButtonLegend.Name = "toggleButtonLegend";
            this.toggleButtonLegend.ScreenTip = "Legend";
            this.toggleButtonLegend.ShowImage = true;
            this.toggleButtonLegend.SuperTip = "Insert a legend showing the color used for each calendar data source.";
            this.toggleButtonLegend.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.toggleButtonLegend_Click);
            // 
            // groupTemplates
            // 
            this.groupTemplates.Items.Add(this.toggleButtonCustomize);
            this.groupTemplates.Items.Add(this.toggleButtonSaveAsTemplate);
            this.groupTemplates.Items.Add(this.buttonImportTemplate);
            this.groupTemplates.Items.Add(this.buttonMoreTemplates);
            this.groupTemplates.Label = "Templates";
            this.groupTemplates.Name = "groupTemplates";
            // 
            // toggleButtonCustomize
            // 
            this.toggleButtonCustomize.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.toggleButtonCustomize.Image = global::PrintableCalExcel.Properties.Resources.customize;
            this.toggleButtonCustomize.Label = "Customize";
            this.toggleButtonCustomize.Name = "toggleButtonCustomize";
            this.toggleButtonCustomize.ScreenTip = "Customize Template";
            this.toggleButtonCustomize.ShowImage = true;
            this.toggleButtonCustomize.SuperTip = "Open an existing template to allow it to be customized.";
            this.toggleButtonCustomize.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.toggleButtonCustomize_Click);
            // 
            // toggleButtonSaveAsTemplate
            // 
            this.toggleButtonSaveAsTemplate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.toggleButtonSaveAsTemplate.Image = global::PrintableCalExcel.Properties.Resources.template;
            this.toggleButtonSaveAsTemplate.Label = "Save as Template";
            this.toggleButtonSaveAsTemplate.Name = "toggleButtonSaveAsTemplate";
            this.toggleButtonSaveAsTemplate.ScreenTip = "Save as Template";
            this.toggleButtonSaveAsTemplate.ShowImage = true;
            this.toggleButtonSaveAsTemplate.SuperTip = "Save the current workbook as a new or existing PrintableCal template which can be selected after clicking the Create Calendar button.";
            this.toggleButtonSaveAsTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.toggleButtonSaveAsTemplate_Click);
            // 
            // buttonImportTemplate
            // 
            this.buttonImportTemplate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonImportTemplate.Image = global::PrintableCalExcel.Properties.Resources.import32;
            this.buttonImportTemplate.Label = "Import";
            this.buttonImportTemplate.Name = "buttonImportTemplate";
            this.buttonImportTemplate.ScreenTip = "Import Template";
            this.buttonImportTemplate.ShowImage = true;
            this.buttonImportTemplate.SuperTip = "Import a template. The imported template will be listed when the Create Calendar button is clicked.";
            this.buttonImportTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonImportTemplate_Click);
            // 
            // buttonMoreTemplates
            // 
            this.buttonMoreTemplates.Image = global::PrintableCalExcel.Properties.Resources.download;
            this.buttonMoreTemplates.Label = "More Templates";
            this.buttonMoreTemplates.Name = "buttonMoreTemplates";
            this.buttonMoreTemplates.ScreenTip = "More Templates";
            this.buttonMoreTemplates.ShowImage = true;
            this.buttonMoreTemplates.SuperTip = "Browse the PrintableCal website to download additional templates. Downloaded templates can be imported by clicking the Import Template button.";
            this.buttonMoreTemplates.Visible = false;
            this.buttonMoreTemplates.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonMoreTemplates_Click);
            // 
            // groupAbout
            // 
            this.groupAbout.Items.Add(this.buttonUpgrade);
            this.groupAbout.Items.Add(this.buttonOptions);
            this.groupAbout.Items.Add(this.buttonGetVueMinder);
            this.groupAbout.Items.Add(this.buttonForums);
            this.groupAbout.Items.Add(this.buttonAbout);
            this.groupAbout.Items.Add(this.buttonActivate);
            this.groupAbout.Items.Add(this.buttonHelp);
            this.groupAbout.Label = "PrintableCal Lite";
            this.groupAbout.Name = "groupAbout";
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade;
            this.buttonUpgrade.Label = "Upgrade";
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.ScreenTip = "Upgrade";
            this.buttonUpgrade.ShowImage = true;
            this.buttonUpgrade.SuperTip = "Unlock additional features by upgrading.";
            this.buttonUpgrade.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonUpgrade_Click);
            // 
            // buttonOptions
            // 
            this.buttonOptions.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonOptions.Image = global::PrintableCalExcel.Properties.Resources.options;
            this.buttonOptions.Label = "Options";
            this.buttonOptions.Name = "buttonOptions";
            this.buttonOptions.ScreenTip = "Options";
            this.buttonOptions.ShowImage = true;
            this.buttonOptions.SuperTip = "Configure PrintableCal options, such as proxy server settings.";
            this.buttonOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonOptions_Click);
            // 
            // buttonGetVueMinder
            // 
            this.buttonGetVueMinder.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonGetVueMinder.Image = global::PrintableCalExcel.Properties.Resources.VueMinder32;
            this.buttonGetVueMinder.Label = "Get VueMinder";
            this.buttonGetVueMinder.Name = "buttonGetVueMinder";
            this.buttonGetVueMinder.ScreenTip = "Get VueMinder";
            this.buttonGetVueMinder.ShowImage = true;
            this.buttonGetVueMinder.SuperTip = "Get VueMinder, a calendar and reminder program for Windows.";
            this.buttonGetVueMinder.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonGetVueMinder_Click);
            // 
            // buttonForums
            // 
            this.buttonForums.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.buttonForums.Image = global::PrintableCalExcel.Properties.Resources.forums32;
            this.buttonForums.Label = "Forums";
            this.buttonForums.Name = "buttonForums";
            this.buttonForums.ScreenTip = "Forums";
            this.buttonForums.ShowImage = true;
            this.buttonForums.SuperTip = "Connect with the PrintableCal user community and developers.";
            this.buttonForums.Visible = false;
            this.buttonForums.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonForums_Click);
            // 
            // buttonAbout
            // 
            this.buttonAbout.Image = global::PrintableCalExcel.Properties.Resources.about16;
            this.buttonAbout.Label = "About";
            this.buttonAbout.Name = "buttonAbout";
            this.buttonAbout.ScreenTip = "About";
            this.buttonAbout.ShowImage = true;
            this.buttonAbout.SuperTip = "View the PrintableCal version and license information.";
            this.buttonAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonAbout_Click);
            // 
            // buttonActivate
            // 
            this.buttonActivate.Image = global::PrintableCalExcel.Properties.Resources.activate16;
            this.buttonActivate.Label = "Activate";
            this.buttonActivate.Name = "buttonActivate";
            this.buttonActivate.ScreenTip = "Activate";
            this.buttonActivate.ShowImage = true;
            this.buttonActivate.SuperTip = "Activate your PrintableCal license if purchased on a different computer or outside of PrintableCal.";
            this.buttonActivate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonActivate_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Image = ((System.Drawing.Image)(resources.GetObject("buttonHelp.Image")));
            this.buttonHelp.Label = "Help";
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.ScreenTip = "Help";
            this.buttonHelp.ShowImage = true;
            this.buttonHelp.SuperTip = "Access PrintableCal's documentation and tutorials.";
            this.buttonHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.buttonHelp_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 60000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // PrintableCalRibbon
            // 
            this.Name = "PrintableCalRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.tabPrintableCal);
            this.Close += new System.EventHandler(this.PrintableCalRibbon_Close);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon1_Load);
            this.tabPrintableCal.ResumeLayout(false);
            this.tabPrintableCal.PerformLayout();
            this.groupGenerate.ResumeLayout(false);
            this.groupGenerate.PerformLayout();
            this.groupInsert.ResumeLayout(false);
            this.groupInsert.PerformLayout();
            this.groupTemplates.ResumeLayout(false);
            this.groupTemplates.PerformLayout();
            this.groupAbout.ResumeLayout(false);
            this.groupAbout.PerformLayout();
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabPrintableCal;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupGenerate;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonShow;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonQuickCalendar;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu menuRecentTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInsert;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonDatePicker;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonLegend;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonCustomize;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonSaveAsTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonImportTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonMoreTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonUpgrade;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonOptions;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonGetVueMinder;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonForums;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonActivate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonHelp;
        private System.Windows.Forms.Timer timerRefresh;
    }
}
