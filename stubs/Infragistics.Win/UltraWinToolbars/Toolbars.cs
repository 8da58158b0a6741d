// Stand-in for Infragistics' toolbars manager (Infragistics.Win.UltraWinToolbars): the library
// can't be had here. The manager holds root tools by key; toolbars and popup menus hold instances
// that share their root's properties (caption, image, visibility, checked state). Dock areas show
// the toolbars docked on their side as WinForms ToolStrips; popup menus show as drop-downs or
// context menus built from their tools when opened; a click raises ToolClick, and state buttons
// toggle (one checked per option set).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right, Floating }
    public enum ToolDisplayStyle { Default, ImageOnlyOnToolbars, ImageAndText, TextOnlyAlways, TextOnlyInMenus, DefaultForToolType, ImageOnlyOnLeft }
    public enum RuntimeCustomizationOptions { None = 0, All = -1 }

    public class AppearancesSmall { public AppearanceBase Appearance { get; set; } = new Appearance(); }

    public class SharedProps
    {
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Spring { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesSmall AppearancesSmall { get; } = new AppearancesSmall();
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public int Width { get; set; }
    }

    public abstract class ToolBase
    {
        readonly SharedProps sharedProps = new SharedProps();

        protected ToolBase(string key) { Key = key; }

        public string Key { get; }
        public InstanceProps InstanceProps { get; } = new InstanceProps();
        /// <summary>The properties every instance of this key shares (the root tool's).</summary>
        public SharedProps SharedProps { get { var r = Root; return r == this ? sharedProps : r.SharedProps; } }
        public SharedProps SharedPropsInternal { get { return SharedProps; } }
        internal UltraToolbarsManager ToolbarsManager { get { return Collection?.Manager; } }
        internal ToolsCollection Collection { get; set; }
        internal ToolBase Root { get { var m = ToolbarsManager; var r = m?.Tools[Key]; return r ?? this; } }
        internal string DisplayCaption { get { return SharedProps.Caption ?? Key; } }
        internal Image Image { get { return SharedProps.AppearancesSmall.Appearance?.GetImage(); } }
        internal abstract ToolBase CreateInstance();
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
        internal override ToolBase CreateInstance() { return new ButtonTool(Key); }
    }

    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key) { }
        internal override ToolBase CreateInstance() { return new LabelTool(Key); }
    }

    public class StateButtonTool : ToolBase
    {
        bool isChecked;
        string optionSetKey;

        internal StateButtonTool(string key) : base(key) { }
        public StateButtonTool(string key, string optionSetKey) : base(key) { this.optionSetKey = string.IsNullOrEmpty(optionSetKey) ? null : optionSetKey; }

        public string OptionSetKey { get { var r = (StateButtonTool)Root; return r.optionSetKey; } set { ((StateButtonTool)Root).optionSetKey = value; } }

        /// <summary>Shared by all instances; checking one tool of an option set unchecks the others.</summary>
        public bool Checked
        {
            get { return ((StateButtonTool)Root).isChecked; }
            set
            {
                var root = (StateButtonTool)Root;
                OptionSet set = root.OptionSetKey != null ? root.ToolbarsManager?.OptionSets[root.OptionSetKey] : null;
                if (!value && set != null && !set.AllowAllUp && root.isChecked) return;
                root.isChecked = value;
                if (value && set != null)
                    foreach (StateButtonTool other in set.Tools) if (other != root) other.isChecked = false;
            }
        }

        internal override ToolBase CreateInstance() { return new StateButtonTool(Key); }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key) : base(key) { Tools = new ToolsCollection(this); }

        /// <summary>The menu's items (on the root tool; an instance shows its root's).</summary>
        public ToolsCollection Tools { get; }
        public bool IsOpen { get { return ToolbarsManager != null && ToolbarsManager.IsOpen(Key); } }
        public void ShowPopup(Point location) { ToolbarsManager?.ShowPopup(Key, location); }
        public void ClosePopup() { ToolbarsManager?.ClosePopup(Key); }
        internal override ToolBase CreateInstance() { return new PopupMenuTool(Key); }
    }

    public class ToolsCollection : IEnumerable<ToolBase>
    {
        readonly List<ToolBase> tools = new List<ToolBase>();
        readonly object owner;

        internal ToolsCollection(object owner) { this.owner = owner; }

        internal UltraToolbarsManager Manager
        {
            get
            {
                if (owner is UltraToolbarsManager m) return m;
                if (owner is ToolBase t) return t.ToolbarsManager;
                return (owner as UltraToolbar)?.Manager;
            }
        }

        public ToolBase this[string key] { get { return tools.Find(t => t.Key == key); } }
        /// <summary>
        /// This stub makes no check for a repeated key, so a second tool with the same key is added
        /// and the indexer returns the first one. The library's tools collection throws when a key
        /// is already present.
        /// </summary>
        public void Add(ToolBase tool) { tool.Collection = this; tools.Add(tool); Manager?.Changed(); }
        public void AddRange(ToolBase[] items) { foreach (var t in items) Add(t); }

        /// <summary>Adds an instance of the manager's root tool with this key.</summary>
        public ToolBase AddTool(string key)
        {
            ToolBase root = Manager?.Tools[key];
            if (root == null) throw new ArgumentException("No tool with the key '" + key + "' exists in the toolbars manager.", nameof(key));
            ToolBase instance = root.CreateInstance();
            Add(instance);
            return instance;
        }

        public IEnumerator<ToolBase> GetEnumerator() { return tools.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
    }

    public class UltraToolbar
    {
        /// <summary>
        /// The key argument is dropped in this stub, so toolbars have no Key, unlike the library's
        /// UltraToolbar, which keeps it as its Key property.
        /// </summary>
        public UltraToolbar(string key) { NonInheritedTools = new ToolsCollection(this); }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        internal DockedPosition DockedPosition { get; set; }
        public bool IsMainMenuBar { get; set; }
        public ToolsCollection NonInheritedTools { get; }
        public ToolbarSettings Settings { get; } = new ToolbarSettings();
        internal UltraToolbarsManager Manager { get; set; }
    }

    public class ToolbarsCollection : System.Collections.ObjectModel.Collection<UltraToolbar>
    {
        readonly UltraToolbarsManager manager;
        internal ToolbarsCollection(UltraToolbarsManager manager) { this.manager = manager; }
        public void AddRange(UltraToolbar[] toolbars) { foreach (var t in toolbars) Add(t); }
        protected override void InsertItem(int index, UltraToolbar item) { item.Manager = manager; base.InsertItem(index, item); manager.Changed(); }
    }

    public class OptionSet
    {
        public OptionSet(string key) { Key = key; }
        internal string Key { get; }
        public bool AllowAllUp { get; set; } = true;
        internal UltraToolbarsManager Manager { get; set; }

        /// <summary>The manager's tools that belong to this set.</summary>
        public IEnumerable<ToolBase> Tools
        {
            get
            {
                if (Manager == null) yield break;
                foreach (ToolBase t in Manager.Tools) if (t is StateButtonTool s && s.OptionSetKey == Key) yield return t;
            }
        }
    }

    public class OptionSetsCollection : System.Collections.ObjectModel.Collection<OptionSet>
    {
        readonly UltraToolbarsManager manager;
        internal OptionSetsCollection(UltraToolbarsManager manager) { this.manager = manager; }
        public OptionSet this[string key] { get { foreach (var s in this) if (s.Key == key) return s; return null; } }
        protected override void InsertItem(int index, OptionSet item) { item.Manager = manager; base.InsertItem(index, item); }
    }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    public class BeforeToolDropdownEventArgs : CancelEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();
        readonly Dictionary<string, ToolStripDropDown> open = new Dictionary<string, ToolStripDropDown>();

        public UltraToolbarsManager(IContainer container)
        {
            Tools = new ToolsCollection(this); Toolbars = new ToolbarsCollection(this); OptionSets = new OptionSetsCollection(this);
            container?.Add(this);
        }

        public ToolsCollection Tools { get; }
        public ToolbarsCollection Toolbars { get; }
        public OptionSetsCollection OptionSets { get; }
        public ContainerControl DockWithinContainer { get; set; }
        /// <summary>
        /// This is only stored: nothing in this stub calls the draw filter, whereas the library
        /// consults it while drawing its UI elements.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public DefaultableBoolean AlwaysShowMenusExpanded { get; set; }
        public int DesignerFlags { get; set; }
        public bool LockToolbars { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public int ShowFullMenusDelay { get; set; }

        public event ToolClickEventHandler ToolClick;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;

        public void ShowPopup(string key) { ShowPopup(key, Cursor.Position); }

        /// <summary>Shows the popup menu tool with this key as a context menu at a screen point.</summary>
        internal void ShowPopup(string key, Point screenLocation)
        {
            var tool = Tools[key] as PopupMenuTool;
            if (tool == null || OnBeforeDropdown(tool)) return;
            ClosePopup(key);
            ToolStripDropDown old;
            if (open.TryGetValue(key, out old) && old is ContextMenuStrip) old.Dispose();
            var menu = new ContextMenuStrip();
            FillMenu(menu.Items, tool);
            open[key] = menu;
            menu.Show(screenLocation);
        }

        internal bool IsOpen(string key) { ToolStripDropDown d; return open.TryGetValue(key, out d) && d.Visible; }
        internal void ClosePopup(string key) { ToolStripDropDown d; if (open.TryGetValue(key, out d) && d.Visible) d.Close(); }

        internal void Register(UltraToolbarsDockArea area) { if (!dockAreas.Contains(area)) dockAreas.Add(area); area.Rebuild(); }
        internal void Changed() { foreach (var area in dockAreas) area.Rebuild(); }

        /// <summary>True when a handler cancelled the drop-down.</summary>
        bool OnBeforeDropdown(ToolBase tool)
        {
            var e = new BeforeToolDropdownEventArgs(tool);
            BeforeToolDropdown?.Invoke(this, e);
            return e.Cancel;
        }

        void OnToolClick(ToolBase tool)
        {
            if (tool.Root is StateButtonTool state) state.Checked = !state.Checked;
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        }

        /// <summary>Fills a menu with a popup tool's (root's) items, separators before group starts.</summary>
        void FillMenu(ToolStripItemCollection items, PopupMenuTool popup)
        {
            items.Clear();
            foreach (ToolBase tool in ((PopupMenuTool)popup.Root).Tools)
            {
                if (!tool.SharedProps.Visible) continue;
                if (tool.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(CreateItem(tool, true));
            }
        }

        internal ToolStripItem CreateItem(ToolBase tool, bool inMenu)
        {
            SharedProps props = tool.SharedProps;
            ToolStripItem item;
            if (tool is PopupMenuTool popup)
            {
                var drop = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem(tool.DisplayCaption, tool.Image) : new ToolStripDropDownButton(tool.DisplayCaption, tool.Image);
                drop.DropDown.Opening += (s, e) =>
                {
                    if (OnBeforeDropdown(tool)) { e.Cancel = true; return; }
                    FillMenu(drop.DropDownItems, popup);
                    open[tool.Key] = drop.DropDown;
                };
                drop.DropDownItems.Add(new ToolStripMenuItem()); // lets the drop-down open; replaced on opening
                item = drop;
            }
            else if (tool is LabelTool)
                item = new ToolStripLabel(props.Caption ?? "", tool.Image);
            else if (inMenu)
            {
                var menuItem = new ToolStripMenuItem(tool.DisplayCaption, tool.Image);
                if (tool is StateButtonTool state) menuItem.Checked = state.Checked;
                menuItem.Click += (s, e) => OnToolClick(tool);
                item = menuItem;
            }
            else
            {
                var button = new ToolStripButton(tool.DisplayCaption, tool.Image);
                if (tool is StateButtonTool state) button.Checked = state.Checked;
                button.Click += (s, e) => { OnToolClick(tool); if (tool.Root is StateButtonTool state) button.Checked = state.Checked; };
                item = button;
            }
            if (!inMenu)
            {
                if (props.DisplayStyle == ToolDisplayStyle.ImageOnlyOnToolbars && tool.Image != null) item.DisplayStyle = ToolStripItemDisplayStyle.Image;
                else if (props.DisplayStyle == ToolDisplayStyle.TextOnlyAlways) item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                if (tool.InstanceProps.Width > 0) { item.AutoSize = false; item.Width = tool.InstanceProps.Width; }
            }
            return item;
        }

        public void BeginInit() { }
        public void EndInit() { Changed(); }
    }

    /// <summary>Shows the manager's toolbars docked on one side as ToolStrips.</summary>
    public class UltraToolbarsDockArea : Control
    {
        UltraToolbarsManager manager;
        DockedPosition position;

        public UltraToolbarsDockArea() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }

        public DockedPosition DockedPosition
        {
            get { return position; }
            set
            {
                position = value;
                Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom : value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.None;
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set { manager = value; value?.Register(this); }
        }

        internal void Rebuild()
        {
            SuspendLayout();
            var old = new Control[Controls.Count];
            Controls.CopyTo(old, 0);
            Controls.Clear();
            foreach (Control c in old) c.Dispose();
            bool any = false;
            foreach (UltraToolbar toolbar in manager.Toolbars)
            {
                if (toolbar.DockedPosition != position) continue;
                any = true;
                ToolStrip strip = toolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                strip.GripStyle = ToolStripGripStyle.Hidden;
                if (BackColor.A == 255) strip.BackColor = BackColor;
                strip.Dock = position == DockedPosition.Left || position == DockedPosition.Right ? DockStyle.Fill : DockStyle.Top;
                var right = new List<ToolStripItem>();
                bool spring = false;
                foreach (ToolBase tool in toolbar.NonInheritedTools)
                {
                    if (!tool.SharedProps.Visible) continue;
                    // A Spring tool is not shown here at all; instead every visible tool after it
                    // is right-aligned. In the library the spring tool itself is shown and
                    // stretched to fill the toolbar's free width.
                    if (tool.SharedProps.Spring) { spring = true; continue; }
                    if (tool.InstanceProps.IsFirstInGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                    ToolStripItem item = manager.CreateItem(tool, false);
                    if (spring) { item.Alignment = ToolStripItemAlignment.Right; right.Insert(0, item); }
                    else strip.Items.Add(item);
                }
                foreach (var item in right) strip.Items.Add(item);
                Controls.Add(strip);
            }
            if (any && (position == DockedPosition.Top || position == DockedPosition.Bottom))
            {
                int height = 0;
                foreach (Control c in Controls) height += c.PreferredSize.Height;
                Height = height;
            }
            ResumeLayout();
        }
    }
}
