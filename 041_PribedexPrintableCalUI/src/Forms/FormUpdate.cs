/*
 * Keeps one static window and reuses it until it is disposed. Both CreateInstance overloads go
 * through GetInstance, which binds the settings and the auto-check box. The first overload sets a
 * flag so the Shown handler starts an UpdateChecker; the second passes a known result straight to
 * ShowUpdateInfo. A checker's completion is marshalled back to the window's thread and rendered by
 * the same ShowUpdateInfo. The check box writes into the bound settings, and Download opens the
 * download page and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Utilities;

namespace Pribedex.PrintableCal.UI.Forms
{
    /// <summary>
    /// Tells whether a newer version is available and offers its download page. There is one
    /// window per process: CreateInstance hands back the open one when there is one. Made without
    /// an update check's result, the window checks when it is shown.
    /// </summary>
    public class FormUpdate : Form
    {
        public const string DownloadPage = "http://www.calendar-maker.example/Download";

        /// <summary>
        /// Replaced only once the current window is disposed, so every call before then returns the
        /// same object.
        /// </summary>
        private static FormUpdate s_instance;

        private ProgramSettings m_settings;
        private bool m_checkWhenShown;
        private UltraLabel ultraLabelMessage;
        private UltraCheckEditor ultraCheckEditorAutoCheck;
        private UltraButton ultraButtonDownload;
        private UltraButton ultraButtonClose;

        private FormUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window for "check for updates": it checks when shown.
        /// </summary>
        public static FormUpdate CreateInstance(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, AddInType addInType)
        {
            FormUpdate form = GetInstance(settings);
            // The flag is consumed by FormUpdate_Shown. Download stays disabled until a result
            // arrives.
            form.m_checkWhenShown = true;
            form.ultraLabelMessage.Text = "Checking for updates...";
            form.ultraButtonDownload.Enabled = false;
            return form;
        }

        /// <summary>
        /// The window showing the result of a check already made.
        /// </summary>
        public static FormUpdate CreateInstance(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, AddInType addInType, UpdateInfo updateInfo)
        {
            FormUpdate form = GetInstance(settings);
            form.ShowUpdateInfo(updateInfo);
            return form;
        }

        private static FormUpdate GetInstance(ProgramSettings settings)
        {
            // A disposed form cannot be shown again, so a new one is built.
            if (s_instance == null || s_instance.IsDisposed)
            {
                s_instance = new FormUpdate();
            }
            // The settings are assigned before the check box because setting Checked may raise
            // CheckedChanged, whose handler writes into m_settings. With null settings, the box
            // shows checked and the handler writes nothing.
            s_instance.m_settings = settings;
            s_instance.ultraCheckEditorAutoCheck.Checked = settings == null || settings.AutoUpdateCheckEnabled;
            return s_instance;
        }

        private void ShowUpdateInfo(UpdateInfo updateInfo)
        {
            // An error message takes precedence over availability in the text. Download is still
            // enabled only by UpdateIsAvailable.
            if (!string.IsNullOrEmpty(updateInfo.ErrorMessage))
            {
                ultraLabelMessage.Text = "Unable to check for updates:\r\n" + updateInfo.ErrorMessage;
            }
            else if (updateInfo.UpdateIsAvailable)
            {
                ultraLabelMessage.Text = "Version " + VersionInfo.GetVersion(updateInfo.AvailableVersion) + " is available. You have version " +
                    VersionInfo.GetVersion(updateInfo.CurrentVersion) + ".\r\n\r\nClick Download to get the new version.";
            }
            else
            {
                ultraLabelMessage.Text = "You have the latest version.";
            }
            ultraButtonDownload.Enabled = updateInfo.UpdateIsAvailable;
        }

        private void FormUpdate_Shown(object sender, EventArgs e)
        {
            if (m_checkWhenShown)
            {
                // The flag is cleared before the check starts, so each request runs a single
                // check.
                m_checkWhenShown = false;
                UpdateChecker checker = new UpdateChecker();
                checker.UpdateCheckCompleted += new UpdateCheckCompletedEventHandler(checker_UpdateCheckCompleted);
                // The result arrives through UpdateCheckCompleted, which is handled below.
                checker.CheckForUpdates();
            }
        }

        /// <summary>
        /// Raised on the checker's thread; the result is shown on the window's thread.
        /// </summary>
        private void checker_UpdateCheckCompleted(object sender, UpdateInfo updateInfo)
        {
            // BeginInvoke needs a window handle. If the window was disposed or never created, the
            // result is dropped. BeginInvoke returns without waiting for the text to change.
            if (!IsDisposed && IsHandleCreated)
            {
                BeginInvoke(new Action(() => ShowUpdateInfo(updateInfo)));
            }
        }

        private void ultraCheckEditorAutoCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (m_settings != null)
            {
                // The setting is changed in the shared settings object immediately, not when the
                // window closes.
                m_settings.AutoUpdateCheckEnabled = ultraCheckEditorAutoCheck.Checked;
            }
        }

        private void ultraButtonDownload_Click(object sender, EventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage(DownloadPage);
                // The window closes only if opening the page did not throw.
                Close();
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void InitializeComponent()
        {
            this.ultraLabelMessage = new UltraLabel();
            this.ultraCheckEditorAutoCheck = new UltraCheckEditor();
            this.ultraButtonDownload = new UltraButton();
            this.ultraButtonClose = new UltraButton();
            this.SuspendLayout();
            this.ultraLabelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ultraLabelMessage.Location = new System.Drawing.Point(12, 17);
            this.ultraLabelMessage.Name = "ultraLabelMessage";
            this.ultraLabelMessage.Size = new System.Drawing.Size(400, 80);
            this.ultraCheckEditorAutoCheck.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ultraCheckEditorAutoCheck.AutoSize = true;
            this.ultraCheckEditorAutoCheck.Location = new System.Drawing.Point(12, 111);
            this.ultraCheckEditorAutoCheck.Name = "ultraCheckEditorAutoCheck";
            this.ultraCheckEditorAutoCheck.Text = "Check for updates automatically";
            this.ultraCheckEditorAutoCheck.CheckedChanged += new EventHandler(this.ultraCheckEditorAutoCheck_CheckedChanged);
            this.ultraButtonDownload.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ultraButtonDownload.Appearance.Image = Properties.Resources.download;
            this.ultraButtonDownload.Location = new System.Drawing.Point(236, 106);
            this.ultraButtonDownload.Name = "ultraButtonDownload";
            this.ultraButtonDownload.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonDownload.Text = "Download";
            this.ultraButtonDownload.Click += new EventHandler(this.ultraButtonDownload_Click);
            this.ultraButtonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ultraButtonClose.DialogResult = DialogResult.Cancel;
            this.ultraButtonClose.Location = new System.Drawing.Point(327, 106);
            this.ultraButtonClose.Name = "ultraButtonClose";
            this.ultraButtonClose.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonClose.Text = "Close";
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.ultraButtonClose;
            this.ClientSize = new System.Drawing.Size(424, 145);
            this.Controls.Add(this.ultraLabelMessage);
            this.Controls.Add(this.ultraCheckEditorAutoCheck);
            this.Controls.Add(this.ultraButtonDownload);
            this.Controls.Add(this.ultraButtonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUpdate";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Check for Updates";
            this.Shown += new EventHandler(this.FormUpdate_Shown);
            this.ResumeLayout(false);
        }
    }
}
