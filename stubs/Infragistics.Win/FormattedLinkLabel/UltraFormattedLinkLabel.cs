// Stand-in for Infragistics' formatted link label (Infragistics.Win.FormattedLinkLabel): the
// library can't be had here. A WinForms LinkLabel that takes the library's formatted text (a
// small HTML-like markup: <br/>, <b>/<strong>, <i>, <a href>, entities), shows it as text with its
// links, and raises LinkClicked with the link's reference; unless a handler clears OpenLink, the
// reference is opened with the system's default handler, as the library does.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.FormattedLinkLabel
{
    public enum TreatValueAs { Auto, FormattedText, Text, URL }
    public enum TextSmoothingMode { Default, SystemDefault, AntiAlias, ClearType }

    public class LinkClickedEventArgs : EventArgs
    {
        public LinkClickedEventArgs(string linkRef) { LinkRef = linkRef; }
        public string LinkRef { get; }
        public bool OpenLink { get; set; } = true;
    }

    public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs e);

    public class UltraFormattedLinkLabel : LinkLabel
    {
        static readonly Regex Markup = new Regex(@"<(/?)([a-zA-Z]+)([^>]*)>", RegexOptions.Compiled);
        static readonly Regex Href = new Regex(@"href\s*=\s*[""']([^""']*)[""']", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        readonly AppearanceSlot appearance;
        object value;

        public UltraFormattedLinkLabel()
        {
            appearance = new AppearanceSlot(this);
            LinkBehavior = LinkBehavior.HoverUnderline;
            base.LinkClicked += (s, e) => OnLinkClicked((string)e.Link.LinkData);
        }

        public new event LinkClickedEventHandler LinkClicked;
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public bool UseAppStyling { get; set; } = true;
        /// <summary>
        /// TreatValueAs is only stored here: Value is always read as formatted text, whereas the
        /// library can also show it as plain text or as a URL.
        /// </summary>
        public TreatValueAs TreatValueAs { get; set; }
        public TextSmoothingMode TextSmoothingMode { get; set; }
        public UltraWinScrollBar.ScrollBarDisplayStyle ScrollBarDisplayStyle { get; set; }
        public new Size Padding { get { return new Size(base.Padding.Left, base.Padding.Top); } set { base.Padding = new System.Windows.Forms.Padding(value.Width, value.Height, value.Width, value.Height); } }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.Solid ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None; }
        }

        /// <summary>The formatted text; setting it shows the text and its links.</summary>
        public object Value
        {
            get { return value; }
            set { this.value = value; Show(value?.ToString() ?? ""); }
        }

        void Show(string formatted)
        {
            var text = new StringBuilder();
            Links.Clear();
            int linkStart = -1;
            string linkRef = null;
            var links = new System.Collections.Generic.List<LinkArea>();
            var refs = new System.Collections.Generic.List<string>();
            int pos = 0;
            foreach (Match m in Markup.Matches(formatted))
            {
                text.Append(WebUtility.HtmlDecode(formatted.Substring(pos, m.Index - pos)));
                pos = m.Index + m.Length;
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                // Only line breaks and links are kept here, so the text of <b>, <strong> and <i>
                // shows in the label's one font, whereas the library's formatted text renders it
                // bold or italic.
                if (tag == "br" || (tag == "p" && closing)) text.Append('\n');
                else if (tag == "a" && !closing) { linkStart = text.Length; Match h = Href.Match(m.Groups[3].Value); linkRef = h.Success ? h.Groups[1].Value : null; }
                else if (tag == "a" && linkStart >= 0) { links.Add(new LinkArea(linkStart, text.Length - linkStart)); refs.Add(linkRef); linkStart = -1; }
            }
            text.Append(WebUtility.HtmlDecode(formatted.Substring(pos)));
            Text = text.ToString();
            Links.Clear();
            for (int i = 0; i < links.Count; i++) Links.Add(links[i].Start, links[i].Length, refs[i] ?? "");
        }

        void OnLinkClicked(string linkRef)
        {
            var e = new LinkClickedEventArgs(linkRef);
            LinkClicked?.Invoke(this, e);
            if (!e.OpenLink || string.IsNullOrEmpty(linkRef)) return;
            try { Process.Start(new ProcessStartInfo(linkRef) { UseShellExecute = true }); }
            catch (System.ComponentModel.Win32Exception) { } // no handler for the link here
        }

        /// <summary>The size the text needs when wrapped to the given width (height 0: unlimited).</summary>
        public Size CalcIdealSize(Size proposed)
        {
            int width = Math.Max(1, proposed.Width - base.Padding.Horizontal);
            Size text = TextRenderer.MeasureText(Text, Font, new Size(width, proposed.Height > 0 ? proposed.Height : int.MaxValue), TextFormatFlags.WordBreak);
            return new Size(text.Width + base.Padding.Horizontal, text.Height + base.Padding.Vertical);
        }
    }
}

namespace Infragistics.Win.UltraWinScrollBar
{
    public enum ScrollBarDisplayStyle { Default, Never, Automatic, Always }
}
