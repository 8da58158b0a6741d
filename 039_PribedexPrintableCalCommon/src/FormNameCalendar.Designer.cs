namespace Pribedex.PrintableCal.Common
{
	partial class FormNameCalendar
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
		private void InitializeComponent() {
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
			this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
			this.ultraTextEditorName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
			this.SuspendLayout();
			// 
			// ultraButtonOK
			// 
			this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ultraButtonOK.Enabled = false;
			this.ultraButtonOK.Location = new System.Drawing.Point(172, 74);
			this.ultraButtonOK.Name = "ultraButtonOK";
			this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
			this.ultraButtonOK.TabIndex = 2;
			this.ultraButtonOK.Text = "OK";
			// 
			// ultraButtonCancel
			// 
			this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonCancel.Location = new System.Drawing.Point(263, 75);
			this.ultraButtonCancel.Name = "ultraButtonCancel";
			this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
			this.ultraButtonCancel.TabIndex = 3;
			this.ultraButtonCancel.Text = "Cancel";
			// 
			// ultraTextEditorName
			// 
			this.ultraTextEditorName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraTextEditorName.Location = new System.Drawing.Point(12, 32);
			this.ultraTextEditorName.Name = "ultraTextEditorName";
			appearance1.FontData.ItalicAsString = "True";
			appearance1.ForeColor = System.Drawing.Color.DarkGray;
			this.ultraTextEditorName.NullTextAppearance = appearance1;
			this.ultraTextEditorName.Size = new System.Drawing.Size(336, 21);
			this.ultraTextEditorName.TabIndex = 1;
			this.ultraTextEditorName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			this.ultraTextEditorName.ValueChanged += new System.EventHandler(this.ultraTextEditoeName_ValueChanged);
			// 
			// ultraLabelInstructions
			// 
			appearance3.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelInstructions.Appearance = appearance3;
			this.ultraLabelInstructions.AutoSize = true;
			this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
			this.ultraLabelInstructions.Name = "ultraLabelInstructions";
			this.ultraLabelInstructions.Size = new System.Drawing.Size(157, 14);
			this.ultraLabelInstructions.TabIndex = 0;
			this.ultraLabelInstructions.Text = "Enter a name for the calendar:";
			// 
			// FormNameCalendar
			// 
			this.AcceptButton = this.ultraButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(360, 113);
			this.Controls.Add(this.ultraTextEditorName);
			this.Controls.Add(this.ultraLabelInstructions);
			this.Controls.Add(this.ultraButtonOK);
			this.Controls.Add(this.ultraButtonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormNameCalendar";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Add Calendar";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Infragistics.Win.Misc.UltraButton ultraButtonOK;
		private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorName;
		private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;




	}
}
