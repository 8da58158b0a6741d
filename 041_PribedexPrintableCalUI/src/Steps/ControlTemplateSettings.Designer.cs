namespace Pribedex.PrintableCal.UI.Steps
{
    partial class ControlTemplateSettings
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlTemplateSettings));
            this.ultraButtonNext = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonBack = new Infragistics.Win.Misc.UltraButton();
            this.ultraGroupBoxSettings = new Infragistics.Win.Misc.UltraGroupBox();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.ultraPictureBoxProductName = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.controlBanner = new Pribedex.PrintableCal.UI.Controls.ControlBanner();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxSettings)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraButtonNext
            // 
            appearance9.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.next_blue;
            appearance9.ImageHAlign = Infragistics.Win.HAlign.Center;
            this.ultraButtonNext.Appearance = appearance9;
            this.ultraButtonNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.ultraButtonNext.Location = new System.Drawing.Point(257, 4);
            this.ultraButtonNext.Name = "ultraButtonNext";
            this.ultraButtonNext.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonNext.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonNext.TabIndex = 29;
            this.ultraButtonNext.Text = "Next";
            this.ultraButtonNext.Click += new System.EventHandler(this.ultraButtonNext_Click);
            // 
            // ultraButtonBack
            // 
            appearance1.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.back_blue;
            this.ultraButtonBack.Appearance = appearance1;
            this.ultraButtonBack.Dock = System.Windows.Forms.DockStyle.Right;
            this.ultraButtonBack.Location = new System.Drawing.Point(168, 4);
            this.ultraButtonBack.Name = "ultraButtonBack";
            this.ultraButtonBack.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonBack.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonBack.TabIndex = 28;
            this.ultraButtonBack.Text = "Back";
            this.ultraButtonBack.Click += new System.EventHandler(this.ultraButtonBack_Click);
            // 
            // ultraGroupBoxSettings
            // 
            this.ultraGroupBoxSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraGroupBoxSettings.Location = new System.Drawing.Point(8, 52);
            this.ultraGroupBoxSettings.Name = "ultraGroupBoxSettings";
            this.ultraGroupBoxSettings.Size = new System.Drawing.Size(334, 41);
            this.ultraGroupBoxSettings.TabIndex = 30;
            this.ultraGroupBoxSettings.Text = "Template Options";
            this.ultraGroupBoxSettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ControlTemplateSettings_MouseDown);
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.Transparent;
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(8, 48);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(334, 4);
            this.panelTop.TabIndex = 40;
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.Color.Transparent;
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 48);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(8, 498);
            this.panelLeft.TabIndex = 37;
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.Color.Transparent;
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(342, 48);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(8, 498);
            this.panelRight.TabIndex = 38;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.Color.Transparent;
            this.panelButtons.Controls.Add(this.ultraButtonBack);
            this.panelButtons.Controls.Add(this.panel3);
            this.panelButtons.Controls.Add(this.ultraButtonNext);
            this.panelButtons.Controls.Add(this.ultraPictureBoxProductName);
            this.panelButtons.Controls.Add(this.panel1);
            this.panelButtons.Controls.Add(this.panel2);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 546);
            this.panelButtons.MinimumSize = new System.Drawing.Size(200, 31);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(350, 31);
            this.panelButtons.TabIndex = 35;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(253, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(4, 27);
            this.panel3.TabIndex = 29;
            // 
            // ultraPictureBoxProductName
            // 
            appearance2.BorderColor = System.Drawing.Color.Transparent;
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.ultraPictureBoxProductName.Appearance = appearance2;
            this.ultraPictureBoxProductName.AutoSize = true;
            this.ultraPictureBoxProductName.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBoxProductName.Dock = System.Windows.Forms.DockStyle.Left;
            this.ultraPictureBoxProductName.Image = ((object)(resources.GetObject("ultraPictureBoxProductName.Image")));
            this.ultraPictureBoxProductName.Location = new System.Drawing.Point(0, 4);
            this.ultraPictureBoxProductName.Name = "ultraPictureBoxProductName";
            this.ultraPictureBoxProductName.Padding = new System.Drawing.Size(4, 0);
            this.ultraPictureBoxProductName.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.ultraPictureBoxProductName.Size = new System.Drawing.Size(116, 27);
            this.ultraPictureBoxProductName.TabIndex = 21;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(342, 4);
            this.panel1.TabIndex = 26;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(342, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(8, 31);
            this.panel2.TabIndex = 27;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.Transparent;
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 577);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(350, 3);
            this.panelBottom.TabIndex = 36;
            // 
            // controlBanner
            // 
            this.controlBanner.BackColor = System.Drawing.Color.FromArgb(0, 161, 255);
            this.controlBanner.BackgroundColor = System.Drawing.Color.FromArgb(0, 161, 255);
            this.controlBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.controlBanner.Icon = null;
            this.controlBanner.Location = new System.Drawing.Point(0, 0);
            this.controlBanner.Name = "controlBanner";
            this.controlBanner.Size = new System.Drawing.Size(350, 48);
            this.controlBanner.TabIndex = 39;
            this.controlBanner.TextColor = System.Drawing.Color.White;
            // 
            // ControlTemplateSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.ultraGroupBoxSettings);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.controlBanner);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelBottom);
            this.Name = "ControlTemplateSettings";
            this.Size = new System.Drawing.Size(350, 580);
            this.VisibleChanged += new System.EventHandler(this.ControlTemplateSettings_VisibleChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ControlTemplateSettings_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxSettings)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraButton ultraButtonBack;
        private Infragistics.Win.Misc.UltraButton ultraButtonNext;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxSettings;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelRight;
        private Controls.ControlBanner controlBanner;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Panel panel3;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBoxProductName;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panelBottom;
    }
}
