/*
 * Shows the template-customization WPF view in an ElementHost that fills the control, with its
 * view model and control built once in the constructor. Both view model customize events, and a
 * double-click on the selected template, come out as one CustomizeTemplateCommanded event for the
 * owner. SelectedTemplate follows the view model's selection, and its double-click handler moves
 * with each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using UI.Wpf.View;
using UI.Wpf.ViewModel;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using WF = System.Windows.Forms.Integration;

namespace Pribedex.PrintableCal.UI
{
    public class CustomizeTemplatePaneControl : UserControl
    {
        private CustomizeTemplateControl _customizeTemplateControl;
        public event EventHandler CustomizeTemplateCommanded;

        /// <summary>
        /// InitializeComponent runs first so that elementHost exists before its Child is set below.
        /// </summary>
        public CustomizeTemplatePaneControl(IEnumerable<Lazy<ITemplate, ITemplateType>> templates, ProgramSettings programSettings)
        {
            InitializeComponent();

            var templateFiles = DataUtils.GetTemplateFiles();
            CustomizeTemplate = new CustomizeTemplateViewModel(templates, templateFiles);
            _customizeTemplateControl = new CustomizeTemplateControl(CustomizeTemplate);
            // The view model gets the Dispatcher of the WPF control it is shown in.
            CustomizeTemplate.Dispatcher = _customizeTemplateControl.Dispatcher;

            CustomizeTemplate.CustomizeCommanded += CustomizeTemplateViewModel_CustomizeCommanded;
            // Both view model events go to the same handler, so the owner receives identical
            // events and cannot tell which one fired.
            CustomizeTemplate.CustomizeTemplateCommanded += CustomizeTemplateViewModel_CustomizeCommanded;
            CustomizeTemplate.SelectedTemplateChanged += CustomizeTemplate_SelectedTemplateChanged;

            elementHost.Child = _customizeTemplateControl;
            // Wires the template the view model starts with; later changes arrive through
            // SelectedTemplateChanged.
            InitializeSelectedTemplate();
        }

        public CustomizeTemplateViewModel CustomizeTemplate { get; private set; }
        public TemplateFileViewModel SelectedTemplate { get; private set; }

        private void CustomizeTemplate_SelectedTemplateChanged(object sender, EventArgs e)
        {
            InitializeSelectedTemplate();
        }

        private void CustomizeTemplateViewModel_CustomizeCommanded(object sender, EventArgs e)
        {
            CustomizeTemplateCommanded?.Invoke(this, null);
        }

        /// <summary>
        /// Detaches from the old template before attaching to the new one, so only the currently
        /// selected template's double-click raises CustomizeTemplateCommanded.
        /// </summary>
        private void InitializeSelectedTemplate()
        {
            if (SelectedTemplate != null)
            {
                SelectedTemplate.TemplateDoubleClicked -= SelectedTemplate_TemplateDoubleClicked;
            }

            SelectedTemplate = CustomizeTemplate.SelectedTemplateFile;
            if (SelectedTemplate != null)
            {
                SelectedTemplate.TemplateDoubleClicked += SelectedTemplate_TemplateDoubleClicked;
            }
        }

        private void SelectedTemplate_TemplateDoubleClicked(object sender, EventArgs e)
        {
            CustomizeTemplateCommanded?.Invoke(this, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Cleanup runs on both the disposing and the finalizer path, since it is outside the
            // disposing check.
            if (CustomizeTemplate != null)
            {
                CustomizeTemplate.Cleanup();
            }

                   base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.BackColorTransparent = true;
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost1";
            this.elementHost.Child = null;
            // 
            // CustomizeTemplatePaneControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "CustomizeTemplatePaneControl";
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost;
    }
}
