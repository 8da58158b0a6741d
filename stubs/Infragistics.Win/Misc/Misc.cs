// Stand-in for Infragistics' miscellaneous controls (Infragistics.Win.Misc): the library can't be
// had here. UltraLabel is a Label, UltraButton a Button, UltraGroupBox a GroupBox, UltraSplitter
// a Splitter that can collapse the control it sizes; UltraExpandableGroupBox shows a clickable
// header over a panel that it hides when collapsed; UltraDropDownButton drops down a popup
// control or a toolbars manager's popup menu.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.ImageAndTextUIElement;

namespace Infragistics.Win.Misc
{
    public enum GroupBoxBorderStyle { Default, None, Rectangular3D, RectangularInset, RectangularRaised, RectangularSolid, Rounded, HeaderSolid, HeaderDoubleSolid, RectangularDoubleSolid }
    public enum GroupBoxHeaderClickAction { Default, None, ToggleExpansion }
    public enum GroupBoxHeaderPosition { Default, TopOnBorder, TopInsideBorder, TopOutsideBorder, BottomOnBorder, LeftOnBorder, RightOnBorder }
    public enum GroupBoxViewStyle { Default, Office2000, Office2003, Office2007, Office2010, XP, VisualStudio2005, Standard }
    public enum SplitButtonDisplayStyle { Default, DropDownButtonOnly, Split }

    /// <summary>Padding given as a Size: Width left and right, Height top and bottom.</summary>
    internal static class SizePadding
    {
        public static Size Get(Control c) { return new Size(c.Padding.Left, c.Padding.Top); }
        public static Padding Of(Size s) { return new Padding(s.Width, s.Height, s.Width, s.Height); }
    }

    public class UltraLabel : Label
    {
        readonly AppearanceSlot appearance;
        public UltraLabel() { appearance = new AppearanceSlot(this); }

        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public bool UseAppStyling { get; set; } = true;
        public new Size Padding { get { return SizePadding.Get(this); } set { base.Padding = SizePadding.Of(value); } }

        /// <summary>Solid draws a single line around the label.</summary>
        public UIElementBorderStyle BorderStyleOuter
        {
            get { return BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle ? UIElementBorderStyle.Solid : UIElementBorderStyle.None; }
            set { BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
    }

    public class UltraButton : Button
    {
        readonly AppearanceSlot appearance;
        public UltraButton() { appearance = new AppearanceSlot(this); }

        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public new Size Padding { get { return SizePadding.Get(this); } set { base.Padding = SizePadding.Of(value); } }
    }

    /// <summary>
    /// A button with a drop-down arrow. A click drops down PopupItem (an UltraPopupControlContainer's
    /// control) or the popup menu PopupItemKey of PopupItemProvider (a toolbars manager). The
    /// image is drawn in its own element, left of the arrow, after a draw filter's BeforeDrawImage.
    /// </summary>
    public class UltraDropDownButton : UltraButton
    {
        ToolStripDropDown dropDown;

        public object PopupItem { get; set; }
        public string PopupItemKey { get; set; }
        public object PopupItemProvider { get; set; }
        /// <summary>
        /// Style is only stored here: a click anywhere on the button drops down (see OnClick),
        /// whereas the library's Split style raises Click from the main part and drops down only
        /// from the arrow part.
        /// </summary>
        public SplitButtonDisplayStyle Style { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public AppearanceBase HotTrackAppearance { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        public bool UseAppStyling { get; set; } = true;
        bool IsDroppedDown { get { return dropDown != null && dropDown.Visible; } }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (IsDroppedDown) CloseUp(); else DropDown();
        }

        void DropDown()
        {
            Point below = PointToScreen(new Point(0, Height));
            if (PopupItem is UltraPopupControlContainer container && container.PopupControl != null)
            {
                CloseUp();
                Control popup = container.PopupControl;
                popup.Visible = true;
                dropDown = new ToolStripDropDown { Padding = System.Windows.Forms.Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(popup) { Margin = System.Windows.Forms.Padding.Empty, Padding = System.Windows.Forms.Padding.Empty, AutoSize = false, Size = popup.Size });
                dropDown.Show(below);
            }
            else if (PopupItemProvider is UltraWinToolbars.UltraToolbarsManager manager && PopupItemKey != null)
                manager.ShowPopup(PopupItemKey, below);
        }

        public void CloseUp() { if (dropDown != null && dropDown.Visible) dropDown.Close(); }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            int arrow = 12;
            int x = Width - arrow - 2, y = Height / 2 - 2;
            pe.Graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x + 2, y), new Point(x + 9, y), new Point(x + 5, y + 4) });
            var root = new UIElement(this, ClientRectangle);
            var image = new ImageAndTextDependentImageUIElement(root, Appearance.GetImage()) { Rect = new Rectangle((Width - arrow) / 2 - 8, Height / 2 - 8, 16, 16) };
            var drawParams = new UIElementDrawParams(image, pe.Graphics, Appearance);
            // A draw filter returning true on BeforeDrawImage stops the default image drawing.
            bool drawn = DrawFilter != null && (DrawFilter.GetPhasesToFilter(ref drawParams) & DrawPhase.BeforeDrawImage) != 0
                && DrawFilter.DrawElement(DrawPhase.BeforeDrawImage, ref drawParams);
            if (!drawn && image.Image != null) pe.Graphics.DrawImage(image.Image, image.Rect);
        }
    }

    /// <summary>Holds the control an UltraDropDownButton drops down.</summary>
    public class UltraPopupControlContainer : Component
    {
        public UltraPopupControlContainer(IContainer container) { container?.Add(this); }
        public Control PopupControl { get; set; }
    }

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        /// <summary>
        /// BorderStyle is only stored here, so the box keeps the WinForms GroupBox frame, whereas
        /// the library draws the border that this setting chooses.
        /// </summary>
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public bool WrapText { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

    }

    /// <summary>The panel an UltraExpandableGroupBox shows below its header while expanded.</summary>
    public class UltraExpandableGroupBoxPanel : Panel
    {
    }

    /// <summary>A header (expansion indicator and text) over a panel; a header click toggles Expanded.</summary>
    public class UltraExpandableGroupBox : Control, ISupportInitialize
    {
        const int HeaderHeight = 20;
        readonly AppearanceSlot appearance;
        bool expanded = true;
        Size expandedSize;

        public UltraExpandableGroupBox()
        {
            appearance = new AppearanceSlot(this);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            new ElementTracker(this, BuildElements, el => MouseEnterElement?.Invoke(this, new UIElementEventArgs(el)), el => MouseLeaveElement?.Invoke(this, new UIElementEventArgs(el)));
        }

        public event EventHandler ExpandedStateChanged;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public AppearanceBase HeaderAppearance { get; set; }
        public AppearanceBase HeaderHotTrackingAppearance { get; set; }
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public GroupBoxHeaderClickAction HeaderClickAction { get; set; }
        /// <summary>
        /// HeaderPosition, ViewStyle and BorderStyle are only stored here: the header is always a
        /// 20-pixel band across the top and no border is drawn, whereas the library places the
        /// header and draws the border by these settings.
        /// </summary>
        public GroupBoxHeaderPosition HeaderPosition { get; set; }
        public GroupBoxViewStyle ViewStyle { get; set; }
        public Image ExpansionIndicatorCollapsed { get; set; }
        public Image ExpansionIndicatorExpanded { get; set; }
        public bool ShowFocus { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseHotTracking { get; set; }
        public Size ExpandedSize { get { return expandedSize; } set { expandedSize = value; if (expanded && Dock == DockStyle.None) Size = value; } }

        /// <summary>Collapsed keeps only the header: the panel is hidden and the height shrinks to it.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (value == expanded) return;
                if (!value) expandedSize = Size;
                expanded = value;
                foreach (Control c in Controls) if (c is UltraExpandableGroupBoxPanel) c.Visible = value;
                Height = value ? (expandedSize.Height > 0 ? expandedSize.Height : Height) : HeaderHeight;
                PerformLayout();
                Invalidate();
                ExpandedStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is UltraExpandableGroupBoxPanel) e.Control.Visible = expanded;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            foreach (Control c in Controls)
                if (c is UltraExpandableGroupBoxPanel) c.Bounds = new Rectangle(3, HeaderHeight, Math.Max(0, Width - 6), Math.Max(0, Height - HeaderHeight - 3));
        }

        UIElement BuildElements()
        {
            var root = new UIElement(this, ClientRectangle);
            var header = new UIElement(root, new Rectangle(0, 0, Width, HeaderHeight), null);
            new ImageAndTextDependentImageUIElement(header, expanded ? ExpansionIndicatorExpanded : ExpansionIndicatorCollapsed) { Rect = new Rectangle(2, 2, 16, 16) };
            Size text = TextRenderer.MeasureText(Text, HeaderFont);
            new ImageAndTextDependentTextUIElement(header, Text) { Rect = new Rectangle(20, 0, text.Width, HeaderHeight) };
            return root;
        }

        Font HeaderFont { get { return HeaderAppearance != null ? HeaderAppearance.FontData.ToFont(Font) : Font; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image indicator = expanded ? ExpansionIndicatorExpanded : ExpansionIndicatorCollapsed;
            if (indicator != null) e.Graphics.DrawImage(indicator, new Rectangle(2, 2, 16, 16));
            Color fore = HeaderAppearance != null && !HeaderAppearance.ForeColor.IsEmpty ? HeaderAppearance.ForeColor : ForeColor;
            TextRenderer.DrawText(e.Graphics, Text, HeaderFont, new Rectangle(20, 0, Width - 20, HeaderHeight), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Y < HeaderHeight && HeaderClickAction != GroupBoxHeaderClickAction.None) Expanded = !Expanded;
            base.OnMouseClick(e);
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A splitter whose Collapsed hides the control it sizes; a click toggles it.</summary>
    public class UltraSplitter : Splitter
    {
        bool collapsed;

        public new UIElementBorderStyle BorderStyle { get; set; }
        public int ButtonExtent { get; set; }
        public int RestoreExtent { get; set; }

        public bool Collapsed
        {
            get { return collapsed; }
            set
            {
                collapsed = value;
                Control target = Target();
                if (target != null) target.Visible = !value;
            }
        }

        /// <summary>The sibling docked on the same side just outside the splitter.</summary>
        Control Target()
        {
            if (Parent == null) return null;
            int index = Parent.Controls.IndexOf(this);
            for (int i = index + 1; i < Parent.Controls.Count; i++)
                if (Parent.Controls[i].Dock == Dock) return Parent.Controls[i];
            return null;
        }

        /// <summary>
        /// A click anywhere on the splitter toggles Collapsed here, and ButtonExtent is ignored,
        /// whereas in the library only the splitter's collapse button, sized by ButtonExtent,
        /// collapses and restores it.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            Collapsed = !Collapsed;
            base.OnClick(e);
        }
    }
}
