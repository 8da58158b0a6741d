/*
 * A WinForms user control that edits one calendar source: its name, the prefix put before each
 * item, the item font, size, style, alignment and three colors. Setting Calendar loads the
 * source's values into the editors and links the three color drop-down buttons to their popup
 * pickers. Each editor's event handler then writes its value straight back into the source or its
 * ItemAppearance and calls RefreshPreview to redraw a sample item label. NameChanged is raised on
 * a rename, and ColorChanged is raised after a color change once loading is done. Each handler
 * writes through m_calendarSource, so Calendar must be set before the editors are used; an
 * exception there is shown through FormError.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.UI.Controls
{
	public class ControlCalendarSettings : UserControl
	{
		/// <summary>
		/// The source under edit. The handlers change it in place, so there is no separate apply or
		/// cancel step.
		/// </summary>
		private ICalendarSource m_calendarSource;
		/// <summary>
		/// Kept false while the Calendar setter fills the editors, so pickers firing in response to
		/// those assignments don't raise ColorChanged. Other handlers don't check it and write the
		/// same loaded values back into the source.
		/// </summary>
		private bool m_initialized;

		private System.ComponentModel.IContainer components;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxPreview;
		private Infragistics.Win.Misc.UltraLabel ultraLabelPreview;
		private Infragistics.Win.Misc.UltraLabel ultraLabelStyle;
		private Infragistics.Win.Misc.UltraDropDownButton ultraDropDownButtonBackgroundColor;
		private Infragistics.Win.Misc.UltraLabel ultraLabelFont;
		private Infragistics.Win.Misc.UltraLabel ultraLabelColors;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorLeft;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorCenter;
		private Infragistics.Win.UltraWinEditors.UltraFontNameEditor ultraFontNameEditor;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorRight;
		private ControlComboEditor ultraComboEditorFontSize;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorBold;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorUnderline;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorItalic;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorOptionalPrefix;
		private Infragistics.Win.Misc.UltraLabel ultraLabelOptionalPrefix;
		private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxMain;
		private ControlColorPicker controlColorPickerText;
		private ControlColorPicker controlColorPickerBackground;
		private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainerTextColor;
		private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainerBackgroundColor;
		private Infragistics.Win.Misc.UltraDropDownButton ultraDropDownButtonBorderColor;
		private ControlColorPicker controlColorPickerBorder;
		private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainerBorderColor;
		private TableLayoutPanel tableLayoutPanel;
		private Panel panel4;
		private Panel panel3;
		private Panel panel2;
		private Panel panel1;
		private Panel panelBottom;
		private Panel panelRight;
		private Panel panelLeft;
		private Panel panelTop;
		private Panel panel5;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorCalendarName;
		private Infragistics.Win.Misc.UltraLabel ultraLabelCalendarName;
		private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager;
		private Infragistics.Win.Misc.UltraDropDownButton ultraDropDownButtonTextColor;
		private ControlColorPicker controlColorPickerBackgroundTimed;
		private ControlColorPicker controlColorPickerBorderTimed;
		private ControlColorPicker controlColorPickerTextTimed;

		/// <summary>
		/// Assigning loads the editors from the source. A null value only toggles m_initialized and
		/// leaves the editors showing whatever was there before.
		/// </summary>
		public ICalendarSource Calendar
		{
			get
			{
				return m_calendarSource;
			}
			set
			{
				// Cleared before any editor is touched, because the assignments below can raise
				// picker events that would otherwise report ColorChanged.
				m_initialized = false;
				m_calendarSource = value;

				if (m_calendarSource != null)
				{
					ultraGroupBoxMain.Text = "Calendar Settings - " + m_calendarSource.CalendarName;

					// Each button gets its popup container and a draw filter built around the
					// matching picker. This is redone on every assignment.
					ultraDropDownButtonBackgroundColor.PopupItem = ultraPopupControlContainerBackgroundColor;
					ultraDropDownButtonBackgroundColor.DrawFilter = new ColorPickerDrawFilter(controlColorPickerBackground);

					ultraDropDownButtonBorderColor.PopupItem = ultraPopupControlContainerBorderColor;
					ultraDropDownButtonBorderColor.DrawFilter = new ColorPickerDrawFilter(controlColorPickerBorder);

					ultraDropDownButtonTextColor.PopupItem = ultraPopupControlContainerTextColor;
					ultraDropDownButtonTextColor.DrawFilter = new ColorPickerDrawFilter(controlColorPickerText);

					ultraTextEditorCalendarName.Text = m_calendarSource.CalendarName;
					ultraTextEditorOptionalPrefix.Text = m_calendarSource.ItemPrefix;

					// Defaults are written back into the source itself, not only into the editors:
					// an empty font name becomes Calibri, and any size below 1 (for example 0)
					// becomes 9.
					if (string.IsNullOrEmpty(m_calendarSource.ItemAppearance.FontName))
						m_calendarSource.ItemAppearance.FontName = "Calibri";

					if (m_calendarSource.ItemAppearance.FontSize < 1)
						m_calendarSource.ItemAppearance.FontSize = 9;

					ultraFontNameEditor.Text = m_calendarSource.ItemAppearance.FontName;
					ultraComboEditorFontSize.Text = m_calendarSource.ItemAppearance.FontSize.ToString();

					ultraCheckEditorBold.Checked = m_calendarSource.ItemAppearance.IsBold;
					ultraCheckEditorItalic.Checked = m_calendarSource.ItemAppearance.IsItalic;
					ultraCheckEditorUnderline.Checked = m_calendarSource.ItemAppearance.IsUnderline;

					// Checking one alignment button runs its CheckedChanged handler, which
					// unchecks the other two. Any value outside the three named cases falls back
					// to Left.
					switch (m_calendarSource.ItemAppearance.HorizontalAlignment)
					{
						case Interfaces.HorizontalAlignment.Left:
							ultraCheckEditorLeft.Checked = true;
							break;

						case Interfaces.HorizontalAlignment.Center:
							ultraCheckEditorCenter.Checked = true;
							break;

						case Interfaces.HorizontalAlignment.Right:
							ultraCheckEditorRight.Checked = true;
							break;

						default:
							ultraCheckEditorLeft.Checked = true;
							break;
					}

					controlColorPickerBackground.SelectedColor = m_calendarSource.ItemAppearance.BackgroundColor;
					controlColorPickerBorder.SelectedColor = m_calendarSource.ItemAppearance.BorderColor;
					controlColorPickerText.SelectedColor = m_calendarSource.ItemAppearance.ForeColor;

					// If the combo holds no value after its text was set, the text is forced to
					// "9".
					if (ultraComboEditorFontSize.Value == null)
						ultraComboEditorFontSize.Text = "9";

					// Called even when no editor event fired, so the preview always matches the
					// newly loaded source.
					RefreshPreview();
				}
				m_initialized = true;
			}
		}

		public ControlCalendarSettings()
		{
			InitializeComponent();
		}

		public event EventHandler NameChanged;
		public event EventHandler ColorChanged;

		/// <summary>
		/// Background and border pickers are each given the other as a partner. The text picker
		/// gets none.
		/// </summary>
		public void Initialize(ProgramSettings settings)
		{
			controlColorPickerBackground.Initialize(settings, controlColorPickerBorder, true);
			controlColorPickerBorder.Initialize(settings, controlColorPickerBackground, false);
			controlColorPickerText.Initialize(settings, null, true);
		}

		/// <summary>
		/// Builds the sample text from today at 10:00 in the current culture's short time format,
		/// the prefix if non-empty, and a fixed title. With prefix "Work" this gives something like
		/// "10:00 AM Work Example Meeting". Font and colors are then copied from the editors, not
		/// from the source.
		/// </summary>
		private void RefreshPreview()
		{
			string text = "";
			DateTime sampleTime = DateTime.Today.AddHours(10);
			text += sampleTime.ToShortTimeString() + " ";

			if (ultraTextEditorOptionalPrefix.Text.Length > 0)
				text += ultraTextEditorOptionalPrefix.Text + " ";

			text += "Example Meeting";
			ultraLabelPreview.Text = text;

			ultraLabelPreview.Appearance.FontData.Name = ultraFontNameEditor.Text;
			float fontSize = 11f;
			// The text is parsed as a float here, so "9.5" previews at 9.5 points. Text that can't
			// be parsed previews at 11.
			if (float.TryParse(ultraComboEditorFontSize.Text, out fontSize))
				ultraLabelPreview.Appearance.FontData.SizeInPoints = fontSize;
			else
				ultraLabelPreview.Appearance.FontData.SizeInPoints = 11f;

			ultraLabelPreview.Appearance.FontData.Bold = ultraCheckEditorBold.Checked ? Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
			ultraLabelPreview.Appearance.FontData.Italic = ultraCheckEditorItalic.Checked ? Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;
			ultraLabelPreview.Appearance.FontData.Underline = ultraCheckEditorUnderline.Checked ? Infragistics.Win.DefaultableBoolean.True : Infragistics.Win.DefaultableBoolean.False;

			// Center takes precedence over Right, and Left is used when neither is checked,
			// including when no button is checked at all.
			if (ultraCheckEditorCenter.Checked)
				ultraLabelPreview.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
			else if (ultraCheckEditorRight.Checked)
				ultraLabelPreview.Appearance.TextHAlign = Infragistics.Win.HAlign.Right;
			else
				ultraLabelPreview.Appearance.TextHAlign = Infragistics.Win.HAlign.Left;

			ultraLabelPreview.Appearance.BackColor = controlColorPickerBackground.SelectedColor;
			ultraLabelPreview.Appearance.BorderColor = controlColorPickerBorder.SelectedColor;
			ultraLabelPreview.Appearance.ForeColor = controlColorPickerText.SelectedColor;
		}

		private void ultraTextEditorCalendarName_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// An empty box is ignored, so the stored name never becomes empty. NameChanged
				// fires only when the text really differs from the stored name, and it passes null
				// event args.
				if (ultraTextEditorCalendarName.Text.Length > 0 && m_calendarSource.CalendarName != ultraTextEditorCalendarName.Text)
				{
					m_calendarSource.CalendarName = ultraTextEditorCalendarName.Text;
					ultraGroupBoxMain.Text = "Calendar Settings - " + ultraTextEditorCalendarName.Text;

					if (NameChanged != null)
						NameChanged(this, null);
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraTextEditorOptionalPrefix_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemPrefix = ultraTextEditorOptionalPrefix.Text;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraFontNameEditor_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.FontName = ultraFontNameEditor.Text;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// The stored size is parsed as an int, so "9.5" and "abc" both store 9. The preview still
		/// shows 9.5 for the first and 11 for the second.
		/// </summary>
		private void ultraComboEditorFontSize_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				int fontSize = 9;
				
				if (!int.TryParse(ultraComboEditorFontSize.Text, out fontSize))
					fontSize = 9;
				m_calendarSource.ItemAppearance.FontSize = fontSize;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorBold_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.IsBold = ultraCheckEditorBold.Checked;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorItalic_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.IsItalic = ultraCheckEditorItalic.Checked;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorUnderline_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.IsUnderline = ultraCheckEditorUnderline.Checked;
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// The three alignment handlers keep the buttons mutually exclusive. Unchecking the checked
		/// button only refreshes the preview, so the stored alignment stays the last one chosen.
		/// </summary>
		private void ultraCheckEditorLeft_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ultraCheckEditorLeft.Checked)
				{
					m_calendarSource.ItemAppearance.HorizontalAlignment = Interfaces.HorizontalAlignment.Left;
					ultraCheckEditorCenter.Checked = false;
					ultraCheckEditorRight.Checked = false;
				}
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorCenter_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ultraCheckEditorCenter.Checked)
				{
					m_calendarSource.ItemAppearance.HorizontalAlignment = Interfaces.HorizontalAlignment.Center;
					ultraCheckEditorLeft.Checked = false;
					ultraCheckEditorRight.Checked = false;
				}
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorRight_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (ultraCheckEditorRight.Checked)
				{
					m_calendarSource.ItemAppearance.HorizontalAlignment = Interfaces.HorizontalAlignment.Right;
					ultraCheckEditorLeft.Checked = false;
					ultraCheckEditorCenter.Checked = false;
				}
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// A committed pick stores the color, closes the drop-down, refreshes the preview and, once
		/// loading is finished, raises ColorChanged.
		/// </summary>
		private void controlColorPickerBackground_ColorSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.BackgroundColor = controlColorPickerBackground.SelectedColor;
				ultraDropDownButtonBackgroundColor.CloseUp();
				RefreshPreview();
				if (m_initialized && ColorChanged != null)
					ColorChanged(this, null);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void controlColorPickerText_ColorSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.ForeColor = controlColorPickerText.SelectedColor;
				ultraDropDownButtonTextColor.CloseUp();
				RefreshPreview();
				if (m_initialized && ColorChanged != null)
					ColorChanged(this, null);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void controlColorPickerBorder_ColorSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.BorderColor = controlColorPickerBorder.SelectedColor;
				ultraDropDownButtonBorderColor.CloseUp();
				RefreshPreview();
				if (m_initialized && ColorChanged != null)
					ColorChanged(this, null);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// Live preview of a background color with an automatic contrast rule. If both background
		/// and text have HSL lightness below 0.55, the text becomes white; if both are above 0.55,
		/// it becomes black. For example, navy (0,0,128) has lightness about 0.25, so black text
		/// would turn white. A lightness of exactly 0.55 on either color changes nothing.
		/// </summary>
		private void controlColorPickerBackground_PreviewSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.BackgroundColor = controlColorPickerBackground.SelectedColor;
				if (RGBHSL.RGB_to_HSL(controlColorPickerBackground.SelectedColor).L < 0.55 &&
					RGBHSL.RGB_to_HSL(controlColorPickerText.SelectedColor).L < 0.55)
				{
					controlColorPickerText.SelectedColor = Color.White;
					m_calendarSource.ItemAppearance.ForeColor = Color.White;
					// The text button is redrawn because its picker's color changed without going
					// through that picker's own events.
					ultraDropDownButtonTextColor.Refresh();
				}
				else if (RGBHSL.RGB_to_HSL(controlColorPickerBackground.SelectedColor).L > 0.55 &&
					RGBHSL.RGB_to_HSL(controlColorPickerText.SelectedColor).L > 0.55)
				{
					controlColorPickerText.SelectedColor = Color.Black;
					m_calendarSource.ItemAppearance.ForeColor = Color.Black;
					ultraDropDownButtonTextColor.Refresh();
				}
				// Both background and border buttons are redrawn after a change to either color,
				// as the border preview handler also does.
				ultraDropDownButtonBackgroundColor.Refresh();
				ultraDropDownButtonBorderColor.Refresh();
				RefreshPreview();
				if (m_initialized && ColorChanged != null)
					ColorChanged(this, null);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// Text and border previews update the source and the preview but never raise ColorChanged.
		/// Only the background preview and committed picks do.
		/// </summary>
		private void controlColorPickerText_PreviewSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.ForeColor = controlColorPickerText.SelectedColor;
				ultraDropDownButtonTextColor.Refresh();
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void controlColorPickerBorder_PreviewSelected(object sender, EventArgs e)
		{
			try
			{
				m_calendarSource.ItemAppearance.BorderColor = controlColorPickerBorder.SelectedColor;
				ultraDropDownButtonBackgroundColor.Refresh();
				ultraDropDownButtonBorderColor.Refresh();
				RefreshPreview();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}
		private void ControlCalendarSettings_Resize(object sender, EventArgs e)
		{
			try
			{
				// Sets the preview label to half the group width less 4 pixels; at the designer
				// width of 269 that is 134 - 4 = 130.
				ultraLabelPreview.Width = (ultraGroupBoxPreview.Width / 2) - 4;
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

        private void controlColorPickerBackgroundTimed_ColorSelected(object sender, EventArgs e)
        {

        }

        private void controlColorPickerBorderTimed_ColorSelected(object sender, EventArgs e)
        {

        }

        private void controlColorPickerTextTimed_ColorSelected(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// The components container owns the tooltip manager and the three popup containers, since
		/// they were created with it. Disposing it releases them before the base class disposes the
		/// child controls.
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
		/// Builds the layout: a main group box holding a five-row table (name, prefix, font and
		/// size, style and alignment buttons, color buttons), a docked preview strip and spacer
		/// panels. Six color pickers are added to this control but hidden. The text, background and
		/// border pickers are shown only through their popup containers, while the three Timed
		/// pickers have no container attached. All editor event handlers are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The border color for items belonging to this calendar source.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The background fill color for items belonging to this calendar source.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem13 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem14 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem15 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo3 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("The text color for items belonging to this calendar source.", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
			this.ultraGroupBoxPreview = new Infragistics.Win.Misc.UltraGroupBox();
			this.ultraLabelPreview = new Infragistics.Win.Misc.UltraLabel();
			this.ultraDropDownButtonBorderColor = new Infragistics.Win.Misc.UltraDropDownButton();
			this.ultraLabelStyle = new Infragistics.Win.Misc.UltraLabel();
			this.ultraDropDownButtonBackgroundColor = new Infragistics.Win.Misc.UltraDropDownButton();
			this.ultraLabelFont = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabelColors = new Infragistics.Win.Misc.UltraLabel();
			this.ultraCheckEditorLeft = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraCheckEditorCenter = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraFontNameEditor = new Infragistics.Win.UltraWinEditors.UltraFontNameEditor();
			this.ultraCheckEditorRight = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraCheckEditorBold = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraCheckEditorUnderline = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraCheckEditorItalic = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraTextEditorOptionalPrefix = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelOptionalPrefix = new Infragistics.Win.Misc.UltraLabel();
			this.ultraGroupBoxMain = new Infragistics.Win.Misc.UltraGroupBox();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.ultraLabelCalendarName = new Infragistics.Win.Misc.UltraLabel();
			this.panel2 = new Panel();
			this.panel3 = new Panel();
			this.panel1 = new Panel();
			this.ultraComboEditorFontSize = new ControlComboEditor();
			this.panel4 = new Panel();
			this.ultraDropDownButtonTextColor = new Infragistics.Win.Misc.UltraDropDownButton();
			this.ultraTextEditorCalendarName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.panel5 = new Panel();
			this.panelBottom = new Panel();
			this.panelRight = new Panel();
			this.panelLeft = new Panel();
			this.panelTop = new Panel();
			this.ultraToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
			this.controlColorPickerText = new ControlColorPicker();
			this.controlColorPickerBackground = new ControlColorPicker();
			this.controlColorPickerBorder = new ControlColorPicker();
			this.controlColorPickerBackgroundTimed = new ControlColorPicker();
			this.controlColorPickerBorderTimed = new ControlColorPicker();
			this.controlColorPickerTextTimed = new ControlColorPicker();
			this.ultraPopupControlContainerTextColor = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
			this.ultraPopupControlContainerBackgroundColor = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
			this.ultraPopupControlContainerBorderColor = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxPreview)).BeginInit();
			this.ultraGroupBoxPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorCenter)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraFontNameEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorBold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUnderline)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorItalic)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorOptionalPrefix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxMain)).BeginInit();
			this.ultraGroupBoxMain.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraComboEditorFontSize)).BeginInit();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendarName)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraGroupBoxPreview
			// 
			this.ultraGroupBoxPreview.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.None;
			this.ultraGroupBoxPreview.Controls.Add(this.ultraLabelPreview);
			this.ultraGroupBoxPreview.Dock = DockStyle.Bottom;
			this.ultraGroupBoxPreview.Location = new Point(7, 180);
			this.ultraGroupBoxPreview.Name = "ultraGroupBoxPreview";
			this.ultraGroupBoxPreview.Size = new Size(269, 34);
			this.ultraGroupBoxPreview.TabIndex = 5;
			// 
			// ultraLabelPreview
			// 
			appearance1.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			appearance1.TextHAlignAsString = "Left";
			appearance1.TextVAlignAsString = "Middle";
			this.ultraLabelPreview.Appearance = appearance1;
			this.ultraLabelPreview.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ultraLabelPreview.Dock = DockStyle.Fill;
			this.ultraLabelPreview.Location = new Point(0, 0);
			this.ultraLabelPreview.Name = "ultraLabelPreview";
			this.ultraLabelPreview.Padding = new Size(4, 4);
			this.ultraLabelPreview.Size = new Size(269, 34);
			this.ultraLabelPreview.TabIndex = 0;
			this.ultraLabelPreview.Text = "All Day Preview";
			this.ultraLabelPreview.UseAppStyling = false;
			// 
			// ultraDropDownButtonBorderColor
			// 
			appearance2.Image = Properties.Resources.no_fill;
			appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
			this.ultraDropDownButtonBorderColor.Appearance = appearance2;
			this.ultraDropDownButtonBorderColor.Dock = DockStyle.Left;
			this.ultraDropDownButtonBorderColor.Location = new Point(49, 0);
			this.ultraDropDownButtonBorderColor.Name = "ultraDropDownButtonBorderColor";
			this.ultraDropDownButtonBorderColor.Size = new Size(49, 24);
			this.ultraDropDownButtonBorderColor.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
			this.ultraDropDownButtonBorderColor.TabIndex = 1;
			ultraToolTipInfo1.ToolTipText = "The border color for items belonging to this calendar source.";
			this.ultraToolTipManager.SetUltraToolTip(this.ultraDropDownButtonBorderColor, ultraToolTipInfo1);
			// 
			// ultraLabelStyle
			// 
			appearance3.BackColor = Color.Transparent;
			this.ultraLabelStyle.Appearance = appearance3;
			this.ultraLabelStyle.AutoSize = true;
			this.ultraLabelStyle.Location = new Point(3, 93);
			this.ultraLabelStyle.Name = "ultraLabelStyle";
			this.ultraLabelStyle.Padding = new Size(0, 4);
			this.ultraLabelStyle.Size = new Size(67, 22);
			this.ultraLabelStyle.TabIndex = 5;
			this.ultraLabelStyle.Text = "Style / Align:";
			// 
			// ultraDropDownButtonBackgroundColor
			// 
			appearance4.Image = Properties.Resources.no_fill;
			appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
			this.ultraDropDownButtonBackgroundColor.Appearance = appearance4;
			this.ultraDropDownButtonBackgroundColor.Dock = DockStyle.Left;
			this.ultraDropDownButtonBackgroundColor.Location = new Point(0, 0);
			this.ultraDropDownButtonBackgroundColor.Name = "ultraDropDownButtonBackgroundColor";
			this.ultraDropDownButtonBackgroundColor.Size = new Size(49, 24);
			this.ultraDropDownButtonBackgroundColor.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
			this.ultraDropDownButtonBackgroundColor.TabIndex = 0;
			ultraToolTipInfo2.ToolTipText = "The background fill color for items belonging to this calendar source.";
			this.ultraToolTipManager.SetUltraToolTip(this.ultraDropDownButtonBackgroundColor, ultraToolTipInfo2);
			// 
			// ultraLabelFont
			// 
			appearance5.BackColor = Color.Transparent;
			this.ultraLabelFont.Appearance = appearance5;
			this.ultraLabelFont.AutoSize = true;
			this.ultraLabelFont.Location = new Point(3, 63);
			this.ultraLabelFont.Name = "ultraLabelFont";
			this.ultraLabelFont.Padding = new Size(0, 4);
			this.ultraLabelFont.Size = new Size(61, 22);
			this.ultraLabelFont.TabIndex = 4;
			this.ultraLabelFont.Text = "Font / Size:";
			// 
			// ultraLabelColors
			// 
			appearance6.BackColor = Color.Transparent;
			this.ultraLabelColors.Appearance = appearance6;
			this.ultraLabelColors.AutoSize = true;
			this.ultraLabelColors.Location = new Point(3, 123);
			this.ultraLabelColors.Name = "ultraLabelColors";
			this.ultraLabelColors.Padding = new Size(0, 4);
			this.ultraLabelColors.Size = new Size(40, 22);
			this.ultraLabelColors.TabIndex = 7;
			this.ultraLabelColors.Text = "Colors:";
			// 
			// ultraCheckEditorLeft
			// 
			appearance7.Image = Properties.Resources.lines_Text_left_justify_16xMD;
			appearance7.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance7.ImageVAlign = Infragistics.Win.VAlign.Middle;
			appearance7.TextHAlignAsString = "Center";
			this.ultraCheckEditorLeft.Appearance = appearance7;
			this.ultraCheckEditorLeft.Checked = true;
			this.ultraCheckEditorLeft.CheckState = CheckState.Checked;
			this.ultraCheckEditorLeft.Dock = DockStyle.Left;
			this.ultraCheckEditorLeft.Location = new Point(91, 0);
			this.ultraCheckEditorLeft.Name = "ultraCheckEditorLeft";
			this.ultraCheckEditorLeft.Size = new Size(27, 26);
			this.ultraCheckEditorLeft.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorLeft.TabIndex = 0;
			this.ultraCheckEditorLeft.CheckedChanged += new EventHandler(this.ultraCheckEditorLeft_CheckedChanged);
			// 
			// ultraCheckEditorCenter
			// 
			appearance8.Image = Properties.Resources.lines_Text_centered_16xMD;
			appearance8.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance8.ImageVAlign = Infragistics.Win.VAlign.Middle;
			appearance8.TextHAlignAsString = "Center";
			this.ultraCheckEditorCenter.Appearance = appearance8;
			this.ultraCheckEditorCenter.Dock = DockStyle.Left;
			this.ultraCheckEditorCenter.Location = new Point(118, 0);
			this.ultraCheckEditorCenter.Name = "ultraCheckEditorCenter";
			this.ultraCheckEditorCenter.Size = new Size(27, 26);
			this.ultraCheckEditorCenter.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorCenter.TabIndex = 1;
			this.ultraCheckEditorCenter.CheckedChanged += new EventHandler(this.ultraCheckEditorCenter_CheckedChanged);
			// 
			// ultraFontNameEditor
			// 
			this.ultraFontNameEditor.Dock = DockStyle.Left;
			this.ultraFontNameEditor.Location = new Point(0, 0);
			this.ultraFontNameEditor.Margin = new Padding(1);
			this.ultraFontNameEditor.MaxDropDownItems = 16;
			this.ultraFontNameEditor.Name = "ultraFontNameEditor";
			this.ultraFontNameEditor.Size = new Size(125, 21);
			this.ultraFontNameEditor.TabIndex = 0;
			this.ultraFontNameEditor.Text = "Arial";
			this.ultraFontNameEditor.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraFontNameEditor.ValueChanged += new EventHandler(this.ultraFontNameEditor_ValueChanged);
			// 
			// ultraCheckEditorRight
			// 
			appearance9.Image = Properties.Resources.lines_Text_right_justify_16xMD;
			appearance9.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance9.ImageVAlign = Infragistics.Win.VAlign.Middle;
			appearance9.TextHAlignAsString = "Center";
			this.ultraCheckEditorRight.Appearance = appearance9;
			this.ultraCheckEditorRight.Dock = DockStyle.Left;
			this.ultraCheckEditorRight.Location = new Point(145, 0);
			this.ultraCheckEditorRight.Name = "ultraCheckEditorRight";
			this.ultraCheckEditorRight.Size = new Size(27, 26);
			this.ultraCheckEditorRight.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorRight.TabIndex = 2;
			this.ultraCheckEditorRight.CheckedChanged += new EventHandler(this.ultraCheckEditorRight_CheckedChanged);
			// 
			// ultraCheckEditorBold
			// 
			appearance10.FontData.BoldAsString = "True";
			appearance10.TextHAlignAsString = "Center";
			this.ultraCheckEditorBold.Appearance = appearance10;
			this.ultraCheckEditorBold.Dock = DockStyle.Left;
			this.ultraCheckEditorBold.Location = new Point(0, 0);
			this.ultraCheckEditorBold.Margin = new Padding(1);
			this.ultraCheckEditorBold.Name = "ultraCheckEditorBold";
			this.ultraCheckEditorBold.Size = new Size(27, 26);
			this.ultraCheckEditorBold.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorBold.TabIndex = 0;
			this.ultraCheckEditorBold.Text = "B";
			this.ultraCheckEditorBold.CheckedChanged += new EventHandler(this.ultraCheckEditorBold_CheckedChanged);
			// 
			// ultraCheckEditorUnderline
			// 
			appearance11.FontData.BoldAsString = "True";
			appearance11.FontData.ItalicAsString = "False";
			appearance11.FontData.UnderlineAsString = "True";
			appearance11.TextHAlignAsString = "Center";
			this.ultraCheckEditorUnderline.Appearance = appearance11;
			this.ultraCheckEditorUnderline.Dock = DockStyle.Left;
			this.ultraCheckEditorUnderline.Location = new Point(54, 0);
			this.ultraCheckEditorUnderline.Name = "ultraCheckEditorUnderline";
			this.ultraCheckEditorUnderline.Size = new Size(27, 26);
			this.ultraCheckEditorUnderline.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorUnderline.TabIndex = 2;
			this.ultraCheckEditorUnderline.Text = "U";
			this.ultraCheckEditorUnderline.CheckedChanged += new EventHandler(this.ultraCheckEditorUnderline_CheckedChanged);
			// 
			// ultraCheckEditorItalic
			// 
			appearance12.FontData.BoldAsString = "True";
			appearance12.FontData.ItalicAsString = "True";
			appearance12.TextHAlignAsString = "Center";
			this.ultraCheckEditorItalic.Appearance = appearance12;
			this.ultraCheckEditorItalic.Dock = DockStyle.Left;
			this.ultraCheckEditorItalic.Location = new Point(27, 0);
			this.ultraCheckEditorItalic.Name = "ultraCheckEditorItalic";
			this.ultraCheckEditorItalic.Size = new Size(27, 26);
			this.ultraCheckEditorItalic.Style = Infragistics.Win.EditCheckStyle.Button;
			this.ultraCheckEditorItalic.TabIndex = 1;
			this.ultraCheckEditorItalic.Text = "I";
			this.ultraCheckEditorItalic.CheckedChanged += new EventHandler(this.ultraCheckEditorItalic_CheckedChanged);
			// 
			// ultraTextEditorOptionalPrefix
			// 
			this.ultraTextEditorOptionalPrefix.Anchor = AnchorStyles.Left;
			this.ultraTextEditorOptionalPrefix.Location = new Point(92, 34);
			this.ultraTextEditorOptionalPrefix.Margin = new Padding(2);
			this.ultraTextEditorOptionalPrefix.Name = "ultraTextEditorOptionalPrefix";
			this.ultraTextEditorOptionalPrefix.Size = new Size(172, 21);
			this.ultraTextEditorOptionalPrefix.TabIndex = 3;
			this.ultraTextEditorOptionalPrefix.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorOptionalPrefix.ValueChanged += new EventHandler(this.ultraTextEditorOptionalPrefix_ValueChanged);
			// 
			// ultraLabelOptionalPrefix
			// 
			appearance13.BackColor = Color.Transparent;
			this.ultraLabelOptionalPrefix.Appearance = appearance13;
			this.ultraLabelOptionalPrefix.AutoSize = true;
			this.ultraLabelOptionalPrefix.Location = new Point(3, 33);
			this.ultraLabelOptionalPrefix.Name = "ultraLabelOptionalPrefix";
			this.ultraLabelOptionalPrefix.Padding = new Size(0, 4);
			this.ultraLabelOptionalPrefix.Size = new Size(60, 22);
			this.ultraLabelOptionalPrefix.TabIndex = 2;
			this.ultraLabelOptionalPrefix.Text = "Item prefix:";
			// 
			// ultraGroupBoxMain
			// 
			this.ultraGroupBoxMain.Controls.Add(this.tableLayoutPanel);
			this.ultraGroupBoxMain.Controls.Add(this.panel5);
			this.ultraGroupBoxMain.Controls.Add(this.ultraGroupBoxPreview);
			this.ultraGroupBoxMain.Controls.Add(this.panelBottom);
			this.ultraGroupBoxMain.Controls.Add(this.panelRight);
			this.ultraGroupBoxMain.Controls.Add(this.panelLeft);
			this.ultraGroupBoxMain.Controls.Add(this.panelTop);
			this.ultraGroupBoxMain.Dock = DockStyle.Fill;
			this.ultraGroupBoxMain.Location = new Point(0, 0);
			this.ultraGroupBoxMain.Name = "ultraGroupBoxMain";
			this.ultraGroupBoxMain.Size = new Size(283, 225);
			this.ultraGroupBoxMain.TabIndex = 0;
			this.ultraGroupBoxMain.Text = "Calendar Settings";
			this.ultraGroupBoxMain.WrapText = false;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.BackColor = Color.Transparent;
			this.tableLayoutPanel.ColumnCount = 2;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.tableLayoutPanel.Controls.Add(this.ultraLabelCalendarName, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.panel2, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.panel1, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorOptionalPrefix, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelStyle, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelOptionalPrefix, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelFont, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelColors, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.panel4, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorCalendarName, 1, 0);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(7, 24);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.Size = new Size(269, 150);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// ultraLabelCalendarName
			// 
			appearance14.BackColor = Color.Transparent;
			this.ultraLabelCalendarName.Appearance = appearance14;
			this.ultraLabelCalendarName.AutoSize = true;
			this.ultraLabelCalendarName.Location = new Point(3, 3);
			this.ultraLabelCalendarName.Name = "ultraLabelCalendarName";
			this.ultraLabelCalendarName.Padding = new Size(0, 4);
			this.ultraLabelCalendarName.Size = new Size(38, 22);
			this.ultraLabelCalendarName.TabIndex = 0;
			this.ultraLabelCalendarName.Text = "Name:";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.ultraCheckEditorRight);
			this.panel2.Controls.Add(this.ultraCheckEditorCenter);
			this.panel2.Controls.Add(this.ultraCheckEditorLeft);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.ultraCheckEditorUnderline);
			this.panel2.Controls.Add(this.ultraCheckEditorItalic);
			this.panel2.Controls.Add(this.ultraCheckEditorBold);
			this.panel2.Dock = DockStyle.Fill;
			this.panel2.Location = new Point(92, 92);
			this.panel2.Margin = new Padding(2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(175, 26);
			this.panel2.TabIndex = 17;
			// 
			// panel3
			// 
			this.panel3.Dock = DockStyle.Left;
			this.panel3.Location = new Point(81, 0);
			this.panel3.Margin = new Padding(2);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(10, 26);
			this.panel3.TabIndex = 18;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ultraComboEditorFontSize);
			this.panel1.Controls.Add(this.ultraFontNameEditor);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new Point(92, 62);
			this.panel1.Margin = new Padding(2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(175, 26);
			this.panel1.TabIndex = 16;
			// 
			// ultraComboEditorFontSize
			// 
			this.ultraComboEditorFontSize.Dock = DockStyle.Left;
			this.ultraComboEditorFontSize.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
			valueListItem1.DataValue = "5";
			valueListItem2.DataValue = "6";
			valueListItem3.DataValue = "7";
			valueListItem4.DataValue = "8";
			valueListItem5.DataValue = "9";
			valueListItem6.DataValue = "10";
			valueListItem7.DataValue = "11";
			valueListItem8.DataValue = "12";
			valueListItem9.DataValue = "14";
			valueListItem10.DataValue = "16";
			valueListItem11.DataValue = "18";
			valueListItem12.DataValue = "20";
			valueListItem13.DataValue = "22";
			valueListItem14.DataValue = "26";
			valueListItem15.DataValue = "30";
			this.ultraComboEditorFontSize.Items.AddRange(new Infragistics.Win.ValueListItem[] {
				valueListItem1,
				valueListItem2,
				valueListItem3,
				valueListItem4,
				valueListItem5,
				valueListItem6,
				valueListItem7,
				valueListItem8,
				valueListItem9,
				valueListItem10,
				valueListItem11,
				valueListItem12,
				valueListItem13,
				valueListItem14,
				valueListItem15});
			this.ultraComboEditorFontSize.Location = new Point(125, 0);
			this.ultraComboEditorFontSize.Margin = new Padding(1);
			this.ultraComboEditorFontSize.MaxDropDownItems = 16;
			this.ultraComboEditorFontSize.Name = "ultraComboEditorFontSize";
			this.ultraComboEditorFontSize.Size = new Size(46, 21);
			this.ultraComboEditorFontSize.TabIndex = 1;
			this.ultraComboEditorFontSize.Text = "9";
			this.ultraComboEditorFontSize.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraComboEditorFontSize.ValueChanged += new EventHandler(this.ultraComboEditorFontSize_ValueChanged);
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.ultraDropDownButtonTextColor);
			this.panel4.Controls.Add(this.ultraDropDownButtonBorderColor);
			this.panel4.Controls.Add(this.ultraDropDownButtonBackgroundColor);
			this.panel4.Dock = DockStyle.Top;
			this.panel4.Location = new Point(92, 122);
			this.panel4.Margin = new Padding(2);
			this.panel4.Name = "panel4";
			this.panel4.Size = new Size(175, 24);
			this.panel4.TabIndex = 19;
			// 
			// ultraDropDownButtonTextColor
			// 
			appearance15.Image = Properties.Resources.no_fill;
			appearance15.ImageHAlign = Infragistics.Win.HAlign.Center;
			this.ultraDropDownButtonTextColor.Appearance = appearance15;
			this.ultraDropDownButtonTextColor.Dock = DockStyle.Left;
			this.ultraDropDownButtonTextColor.Location = new Point(98, 0);
			this.ultraDropDownButtonTextColor.Name = "ultraDropDownButtonTextColor";
			this.ultraDropDownButtonTextColor.Size = new Size(49, 24);
			this.ultraDropDownButtonTextColor.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
			this.ultraDropDownButtonTextColor.TabIndex = 3;
			ultraToolTipInfo3.ToolTipText = "The text color for items belonging to this calendar source.";
			this.ultraToolTipManager.SetUltraToolTip(this.ultraDropDownButtonTextColor, ultraToolTipInfo3);
			// 
			// ultraTextEditorCalendarName
			// 
			this.ultraTextEditorCalendarName.Anchor = AnchorStyles.Left;
			this.ultraTextEditorCalendarName.Location = new Point(92, 4);
			this.ultraTextEditorCalendarName.Margin = new Padding(2);
			this.ultraTextEditorCalendarName.Name = "ultraTextEditorCalendarName";
			this.ultraTextEditorCalendarName.Size = new Size(172, 21);
			this.ultraTextEditorCalendarName.TabIndex = 1;
			this.ultraTextEditorCalendarName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorCalendarName.ValueChanged += new EventHandler(this.ultraTextEditorCalendarName_ValueChanged);
			// 
			// panel5
			// 
			this.panel5.BackColor = Color.Transparent;
			this.panel5.Dock = DockStyle.Bottom;
			this.panel5.Location = new Point(7, 174);
			this.panel5.Name = "panel5";
			this.panel5.Size = new Size(269, 6);
			this.panel5.TabIndex = 5;
			// 
			// panelBottom
			// 
			this.panelBottom.BackColor = Color.Transparent;
			this.panelBottom.Dock = DockStyle.Bottom;
			this.panelBottom.Location = new Point(7, 214);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new Size(269, 8);
			this.panelBottom.TabIndex = 6;
			// 
			// panelRight
			// 
			this.panelRight.BackColor = Color.Transparent;
			this.panelRight.Dock = DockStyle.Right;
			this.panelRight.Location = new Point(276, 24);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new Size(4, 198);
			this.panelRight.TabIndex = 0;
			// 
			// panelLeft
			// 
			this.panelLeft.BackColor = Color.Transparent;
			this.panelLeft.Dock = DockStyle.Left;
			this.panelLeft.Location = new Point(3, 24);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new Size(4, 198);
			this.panelLeft.TabIndex = 3;
			// 
			// panelTop
			// 
			this.panelTop.BackColor = Color.Transparent;
			this.panelTop.Dock = DockStyle.Top;
			this.panelTop.Location = new Point(3, 16);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new Size(277, 8);
			this.panelTop.TabIndex = 0;
			// 
			// ultraToolTipManager
			// 
			this.ultraToolTipManager.ContainingControl = this;
			// 
			// controlColorPickerText
			// 
			this.controlColorPickerText.AllowTransparent = false;
			this.controlColorPickerText.Location = new Point(-7, 13);
			this.controlColorPickerText.Name = "controlColorPickerText";
			this.controlColorPickerText.SelectedColor = Color.Empty;
			this.controlColorPickerText.Size = new Size(210, 288);
			this.controlColorPickerText.TabIndex = 1;
			this.controlColorPickerText.Visible = false;
			this.controlColorPickerText.ColorSelected += new EventHandler(this.controlColorPickerText_ColorSelected);
			this.controlColorPickerText.PreviewSelected += new EventHandler(this.controlColorPickerText_PreviewSelected);
			// 
			// controlColorPickerBackground
			// 
			this.controlColorPickerBackground.AllowTransparent = true;
			this.controlColorPickerBackground.Location = new Point(-26, 13);
			this.controlColorPickerBackground.Name = "controlColorPickerBackground";
			this.controlColorPickerBackground.SelectedColor = Color.Empty;
			this.controlColorPickerBackground.Size = new Size(210, 307);
			this.controlColorPickerBackground.TabIndex = 8;
			this.controlColorPickerBackground.Visible = false;
			this.controlColorPickerBackground.ColorSelected += new EventHandler(this.controlColorPickerBackground_ColorSelected);
			this.controlColorPickerBackground.PreviewSelected += new EventHandler(this.controlColorPickerBackground_PreviewSelected);
			// 
			// controlColorPickerBorder
			// 
			this.controlColorPickerBorder.AllowTransparent = true;
			this.controlColorPickerBorder.Location = new Point(-84, 3);
			this.controlColorPickerBorder.Name = "controlColorPickerBorder";
			this.controlColorPickerBorder.SelectedColor = Color.Empty;
			this.controlColorPickerBorder.Size = new Size(210, 307);
			this.controlColorPickerBorder.TabIndex = 9;
			this.controlColorPickerBorder.Visible = false;
			this.controlColorPickerBorder.ColorSelected += new EventHandler(this.controlColorPickerBorder_ColorSelected);
			this.controlColorPickerBorder.PreviewSelected += new EventHandler(this.controlColorPickerBorder_PreviewSelected);
			// 
			// controlColorPickerBackgroundTimed
			// 
			this.controlColorPickerBackgroundTimed.AllowTransparent = true;
			this.controlColorPickerBackgroundTimed.Location = new Point(36, -23);
			this.controlColorPickerBackgroundTimed.Name = "controlColorPickerBackgroundTimed";
			this.controlColorPickerBackgroundTimed.SelectedColor = Color.Empty;
			this.controlColorPickerBackgroundTimed.Size = new Size(210, 288);
			this.controlColorPickerBackgroundTimed.TabIndex = 10;
			this.controlColorPickerBackgroundTimed.Visible = false;
			this.controlColorPickerBackgroundTimed.ColorSelected += new EventHandler(this.controlColorPickerBackgroundTimed_ColorSelected);
			// 
			// controlColorPickerBorderTimed
			// 
			this.controlColorPickerBorderTimed.AllowTransparent = true;
			this.controlColorPickerBorderTimed.Location = new Point(44, -15);
			this.controlColorPickerBorderTimed.Name = "controlColorPickerBorderTimed";
			this.controlColorPickerBorderTimed.SelectedColor = Color.Empty;
			this.controlColorPickerBorderTimed.Size = new Size(210, 288);
			this.controlColorPickerBorderTimed.TabIndex = 11;
			this.controlColorPickerBorderTimed.Visible = false;
			this.controlColorPickerBorderTimed.ColorSelected += new EventHandler(this.controlColorPickerBorderTimed_ColorSelected);
			// 
			// controlColorPickerTextTimed
			// 
			this.controlColorPickerTextTimed.AllowTransparent = false;
			this.controlColorPickerTextTimed.Location = new Point(52, -7);
			this.controlColorPickerTextTimed.Name = "controlColorPickerTextTimed";
			this.controlColorPickerTextTimed.SelectedColor = Color.Empty;
			this.controlColorPickerTextTimed.Size = new Size(210, 288);
			this.controlColorPickerTextTimed.TabIndex = 12;
			this.controlColorPickerTextTimed.Visible = false;
			this.controlColorPickerTextTimed.ColorSelected += new EventHandler(this.controlColorPickerTextTimed_ColorSelected);
			// 
			// popup containers
			// 
			this.ultraPopupControlContainerTextColor.PopupControl = this.controlColorPickerText;
			this.ultraPopupControlContainerBackgroundColor.PopupControl = this.controlColorPickerBackground;
			this.ultraPopupControlContainerBorderColor.PopupControl = this.controlColorPickerBorder;
			// 
			// ControlCalendarSettings
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.ultraGroupBoxMain);
			this.Controls.Add(this.controlColorPickerText);
			this.Controls.Add(this.controlColorPickerBackground);
			this.Controls.Add(this.controlColorPickerBorder);
			this.Controls.Add(this.controlColorPickerBackgroundTimed);
			this.Controls.Add(this.controlColorPickerBorderTimed);
			this.Controls.Add(this.controlColorPickerTextTimed);
			this.Name = "ControlCalendarSettings";
			this.Size = new Size(283, 225);
			this.Resize += new EventHandler(this.ControlCalendarSettings_Resize);
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxPreview)).EndInit();
			this.ultraGroupBoxPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorCenter)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraFontNameEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorBold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUnderline)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorItalic)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorOptionalPrefix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxMain)).EndInit();
			this.ultraGroupBoxMain.ResumeLayout(false);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraComboEditorFontSize)).EndInit();
			this.panel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendarName)).EndInit();
			this.ResumeLayout(false);
		}
    }
}
