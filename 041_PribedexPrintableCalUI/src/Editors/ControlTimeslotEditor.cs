/*
 * Three drop-down lists hold TimeSpan values for the first slot, the last slot and the slot
 * length. The constructor fills the first two with every half hour of the day and the third with
 * fixed lengths, then selects 7:00, 19:00 and 15 minutes. Each property reads its list's Value and
 * writes through Select, which adds a missing value before choosing it. A change in any of the
 * three lists is raised as this control's single ValueChanged.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Pribedex.PrintableCal.UI.Editors
{
    /// <summary>
    /// Picks the timeslots a template shows: the first and last slot and the length of a slot.
    /// </summary>
    public class ControlTimeslotEditor : UserControl
    {
        /// <summary>
        /// Slot lengths offered, in minutes. Entries under 60 are labelled in minutes and the
        /// others in whole hours.
        /// </summary>
        private static readonly int[] SlotMinutes = { 5, 10, 15, 20, 30, 60, 120 };

        private UltraComboEditor ultraComboEditorStart;
        private UltraComboEditor ultraComboEditorEnd;
        private UltraComboEditor ultraComboEditorIncrement;

        public event EventHandler ValueChanged;

        public ControlTimeslotEditor()
        {
            InitializeComponent();
            // Each list gets 48 entries, 0:00, 0:30 through 23:30, because the loop stops before
            // 24 × 60 = 1440 minutes.
            for (int minutes = 0; minutes < 24 * 60; minutes += 30)
            {
                AddTime(ultraComboEditorStart, TimeSpan.FromMinutes(minutes));
                AddTime(ultraComboEditorEnd, TimeSpan.FromMinutes(minutes));
            }
            foreach (int minutes in SlotMinutes)
            {
                // The label rule gives 15 as "15 minutes", 60 as "1 hour" and 120 as "2 hours"
                // (120 / 60 = 2).
                ultraComboEditorIncrement.Items.Add(TimeSpan.FromMinutes(minutes), minutes < 60 ? minutes + " minutes" : (minutes / 60) + (minutes == 60 ? " hour" : " hours"));
            }
            // The inner ValueChanged handlers are already attached, but no outside subscriber can
            // exist during the constructor, so these defaults reach no one.
            Start = new TimeSpan(7, 0, 0);
            End = new TimeSpan(19, 0, 0);
            Increment = TimeSpan.FromMinutes(15);
        }

        public TimeSpan Start
        {
            get { return (TimeSpan)ultraComboEditorStart.Value; }
            set { Select(ultraComboEditorStart, value); }
        }

        public TimeSpan End
        {
            get { return (TimeSpan)ultraComboEditorEnd.Value; }
            set { Select(ultraComboEditorEnd, value); }
        }

        public TimeSpan Increment
        {
            get { return (TimeSpan)ultraComboEditorIncrement.Value; }
            set { Select(ultraComboEditorIncrement, value); }
        }

        public void CloseUp()
        {
            ultraComboEditorStart.CloseUp();
            ultraComboEditorEnd.CloseUp();
            ultraComboEditorIncrement.CloseUp();
        }

        private static void AddTime(UltraComboEditor editor, TimeSpan time)
        {
            // The label is the time on today's date in the current culture's short time format, so
            // 19:00 may read "7:00 PM" or "19:00".
            editor.Items.Add(time, DateTime.Today.Add(time).ToShortTimeString());
        }

        /// <summary>
        /// A value the list lacks (e.g. a last slot of 23:59:59) is added to it first.
        /// </summary>
        private static void Select(UltraComboEditor editor, TimeSpan value)
        {
            bool found = false;
            foreach (Infragistics.Win.ValueListItem item in editor.Items)
            {
                // Equals on the boxed TimeSpan compares values, not references. The loop checks
                // every item without stopping at the first match.
                found |= Equals(item.DataValue, value);
            }
            if (!found)
            {
                // A value added here goes to the end of the list, not into time order.
                AddTime(editor, value);
            }
            editor.Value = value;
        }

        private void editor_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                // The sender is this control, whichever of the three lists changed.
                ValueChanged(this, null);
            }
        }

        private void InitializeComponent()
        {
            this.ultraComboEditorStart = new UltraComboEditor();
            this.ultraComboEditorEnd = new UltraComboEditor();
            this.ultraComboEditorIncrement = new UltraComboEditor();
            this.SuspendLayout();
            foreach (UltraComboEditor editor in new[] { ultraComboEditorStart, ultraComboEditorEnd, ultraComboEditorIncrement })
            {
                editor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
                editor.Dock = DockStyle.Left;
                editor.Width = 76;
                editor.ValueChanged += new EventHandler(this.editor_ValueChanged);
            }
            this.ultraComboEditorStart.Name = "ultraComboEditorStart";
            this.ultraComboEditorEnd.Name = "ultraComboEditorEnd";
            this.ultraComboEditorIncrement.Name = "ultraComboEditorIncrement";
            this.ultraComboEditorIncrement.Width = 84;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraComboEditorIncrement);
            this.Controls.Add(this.ultraComboEditorEnd);
            this.Controls.Add(this.ultraComboEditorStart);
            this.Name = "ControlTimeslotEditor";
            this.Size = new System.Drawing.Size(236, 22);
            this.ResumeLayout(false);
        }
    }
}
