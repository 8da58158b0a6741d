/*
 * Drives a Word ribbon tab. It mirrors license state from the LicenseValidator singleton on the
 * Upgrade button and the last group's label. Three mutually exclusive toggle buttons switch the
 * add-in's active task pane between views of ControlMain, and a recent-templates menu is kept in
 * step with the program settings. Load attaches the license events and does the first refresh, and
 * the one-minute timer repeats that refresh only while a trial is running. Assigning MainControl
 * chooses DPI-scaled images, records m_largeButtonSize for later refreshes, rebuilds the recent
 * menu and syncs the toggles with the pane. The load, click, timer and license handlers catch
 * exceptions and show them through FormError.ShowError instead of letting them escape to Word.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.Interfaces;

namespace PrintableCalWord
{
    public partial class PrintableCalRibbon
    {
        /// <summary>
        /// Runs once when the ribbon loads; it sets up license tracking and adjusts the tab label
        /// to the host's version.
        /// </summary>
        private void PrintableCalRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                // Both handlers are attached before Initialize runs, so either event raised during
                // initialization already reaches this ribbon.
                LicenseValidator.Instance.TrialExpired += new EventHandler(Instance_TrialExpired);
                LicenseValidator.Instance.LicenseActivated += new EventHandler(Instance_LicenseActivated);
                LicenseValidator.Instance.Initialize();
                // The first refresh happens right after initialization, so the Upgrade button and
                // group label reflect the license as soon as the tab appears.
                RefreshVisibleButtons();

                double wordVersion = 11;
                // Application.Version is a string such as "15.0", which parses to 15; if parsing
                // fails the label is left as it is.
                if (double.TryParse(Globals.ThisAddIn.Application.Version, out wordVersion))
                {
                    // Check for Word 2013
                    if (wordVersion == 15)
                        this.tabPrintableCal.Label = this.tabPrintableCal.Label.ToUpper();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        
        /// <summary>
        /// Raised by the validator when the evaluation ends; the modal notice must close before the
        /// buttons are refreshed.
        /// </summary>
        private void Instance_TrialExpired(object sender, EventArgs e)
        {
            try
            {
                using (FormTrialExpired formTrial = new FormTrialExpired())
                {
                    formTrial.ShowDialog();
                }
                // With the evaluation now expired, this refresh takes the non-trial branch, which
                // stops the countdown timer and restores the Upgrade text.
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Re-reads the license so that a newly activated license changes the button text, images
        /// and group label at once.
        /// </summary>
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

        /// <summary>
        /// Rebuilds the license-dependent ribbon state from LicenseValidator: the countdown timer,
        /// the Upgrade button's label, tips and image, and the label of the last group.
        /// </summary>
        private void RefreshVisibleButtons()
        {
            string labelText;

            // The trial branch applies only to an evaluation that has not expired; an expired
            // evaluation and every paid license take the else branch.
            if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
            {
                var licenseType = LicenseValidator.Instance.LicenseType;
                
                // Stop followed by Start restarts the 60000 ms interval from now, so the next tick
                // comes a full minute after this refresh.
                timerRefresh.Enabled = true;
                timerRefresh.Stop();
                timerRefresh.Start();

                buttonUpgrade.Label = "Purchase";
                buttonUpgrade.ScreenTip = "Purchase";
                buttonUpgrade.SuperTip = "Your trial will expire in " + LicenseValidator.Instance.EvaluationRemainingDays + " ";
                // m_largeButtonSize is set by the MainControl setter from the screen DPI; any
                // value other than 64, 48 or 40 falls back to the 32-pixel image.
                switch (m_largeButtonSize)
                {
                    case 64:
                        buttonUpgrade.Image = Properties.Resources.purchase64;
                        break;
                    case 48:
                        buttonUpgrade.Image = Properties.Resources.purchase48;
                        break;
                    case 40:
                        buttonUpgrade.Image = Properties.Resources.purchase40;
                        break;
                    default:
                        buttonUpgrade.Image = Properties.Resources.purchase32;
                        break;
                }

                // Picks singular or plural wording. With 5 days left the tip ends "5 days." and
                // the label reads "5 Days Remaining"; with 1 or fewer left, the label is fixed at
                // "1 Day Remaining".
                if (LicenseValidator.Instance.EvaluationRemainingDays > 1)
                {
                    buttonUpgrade.SuperTip += "days.";
                    labelText = LicenseValidator.Instance.EvaluationRemainingDays.ToString() + " Days Remaining";
                }
                else
                {
                    buttonUpgrade.SuperTip += "day.";
                    labelText = "1 Day Remaining";
                }

                // With 5 days left the group is titled "PrintableCal Trial - 5 Days Remaining",
                // and the timer re-runs this every minute while the trial lasts.
                groupAbout.Label = "PrintableCal Trial - " + labelText;
            }
            else
            {
                var licenseType = LicenseValidator.Instance.LicenseType;
                // Outside a running trial no countdown is shown, so the timer is disabled and
                // stopped.
                timerRefresh.Enabled = false;
                timerRefresh.Stop();
                switch (m_largeButtonSize)
                {
                    case 64:
                        buttonUpgrade.Image = Properties.Resources.upgrade64;
                        break;
                    case 48:
                        buttonUpgrade.Image = Properties.Resources.upgrade48;
                        break;
                    case 40:
                        buttonUpgrade.Image = Properties.Resources.upgrade40;
                        break;
                    default:
                        buttonUpgrade.Image = Properties.Resources.upgrade;
                        break;
                }
                // The group label comes from the description attribute of the LicenseType value,
                // read through EnumUtils.
                groupAbout.Label = EnumUtils.GetDescription(licenseType);

                // An Ultimate licence hides both Upgrade and Activate. Other licence types keep them and
                // reset the text that the trial branch may have changed to "Purchase".
                if (licenseType == LicenseType.Ultimate)
                {
                    buttonUpgrade.Visible = false;
                    buttonActivate.Visible = false;
                }
                else
                {
                    buttonUpgrade.Label = "Upgrade";
                    buttonUpgrade.ScreenTip = "Upgrade";
                    buttonUpgrade.SuperTip = "Unlock additional features by upgrading.";
                }
            }
        }

        /// <summary>
        /// Shows or hides the task pane on the Create Calendar view, keeping this toggle exclusive
        /// with the Date and Legend toggles.
        /// </summary>
        private void toggleButtonShow_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    // m_processEvents is cleared for the duration of the handler, so toggle clicks
                    // that arrive while it runs are ignored; finally restores it even when an
                    // exception is thrown.
                    m_processEvents = false;

                    if (toggleButtonShow.Checked)
                    {
                        // The view is selected before the pane is made visible, so the pane opens
                        // on the requested view; the other two toggles are unchecked to keep only
                        // one checked.
                        MainControl.VisibleControl = "Create Calendar";
                        toggleButtonDatePicker.Checked = false;
                        toggleButtonLegend.Checked = false;
                        Globals.ThisAddIn.ActiveTaskPane.Visible = true;
                    }
                    else
                    {
                        // Unchecking a toggle hides the whole pane, whichever view it is showing.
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
        /// Same pattern as the Create Calendar toggle, for the Date Picker view.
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
                        MainControl.VisibleControl = "Date Picker";
                        toggleButtonShow.Checked = false;
                        toggleButtonLegend.Checked = false;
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
        /// Same pattern as the Create Calendar toggle, for the Insert Legend view.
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
                        MainControl.VisibleControl = "Insert Legend";
                        toggleButtonShow.Checked = false;
                        toggleButtonDatePicker.Checked = false;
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
        /// Opens a fixed templates page through WebUtils.OpenWebPage; this button stays hidden
        /// unless other code makes it visible.
        /// </summary>
        private void buttonMoreTemplates_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-maker.example/Forums/g/topics/f/4/Templates.aspx");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Imports a template only when the license includes the ImportTemplates feature; otherwise
        /// it offers an upgrade.
        /// </summary>
        private void buttonImportTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                if (!LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ImportTemplates))
                {
                    // The early return inside the using block still disposes the upgrade form, and
                    // the import is never attempted.
                    using (FormUpgrade formUpgrade = new FormUpgrade("The ability to import templates is not available in " + LicenseValidator.Instance + ". Would you like to upgrade?", FeatureType.ImportTemplates))
                    {
                        formUpgrade.ShowDialog();
                        return;
                    }
                }

                // DataUtils.ImportTemplate reports success as a bool; the confirmation message is
                // shown only when it returns true.
                if (DataUtils.ImportTemplate(m_mainControl.ProgramSettings))
                {
                    System.Windows.Forms.MessageBox.Show("The template has been imported and will appear in the list of available templates when creating a new calendar.", "Template Imported", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens the modal options dialog with the shared program settings and calendar source
        /// add-ins taken from the main control.
        /// </summary>
        private void buttonOptions_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormOptions formOptions = new FormOptions(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    formOptions.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// After the upgrade dialog closes, the buttons are refreshed, because a purchase made
        /// there can change the license type.
        /// </summary>
        private void buttonUpgrade_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormUpgrade formUpgrade = new FormUpgrade(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    formUpgrade.ShowDialog();
                }
                RefreshVisibleButtons();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens the modal About dialog, passing AddInType.Word so it can tell which host it is
        /// running in.
        /// </summary>
        private void buttonAbout_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormAbout formAbout = new FormAbout(m_mainControl.TemplateAddins, m_mainControl.CalendarSourceAddins, m_mainControl.ProgramSettings, AddInType.Word))
                {
                    formAbout.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens the modal activation dialog; the refresh runs after ShowDialog returns but before
        /// the form is disposed.
        /// </summary>
        private void buttonActivate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormActivate formActivate = new FormActivate(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
                {
                    formActivate.ShowDialog();
                    RefreshVisibleButtons();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens a fixed quick-start documentation page through WebUtils.OpenWebPage.
        /// </summary>
        private void buttonHelp_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-maker.example/Learn-More/Documentation/Quick-Start");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        
        /// <summary>
        /// Opens a fixed forum page; like More Templates, this button starts out hidden in the
        /// designer.
        /// </summary>
        private void buttonForums_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.calendar-maker.example/Forums");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        
        /// <summary>
        /// Removes the activation handler from the validator singleton, which can outlive this
        /// ribbon instance.
        /// </summary>
        private void PrintableCalRibbon_Close(object sender, EventArgs e)
        {
            LicenseValidator.Instance.LicenseActivated -= Instance_LicenseActivated;
        }

        /// <summary>
        /// Fires every minute only while a trial is running, so the remaining-days label and tip
        /// stay current during a long session.
        /// </summary>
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
        /// Asks the add-in to generate a calendar; the tip on this button names the settings'
        /// DefaultTemplateTitle as the template used.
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

        /// <summary>
        /// The getter initializes the main control lazily the first time it is read, so callers
        /// always receive an initialized instance.
        /// </summary>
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
                // Assigning the same instance again does nothing; only a new value triggers the
                // image, menu and toggle updates.
                if (m_mainControl != value)
                {
                    m_mainControl = value;
                    // This runs before the null check, so it reads ProgramSettings from the value
                    // just assigned.
                    RefreshQuickCalendarButton();
                    if (m_mainControl != null)
                    {
                        using (Graphics graphics = m_mainControl.CreateGraphics())
                        {
                            // Thresholds pick the image set from vertical DPI: 192 DPI gives 64,
                            // 144 gives 48, 120 gives 40. Below 119 nothing changes, so the
                            // designer images and any earlier m_largeButtonSize stay in place.
                            if (graphics.DpiY >= 191)
                            {
                                m_largeButtonSize = 64;
                                toggleButtonShow.Image = Properties.Resources.calendar64;
                                buttonQuickCalendar.Image = Properties.Resources.quick_calendar64;
                                menuRecentTemplates.Image = Properties.Resources.recent64;
                                toggleButtonDatePicker.Image = Properties.Resources.date_picker64;
                                toggleButtonLegend.Image = Properties.Resources.legend64;
                                buttonOptions.Image = Properties.Resources.options64;
                                // This sets the Upgrade image to the upgrade variant; a later
                                // RefreshVisibleButtons switches it to the purchase image of the
                                // same size during a trial.
                                buttonUpgrade.Image = Properties.Resources.upgrade64;
                                buttonMoreTemplates.Image = Properties.Resources.download32;
                                buttonImportTemplate.Image = Properties.Resources.import32;
                                buttonAbout.Image = Properties.Resources.about32;
                                buttonActivate.Image = Properties.Resources.activate32;
                                buttonHelp.Image = Properties.Resources.help32;
                            }
                            else if (graphics.DpiY >= 143)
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
                            else if (graphics.DpiY >= 119)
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

                        // Syncs the toggles with the pane, which may already be open on some view
                        // when a new main control is attached.
                        if (Globals.ThisAddIn != null && Globals.ThisAddIn.ActiveTaskPane != null)
                        {
                            if (Globals.ThisAddIn.ActiveTaskPane.Visible)
                            {
                                switch (m_mainControl.VisibleControl)
                                {
                                    // Page Setup, Select Calendars and Template Settings count as
                                    // steps of creating a calendar, so they light up the Create
                                    // Calendar toggle.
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
                                    // Any other view name leaves all three toggles unchecked even
                                    // though the pane is visible.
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
        
        /// <summary>
        /// Keeps the Recent menu and the Quick Calendar button in step with
        /// ProgramSettings.RecentTemplateTitles, rebuilding the menu only when its labels differ.
        /// </summary>
        public void RefreshQuickCalendarButton()
        {
            bool refreshList = false;

            List<string> titles = m_mainControl.ProgramSettings.RecentTemplateTitles;
            
            // When no default template is set but recent titles exist, the first recent title
            // becomes the default used by Quick Calendar.
            if (String.IsNullOrEmpty(m_mainControl.ProgramSettings.DefaultTemplateTitle) && m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
            {
                m_mainControl.ProgramSettings.DefaultTemplateTitle = m_mainControl.ProgramSettings.RecentTemplateTitles[0];
            }

            // The comparison is by count and then by position: titles [A, B] against menu labels
            // [B, A] still force a rebuild, because the order matters.
            if (titles.Count != menuRecentTemplates.Items.Count)
            {
                refreshList = true;
            }
            else
            {
                for (int i = 0; i < titles.Count; i++)
                {
                    if (((RibbonButton)menuRecentTemplates.Items[i]).Label != titles[i])
                    {
                        refreshList = true;
                        break;
                    }
                }
            }

            // Every old button has its Click handler removed before it is disposed, and only then
            // is the collection cleared.
            if (refreshList)
            {
                // Clear list
                foreach (var item in menuRecentTemplates.Items)
                {
                    ((RibbonButton)item).Click -= RecentTemplateButton_Click;
                    item.Dispose();
                }
                menuRecentTemplates.Items.Clear();

                if (m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
                {
                    // Add recent templates to drop down
                    foreach (string title in m_mainControl.ProgramSettings.RecentTemplateTitles)
                    {
                        // Looks up an icon for each title: the first template file with that title
                        // whose Type matches an add-in's Metadata.Style supplies that add-in's
                        // Icon.
                        List<TemplateFile> templates = DataUtils.GetTemplateFiles();
                        Image icon = null;
                        foreach (var template in templates)
                        {
                            if (template.Title == title)
                            {
                                foreach (var templateAddIn in Globals.ThisAddIn.Templates)
                                {
                                    if (template.Type == templateAddIn.Metadata.Style)
                                    {
                                        icon = templateAddIn.Value.Icon;
                                        break;
                                    }
                                }
                            }
                            // The search stops at the first icon found; when no template or add-in
                            // matches, icon stays null and the button is added with that value.
                            if (icon != null)
                                break;
                        }

                        var button = Factory.CreateRibbonButton();
                        button.Click += RecentTemplateButton_Click;
                        button.Label = title;
                        button.ShowImage = true;
                        button.Image = icon;
                        button.ScreenTip = "Create Calendar";
                        button.SuperTip = "Generate a calendar using the '" + title + "' template.";
                        // Buttons are added in the order of RecentTemplateTitles, which is the
                        // order the next comparison checks against.
                        menuRecentTemplates.Items.Add(button);
                    }
                }
            }

            // Both controls appear only when the menu holds at least one entry; with no recent
            // templates both are hidden.
            if (menuRecentTemplates.Items.Count > 0)
            {
                menuRecentTemplates.Visible = true;
                buttonQuickCalendar.Visible = true;
                buttonQuickCalendar.SuperTip = "Quickly re-generate a calendar using the most recently used template and settings. The '" + m_mainControl.ProgramSettings.DefaultTemplateTitle + "' template will be used.";
            }
            else
            {
                menuRecentTemplates.Visible = false;
                buttonQuickCalendar.Visible = false;
            }
        }

        /// <summary>
        /// Every recent-template button shares this handler; the clicked button's label is the
        /// template title.
        /// </summary>
        private void RecentTemplateButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                var button = (RibbonButton)sender;
                // The title is stored as the default before generating, so this choice also
                // becomes the one the Quick Calendar tip names.
                m_mainControl.ProgramSettings.DefaultTemplateTitle = button.Label;
                Globals.ThisAddIn.GenerateCalendar();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens a fixed external web page through WebUtils.OpenWebPage.
        /// </summary>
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
