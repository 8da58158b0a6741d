namespace Pribedex.PrintableCal.UI.Editors {
    partial class ControlDateEditor {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton1 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
            this.ultraCalendarCombo = new Infragistics.Win.UltraWinSchedule.UltraCalendarCombo();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalendarCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraCalendarCombo
            // 
            this.ultraCalendarCombo.AllowNull = false;
            this.ultraCalendarCombo.DateButtons.Add(dateButton1);
            this.ultraCalendarCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraCalendarCombo.Format = "D";
            this.ultraCalendarCombo.Location = new System.Drawing.Point(0, 0);
            this.ultraCalendarCombo.Name = "ultraCalendarCombo";
            this.ultraCalendarCombo.NonAutoSizeHeight = 22;
            this.ultraCalendarCombo.NullDateLabel = "Please select a date";
            this.ultraCalendarCombo.Size = new System.Drawing.Size(110, 22);
            this.ultraCalendarCombo.TabIndex = 0;
            this.ultraCalendarCombo.Value = new System.DateTime(2013, 6, 19, 0, 0, 0, 0);
            this.ultraCalendarCombo.ValueChanged += new System.EventHandler(this.ultraCalendarCombo_ValueChanged);
            // 
            // ControlDateEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraCalendarCombo);
            this.Name = "ControlDateEditor";
            this.Size = new System.Drawing.Size(110, 22);
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalendarCombo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinSchedule.UltraCalendarCombo ultraCalendarCombo;
    }
}
