/*
 * Initialize fills the list from the results, skipping Passed ones, and stores the save arguments.
 * Selecting a row shows its rationale and instructions below the list. Save Anyway and Validate
 * Again raise their events with the stored arguments, and the handlers decide what follows.
 * Cancel, Escape and a user close hide the window instead of disposing it, so the same instance
 * can be initialized again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.UI.Forms
{
    /// <summary>
    /// Lists what the template's validation found in the workbook. Save Anyway saves it as it is
    /// (offered only when nothing is an error), Validate Again checks and saves once the workbook
    /// is fixed, Cancel saves nothing. Closing only hides the window, so it can be shown again.
    /// </summary>
    public class FormValidation : Form
    {
        public delegate void SaveTemplateCommandedEventHandler(object sender, SaveTemplateCommandedEventArgs e);
        public event SaveTemplateCommandedEventHandler SaveTemplateCommanded;
        public event SaveTemplateCommandedEventHandler SaveTemplateWithWarningsCommanded;

        private SaveTemplateCommandedEventArgs m_saveArgs;
        /// <summary>
        /// Never null: Initialize replaces a null list with an empty one.
        /// </summary>
        private List<ValidationResult> m_results = new List<ValidationResult>();

        private UltraLabel ultraLabelIntro;
        private ListView listViewResults;
        private TextBox textBoxDetails;
        private Panel panelButtons;
        private UltraButton ultraButtonSaveAnyway;
        private UltraButton ultraButtonRetry;
        private UltraButton ultraButtonCancel;

        public FormValidation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the results of one save; e is passed back unchanged with the command chosen.
        /// </summary>
        public void Initialize(List<ValidationResult> results, SaveTemplateCommandedEventArgs e)
        {
            m_saveArgs = e;
            m_results = results ?? new List<ValidationResult>();
            // Cleared first so a reused window shows none of the previous save's rows.
            listViewResults.Items.Clear();
            bool hasErrors = false;
            foreach (ValidationResult result in m_results)
            {
                if (result.Type == ValidationResultType.Passed)
                {
                    continue;
                }
                // Any other non-Passed type is listed without blocking. For example, one Warning
                // and one Error give two rows and disable Save Anyway, while Warnings alone leave
                // it enabled.
                hasErrors |= result.Type == ValidationResultType.Error;
                ListViewItem item = new ListViewItem(new[] { result.Type.ToString(), result.Summary });
                item.Tag = result;
                listViewResults.Items.Add(item);
            }
            // Selecting the first row below raises SelectedIndexChanged, which fills the details.
            // With no rows, the details stay empty.
            textBoxDetails.Text = "";
            ultraButtonSaveAnyway.Enabled = !hasErrors;
            if (listViewResults.Items.Count > 0)
            {
                listViewResults.Items[0].Selected = true;
            }
        }

        private void listViewResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselection also raises this event with nothing selected. The previous details are
            // then kept.
            if (listViewResults.SelectedItems.Count > 0)
            {
                ValidationResult result = (ValidationResult)listViewResults.SelectedItems[0].Tag;
                textBoxDetails.Text = result.Rationale + Environment.NewLine + Environment.NewLine + result.Instructions;
            }
        }

        private void ultraButtonSaveAnyway_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveTemplateWithWarningsCommanded != null)
                {
                    // The window stays as it is here. Both buttons pass the same stored arguments,
                    // and only the event raised differs.
                    SaveTemplateWithWarningsCommanded(this, m_saveArgs);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonRetry_Click(object sender, EventArgs e)
        {
            try
            {
                if (SaveTemplateCommanded != null)
                {
                    SaveTemplateCommanded(this, m_saveArgs);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void FormValidation_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Other close reasons, such as application exit or Windows shutting down, let the form
            // close and be disposed.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void InitializeComponent()
        {
            this.ultraLabelIntro = new UltraLabel();
            this.listViewResults = new ListView();
            this.textBoxDetails = new TextBox();
            this.panelButtons = new Panel();
            this.ultraButtonSaveAnyway = new UltraButton();
            this.ultraButtonRetry = new UltraButton();
            this.ultraButtonCancel = new UltraButton();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraLabelIntro
            // 
            this.ultraLabelIntro.Dock = DockStyle.Top;
            this.ultraLabelIntro.Name = "ultraLabelIntro";
            this.ultraLabelIntro.Padding = new System.Drawing.Size(8, 8);
            this.ultraLabelIntro.Size = new System.Drawing.Size(560, 48);
            this.ultraLabelIntro.Text = "The workbook may not work as a template of the chosen style. Fix the items below and click Validate Again, or save the template anyway.";
            // 
            // listViewResults
            // 
            this.listViewResults.Columns.Add("Result", 90);
            this.listViewResults.Columns.Add("Summary", 440);
            this.listViewResults.Dock = DockStyle.Fill;
            this.listViewResults.FullRowSelect = true;
            this.listViewResults.HideSelection = false;
            this.listViewResults.MultiSelect = false;
            this.listViewResults.Name = "listViewResults";
            this.listViewResults.View = View.Details;
            this.listViewResults.SelectedIndexChanged += new EventHandler(this.listViewResults_SelectedIndexChanged);
            // 
            // textBoxDetails
            // 
            this.textBoxDetails.Dock = DockStyle.Bottom;
            this.textBoxDetails.Multiline = true;
            this.textBoxDetails.Name = "textBoxDetails";
            this.textBoxDetails.ReadOnly = true;
            this.textBoxDetails.ScrollBars = ScrollBars.Vertical;
            this.textBoxDetails.Size = new System.Drawing.Size(560, 90);
            // 
            // buttons
            // 
            this.ultraButtonSaveAnyway.Dock = DockStyle.Right;
            this.ultraButtonSaveAnyway.Name = "ultraButtonSaveAnyway";
            this.ultraButtonSaveAnyway.Size = new System.Drawing.Size(100, 27);
            this.ultraButtonSaveAnyway.Text = "Save Anyway";
            this.ultraButtonSaveAnyway.Click += new EventHandler(this.ultraButtonSaveAnyway_Click);
            this.ultraButtonRetry.Dock = DockStyle.Right;
            this.ultraButtonRetry.Name = "ultraButtonRetry";
            this.ultraButtonRetry.Size = new System.Drawing.Size(100, 27);
            this.ultraButtonRetry.Text = "Validate Again";
            this.ultraButtonRetry.Click += new EventHandler(this.ultraButtonRetry_Click);
            this.ultraButtonCancel.Dock = DockStyle.Right;
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.Text = "Cancel";
            this.ultraButtonCancel.Click += new EventHandler(this.ultraButtonCancel_Click);
            this.panelButtons.Controls.Add(this.ultraButtonSaveAnyway);
            this.panelButtons.Controls.Add(this.ultraButtonRetry);
            this.panelButtons.Controls.Add(this.ultraButtonCancel);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Padding = new Padding(8, 6, 8, 6);
            this.panelButtons.Size = new System.Drawing.Size(560, 39);
            // 
            // FormValidation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.ultraButtonCancel;
            this.ClientSize = new System.Drawing.Size(560, 360);
            this.Controls.Add(this.listViewResults);
            this.Controls.Add(this.textBoxDetails);
            this.Controls.Add(this.ultraLabelIntro);
            this.Controls.Add(this.panelButtons);
            this.MinimizeBox = false;
            this.Name = "FormValidation";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Template Validation";
            this.FormClosing += new FormClosingEventHandler(this.FormValidation_FormClosing);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
