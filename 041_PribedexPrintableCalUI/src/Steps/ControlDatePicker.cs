/*
 * A task-pane step that wraps a multi-month calendar. A date picked there is re-raised as
 * DateSelected with this control as the sender, and SelectDate moves the shown selection the other
 * way. Its initialization state is the inner calendar's, set by Initialize.
 */
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.UI.Controls;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// The date picker: a date picked in the months shown is passed on (DateSelected) for the
    /// add-in to insert.
    /// </summary>
    public class ControlDatePicker : UserControl
    {
        public delegate void DateSelectedEventHandler(object sender, SelectedDateArgs e);
        public event DateSelectedEventHandler DateSelected;

        private ControlMultiMonth controlMultiMonth;

        public ControlDatePicker()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return controlMultiMonth.IsInitialized; }
        }

        public void Initialize(ProgramSettings settings)
        {
            controlMultiMonth.Initialize(settings);
        }

        /// <summary>
        /// Shows the date without passing it on again.
        /// </summary>
        public void SelectDate(DateTime date)
        {
            controlMultiMonth.SelectDate(date);
        }

        private void controlMultiMonth_DateSelected(object sender, SelectedDateArgs e)
        {
            if (DateSelected != null)
            {
                // The inner control's arguments are passed through unchanged; only the sender
                // changes to this step.
                DateSelected(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.controlMultiMonth = new ControlMultiMonth();
            this.SuspendLayout();
            this.controlMultiMonth.Dock = DockStyle.Fill;
            this.controlMultiMonth.Name = "controlMultiMonth";
            this.controlMultiMonth.DateSelected += new ControlMultiMonth.DateSelectedEventHandler(this.controlMultiMonth_DateSelected);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.controlMultiMonth);
            this.Name = "ControlDatePicker";
            this.Size = new System.Drawing.Size(350, 580);
            this.ResumeLayout(false);
        }
    }
}
