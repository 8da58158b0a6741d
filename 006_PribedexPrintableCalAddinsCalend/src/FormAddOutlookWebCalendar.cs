/*
 * A dialog that takes a published calendar address and a display name, checks the address by
 * downloading it once, and then adds a new OutlookWebSource to the caller's calendar collection. A
 * timer polls the clipboard and fills the empty address box when the copied text contains the
 * expected calendar host, then stops. Both text boxes share one ValueChanged handler, which keeps
 * OK disabled until both fields are valid. Expanding or collapsing the instruction panel resizes
 * the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Addins.CalendarSources.OutlookWebSource.Properties;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookWebSource
{
	public class FormAddOutlookWebCalendar : Form
	{
		/// <summary>
		/// Collection supplied by the caller; the OK handler adds the new source here, so the
		/// caller sees the result after the dialog closes.
		/// </summary>
		ICalendarCollection m_calendars;
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUrl;
		private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
		private Infragistics.Win.Misc.UltraButton ultraButtonOK;
		private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
		private ControlInstructions controlInstructions;
		private Timer timerClipboardChecker;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorCalendarName;
		private Infragistics.Win.Misc.UltraLabel ultraLabelCalendarName;

		public FormAddOutlookWebCalendar(ICalendarCollection calendars)
		{
			InitializeComponent();
			this.m_calendars = calendars;

			controlInstructions.AddStep("Open <a href=\"http://www.outlook.com\">http://www.outlook.com</a> in your web browser. Log into your account if needed.");
			controlInstructions.AddStep("Click the button near the upper-left corner of the Outlook.com webpage.");
			controlInstructions.AddStep("Click the <strong>Calendar</strong> tile.", Resources.instructions_open_calendar_1);
			controlInstructions.AddStep("Click the gear button in the upper-right corner and select <strong>Options</strong> from the drop-down menu.", Resources.instructions_share_calendar_1);
			controlInstructions.AddStep("Click <strong>Publish calendar</strong>, select the desired calendar from the <strong>Select a calendar</strong> drop-down list, and click the <strong>Create</strong> button under <strong>Show availability, titles, and locations</strong>.", Resources.instructions_share_calendar_2);
			controlInstructions.AddStep("Right-click the <strong>ICS</strong> URL and  select <strong>Copy link address</strong> (or equivalent option depending on your web browser) from the popup menu.", Resources.instructions_share_calendar_3);
			controlInstructions.AddStep("After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.");
			controlInstructions.AddStep("Enter the name of your Outlook.com calendar in the field at the top of this window, below the calendar address field.");
			controlInstructions.AddStep("The OK button will now be enabled. Click the OK button to add your Outlook.com calendar to PrintableCal's list of available calendar sources.");
		}

		/// <summary>
		/// Fills the address box only while it is empty, so typed text is never overwritten.
		/// Non-matching clipboard text leaves the timer running. After the first match the timer is
		/// disabled, so later copies are ignored.
		/// </summary>
		private void timerClipboardChecker_Tick(object sender, EventArgs e)
		{
			if (Clipboard.ContainsText() && this.ultraTextEditorUrl.Text.Length == 0)
			{
				string clipText = Clipboard.GetText();
				if (clipText.Contains("calendar.live.com"))
				{
					this.ultraTextEditorUrl.Text = clipText;
					timerClipboardChecker.Enabled = false;
				}
			}
		}
		
		/// <summary>
		/// Example: an address with the host but an empty name leaves OK disabled, and typing a
		/// name enables it. The host test is a case-sensitive Contains.
		/// </summary>
		private void ultraTextEditor_ValueChanged(object sender, EventArgs e)
		{
			if (ultraTextEditorUrl.Text.Contains("calendar.live.com") && ultraTextEditorCalendarName.Text.Length > 0)
				ultraButtonOK.Enabled = true;
			else
				ultraButtonOK.Enabled = false;
		}

		private void controlInstructions_Expanded(object sender, EventArgs e)
		{
			try
			{
				// Fixed pixel heights: 595 when expanded and 244 when collapsed. Any change to the
				// panel's layout needs these values rechecked.
				this.Height = 595;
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
				this.Height = 244;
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
				// The inner catch also restores the cursor before its message box, because its
				// early return skips nothing that would do it first.
				Cursor.Current = Cursors.WaitCursor;
				string url = ultraTextEditorUrl.Text;
				string location = "";
				OutlookWebSource src = new OutlookWebSource();
				src.DataLocation = url;
				src.IsAuthenticationRequired = false;
				try
				{
					// The download serves as the check that the address works. On failure the
					// dialog stays open and nothing is added to the collection.
					location = src.Download();
				}
				catch (Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("An error occurred while attempting to download the calendar:\n" + ex.Message, "Error Downloading Calendar", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// The downloaded copy is only proof that the address responds, so it is removed
				// right away.
				System.IO.File.Delete(location);

				string name = this.ultraTextEditorCalendarName.Text;
				src.ItemAppearance = DrawUtils.GetRandomAppearance();
				// The address text also serves as the source's id.
				src.CalendarId = this.ultraTextEditorUrl.Text;
				src.CalendarName = name;

				this.m_calendars.Add(src);
				// Setting DialogResult lets a ShowDialog caller see OK. The Cancel button sets
				// Cancel through its designer property.
				DialogResult = DialogResult.OK;
				this.Close();
			}
			catch (Exception ex)
			{
				// Other failures, such as one from Add, are reported here and leave the dialog
				// open.
				FormError.ShowError(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		#region Form Boilerplate
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddOutlookWebCalendar));
			this.ultraTextEditorUrl = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
			this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
			this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
			this.timerClipboardChecker = new System.Windows.Forms.Timer();
			this.controlInstructions = new Pribedex.PrintableCal.Common.ControlInstructions();
			this.ultraTextEditorCalendarName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelCalendarName = new Infragistics.Win.Misc.UltraLabel();
			this.SuspendLayout();
			// 
			// ultraTextEditorUrl
			// 
			this.ultraTextEditorUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraTextEditorUrl.Location = new System.Drawing.Point(12, 29);
			this.ultraTextEditorUrl.Name = "ultraTextEditorUrl";
			appearance1.FontData.ItalicAsString = "True";
			appearance1.ForeColor = System.Drawing.Color.DarkGray;
			this.ultraTextEditorUrl.NullTextAppearance = appearance1;
			this.ultraTextEditorUrl.Size = new System.Drawing.Size(632, 21);
			this.ultraTextEditorUrl.TabIndex = 1;
			this.ultraTextEditorUrl.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorUrl.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
			// 
			// ultraLabelInstructions
			// 
			this.ultraLabelInstructions.AutoSize = true;
			this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
			this.ultraLabelInstructions.Name = "ultraLabelInstructions";
			this.ultraLabelInstructions.Size = new System.Drawing.Size(400, 14);
			this.ultraLabelInstructions.TabIndex = 0;
			this.ultraLabelInstructions.Text = "Type or paste the address (URL) of the Outlook.com calendar you\'d like to add:";
			// 
			// ultraButtonOK
			// 
			this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonOK.Enabled = false;
			this.ultraButtonOK.Location = new System.Drawing.Point(468, 167);
			this.ultraButtonOK.Name = "ultraButtonOK";
			this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
			this.ultraButtonOK.TabIndex = 5;
			this.ultraButtonOK.Text = "OK";
			this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
			// 
			// ultraButtonCancel
			// 
			this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonCancel.Location = new System.Drawing.Point(559, 167);
			this.ultraButtonCancel.Name = "ultraButtonCancel";
			this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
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
			this.controlInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.controlInstructions.BackColor = System.Drawing.Color.White;
			this.controlInstructions.Location = new System.Drawing.Point(12, 116);
			this.controlInstructions.Name = "controlInstructions";
			this.controlInstructions.Size = new System.Drawing.Size(632, 45);
			this.controlInstructions.TabIndex = 4;
			this.controlInstructions.Expanded += new System.EventHandler(this.controlInstructions_Expanded);
			this.controlInstructions.Collapsed += new System.EventHandler(this.controlInstructions_Collapsed);
			// 
			// ultraTextEditorCalendarName
			// 
			this.ultraTextEditorCalendarName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraTextEditorCalendarName.Location = new System.Drawing.Point(12, 76);
			this.ultraTextEditorCalendarName.Name = "ultraTextEditorCalendarName";
			appearance3.FontData.ItalicAsString = "True";
			appearance3.ForeColor = System.Drawing.Color.DarkGray;
			this.ultraTextEditorCalendarName.NullTextAppearance = appearance3;
			this.ultraTextEditorCalendarName.Size = new System.Drawing.Size(214, 21);
			this.ultraTextEditorCalendarName.TabIndex = 3;
			this.ultraTextEditorCalendarName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorCalendarName.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
			// 
			// ultraLabelCalendarName
			// 
			this.ultraLabelCalendarName.AutoSize = true;
			this.ultraLabelCalendarName.Location = new System.Drawing.Point(12, 59);
			this.ultraLabelCalendarName.Name = "ultraLabelCalendarName";
			this.ultraLabelCalendarName.Size = new System.Drawing.Size(141, 14);
			this.ultraLabelCalendarName.TabIndex = 2;
			this.ultraLabelCalendarName.Text = "Enter this calendar\'s name:";
			// 
			// FormAddOutlookWebCalendar
			// 
			this.AcceptButton = this.ultraButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(656, 206);
			this.Controls.Add(this.ultraTextEditorCalendarName);
			this.Controls.Add(this.ultraLabelCalendarName);
			this.Controls.Add(this.controlInstructions);
			this.Controls.Add(this.ultraTextEditorUrl);
			this.Controls.Add(this.ultraLabelInstructions);
			this.Controls.Add(this.ultraButtonOK);
			this.Controls.Add(this.ultraButtonCancel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormAddOutlookWebCalendar";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Calendar Source - Outlook.com";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#endregion
	}
}
