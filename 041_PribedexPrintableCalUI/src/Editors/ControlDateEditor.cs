/*
 * Wraps a calendar combo as a date editor with a DateTime Value and its own ValueChanged event.
 * Changes in the combo are relayed with this control as the sender. The combo starts at today's
 * date instead of the designer's fixed one.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;

namespace Pribedex.PrintableCal.UI.Editors
{
    public partial class ControlDateEditor : UserControl
    {
        public ControlDateEditor()
        {
            InitializeComponent();
            ultraCalendarCombo.Value = DateTime.Today;
        }

        public DateTime Value
        {
            // The value is unboxed directly; the designer sets AllowNull to false.
            get { return (DateTime)ultraCalendarCombo.Value; }
            set { ultraCalendarCombo.Value = value; }
        }

        public event EventHandler ValueChanged;

        private void ultraCalendarCombo_ValueChanged(object sender, EventArgs e)
        {
            // Subscribers receive this control as the sender and null event arguments.
            if (ValueChanged != null)
                ValueChanged(this, null);
        }
    }
}
