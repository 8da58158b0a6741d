/*
 * A task-pane step that gathers a style, a title and a description for saving the active workbook
 * as a template, then raises SaveTemplateCommanded with them. Initialize fills the style list from
 * the templates' metadata and re-applies CurrentTemplate. That setter copies a template's style,
 * title and description into the fields. The Save click refuses to go on while no style is chosen.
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
using Pribedex.PrintableCal.UI.Forms;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// Saves the active workbook as a template: the style of template that fills it, a title and
    /// a description. Save asks the add-in to save (SaveTemplateCommanded).
    /// </summary>
    public class ControlSaveTemplate : UserControl
    {
        public delegate void SaveTemplateCommandedEventHandler(object sender, SaveTemplateCommandedEventArgs e);
        public event SaveTemplateCommandedEventHandler SaveTemplateCommanded;

        private TemplateFile m_currentTemplate;
        private bool m_initialized;
        private TableLayoutPanel tableLayoutPanel;
        private ControlComboEditor ultraComboEditorStyle;
        private UltraTextEditor ultraTextEditorTitle;
        private UltraTextEditor ultraTextEditorDescription;
        private UltraButton ultraButtonSave;

        public ControlSaveTemplate()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// The template being edited, whose style, title and description the fields start with.
        /// </summary>
        public TemplateFile CurrentTemplate
        {
            get { return m_currentTemplate; }
            set
            {
                m_currentTemplate = value;
                // Setting null keeps whatever the fields already hold.
                if (value != null)
                {
                    ultraComboEditorStyle.Text = value.Type;
                    ultraTextEditorTitle.Text = value.Title;
                    ultraTextEditorDescription.Text = value.Description;
                }
            }
        }

        public void Initialize(IEnumerable<Lazy<ITemplate, ITemplateType>> templates, ProgramSettings settings)
        {
            // Clearing first lets Initialize run again without duplicate styles; each style is
            // both the item's value and its shown text.
            ultraComboEditorStyle.Items.Clear();
            foreach (Lazy<ITemplate, ITemplateType> template in templates)
            {
                ultraComboEditorStyle.Items.Add(template.Metadata.Style, template.Metadata.Style);
            }
            // Re-running the setter fills the fields from a template that was set before the style
            // list existed.
            CurrentTemplate = m_currentTemplate;
            m_initialized = true;
        }

        private void ultraButtonSave_Click(object sender, EventArgs e)
        {
            try
            {
                // With no style chosen, the user is told and no event is raised; title and
                // description may be empty.
                if (ultraComboEditorStyle.Text.Length == 0)
                {
                    MessageBox.Show("Please select the style of template that will fill this layout.", "Please Select a Style",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (SaveTemplateCommanded != null)
                {
                    // The fourth argument is always null from this step.
                    SaveTemplateCommanded(this, new SaveTemplateCommandedEventArgs(ultraComboEditorStyle.Text, ultraTextEditorTitle.Text, ultraTextEditorDescription.Text, null));
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// The table has two columns, so adding a label and then its editor places them side by
        /// side in a new row; the editor stretches across the second column.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string text, Control editor)
        {
            Label label = new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(0, 6, 4, 0) };
            editor.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            table.Controls.Add(label);
            table.Controls.Add(editor);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.ultraComboEditorStyle = new ControlComboEditor();
            this.ultraTextEditorTitle = new UltraTextEditor();
            this.ultraTextEditorDescription = new UltraTextEditor();
            this.tableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new Padding(8);
            this.ultraComboEditorStyle.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ultraComboEditorStyle.Name = "ultraComboEditorStyle";
            this.ultraTextEditorTitle.Name = "ultraTextEditorTitle";
            this.ultraTextEditorDescription.Multiline = true;
            this.ultraTextEditorDescription.Name = "ultraTextEditorDescription";
            this.ultraTextEditorDescription.Height = 120;
            AddRow(this.tableLayoutPanel, "Style:", this.ultraComboEditorStyle);
            AddRow(this.tableLayoutPanel, "Title:", this.ultraTextEditorTitle);
            AddRow(this.tableLayoutPanel, "Description:", this.ultraTextEditorDescription);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ultraButtonSave = StepLayout.Button("ultraButtonSave", "Save", null, this.ultraButtonSave_Click);
            this.Name = "ControlSaveTemplate";
            StepLayout.Build(this, "Save as Template", this.tableLayoutPanel, this.ultraButtonSave);
        }
    }
}
