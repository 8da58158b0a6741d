using System.Net;
using System.Text.RegularExpressions;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Turns an HTML description into plain text. Text holding no tags is returned as it is, so
    /// plain descriptions keep their line breaks.
    /// </summary>
    public class HtmlToText
    {
        private static readonly Regex Tag = new Regex(@"<\s*/?\s*[a-zA-Z][^>]*>");
        private static readonly Regex Hidden = new Regex(@"<!--.*?-->|<\s*(script|style|head)\b.*?<\s*/\s*\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex LineBreak = new Regex(@"<\s*br\s*/?\s*>|<\s*/\s*(p|div|li|tr|h[1-6])\s*>", RegexOptions.IgnoreCase);
        private static readonly Regex ListItem = new Regex(@"<\s*li\b[^>]*>", RegexOptions.IgnoreCase);

        public string ConvertHtml(string html)
        {
            if (string.IsNullOrEmpty(html) || !Tag.IsMatch(html))
                return html;
            // White space in HTML source is a single space; line breaks come from the tags.
            string text = Regex.Replace(html, @"\s+", " ");
            text = Hidden.Replace(text, "");
            text = LineBreak.Replace(text, "\n");
            text = ListItem.Replace(text, "\u2022 ");
            text = WebUtility.HtmlDecode(Tag.Replace(text, ""));
            text = Regex.Replace(text, @"[ \t\u00a0]*\n[ \t\u00a0]*", "\n");
            text = Regex.Replace(text, @"[ \t\u00a0]{2,}", " ");
            text = Regex.Replace(text, @"\n{3,}", "\n\n");
            return text.Trim();
        }
    }
}
