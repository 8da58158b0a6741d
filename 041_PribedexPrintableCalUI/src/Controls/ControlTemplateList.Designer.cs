namespace Pribedex.PrintableCal.UI.Controls
{
  partial class ControlTemplateList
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
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ContextMenu");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add to Favorites");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove from Favorites");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Edit");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Import");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("More Templates");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Edit");
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Import");
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export");
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("More Templates");
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("ContextMenuNoSelection");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Import");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("More Templates");
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Add to Favorites");
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Remove from Favorites");
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlTemplateList));
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      this._ControlBase_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
      this._ControlBase_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._ControlBase_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._ControlBase_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this.ultraDropDownButton = new Infragistics.Win.Misc.UltraDropDownButton();
      this.fileSystemWatcher = new System.IO.FileSystemWatcher();
      this.ultraExplorerBar = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
      this.ultraToolTipManager = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
      this.timerTooltip = new System.Windows.Forms.Timer(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar)).BeginInit();
      this.SuspendLayout();
      // 
      // _ControlBase_Toolbars_Dock_Area_Top
      // 
      this._ControlBase_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._ControlBase_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.Transparent;
      this._ControlBase_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
      this._ControlBase_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
      this._ControlBase_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
      this._ControlBase_Toolbars_Dock_Area_Top.Name = "_ControlBase_Toolbars_Dock_Area_Top";
      this._ControlBase_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(447, 0);
      this._ControlBase_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
      // 
      // ultraToolbarsManager
      // 
      this.ultraToolbarsManager.DesignerFlags = 1;
      this.ultraToolbarsManager.DockWithinContainer = this;
      this.ultraToolbarsManager.ShowFullMenusDelay = 500;
      appearance4.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.remove;
      buttonTool1.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
      buttonTool1.SharedPropsInternal.Caption = "Delete";
      buttonTool6.InstanceProps.IsFirstInGroup = true;
      buttonTool8.InstanceProps.IsFirstInGroup = true;
      popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8});
      appearance5.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.customize16;
      buttonTool9.SharedPropsInternal.AppearancesSmall.Appearance = appearance5;
      buttonTool9.SharedPropsInternal.Caption = "Customize";
      appearance6.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.import;
      buttonTool10.SharedPropsInternal.AppearancesSmall.Appearance = appearance6;
      buttonTool10.SharedPropsInternal.Caption = "Import...";
      appearance7.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.export;
      buttonTool11.SharedPropsInternal.AppearancesSmall.Appearance = appearance7;
      buttonTool11.SharedPropsInternal.Caption = "Export...";
      appearance8.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.download;
      buttonTool12.SharedPropsInternal.AppearancesSmall.Appearance = appearance8;
      buttonTool12.SharedPropsInternal.Caption = "More Templates";
      buttonTool12.SharedPropsInternal.Visible = false;
      popupMenuTool2.SharedPropsInternal.Caption = "PopupMenuTool1";
      popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool13,
            buttonTool14});
      appearance9.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.star_blue_16;
      buttonTool15.SharedPropsInternal.AppearancesSmall.Appearance = appearance9;
      buttonTool15.SharedPropsInternal.Caption = "Add to Favorites";
      buttonTool16.SharedPropsInternal.Caption = "Remove from Favorites";
      buttonTool16.SharedPropsInternal.Visible = false;
      this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            popupMenuTool1,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            popupMenuTool2,
            buttonTool15,
            buttonTool16});
      this.ultraToolbarsManager.BeforeToolDropdown += new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler(this.ultraToolbarsManager_BeforeToolDropdown);
      this.ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
      // 
      // _ControlBase_Toolbars_Dock_Area_Bottom
      // 
      this._ControlBase_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._ControlBase_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.Transparent;
      this._ControlBase_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
      this._ControlBase_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
      this._ControlBase_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 562);
      this._ControlBase_Toolbars_Dock_Area_Bottom.Name = "_ControlBase_Toolbars_Dock_Area_Bottom";
      this._ControlBase_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(447, 0);
      this._ControlBase_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
      // 
      // _ControlBase_Toolbars_Dock_Area_Left
      // 
      this._ControlBase_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._ControlBase_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.Transparent;
      this._ControlBase_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
      this._ControlBase_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
      this._ControlBase_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
      this._ControlBase_Toolbars_Dock_Area_Left.Name = "_ControlBase_Toolbars_Dock_Area_Left";
      this._ControlBase_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 562);
      this._ControlBase_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
      // 
      // _ControlBase_Toolbars_Dock_Area_Right
      // 
      this._ControlBase_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._ControlBase_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.Transparent;
      this._ControlBase_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
      this._ControlBase_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
      this._ControlBase_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(447, 0);
      this._ControlBase_Toolbars_Dock_Area_Right.Name = "_ControlBase_Toolbars_Dock_Area_Right";
      this._ControlBase_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 562);
      this._ControlBase_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
      // 
      // ultraDropDownButton
      // 
      appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(234)))), ((int)(((byte)(248)))));
      appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance1.BorderAlpha = Infragistics.Win.Alpha.Transparent;
      appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))));
      appearance1.Image = resources.GetObject("appearance1.Image");
      this.ultraDropDownButton.Appearance = appearance1;
      this.ultraDropDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Flat;
      appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(234)))), ((int)(((byte)(248)))));
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance2.BorderColor = System.Drawing.Color.Transparent;
      appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(130)))), ((int)(((byte)(184)))));
      appearance2.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.settings_16;
      this.ultraDropDownButton.HotTrackAppearance = appearance2;
      this.ultraDropDownButton.Location = new System.Drawing.Point(130, 249);
      this.ultraDropDownButton.Name = "ultraDropDownButton";
      this.ultraDropDownButton.PopupItemKey = "ContextMenu";
      this.ultraDropDownButton.PopupItemProvider = this.ultraToolbarsManager;
      this.ultraDropDownButton.ShowFocusRect = false;
      this.ultraDropDownButton.ShowOutline = false;
      this.ultraDropDownButton.Size = new System.Drawing.Size(32, 20);
      this.ultraDropDownButton.Style = Infragistics.Win.Misc.SplitButtonDisplayStyle.DropDownButtonOnly;
      this.ultraDropDownButton.TabIndex = 6;
      this.ultraDropDownButton.UseAppStyling = false;
      this.ultraDropDownButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
      this.ultraDropDownButton.Visible = false;
      this.ultraDropDownButton.LocationChanged += new System.EventHandler(this.ultraDropDownButton_LocationChanged);
      // 
      // fileSystemWatcher
      // 
      this.fileSystemWatcher.EnableRaisingEvents = true;
      this.fileSystemWatcher.Filter = "*.xltp";
      this.fileSystemWatcher.SynchronizingObject = this;
      this.fileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
      this.fileSystemWatcher.Created += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
      this.fileSystemWatcher.Deleted += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
      this.fileSystemWatcher.Renamed += new System.IO.RenamedEventHandler(this.fileSystemWatcher_Renamed);
      // 
      // ultraExplorerBar
      // 
      appearance3.Image = resources.GetObject("appearance3.Image");
      this.ultraExplorerBar.Appearance = appearance3;
      this.ultraExplorerBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.ultraExplorerBar.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ultraExplorerBar.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.LargeImagesWithText;
      this.ultraExplorerBar.GroupSpacing = 8;
      this.ultraExplorerBar.ImageSizeLarge = new System.Drawing.Size(24, 24);
      this.ultraExplorerBar.ImageSizeSmall = new System.Drawing.Size(24, 24);
      this.ultraExplorerBar.ItemSettings.HotTracking = Infragistics.Win.DefaultableBoolean.True;
      this.ultraExplorerBar.ItemSettings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.HighlightEntireItem;
      this.ultraExplorerBar.ItemSettings.ShowToolTips = Infragistics.Win.DefaultableBoolean.False;
      this.ultraExplorerBar.ItemSettings.UseDefaultImage = Infragistics.Win.DefaultableBoolean.False;
      this.ultraExplorerBar.Location = new System.Drawing.Point(0, 0);
      this.ultraExplorerBar.Name = "ultraExplorerBar";
      this.ultraExplorerBar.ShowDefaultContextMenu = false;
      this.ultraExplorerBar.Size = new System.Drawing.Size(447, 562);
      this.ultraExplorerBar.TabIndex = 11;
      this.ultraExplorerBar.ActiveItemChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangedEventHandler(this.ultraExplorerBar_ActiveItemChanged);
      this.ultraExplorerBar.GroupCollapsed += new Infragistics.Win.UltraWinExplorerBar.GroupCollapsedEventHandler(this.ultraExplorerBar_GroupCollapsed);
      this.ultraExplorerBar.GroupExpanded += new Infragistics.Win.UltraWinExplorerBar.GroupExpandedEventHandler(this.ultraExplorerBar_GroupExpanded);
      this.ultraExplorerBar.ItemDoubleClick += new Infragistics.Win.UltraWinExplorerBar.ItemDoubleClickEventHandler(this.ultraExplorerBar_ItemDoubleClick);
      this.ultraExplorerBar.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraExplorerBar_MouseEnterElement);
      this.ultraExplorerBar.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this.ultraExplorerBar_MouseLeaveElement);
      this.ultraExplorerBar.Paint += new System.Windows.Forms.PaintEventHandler(this.ultraExplorerBar_Paint);
      this.ultraExplorerBar.DoubleClick += new System.EventHandler(this.ultraExplorerBar_DoubleClick);
      this.ultraExplorerBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ultraExplorerBar_MouseDown);
      // 
      // ultraToolTipManager
      // 
      this.ultraToolTipManager.AutoPopDelay = 30000;
      this.ultraToolTipManager.ContainingControl = this;
      this.ultraToolTipManager.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.BalloonTip;
      // 
      // timerTooltip
      // 
      this.timerTooltip.Interval = 600;
      this.timerTooltip.Tick += new System.EventHandler(this.timerTooltip_Tick);
      // 
      // ControlTemplateList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.ultraDropDownButton);
      this.Controls.Add(this.ultraExplorerBar);
      this.Controls.Add(this._ControlBase_Toolbars_Dock_Area_Left);
      this.Controls.Add(this._ControlBase_Toolbars_Dock_Area_Right);
      this.Controls.Add(this._ControlBase_Toolbars_Dock_Area_Bottom);
      this.Controls.Add(this._ControlBase_Toolbars_Dock_Area_Top);
      this.Name = "ControlTemplateList";
      this.Size = new System.Drawing.Size(447, 562);
      ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlBase_Toolbars_Dock_Area_Left;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlBase_Toolbars_Dock_Area_Right;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlBase_Toolbars_Dock_Area_Top;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _ControlBase_Toolbars_Dock_Area_Bottom;
    private Infragistics.Win.Misc.UltraDropDownButton ultraDropDownButton;
    private System.IO.FileSystemWatcher fileSystemWatcher;
    private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar ultraExplorerBar;
    private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager;
    private System.Windows.Forms.Timer timerTooltip;
  }
}
