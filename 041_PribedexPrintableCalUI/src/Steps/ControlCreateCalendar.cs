/*
 * First wizard step: a template list and a Next button arranged by StepLayout. Initialize must run
 * to fill the list. Next is enabled only while a template is selected. A click on Next and a
 * double-click on a template both go through GoNext, which raises NextCommanded. Edit requests
 * from the list are raised again with this control as sender.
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
    /// First step of calendar creation: choose a template from the template list. Next (or a
    /// double-click on a template) goes on; the list's Edit command asks to edit the template.
    /// </summary>
    public class ControlCreateCalendar : UserControl
    {
        public delegate void EditTemplateEventHandler(object sender, TemplateEventArgs e);
        public event EditTemplateEventHandler EditTemplateCommanded;
        public event EventHandler NextCommanded;

        /// <summary>
        /// Set only at the end of Initialize, after the list has been filled, and exposed through
        /// IsInitialized.
        /// </summary>
        private bool m_initialized;
        private ControlTemplateList controlTemplateList;
        private UltraButton ultraButtonNext;

        public ControlCreateCalendar()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        public TemplateFile SelectedTemplate
        {
            get { return controlTemplateList.SelectedTemplate; }
        }

        public void Initialize(IEnumerable<Lazy<ITemplate, ITemplateType>> templates, ProgramSettings settings, AddInType addInType)
        {
            controlTemplateList.Initialize(templates, settings, addInType);
            // The list may have no selection after being filled, and then Next starts out
            // disabled.
            ultraButtonNext.Enabled = SelectedTemplate != null;
            m_initialized = true;
        }

        private void GoNext()
        {
            // With no selection, a double-click does nothing. NextCommanded carries no event data.
            if (SelectedTemplate != null && NextCommanded != null)
            {
                NextCommanded(this, null);
            }
        }

        private void ultraButtonNext_Click(object sender, EventArgs e)
        {
            try
            {
                GoNext();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void controlTemplateList_TemplateDoubleClicked(object sender, EventArgs e)
        {
            GoNext();
        }

        /// <summary>
        /// This keeps the Next button's state in step with the list's selection after Initialize.
        /// </summary>
        private void controlTemplateList_SelectedTemplateChanged(object sender, EventArgs e)
        {
            ultraButtonNext.Enabled = SelectedTemplate != null;
        }

        private void controlTemplateList_EditTemplateCommanded(object sender, TemplateEventArgs e)
        {
            if (EditTemplateCommanded != null)
            {
                // The TemplateEventArgs pass through unchanged; only the sender becomes this
                // control.
                EditTemplateCommanded(this, e);
            }
        }

        private void InitializeComponent()
        {
            this.controlTemplateList = new ControlTemplateList();
            this.controlTemplateList.Name = "controlTemplateList";
            this.controlTemplateList.TemplateDoubleClicked += new EventHandler(this.controlTemplateList_TemplateDoubleClicked);
            this.controlTemplateList.SelectedTemplateChanged += new EventHandler(this.controlTemplateList_SelectedTemplateChanged);
            this.controlTemplateList.EditTemplateCommanded += new ControlTemplateList.EditTemplateEventHandler(this.controlTemplateList_EditTemplateCommanded);
            this.ultraButtonNext = StepLayout.Button("ultraButtonNext", "Next", Resources.next_blue, this.ultraButtonNext_Click);
            this.Name = "ControlCreateCalendar";
            StepLayout.Build(this, "Create Calendar", this.controlTemplateList, this.ultraButtonNext);
        }
    }
}
