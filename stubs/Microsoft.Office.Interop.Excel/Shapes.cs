// Stand-in for Excel's Shapes, Shape, Comment and the workbook Theme (Microsoft.Office.Interop.Excel):
// Excel is a host program that can't be had here. Pictures and comments are ClosedXML's (saved
// in the file); drawn shapes, which ClosedXML can't hold, are kept in the sheet's own list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public interface Shapes : IEnumerable
    {
        Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height);
        Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height);
    }

    public interface Shape
    {
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
        MsoAutoShapeType AutoShapeType { get; }
        LineFormat Line { get; }
        FillFormat Fill { get; }
        TextFrame TextFrame { get; }
    }

    public interface LineFormat
    {
        float Weight { get; set; }
        ColorFormat ForeColor { get; }
        MsoTriState Visible { get; set; }
    }

    public interface FillFormat
    {
        ColorFormat ForeColor { get; }
        ColorFormat BackColor { get; }
        MsoTriState Visible { get; set; }
    }

    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    public interface TextFrame
    {
        bool AutoSize { get; set; }
    }

    public interface Comment
    {
        Shape Shape { get; }
    }

    public class ShapesClass : Shapes
    {
        private readonly WorksheetClass m_sheet;

        internal ShapesClass(WorksheetClass sheet)
        {
            m_sheet = sheet;
        }

        // Points are 4/3 pixels in the file's drawing.
        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            // LinkToFile and SaveWithDocument are ignored and the picture is always embedded,
            // whereas Excel links to the file when LinkToFile is true; a Width or Height of -1 is
            // also taken as given here, whereas Excel keeps the picture's own size for it.
            IXLPicture picture;
            using (var stream = new MemoryStream(File.ReadAllBytes(Filename)))
                picture = m_sheet.X.AddPicture(stream);
            var shape = new ShapeClass(picture) { Left = Left, Top = Top, Width = Width, Height = Height };
            m_sheet.ShapeList.Add(shape);
            return shape;
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            var shape = new ShapeClass(null) { Type = Type, Left = Left, Top = Top, Width = Width, Height = Height };
            m_sheet.ShapeList.Add(shape);
            return shape;
        }

        public IEnumerator GetEnumerator() => m_sheet.ShapeList.ToList().GetEnumerator();
    }

    public class ShapeClass : Shape
    {
        internal readonly IXLPicture Picture;
        private readonly IXLComment m_comment;
        internal MsoAutoShapeType Type;
        private float m_left, m_top, m_width, m_height;

        internal ShapeClass(IXLPicture picture, IXLComment comment = null)
        {
            Picture = picture;
            m_comment = comment;
            if (picture != null)
            {
                m_left = picture.Left * 0.75f;
                m_top = picture.Top * 0.75f;
                m_width = picture.Width * 0.75f;
                m_height = picture.Height * 0.75f;
            }
            else if (comment != null)
            {
                m_width = (float)comment.Style.Size.Width * 7.5f;
                m_height = (float)comment.Style.Size.Height;
            }
            Line = new LineFormatClass();
            Fill = new FillFormatClass();
            TextFrame = new TextFrameClass(this);
        }

        private void Place()
        {
            if (Picture != null)
            {
                Picture.MoveTo((int)Math.Round(m_left / 0.75), (int)Math.Round(m_top / 0.75));
                Picture.WithSize((int)Math.Round(m_width / 0.75), (int)Math.Round(m_height / 0.75));
            }
            if (m_comment != null)
            {
                m_comment.Style.Size.Width = m_width / 7.5;
                m_comment.Style.Size.Height = m_height;
            }
        }

        public float Left { get => m_left; set { m_left = value; Place(); } }
        public float Top { get => m_top; set { m_top = value; Place(); } }
        public float Width { get => m_width; set { m_width = value; Place(); } }
        public float Height { get => m_height; set { m_height = value; Place(); } }
        public MsoAutoShapeType AutoShapeType => Type;
        public LineFormat Line { get; private set; }
        public FillFormat Fill { get; private set; }
        public TextFrame TextFrame { get; private set; }

        // A drawn shape's copy for a copied sheet.
        internal ShapeClass Copy()
        {
            var copy = (ShapeClass)MemberwiseClone();
            copy.Line = ((LineFormatClass)Line).Copy();
            copy.Fill = ((FillFormatClass)Fill).Copy();
            copy.TextFrame = new TextFrameClass(copy);
            return copy;
        }

        // A comment box sized to its text: about 5.25 points a character in 9 point type, 12
        // points a line, with a margin.
        internal void FitText()
        {
            if (m_comment == null)
                return;
            var lines = m_comment.Text.Split('\n');
            m_width = (float)Math.Min(lines.Max(l => l.Length) * 5.25 + 12, 1600);
            m_height = lines.Length * 12 + 8;
            m_comment.Style.Size.AutomaticSize = true;
            Place();
        }
    }

    public class ColorFormatClass : ColorFormat
    {
        public int RGB { get; set; }
    }

    public class LineFormatClass : LineFormat
    {
        public float Weight { get; set; } = 0.75f;
        public ColorFormat ForeColor { get; } = new ColorFormatClass();
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;

        internal LineFormatClass Copy() => new LineFormatClass { Weight = Weight, Visible = Visible, ForeColor = { RGB = ForeColor.RGB } };
    }

    public class FillFormatClass : FillFormat
    {
        public ColorFormat ForeColor { get; } = new ColorFormatClass { RGB = 0xFFFFFF };
        public ColorFormat BackColor { get; } = new ColorFormatClass { RGB = 0xFFFFFF };
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;

        internal FillFormatClass Copy() => new FillFormatClass
        {
            Visible = Visible, ForeColor = { RGB = ForeColor.RGB }, BackColor = { RGB = BackColor.RGB }
        };
    }

    public class TextFrameClass : TextFrame
    {
        private readonly ShapeClass m_shape;
        private bool m_autoSize;

        internal TextFrameClass(ShapeClass shape)
        {
            m_shape = shape;
        }

        public bool AutoSize
        {
            get => m_autoSize;
            set
            {
                m_autoSize = value;
                // Only a comment's box is resized; on a drawn shape, setting AutoSize changes
                // nothing but the flag, whereas Excel fits the shape to its text.
                if (value)
                    m_shape.FitText();
            }
        }
    }

    // A cell's note: ClosedXML's comment; its box is the comment's shape.
    public class CommentClass : Comment
    {
        internal CommentClass(IXLCell cell)
        {
            Shape = new ShapeClass(null, cell.Comment);
        }

        public Shape Shape { get; }
    }

    // The workbook's theme colours; saved and loaded as a drawingml colour scheme (a:clrScheme),
    // which a theme file (.thmx, a zip) also holds.
    public class ThemeClass : OfficeTheme, ThemeColorScheme
    {
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private static readonly string[] Slots = { "dk1", "lt1", "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
        private readonly IXLTheme m_theme;

        internal ThemeClass(IXLTheme theme)
        {
            m_theme = theme;
        }

        public ThemeColorScheme ThemeColorScheme => this;

        private XLColor this[int slot]
        {
            get => new[] { m_theme.Text1, m_theme.Background1, m_theme.Text2, m_theme.Background2, m_theme.Accent1, m_theme.Accent2,
                m_theme.Accent3, m_theme.Accent4, m_theme.Accent5, m_theme.Accent6, m_theme.Hyperlink, m_theme.FollowedHyperlink }[slot];
            set
            {
                switch (slot)
                {
                    case 0: m_theme.Text1 = value; break;
                    case 1: m_theme.Background1 = value; break;
                    case 2: m_theme.Text2 = value; break;
                    case 3: m_theme.Background2 = value; break;
                    case 4: m_theme.Accent1 = value; break;
                    case 5: m_theme.Accent2 = value; break;
                    case 6: m_theme.Accent3 = value; break;
                    case 7: m_theme.Accent4 = value; break;
                    case 8: m_theme.Accent5 = value; break;
                    case 9: m_theme.Accent6 = value; break;
                    case 10: m_theme.Hyperlink = value; break;
                    default: m_theme.FollowedHyperlink = value; break;
                }
            }
        }

        public void Save(string FileName)
        {
            var scheme = new XElement(A + "clrScheme", new XAttribute("name", "Custom"),
                new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName),
                Slots.Select((s, i) => new XElement(A + s, new XElement(A + "srgbClr",
                    new XAttribute("val", string.Format("{0:X2}{1:X2}{2:X2}", this[i].Color.R, this[i].Color.G, this[i].Color.B))))));
            scheme.Save(FileName);
        }

        public void Load(string FileName)
        {
            XDocument document;
            using (var file = File.OpenRead(FileName))
            {
                var zip = file.ReadByte() == 'P' && file.ReadByte() == 'K';
                file.Position = 0;
                if (zip)
                    using (var archive = new ZipArchive(file, ZipArchiveMode.Read))
                    using (var theme = archive.Entries.First(e => e.FullName.StartsWith("theme/theme/theme") && e.FullName.EndsWith(".xml")).Open())
                        document = XDocument.Load(theme);
                else
                    document = XDocument.Load(file);
            }
            var scheme = document.Descendants(A + "clrScheme").First();
            for (var i = 0; i < Slots.Length; i++)
            {
                var color = scheme.Element(A + Slots[i])?.Elements().FirstOrDefault();
                var value = color?.Attribute("lastClr")?.Value ?? color?.Attribute("val")?.Value;
                if (value != null && value.Length == 6)
                    this[i] = XLColor.FromHtml("#" + value);
            }
        }
    }
}
