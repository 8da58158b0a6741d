/*
 * Ribbon logic for an Excel add-in that links the ribbon's buttons to one shared main control
 * shown in a task pane. Assigning MainControl rebuilds the Recent menu from saved settings, picks
 * an icon scale from screen DPI, and sets the toggle buttons to match the pane that is showing.
 * The five toggle buttons act as a one-of-five group: the click handlers set which view the main
 * control shows, uncheck the others and show or hide the pane, with a shared flag that blocks
 * re-entry. RefreshVisibleButtons rewrites the license-related button text, icon and group label,
 * and runs on load, on license events, after the upgrade or activate dialogs, and on each timer
 * tick while a trial is running. Most handlers read m_mainControl directly, so they expect the
 * setter to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using System.Drawing;
using Pribedex.PrintableCal.Common.Licensing;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCalExcel
{
    public partial class PrintableCalRibbon
    {
        #region Properties

        /// <summary>
        /// Backing field for MainControl; the setter stores it, and most click handlers use it
        /// directly without going through the getter.
        /// </summary>
        Pribedex.PrintableCal.UI.Steps.ControlMain m_mainControl;
        /// <summary>
        /// Getter initializes the control on first access; the setter also refreshes the Recent
        /// menu, icons and toggle states, so every assignment of a new control should go through
        /// this property.
        /// </summary>
        public Pribedex.PrintableCal.UI.Steps.ControlMain MainControl
        {
            get
            {
                // Initialization is lazy and happens once: Initialized stays true after the first
                // call, so later reads return the control unchanged.
                if (!m_mainControl.Initialized)
                    m_mainControl.Initialize();
                return m_mainControl;
            }
            set
            {
                // Assigning the same reference again returns at once, so the menu rebuild, DPI
                // check and toggle sync below are skipped.
                if (this.m_mainControl == value)
                    return;

                m_mainControl = value;
                // Must run after the field is set, because RefreshQuickCalendarButton reads the
                // settings of m_mainControl.
                RefreshQuickCalendarButton();

                // The control's Graphics object supplies the vertical DPI used to choose an icon
                // set; the using block releases it before the toggle sync below.
                using( Graphics g = m_mainControl.CreateGraphics() )
                {
                    if( g.DpiY >= 191 )
                    {
                        // Thresholds are checked from highest to lowest, so 192 DPI takes the
                        // 64-pixel set, 144 DPI takes the 48-pixel set and 120 DPI the 40-pixel
                        // set; below 119 no branch runs, so the designer images and the default
                        // size of 32 stay in place.
                        m_largeButtonSize = 64;
                        toggleButtonShow.Image = global::PrintableCalExcel.Properties.Resources.calendar64;
                        buttonQuickCalendar.Image = global::PrintableCalExcel.Properties.Resources.quick_calendar64;
                        menuRecentTemplates.Image = global::PrintableCalExcel.Properties.Resources.recent64;
                        toggleButtonDatePicker.Image = global::PrintableCalExcel.Properties.Resources.date_picker64;
                        toggleButtonLegend.Image = global::PrintableCalExcel.Properties.Resources.legend64;
                        toggleButtonCustomize.Image = global::PrintableCalExcel.Properties.Resources.customize64;
                        toggleButtonSaveAsTemplate.Image = global::PrintableCalExcel.Properties.Resources.template64;
                        buttonImportTemplate.Image = global::PrintableCalExcel.Properties.Resources.import64;
                        buttonOptions.Image = global::PrintableCalExcel.Properties.Resources.options64;
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade64;
                        buttonForums.Image = global::PrintableCalExcel.Properties.Resources.forums64;
                        buttonGetVueMinder.Image = global::PrintableCalExcel.Properties.Resources.VueMinder64;
                        buttonMoreTemplates.Image = global::PrintableCalExcel.Properties.Resources.download32;
                        buttonAbout.Image = global::PrintableCalExcel.Properties.Resources.about32;
                        buttonActivate.Image = global::PrintableCalExcel.Properties.Resources.activate32;
                        buttonHelp.Image = global::PrintableCalExcel.Properties.Resources.help32;
                    }
                    else if( g.DpiY >= 143 )
                    {
                        // Small buttons (More Templates, About, Activate, Help) use half the large
                        // size in each set, here 24.
                        m_largeButtonSize = 48;
                        toggleButtonShow.Image = global::PrintableCalExcel.Properties.Resources.calendar48;
                        buttonQuickCalendar.Image = global::PrintableCalExcel.Properties.Resources.quick_calendar48;
                        menuRecentTemplates.Image = global::PrintableCalExcel.Properties.Resources.recent48;
                        toggleButtonDatePicker.Image = global::PrintableCalExcel.Properties.Resources.date_picker48;
                        toggleButtonLegend.Image = global::PrintableCalExcel.Properties.Resources.legend48;
                        toggleButtonCustomize.Image = global::PrintableCalExcel.Properties.Resources.customize48;
                        toggleButtonSaveAsTemplate.Image = global::PrintableCalExcel.Properties.Resources.template48;
                        buttonImportTemplate.Image = global::PrintableCalExcel.Properties.Resources.import48;
                        buttonOptions.Image = global::PrintableCalExcel.Properties.Resources.options48;
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade48;
                        buttonForums.Image = global::PrintableCalExcel.Properties.Resources.forums48;
                        buttonGetVueMinder.Image = global::PrintableCalExcel.Properties.Resources.VueMinder48;
                        buttonMoreTemplates.Image = global::PrintableCalExcel.Properties.Resources.download24;
                        buttonAbout.Image = global::PrintableCalExcel.Properties.Resources.about24;
                        buttonActivate.Image = global::PrintableCalExcel.Properties.Resources.activate24;
                        buttonHelp.Image = global::PrintableCalExcel.Properties.Resources.help24;
                    }
                    else if( g.DpiY >= 119 )
                    {
                        // m_largeButtonSize is stored so RefreshVisibleButtons can later choose
                        // the purchase or upgrade icon of the same scale.
                        m_largeButtonSize = 40;
                        toggleButtonShow.Image = global::PrintableCalExcel.Properties.Resources.calendar40;
                        buttonQuickCalendar.Image = global::PrintableCalExcel.Properties.Resources.quick_calendar40;
                        menuRecentTemplates.Image = global::PrintableCalExcel.Properties.Resources.recent40;
                        toggleButtonDatePicker.Image = global::PrintableCalExcel.Properties.Resources.date_picker40;
                        toggleButtonLegend.Image = global::PrintableCalExcel.Properties.Resources.legend40;
                        toggleButtonCustomize.Image = global::PrintableCalExcel.Properties.Resources.customize40;
                        toggleButtonSaveAsTemplate.Image = global::PrintableCalExcel.Properties.Resources.template40;
                        buttonImportTemplate.Image = global::PrintableCalExcel.Properties.Resources.import40;
                        buttonOptions.Image = global::PrintableCalExcel.Properties.Resources.options40;
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade40;
                        buttonForums.Image = global::PrintableCalExcel.Properties.Resources.forums40;
                        buttonGetVueMinder.Image = global::PrintableCalExcel.Properties.Resources.VueMinder40;
                        buttonMoreTemplates.Image = global::PrintableCalExcel.Properties.Resources.download20;
                        buttonAbout.Image = global::PrintableCalExcel.Properties.Resources.about20;
                        buttonActivate.Image = global::PrintableCalExcel.Properties.Resources.activate20;
                        buttonHelp.Image = global::PrintableCalExcel.Properties.Resources.help20;
                    }
                }

                // Any exception while checking the pane is ignored, so the control assignment and
                // icon changes above still hold.
                try
                {
                    // The add-in or its task pane may not exist yet when the control is assigned;
                    // then the toggle states are left as they are.
                    if (Globals.ThisAddIn != null && Globals.ThisAddIn.ActiveTaskPane != null)
                    {
                        if (Globals.ThisAddIn.ActiveTaskPane.Visible)
                        {
                            // Maps the name of the view the control is showing to the one toggle
                            // that should be checked; the four setup views all belong to the
                            // Create Calendar toggle.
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
                                // A view name not listed above leaves all five toggles unchecked.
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
                            // A hidden pane means no toggle should appear pressed.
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
        
        /// <summary>
        /// Keeps the Recent menu and the Quick Calendar button in step with the saved list of
        /// recent template titles, rebuilding the menu only when its labels differ from that list.
        /// </summary>
        public void RefreshQuickCalendarButton()
        {
            bool needsRefresh = false;
            // The list object is read once here, and the comparison below uses this reference
            // while the rebuild re-reads the same property.
            List<string> recentTitles = m_mainControl.ProgramSettings.RecentTemplateTitles;

            // When no default template is set but recent titles exist, the first recent title
            // becomes the default, so the Quick Calendar tooltip below has a title to name.
            if (string.IsNullOrEmpty(m_mainControl.ProgramSettings.DefaultTemplateTitle) &&
                m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
            {
                m_mainControl.ProgramSettings.DefaultTemplateTitle = m_mainControl.ProgramSettings.RecentTemplateTitles[0];
            }

            // The menu is rebuilt if the count differs or any label differs at the same position;
            // for recent titles A and B against menu labels A and C, the counts match but position
            // 1 differs, so it rebuilds.
            if (recentTitles.Count != menuRecentTemplates.Items.Count)
                needsRefresh = true;
            else
            {
                // Each menu item is cast to RibbonButton, which holds because this method is the
                // only code shown that adds items to the menu, and it adds only buttons.
                for (int i = 0; i < recentTitles.Count; i++)
                {
                    if (((RibbonButton)menuRecentTemplates.Items[i]).Label != recentTitles[i])
                    {
                        needsRefresh = true;
                        break;
                    }
                }
            }

            if (needsRefresh)
            {
                // Old buttons are detached from RecentTemplateButton_Click and disposed before the
                // collection is cleared, so no stale handler stays attached to a discarded button.
                foreach (RibbonControl ctl in menuRecentTemplates.Items)
                {
                    ((RibbonButton)ctl).Click -= RecentTemplateButton_Click;
                    ctl.Dispose();
                }

                menuRecentTemplates.Items.Clear();

                if (m_mainControl.ProgramSettings.RecentTemplateTitles.Count > 0)
                {
                    foreach (string title in m_mainControl.ProgramSettings.RecentTemplateTitles)
                    {
                        // The template file list is fetched again for each recent title; each
                        // title needs a file with an equal Title to get an icon.
                        List<TemplateFile> templFiles = DataUtils.GetTemplateFiles();
                        Image img = null;
                        foreach (TemplateFile templFile in templFiles)
                        {
                            if (templFile.Title == title)
                            {
                                // The icon comes from the first loaded template add-in whose
                                // metadata Style equals the file's Type; a title with no match
                                // keeps a null image.
                                foreach (var t in Globals.ThisAddIn.Templates)
                                {
                                    if (templFile.Type == t.Metadata.Style)
                                    {
                                        img = t.Value.Icon;
                                        break;
                                    }
                                }
                            }

                            // Stops scanning files once an icon is found, so the first matching
                            // file wins.
                            if (img != null)
                                break;
                        }

                        // Buttons are created through the ribbon Factory, like the designer's
                        // controls, and are added in list order, which is the order the comparison
                        // above checks.
                        RibbonButton button = Factory.CreateRibbonButton();
                        button.Click += RecentTemplateButton_Click;
                        button.Label = title;
                        button.ShowImage = true;
                        button.Image = img;
                        button.ScreenTip = "Create Calendar";
                        button.SuperTip = "Generate a calendar using the '" + title + "' template.";
                        menuRecentTemplates.Items.Add(button);
                    }
                }
            }

            // Visibility follows the item count, so both buttons appear together when at least one
            // recent title exists and hide together otherwise.
            if (menuRecentTemplates.Items.Count > 0)
            {
                menuRecentTemplates.Visible = true;
                buttonQuickCalendar.Visible = true;
                buttonQuickCalendar.SuperTip = "Quickly re-generate a calendar using the most recently used template and settings. The '" + 
                    m_mainControl.ProgramSettings.DefaultTemplateTitle + "' template will be used.";
            }
            else
            {
                menuRecentTemplates.Visible = false;
                buttonQuickCalendar.Visible = false;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the ribbon Load event: subscribes to license events, then initializes the
        /// validator, so any event raised during Initialize already reaches the handlers; errors
        /// are shown in an error dialog.
        /// </summary>
        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                LicenseValidator.Instance.TrialExpired += new EventHandler(Instance_TrialExpired);
                LicenseValidator.Instance.LicenseActivated += new EventHandler(Instance_LicenseActivated);
                LicenseValidator.Instance.Initialize();

                RefreshVisibleButtons();

                // TryParse always writes the out value, so the starting 11 is replaced; a version
                // string such as "15.0" parses to 15, and a string that fails to parse gives 0,
                // which leaves the label unchanged.
                double version = 11;
                if (double.TryParse(Globals.ThisAddIn.Application.Version, out version))
                {
                    // Only version 15 gets an upper-case tab label; other versions keep
                    // "PrintableCal" as set in the designer.
                    if (version == 15)
                        tabPrintableCal.Label = tabPrintableCal.Label.ToUpper();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the trial-expired dialog modally, then refreshes the buttons so the label and icon
        /// reflect the expired state.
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

        /// <summary>
        /// Updates the license buttons when the validator reports an activation.
        /// </summary>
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
        /// Sets the upgrade button's text and icon, the About group label and the refresh timer
        /// from the license state; callers wrap it in try/catch because the validator calls may
        /// throw.
        /// </summary>
        private void RefreshVisibleButtons()
        {
            // Only a running, unexpired evaluation takes this branch; an expired trial or a paid
            // license takes the else branch.
            if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
            {
                LicenseType l = LicenseValidator.Instance.LicenseType;
                // Stop then Start restarts the timer's full interval (60 seconds in the designer),
                // and each tick calls this method again so the remaining-days label stays current.
                timerRefresh.Enabled = true;
                timerRefresh.Stop();
                timerRefresh.Start();
                buttonUpgrade.Label = "Purchase";
                buttonUpgrade.ScreenTip = "Purchase";
                // The sentence is completed below with "days." or "day." depending on the count.
                buttonUpgrade.SuperTip = "Your trial will expire in " + LicenseValidator.Instance.EvaluationRemainingDays + " ";

                // Picks the purchase icon at the scale chosen in the MainControl setter; any size
                // other than 40, 48 or 64 falls back to the 32-pixel icon.
                switch (m_largeButtonSize)
                {
                    case 48:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.purchase48;
                        break;
                    case 40:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.purchase40;
                        break;
                    case 64:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.purchase64;
                        break;
                    default:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.purchase32;
                        break;
                }

                string days;
                // Counts above 1 use the plural and the actual number, e.g. 5 gives "5 Days
                // Remaining"; any count of 1 or less takes the else branch and shows "1 Day
                // Remaining".
                if (LicenseValidator.Instance.EvaluationRemainingDays > 1)
                {
                    buttonUpgrade.SuperTip += "days.";
                    days = LicenseValidator.Instance.EvaluationRemainingDays.ToString() + " Days Remaining";
                }
                else
                {
                    buttonUpgrade.SuperTip += "day.";
                    days = "1 Day Remaining";
                }

                groupAbout.Label = "PrintableCal Trial - " + days;
            }
            else
            {
                // Paid or expired state: the countdown timer is switched off and the label comes
                // from the license type's description.
                LicenseType l = LicenseValidator.Instance.LicenseType;
                timerRefresh.Enabled = false;
                timerRefresh.Stop();

                switch (m_largeButtonSize)
                {
                    case 48:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade48;
                        break;
                    case 40:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade40;
                        break;
                    case 64:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade64;
                        break;
                    default:
                        buttonUpgrade.Image = global::PrintableCalExcel.Properties.Resources.upgrade;
                        break;
                }

                // Group label becomes the description of the license type in place of the trial
                // countdown.
                groupAbout.Label = l.GetDescription();

                // For the Ultimate type both Upgrade and Activate are hidden; every other type
                // gets the Upgrade text back in case a trial set it to Purchase.
                if (l == LicenseType.Ultimate)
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
        /// Large-icon size in pixels chosen by the MainControl setter (32, 40, 48 or 64);
        /// RefreshVisibleButtons reads it to match the upgrade or purchase icon.
        /// </summary>
        int m_largeButtonSize = 32;

        /// <summary>
        /// Re-entry guard shared by the five toggle handlers: while one handler runs it is false,
        /// so a click event raised during that handler's work returns at once.
        /// </summary>
        bool m_processEvents = true;
        /// <summary>
        /// Checked is already toggled when Click fires, so a checked state means show the Create
        /// Calendar view and an unchecked state means hide the pane.
        /// </summary>
        private void toggleButtonShow_Click(object sender, RibbonControlEventArgs e)
        {
            if (m_processEvents)
            {
                try
                {
                    // The guard is cleared before any change to other toggles and reset in
                    // finally, so it returns to true even when an error is shown.
                    m_processEvents = false;
                    if (toggleButtonShow.Checked)
                    {
                        // Goes through the MainControl getter, which initializes the control on
                        // first use before switching its view.
                        MainControl.VisibleControl = "Create Calendar";
                        toggleButtonSaveAsTemplate.Checked = false;
                        toggleButtonCustomize.Checked = false;
                        toggleButtonDatePicker.Checked = false;
                        toggleButtonLegend.Checked = false;

                        SetTaskpaneVisible(true);
                    }
                    else
                    {
                        // Unchecking only hides the pane; the control's visible view stays as it
                        // was.
                        SetTaskpaneVisible(false);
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
        /// Same pattern as toggleButtonShow_Click but selects the Customize Template view and
        /// unchecks the other four toggles.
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
                        MainControl.VisibleControl = "Customize Template";
                        toggleButtonSaveAsTemplate.Checked = false;
                        toggleButtonShow.Checked = false;
                        toggleButtonDatePicker.Checked = false;
                        toggleButtonLegend.Checked = false;

                        SetTaskpaneVisible(true);
                    }
                    else
                    {
                        SetTaskpaneVisible(false);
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
        /// Same pattern as the other toggles, selecting the Save Template view.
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
                        MainControl.VisibleControl = "Save Template";
                        toggleButtonShow.Checked = false;
                        toggleButtonCustomize.Checked = false;
                        toggleButtonDatePicker.Checked = false;
                        toggleButtonLegend.Checked = false;

                        SetTaskpaneVisible(true);
                    }
                    else
                    {
                        SetTaskpaneVisible(false);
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
        /// Same pattern as the other toggles, selecting the Date Picker view.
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
                        toggleButtonSaveAsTemplate.Checked = false;
                        toggleButtonCustomize.Checked = false;
                        toggleButtonLegend.Checked = false;

                        SetTaskpaneVisible(true);
                    }
                    else
                    {
                        SetTaskpaneVisible(false);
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
        /// Same pattern as the other toggles, selecting the Insert Legend view.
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
                        toggleButtonSaveAsTemplate.Checked = false;
                        toggleButtonCustomize.Checked = false;
                        toggleButtonDatePicker.Checked = false;

                        SetTaskpaneVisible(true);
                    }
                    else
                    {
                        SetTaskpaneVisible(false);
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
        /// Shows the upgrade dialog modally, then refreshes the license buttons after the dialog is
        /// disposed, since an upgrade may change the license type.
        /// </summary>
        private void buttonUpgrade_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormUpgrade f = new FormUpgrade(m_mainControl.ProgramSettings, m_mainControl.CalendarSourceAddins))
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

        /// <summary>
        /// Shows the activation dialog and refreshes the license buttons while the dialog is still
        /// in its using block.
        /// </summary>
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

        /// <summary>
        /// Imports a template only when the license allows it; otherwise the upgrade dialog is
        /// shown with the validator's string form in the message.
        /// </summary>
        private void buttonImportTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // The return inside the using block still disposes the dialog and skips the
                // import.
                if (LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ImportTemplates) == false)
                {
                    using (FormUpgrade f = new FormUpgrade("The ability to import templates is not available in " +
                        LicenseValidator.Instance + ". Would you like to upgrade?", FeatureType.ImportTemplates))
                    {
                        f.ShowDialog();
                        return;
                    }
                }

                // A true result shows the confirmation; a false result returns with no message.
                bool result = DataUtils.ImportTemplate(m_mainControl.ProgramSettings);
                if (result == true)
                {
                    MessageBox.Show("The template has been imported and will appear in the list of available templates when creating a new calendar.", "Template Imported",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens a fixed web page; any failure to open it is shown in the error dialog.
        /// </summary>
        private void buttonMoreTemplates_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // browse to web page.
                WebUtils.OpenWebPage("http://www.calendar-site.example/Forums/g/topics/f/4/Templates.aspx");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the About dialog with the template and source add-ins and the settings held by the
        /// main control.
        /// </summary>
        private void buttonAbout_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                using (FormAbout f = new FormAbout(m_mainControl.TemplateAddins, m_mainControl.CalendarSourceAddins,
                    m_mainControl.ProgramSettings, AddInType.Excel))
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
                // browse to web page.
                WebUtils.OpenWebPage("http://www.calendar-site.example/Learn-More/Documentation/Quick-Start");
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
                // browse to web page.
                WebUtils.OpenWebPage("http://www.calendar-site.example/Forums");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Shows the options dialog modally, passing the main control's settings and calendar
        /// source add-ins.
        /// </summary>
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

        /// <summary>
        /// Detaches the LicenseActivated handler that Ribbon1_Load attached.
        /// </summary>
        private void PrintableCalRibbon_Close(object sender, EventArgs e)
        {
            Pribedex.PrintableCal.Common.Licensing.LicenseValidator.Instance.LicenseActivated -= new EventHandler(Instance_LicenseActivated);
        }

        /// <summary>
        /// Fires every interval only while the trial timer is enabled; RefreshVisibleButtons
        /// disables it once the trial ends or a license is active.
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
        /// Generates a calendar with no template choice made here; the Quick Calendar tooltip names
        /// the default template title as the one used.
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
        /// Handles every button in the Recent menu; sender is always one of the RibbonButtons built
        /// in RefreshQuickCalendarButton.
        /// </summary>
        private void RecentTemplateButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                RibbonButton b = (RibbonButton)sender;
                // The button label is the template title, stored as the default before generating,
                // so the Quick Calendar tooltip names this template after its next refresh.
                m_mainControl.ProgramSettings.DefaultTemplateTitle = b.Label;
                Globals.ThisAddIn.GenerateCalendar();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Opens a fixed web page; errors go to the error dialog.
        /// </summary>
        private void buttonGetVueMinder_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage("http://www.companion-app.example");
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Shows or hides the add-in's active task pane; only a COMException is handled here, and
        /// any other exception reaches the calling click handler's catch.
        /// </summary>
        private void SetTaskpaneVisible(bool visible)
        {
            try
            {
                Globals.ThisAddIn.ActiveTaskPane.Visible = visible;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // A COM failure here is reported with a restart message rather than the generic
                // error dialog.
                System.Windows.Forms.MessageBox.Show("PrintableCal didn't load properly. This could happen if Excel was opened in Protected View. Please restart Excel and try again.", "PrintableCal");
            }
        }
        #endregion
    }
}
