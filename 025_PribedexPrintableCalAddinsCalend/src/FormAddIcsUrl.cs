/*
 * Modal dialog that turns a typed URL into a configured IcsUrlSource and adds it to the
 * ICalendarCollection passed to the constructor. On load it may prefill the URL from the
 * clipboard. The URL box gates the OK button, and the authentication checkbox shows or hides the
 * credential fields. OK builds the source, downloads the calendar once to read its name, deletes
 * the download, asks for a name when the file gives none, and only then adds the source and closes
 * with DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.IcsUrlSource
{
    public partial class FormAddIcsUrl : Form
    {
        /// <summary>
        /// Collection owned by the caller; this form only adds to it, and only at the end of a
        /// successful OK.
        /// </summary>
        private ICalendarCollection m_calendars;

        public FormAddIcsUrl(ICalendarCollection calendars)
        {
            m_calendars = calendars;
            InitializeComponent();
        }

        /// <summary>
        /// Prefills the URL only when the clipboard text ends exactly with ".ics"; otherwise the
        /// box stays empty and OK stays disabled.
        /// </summary>
        private void FormAddIcsFile_Load(object sender, EventArgs e)
        {
            try
            {
                if (Clipboard.ContainsText())
                {
                    string text = Clipboard.GetText();
                    if (text.EndsWith(".ics"))
                    {
                        this.ultraTextEditorUrl.Text = text;
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The download can block, so the wait cursor is shown; the inner catch and the
                // finally below both restore it.
                Cursor.Current = Cursors.WaitCursor;

                string dataLocation = this.ultraTextEditorUrl.Text;

                string filePath = "";

                var calendarSource = new IcsUrlSource();
                calendarSource.DataLocation = dataLocation;

                if (this.ultraCheckEditorAuthentication.Checked)
                {
                    calendarSource.IsAuthenticationRequired = true;
                    calendarSource.Username = this.ultraTextEditorUsername.Text;

                    // The password is copied one character at a time into a SecureString.
                    // Credentials are read only while the checkbox is ticked, so text left in the
                    // hidden fields is ignored otherwise.
                    System.Security.SecureString password = new System.Security.SecureString();
                    string chars = this.ultraTextEditorPassword.Text;
                    for (int i = 0; i < chars.Length; i++)
                    {
                        char c = chars[i];
                        password.AppendChar(c);
                    }
                    calendarSource.Password = password;
                }
                else
                {
                    calendarSource.IsAuthenticationRequired = false;
                }

                try
                {
                    // A failed download shows its message and returns without closing, so the user
                    // can correct the URL or credentials and press OK again.
                    filePath = calendarSource.Download();
                }
                catch (Exception innerError)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show("An error occurred while attempting to download the calendar:\n"+innerError.Message, "Error Downloading Calendar", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                string calendarName = CalendarSourceICS.GetCalendarNameFromFile(filePath);

                // The downloaded file is only needed to read the calendar name, so it is deleted
                // straight after.
                File.Delete(filePath);

                if (string.IsNullOrEmpty(calendarName))
                {
                    int calendarNameIndex = this.ultraTextEditorUrl.Text.LastIndexOf("/")+1;
                    string defaultCalendarName = "";
                    int calendarNameEndIndex = this.ultraTextEditorUrl.Text.IndexOf(".ics", calendarNameIndex);
                    if (calendarNameEndIndex >= 0)
                    {
                        defaultCalendarName = this.ultraTextEditorUrl.Text.Substring(calendarNameIndex, (calendarNameEndIndex - calendarNameIndex));
                    }
                    else
                    {
                        defaultCalendarName = this.ultraTextEditorUrl.Text.Substring(calendarNameIndex);
                    }

                    using (FormNameCalendar dialog = new FormNameCalendar(calendarSource, defaultCalendarName))
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            calendarName = dialog.CalendarName;
                        }
                        else
                        {
                            // Cancelling the naming dialog cancels this whole form, and nothing is
                            // added to the collection.
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }
                    }
                }
                
                calendarSource.ItemAppearance = DrawUtils.GetRandomAppearance();
                // The URL text also serves as the calendar's identifier.
                calendarSource.CalendarId = this.ultraTextEditorUrl.Text;
                calendarSource.CalendarName = calendarName;

                m_calendars.Add(calendarSource);

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ultraTextEditorUrl_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // OK starts disabled at design time and becomes enabled once the URL box holds at
                // least one character.
                this.ultraButtonOK.Enabled = (this.ultraTextEditorUrl.Text.Length > 0);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraCheckEditorAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The four credential controls start hidden and follow the checkbox state
                // together.
                this.ultraLabelUsername.Visible = this.ultraCheckEditorAuthentication.Checked;
                this.ultraLabelPassword.Visible = this.ultraCheckEditorAuthentication.Checked;
                this.ultraTextEditorUsername.Visible = this.ultraCheckEditorAuthentication.Checked;
                this.ultraTextEditorPassword.Visible = this.ultraCheckEditorAuthentication.Checked;
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }


    }
}
