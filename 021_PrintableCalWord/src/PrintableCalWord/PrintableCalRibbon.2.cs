using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;

namespace PrintableCalWord
{
    public partial class PrintableCalRibbon
    {
        ControlMain m_mainControl;
        /// <summary>
        /// Re-entrancy guard for the three panel toggle handlers. Each handler clears it while it
        /// runs and sets it back in a finally block, so a nested toggle click raised during that
        /// work is ignored.
        /// </summary>
        private bool m_processEvents = true;
        /// <summary>
        /// Edge length of the large ribbon images in pixels. It stays 32 unless the MainControl
        /// setter finds a higher DPI. RefreshVisibleButtons reads it to pick the matching Purchase
        /// or Upgrade image, so if that runs before MainControl is assigned, the 32 pixel set is
        /// used.
        /// </summary>
        private int m_largeButtonSize = 32;

        public ControlMain MainControl
        {
            // Initializes the control on first read. The field must already be assigned, because
            // it is dereferenced without a null check.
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
                if (m_mainControl != value)
                {
                    m_mainControl = value;
                    RefreshQuickCalendarButton();

                    if (m_mainControl != null)
                    {
                        // The graphics object is only used to read the screen DPI and is disposed
                        // right away.
                        using (Graphics g = m_mainControl.CreateGraphics())
                        {
                            // The thresholds sit just under 200%, 150% and 125% of the 96 DPI
                            // baseline. For example, 144 DPI gets 48 pixel large images and 24
                            // pixel small ones, because small buttons always use half the large
                            // size. Below 119 DPI the designer images stay in place.
                            if (g.DpiY >= 191)
                            {
                                m_largeButtonSize = 64;
                                toggleButtonShow.Image = Properties.Resources.calendar64;
                                buttonQuickCalendar.Image = Properties.Resources.quick_calendar64;
                                menuRecentTemplates.Image = Properties.Resources.recent64;
                                toggleButtonDatePicker.Image = Properties.Resources.date_picker64;
                                toggleButtonLegend.Image = Properties.Resources.legend64;
                                buttonOptions.Image = Properties.Resources.options64;
                                buttonUpgrade.Image = Properties.Resources.upgrade64;
                                buttonMoreTemplates.Image = Properties.Resources.download32;
                                buttonImportTemplate.Image = Properties.Resources.import32;
                                buttonAbout.Image = Properties.Resources.about32;
                                buttonActivate.Image = Properties.Resources.activate32;
                                buttonHelp.Image = Properties.Resources.help32;
                            }
                            else if (g.DpiY >= 143)
                            {
                                m_largeButtonSize = 48;
                                toggleButtonShow.Image = Properties.Resources.calendar48;
                                buttonQuickCalendar.Image = Properties.Resources.quick_calendar48;
                                menuRecentTemplates.Image = Properties.Resources.recent48;
                                toggleButtonDatePicker.Image = Properties.Resources.date_picker48;
                                toggleButtonLegend.Image = Properties.Resources.legend48;
                                buttonOptions.Image = Properties.Resources.options48;
                                buttonUpgrade.Image = Properties.Resources.upgrade48;
                                buttonMoreTemplates.Image = Properties.Resources.download24;
                                buttonImportTemplate.Image = Properties.Resources.import24;
                                buttonAbout.Image = Properties.Resources.about24;
                                buttonActivate.Image = Properties.Resources.activate24;
                                buttonHelp.Image = Properties.Resources.help24;
                            }
                            else if (g.DpiY >= 119)
                            {
                                m_largeButtonSize = 40;
                                toggleButtonShow.Image = Properties.Resources.calendar40;
                                buttonQuickCalendar.Image = Properties.Resources.quick_calendar40;
                                menuRecentTemplates.Image = Properties.Resources.recent40;
                                toggleButtonDatePicker.Image = Properties.Resources.date_picker40;
                                toggleButtonLegend.Image = Properties.Resources.legend40;
                                buttonOptions.Image = Properties.Resources.options40;
                                buttonUpgrade.Image = Properties.Resources.upgrade40;
                                buttonMoreTemplates.Image = Properties.Resources.download20;
                                buttonImportTemplate.Image = Properties.Resources.import20;
                                buttonAbout.Image = Properties.Resources.about20;
                                buttonActivate.Image = Properties.Resources.activate20;
                                buttonHelp.Image = Properties.Resources.help20;
                            }
                        }

                        // Brings the toggle states in line with whichever panel is showing. At
                        // most one toggle is checked, and none are checked when the pane is hidden
                        // or shows a panel not listed here.
                        if (Globals.ThisAddIn != null && Globals.ThisAddIn.ActiveTaskPane != null)
                        {
                            if (Globals.ThisAddIn.ActiveTaskPane.Visible)
                            {
                                switch (m_mainControl.VisibleControl)
                                {
                                    // These four panels all belong to the calendar creation flow,
                                    // so each one maps to the Create Calendar toggle.
                                    case "Create Calendar":
                                    case "Page Setup":
                                    case "Select Calendars":
                                    case "Template Settings":
                                        toggleButtonShow.Checked = true;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Date Picker":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonDatePicker.Checked = true;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                    case "Insert Legend":
                                        toggleButtonShow.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = true;
                                        break;
                                    default:
                                        toggleButtonShow.Checked = false;
                                        toggleButtonDatePicker.Checked = false;
                                        toggleButtonLegend.Checked = false;
                                        break;
                                }
                            }
                            else
                            {
                                toggleButtonShow.Checked = false;
                                toggleButtonDatePicker.Checked = false;
                                toggleButtonLegend.Checked = false;
                            }
                        }
                    }
                }
            }
        }

        public void RefreshQuickCalendarButton()
        {
            //refresh recent template options
            bool refresh = false;
            List<string> recentTitles = m_mainControl.ProgramSettings.RecentTemplateTitles;
            // The menu is rebuilt only when the titles differ in count or order. When they match
            // exactly, the existing buttons are kept.
            if (recentTitles.Count != this.menuRecentTemplates.Items.Count)
            {
                refresh = true;
            }
            else
            {
                for (int i = 0; i < recentTitles.Count; i++)
                {
                    RibbonButton button = (RibbonButton)menuRecentTemplates.Items[i];
                    if (button.Label != recentTitles[i])
                    {
                        refresh = true;
                        break;
                    }
                }
            }

            if (refresh)
            {
                //first cleanup existing items
                foreach (RibbonControl item in this.menuRecentTemplates.Items)
                {
                    ((RibbonButton)item).Click -= RecentTemplateButton_Click;
                    item.Dispose();
                }
                this.menuRecentTemplates.Items.Clear();

                //now add items for each recent template
                if (m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
                {
                    // Buttons are added in the order of the settings list, and that same order is
                    // what the comparison above checks against.
                    foreach (string title in m_mainControl.ProgramSettings.RecentTemplateTitles)
                    {
                        // The template list is reloaded for every title. The icon comes from the
                        // first template file with that title whose type matches a loaded
                        // template's Style metadata.
                        List<TemplateFile> templateFiles = DataUtils.GetTemplateFiles();
                        Image icon = null;
                        foreach (TemplateFile templateFile in templateFiles)
                        {
                            if (templateFile.Title == title)
                            {
                                foreach (System.Lazy<Pribedex.PrintableCal.Interfaces.ITemplate, Pribedex.PrintableCal.Interfaces.ITemplateType> t in Globals.ThisAddIn.Templates)
                                {
                                    if (templateFile.Type == t.Metadata.Style)
                                    {
                                        icon = t.Value.Icon;
                                        break;
                                    }
                                }
                            }
                            // The search stops only once an icon is found. A title match that
                            // yields no icon lets the search move on to later files. If nothing
                            // matches, the button is shown without an image.
                            if (icon != null)
                            {
                                break;
                            }
                        }

                        RibbonButton button = this.Factory.CreateRibbonButton();
                        button.Click += RecentTemplateButton_Click;
                        button.Label = title;
                        button.ShowImage = true;
                        button.Image = icon;
                        button.ScreenTip = "Create Calendar";
                        button.SuperTip = "Generate a calendar using the '" + title + "' template.";
                        this.menuRecentTemplates.Items.Add(button);
                    }
                }
            }

            // Quick Calendar and the Recent menu are shown only when at least one recent template
            // exists, so both stay hidden on an empty list.
            if (this.menuRecentTemplates.Items.Count > 0)
            {
                this.menuRecentTemplates.Visible = true;
                this.buttonQuickCalendar.Visible = true;
                // The tip names the default template because that is the one Quick Calendar
                // regenerates.
                this.buttonQuickCalendar.SuperTip = "Quickly re-generate a calendar using the most recently used template and settings. The '" + m_mainControl.ProgramSettings.DefaultTemplateTitle + "' template will be used.";
            }
            else
            {
                this.menuRecentTemplates.Visible = false;
                this.buttonQuickCalendar.Visible = false;
            }

        }

        private void PrintableCalRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                // Both handlers are attached before Initialize, so an expiry or activation raised
                // during initialization is still handled.
                LicenseValidator.Instance.TrialExpired += Instance_TrialExpired;
                LicenseValidator.Instance.LicenseActivated += Instance_LicenseActivated;
                LicenseValidator.Instance.Initialize();
                RefreshVisibleButtons();

                // If the host version string does not parse, 11.0 is used. With that fallback the
                // tab label is not upper-cased. For example, "15.0" parses to 15, so the label is
                // upper-cased, while "14.0" leaves it unchanged.
                double versionNumber = double.TryParse(Globals.ThisAddIn.Application.Version, out versionNumber) ? versionNumber : 11.0;
                //if Word version is 2013 or newer
                if (versionNumber >= 15)
                {
                    //convert tab text to all caps
                    this.tabPrintableCal.Label = this.tabPrintableCal.Label.ToUpper();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the expiry dialog modally, then refreshes so the ribbon leaves the trial display.
        /// </summary>
        private void Instance_TrialExpired(object sender, EventArgs e)
        {
            try
            {
                using (FormTrialExpired form = new FormTrialExpired())
                {
                    form.ShowDialog();
                }
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void Instance_LicenseActivated(object sender, EventArgs e)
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

        private void RefreshVisibleButtons()
        {
            // The trial display applies only while an evaluation is still running. An expired
            // evaluation falls through to the licensed branch.
            if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
            {
                LicenseType licenseType = LicenseValidator.Instance.LicenseType;
                // Stop followed by Start restarts the 60 second interval. This keeps the remaining
                // day count in the group label current while the host stays open.
                timerRefresh.Enabled = true;
                timerRefresh.Stop();
                timerRefresh.Start();

                this.buttonUpgrade.Label = "Purchase";
                this.buttonUpgrade.ScreenTip = "Purchase";
                this.buttonUpgrade.SuperTip = "Your trial will expire in " + LicenseValidator.Instance.EvaluationRemainingDays + " ";
                switch (m_largeButtonSize)
                {
                    case 48:
                        this.buttonUpgrade.Image = Properties.Resources.purchase48;
                        break;
                    case 64:
                        this.buttonUpgrade.Image = Properties.Resources.purchase64;
                        break;
                    case 40:
                        this.buttonUpgrade.Image = Properties.Resources.purchase40;
                        break;
                    default:
                        this.buttonUpgrade.Image = Properties.Resources.purchase32;
                        break;
                }
                string evalRemaining;
                // The count is pluralized only above 1. Any count of 1 or less, including 0, is
                // shown as "1 Day Remaining".
                if (LicenseValidator.Instance.EvaluationRemainingDays > 1)
                {
                    this.buttonUpgrade.SuperTip += "days.";
                    evalRemaining = LicenseValidator.Instance.EvaluationRemainingDays + " Days Remaining";
                }
                else
                {
                    this.buttonUpgrade.SuperTip += "day.";
                    evalRemaining = "1 Day Remaining";
                }
                this.groupAbout.Label = "PrintableCal Trial - " + evalRemaining;
            }
            else
            {
                LicenseType licenseType = LicenseValidator.Instance.LicenseType;
                // The refresh timer runs only during an active trial, so it is turned off here.
                timerRefresh.Enabled = false;
                timerRefresh.Stop();
                // The 32 pixel default here is the designer's Upgrade image rather than a
                // size-suffixed one.
                switch (m_largeButtonSize)
                {
                    case 48:
                        this.buttonUpgrade.Image = Properties.Resources.upgrade48;
                        break;
                    case 64:
                        this.buttonUpgrade.Image = Properties.Resources.upgrade64;
                        break;
                    case 40:
                        this.buttonUpgrade.Image = Properties.Resources.upgrade40;
                        break;
                    default:
                        this.buttonUpgrade.Image = Properties.Resources.upgrade;
                        break;
                }
                // The group label shows the license type's description, which replaces the trial
                // countdown text.
                this.groupAbout.Label = EnumUtils.GetDescription(licenseType);

                // Ultimate licenses hide Upgrade and Activate. Other licenses reset the label
                // and tips that may still carry trial text from an earlier call.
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

        private void toggleButtonShow_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    m_processEvents = false;
                    // When Click fires, Checked already holds the new state, so checked means the
                    // user asked to show this panel.
                    if (toggleButtonShow.Checked)
                    {
                        // Selecting the panel and unchecking the other two toggles keeps only one
                        // toggle checked. The pane is made visible last.
                        this.MainControl.VisibleControl = "Create Calendar";
                        this.toggleButtonDatePicker.Checked = false;
                        this.toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        // Unchecking only hides the pane. The selected panel is left unchanged.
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

        private void buttonImportTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                bool isAvailable = LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ImportTemplates);
                if (!isAvailable)
                {
                    // The current license state is inserted into the message through
                    // LicenseValidator.Instance's string conversion.
                    string message = "The ability to import templates is not available in " + LicenseValidator.Instance + ". Would you like to upgrade?";
                    using (FormUpgrade form = new FormUpgrade(message, FeatureType.ImportTemplates))
                    {
                        form.ShowDialog();
                    }
                }
                else if (DataUtils.ImportTemplate(m_mainControl.ProgramSettings))
                {
                    MessageBox.Show("The template has been imported and will appear in the list of available templates when creating a new calendar.", "Template Imported", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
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
                using (FormOptions form = new FormOptions(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void buttonUpgrade_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormUpgrade form = new FormUpgrade(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    form.ShowDialog();
                }
                // Refreshes after the dialog closes, since a purchase made there can change the
                // license state.
                RefreshVisibleButtons();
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
                using (FormAbout form = new FormAbout(m_mainControl.TemplateAddins, m_mainControl.CalendarSourceAddins, m_mainControl.ProgramSettings, AddInType.Word))
                {
                    form.ShowDialog();
                }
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
                using (FormActivate form = new FormActivate(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    form.ShowDialog();
                    // Refreshes while the form is still in scope, after the dialog has returned,
                    // so a new activation shows immediately.
                    RefreshVisibleButtons();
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

        private void PrintableCalRibbon_Close(object sender, EventArgs e)
        {
            // Only the activation handler is detached here. The trial expiry handler stays
            // attached.
            LicenseValidator.Instance.LicenseActivated -= Instance_LicenseActivated;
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

        /// <summary>
        /// Each recent menu button shares this handler and is identified by its label.
        /// </summary>
        private void RecentTemplateButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                RibbonButton recentButton = (RibbonButton)sender;
                // The chosen title becomes the default template. GenerateCalendar uses it, and
                // Quick Calendar will use it afterwards too.
                m_mainControl.ProgramSettings.DefaultTemplateTitle = recentButton.Label;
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
                WebUtils.OpenWebPage("http://www.reminder-vendor.example");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
    }
}
