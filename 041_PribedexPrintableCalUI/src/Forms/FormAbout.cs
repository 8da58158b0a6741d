using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Utilities;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;

namespace Pribedex.PrintableCal.UI.Forms
{
    public class FormAbout : Form
    {
        #region Member Variables
        /// <summary>
        /// Passed through unchanged to FormUpdate when checking for updates.
        /// </summary>
        private AddInType m_addInType;
        /// <summary>
        /// Read twice: to build grid rows, and again to hand to the update and upgrade dialogs.
        /// </summary>
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceAddins;
        private ProgramSettings m_settings;
        private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templateAddins;

        private System.ComponentModel.IContainer components = null;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
        private Infragistics.Win.Misc.UltraLabel ultraLabelProductName;
        private Infragistics.Win.Misc.UltraLabel ultraLabelVersion;
        private Infragistics.Win.Misc.UltraLabel ultraLabelCopyright;
        private Infragistics.Win.Misc.UltraLabel ultraLabelRegistered;
        private Infragistics.Win.Misc.UltraButton ultraButtonUpgrade;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource;
        private Infragistics.Win.Misc.UltraButton ultraButtonCheckForUpdates;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run before the refresh calls, because both write into controls
        /// and the data source that it creates.
        /// </summary>
        public FormAbout(IEnumerable<Lazy<ITemplate, ITemplateType>> templateAddins, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> calendarSourceAddins, ProgramSettings settings, AddInType addInType)
        {
            m_addInType = addInType;
            m_settings = settings;
            m_templateAddins = templateAddins;
            m_calendarSourceAddins = calendarSourceAddins;
            InitializeComponent();

            // Both calls share one try, so an exception in RefreshLicenseInfo also skips
            // RefreshAddins.
            try
            {
                RefreshLicenseInfo();
                RefreshAddins();
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Appends rows to ultraDataSource, first for calendar sources and then for templates. The
        /// grid groups these rows by their Type cell. Nothing is cleared first, so calling this
        /// twice would duplicate rows.
        /// </summary>
        private void RefreshAddins()
        {
            // Holds the assembly file names already added. Several calendar source types from one
            // assembly therefore produce a single row.
            List<string> existing = new List<string>();
            foreach(var addin in m_calendarSourceAddins)
            {
                try
                {
                    // Reading Value creates the lazy add-in instance. If that or reading the
                    // assembly metadata throws, the empty catch drops only this add-in.
                    AssemblyInfoHelper assemblyInfo = new AssemblyInfoHelper(addin.Value.GetType());

                    if (!existing.Contains(assemblyInfo.FileName))
                    {
                        existing.Add(assemblyInfo.FileName);
                        UltraDataRow row = ultraDataSource.Rows.Add();
                        row.SetCellValue("Type", "Calendar Data Sources");
                        row.SetCellValue("Title", assemblyInfo.Title);
                        row.SetCellValue("Version", VersionInfo.GetVersion(assemblyInfo.AssemblyVersion));
                        row.SetCellValue("Publisher", assemblyInfo.Company);
                        row.SetCellValue("Description", assemblyInfo.Description);
                        // The path is built from the add-in folder plus the bare file name, not
                        // the assembly's actual load location.
                        row.SetCellValue("Filename", FileUtils.AddinPath + "\\" + assemblyInfo.FileName);
                    }
                }
                catch
                {
                }
            }

            // Templates get no file-name check, so each template type adds its own row even when
            // several share an assembly.
            foreach (var addin in m_templateAddins)
            {
                try
                {
                    AssemblyInfoHelper assemblyInfo = new AssemblyInfoHelper(addin.Value.GetType());
                    UltraDataRow row = ultraDataSource.Rows.Add();
                    row.SetCellValue("Type", "Templates");
                    row.SetCellValue("Title", assemblyInfo.Title);
                    row.SetCellValue("Version", VersionInfo.GetVersion(assemblyInfo.AssemblyVersion));
                    row.SetCellValue("Publisher", assemblyInfo.Company);
                    row.SetCellValue("Description", assemblyInfo.Description);
                    row.SetCellValue("Filename", FileUtils.AddinPath + "\\" + assemblyInfo.FileName);
                }
                catch
                {
                }
            }

            // Processes pending window messages so the grid has bound the new rows before columns
            // are sized to them.
            Application.DoEvents();
            // Sizes columns only to rows currently visible. AutoFitStyle.ExtendLastColumn then
            // stretches the last column to the remaining width.
            ultraGrid.DisplayLayout.Bands[0].PerformAutoResizeColumns(true, PerformAutoSizeType.VisibleRows);

        }

        /// <summary>
        /// Also re-run after the upgrade dialog closes, so every label it sets must be assigned on
        /// each path rather than relying on designer defaults.
        /// </summary>
        private void RefreshLicenseInfo()
        {
            AssemblyInfoHelper assemblyInfo = new AssemblyInfoHelper(GetType());

            // product Name
            if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
            {
                ultraLabelProductName.Text = "PrintableCal Trial";
            }
            else
            {
                ultraLabelProductName.Text = EnumUtils.GetDescription(LicenseValidator.Instance.LicenseType);
            }

            // copyright
            ultraLabelCopyright.Text = string.Format("{0}", assemblyInfo.Copyright);

            // version
            string version = Assembly.GetAssembly(this.GetType()).GetName().Version.ToString();
            // The raw assembly version string is passed through VersionInfo.GetVersion for
            // display.
            ultraLabelVersion.Text = string.Format("Version {0}", VersionInfo.GetVersion(version));

            // Registered To       
            if (LicenseValidator.Instance.ActivationKey.Length > 0 && LicenseValidator.Instance.IsValid)
            {
                string key = LicenseValidator.Instance.ActivationKey;
                string activationKey = "";
                // A key already containing a dash is shown as stored. Otherwise a dash is inserted
                // after every fifth character, except where fewer than five characters follow. For
                // example, a 15-character key gets dashes after positions 5 and 10, giving three
                // groups of five.
                if (key.Contains("-"))
                {
                    activationKey = key;
                }
                else
                {

                    for (var i = 0; i < key.Length; i++)
                    {
                        activationKey += key[i];
                        if (i < key.Length - 5 && (i + 1) % 5 == 0)
                        {
                            activationKey += "-";
                        }
                    }
                }

                if (LicenseValidator.Instance.IsEvaluation && !LicenseValidator.Instance.EvaluationExpired)
                {
                    // One or fewer remaining days gives "day." and more gives "days.".
                    ultraLabelRegistered.Text = "This trial will expire in " + LicenseValidator.Instance.EvaluationRemainingDays.ToString() + " day";
                    if (LicenseValidator.Instance.EvaluationRemainingDays > 1)
                    {
                        ultraLabelRegistered.Text += "s.";
                    }
                    else
                    {
                        ultraLabelRegistered.Text += ".";
                    }

                    // During a trial the same button is relabelled Purchase with a different icon.
                    // Its click still opens FormUpgrade.
                    ultraButtonUpgrade.Appearance.Image = Properties.Resources.purchase16;
                    ultraButtonUpgrade.Text = "Purchase";
                }
                else
                {
                    ultraLabelRegistered.Text = "Activation Key: " + activationKey;
                }

                SynchronizationContext.SetSynchronizationContext(ThreadUtils.SyncContext);

            }
            else
            {
                // Shown whenever there is no activation key or the license is not valid.
                ultraLabelRegistered.Text = "This product is free for business and personal use. Enjoy!";
            }

            // During an evaluation the button stays visible, labelled Purchase, even for an
            // Ultimate license type.
            if (LicenseValidator.Instance.LicenseType == LicenseType.Ultimate && !LicenseValidator.Instance.IsEvaluation)
            {
                ultraButtonUpgrade.Visible = false;
            }
        }

        /// <summary>
        /// CreateInstance may hand back a form that is already showing. That one is brought to the
        /// front rather than opened a second time as a modal dialog.
        /// </summary>
        private void ultraButtonCheckForUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                FormUpdate form = FormUpdate.CreateInstance(m_settings, m_calendarSourceAddins, m_addInType);
                if (!form.Visible)
                {
                    form.ShowDialog();
                }
                else
                {
                    form.BringToFront();
                }
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonRenew_Click(object sender, EventArgs e)
        {
            try
            {
                RenewHelper.ShowRenewalPage();
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the upgrade form once it closes. RefreshLicenseInfo
                // then updates the labels and button to reflect any new activation.
                using (FormUpgrade form = new FormUpgrade(m_settings, m_calendarSourceAddins))
                {
                    form.ShowDialog();
                    RefreshLicenseInfo();
                }
            }
            catch (System.Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The six data-source columns must keep the names that RefreshAddins passes to
        /// SetCellValue. The Type column is created as a group-by column sorted ascending, and the
        /// OutlookGroupBy view with the "[value]" mask shows each group under just its Type text,
        /// expanded. Editing, selection, adding and deleting are all turned off. The Close button
        /// returns DialogResult.OK and is the AcceptButton, so Enter also closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, true);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Title");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Version");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Publisher");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Filename");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Type");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Title");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn3 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Version");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn4 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Publisher");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn5 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn6 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Filename");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabelProductName = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelVersion = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelCopyright = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelRegistered = new Infragistics.Win.Misc.UltraLabel();
            this.ultraButtonUpgrade = new Infragistics.Win.Misc.UltraButton();
            this.ultraGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ultraButtonCheckForUpdates = new Infragistics.Win.Misc.UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraButtonCancel
            // 
            this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ultraButtonCancel.Location = new System.Drawing.Point(615, 513);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.TabIndex = 0;
            this.ultraButtonCancel.Text = "Close";
            // 
            // ultraLabelProductName
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelProductName.Appearance = appearance1;
            this.ultraLabelProductName.AutoSize = true;
            this.ultraLabelProductName.Font = new System.Drawing.Font("Segoe UI Light", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraLabelProductName.Location = new System.Drawing.Point(114, 9);
            this.ultraLabelProductName.Name = "ultraLabelProductName";
            this.ultraLabelProductName.Size = new System.Drawing.Size(117, 32);
            this.ultraLabelProductName.TabIndex = 1;
            this.ultraLabelProductName.Text = "PrintableCal";
            this.ultraLabelProductName.UseAppStyling = false;
            // 
            // ultraLabelVersion
            // 
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelVersion.Appearance = appearance2;
            this.ultraLabelVersion.AutoSize = true;
            this.ultraLabelVersion.Location = new System.Drawing.Point(127, 43);
            this.ultraLabelVersion.Name = "ultraLabelVersion";
            this.ultraLabelVersion.Size = new System.Drawing.Size(0, 0);
            this.ultraLabelVersion.TabIndex = 2;
            // 
            // ultraLabelCopyright
            // 
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelCopyright.Appearance = appearance3;
            this.ultraLabelCopyright.AutoSize = true;
            this.ultraLabelCopyright.Location = new System.Drawing.Point(127, 62);
            this.ultraLabelCopyright.Name = "ultraLabelCopyright";
            this.ultraLabelCopyright.Size = new System.Drawing.Size(259, 14);
            this.ultraLabelCopyright.TabIndex = 3;
            this.ultraLabelCopyright.Text = "Copyright © 2017 PribeDex LLC. All rights reserved.";
            // 
            // ultraLabelRegistered
            // 
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelRegistered.Appearance = appearance4;
            this.ultraLabelRegistered.AutoSize = true;
            this.ultraLabelRegistered.Location = new System.Drawing.Point(127, 81);
            this.ultraLabelRegistered.Name = "ultraLabelRegistered";
            this.ultraLabelRegistered.Size = new System.Drawing.Size(292, 14);
            this.ultraLabelRegistered.TabIndex = 4;
            this.ultraLabelRegistered.Text = "This product is free for business and personal use. Enjoy! ";
            // 
            // ultraButtonUpgrade
            // 
            this.ultraButtonUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            appearance5.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.upgrade16;
            this.ultraButtonUpgrade.Appearance = appearance5;
            this.ultraButtonUpgrade.Location = new System.Drawing.Point(572, 12);
            this.ultraButtonUpgrade.Name = "ultraButtonUpgrade";
            this.ultraButtonUpgrade.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonUpgrade.Size = new System.Drawing.Size(128, 27);
            this.ultraButtonUpgrade.TabIndex = 6;
            this.ultraButtonUpgrade.Text = "Upgrade";
            this.ultraButtonUpgrade.Click += new System.EventHandler(this.ultraButtonUpgrade_Click);
            // 
            // ultraGrid
            // 
            this.ultraGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraGrid.DataSource = this.ultraDataSource;
            this.ultraGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            ultraGridBand1.ColHeadersVisible = false;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6});
            this.ultraGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGrid.DisplayLayout.GroupByBox.Hidden = true;
            this.ultraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.ultraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.ultraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGrid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.ultraGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ultraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid.DisplayLayout.Override.GroupByRowDescriptionMask = "[value]";
            this.ultraGrid.DisplayLayout.Override.GroupByRowInitialExpansionState = Infragistics.Win.UltraWinGrid.GroupByRowInitialExpansionState.Expanded;
            this.ultraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this.ultraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.ultraGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraGrid.Location = new System.Drawing.Point(12, 133);
            this.ultraGrid.Name = "ultraGrid";
            this.ultraGrid.Size = new System.Drawing.Size(688, 374);
            this.ultraGrid.TabIndex = 8;
            this.ultraGrid.Text = "Add-Ins";
            // 
            // ultraDataSource
            // 
            this.ultraDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2,
            ultraDataColumn3,
            ultraDataColumn4,
            ultraDataColumn5,
            ultraDataColumn6});
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.Image = ((object)(resources.GetObject("ultraPictureBox1.Image")));
            this.ultraPictureBox1.Location = new System.Drawing.Point(12, 12);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.ultraPictureBox1.Size = new System.Drawing.Size(96, 96);
            this.ultraPictureBox1.TabIndex = 0;
            // 
            // ultraButtonCheckForUpdates
            // 
            this.ultraButtonCheckForUpdates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonCheckForUpdates.Location = new System.Drawing.Point(572, 45);
            this.ultraButtonCheckForUpdates.Name = "ultraButtonCheckForUpdates";
            this.ultraButtonCheckForUpdates.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonCheckForUpdates.Size = new System.Drawing.Size(128, 27);
            this.ultraButtonCheckForUpdates.TabIndex = 7;
            this.ultraButtonCheckForUpdates.Text = "Check For Updates";
            this.ultraButtonCheckForUpdates.Click += new System.EventHandler(this.ultraButtonCheckForUpdates_Click);
            // 
            // FormAbout
            // 
            this.AcceptButton = this.ultraButtonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(712, 552);
            this.Controls.Add(this.ultraButtonCheckForUpdates);
            this.Controls.Add(this.ultraGrid);
            this.Controls.Add(this.ultraButtonUpgrade);
            this.Controls.Add(this.ultraLabelRegistered);
            this.Controls.Add(this.ultraLabelCopyright);
            this.Controls.Add(this.ultraLabelVersion);
            this.Controls.Add(this.ultraLabelProductName);
            this.Controls.Add(this.ultraPictureBox1);
            this.Controls.Add(this.ultraButtonCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.ultraGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
