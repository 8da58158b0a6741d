// Stand-in for Infragistics' UI element model (Infragistics.Win): the library can't be had here.
// A control describes what it shows as a tree of elements (rectangle, context object); callers
// hit-test it (ElementFromPoint), read an element's context (a node, an item) or its ancestors,
// and get MouseEnterElement/MouseLeaveElement. Draw and creation filters are held by the
// controls that accept them; the WinForms controls underneath do the drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class UIElement
    {
        readonly List<UIElement> children = new List<UIElement>();
        Control control;

        public UIElement(UIElement parent) { Parent = parent; parent?.children.Add(this); }
        internal UIElement(Control control, Rectangle rect) { this.control = control; Rect = rect; }
        internal UIElement(UIElement parent, Rectangle rect, object context) : this(parent) { Rect = rect; Context = context; }

        public UIElement Parent { get; }
        public Rectangle Rect { get; set; }
        public List<UIElement> ChildElements { get { return children; } }
        public Control Control { get { return control ?? Parent?.Control; } }
        internal object Context { get; set; }

        /// <summary>The nearest context object of the given type, from this element up.</summary>
        public virtual object GetContext(Type type)
        {
            for (UIElement e = this; e != null; e = e.Parent)
                if (e.Context != null && (type == null || type.IsInstanceOfType(e.Context)))
                    return e.Context;
            return null;
        }

        public object GetContext() { return GetContext(null); }

        /// <summary>This element or the nearest element above it of the given type.</summary>
        public UIElement GetAncestor(Type type)
        {
            for (UIElement e = this; e != null; e = e.Parent)
                if (type.IsInstanceOfType(e)) return e;
            return null;
        }

        /// <summary>The deepest element under the point, or null outside this element.</summary>
        public UIElement ElementFromPoint(Point point)
        {
            if (!Rect.Contains(point)) return null;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                UIElement found = children[i].ElementFromPoint(point);
                if (found != null) return found;
            }
            return this;
        }
    }

    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element) { Element = element; }
        public UIElement Element { get; }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);

    public class EditorButtonUIElement : UIElement
    {
        public EditorButtonUIElement(UIElement parent, UltraWinEditors.EditorButtonBase button) : base(parent) { Button = button; Context = button; }
        public UltraWinEditors.EditorButtonBase Button { get; }
    }

    public class TextUIElement : UIElement
    {
        public TextUIElement(UIElement parent, string text) : base(parent) { Text = text; }
        public string Text { get; set; }
    }

    public class ImageUIElement : UIElement
    {
        public ImageUIElement(UIElement parent, Image image) : base(parent) { Image = image; }
        public Image Image { get; set; }
    }

    /// <summary>
    /// Follows a control's mouse over its element tree and raises enter/leave for the deepest
    /// element whose context changes.
    /// </summary>
    internal sealed class ElementTracker
    {
        readonly Control control;
        readonly Func<UIElement> root;
        readonly Action<UIElement> enter, leave;
        UIElement current;

        public ElementTracker(Control control, Func<UIElement> root, Action<UIElement> enter, Action<UIElement> leave)
        {
            this.control = control; this.root = root; this.enter = enter; this.leave = leave;
            control.MouseMove += (s, e) => Track(root().ElementFromPoint(e.Location));
            control.MouseLeave += (s, e) => Track(null);
        }

        void Track(UIElement element)
        {
            if (element != null && current != null && Equals(element.GetContext(), current.GetContext()) && element.GetType() == current.GetType())
                return;
            if (current != null) leave(current);
            current = element;
            if (current != null) enter(current);
        }
    }

    public enum DrawPhase
    {
        None = 0, BeforeDrawElement = 1, AfterDrawElement = 2, BeforeDrawBackColor = 4, AfterDrawBackColor = 8,
        BeforeDrawImageBackground = 16, AfterDrawImageBackground = 32, BeforeDrawBorders = 64, AfterDrawBorders = 128,
        BeforeDrawForeground = 256, AfterDrawForeground = 512, BeforeDrawChildElements = 1024, AfterDrawChildElements = 2048,
        BeforeDrawFocus = 4096, AfterDrawFocus = 8192, BeforeDrawImage = 16384, AfterDrawImage = 32768,
        BeforeDrawTheme = 65536, AfterDrawTheme = 131072
    }

    public struct UIElementDrawParams
    {
        internal UIElementDrawParams(UIElement element, Graphics graphics, AppearanceBase appearance)
        {
            Element = element; Graphics = graphics; AppearanceData = appearance ?? new Appearance();
        }
        public UIElement Element { get; }
        public Graphics Graphics { get; }
        public AppearanceBase AppearanceData { get; }
        public Font Font { get { Font f = AppearanceData.FontData.ToFont(Control.DefaultFont); return f == Control.DefaultFont ? (Font)f.Clone() : f; } }
    }

    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }

    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }

    /// <summary>Measures text the way the library's drawing helpers do (GDI+).</summary>
    public static class DrawUtility
    {
        public static SizeF MeasureString(Graphics graphics, string text, Font font) { return graphics.MeasureString(text, font); }

        public static SizeF MeasureString(Image image, string text, Font font)
        {
            using (Graphics g = Graphics.FromImage(image)) return g.MeasureString(text, font);
        }
    }
}

namespace Infragistics.Win.ImageAndTextUIElement
{
    /// <summary>The image part of an element that shows an image beside text.</summary>
    public class ImageAndTextDependentImageUIElement : ImageUIElement
    {
        public ImageAndTextDependentImageUIElement(UIElement parent, System.Drawing.Image image) : base(parent, image) { }
    }

    /// <summary>The text part of an element that shows an image beside text.</summary>
    public class ImageAndTextDependentTextUIElement : TextUIElement
    {
        public ImageAndTextDependentTextUIElement(UIElement parent, string text) : base(parent, text) { }
    }
}
