namespace Pribedex.PrintableCal.Common
{
	partial class ControlInstructions
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this.ultraExpandableGroupBox = new Infragistics.Win.Misc.UltraExpandableGroupBox();
			this.ultraExpandableGroupBoxPanel = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBox)).BeginInit();
			this.ultraExpandableGroupBox.SuspendLayout();
			this.ultraExpandableGroupBoxPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraExpandableGroupBox
			// 
			appearance5.BackColor = System.Drawing.Color.White;
			this.ultraExpandableGroupBox.Appearance = appearance5;
			this.ultraExpandableGroupBox.BorderStyle = Infragistics.Win.Misc.GroupBoxBorderStyle.None;
			this.ultraExpandableGroupBox.Controls.Add(this.ultraExpandableGroupBoxPanel);
			this.ultraExpandableGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraExpandableGroupBox.Expanded = false;
			this.ultraExpandableGroupBox.ExpandedSize = new System.Drawing.Size(607, 490);
			this.ultraExpandableGroupBox.ExpansionIndicatorCollapsed = global::Pribedex.PrintableCal.Common.Properties.Resources.expand;
			this.ultraExpandableGroupBox.ExpansionIndicatorExpanded = global::Pribedex.PrintableCal.Common.Properties.Resources.collapse;
			appearance1.BackColor = System.Drawing.Color.White;
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.None;
			appearance1.FontData.SizeInPoints = 11F;
			appearance1.ForeColor = System.Drawing.Color.DimGray;
			this.ultraExpandableGroupBox.HeaderAppearance = appearance1;
			this.ultraExpandableGroupBox.HeaderClickAction = Infragistics.Win.Misc.GroupBoxHeaderClickAction.ToggleExpansion;
			appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(161)))), ((int)(((byte)(255)))));
			this.ultraExpandableGroupBox.HeaderHotTrackingAppearance = appearance2;
			this.ultraExpandableGroupBox.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopInsideBorder;
			this.ultraExpandableGroupBox.Location = new System.Drawing.Point(0, 0);
			this.ultraExpandableGroupBox.Name = "ultraExpandableGroupBox";
			this.ultraExpandableGroupBox.ShowFocus = false;
			this.ultraExpandableGroupBox.Size = new System.Drawing.Size(607, 20);
			this.ultraExpandableGroupBox.TabIndex = 0;
			this.ultraExpandableGroupBox.Text = "Instructions";
			this.ultraExpandableGroupBox.UseAppStyling = false;
			this.ultraExpandableGroupBox.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
			this.ultraExpandableGroupBox.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2010;
			this.ultraExpandableGroupBox.ExpandedStateChanged += new System.EventHandler(this.ultraExpandableGroupBox_ExpandedStateChanged);
			this.ultraExpandableGroupBox.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraExpandableGroupBox_MouseEnterElement);
			this.ultraExpandableGroupBox.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ultraExpandableGroupBox_MouseLeaveElement);
			this.ultraExpandableGroupBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraExpandableGroupBox_MouseClick);
			// 
			// ultraExpandableGroupBoxPanel
			// 
			this.ultraExpandableGroupBoxPanel.Controls.Add(this.tableLayoutPanel);
			this.ultraExpandableGroupBoxPanel.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraExpandableGroupBoxPanel.Name = "ultraExpandableGroupBoxPanel";
			this.ultraExpandableGroupBoxPanel.Size = new System.Drawing.Size(601, 468);
			this.ultraExpandableGroupBoxPanel.TabIndex = 0;
			this.ultraExpandableGroupBoxPanel.Visible = false;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.AutoScroll = true;
			this.tableLayoutPanel.BackColor = System.Drawing.Color.White;
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(601, 468);
			this.tableLayoutPanel.TabIndex = 0;
			this.tableLayoutPanel.Resize += new System.EventHandler(this.tableLayoutPanel_Resize);
			// 
			// ControlInstructions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.ultraExpandableGroupBox);
			this.Name = "ControlInstructions";
			this.Size = new System.Drawing.Size(607, 490);
			((System.ComponentModel.ISupportInitialize)(this.ultraExpandableGroupBox)).EndInit();
			this.ultraExpandableGroupBox.ResumeLayout(false);
			this.ultraExpandableGroupBoxPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private Infragistics.Win.Misc.UltraExpandableGroupBox ultraExpandableGroupBox;
		private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
	}
}
