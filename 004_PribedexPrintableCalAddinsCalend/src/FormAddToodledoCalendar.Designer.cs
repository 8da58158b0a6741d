namespace Pribedex.PrintableCal.Addins.CalendarSources.ToodledoSource
{
  partial class FormAddToodledoCalendar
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddToodledoCalendar));
      this.ultraTextEditorUrl = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
      this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
      this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
      this.timerClipboardChecker = new System.Windows.Forms.Timer();
      this.controlInstructions = new Pribedex.PrintableCal.Common.ControlInstructions();
      this.ultraTextEditorCalendarName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
      this.ultraLabelCalendarName = new Infragistics.Win.Misc.UltraLabel();
      this.SuspendLayout();
      // 
      // ultraTextEditorUrl
      // 
      this.ultraTextEditorUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraTextEditorUrl.Location = new System.Drawing.Point(12, 29);
      this.ultraTextEditorUrl.Name = "ultraTextEditorUrl";
      appearance1.FontData.ItalicAsString = "True";
      appearance1.ForeColor = System.Drawing.Color.DarkGray;
      this.ultraTextEditorUrl.NullTextAppearance = appearance1;
      this.ultraTextEditorUrl.Size = new System.Drawing.Size(632, 21);
      this.ultraTextEditorUrl.TabIndex = 1;
      this.ultraTextEditorUrl.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
      this.ultraTextEditorUrl.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
      // 
      // ultraLabelInstructions
      // 
      this.ultraLabelInstructions.AutoSize = true;
      this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
      this.ultraLabelInstructions.Name = "ultraLabelInstructions";
      this.ultraLabelInstructions.Size = new System.Drawing.Size(364, 14);
      this.ultraLabelInstructions.TabIndex = 0;
      this.ultraLabelInstructions.Text = "Type or paste your Toodledo account's ICS subscription address (URL):";
      // 
      // ultraButtonOK
      // 
      this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraButtonOK.Enabled = false;
      this.ultraButtonOK.Location = new System.Drawing.Point(468, 167);
      this.ultraButtonOK.Name = "ultraButtonOK";
      this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
      this.ultraButtonOK.TabIndex = 5;
      this.ultraButtonOK.Text = "OK";
      this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
      // 
      // ultraButtonCancel
      // 
      this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.ultraButtonCancel.Location = new System.Drawing.Point(559, 167);
      this.ultraButtonCancel.Name = "ultraButtonCancel";
      this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
      this.ultraButtonCancel.TabIndex = 6;
      this.ultraButtonCancel.Text = "Cancel";
      // 
      // timerClipboardChecker
      // 
      this.timerClipboardChecker.Enabled = true;
      this.timerClipboardChecker.Tick += new System.EventHandler(this.timerClipboardChecker_Tick);
      // 
      // controlInstructions
      // 
      this.controlInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.controlInstructions.BackColor = System.Drawing.Color.White;
      this.controlInstructions.Location = new System.Drawing.Point(12, 116);
      this.controlInstructions.Name = "controlInstructions";
      this.controlInstructions.Size = new System.Drawing.Size(632, 45);
      this.controlInstructions.TabIndex = 4;
      this.controlInstructions.Expanded += new System.EventHandler(this.controlInstructions_Expanded);
      this.controlInstructions.Collapsed += new System.EventHandler(this.controlInstructions_Collapsed);
      // 
      // ultraTextEditorCalendarName
      // 
      this.ultraTextEditorCalendarName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraTextEditorCalendarName.Location = new System.Drawing.Point(12, 76);
      this.ultraTextEditorCalendarName.Name = "ultraTextEditorCalendarName";
      appearance2.FontData.ItalicAsString = "True";
      appearance2.ForeColor = System.Drawing.Color.DarkGray;
      this.ultraTextEditorCalendarName.NullTextAppearance = appearance2;
      this.ultraTextEditorCalendarName.Size = new System.Drawing.Size(214, 21);
      this.ultraTextEditorCalendarName.TabIndex = 3;
      this.ultraTextEditorCalendarName.Text = "Toodledo Tasks";
      this.ultraTextEditorCalendarName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
      this.ultraTextEditorCalendarName.ValueChanged += new System.EventHandler(this.ultraTextEditor_ValueChanged);
      // 
      // ultraLabelCalendarName
      // 
      this.ultraLabelCalendarName.AutoSize = true;
      this.ultraLabelCalendarName.Location = new System.Drawing.Point(12, 59);
      this.ultraLabelCalendarName.Name = "ultraLabelCalendarName";
      this.ultraLabelCalendarName.Size = new System.Drawing.Size(141, 14);
      this.ultraLabelCalendarName.TabIndex = 2;
      this.ultraLabelCalendarName.Text = "Enter this calendar's name:";
      // 
      // FormAddToodledoCalendar
      // 
      this.AcceptButton = this.ultraButtonOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(656, 206);
      this.Controls.Add(this.ultraTextEditorCalendarName);
      this.Controls.Add(this.ultraLabelCalendarName);
      this.Controls.Add(this.controlInstructions);
      this.Controls.Add(this.ultraTextEditorUrl);
      this.Controls.Add(this.ultraLabelInstructions);
      this.Controls.Add(this.ultraButtonOK);
      this.Controls.Add(this.ultraButtonCancel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "FormAddToodledoCalendar";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Add Calendar Source - Toodledo";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUrl;
    private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
    private Infragistics.Win.Misc.UltraButton ultraButtonOK;
    private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
    private Pribedex.PrintableCal.Common.ControlInstructions controlInstructions;
    private System.Windows.Forms.Timer timerClipboardChecker;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorCalendarName;
    private Infragistics.Win.Misc.UltraLabel ultraLabelCalendarName;
  }
}
