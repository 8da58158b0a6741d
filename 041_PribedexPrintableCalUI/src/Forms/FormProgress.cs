/*
 * Shows an IStatus's description and percentage in a fixed, topmost dialog. The constructor
 * subscribes to StatusChanged and Dispose unsubscribes. Each change copies the trimmed text and a
 * bounded percentage into the controls, then repaints at once while the form is visible.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.UI.Forms
{
    /// <summary>
    /// Shows what a calendar's generation is doing and how far it has got, following a Status.
    /// Generation runs on the UI thread, so each change is painted at once.
    /// </summary>
    public class FormProgress : Form
    {
        private readonly IStatus m_status;
        private UltraLabel ultraLabelStatus;
        private ProgressBar progressBar;

        public FormProgress(IStatus status)
        {
            m_status = status;
            InitializeComponent();
            m_status.StatusChanged += new EventHandler(status_StatusChanged);
        }

        private void status_StatusChanged(object sender, EventArgs e)
        {
            ultraLabelStatus.Text = m_status.StatusDescription.Trim();
            // The cast truncates and the result is clamped to 0–100, the ProgressBar's default
            // range, outside which setting Value throws. For example, 104.7 becomes 100 and -3
            // becomes 0.
            progressBar.Value = Math.Max(0, Math.Min(100, (int)m_status.PercentComplete));
            if (Visible)
            {
                // Refresh invalidates and paints synchronously, so the new text appears even
                // though no messages are pumped in between.
                Refresh();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate with the same target and method compares equal, so this removes
                // the handler added in the constructor. Without it, the status would go on calling
                // into a disposed form.
                m_status.StatusChanged -= new EventHandler(status_StatusChanged);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ultraLabelStatus = new UltraLabel();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            this.ultraLabelStatus.Location = new System.Drawing.Point(12, 12);
            this.ultraLabelStatus.Name = "ultraLabelStatus";
            this.ultraLabelStatus.Size = new System.Drawing.Size(376, 20);
            this.ultraLabelStatus.Text = "Generating the calendar...";
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(376, 20);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 72);
            this.ControlBox = false;
            this.Controls.Add(this.ultraLabelStatus);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FormProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Generating Calendar";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
