/*
 * A Windows Forms dialog that takes an iCloud calendar URL and a display name, checks the URL by
 * downloading it once, and then adds a new iCloud calendar source to the collection given to its
 * constructor. A timer watches the clipboard and fills the empty URL field with copied text that
 * contains "icloud.com", then stops. Both text fields share one change handler, which enables OK
 * only when the URL contains "icloud.com" and the name is not empty. Expanding or collapsing the
 * instructions panel switches the form between two fixed heights.
 */
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using System.IO;
using System.Drawing;

namespace Pribedex.PrintableCal.Addins.CalendarSources.iCloudSource
{
    public class FormAddiCloudCalendar : Form
    {
        /// <summary>
        /// Belongs to the caller; the OK handler adds the new source to it, so the caller sees the
        /// addition without any value being returned.
        /// </summary>
        ICalendarCollection m_calendars;
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUrl;
        private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
        private Infragistics.Win.Misc.UltraButton ultraButtonOK;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private ControlInstructions controlInstructions;
        private System.Windows.Forms.Timer timerClipboardChecker;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorCalendarName;
        private Infragistics.Win.Misc.UltraLabel ultraLabelCalendarName;
        
        /// <summary>
        /// InitializeComponent has to run first because it creates controlInstructions; the AddStep
        /// calls below would fail on a null field without it.
        /// </summary>
        public FormAddiCloudCalendar(ICalendarCollection calendars)
        {
            InitializeComponent();

            this.m_calendars = calendars;

            controlInstructions.AddStep("Open <a href=\"https://www.icloud.com/#calendar\">https://www.icloud.com/#calendar</a>.", null);
            controlInstructions.AddStep("Click the <strong>Calendar Sharing Info</strong> button located to the right of the name of the calendar you'd like to add.", Properties.Resources.share_calendar);
            controlInstructions.AddStep("Ensure the <strong>Public Calendar</strong> box is checked. This will enable PrintableCal to access the calendar URL.", Properties.Resources.public_calendar);
            controlInstructions.AddStep("Highlight the provided URL. It should span several lines, so make sure the entire URL is selected.", null);
            controlInstructions.AddStep("Right-click the URL text and select <strong>Copy</strong> from the popup menu.", Properties.Resources.copy_url);
            controlInstructions.AddStep("After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.", null);
            controlInstructions.AddStep("Enter the name of your iCloud calendar in the field at the top of this window, below the calendar address field.", null);
            controlInstructions.AddStep("The OK button will now be enabled. Click the OK button to add your iCloud calendar to PrintableCal's list of available calendar sources.", null);
        }
        
        /// <summary>
        /// Fills the field only when it is empty, so text the user typed is never overwritten. The
        /// timer is switched off only after a match, so clipboard text without "icloud.com" leaves
        /// it polling.
        /// </summary>
        private void timerClipboardChecker_Tick(object sender, System.EventArgs e)
        {
            // If copied text is on clipboard, copy to address field.
            if (Clipboard.ContainsText() && ultraTextEditorUrl.Text.Length == 0)
            {
                string text = Clipboard.GetText();

                // Contains is case-sensitive, so copied text that spells the host as "iCloud.com"
                // is ignored.
                if (text.Contains("icloud.com"))
                {
                    ultraTextEditorUrl.Text = text;
                    timerClipboardChecker.Enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Example: a URL containing "icloud.com" with an empty name keeps OK disabled; typing one
        /// character of a name enables it.
        /// </summary>
        private void ultraTextEditor_ValueChanged(object sender, System.EventArgs e)
        {
            // If user has typed something that includes icloud.com within the
            // URL field and a calendar name, enable the OK button.
            if ((ultraTextEditorUrl.Text.Contains("icloud.com")) && (ultraTextEditorCalendarName.Text.Length > 0))
            {
                ultraButtonOK.Enabled = true;
            }
            else
            {
                ultraButtonOK.Enabled = false;
            }
        }
        
        #region Click events

        private void controlInstructions_Expanded(object sender, System.EventArgs e)
        {
            try
            {
                // The two heights are fixed pixel values for the whole form, 595 when the steps
                // are shown and 244 when they are hidden.
                this.Height = 595;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void controlInstructions_Collapsed(object sender, System.EventArgs e)
        {
            try
            {
                this.Height = 244;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        
        private void ultraButtonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                string calendarAddress = ultraTextEditorUrl.Text;
                string localFile = "";
                iCloudCalendarSource source = new iCloudCalendarSource();
                
                source.DataLocation = calendarAddress;
                // No credentials are set, so the download below works only for a calendar that is
                // shared publicly.
                source.IsAuthenticationRequired = false;

                // The download is only a check that the address works; nothing is read from the
                // file.
                try
                {
                    // Check to see if the calendar address is valid by downloading it.
                    // We can immediately discard the downloaded file.
                    localFile = source.Download();
                }
                catch (Exception ex)
                {
                    // The cursor is reset before the message box is shown, and the return skips
                    // adding the source. The outer finally still runs.
                    Cursor.Current = Cursors.Default;

                    MessageBox.Show("An error occurred while attempting to download the calendar:\n" + ex.Message,
                        "Error Downloading Calendar",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    
                    return;
                }

                // This line is reached only after a successful download, so localFile holds the
                // path returned by Download.
                File.Delete(localFile);

                string friendlyName = ultraTextEditorCalendarName.Text;
                source.ItemAppearance = DrawUtils.GetRandomAppearance();
                // The calendar ID and the data location both come from the URL editor's text.
                source.CalendarId = ultraTextEditorUrl.Text;
                source.CalendarName = friendlyName;
                
                m_calendars.Add(source);

                // Setting DialogResult to OK tells a ShowDialog caller that a source was added.
                // Cancel returns Cancel through the button's own DialogResult.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // A failure after the download, such as in File.Delete or Add, is reported here,
                // and the dialog stays open.
                FormError.ShowError(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        
        #endregion

        /// <summary>
        /// The timer was created inside components, so disposing the container disposes the timer
        /// too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK starts disabled and is also the AcceptButton, so Enter has an effect only after the
        /// change handler enables it. The clipboard timer starts enabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearanceUrlNullText = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceNameNullText = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddiCloudCalendar));
            this.ultraTextEditorUrl = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.timerClipboardChecker = new System.Windows.Forms.Timer(this.components);
            this.controlInstructions = new ControlInstructions();
            this.ultraTextEditorCalendarName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraLabelCalendarName = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendarName)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraTextEditorUrl
            // 
            this.ultraTextEditorUrl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ultraTextEditorUrl.Location = new Point(12, 29);
            this.ultraTextEditorUrl.Name = "ultraTextEditorUrl";
            appearanceUrlNullText.FontData.ItalicAsString = "True";
            appearanceUrlNullText.ForeColor = Color.DarkGray;
            this.ultraTextEditorUrl.NullTextAppearance = appearanceUrlNullText;
            this.ultraTextEditorUrl.Size = new Size(632, 21);
            this.ultraTextEditorUrl.TabIndex = 1;
            this.ultraTextEditorUrl.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ultraTextEditorUrl.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
            // 
            // ultraLabelInstructions
            // 
            this.ultraLabelInstructions.AutoSize = true;
            this.ultraLabelInstructions.Location = new Point(12, 12);
            this.ultraLabelInstructions.Name = "ultraLabelInstructions";
            this.ultraLabelInstructions.Size = new Size(369, 14);
            this.ultraLabelInstructions.TabIndex = 0;
            this.ultraLabelInstructions.Text = "Type or paste the address (URL) of the iCloud calendar you'd like to add:";
            // 
            // ultraButtonOK
            // 
            this.ultraButtonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ultraButtonOK.Enabled = false;
            this.ultraButtonOK.Location = new Point(468, 167);
            this.ultraButtonOK.Name = "ultraButtonOK";
            this.ultraButtonOK.Size = new Size(85, 27);
            this.ultraButtonOK.TabIndex = 5;
            this.ultraButtonOK.Text = "OK";
            this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
            // 
            // ultraButtonCancel
            // 
            this.ultraButtonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ultraButtonCancel.DialogResult = DialogResult.Cancel;
            this.ultraButtonCancel.Location = new Point(559, 167);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Size = new Size(85, 27);
            this.ultraButtonCancel.TabIndex = 6;
            this.ultraButtonCancel.Text = "Cancel";
            // 
            // timerClipboardChecker
            // 
            this.timerClipboardChecker.Enabled = true;
            this.timerClipboardChecker.Tick += new System.EventHandler(this.timerClipboardChecker_Tick);
            // 
            // controlInstructions
            // 
            this.controlInstructions.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.controlInstructions.BackColor = Color.White;
            this.controlInstructions.Location = new Point(12, 116);
            this.controlInstructions.Name = "controlInstructions";
            this.controlInstructions.Size = new Size(632, 45);
            this.controlInstructions.TabIndex = 4;
            this.controlInstructions.Expanded += new System.EventHandler(this.controlInstructions_Expanded);
            this.controlInstructions.Collapsed += new System.EventHandler(this.controlInstructions_Collapsed);
            // 
            // ultraTextEditorCalendarName
            // 
            this.ultraTextEditorCalendarName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ultraTextEditorCalendarName.Location = new Point(12, 76);
            this.ultraTextEditorCalendarName.Name = "ultraTextEditorCalendarName";
            appearanceNameNullText.FontData.ItalicAsString = "True";
            appearanceNameNullText.ForeColor = Color.DarkGray;
            this.ultraTextEditorCalendarName.NullTextAppearance = appearanceNameNullText;
            this.ultraTextEditorCalendarName.Size = new Size(214, 21);
            this.ultraTextEditorCalendarName.TabIndex = 3;
            this.ultraTextEditorCalendarName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ultraTextEditorCalendarName.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
            // 
            // ultraLabelCalendarName
            // 
            this.ultraLabelCalendarName.AutoSize = true;
            this.ultraLabelCalendarName.Location = new Point(12, 59);
            this.ultraLabelCalendarName.Name = "ultraLabelCalendarName";
            this.ultraLabelCalendarName.Size = new Size(141, 14);
            this.ultraLabelCalendarName.TabIndex = 2;
            this.ultraLabelCalendarName.Text = "Enter this calendar's name:";
            // 
            // FormAddiCloudCalendar
            // 
            this.AcceptButton = this.ultraButtonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(656, 206);
            this.Controls.Add(this.ultraTextEditorCalendarName);
            this.Controls.Add(this.ultraLabelCalendarName);
            this.Controls.Add(this.controlInstructions);
            this.Controls.Add(this.ultraTextEditorUrl);
            this.Controls.Add(this.ultraLabelInstructions);
            this.Controls.Add(this.ultraButtonOK);
            this.Controls.Add(this.ultraButtonCancel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAddiCloudCalendar";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add Calendar Source - iCloud";
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendarName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
