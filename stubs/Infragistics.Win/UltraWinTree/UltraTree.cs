// Stand-in for Infragistics' UltraTree (Infragistics.Win.UltraWinTree): the library can't be had
// here. It is a WinForms TreeView that draws its own rows: expansion indicator, check box (per
// node style, tri-state too), left images, text and, for nodes whose editor has buttons, the
// editor buttons on the right. Nodes carry keys, text, tags and check state and the tree raises
// the library's events (AfterCheck, AfterSelect, Before/AfterExpand, MouseEnterElement).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Infragistics.Win.UltraWinTree
{
    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionButton, Synchronized }
    public enum NodePosition { First, Last, Next, Previous }
    public enum CellClickAction { Default, ActivateCell, EditCell, Edit, SelectNodeOnly, ActivateOnly }
    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }
    public enum ShowEditorButtons { Default, Always, ActiveAndAlwaysInEditMode, OnMouseEnter, Never }
    public enum SortType { Default, None, Ascending, Descending }
    public enum TipStyleNode { Default, Show, Hide }
    public enum TabNavigation { NextControl, NextNode, Node }
    public enum UltraTreeDisplayStyle { Standard, WindowsVista }
    public enum HideExpansionIndicators { Default, Never, Always, True, False }
    public enum NodeConnectorStyle { Default, None, Dotted, Dashed, Solid, Inset, Raised }
    public enum AutoFitColumns { None, ResizeAllColumns, ExtendLastColumn }
    public enum ExpandAllType { Always, OnlyNodesWithChildren }
    public enum EventGroups { AllEvents, BeforeEvents, AfterEvents }

    public class Override
    {
        public NodeStyle NodeStyle { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public SelectType SelectionType { get; set; }
        public ShowEditorButtons ShowEditorButtons { get; set; }
        public DefaultableBoolean UseEditor { get; set; }
        public SortType Sort { get; set; }
        public TipStyleNode TipStyleNode { get; set; }
        public Size ImageSize { get; set; }
        public object EditorComponent { get; set; }
    }

    public class ColumnSettings
    {
        public DefaultableBoolean AllowSorting { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public AutoFitColumns AutoFitColumns { get; set; }
        public AppearanceBase CellAppearance { get; set; }
    }

    public class EventManager
    {
        readonly HashSet<EventGroups> disabled = new HashSet<EventGroups>();
        public void SetEnabled(EventGroups group, bool enabled) { if (enabled) disabled.Remove(group); else disabled.Add(group); }
        internal bool IsEnabled(EventGroups group) { return !disabled.Contains(group) && !disabled.Contains(EventGroups.AllEvents); }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }

    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

    public class SelectedNodesCollection : System.Collections.ObjectModel.Collection<UltraTreeNode>
    {
    }

    public class TreeNodesCollection : IEnumerable<UltraTreeNode>
    {
        readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();
        readonly TreeNodeCollection inner;
        internal readonly UltraTreeNode ParentNode;

        internal TreeNodesCollection(TreeNodeCollection inner, UltraTreeNode parent) { this.inner = inner; ParentNode = parent; }

        public int Count { get { return nodes.Count; } }
        public UltraTreeNode this[int index] { get { return nodes[index]; } }
        public UltraTreeNode this[string key] { get { return nodes.Find(n => n.Key == key); } }
        public bool Exists(string key) { return this[key] != null; }
        internal int IndexOf(UltraTreeNode node) { return nodes.IndexOf(node); }
        public UltraTreeNode Add() { return Add(null, ""); }
        public UltraTreeNode Add(string key) { return Add(key, key); }
        public UltraTreeNode Add(string key, string text) { var node = new UltraTreeNode(key, text); Add(node); return node; }

        /// <summary>
        /// Keys are not checked for duplicates here, so GetNodeByKey and the key indexers return
        /// the first match. The library's UltraTree rejects a key already used in the tree with an
        /// exception.
        /// </summary>
        void Add(UltraTreeNode node)
        {
            node.ParentCollection = this;
            nodes.Add(node);
            inner.Add(node.Inner);
        }

        internal void Remove(UltraTreeNode node)
        {
            if (!nodes.Remove(node)) return;
            node.ParentCollection = null;
            node.Inner.Remove();
        }

        public void Clear()
        {
            foreach (var n in nodes) n.ParentCollection = null;
            nodes.Clear();
            inner.Clear();
        }

        internal void Sort(Comparison<UltraTreeNode> comparison)
        {
            nodes.Sort(comparison);
            inner.Clear();
            foreach (var n in nodes) { inner.Add(n.Inner); n.Nodes.Sort(comparison); }
        }

        /// <summary>Enumerates a snapshot, so nodes can be removed while enumerating.</summary>
        public IEnumerator<UltraTreeNode> GetEnumerator() { return ((IEnumerable<UltraTreeNode>)nodes.ToArray()).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A node's images; a change repaints the tree.</summary>
    public class NodeImages : System.Collections.ObjectModel.Collection<object>
    {
        readonly UltraTreeNode node;
        internal NodeImages(UltraTreeNode node) { this.node = node; }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); node.Control?.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); node.Control?.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); node.Control?.Invalidate(); }
    }

    public class UltraTreeNode
    {
        internal readonly TreeNode Inner;
        CheckState checkedState;

        internal UltraTreeNode(string key, string text)
        {
            Key = key;
            Inner = new TreeNode(text ?? "") { Tag = this };
            Nodes = new TreeNodesCollection(Inner.Nodes, this);
            LeftImages = new NodeImages(this);
        }

        public string Key { get; set; }
        public string Text { get { return Inner.Text; } set { Inner.Text = value ?? ""; } }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get; }
        public Override Override { get; } = new Override();
        public NodeImages LeftImages { get; }
        public bool HasNodes { get { return Nodes.Count > 0; } }
        internal TreeNodesCollection ParentCollection { get; set; }
        public UltraTreeNode Parent { get { return ParentCollection?.ParentNode; } }
        internal UltraTree Control { get { return Inner.TreeView as UltraTree; } }
        internal int Level { get { return Parent == null ? 0 : Parent.Level + 1; } }
        internal int Index { get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); } }

        public bool Expanded
        {
            get { return Inner.IsExpanded; }
            set { if (value) Inner.Expand(); else Inner.Collapse(); }
        }

        public bool Selected
        {
            get { return Control != null && Control.SelectedNode == Inner; }
            set { if (Control != null) Control.SelectedNode = value ? Inner : null; }
        }

        /// <summary>Setting a new state raises the tree's AfterCheck (unless its events are disabled).</summary>
        public CheckState CheckedState
        {
            get { return checkedState; }
            set
            {
                // Only AfterCheck is raised here, so no handler can veto the change. The library
                // first raises a cancelable BeforeCheck, which this stub lacks.
                if (value == checkedState) return;
                checkedState = value;
                Control?.OnNodeChecked(this);
            }
        }

        /// <summary>The editor whose buttons this node shows, or null.</summary>
        public EmbeddableEditorBase EditorResolved
        {
            get
            {
                var editor = (Override.EditorComponent ?? Control?.Override.EditorComponent) as UltraTextEditor;
                return editor?.Editor;
            }
        }

        internal NodeStyle NodeStyleResolved
        {
            get
            {
                if (Override.NodeStyle != NodeStyle.Default) return Override.NodeStyle;
                return Control != null ? Control.Override.NodeStyle : NodeStyle.Standard;
            }
        }

        public UltraTreeNode GetSibling(NodePosition position)
        {
            if (ParentCollection == null) return null;
            int i = Index;
            switch (position)
            {
                case NodePosition.First: return ParentCollection[0];
                case NodePosition.Last: return ParentCollection[ParentCollection.Count - 1];
                case NodePosition.Next: return i + 1 < ParentCollection.Count ? ParentCollection[i + 1] : null;
                default: return i > 0 ? ParentCollection[i - 1] : null;
            }
        }

        public bool IsAncestorOf(UltraTreeNode node)
        {
            for (UltraTreeNode p = node?.Parent; p != null; p = p.Parent) if (p == this) return true;
            return false;
        }

        public void ExpandAll() { Inner.ExpandAll(); }
        public void CollapseAll() { Inner.Collapse(false); }
        public void Remove() { ParentCollection?.Remove(this); }
    }

    /// <summary>A node's row and the parts drawn in it.</summary>
    public class UltraTreeNodeUIElement : UIElement
    {
        internal UltraTreeNodeUIElement(UIElement parent, Rectangle rect, UltraTreeNode node) : base(parent, rect, node) { }
    }

    public class ExpansionIndicatorUIElement : UIElement
    {
        internal ExpansionIndicatorUIElement(UIElement parent, Rectangle rect) : base(parent, rect, null) { }
    }

    public class NodeCheckBoxUIElement : UIElement
    {
        internal NodeCheckBoxUIElement(UIElement parent, Rectangle rect) : base(parent, rect, null) { }
    }

    public class NodeTextUIElement : TextUIElement
    {
        internal NodeTextUIElement(UIElement parent, Rectangle rect, string text) : base(parent, text) { Rect = rect; }
    }

    public class UltraTree : TreeView, ISupportInitialize
    {
        const int Indent = 16;
        UltraTreeNode hovered;
        bool pressingButton;

        public UltraTree()
        {
            DrawMode = TreeViewDrawMode.OwnerDrawAll;
            ShowLines = ShowPlusMinus = ShowRootLines = false;
            HideSelection = false;
            FullRowSelect = true;
            ItemHeight = 20;
            Nodes = new TreeNodesCollection(base.Nodes, null);
            new ElementTracker(this, () => UIElement, el => Raise(MouseEnterElement, el), el => { });
        }

        public new TreeNodesCollection Nodes { get; }
        public Override Override { get; set; } = new Override();
        public ColumnSettings ColumnSettings { get; } = new ColumnSettings();
        public EventManager EventManager { get; } = new EventManager();
        public new UIElementBorderStyle BorderStyle { get; set; }
        public UltraTreeDisplayStyle DisplayStyle { get; set; }
        public HideExpansionIndicators HideExpansionIndicators { get; set; }
        /// <summary>
        /// No connector lines are drawn in this stub, whatever style or color is set, while the
        /// library draws them between nodes in the chosen style.
        /// </summary>
        public NodeConnectorStyle NodeConnectorStyle { get; set; }
        public Color NodeConnectorColor { get; set; }
        /// <summary>
        /// This is only stored: left images are drawn as they are, whereas the library treats this
        /// color as transparent in node images.
        /// </summary>
        public Color ImageTransparentColor { get; set; }

        public new event AfterNodeChangedEventHandler AfterCheck;
        public new event AfterNodeChangedEventHandler AfterExpand;
        public new event BeforeNodeChangedEventHandler BeforeExpand;
        public new event BeforeNodeChangedEventHandler BeforeCollapse;
        public new event AfterNodeSelectEventHandler AfterSelect;
        public event UIElementEventHandler MouseEnterElement;

        static UltraTreeNode Of(TreeNode node) { return node?.Tag as UltraTreeNode; }

        public UltraTreeNode ActiveNode { get { return Of(SelectedNode); } set { SelectedNode = value?.Inner; } }
        /// <summary>The first row on screen: set, it scrolls no further than where the last row sits at the bottom.</summary>
        public new UltraTreeNode TopNode
        {
            get { return Of(base.TopNode); }
            set
            {
                if (value == null) return;
                var rows = new List<TreeNode>();
                for (TreeNode n = base.Nodes.Count > 0 ? base.Nodes[0] : null; n != null; n = n.NextVisibleNode) rows.Add(n);
                int index = rows.IndexOf(value.Inner);
                base.TopNode = index < 0 ? value.Inner : rows[Math.Max(0, Math.Min(index, rows.Count - VisibleCount))];
            }
        }

        public SelectedNodesCollection SelectedNodes
        {
            // This stub builds a new collection on each call that holds at most the active node,
            // so changing it selects nothing and SelectionType Extended has no effect. In the
            // library, SelectedNodes is the tree's live selection and can hold several nodes.
            get { var s = new SelectedNodesCollection(); if (ActiveNode != null) s.Add(ActiveNode); return s; }
        }

        public void ExpandAll(ExpandAllType type) { ExpandAll(); }

        /// <summary>Sorts every level by text when the tree's override asks for a sort.</summary>
        public void RefreshSort()
        {
            // Sorting happens only when this is called, so nodes added later stay in insertion
            // order until the next call. The library keeps nodes sorted as they are added.
            SortType sort = Override.Sort;
            if (sort != SortType.Ascending && sort != SortType.Descending) return;
            int sign = sort == SortType.Ascending ? 1 : -1;
            BeginUpdate();
            Nodes.Sort((a, b) => sign * string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase));
            EndUpdate();
        }

        /// <summary>The node with this key at any level, or null.</summary>
        public UltraTreeNode GetNodeByKey(string key) { return Find(Nodes, key); }

        static UltraTreeNode Find(TreeNodesCollection nodes, string key)
        {
            foreach (UltraTreeNode node in nodes)
            {
                if (node.Key == key) return node;
                UltraTreeNode found = Find(node.Nodes, key);
                if (found != null) return found;
            }
            return null;
        }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            foreach (TreeNode node in VisibleNodes()) if (point.Y >= node.Bounds.Top && point.Y < node.Bounds.Bottom) return Of(node);
            return null;
        }

        IEnumerable<TreeNode> VisibleNodes()
        {
            for (TreeNode n = base.TopNode; n != null && n.Bounds.Top < ClientSize.Height; n = n.NextVisibleNode) yield return n;
        }

        /// <summary>The rows now on screen as elements, each with its indicator, check box, images, text and buttons.</summary>
        public UIElement UIElement
        {
            get
            {
                var root = new UIElement(this, ClientRectangle);
                foreach (TreeNode n in VisibleNodes()) Layout(root, Of(n), new Rectangle(0, n.Bounds.Top, ClientSize.Width, n.Bounds.Height));
                return root;
            }
        }

        UltraTreeNodeUIElement Layout(UIElement root, UltraTreeNode node, Rectangle row)
        {
            var el = new UltraTreeNodeUIElement(root, row, node);
            int x = node.Level * Indent;
            if (HideExpansionIndicators != HideExpansionIndicators.Always && HideExpansionIndicators != HideExpansionIndicators.True)
            {
                if (node.HasNodes) new ExpansionIndicatorUIElement(el, new Rectangle(x, row.Y, Indent, row.Height));
                x += Indent;
            }
            NodeStyle style = node.NodeStyleResolved;
            // Only the two CheckBox styles get a check box here. An OptionButton node shows and
            // toggles nothing in this stub, whereas the library draws an option button for it.
            if (style == NodeStyle.CheckBox || style == NodeStyle.CheckBoxTriState)
            {
                new NodeCheckBoxUIElement(el, new Rectangle(x, row.Y, Indent, row.Height));
                x += Indent + 2;
            }
            Size imageSize = node.Override.ImageSize.IsEmpty ? new Size(16, 16) : node.Override.ImageSize;
            foreach (object image in node.LeftImages)
            {
                new ImageUIElement(el, image as Image) { Rect = new Rectangle(x, row.Y + (row.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height) };
                x += imageSize.Width + 2;
            }
            int right = row.Right;
            var editor = node.EditorResolved as EditorWithText;
            ShowEditorButtons show = node.Override.ShowEditorButtons != ShowEditorButtons.Default ? node.Override.ShowEditorButtons : Override.ShowEditorButtons;
            if (editor != null && (show == ShowEditorButtons.Always || (show == ShowEditorButtons.OnMouseEnter && node == hovered) || (show == ShowEditorButtons.ActiveAndAlwaysInEditMode && node == ActiveNode)))
            {
                for (int i = editor.ButtonsRight.Count - 1; i >= 0; i--)
                {
                    EditorButtonBase button = editor.ButtonsRight[i];
                    if (!button.Visible) continue;
                    right -= button.Width;
                    new EditorButtonUIElement(el, button) { Rect = new Rectangle(right, row.Y, button.Width, row.Height) };
                }
            }
            new NodeTextUIElement(el, new Rectangle(x, row.Y, Math.Max(0, right - x), row.Height), node.Text);
            return el;
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            UltraTreeNode node = Of(e.Node);
            if (node == null || e.Bounds.Height <= 0) return;
            Graphics g = e.Graphics;
            Rectangle row = new Rectangle(0, e.Bounds.Y, ClientSize.Width, e.Bounds.Height);
            bool selected = e.Node == SelectedNode;
            using (var back = new SolidBrush(selected ? SystemColors.Highlight : BackColor)) g.FillRectangle(back, row);
            foreach (UIElement part in Layout(new UIElement(this, ClientRectangle), node, row).ChildElements)
            {
                Rectangle r = part.Rect;
                if (part is ExpansionIndicatorUIElement)
                {
                    var box = new Rectangle(r.X + 4, r.Y + r.Height / 2 - 4, 8, 8);
                    g.DrawRectangle(SystemPens.ControlDark, box);
                    g.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                    if (!node.Expanded) g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                }
                else if (part is NodeCheckBoxUIElement)
                {
                    ButtonState state = node.CheckedState == CheckState.Checked ? ButtonState.Checked : node.CheckedState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
                    ControlPaint.DrawCheckBox(g, new Rectangle(r.X + 1, r.Y + r.Height / 2 - 7, 14, 14), state | ButtonState.Flat);
                }
                else if (part is EditorButtonUIElement button)
                {
                    var image = button.Button.Appearance?.GetImage();
                    if (image != null) g.DrawImage(image, r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                    else if (button.Button is EditorButton eb && !string.IsNullOrEmpty(eb.Text)) TextRenderer.DrawText(g, eb.Text, Font, r, ForeColor);
                }
                else if (part is ImageUIElement img && img.Image != null)
                    g.DrawImage(img.Image, r);
                else if (part is NodeTextUIElement text)
                    TextRenderer.DrawText(g, text.Text, Font, r, selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            UIElement element = UIElement.ElementFromPoint(e.Location);
            UltraTreeNode node = element?.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
            if (node != null && e.Button == MouseButtons.Left)
            {
                if (element is ExpansionIndicatorUIElement) node.Expanded = !node.Expanded;
                else if (element is NodeCheckBoxUIElement) ToggleCheck(node);
                else if (element is EditorButtonUIElement) { pressingButton = true; ActiveNode = node; pressingButton = false; }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            UltraTreeNode node = GetNodeFromPoint(e.Location);
            if (node != hovered) { hovered = node; Invalidate(); }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hovered = null;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && ActiveNode != null) ToggleCheck(ActiveNode);
            base.OnKeyDown(e);
        }

        void ToggleCheck(UltraTreeNode node)
        {
            NodeStyle style = node.NodeStyleResolved;
            if (style == NodeStyle.CheckBox || style == NodeStyle.CheckBoxTriState)
                node.CheckedState = node.CheckedState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
        }

        internal void OnNodeChecked(UltraTreeNode node)
        {
            Invalidate();
            if (EventManager.IsEnabled(EventGroups.AfterEvents)) AfterCheck?.Invoke(this, new NodeEventArgs(node));
        }

        /// <summary>A press on an editor button makes its node the active one first, without a
        /// selection event (the button's click then acts on it); the press selects nothing else.</summary>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            if (!pressingButton && MouseButtons != MouseButtons.None && UIElement.ElementFromPoint(PointToClient(MousePosition)) is EditorButtonUIElement) e.Cancel = true;
            base.OnBeforeSelect(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            Invalidate();
            if (!pressingButton && EventManager.IsEnabled(EventGroups.AfterEvents)) AfterSelect?.Invoke(this, new SelectEventArgs(SelectedNodes));
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            e.Cancel = e.Cancel || RaiseCancelable(BeforeExpand, Of(e.Node));
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            e.Cancel = e.Cancel || RaiseCancelable(BeforeCollapse, Of(e.Node));
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            if (EventManager.IsEnabled(EventGroups.AfterEvents)) AfterExpand?.Invoke(this, new NodeEventArgs(Of(e.Node)));
        }

        bool RaiseCancelable(BeforeNodeChangedEventHandler handler, UltraTreeNode node)
        {
            if (handler == null || node == null || !EventManager.IsEnabled(EventGroups.BeforeEvents)) return false;
            var args = new CancelableNodeEventArgs(node);
            handler(this, args);
            return args.Cancel;
        }

        void Raise(UIElementEventHandler handler, UIElement element) { handler?.Invoke(this, new UIElementEventArgs(element)); }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
