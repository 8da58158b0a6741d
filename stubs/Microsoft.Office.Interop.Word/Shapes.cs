// Stand-in for Word's inline shapes and shapes (Microsoft.Office.Interop.Word): Word is a host
// program that can't be had here. A shape holds its picture (Image, the stand-in's own member,
// for a host to show) and its size in points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class InlineShapes : IEnumerable<InlineShape>
    {
        private readonly Document m_document;
        private readonly int m_start;
        private readonly List<InlineShape> m_shapes;

        internal InlineShapes(Document document, int start, int end)
        {
            m_document = document;
            m_start = start;
            int first = document.ShapeIndexAt(start);
            m_shapes = document.InlineShapeList.GetRange(first, document.ShapeIndexAt(end) - first);
        }

        public int Count { get { return m_shapes.Count; } }
        public InlineShape this[int Index] { get { return m_shapes[Index - 1]; } }

        // The picture is read into memory, so the file may be deleted afterwards.
        public InlineShape AddPicture(string FileName, object LinkToFile = null, object SaveWithDocument = null, object Range = null)
        {
            var shape = new InlineShape(m_document, new Bitmap(new MemoryStream(File.ReadAllBytes(FileName))));
            // LinkToFile, SaveWithDocument and Range are ignored: the picture always goes in at
            // the start of this collection's range, whereas Word places it at Range when one is
            // given.
            m_document.Replace(m_start, m_start, "\u0001", shape);
            return shape;
        }

        public IEnumerator<InlineShape> GetEnumerator() { return m_shapes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class InlineShape
    {
        private readonly Document m_document;

        internal InlineShape(Document document, Image image)
        {
            m_document = document;
            Image = image;
            Width = image.Width * 72f / (image.HorizontalResolution > 0 ? image.HorizontalResolution : 96);
            Height = image.Height * 72f / (image.VerticalResolution > 0 ? image.VerticalResolution : 96);
        }

        public Image Image { get; }
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>
        /// LockAspectRatio is only stored here: setting Width or Height never changes the other,
        /// whereas Word keeps the proportions when it is on.
        /// </summary>
        public MsoTriState LockAspectRatio { get; set; }

        // A picture of copied cells (columns split by tabs, one line a row), drawn as a grid. The
        // HTML table copied beside them, if any, tells the merged ranges (colspan, rowspan): each
        // is drawn as one cell, as wide as its text needs.
        internal static Bitmap DrawCells(string text, string html = null)
        {
            string[][] rows = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n').Select(r => r.Split('\t')).ToArray();
            var spans = new Dictionary<Point, Size>();
            var covered = new HashSet<Point>();
            string[] tableRows = html == null ? new string[0] : Regex.Split(html, "<tr[\\s>]", RegexOptions.IgnoreCase).Skip(1).ToArray();
            for (int r = 0; r < tableRows.Length; r++)
            {
                int c = 0;
                foreach (Match td in Regex.Matches(tableRows[r], "<td([^>]*)>", RegexOptions.IgnoreCase))
                {
                    while (covered.Contains(new Point(c, r)))
                        c++;
                    var span = new Size(Span(td, "colspan"), Span(td, "rowspan"));
                    for (int i = 0; i < span.Height; i++)
                        for (int j = 0; j < span.Width; j++)
                            if (i > 0 || j > 0)
                                covered.Add(new Point(c + j, r + i));
                    spans[new Point(c, r)] = span;
                    c += span.Width;
                }
            }
            Size SpanAt(int c, int r) => spans.TryGetValue(new Point(c, r), out Size s) ? s : new Size(1, 1);
            Font font = SystemFonts.DefaultFont;
            int height = font.Height + 4;
            var widths = new int[rows.Max(r => r.Length)];
            using (var measure = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(measure))
            {
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (!covered.Contains(new Point(c, r)) && SpanAt(c, r).Width == 1)
                            widths[c] = Math.Max(widths[c], (int)g.MeasureString(rows[r][c], font).Width + 6);
                foreach (var span in spans.Where(s => s.Value.Width > 1 && s.Key.Y < rows.Length && s.Key.X < rows[s.Key.Y].Length))
                {
                    int need = (int)g.MeasureString(rows[span.Key.Y][span.Key.X], font).Width + 6 - widths.Skip(span.Key.X).Take(span.Value.Width).Sum();
                    if (need > 0)
                        widths[Math.Min(span.Key.X + span.Value.Width, widths.Length) - 1] += need;
                }
            }
            var bitmap = new Bitmap(widths.Sum() + 1, rows.Length * height + 1);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int r = 0, x = 0; r < rows.Length; r++, x = 0)
                    for (int c = 0; c < widths.Length; x += widths[c++])
                    {
                        if (covered.Contains(new Point(c, r)))
                            continue;
                        Size span = SpanAt(c, r);
                        g.DrawRectangle(Pens.Silver, x, r * height, widths.Skip(c).Take(span.Width).Sum(), span.Height * height);
                        if (c < rows[r].Length)
                            g.DrawString(rows[r][c], font, Brushes.Black, x + 3, r * height + 2);
                    }
            }
            return bitmap;
        }

        private static int Span(Match td, string name)
        {
            Match value = Regex.Match(td.Groups[1].Value, name + "\\s*=\\s*[\"']?(\\d+)", RegexOptions.IgnoreCase);
            return value.Success ? int.Parse(value.Groups[1].Value) : 1;
        }

        // The shape leaves the text and floats over it, as a Shape of the document.
        public Shape ConvertToShape()
        {
            int position = m_document.PositionOf(this);
            if (position >= 0)
                m_document.Replace(position, position + 1, "");
            var shape = new Shape(m_document.ShapeList) { Image = Image, Width = Width, Height = Height };
            m_document.ShapeList.Add(shape);
            return shape;
        }
    }

    public class Shapes : IEnumerable<Shape>
    {
        private readonly List<Shape> m_shapes;

        internal Shapes(List<Shape> shapes) { m_shapes = shapes; }

        public int Count { get { return m_shapes.Count; } }
        public Shape this[int Index] { get { return m_shapes[Index - 1]; } }
        public IEnumerator<Shape> GetEnumerator() { return m_shapes.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Floating shapes of a document, kept back to front.
    public class Shape
    {
        private readonly List<Shape> m_zOrder;

        internal Shape(List<Shape> zOrder) { m_zOrder = zOrder; }

        public Image Image { get; internal set; }
        public float Width { get; set; }
        public float Height { get; set; }

        // Only bringing a shape in front of the text is asked for: it goes to the front.
        public void ZOrder(MsoZOrderCmd ZOrderCmd)
        {
            // Word accepts the other MsoZOrderCmd values too; in this stub any value other than
            // msoBringInFrontOfText throws NotSupportedException.
            if (ZOrderCmd != MsoZOrderCmd.msoBringInFrontOfText)
                throw new NotSupportedException(ZOrderCmd.ToString());
            m_zOrder.Remove(this);
            m_zOrder.Add(this);
        }
    }
}
