using System;
using System.Collections.Generic;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using System.Drawing;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using System.Globalization;

namespace PrintableCalExcel
{
    public partial class PrintableCalRibbon
    {
        Pribedex.PrintableCal.UI.Steps.ControlMain m_mainControl;
        bool m_processEvents;
        int m_largeButtonSize;

        public ControlMain MainControl
        {
            get
            {
                if (!m_mainControl.Initialized)
                {
                    m_mainControl.Initialize();
                }
                return m_mainControl;
            }
            set
            {
                // Assigning the same control again does nothing, so the menu rebuild and image
                // reload run once per new control.
                if (m_mainControl != value)
                {
                    m_mainControl = value;

                    RefreshQuickCalendarButton();

                    // The DPI thresholds pick the largest icon set that fits, and
                    // m_largeButtonSize records that choice so RefreshVisibleButtons can later
                    // swap the upgrade or purchase image at the same size. Below 119 DPI nothing
                    // is replaced, the designer's default images stay, and m_largeButtonSize stays
                    // 0, which the default branches there treat as the standard size.
                    using (Graphics g = m_mainControl.CreateGraphics())
                    {
                        // For example, a DpiY of 192 gives 64-pixel large icons and 32-pixel small
                        // ones, 144 gives 48 and 24, and 120 gives 40 and 20.
                        if (g.DpiY >= 191f)
                        {
                            m_largeButtonSize = 64;
                            this.toggleButtonShow.Image = PrintableCalExcel.Properties.Resources.calendar64;
                            this.buttonQuickCalendar.Image = PrintableCalExcel.Properties.Resources.quick_calendar64;
                            this.menuRecentTemplates.Image = PrintableCalExcel.Properties.Resources.recent64;
                            this.toggleButtonDatePicker.Image = PrintableCalExcel.Properties.Resources.date_picker64;
                            this.toggleButtonLegend.Image = PrintableCalExcel.Properties.Resources.legend64;
                            this.toggleButtonCustomize.Image = PrintableCalExcel.Properties.Resources.customize64;
                            this.toggleButtonSaveAsTemplate.Image = PrintableCalExcel.Properties.Resources.template64;
                            this.buttonImportTemplate.Image = PrintableCalExcel.Properties.Resources.import64;
                            this.buttonOptions.Image = PrintableCalExcel.Properties.Resources.options64;
                            this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade64;
                            this.buttonForums.Image = PrintableCalExcel.Properties.Resources.forums64;
                            this.buttonGetVueMinder.Image = PrintableCalExcel.Properties.Resources.VueMinder64;
                            // Small buttons get half the large size, so they scale by the same
                            // factor as the large ones.
                            this.buttonMoreTemplates.Image = PrintableCalExcel.Properties.Resources.download32;
                            this.buttonAbout.Image = PrintableCalExcel.Properties.Resources.about32;
                            this.buttonActivate.Image = PrintableCalExcel.Properties.Resources.activate32;
                            this.buttonHelp.Image = PrintableCalExcel.Properties.Resources.help32;
                        }
                        else if (g.DpiY >= 143f)
                        {
                            m_largeButtonSize = 48;
                            this.toggleButtonShow.Image = PrintableCalExcel.Properties.Resources.calendar48;
                            this.buttonQuickCalendar.Image = PrintableCalExcel.Properties.Resources.quick_calendar48;
                            this.menuRecentTemplates.Image = PrintableCalExcel.Properties.Resources.recent48;
                            this.toggleButtonDatePicker.Image = PrintableCalExcel.Properties.Resources.date_picker48;
                            this.toggleButtonLegend.Image = PrintableCalExcel.Properties.Resources.legend48;
                            this.toggleButtonCustomize.Image = PrintableCalExcel.Properties.Resources.customize48;
                            this.toggleButtonSaveAsTemplate.Image = PrintableCalExcel.Properties.Resources.template48;
                            this.buttonImportTemplate.Image = PrintableCalExcel.Properties.Resources.import48;
                            this.buttonOptions.Image = PrintableCalExcel.Properties.Resources.options48;
                            this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade48;
                            this.buttonForums.Image = PrintableCalExcel.Properties.Resources.forums48;
                            this.buttonGetVueMinder.Image = PrintableCalExcel.Properties.Resources.VueMinder48;
                            this.buttonMoreTemplates.Image = PrintableCalExcel.Properties.Resources.download24;
                            this.buttonAbout.Image = PrintableCalExcel.Properties.Resources.about24;
                            this.buttonActivate.Image = PrintableCalExcel.Properties.Resources.activate24;
                            this.buttonHelp.Image = PrintableCalExcel.Properties.Resources.help24;
                        }
                        else if (g.DpiY >= 119f)
                        {
                            m_largeButtonSize = 40;
                            this.toggleButtonShow.Image = PrintableCalExcel.Properties.Resources.calendar40;
                            this.buttonQuickCalendar.Image = PrintableCalExcel.Properties.Resources.quick_calendar40;
                            this.menuRecentTemplates.Image = PrintableCalExcel.Properties.Resources.recent40;
                            this.toggleButtonDatePicker.Image = PrintableCalExcel.Properties.Resources.date_picker40;
                            this.toggleButtonLegend.Image = PrintableCalExcel.Properties.Resources.legend40;
                            this.toggleButtonCustomize.Image = PrintableCalExcel.Properties.Resources.customize40;
                            this.toggleButtonSaveAsTemplate.Image = PrintableCalExcel.Properties.Resources.template40;
                            this.buttonImportTemplate.Image = PrintableCalExcel.Properties.Resources.import40;
                            this.buttonOptions.Image = PrintableCalExcel.Properties.Resources.options40;
                            this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade40;
                            this.buttonForums.Image = PrintableCalExcel.Properties.Resources.forums40;
                            this.buttonGetVueMinder.Image = PrintableCalExcel.Properties.Resources.VueMinder40;
                            this.buttonMoreTemplates.Image = PrintableCalExcel.Properties.Resources.download20;
                            this.buttonAbout.Image = PrintableCalExcel.Properties.Resources.about20;
                            this.buttonActivate.Image = PrintableCalExcel.Properties.Resources.activate20;
                            this.buttonHelp.Image = PrintableCalExcel.Properties.Resources.help20;
                        }
                    }

                    // Brings the toggle buttons in line with whichever pane the new control shows,
                    // so at most one of them is checked. Any failure while reading the task pane
                    // is swallowed, because the ribbon may be set up before the pane exists.
                    try
                    {
                        if (Globals.ThisAddIn != null && Globals.ThisAddIn.ActiveTaskPane != null)
                        {
                            if (Globals.ThisAddIn.ActiveTaskPane.Visible)
                            {
                                // These strings must match those the click handlers assign to
                                // VisibleControl. The first four names are steps of calendar
                                // creation, so they all light the Create Calendar button.
                                switch (m_mainControl.VisibleControl)
                                {
                                    case "Create Calendar":
                                    case "Page Setup":
                                    case "Select Calendars":
                                    case "Template Settings":
                                        toggleButtonShow.Checked = true;
                                        toggleButtonCustomize.Checked = false;
                                        toggleButtonSaveAsTemplate.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Customize Template":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonCustomize.Checked = true;
                                        toggleButtonSaveAsTemplate.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Save Template":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonCustomize.Checked = false;
                                        toggleButtonSaveAsTemplate.Checked = true;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Date Picker":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonCustomize.Checked = false;
                                        toggleButtonSaveAsTemplate.Checked = false;
                                        toggleButtonDatePicker.Checked = true;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Insert Legend":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonCustomize.Checked = false;
                                        toggleButtonSaveAsTemplate.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = true;
                                        break;
                                    // An unknown pane name clears every toggle rather than leaving
                                    // a stale one checked.
                                    default:
                                        toggleButtonShow.Checked = false;
                                        toggleButtonCustomize.Checked = false;
                                        toggleButtonSaveAsTemplate.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                }
                            }
                            else
                            {
                                toggleButtonShow.Checked = false;
                                toggleButtonCustomize.Checked = false;
                                toggleButtonSaveAsTemplate.Checked = false;
                                toggleButtonDatePicker.Checked = false;
                                toggleButtonLegend.Checked = false;
                            }
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Rebuilds the Recent menu only when the stored titles differ from the current item labels
        /// in count or in order. Otherwise the existing buttons are kept, so their handlers and
        /// images are not recreated.
        /// </summary>
        public void RefreshQuickCalendarButton()
        {
            bool hasChanged = false;
            List<String> recentTemplateTitles = m_mainControl.ProgramSettings.RecentTemplateTitles;
            if (recentTemplateTitles.Count != this.menuRecentTemplates.Items.Count)
            {
                hasChanged = true;
            }
            else
            {
                for (int i = 0; i < recentTemplateTitles.Count; i++)
                {
                    // The cast holds because this menu is filled only with buttons created below.
                    RibbonButton item = (RibbonButton)this.menuRecentTemplates.Items[i];
                    if (item.Label != recentTemplateTitles[i])
                    {
                        hasChanged = true;
                        break;
                    }
                }
            }

            if (hasChanged)
            {
                // Each old button has its handler detached before it is disposed, so that a
                // disposed item cannot keep a reference to this ribbon.
                foreach (RibbonControl control in this.menuRecentTemplates.Items)
                {
                    ((RibbonButton)control).Click -= new RibbonControlEventHandler(RecentTemplateButton_Click);
                    control.Dispose();
                }
                this.menuRecentTemplates.Items.Clear();

                if (m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
                {
                    foreach (String title in m_mainControl.ProgramSettings.RecentTemplateTitles)
                    {
                        // The icon is the one belonging to the template add-in whose style matches
                        // the template file with this title. If no file or add-in matches, the
                        // button is shown without an image.
                        List<TemplateFile> templates = DataUtils.GetTemplateFiles();
                        Image icon = null;
                        foreach (TemplateFile t in templates)
                        {
                            if (t.Title == title)
                            {
                                foreach (var templateAddin in Globals.ThisAddIn.Templates)
                                {
                                    if (t.Type == templateAddin.Metadata.Style)
                                    {
                                        icon = templateAddin.Value.Icon;
                                        break;
                                    }
                                }
                            }

                            // Stops at the first matching template that yields an icon. A match
                            // without an icon lets the search go on to later files with the same
                            // title.
                            if (icon != null)
                            {
                                break;
                            }
                        }

                        RibbonButton button = this.Factory.CreateRibbonButton();
                        button.Click += new RibbonControlEventHandler(RecentTemplateButton_Click);
                        button.Label = title;
                        button.ShowImage = true;
                        button.Image = icon;
                        button.ScreenTip = "Create Calendar";
                        button.SuperTip = "Generate a calendar using the '" + title + "' template.";

                        // Each button's label is the template title, and
                        // RecentTemplateButton_Click reads it back as the template to generate.
                        this.menuRecentTemplates.Items.Add(button);
                    }
                }
            }

            // Quick Calendar and Recent are shown only when there is at least one recent template,
            // since both depend on a previously used one.
            if (this.menuRecentTemplates.Items.Count > 0)
            {
                this.menuRecentTemplates.Visible = true;
                this.buttonQuickCalendar.Visible = true;
                this.buttonQuickCalendar.SuperTip = "Quickly re-generate a calendar using the most recently used template and settings. The '" + m_mainControl.ProgramSettings.DefaultTemplateTitle + "' template will be used.";
            }
            else
            {
                this.menuRecentTemplates.Visible = false;
                this.buttonQuickCalendar.Visible = false;
            }
        }

        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                // The handlers are attached before Initialize, so a trial-expired event raised
                // during initialization is already handled.
                LicenseValidator.Instance.TrialExpired += new EventHandler(Instance_TrialExpired);
                LicenseValidator.Instance.LicenseActivated += new EventHandler(Instance_LicenseActivated);

                // This might show the upgrade dialog if the trial has expired.
                // That requires the ribbon to be loaded (event to handle).
                LicenseValidator.Instance.Initialize();
                RefreshVisibleButtons();

                // The version defaults to 11 when parsing fails, which keeps the tab label
                // unchanged.
                double excelVersion = 11;

                // Major version 15 and later draw tab labels in capitals, so the label is
                // upper-cased to match.
                if (Double.TryParse(Globals.ThisAddIn.Application.Version, out excelVersion) && excelVersion >= 15)
                {
                    // Text is all-caps in Excel 2013+
                    this.tabPrintableCal.Label = this.tabPrintableCal.Label.ToUpper();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the trial-expired dialog and waits for it to close, then refreshes the buttons,
        /// because the dialog may have changed the license state.
        /// </summary>
        void Instance_TrialExpired(object sender, EventArgs e)
        {
            try
            {
                using (FormTrialExpired f = new FormTrialExpired())
                {
                    f.ShowDialog();
                }

                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        void Instance_LicenseActivated(object sender, EventArgs e)
        {
            try
            {
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Sets up the upgrade button and the group label for the current license state. During an
        /// active trial the timer ticks every 60 seconds so the days-remaining label stays current.
        /// Otherwise the timer is stopped.
        /// </summary>
        private void RefreshVisibleButtons()
        {
            if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
            {
                LicenseType licenseType = LicenseValidator.Instance.LicenseType;

                // Stopping and restarting restarts the 60-second interval from now, so repeated
                // refreshes do not stack up ticks.
                timerRefresh.Enabled = true;
                timerRefresh.Stop();
                timerRefresh.Start();
                this.buttonUpgrade.Label = "Purchase";
                this.buttonUpgrade.ScreenTip = "Purchase";
                // The sentence is finished below with "day." or "days." depending on the count.
                this.buttonUpgrade.SuperTip = "Your trial will expire in " + LicenseValidator.Instance.EvaluationRemainingDays + " ";

                // The image size follows m_largeButtonSize, which is set by the MainControl
                // setter. A value of 0 falls to the 32-pixel default.
                switch (m_largeButtonSize)
                {
                    case 48:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.purchase48;
                        break;
                    case 40:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.purchase40;
                        break;
                    case 64:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.purchase64;
                        break;
                    default:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.purchase32;
                        break;
                }

                string remainingDays;
                // Any count of 1 or less is shown as "1 Day Remaining". For example, 5 gives "5
                // Days Remaining" and 1 gives "1 Day Remaining".
                if (LicenseValidator.Instance.EvaluationRemainingDays > 1)
                {
                    this.buttonUpgrade.SuperTip += "days.";
                    remainingDays = LicenseValidator.Instance.EvaluationRemainingDays.ToString() + " Days Remaining";
                }
                else
                {
                    this.buttonUpgrade.SuperTip += "day.";
                    remainingDays = "1 Day Remaining";
                }
                this.groupAbout.Label = "PrintableCal Trial - " + remainingDays;
            }
            else
            {
                LicenseType licenseType = LicenseValidator.Instance.LicenseType;

                timerRefresh.Enabled = false;
                timerRefresh.Stop();
                switch (m_largeButtonSize)
                {
                    case 48:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade48;
                        break;
                    case 40:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade40;
                        break;
                    case 64:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade64;
                        break;
                    default:
                        this.buttonUpgrade.Image = PrintableCalExcel.Properties.Resources.upgrade;
                        break;
                }
                // Outside a running trial, the group label shows the license type's description.
                this.groupAbout.Label = EnumUtils.GetDescription(licenseType);

                // With this license type there is nothing left to upgrade or activate, so both
                // buttons are hidden.
                if (licenseType == LicenseType.Ultimate)
                {
                    this.buttonUpgrade.Visible = false;
                    this.buttonActivate.Visible = false;
                }
                else
                {
                    this.buttonUpgrade.Label = "Upgrade";
                    this.buttonUpgrade.ScreenTip = "Upgrade";
                    this.buttonUpgrade.SuperTip = "Unlock additional features by upgrading.";
                }
            }
        }

        /// <summary>
        /// m_processEvents stays false while this handler changes the other toggles, so their Click
        /// handlers return at once instead of switching panes. The finally block re-enables events
        /// even when an error is shown.
        /// </summary>
        private void toggleButtonShow_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    if (toggleButtonShow.Checked)
                    {
                        // The pane is selected before it is shown, so it never opens on the
                        // previous control.
                        this.MainControl.VisibleControl = "Create Calendar";
                        this.toggleButtonSaveAsTemplate.Checked = false;
                        this.toggleButtonCustomize.Checked = false;
                        this.toggleButtonDatePicker.Checked = false;
                        this.toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveTaskPane.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    FormError.ShowError(ex);
                }
                finally
                {
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// Works like toggleButtonShow_Click but opens the customize pane. The pane name must match
        /// the case in the MainControl setter.
        /// </summary>
        private void toggleButtonCustomize_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    if (toggleButtonCustomize.Checked)
                    {
                        this.MainControl.VisibleControl = "Customize Template";
                        this.toggleButtonSaveAsTemplate.Checked = false;
                        this.toggleButtonShow.Checked = false;
                        this.toggleButtonDatePicker.Checked = false;
                        this.toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveTaskPane.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    FormError.ShowError(ex);
                }
                finally
                {
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// Works like toggleButtonShow_Click but opens the save-template pane.
        /// </summary>
        private void toggleButtonSaveAsTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    if (toggleButtonSaveAsTemplate.Checked)
                    {
                        this.MainControl.VisibleControl = "Save Template";
                        this.toggleButtonShow.Checked = false;
                        this.toggleButtonCustomize.Checked = false;
                        this.toggleButtonDatePicker.Checked = false;
                        this.toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveTaskPane.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    FormError.ShowError(ex);
                }
                finally
                {
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// Works like toggleButtonShow_Click but opens the date picker.
        /// </summary>
        private void toggleButtonDatePicker_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    if (toggleButtonDatePicker.Checked)
                    {
                        this.MainControl.VisibleControl = "Date Picker";
                        this.toggleButtonShow.Checked = false;
                        this.toggleButtonSaveAsTemplate.Checked = false;
                        this.toggleButtonCustomize.Checked = false;
                        this.toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveTaskPane.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    FormError.ShowError(ex);
                }
                finally
                {
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// Works like toggleButtonShow_Click but opens the legend pane.
        /// </summary>
        private void toggleButtonLegend_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    if (toggleButtonLegend.Checked)
                    {
                        this.MainControl.VisibleControl = "Insert Legend";
                        this.toggleButtonShow.Checked = false;
                        this.toggleButtonSaveAsTemplate.Checked = false;
                        this.toggleButtonCustomize.Checked = false;
                        this.toggleButtonDatePicker.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        Globals.ThisAddIn.ActiveTaskPane.Visible = false;
                    }
                }
                catch (Exception ex)
                {
                    FormError.ShowError(ex);
                }
                finally
                {
                    m_processEvents = true;
                }
            }
        }

        private void buttonUpgrade_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormUpgrade f = new FormUpgrade(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    f.ShowDialog();
                }
                // Runs after the dialog closes, so a purchase made there is reflected at once.
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonActivate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormActivate f = new FormActivate(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    f.ShowDialog();
                    RefreshVisibleButtons();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonImportTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // Without the feature, the upgrade dialog is offered instead of the import.
                if (!LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ImportTemplates))
                {
                    string message = "The ability to import templates is not available in " + LicenseValidator.Instance + ". Would you like to upgrade?";
                    using (FormUpgrade f = new FormUpgrade(message, FeatureType.ImportTemplates))
                    {
                        f.ShowDialog();
                    }
                }
                else
                {
                    bool imported = DataUtils.ImportTemplate(m_mainControl.ProgramSettings);
                    // Nothing is shown when the import returns false.
                    if (imported)
                    {
                        System.Windows.Forms.MessageBox.Show("The template has been imported and will appear in the list of available templates when creating a new calendar.", "Template Imported", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonMoreTemplates_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-vendor.example/Forums/g/topics/f/4/Templates.aspx");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonAbout_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormAbout f = new FormAbout(m_mainControl.TemplateAddins, m_mainControl.CalendarSourceAddins, m_mainControl.ProgramSettings, AddInType.Excel))
                {
                    f.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonHelp_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-vendor.example/Learn-More/Documentation/Quick-Start");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonForums_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-vendor.example/Forums");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonOptions_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormOptions f = new FormOptions(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    f.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void PrintableCalRibbon_Close(object sender, EventArgs e)
        {
            LicenseValidator.Instance.LicenseActivated -= new EventHandler(Instance_LicenseActivated);
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            try
            {
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Generates a calendar using the current default template title and settings.
        /// </summary>
        private void buttonQuickCalendar_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Globals.ThisAddIn.GenerateCalendar();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void RecentTemplateButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                RibbonButton b = (RibbonButton)sender;
                // Makes the chosen template the default, so a later Quick Calendar reuses it.
                m_mainControl.ProgramSettings.DefaultTemplateTitle = b.Label;
                Globals.ThisAddIn.GenerateCalendar();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonGetVueMinder_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.reminder-app.example");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
    }
}
