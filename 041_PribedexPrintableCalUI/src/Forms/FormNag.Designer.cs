namespace Pribedex.PrintableCal.UI.Forms
{
    partial class FormNag
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNag));
            this.ultraButtonContinue = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonUpgrade = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabelNag = new Infragistics.Win.Misc.UltraLabel();
            this.ultraCheckEditorDontShow = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorDontShow)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraButtonContinue
            // 
            this.ultraButtonContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ultraButtonContinue.Location = new System.Drawing.Point(500, 166);
            this.ultraButtonContinue.Name = "ultraButtonContinue";
            this.ultraButtonContinue.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonContinue.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonContinue.TabIndex = 4;
            this.ultraButtonContinue.Text = "Continue";
            // 
            // ultraButtonUpgrade
            // 
            this.ultraButtonUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.upgrade16;
            this.ultraButtonUpgrade.Appearance = appearance1;
            this.ultraButtonUpgrade.Location = new System.Drawing.Point(409, 166);
            this.ultraButtonUpgrade.Name = "ultraButtonUpgrade";
            this.ultraButtonUpgrade.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonUpgrade.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonUpgrade.TabIndex = 3;
            this.ultraButtonUpgrade.Text = "Upgrade";
            this.ultraButtonUpgrade.Click += new System.EventHandler(this.ultraButtonUpgrade_Click);
            // 
            // ultraLabelNag
            // 
            this.ultraLabelNag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelNag.Appearance = appearance2;
            this.ultraLabelNag.Location = new System.Drawing.Point(114, 17);
            this.ultraLabelNag.Name = "ultraLabelNag";
            this.ultraLabelNag.Size = new System.Drawing.Size(471, 143);
            this.ultraLabelNag.TabIndex = 1;
            this.ultraLabelNag.Text = resources.GetString("ultraLabelNag.Text");
            // 
            // ultraCheckEditorDontShow
            // 
            this.ultraCheckEditorDontShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ultraCheckEditorDontShow.AutoSize = true;
            this.ultraCheckEditorDontShow.Location = new System.Drawing.Point(12, 171);
            this.ultraCheckEditorDontShow.Name = "ultraCheckEditorDontShow";
            this.ultraCheckEditorDontShow.Size = new System.Drawing.Size(128, 17);
            this.ultraCheckEditorDontShow.TabIndex = 2;
            this.ultraCheckEditorDontShow.Text = "Don't show this again";
            this.ultraCheckEditorDontShow.CheckedChanged += new System.EventHandler(this.ultraCheckEditorDontShow_CheckedChanged);
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.Image = resources.GetObject("ultraPictureBox1.Image");
            this.ultraPictureBox1.Location = new System.Drawing.Point(12, 17);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.ultraPictureBox1.Size = new System.Drawing.Size(96, 96);
            this.ultraPictureBox1.TabIndex = 0;
            // 
            // FormNag
            // 
            this.AcceptButton = this.ultraButtonContinue;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(597, 205);
            this.Controls.Add(this.ultraCheckEditorDontShow);
            this.Controls.Add(this.ultraPictureBox1);
            this.Controls.Add(this.ultraLabelNag);
            this.Controls.Add(this.ultraButtonUpgrade);
            this.Controls.Add(this.ultraButtonContinue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormNag";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Would You Like to Upgrade?";
            ((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorDontShow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.Misc.UltraButton ultraButtonContinue;
        private Infragistics.Win.Misc.UltraButton ultraButtonUpgrade;
        private Infragistics.Win.Misc.UltraLabel ultraLabelNag;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorDontShow;
    }
}
