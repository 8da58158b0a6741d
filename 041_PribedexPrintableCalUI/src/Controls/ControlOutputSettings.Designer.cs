namespace Pribedex.PrintableCal.UI.Controls
{
    partial class ControlOutputSettings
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
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            this.ultraGroupBoxMargin = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanelMargins = new System.Windows.Forms.TableLayoutPanel();
            this.ultraOptionSetMarginUnits = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.ultraNumericEditorMarginRight = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ultraNumericEditorMarginLeft = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ultraNumericEditorMarginBottom = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ultraLabelMarginTop = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelMargin = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelMarginBottom = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelMarginRight = new Infragistics.Win.Misc.UltraLabel();
            this.ultraNumericEditorMarginTop = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.ultraGroupBoxPageLayout = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraOptionSetOrientation = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxMargin)).BeginInit();
            this.ultraGroupBoxMargin.SuspendLayout();
            this.tableLayoutPanelMargins.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetMarginUnits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxPageLayout)).BeginInit();
            this.ultraGroupBoxPageLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetOrientation)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraGroupBoxMargin
            // 
            this.ultraGroupBoxMargin.Controls.Add(this.tableLayoutPanelMargins);
            this.ultraGroupBoxMargin.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraGroupBoxMargin.Location = new System.Drawing.Point(0, 69);
            this.ultraGroupBoxMargin.Name = "ultraGroupBoxMargin";
            this.ultraGroupBoxMargin.Size = new System.Drawing.Size(285, 126);
            this.ultraGroupBoxMargin.TabIndex = 1;
            this.ultraGroupBoxMargin.Tag = "";
            this.ultraGroupBoxMargin.Text = "Page Margins";
            // 
            // tableLayoutPanelMargins
            // 
            this.tableLayoutPanelMargins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelMargins.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanelMargins.ColumnCount = 4;
            this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanelMargins.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMargins.Controls.Add(this.ultraOptionSetMarginUnits, 0, 0);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraNumericEditorMarginRight, 3, 2);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraNumericEditorMarginLeft, 1, 2);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraNumericEditorMarginBottom, 3, 1);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraLabelMarginTop, 0, 1);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraLabelMargin, 0, 2);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraLabelMarginBottom, 2, 1);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraLabelMarginRight, 2, 2);
            this.tableLayoutPanelMargins.Controls.Add(this.ultraNumericEditorMarginTop, 1, 1);
            this.tableLayoutPanelMargins.Location = new System.Drawing.Point(9, 28);
            this.tableLayoutPanelMargins.Name = "tableLayoutPanelMargins";
            this.tableLayoutPanelMargins.RowCount = 3;
            this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelMargins.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanelMargins.Size = new System.Drawing.Size(272, 87);
            this.tableLayoutPanelMargins.TabIndex = 0;
            // 
            // ultraOptionSetMarginUnits
            // 
            this.ultraOptionSetMarginUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraOptionSetMarginUnits.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraOptionSetMarginUnits.CheckedIndex = 0;
            this.tableLayoutPanelMargins.SetColumnSpan(this.ultraOptionSetMarginUnits, 4);
            valueListItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            valueListItem1.DataValue = "Inches";
            valueListItem1.DisplayText = "";
            valueListItem2.DataValue = "Centimeters";
            this.ultraOptionSetMarginUnits.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.ultraOptionSetMarginUnits.ItemSpacingHorizontal = 4;
            this.ultraOptionSetMarginUnits.ItemSpacingVertical = 4;
            this.ultraOptionSetMarginUnits.Location = new System.Drawing.Point(3, 3);
            this.ultraOptionSetMarginUnits.Name = "ultraOptionSetMarginUnits";
            this.ultraOptionSetMarginUnits.Size = new System.Drawing.Size(266, 23);
            this.ultraOptionSetMarginUnits.TabIndex = 0;
            this.ultraOptionSetMarginUnits.Text = "Inches";
            this.ultraOptionSetMarginUnits.ValueChanged += new System.EventHandler(this.ultraOptionSetMarginUnits_ValueChanged);
            // 
            // ultraNumericEditorMarginRight
            // 
            this.ultraNumericEditorMarginRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraNumericEditorMarginRight.FormatString = "";
            this.ultraNumericEditorMarginRight.Location = new System.Drawing.Point(199, 62);
            this.ultraNumericEditorMarginRight.MinValue = 0;
            this.ultraNumericEditorMarginRight.Name = "ultraNumericEditorMarginRight";
            this.ultraNumericEditorMarginRight.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.ultraNumericEditorMarginRight.PromptChar = ' ';
            this.ultraNumericEditorMarginRight.Size = new System.Drawing.Size(70, 21);
            this.ultraNumericEditorMarginRight.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.ultraNumericEditorMarginRight.SpinIncrement = 0.1;
            this.ultraNumericEditorMarginRight.TabIndex = 8;
            this.ultraNumericEditorMarginRight.Value = 0.3;
            this.ultraNumericEditorMarginRight.ValueChanged += new System.EventHandler(this.ultraNumericEditorMargin_ValueChanged);
            // 
            // ultraNumericEditorMarginLeft
            // 
            this.ultraNumericEditorMarginLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraNumericEditorMarginLeft.FormatString = "";
            this.ultraNumericEditorMarginLeft.Location = new System.Drawing.Point(63, 62);
            this.ultraNumericEditorMarginLeft.MinValue = 0;
            this.ultraNumericEditorMarginLeft.Name = "ultraNumericEditorMarginLeft";
            this.ultraNumericEditorMarginLeft.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.ultraNumericEditorMarginLeft.PromptChar = ' ';
            this.ultraNumericEditorMarginLeft.Size = new System.Drawing.Size(70, 21);
            this.ultraNumericEditorMarginLeft.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.ultraNumericEditorMarginLeft.SpinIncrement = 0.1;
            this.ultraNumericEditorMarginLeft.TabIndex = 6;
            this.ultraNumericEditorMarginLeft.Value = 0.3;
            this.ultraNumericEditorMarginLeft.ValueChanged += new System.EventHandler(this.ultraNumericEditorMargin_ValueChanged);
            // 
            // ultraNumericEditorMarginBottom
            // 
            this.ultraNumericEditorMarginBottom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraNumericEditorMarginBottom.FormatString = "";
            this.ultraNumericEditorMarginBottom.Location = new System.Drawing.Point(199, 33);
            this.ultraNumericEditorMarginBottom.MinValue = 0;
            this.ultraNumericEditorMarginBottom.Name = "ultraNumericEditorMarginBottom";
            this.ultraNumericEditorMarginBottom.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.ultraNumericEditorMarginBottom.PromptChar = ' ';
            this.ultraNumericEditorMarginBottom.Size = new System.Drawing.Size(70, 21);
            this.ultraNumericEditorMarginBottom.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.ultraNumericEditorMarginBottom.SpinIncrement = 0.1;
            this.ultraNumericEditorMarginBottom.TabIndex = 4;
            this.ultraNumericEditorMarginBottom.Value = 0.3;
            this.ultraNumericEditorMarginBottom.ValueChanged += new System.EventHandler(this.ultraNumericEditorMargin_ValueChanged);
            // 
            // ultraLabelMarginTop
            // 
            this.ultraLabelMarginTop.Anchor = System.Windows.Forms.AnchorStyles.Left;
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelMarginTop.Appearance = appearance1;
            this.ultraLabelMarginTop.AutoSize = true;
            this.ultraLabelMarginTop.Location = new System.Drawing.Point(3, 36);
            this.ultraLabelMarginTop.Name = "ultraLabelMarginTop";
            this.ultraLabelMarginTop.Size = new System.Drawing.Size(27, 14);
            this.ultraLabelMarginTop.TabIndex = 1;
            this.ultraLabelMarginTop.Text = "Top:";
            // 
            // ultraLabelMargin
            // 
            this.ultraLabelMargin.Anchor = System.Windows.Forms.AnchorStyles.Left;
            appearance2.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelMargin.Appearance = appearance2;
            this.ultraLabelMargin.AutoSize = true;
            this.ultraLabelMargin.Location = new System.Drawing.Point(3, 65);
            this.ultraLabelMargin.Name = "ultraLabelMargin";
            this.ultraLabelMargin.Size = new System.Drawing.Size(26, 14);
            this.ultraLabelMargin.TabIndex = 5;
            this.ultraLabelMargin.Text = "Left:";
            // 
            // ultraLabelMarginBottom
            // 
            this.ultraLabelMarginBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelMarginBottom.Appearance = appearance3;
            this.ultraLabelMarginBottom.AutoSize = true;
            this.ultraLabelMarginBottom.Location = new System.Drawing.Point(139, 36);
            this.ultraLabelMarginBottom.Name = "ultraLabelMarginBottom";
            this.ultraLabelMarginBottom.Size = new System.Drawing.Size(43, 14);
            this.ultraLabelMarginBottom.TabIndex = 3;
            this.ultraLabelMarginBottom.Text = "Bottom:";
            // 
            // ultraLabelMarginRight
            // 
            this.ultraLabelMarginRight.Anchor = System.Windows.Forms.AnchorStyles.Left;
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelMarginRight.Appearance = appearance4;
            this.ultraLabelMarginRight.AutoSize = true;
            this.ultraLabelMarginRight.Location = new System.Drawing.Point(139, 65);
            this.ultraLabelMarginRight.Name = "ultraLabelMarginRight";
            this.ultraLabelMarginRight.Size = new System.Drawing.Size(34, 14);
            this.ultraLabelMarginRight.TabIndex = 7;
            this.ultraLabelMarginRight.Text = "Right:";
            // 
            // ultraNumericEditorMarginTop
            // 
            this.ultraNumericEditorMarginTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraNumericEditorMarginTop.FormatString = "";
            this.ultraNumericEditorMarginTop.Location = new System.Drawing.Point(63, 33);
            this.ultraNumericEditorMarginTop.MinValue = 0;
            this.ultraNumericEditorMarginTop.Name = "ultraNumericEditorMarginTop";
            this.ultraNumericEditorMarginTop.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.ultraNumericEditorMarginTop.PromptChar = ' ';
            this.ultraNumericEditorMarginTop.Size = new System.Drawing.Size(70, 21);
            this.ultraNumericEditorMarginTop.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.ultraNumericEditorMarginTop.SpinIncrement = 0.1;
            this.ultraNumericEditorMarginTop.TabIndex = 2;
            this.ultraNumericEditorMarginTop.Value = 0.3;
            this.ultraNumericEditorMarginTop.ValueChanged += new System.EventHandler(this.ultraNumericEditorMargin_ValueChanged);
            // 
            // ultraGroupBoxPageLayout
            // 
            this.ultraGroupBoxPageLayout.Controls.Add(this.ultraOptionSetOrientation);
            this.ultraGroupBoxPageLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraGroupBoxPageLayout.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupBoxPageLayout.Name = "ultraGroupBoxPageLayout";
            this.ultraGroupBoxPageLayout.Size = new System.Drawing.Size(285, 69);
            this.ultraGroupBoxPageLayout.TabIndex = 0;
            this.ultraGroupBoxPageLayout.Tag = "";
            this.ultraGroupBoxPageLayout.Text = "Page Orientation";
            // 
            // ultraOptionSetOrientation
            // 
            this.ultraOptionSetOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraOptionSetOrientation.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraOptionSetOrientation.CheckedIndex = 1;
            valueListItem3.DataValue = "Portrait";
            valueListItem3.DisplayText = "";
            valueListItem4.DataValue = "Landscape";
            this.ultraOptionSetOrientation.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem3,
            valueListItem4});
            this.ultraOptionSetOrientation.ItemSpacingHorizontal = 4;
            this.ultraOptionSetOrientation.ItemSpacingVertical = 4;
            this.ultraOptionSetOrientation.Location = new System.Drawing.Point(12, 29);
            this.ultraOptionSetOrientation.Name = "ultraOptionSetOrientation";
            this.ultraOptionSetOrientation.Size = new System.Drawing.Size(265, 23);
            this.ultraOptionSetOrientation.TabIndex = 2;
            this.ultraOptionSetOrientation.Text = "Landscape";
            // 
            // ControlOutputSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraGroupBoxMargin);
            this.Controls.Add(this.ultraGroupBoxPageLayout);
            this.Name = "ControlOutputSettings";
            this.Size = new System.Drawing.Size(285, 271);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxMargin)).EndInit();
            this.ultraGroupBoxMargin.ResumeLayout(false);
            this.tableLayoutPanelMargins.ResumeLayout(false);
            this.tableLayoutPanelMargins.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetMarginUnits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorMarginTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxPageLayout)).EndInit();
            this.ultraGroupBoxPageLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetOrientation)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxMargin;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMargins;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditorMarginRight;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditorMarginLeft;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditorMarginBottom;
        private Infragistics.Win.Misc.UltraLabel ultraLabelMarginTop;
        private Infragistics.Win.Misc.UltraLabel ultraLabelMargin;
        private Infragistics.Win.Misc.UltraLabel ultraLabelMarginBottom;
        private Infragistics.Win.Misc.UltraLabel ultraLabelMarginRight;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditorMarginTop;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBoxPageLayout;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSetOrientation;
        private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSetMarginUnits;
    }
}
