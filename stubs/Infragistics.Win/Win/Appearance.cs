// Stand-in for Infragistics' Appearance, AppearanceBase and FontData (Infragistics.Win): the
// library can't be had here. An appearance holds colours, font, image and alignment; a control
// that shows it listens for changes and applies what WinForms can show (AppearanceApplier).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>
    /// Holds an appearance's colours, font settings, image, alignment and cursor, and raises
    /// PropertyChanged when most of them are set; AppearanceSlot listens for that event and calls
    /// AppearanceApplier.Apply, which copies onto a WinForms Label, ButtonBase, TextBox or
    /// PictureBox whatever that control can show. FontData belongs to one appearance and raises its
    /// owner's event, and ToFont builds a new Font only when some font setting differs from its
    /// default. BackColor2, BorderColor, BackGradientStyle, BorderAlpha and BackColorDisabled are
    /// stored but never drawn here, whereas Infragistics paints gradients and borders from such
    /// settings.
    /// </summary>
    [Serializable]
    public abstract class AppearanceBase
    {
        Color backColor = Color.Empty, backColor2 = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty;
        object image;
        HAlign textHAlign, imageHAlign;
        VAlign textVAlign, imageVAlign;
        FontData fontData;
        [NonSerialized] EventHandler propertyChanged;

        public event EventHandler PropertyChanged { add { propertyChanged += value; } remove { propertyChanged -= value; } }
        protected internal void OnChanged() { propertyChanged?.Invoke(this, EventArgs.Empty); }
        T Set<T>(ref T field, T value) { field = value; OnChanged(); return value; }

        public Color BackColor { get { return backColor; } set { Set(ref backColor, value); } }
        public Color BackColor2 { get { return backColor2; } set { Set(ref backColor2, value); } }
        public Color ForeColor { get { return foreColor; } set { Set(ref foreColor, value); } }
        public Color BorderColor { get { return borderColor; } set { Set(ref borderColor, value); } }
        public Color BackColorDisabled { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Alpha BorderAlpha { get; set; }
        public object Image { get { return image; } set { Set(ref image, value); } }
        public HAlign TextHAlign { get { return textHAlign; } set { Set(ref textHAlign, value); } }
        public VAlign TextVAlign { get { return textVAlign; } set { Set(ref textVAlign, value); } }
        public HAlign ImageHAlign { get { return imageHAlign; } set { Set(ref imageHAlign, value); } }
        public VAlign ImageVAlign { get { return imageVAlign; } set { Set(ref imageVAlign, value); } }
        public string TextHAlignAsString { get { return TextHAlign.ToString(); } set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value); } }
        public string TextVAlignAsString { get { return TextVAlign.ToString(); } set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value); } }
        [NonSerialized] Cursor cursor;
        public Cursor Cursor { get { return cursor; } set { cursor = value; } }
        public FontData FontData { get { return fontData ?? (fontData = new FontData(this)); } }

        /// <summary>The image as a picture: an Image, or null (an image-list index shows nothing here).</summary>
        internal Image GetImage() { return image as Image; }
    }

    [Serializable]
    public class Appearance : AppearanceBase
    {
    }

    [Serializable]
    public class FontData
    {
        readonly AppearanceBase owner;
        string name;
        float sizeInPoints;
        DefaultableBoolean bold, italic, underline, strikeout;

        internal FontData(AppearanceBase owner) { this.owner = owner; }
        T Set<T>(ref T field, T value) { field = value; owner.OnChanged(); return value; }

        public string Name { get { return name; } set { Set(ref name, value); } }
        public float SizeInPoints { get { return sizeInPoints; } set { Set(ref sizeInPoints, value); } }
        public DefaultableBoolean Bold { get { return bold; } set { Set(ref bold, value); } }
        public DefaultableBoolean Italic { get { return italic; } set { Set(ref italic, value); } }
        public DefaultableBoolean Underline { get { return underline; } set { Set(ref underline, value); } }
        public DefaultableBoolean Strikeout { get { return strikeout; } set { Set(ref strikeout, value); } }
        public string BoldAsString { get { return Bold.ToString(); } set { Bold = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value); } }
        public string ItalicAsString { get { return Italic.ToString(); } set { Italic = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value); } }
        public string StrikeoutAsString { get { return Strikeout.ToString(); } set { Strikeout = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value); } }
        public string UnderlineAsString { get { return Underline.ToString(); } set { Underline = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value); } }

        /// <summary>The font these settings make from a base font, or the base font when nothing is set.</summary>
        internal Font ToFont(Font baseFont)
        {
            if (name == null && sizeInPoints <= 0 && bold == DefaultableBoolean.Default && italic == DefaultableBoolean.Default
                && underline == DefaultableBoolean.Default && strikeout == DefaultableBoolean.Default)
                return baseFont;
            FontStyle style = baseFont.Style;
            style = Flag(style, FontStyle.Bold, bold);
            style = Flag(style, FontStyle.Italic, italic);
            style = Flag(style, FontStyle.Underline, underline);
            style = Flag(style, FontStyle.Strikeout, strikeout);
            return new Font(string.IsNullOrEmpty(name) ? baseFont.FontFamily.Name : name, sizeInPoints > 0 ? sizeInPoints : baseFont.SizeInPoints, style);
        }

        static FontStyle Flag(FontStyle style, FontStyle flag, DefaultableBoolean value)
        {
            if (value == DefaultableBoolean.True) return style | flag;
            if (value == DefaultableBoolean.False) return style & ~flag;
            return style;
        }
    }

    /// <summary>Holds one control's appearance and re-applies it whenever it (or its font) changes.</summary>
    internal sealed class AppearanceSlot
    {
        readonly Action<AppearanceBase> apply;
        AppearanceBase value;

        public AppearanceSlot(Action<AppearanceBase> apply) { this.apply = apply; }
        public AppearanceSlot(Control control) : this(a => AppearanceApplier.Apply(control, a)) { }

        public AppearanceBase Value
        {
            get { if (value == null) Value = new Appearance(); return value; }
            set
            {
                if (this.value != null) this.value.PropertyChanged -= Changed;
                this.value = value;
                if (value != null) { value.PropertyChanged += Changed; apply(value); }
            }
        }

        void Changed(object sender, EventArgs e) { apply((AppearanceBase)sender); }
    }

    /// <summary>Applies an appearance's colours, font, alignment and image to a WinForms control.</summary>
    internal static class AppearanceApplier
    {
        internal static Font BaseFont(Control c) { return c.Parent != null ? c.Parent.Font : Control.DefaultFont; }

        public static void Apply(Control c, AppearanceBase a)
        {
            if (!a.BackColor.IsEmpty)
            {
                try { c.BackColor = a.BackColor; }
                catch (ArgumentException) { } // the control can't show a transparent back colour
            }
            if (!a.ForeColor.IsEmpty) c.ForeColor = a.ForeColor;
            Font font = a.FontData.ToFont(BaseFont(c));
            if (font != BaseFont(c)) c.Font = font;
            if (a.Cursor != null) c.Cursor = a.Cursor;
            ContentAlignment text = Align(a.TextHAlign, a.TextVAlign, ContentAlignment.MiddleLeft);
            ContentAlignment image = Align(a.ImageHAlign, a.ImageVAlign, ContentAlignment.MiddleLeft);
            if (c is Label l)
            {
                if (a.TextHAlign != HAlign.Default || a.TextVAlign != VAlign.Default) l.TextAlign = text;
                if (a.GetImage() != null) { l.Image = a.GetImage(); l.ImageAlign = image; }
            }
            else if (c is ButtonBase b)
            {
                if (a.TextHAlign != HAlign.Default || a.TextVAlign != VAlign.Default) b.TextAlign = text;
                b.Image = c is Misc.UltraDropDownButton ? null : a.GetImage(); // the drop-down button draws its own
                if (b.Image != null)
                {
                    b.ImageAlign = a.ImageHAlign == HAlign.Default && a.ImageVAlign == VAlign.Default ? ContentAlignment.MiddleLeft : image;
                    b.TextImageRelation = b.ImageAlign == ContentAlignment.MiddleCenter ? TextImageRelation.Overlay : TextImageRelation.ImageBeforeText;
                }
            }
            else if (c is TextBox t && a.TextHAlign != HAlign.Default)
                t.TextAlign = a.TextHAlign == HAlign.Center ? HorizontalAlignment.Center : a.TextHAlign == HAlign.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            else if (c is PictureBox p && a.GetImage() != null)
                p.Image = a.GetImage();
        }

        public static ContentAlignment Align(HAlign h, VAlign v, ContentAlignment fallback)
        {
            if (h == HAlign.Default && v == VAlign.Default) return fallback;
            int col = h == HAlign.Center ? 1 : h == HAlign.Right ? 2 : 0;
            int row = v == VAlign.Top ? 0 : v == VAlign.Bottom ? 2 : 1;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }
}
