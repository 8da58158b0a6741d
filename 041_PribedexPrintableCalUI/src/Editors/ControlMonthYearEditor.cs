/*
 * A month list and a year spin box together give one date, the first day of the chosen month. A
 * change in either editor raises the control's ValueChanged. Setting Value changes both editors,
 * so one assignment can raise ValueChanged twice.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace Pribedex.PrintableCal.UI.Editors
{
    /// <summary>
    /// Picks a month of a year: the month from a list of month names, the year in a spin box.
    /// </summary>
    public class ControlMonthYearEditor : UserControl
    {
        private UltraComboEditor ultraComboEditorMonth;
        private UltraNumericEditor ultraNumericEditorYear;

        public event EventHandler ValueChanged;

        public ControlMonthYearEditor()
        {
            InitializeComponent();
            // MonthNames holds 13 entries, and only the first 12 are listed. Each item carries its
            // month number as its data value, which is what the Month property reads and writes.
            string[] names = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            for (int month = 1; month <= 12; month++)
            {
                ultraComboEditorMonth.Items.Add(month, names[month - 1]);
            }
            Value = DateTime.Today;
        }

        public int Month
        {
            // With nothing selected, January is assumed so that Value can still build a date.
            get { return ultraComboEditorMonth.SelectedItem == null ? 1 : (int)ultraComboEditorMonth.SelectedItem.DataValue; }
            // Setting the month number selects the item whose data value equals that number.
            set { ultraComboEditorMonth.Value = value; }
        }

        public int Year
        {
            get { return Convert.ToInt32(ultraNumericEditorYear.Value); }
            set { ultraNumericEditorYear.Value = value; }
        }

        /// <summary>
        /// The first day of the chosen month.
        /// </summary>
        public DateTime Value
        {
            // The year box is limited to 1900 through 2200 and the month list to 1 through 12, so
            // the date is built from those ranges.
            get { return new DateTime(Year, Month, 1); }
            set
            {
                Year = value.Year;
                Month = value.Month;
            }
        }

        public void CloseUp()
        {
            ultraComboEditorMonth.CloseUp();
        }

        private void editor_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, null);
            }
        }

        /// <summary>
        /// The year box is added last, so it docks to the right first and the month list fills the
        /// rest of the width.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraComboEditorMonth = new UltraComboEditor();
            this.ultraNumericEditorYear = new UltraNumericEditor();
            this.SuspendLayout();
            this.ultraComboEditorMonth.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ultraComboEditorMonth.Dock = DockStyle.Fill;
            this.ultraComboEditorMonth.Name = "ultraComboEditorMonth";
            this.ultraComboEditorMonth.ValueChanged += new EventHandler(this.editor_ValueChanged);
            this.ultraNumericEditorYear.Dock = DockStyle.Right;
            this.ultraNumericEditorYear.MinValue = 1900;
            this.ultraNumericEditorYear.MaxValue = 2200;
            this.ultraNumericEditorYear.Name = "ultraNumericEditorYear";
            this.ultraNumericEditorYear.Width = 60;
            this.ultraNumericEditorYear.ValueChanged += new EventHandler(this.editor_ValueChanged);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraComboEditorMonth);
            this.Controls.Add(this.ultraNumericEditorYear);
            this.Name = "ControlMonthYearEditor";
            this.Size = new System.Drawing.Size(180, 22);
            this.ResumeLayout(false);
        }
    }
}
