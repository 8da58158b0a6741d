/*
 * Fills a drop-down list with every TimeFormat value, each shown by its description, and exposes
 * the chosen value as the TimeFormat property. Any change in that list is raised again as this
 * control's own ValueChanged.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.UI.Editors
{
    /// <summary>
    /// Picks a TimeFormat from a list showing each format's description (an example time).
    /// </summary>
    public class ControlTimeFormatEditor : UserControl
    {
        private UltraComboEditor ultraComboEditor;

        public event EventHandler ValueChanged;

        public ControlTimeFormatEditor()
        {
            InitializeComponent();
            // Enum.GetValues returns the values sorted by their underlying numbers, so the list
            // follows that order. Selecting index 0 afterwards means an item is always selected
            // for the getter to read.
            foreach (TimeFormat format in Enum.GetValues(typeof(TimeFormat)))
            {
                ultraComboEditor.Items.Add(format, format.GetDescription());
            }
            ultraComboEditor.SelectedIndex = 0;
        }

        public TimeFormat TimeFormat
        {
            // The getter reads the data value of the selected item. The setter assigns Value,
            // which selects the item whose data value equals the given format.
            get { return (TimeFormat)ultraComboEditor.SelectedItem.DataValue; }
            set { ultraComboEditor.Value = value; }
        }

        public void CloseUp()
        {
            ultraComboEditor.CloseUp();
        }

        private void ultraComboEditor_ValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                // The sender is this control, not the inner combo, and no event data is passed.
                ValueChanged(this, null);
            }
        }

        private void InitializeComponent()
        {
            this.ultraComboEditor = new UltraComboEditor();
            this.SuspendLayout();
            this.ultraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ultraComboEditor.Dock = DockStyle.Fill;
            this.ultraComboEditor.Name = "ultraComboEditor";
            this.ultraComboEditor.ValueChanged += new EventHandler(this.ultraComboEditor_ValueChanged);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraComboEditor);
            this.Name = "ControlTimeFormatEditor";
            this.Size = new System.Drawing.Size(180, 22);
            this.ResumeLayout(false);
        }
    }
}
