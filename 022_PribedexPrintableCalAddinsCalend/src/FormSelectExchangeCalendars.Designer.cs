namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
	partial class FormSelectExchangeCalendars
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent ()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance ();
			Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override ();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance ();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (FormSelectExchangeCalendars));
			this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton ();
			this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton ();
			this.ultraTree = new Infragistics.Win.UltraWinTree.UltraTree ();
			this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel ();
			this.imageList = new System.Windows.Forms.ImageList ();
			((System.ComponentModel.ISupportInitialize) (this.ultraTree)).BeginInit ();
			this.SuspendLayout ();
			// 
			// ultraButtonOK
			// 
			this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ultraButtonOK.Location = new System.Drawing.Point (154, 503);
			this.ultraButtonOK.Name = "ultraButtonOK";
			this.ultraButtonOK.Size = new System.Drawing.Size (85, 27);
			this.ultraButtonOK.TabIndex = 2;
			this.ultraButtonOK.Text = "OK";
			this.ultraButtonOK.Click += new System.EventHandler (this.ultraButtonOK_Click);
			// 
			// ultraButtonCancel
			// 
			this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonCancel.Location = new System.Drawing.Point (245, 503);
			this.ultraButtonCancel.Name = "ultraButtonCancel";
			this.ultraButtonCancel.Size = new System.Drawing.Size (85, 27);
			this.ultraButtonCancel.TabIndex = 3;
			this.ultraButtonCancel.Text = "Cancel";
			// 
			// ultraTree
			// 
			this.ultraTree.AllowDrop = true;
			this.ultraTree.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ultraTree.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.ultraTree.ColumnSettings.AutoFitColumns = Infragistics.Win.UltraWinTree.AutoFitColumns.ResizeAllColumns;
			appearance1.BackColor = System.Drawing.Color.FromArgb (((int) (((byte) (224)))), ((int) (((byte) (224)))), ((int) (((byte) (224)))));
			this.ultraTree.ColumnSettings.CellAppearance = appearance1;
			this.ultraTree.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
			this.ultraTree.FullRowSelect = true;
			this.ultraTree.HideExpansionIndicators = Infragistics.Win.UltraWinTree.HideExpansionIndicators.Never;
			this.ultraTree.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.ultraTree.Location = new System.Drawing.Point (12, 32);
			this.ultraTree.Name = "ultraTree";
			this.ultraTree.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
			this.ultraTree.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.Dotted;
			_override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
			_override1.TipStyleNode = Infragistics.Win.UltraWinTree.TipStyleNode.Hide;
			this.ultraTree.Override = _override1;
			this.ultraTree.Size = new System.Drawing.Size (318, 465);
			this.ultraTree.TabIndex = 1;
			this.ultraTree.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler (this.ultraTree_AfterCheck);
			this.ultraTree.AfterExpand += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler (this.ultraTree_AfterExpand);
			this.ultraTree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler (this.ultraTree_AfterSelect);
			// 
			// ultraLabelInstructions
			// 
			appearance2.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelInstructions.Appearance = appearance2;
			this.ultraLabelInstructions.AutoSize = true;
			this.ultraLabelInstructions.Location = new System.Drawing.Point (12, 12);
			this.ultraLabelInstructions.Name = "ultraLabelInstructions";
			this.ultraLabelInstructions.Size = new System.Drawing.Size (256, 14);
			this.ultraLabelInstructions.TabIndex = 0;
			this.ultraLabelInstructions.Text = "Use the checkboxes to pick the desired calendars.";
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject ("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName (0, "FOLDER");
			this.imageList.Images.SetKeyName (1, "PUBLIC_FOLDER");
			this.imageList.Images.SetKeyName (2, "CALENDAR");
			this.imageList.Images.SetKeyName (3, "PUBLIC_CALENDAR");
			// 
			// FormSelectExchangeCalendars
			// 
			this.AcceptButton = this.ultraButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size (342, 542);
			this.Controls.Add (this.ultraLabelInstructions);
			this.Controls.Add (this.ultraTree);
			this.Controls.Add (this.ultraButtonCancel);
			this.Controls.Add (this.ultraButtonOK);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectExchangeCalendars";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Calendar Source - Exchange Server";
			this.Load += new System.EventHandler (this.FormSelectExchangeCalendars_Load);
			((System.ComponentModel.ISupportInitialize) (this.ultraTree)).EndInit ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		#endregion

		private Infragistics.Win.Misc.UltraButton ultraButtonOK;
		private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
		private Infragistics.Win.UltraWinTree.UltraTree ultraTree;
		private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
		private System.Windows.Forms.ImageList imageList;
	}
}
