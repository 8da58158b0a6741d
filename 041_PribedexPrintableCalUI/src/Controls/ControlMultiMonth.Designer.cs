namespace Pribedex.PrintableCal.UI.Controls
{
    partial class ControlMultiMonth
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.OptionSet optionSet5 = new Infragistics.Win.UltraWinToolbars.OptionSet("DateFormat");
            Infragistics.Win.UltraWinToolbars.OptionSet optionSet6 = new Infragistics.Win.UltraWinToolbars.OptionSet("DatePickerSize");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Main");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Today");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool5 = new Infragistics.Win.UltraWinToolbars.LabelTool("Spring");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Settings");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool76 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Today");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Settings");
            Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool16 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Double-Click to Insert Date", "");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Insert Date Format");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Date Picker Size");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool6 = new Infragistics.Win.UltraWinToolbars.LabelTool("Spring");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool17 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Double-Click to Insert Date", "");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Insert Date Format");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool18 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Default", "DateFormat");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool19 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Short", "DateFormat");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool20 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Long", "DateFormat");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Date Picker Size");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool21 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Small", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool22 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Medium", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool23 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Large", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool24 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Small", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool25 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Medium", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool26 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Large", "DatePickerSize");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool27 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Long", "DateFormat");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool28 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Short", "DateFormat");
            Infragistics.Win.UltraWinToolbars.StateButtonTool stateButtonTool29 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Default", "DateFormat");
            this.ultraMonthViewMulti = new Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti();
            this.ultraCalendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this._ControlMultiMonth_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ControlMultiMonth_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ControlMultiMonth_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.panelTop = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewMulti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraMonthViewMulti
            // 
            this.ultraMonthViewMulti.AllowWeekSelection = false;
            this.ultraMonthViewMulti.BackColor = System.Drawing.SystemColors.Window;
            this.ultraMonthViewMulti.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraMonthViewMulti.CalendarAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ultraMonthViewMulti.CalendarInfo = this.ultraCalendarInfo;
            this.ultraMonthViewMulti.DayOfWeekCaptionStyle = Infragistics.Win.UltraWinSchedule.DayOfWeekCaptionStyle.ShortDescription;
            this.ultraMonthViewMulti.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraMonthViewMulti.Location = new System.Drawing.Point(0, 58);
            this.ultraMonthViewMulti.MonthDimensions = new System.Drawing.Size(1, 4);
            this.ultraMonthViewMulti.Name = "ultraMonthViewMulti";
            this.ultraMonthViewMulti.ResizeMode = Infragistics.Win.UltraWinSchedule.ResizeMode.None;
            this.ultraMonthViewMulti.Size = new System.Drawing.Size(350, 522);
            this.ultraMonthViewMulti.TabIndex = 1;
            this.ultraMonthViewMulti.TrailingDaysVisible = false;
            this.ultraMonthViewMulti.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraMonthViewMulti_MouseEnterElement);
            this.ultraMonthViewMulti.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ultraMonthViewMulti_MouseLeaveElement);
            this.ultraMonthViewMulti.DoubleClick += new System.EventHandler(this.ultraMonthViewMulti_DoubleClick);
            // 
            // ultraCalendarInfo
            // 
            this.ultraCalendarInfo.AfterSelectedDateRangeChange += new System.EventHandler(this.ultraCalendarInfo_AfterSelectedDateRangeChange);
            // 
            // _ControlMultiMonth_Toolbars_Dock_Area_Left
            // 
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.White;
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 50);
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.Name = "_ControlMultiMonth_Toolbars_Dock_Area_Left";
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 530);
            this._ControlMultiMonth_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ultraToolbarsManager
            // 
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.LockToolbars = true;
            optionSet5.AllowAllUp = false;
            optionSet6.AllowAllUp = false;
            this.ultraToolbarsManager.OptionSets.Add(optionSet5);
            this.ultraToolbarsManager.OptionSets.Add(optionSet6);
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 0;
            ultraToolbar2.IsMainMenuBar = true;
            labelTool5.InstanceProps.Width = 25;
            ultraToolbar2.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool75,
            labelTool5,
            popupMenuTool2});
            ultraToolbar2.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar2.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar2.Text = "Main";
            this.ultraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar2});
            buttonTool76.SharedPropsInternal.Caption = "Today";
            buttonTool76.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
            appearance41.Image = Pribedex.PrintableCal.UI.Properties.Resources.settings_green;
            popupMenuTool3.SharedPropsInternal.AppearancesSmall.Appearance = appearance41;
            popupMenuTool3.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
            stateButtonTool16.Checked = true;
            popupMenuTool5.InstanceProps.IsFirstInGroup = true;
            popupMenuTool3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool16,
            popupMenuTool4,
            popupMenuTool5});
            labelTool6.SharedPropsInternal.Spring = true;
            stateButtonTool17.Checked = true;
            stateButtonTool17.SharedPropsInternal.Caption = "Double-Click to Insert Date";
            popupMenuTool6.SharedPropsInternal.Caption = "Insert Date Format";
            stateButtonTool18.Checked = true;
            popupMenuTool6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool18,
            stateButtonTool19,
            stateButtonTool20});
            popupMenuTool7.SharedPropsInternal.Caption = "Date Picker Size";
            stateButtonTool22.Checked = true;
            popupMenuTool7.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            stateButtonTool21,
            stateButtonTool22,
            stateButtonTool23});
            stateButtonTool24.OptionSetKey = "DatePickerSize";
            stateButtonTool24.SharedPropsInternal.Caption = "Small";
            stateButtonTool25.Checked = true;
            stateButtonTool25.OptionSetKey = "DatePickerSize";
            stateButtonTool25.SharedPropsInternal.Caption = "Medium";
            stateButtonTool26.OptionSetKey = "DatePickerSize";
            stateButtonTool26.SharedPropsInternal.Caption = "Large";
            stateButtonTool27.OptionSetKey = "DateFormat";
            stateButtonTool27.SharedPropsInternal.Caption = "Long";
            stateButtonTool28.OptionSetKey = "DateFormat";
            stateButtonTool28.SharedPropsInternal.Caption = "Short";
            stateButtonTool29.Checked = true;
            stateButtonTool29.OptionSetKey = "DateFormat";
            stateButtonTool29.SharedPropsInternal.Caption = "Default";
            this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool76,
            popupMenuTool3,
            labelTool6,
            stateButtonTool17,
            popupMenuTool6,
            popupMenuTool7,
            stateButtonTool24,
            stateButtonTool25,
            stateButtonTool26,
            stateButtonTool27,
            stateButtonTool28,
            stateButtonTool29});
            this.ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            // 
            // _ControlMultiMonth_Toolbars_Dock_Area_Right
            // 
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.White;
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(350, 50);
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.Name = "_ControlMultiMonth_Toolbars_Dock_Area_Right";
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 530);
            this._ControlMultiMonth_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _ControlMultiMonth_Toolbars_Dock_Area_Top
            // 
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.White;
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.Name = "_ControlMultiMonth_Toolbars_Dock_Area_Top";
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(350, 50);
            this._ControlMultiMonth_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _ControlMultiMonth_Toolbars_Dock_Area_Bottom
            // 
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.White;
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 580);
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.Name = "_ControlMultiMonth_Toolbars_Dock_Area_Bottom";
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(350, 0);
            this._ControlMultiMonth_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = System.Drawing.Color.Transparent;
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 50);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(350, 8);
            this.panelTop.TabIndex = 26;
            // 
            // ControlMultiMonth
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraMonthViewMulti);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this._ControlMultiMonth_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ControlMultiMonth_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ControlMultiMonth_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._ControlMultiMonth_Toolbars_Dock_Area_Top);
            this.Name = "ControlMultiMonth";
            this.Size = new System.Drawing.Size(350, 580);
            ((System.ComponentModel.ISupportInitialize)(this.ultraMonthViewMulti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo ultraCalendarInfo;
        private Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti ultraMonthViewMulti;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlMultiMonth_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlMultiMonth_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlMultiMonth_Toolbars_Dock_Area_Bottom;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlMultiMonth_Toolbars_Dock_Area_Top;
        private System.Windows.Forms.Panel panelTop;
    }
}
