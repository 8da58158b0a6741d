namespace Pribedex.PrintableCal.UI.Forms
{
    partial class FormRenew
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.WebBrowser webBrowserStore;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRenew));
            this.ultraFormattedLinkLabel = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ultraStatusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
            this.webBrowserStore = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar)).BeginInit();
            this.ultraStatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraFormattedLinkLabel
            // 
            appearance1.BackColor = System.Drawing.Color.Gainsboro;
            appearance1.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            appearance1.TextHAlignAsString = "Center";
            appearance1.TextVAlignAsString = "Middle";
            this.ultraFormattedLinkLabel.Appearance = appearance1;
            this.ultraFormattedLinkLabel.AutoSize = true;
            this.ultraFormattedLinkLabel.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraFormattedLinkLabel.Location = new System.Drawing.Point(670, 2);
            this.ultraFormattedLinkLabel.Name = "ultraFormattedLinkLabel";
            this.ultraFormattedLinkLabel.Padding = new System.Drawing.Size(4, 4);
            this.ultraFormattedLinkLabel.Size = new System.Drawing.Size(93, 22);
            this.ultraFormattedLinkLabel.TabIndex = 2;
            this.ultraFormattedLinkLabel.TabStop = true;
            this.ultraFormattedLinkLabel.UseAppStyling = false;
            this.ultraFormattedLinkLabel.Value = "<a>Open in browser</a>";
            this.ultraFormattedLinkLabel.LinkClicked += new Infragistics.Win.FormattedLinkLabel.LinkClickedEventHandler(this.ultraFormattedLinkLabel_LinkClicked);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // ultraStatusBar
            // 
            appearance2.BackColor = System.Drawing.Color.Gainsboro;
            this.ultraStatusBar.Appearance = appearance2;
            this.ultraStatusBar.BorderStylePanel = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ultraStatusBar.Controls.Add(this.ultraFormattedLinkLabel);
            this.ultraStatusBar.Location = new System.Drawing.Point(0, 684);
            this.ultraStatusBar.Name = "ultraStatusBar";
            appearance4.Image = Pribedex.PrintableCal.UI.Properties.Resources.secure;
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            ultraStatusPanel1.Appearance = appearance4;
            ultraStatusPanel1.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Percentage;
            ultraStatusPanel1.Text = "Secure connection (256-bit encryption using TLS 1.0)";
            ultraStatusPanel1.Width = 24;
            appearance5.TextHAlignAsString = "Right";
            ultraStatusPanel2.Appearance = appearance5;
            ultraStatusPanel2.Control = this.ultraFormattedLinkLabel;
            ultraStatusPanel2.Key = "Browser";
            ultraStatusPanel2.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Automatic;
            ultraStatusPanel2.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Control;
            this.ultraStatusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1,
            ultraStatusPanel2});
            this.ultraStatusBar.Size = new System.Drawing.Size(784, 28);
            this.ultraStatusBar.TabIndex = 1;
            this.ultraStatusBar.Text = "ultraStatusBar1";
            // 
            // webBrowserStore
            // 
            this.webBrowserStore.ContextMenuStrip = this.contextMenuStrip;
            this.webBrowserStore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserStore.Location = new System.Drawing.Point(0, 0);
            this.webBrowserStore.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserStore.Name = "webBrowserStore";
            this.webBrowserStore.ScriptErrorsSuppressed = true;
            this.webBrowserStore.Size = new System.Drawing.Size(784, 684);
            this.webBrowserStore.TabIndex = 2;
            // 
            // FormRenew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(784, 712);
            this.Controls.Add(this.webBrowserStore);
            this.Controls.Add(this.ultraStatusBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "FormRenew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Purchase Maintenance Plan";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormRenew_FormClosed);
            this.Load += new System.EventHandler(this.FormRenew_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar)).EndInit();
            this.ultraStatusBar.ResumeLayout(false);
            this.ultraStatusBar.PerformLayout();
            this.ResumeLayout(false);
        }


        #endregion
    }
}
