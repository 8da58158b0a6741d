/*
 * A task-pane step that lists templates so the user can pick one to customize, then raises
 * EditTemplateCommanded with the chosen template so a subscriber can open it. There are three
 * routes to that event. The Edit button and a double-click both read the list's current selection
 * through EditSelectedTemplate. The list's own Edit command is forwarded with its event arguments
 * unchanged. Initialize must run before the list has anything to show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Controls;
using Pribedex.PrintableCal.UI.Properties;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// Choose a template to customize: Edit (or a double-click, or the list's Edit command) asks
    /// the add-in to open the template's layout.
    /// </summary>
    public class ControlCustomizeTemplate : UserControl
    {
        public delegate void EditTemplateEventHandler(object sender, TemplateEventArgs e);
        public event EditTemplateEventHandler EditTemplateCommanded;

        /// <summary>
        /// Set by Initialize and never cleared; read through IsInitialized.
        /// </summary>
        private bool m_initialized;
        private ControlTemplateList controlTemplateList;
        private UltraButton ultraButtonEdit;

        public ControlCustomizeTemplate()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// Templates are customized in Excel only.
        /// </summary>
        public void Initialize(IEnumerable<Lazy<ITemplate, ITemplateType>> templates, ProgramSettings settings)
        {
            // The list is always filled for AddInType.Excel, because no add-in type is taken as a
            // parameter.
            controlTemplateList.Initialize(templates, settings, AddInType.Excel);
            m_initialized = true;
        }

        private void EditSelectedTemplate()
        {
            TemplateFile template = controlTemplateList.SelectedTemplate;
            // With no selection or no subscriber, the request is dropped silently.
            if (template != null && EditTemplateCommanded != null)
            {
                EditTemplateCommanded(this, new TemplateEventArgs(template));
            }
        }

        private void ultraButtonEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Only this route catches exceptions and shows them; a double-click calls the same
                // method with no handler around it.
                EditSelectedTemplate();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void controlTemplateList_TemplateDoubleClicked(object sender, EventArgs e)
        {
            EditSelectedTemplate();
        }

        private void controlTemplateList_EditTemplateCommanded(object sender, TemplateEventArgs e)
        {
            if (EditTemplateCommanded != null)
            {
                EditTemplateCommanded(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.controlTemplateList = new ControlTemplateList();
            this.controlTemplateList.Name = "controlTemplateList";
            this.controlTemplateList.TemplateDoubleClicked += new EventHandler(this.controlTemplateList_TemplateDoubleClicked);
            this.controlTemplateList.EditTemplateCommanded += new ControlTemplateList.EditTemplateEventHandler(this.controlTemplateList_EditTemplateCommanded);
            this.ultraButtonEdit = StepLayout.Button("ultraButtonEdit", "Edit", Resources.customize16, this.ultraButtonEdit_Click);
            this.Name = "ControlCustomizeTemplate";
            StepLayout.Build(this, "Customize Template", this.controlTemplateList, this.ultraButtonEdit);
        }
    }
}
