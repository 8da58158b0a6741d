/*
 * Builds a collapsible, scrollable list of numbered instruction steps inside an expandable group
 * box. Each AddStep call appends a formatted-text label, and optionally a screenshot, as new rows
 * of a single-column table. Two counters track the next step number and the next table row, so
 * steps appear in the order they are added. Label heights are fitted to the table width and
 * recomputed on resize. Wheel input on the group box scrolls the table by hand, and expanding or
 * collapsing the box is passed on as the Expanded and Collapsed events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.FormattedLinkLabel;
using Infragistics.Win.UltraWinEditors;

namespace Pribedex.PrintableCal.Common
{
	public partial class ControlInstructions : UserControl
	{
		/// <summary>
		/// Counts steps only, while m_rowIndex counts table rows; a step with a screenshot takes
		/// two rows, so step 1 with an image fills rows 0 and 1 and step 2 starts at row 2.
		/// </summary>
		private int m_stepNumber = 1;
		private int m_rowIndex = 0;
		private bool m_mouseOverHeaderText = false;

		public event EventHandler Expanded;
		public event EventHandler Collapsed;

		public ControlInstructions()
		{
			InitializeComponent();
			// In case we don't overflow and actually show the scroll bar, we still
			// want to get the mouse wheel messages for scrolling
			ultraExpandableGroupBox.MouseWheel += label_MouseWheel;
		}

		public void AddStep(string formattedText, Image screenshot = null)
		{
			// The leading break adds space above each step, so the third step "Click OK" becomes
			// "<br/>3)  Click OK".
			string instructionStepId = "<br/>" + m_stepNumber + ")  " + formattedText;

			UltraFormattedLinkLabel label = new UltraFormattedLinkLabel();
			label.Dock = DockStyle.Fill;
			label.Padding = new Size(8, 4);
			label.UseAppStyling = false;
			label.Appearance.BackColor = Color.White;
			label.Appearance.FontData.SizeInPoints = 11;
			label.Appearance.FontData.Name = "Calibri Light";
			label.TreatValueAs = Infragistics.Win.FormattedLinkLabel.TreatValueAs.FormattedText;
			label.TextSmoothingMode = Infragistics.Win.FormattedLinkLabel.TextSmoothingMode.SystemDefault;
			label.Value = instructionStepId;
			label.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;

			// Height is measured for a width 20 pixels narrower than the table, and only that
			// height is kept; tableLayoutPanel_Resize uses the same rule.
			var idealSize = label.CalcIdealSize(new Size(this.tableLayoutPanel.Width - 20, 0));
			label.Width = tableLayoutPanel.Width;
			label.Height = idealSize.Height;

			tableLayoutPanel.Controls.Add(label, 0, m_rowIndex);
			m_rowIndex++;
			m_stepNumber++;

			if (screenshot != null)
			{
				UltraPictureBox pb = new UltraPictureBox();
				pb.UseAppStyling = false;
				pb.Appearance.BackColor = Color.White;
				pb.Appearance.ImageHAlign = Infragistics.Win.HAlign.Left;
				pb.Appearance.ImageVAlign = Infragistics.Win.VAlign.Top;
				pb.Padding = new Size(20, 0);
				pb.Image = screenshot;
				// The extra 40 pixels match the 20-pixel padding on each side.
				pb.Size = new Size(screenshot.Width + 40, screenshot.Height);

				tableLayoutPanel.Controls.Add(pb, 0, m_rowIndex);
				m_rowIndex++;
			}
		}

		private void label_MouseWheel(object sender, MouseEventArgs e)
		{

			// Scroll the Table Layout Panel in the same way the vertical scrollbar would work
			if(e.Delta != 0)
			{
				// A positive Delta means the wheel rolled away, so subtracting it scrolls up; with
				// Value 100 and Delta 120 the result is -20, which is then clamped to Minimum.
				int newScrollValue = tableLayoutPanel.VerticalScroll.Value - e.Delta;
				// make sure if we are near the bottom, we don't move too down far
				if (newScrollValue > tableLayoutPanel.VerticalScroll.Maximum)
				{
					newScrollValue = tableLayoutPanel.VerticalScroll.Maximum;
				}
				if (newScrollValue < tableLayoutPanel.VerticalScroll.Minimum)
				{
					newScrollValue = tableLayoutPanel.VerticalScroll.Minimum;
				}

				tableLayoutPanel.VerticalScroll.Enabled = true;
				tableLayoutPanel.VerticalScroll.Value = newScrollValue;
			}
		}

		private void tableLayoutPanel_Resize(object sender, EventArgs e)
		{
			try
			{
				foreach (var control in this.tableLayoutPanel.Controls)
				{
					if (control is UltraFormattedLinkLabel)
					{
						var label = (UltraFormattedLinkLabel) control;
						// Only labels are resized, so text rewraps to the new width; picture boxes
						// keep the size set in AddStep.
						label.Height = label.CalcIdealSize(new Size(this.tableLayoutPanel.Width - 20, 0)).Height;
					}
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// The flag is true only while the pointer is over the header's text element and false over
		/// any other element.
		/// </summary>
		private void ultraExpandableGroupBox_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
		{
			try
			{
				if (e.Element is Infragistics.Win.ImageAndTextUIElement.ImageAndTextDependentTextUIElement)
				{
					m_mouseOverHeaderText = true;
				}
				else
				{
					m_mouseOverHeaderText = false;
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraExpandableGroupBox_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
		{
			m_mouseOverHeaderText = false;
		}

		private void ultraExpandableGroupBox_MouseClick(object sender, MouseEventArgs e)
		{
			try
			{
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraExpandableGroupBox_ExpandedStateChanged(object sender, EventArgs e)
		{
			try
			{
				// The events are raised with null EventArgs and are skipped when nothing is
				// subscribed.
				if (this.ultraExpandableGroupBox.Expanded)
				{
					if (this.Expanded != null)
					{
						this.Expanded(this, null);
					}
				}
				else
				{
					if (this.Collapsed != null)
					{
						this.Collapsed(this, null);
					}
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// The row controls created by AddStep are disposed here as well.
			foreach (var control in this.tableLayoutPanel.Controls)
			{
				((Control)control).Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
