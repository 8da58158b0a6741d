/*
 * Two calendar combos show the start and end dates side by side, and a change in either one is
 * raised as the control's ValueChanged. Nothing keeps the end date on or after the start date.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;

namespace Pribedex.PrintableCal.UI.Editors
{
    /// <summary>
    /// Picks a date range: a start date and an end date.
    /// </summary>
    public class ControlDateRangeEditor : UserControl
    {
        private UltraCalendarCombo ultraCalendarComboStart;
        private Label labelTo;
        private UltraCalendarCombo ultraCalendarComboEnd;

        public event EventHandler ValueChanged;

        public ControlDateRangeEditor()
        {
            InitializeComponent();
            StartDate = DateTime.Today;
            // These are set before any handler can subscribe, so the defaults raise no
            // ValueChanged. The end date starts 45 days after today.
            EndDate = DateTime.Today.AddDays(45);
        }

        public DateTime StartDate
        {
            // The cast relies on AllowNull being off for both combos.
            get { return (DateTime)ultraCalendarComboStart.Value; }
            set { ultraCalendarComboStart.Value = value; }
        }

        public DateTime EndDate
        {
            get { return (DateTime)ultraCalendarComboEnd.Value; }
            set { ultraCalendarComboEnd.Value = value; }
        }

        private void ultraCalendarCombo_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                // The event passes null instead of EventArgs.Empty, so handlers cannot use the
                // arguments.
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// Docked controls are placed in reverse order of adding, so the start combo, added last,
        /// sits at the left edge, followed by the label and the end combo. Their widths, 100 + 24 +
        /// 100, fill the 224-pixel control.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraCalendarComboStart = new UltraCalendarCombo();
            this.labelTo = new Label();
            this.ultraCalendarComboEnd = new UltraCalendarCombo();
            this.SuspendLayout();
            this.ultraCalendarComboStart.AllowNull = false;
            this.ultraCalendarComboStart.Format = "d";
            this.ultraCalendarComboStart.Dock = DockStyle.Left;
            this.ultraCalendarComboStart.Name = "ultraCalendarComboStart";
            this.ultraCalendarComboStart.Width = 100;
            this.ultraCalendarComboStart.ValueChanged += new EventHandler(this.ultraCalendarCombo_ValueChanged);
            this.labelTo.Dock = DockStyle.Left;
            this.labelTo.Name = "labelTo";
            this.labelTo.Text = "to";
            this.labelTo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelTo.Width = 24;
            this.ultraCalendarComboEnd.AllowNull = false;
            this.ultraCalendarComboEnd.Format = "d";
            this.ultraCalendarComboEnd.Dock = DockStyle.Left;
            this.ultraCalendarComboEnd.Name = "ultraCalendarComboEnd";
            this.ultraCalendarComboEnd.Width = 100;
            this.ultraCalendarComboEnd.ValueChanged += new EventHandler(this.ultraCalendarCombo_ValueChanged);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraCalendarComboEnd);
            this.Controls.Add(this.labelTo);
            this.Controls.Add(this.ultraCalendarComboStart);
            this.Name = "ControlDateRangeEditor";
            this.Size = new System.Drawing.Size(224, 22);
            this.ResumeLayout(false);
        }
    }
}
