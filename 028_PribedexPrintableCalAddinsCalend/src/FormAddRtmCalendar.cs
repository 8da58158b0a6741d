/*
 * Lets the user add a Remember The Milk task list as a calendar source by entering its address. A
 * timer polls the clipboard and fills the empty address box with text that contains the site name.
 * The value-changed handler enables OK only while the box contains that name. On OK the address is
 * downloaded to a file, and a display name is read from that file or, failing that, asked of the
 * user with a suggestion cut from the URL. The file is then deleted and the configured source is
 * added to the collection passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource
{
    /// <summary>
    /// Allows the user to manually add a new Remember The Milk task source
    /// </summary>
    public partial class FormAddRtmCalendar : Form
    {
        /// <summary>
        /// Caller-supplied collection that receives the new source on OK; this form never replaces
        /// it after construction.
        /// </summary>
        private ICalendarCollection m_calendars;

        public FormAddRtmCalendar(ICalendarCollection calendars)
        {
            // Must run before the steps are added, because controlInstructions is created here; it
            // also starts the clipboard timer, which the designer enables.
            InitializeComponent();
            m_calendars = calendars;

            //set up control instructions
            controlInstructions.AddStep("Open <a href=\"http://www.rememberthemilk.com\">http://www.rememberthemilk.com</a> in your web browser. Log into your account if needed.", null);
            controlInstructions.AddStep("Click the tab of the task list you'd like to add. To add all tasks, click the <strong>All Tasks</strong> tab.", global::Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource.Properties.Resources.select_task_list);
            controlInstructions.AddStep("On the <strong>List</strong> tab, right-click the <strong>iCalendar (Events)</strong> link.", null);
            controlInstructions.AddStep("Copy the calendar URL by clicking the <strong>Copy link address</strong> command on the popup menu. Depending on your web browser, this command might be named <strong>Copy shortcut</strong> or <strong>Copy Link Location</strong>.", global::Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource.Properties.Resources.copy_address);
            controlInstructions.AddStep("After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.", null);
            controlInstructions.AddStep("The OK button will now be enabled. Click the OK button to add your Remember The Milk task list to PrintableCal's list of available calendar sources.", null);
        } //constructor

        /// <summary>
        /// On timer tick, check the clipboard and paste in the calendar URL if it's there
        /// </summary>
        private void timerClipboardChecker_Tick(object sender, EventArgs e)
        {
            // Only an empty box is filled, so text the user has typed is never overwritten by the
            // clipboard.
            if (Clipboard.ContainsText() && (ultraTextEditorUrl.Text.Length == 0))
            {
                string pastedText = Clipboard.GetText();
                if (pastedText.Contains("rememberthemilk.com"))
                {
                    ultraTextEditorUrl.Text = pastedText;
                    // Stopping the timer after the first match means later clipboard changes never
                    // replace the address, even if the user clears the box.
                    timerClipboardChecker.Enabled = false;
                }
            }
        } //timerClipboardChecker_Tick

        /// <summary>
        /// Enables the OK button only when the text box holds a
        /// Remember The Milk address
        /// </summary>
        private void ultraTextEditor_ValueChanged(object sender, EventArgs e)
        {
            // This is a case-sensitive substring test, so any text containing the site name
            // enables OK, not only a well-formed URL.
            if (ultraTextEditorUrl.Text.Contains("rememberthemilk.com"))
            {
                ultraButtonOK.Enabled = true;
            }
            else
            {
                ultraButtonOK.Enabled = false;
            }
        } //ultraTextEditor_ValueChanged

        /// <summary>
        /// The instructions panel was expanded -- make the form bigger to accomodate
        /// </summary>
        private void controlInstructions_Expanded(object sender, EventArgs e)
        {
            try
            {
                // Fixed pixel heights: 595 with the instructions shown, 186 with them collapsed.
                this.Height = 595;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }            
        } //controlInstructions_Expanded

        /// <summary>
        /// The instructions panel was collapsed -- make the form smaller
        /// </summary>
        private void controlInstructions_Collapsed(object sender, EventArgs e)
        {
            try
            {
                this.Height = 186;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        } //controlInstructions_Collapsed

        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor is reset in the finally block, and also before the error box so
                // the message is not shown under a busy cursor.
                Cursor.Current = Cursors.WaitCursor;
                string id = ultraTextEditorUrl.Text;
                string calendarFile = "";

                //attempt to download the RTM calendar
                RememberTheMilkSource NewCalendar = new RememberTheMilkSource();
                NewCalendar.DataLocation = id;
                NewCalendar.IsAuthenticationRequired = false;
                try
                {
                    // Download returns the path of a local file; on failure the message is shown
                    // and the dialog stays open so the address can be corrected.
                    calendarFile = NewCalendar.Download();
                }
                catch (Exception ex)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("An error occurred while attempting to download the calendar:\n" + ex.Message, "Error Downloading Calendar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //attempt to get the name of the calendar
                string displayName = CalendarSourceICS.GetCalendarNameFromFile(calendarFile);
                // The downloaded file is only needed to read the name, so it is removed before any
                // naming dialog is shown.
                File.Delete(calendarFile);

                //if no name could be found, get it from the URL 
                if (string.IsNullOrEmpty(displayName))
                {
                    // Example: for ".../list/123/work.ics" startIndex points just past the last
                    // slash and the search for ".ics" begins there, giving "work"; without ".ics"
                    // everything after the last slash is used.
                    int startIndex = ultraTextEditorUrl.Text.LastIndexOf("/") + 1;
                    string calendarNameFromUrl = "";
                    if (ultraTextEditorUrl.Text.Contains(".ics"))
                    {
                        int endIndex = ultraTextEditorUrl.Text.IndexOf(".ics", startIndex);
                        calendarNameFromUrl = ultraTextEditorUrl.Text.Substring(startIndex, endIndex - startIndex);
                    }
                    else
                    {
                        calendarNameFromUrl = ultraTextEditorUrl.Text.Substring(startIndex);
                    }

                    //show form for user to give the calendar it's name
                    using (FormNameCalendar form = new FormNameCalendar(NewCalendar, calendarNameFromUrl))
                    {
                        // Cancelling the naming dialog cancels this dialog too, so no source is
                        // added.
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            displayName = form.CalendarName;
                        }
                        else
                        {
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }
                    }
                }

                // CalendarId is set to the same address text that was used as DataLocation for the
                // download.
                NewCalendar.ItemAppearance = DrawUtils.GetRandomAppearance();
                NewCalendar.CalendarId = ultraTextEditorUrl.Text;
                NewCalendar.CalendarName = displayName;
                m_calendars.Add(NewCalendar);
                // Setting DialogResult reports success to the caller of ShowDialog before the form
                // closes.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // Any other failure, including while reading the name or adding to the collection,
                // is reported here and leaves the dialog open.
                FormError.ShowError(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

    } //class FormAddRtmCalendar
} //namespace
