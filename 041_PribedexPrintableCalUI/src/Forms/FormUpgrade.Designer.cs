namespace Pribedex.PrintableCal.UI.Forms
{
    partial class FormUpgrade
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpgrade));
            this.webBrowserSelect = new System.Windows.Forms.WebBrowser();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // webBrowserSelect
            // 
            this.webBrowserSelect.AllowWebBrowserDrop = false;
            this.webBrowserSelect.ContextMenuStrip = this.contextMenuStrip;
            this.webBrowserSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserSelect.Location = new System.Drawing.Point(0, 0);
            this.webBrowserSelect.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserSelect.Name = "webBrowserSelect";
            this.webBrowserSelect.ScriptErrorsSuppressed = true;
            this.webBrowserSelect.Size = new System.Drawing.Size(844, 712);
            this.webBrowserSelect.TabIndex = 1;
            this.webBrowserSelect.WebBrowserShortcutsEnabled = false;
            this.webBrowserSelect.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserSelect_DocumentCompleted);
            this.webBrowserSelect.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowserSelect_Navigating);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // FormUpgrade
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(844, 712);
            this.Controls.Add(this.webBrowserSelect);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "FormUpgrade";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Upgrade PrintableCal";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormUpgrade_FormClosed);
            this.Load += new System.EventHandler(this.FormUpgrade_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser webBrowserSelect;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
    }
}
