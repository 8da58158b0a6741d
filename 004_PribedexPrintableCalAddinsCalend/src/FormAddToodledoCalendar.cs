/*
 * Lets the user enter a Toodledo ICS subscription URL and a calendar name, checks that the URL can
 * be downloaded, and then adds a configured ToodledoSource to the supplied calendar collection. A
 * timer that starts enabled polls the clipboard to prefill the URL field. One shared ValueChanged
 * handler enables OK only while both fields are valid, and the instruction panel's expand and
 * collapse events resize the form. The dialog closes with DialogResult.OK only after the download
 * succeeds and the source has been added.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ToodledoSource
{
  /// <summary>
  /// Provides functionality to add a Toodledo account to PrintableCal online calendar
  /// </summary>
  public partial class FormAddToodledoCalendar : Form
  {
    /// <summary>
    /// Collection that receives the new source when OK is clicked; it is not checked for null here.
    /// </summary>
    private ICalendarCollection m_calendars;

    #region Constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    public FormAddToodledoCalendar(ICalendarCollection calendars)
    {
      // Must run first, because controlInstructions is created there and AddStep is called on it
      // below.
      InitializeComponent();

      m_calendars = calendars;

      // add all the instructions
      controlInstructions.AddStep("Open your web browser and log into your Toodledo account at <a href=\"http://www.toodledo.com\">http://www.toodledo.com/</a>.", null);
      controlInstructions.AddStep("Navigate to the <strong>Calendar Syncing</strong> page under <strong>Tools</strong>, or <a href=\"http://www.toodledo.com/tools/sync_ical.php\">click here</a>.", null);
      controlInstructions.AddStep("Make sure the <strong>Enable Calendar Subscriptions</strong> box has a checkmark. If it doesn't, check the box and then click the <strong>Save Changes</strong> button.", Properties.Resources.enable_subscriptions);
      controlInstructions.AddStep("Right-click the URL under <strong>Events</strong>.", null);
      controlInstructions.AddStep("Copy the calendar URL by clicking the <strong>Copy link address</strong> command on the popup menu. Depending on your web browser, this command might be named <strong>Copy shortcut</strong> or <strong>Copy Link Location</strong>.", Properties.Resources.copy_link);
      controlInstructions.AddStep("After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.", null);
      controlInstructions.AddStep("Enter the name for your Toodledo calendar in the field at the top of this window, below the calendar address field.", null);
      controlInstructions.AddStep("The OK button will now be enabled. Click the OK button to add your Toodledo tasks to PrintableCal's list of available calendar sources.", null);
    }

    #endregion

    #region Events

    /// <summary>
    /// Fills the URL field only while it is empty, so text the user typed is never overwritten. The
    /// timer stops after the first matching paste, so later clipboard changes are ignored.
    /// </summary>
    private void timerClipboardChecker_Tick(object sender, EventArgs e)
    {
      if (Clipboard.ContainsText() && ultraTextEditorUrl.Text.Length == 0)
      {
        string text = Clipboard.GetText();

        if (text.Contains("toodledo.com"))
        {
          ultraTextEditorUrl.Text = text;
          timerClipboardChecker.Enabled = false;
        }
      }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Shared by both editors. For example, a valid URL with the name cleared disables OK again,
    /// and retyping a name re-enables it.
    /// </summary>
    private void ultraTextEditor_ValueChanged(object sender, EventArgs e)
    { 
      if (ultraTextEditorUrl.Text.Contains("toodledo.com") && ultraTextEditorCalendarName.Text.Length > 0)
      {
        ultraButtonOK.Enabled = true;
      }
      else
      {
        ultraButtonOK.Enabled = false;
      }
    }

    private void controlInstructions_Expanded(object sender, EventArgs e)
    {
      try
      {
        // Fixed outer form height for the expanded steps; the Collapsed handler restores 244.
        Height = 595;
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    private void controlInstructions_Collapsed(object sender, EventArgs e)
    {
      try
      {
        Height = 244;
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
        Cursor.Current = Cursors.WaitCursor;

        string url = ultraTextEditorUrl.Text;
        string fileLocation = "";

        // The source reads the URL from DataLocation, and authentication is turned off before the
        // download test.
        ToodledoSource toodledo = new ToodledoSource();
          
        toodledo.DataLocation = url;
        toodledo.IsAuthenticationRequired = false;

        // Download the ICS calendar from Toodledo. Check that it downloaded, and doesnt need authentication
        try
        {
          // Returns a local file path. On failure the dialog stays open so the URL can be
          // corrected, and the outer finally still resets the cursor.
          fileLocation = toodledo.Download();
        }
        catch (Exception ex)
        {
          Cursor.Current = Cursors.Default;
          MessageBox.Show("An error occurred while attempting to download the calendar:\n" + ex.Message, 
                  "Error Downloading Calendar", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        // don't leave duplicate calendars around
        System.IO.File.Delete(fileLocation);

        // now add it!
        string calendarName = ultraTextEditorCalendarName.Text;

        //Initialize random directory appearance
        toodledo.ItemAppearance = DrawUtils.GetRandomAppearance();

        // set the toodledo calendar Id
        toodledo.CalendarId = ultraTextEditorUrl.Text;
        // CalendarId holds the same URL text as DataLocation.
        toodledo.CalendarName = calendarName;

        // The source is added before DialogResult is set, so an exception here leaves the dialog
        // open without an OK result.
        m_calendars.Add(toodledo);
        DialogResult = DialogResult.OK;
        Close();
      }
      catch (Exception ex)
      {
        // Any other failure, such as from adding to the collection, is reported here and the
        // dialog stays open.
        FormError.ShowError(ex);
      }
      finally
      {
        // Runs on every path, including the early return after a failed download.
        Cursor.Current = Cursors.Default;
      }
    }

    #endregion
  }
}
