namespace PrintableCalWord
{
    partial class PrintableCalRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabPrintableCal;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupGenerate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupInsert;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonMoreTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonImportTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonOptions;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonUpgrade;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonActivate;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonShow;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonDatePicker;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton toggleButtonLegend;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonForums;
        private System.Windows.Forms.Timer timerRefresh;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonQuickCalendar;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu menuRecentTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton buttonGetVueMinder;
    }
}
