/*
 * Dialog that asks for a calendar name. Its title shows the source's name, and the box starts with
 * a default name. OK is enabled only while the trimmed text is non-empty, and CalendarName returns
 * that trimmed text.
 */
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
	public partial class FormNameCalendar : Form
	{
		public string CalendarName
		{
			get
			{
				return this.ultraTextEditorName.Text.Trim();
			}
		}

		public FormNameCalendar(ICalendarSource source, string defaultName)
		{
			this.InitializeComponent();
			this.Text = "Add Calendar Source - " + source.SourceName;
			this.ultraTextEditorName.Text = defaultName;
		}

		private void ultraTextEditoeName_ValueChanged(object sender, EventArgs e)
		{
			// Input that is only whitespace counts as empty, matching the trim in CalendarName.
			this.ultraButtonOK.Enabled = (this.ultraTextEditorName.Text.Trim().Length > 0);
		}

	}
}
