namespace Pribedex.PrintableCal.Addins.CalendarSources.IcsUrlSource
{
    partial class FormAddIcsUrl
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
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddIcsUrl));
            this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
            this.ultraTextEditorUrl = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraCheckEditorAuthentication = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.ultraTextEditorUsername = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraLabelUsername = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelPassword = new Infragistics.Win.Misc.UltraLabel();
            this.ultraTextEditorPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.SuspendLayout();
            // 
            // ultraButtonOK
            // 
            this.ultraButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.ultraButtonOK.Enabled = false;
            this.ultraButtonOK.Location = new System.Drawing.Point(414, 139);
            this.ultraButtonOK.Name = "ultraButtonOK";
            this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonOK.TabIndex = 7;
            this.ultraButtonOK.Text = "OK";
            this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
            // 
            // ultraButtonCancel
            // 
            this.ultraButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ultraButtonCancel.Location = new System.Drawing.Point(505, 139);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.TabIndex = 8;
            this.ultraButtonCancel.Text = "Cancel";
            // 
            // ultraLabelInstructions
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelInstructions.Appearance = appearance1;
            this.ultraLabelInstructions.AutoSize = true;
            this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 12);
            this.ultraLabelInstructions.Name = "ultraLabelInstructions";
            this.ultraLabelInstructions.Size = new System.Drawing.Size(334, 14);
            this.ultraLabelInstructions.TabIndex = 0;
            this.ultraLabelInstructions.Text = "Type or paste the address (URL) of the calendar you\'d like to add:";
            // 
            // ultraTextEditorUrl
            // 
            this.ultraTextEditorUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraTextEditorUrl.Location = new System.Drawing.Point(12, 32);
            this.ultraTextEditorUrl.Name = "ultraTextEditorUrl";
            appearance2.FontData.ItalicAsString = "True";
            appearance2.ForeColor = System.Drawing.Color.DarkGray;
            this.ultraTextEditorUrl.NullTextAppearance = appearance2;
            this.ultraTextEditorUrl.Size = new System.Drawing.Size(578, 21);
            this.ultraTextEditorUrl.TabIndex = 1;
            this.ultraTextEditorUrl.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ultraTextEditorUrl.ValueChanged += new System.EventHandler(this.ultraTextEditorUrl_ValueChanged);
            // 
            // ultraCheckEditorAuthentication
            // 
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this.ultraCheckEditorAuthentication.Appearance = appearance3;
            this.ultraCheckEditorAuthentication.AutoSize = true;
            this.ultraCheckEditorAuthentication.BackColor = System.Drawing.Color.Transparent;
            this.ultraCheckEditorAuthentication.BackColorInternal = System.Drawing.Color.Transparent;
            this.ultraCheckEditorAuthentication.Location = new System.Drawing.Point(12, 63);
            this.ultraCheckEditorAuthentication.Name = "ultraCheckEditorAuthentication";
            this.ultraCheckEditorAuthentication.Size = new System.Drawing.Size(172, 17);
            this.ultraCheckEditorAuthentication.TabIndex = 2;
            this.ultraCheckEditorAuthentication.Text = "Server requires authentication";
            this.ultraCheckEditorAuthentication.CheckedChanged += new System.EventHandler(this.ultraCheckEditorAuthentication_CheckedChanged);
            // 
            // ultraTextEditorUsername
            // 
            this.ultraTextEditorUsername.Location = new System.Drawing.Point(78, 86);
            this.ultraTextEditorUsername.Name = "ultraTextEditorUsername";
            appearance4.FontData.ItalicAsString = "True";
            appearance4.ForeColor = System.Drawing.Color.DarkGray;
            this.ultraTextEditorUsername.NullTextAppearance = appearance4;
            this.ultraTextEditorUsername.Size = new System.Drawing.Size(197, 21);
            this.ultraTextEditorUsername.TabIndex = 4;
            this.ultraTextEditorUsername.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ultraTextEditorUsername.Visible = false;
            // 
            // ultraLabelUsername
            // 
            appearance5.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelUsername.Appearance = appearance5;
            this.ultraLabelUsername.AutoSize = true;
            this.ultraLabelUsername.Location = new System.Drawing.Point(12, 90);
            this.ultraLabelUsername.Name = "ultraLabelUsername";
            this.ultraLabelUsername.Size = new System.Drawing.Size(60, 14);
            this.ultraLabelUsername.TabIndex = 3;
            this.ultraLabelUsername.Text = "Username:";
            this.ultraLabelUsername.Visible = false;
            // 
            // ultraLabelPassword
            // 
            appearance6.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelPassword.Appearance = appearance6;
            this.ultraLabelPassword.AutoSize = true;
            this.ultraLabelPassword.Location = new System.Drawing.Point(12, 117);
            this.ultraLabelPassword.Name = "ultraLabelPassword";
            this.ultraLabelPassword.Size = new System.Drawing.Size(57, 14);
            this.ultraLabelPassword.TabIndex = 5;
            this.ultraLabelPassword.Text = "Password:";
            this.ultraLabelPassword.Visible = false;
            // 
            // ultraTextEditorPassword
            // 
            this.ultraTextEditorPassword.Location = new System.Drawing.Point(78, 113);
            this.ultraTextEditorPassword.Name = "ultraTextEditorPassword";
            appearance7.FontData.ItalicAsString = "True";
            appearance7.ForeColor = System.Drawing.Color.DarkGray;
            this.ultraTextEditorPassword.NullTextAppearance = appearance7;
            this.ultraTextEditorPassword.PasswordChar = '•';
            this.ultraTextEditorPassword.Size = new System.Drawing.Size(197, 21);
            this.ultraTextEditorPassword.TabIndex = 6;
            this.ultraTextEditorPassword.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
            this.ultraTextEditorPassword.Visible = false;
            // 
            // FormAddIcsUrl
            // 
            this.AcceptButton = this.ultraButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(602, 178);
            this.Controls.Add(this.ultraLabelPassword);
            this.Controls.Add(this.ultraTextEditorPassword);
            this.Controls.Add(this.ultraLabelUsername);
            this.Controls.Add(this.ultraTextEditorUsername);
            this.Controls.Add(this.ultraCheckEditorAuthentication);
            this.Controls.Add(this.ultraTextEditorUrl);
            this.Controls.Add(this.ultraLabelInstructions);
            this.Controls.Add(this.ultraButtonOK);
            this.Controls.Add(this.ultraButtonCancel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddIcsUrl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Calendar Source - iCalendar URL";
            this.Load += new System.EventHandler(this.FormAddIcsFile_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.Misc.UltraButton ultraButtonOK;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private Infragistics.Win.Misc.UltraLabel ultraLabelInstructions;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUrl;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorAuthentication;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUsername;
        private Infragistics.Win.Misc.UltraLabel ultraLabelUsername;
        private Infragistics.Win.Misc.UltraLabel ultraLabelPassword;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorPassword;
    }
}
