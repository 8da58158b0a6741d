/*
 * A task-pane step that collects legend options and the calendars to include, then raises
 * InsertLegendCommanded. Initialize loads the options from the shared LegendSettings into the
 * check box and numeric editor. The Insert click writes them back before raising the event, so a
 * handler reading the settings sees the values on screen. Initialize must run before Insert, since
 * the click writes into the settings object it kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Controls;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// Inserts a legend of the calendars: choose the calendars and how the legend is laid out
    /// (kept in the legend settings), then Insert (InsertLegendCommanded).
    /// </summary>
    public class ControlInsertLegend : UserControl
    {
        public event EventHandler InsertLegendCommanded;

        private bool m_initialized;
        private LegendSettings m_legendSettings;
        private Panel panelContent;
        private ControlCalendarList controlCalendarList;
        private UltraGroupBox ultraGroupBoxOptions;
        private UltraCheckEditor ultraCheckEditorPicture;
        private UltraLabel ultraLabelColumns;
        private UltraNumericEditor ultraNumericEditorColumns;
        private UltraButton ultraButtonInsert;

        public ControlInsertLegend()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        public void Initialize(IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, ICalendarCollection calendars, ProgramSettings settings, AddInType addInType)
        {
            // A missing LegendSettings is created and stored on the shared settings, so the later
            // writes from the Insert click land on an object other code can read.
            if (settings.LegendSettings == null)
            {
                settings.LegendSettings = new LegendSettings();
            }
            m_legendSettings = settings.LegendSettings;
            ultraCheckEditorPicture.Checked = m_legendSettings.InsertLegendAsPicture;
            // A stored value below 1, such as 0, is shown as 1, the editor's minimum.
            ultraNumericEditorColumns.Value = Math.Max(1, m_legendSettings.MaxColumns);
            controlCalendarList.Initialize(sourceTypes, calendars, settings);
            m_initialized = true;
        }

        private void ultraButtonInsert_Click(object sender, EventArgs e)
        {
            try
            {
                m_legendSettings.InsertLegendAsPicture = ultraCheckEditorPicture.Checked;
                m_legendSettings.MaxColumns = Convert.ToInt32(ultraNumericEditorColumns.Value);
                if (InsertLegendCommanded != null)
                {
                    // Handlers receive null EventArgs.
                    InsertLegendCommanded(this, null);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void InitializeComponent()
        {
            this.panelContent = new Panel();
            this.controlCalendarList = new ControlCalendarList();
            this.ultraGroupBoxOptions = new UltraGroupBox();
            this.ultraCheckEditorPicture = new UltraCheckEditor();
            this.ultraLabelColumns = new UltraLabel();
            this.ultraNumericEditorColumns = new UltraNumericEditor();
            this.panelContent.SuspendLayout();
            this.ultraGroupBoxOptions.SuspendLayout();
            this.controlCalendarList.Dock = DockStyle.Fill;
            this.controlCalendarList.Name = "controlCalendarList";
            this.ultraCheckEditorPicture.AutoSize = true;
            this.ultraCheckEditorPicture.Location = new System.Drawing.Point(10, 22);
            this.ultraCheckEditorPicture.Name = "ultraCheckEditorPicture";
            this.ultraCheckEditorPicture.Text = "Insert the legend as a picture";
            this.ultraLabelColumns.AutoSize = true;
            this.ultraLabelColumns.Location = new System.Drawing.Point(10, 50);
            this.ultraLabelColumns.Name = "ultraLabelColumns";
            this.ultraLabelColumns.Text = "Maximum columns:";
            this.ultraNumericEditorColumns.Location = new System.Drawing.Point(130, 47);
            this.ultraNumericEditorColumns.MinValue = 1;
            this.ultraNumericEditorColumns.MaxValue = 20;
            this.ultraNumericEditorColumns.Name = "ultraNumericEditorColumns";
            this.ultraNumericEditorColumns.Width = 60;
            this.ultraGroupBoxOptions.Controls.Add(this.ultraCheckEditorPicture);
            this.ultraGroupBoxOptions.Controls.Add(this.ultraLabelColumns);
            this.ultraGroupBoxOptions.Controls.Add(this.ultraNumericEditorColumns);
            this.ultraGroupBoxOptions.Dock = DockStyle.Bottom;
            this.ultraGroupBoxOptions.Name = "ultraGroupBoxOptions";
            this.ultraGroupBoxOptions.Height = 80;
            this.ultraGroupBoxOptions.Text = "Legend Options";
            this.panelContent.Controls.Add(this.controlCalendarList);
            this.panelContent.Controls.Add(this.ultraGroupBoxOptions);
            this.panelContent.Name = "panelContent";
            this.ultraGroupBoxOptions.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ultraButtonInsert = StepLayout.Button("ultraButtonInsert", "Insert", null, this.ultraButtonInsert_Click);
            this.Name = "ControlInsertLegend";
            StepLayout.Build(this, "Insert Legend", this.panelContent, this.ultraButtonInsert);
        }
    }
}
