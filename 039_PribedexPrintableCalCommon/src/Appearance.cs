/*
 * Holds the text and box formatting for one calendar element, with defaults of Calibri, size 10,
 * black text and transparent background and border. Setters normalize or ignore some inputs
 * instead of storing them unchanged. CopyTo writes through the destination's own setters, so the
 * destination applies the same rules. The copy constructor uses CopyTo to start from another
 * appearance's values.
 */
using System.Drawing;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public class Appearance : IAppearance
    {
        private Color _backgroundColor = Color.Transparent, _borderColor = Color.Transparent;
        private string _fontName = "Calibri";
        private int _fontSize = 10;
        private Color _foreColor = Color.Black;

        public Appearance()
        {
        }

        /// <summary>
        /// Copies only when the argument is an Appearance; null or any other IAppearance leaves all
        /// defaults in place.
        /// </summary>
        public Appearance(IAppearance startingAppearance)
        {
            (startingAppearance as Appearance)?.CopyTo(this);
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                // Any color with zero alpha, for example ARGB(0,255,0,0), is stored as
                // Color.Transparent, so every fully transparent value compares equal.
                if ((value.A == 0))
                {
                    _backgroundColor = Color.Transparent;
                }
                else
                {
                    _backgroundColor = value;
                }
            }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                if ((value.A == 0))
                {
                    _borderColor = Color.Transparent;
                }
                else
                {
                    _borderColor = value;
                }
            }
        }

        public BorderThicknessType BorderThickness { get; set; }

        public string FontName
        {
            get
            {
                // An empty name can be set, but reading it replaces it with Calibri.
                if (string.IsNullOrEmpty(_fontName))
                {
                    _fontName = "Calibri";
                }
                return _fontName;
            }
            set
            {
                // A null value is ignored and the current name is kept.
                if (value != null)
                {
                    _fontName = value;
                }
            }
        }

        public int FontSize
        {
            get
            {
                if (_fontSize == 0)
                {
                    _fontSize = 10;
                }
                return _fontSize;
            }
            set
            {
                // Zero or negative sizes are ignored and the previous size stays.
                if (value > 0)
                {
                    _fontSize = value;
                }
            }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Unlike the background and border colors, a fully transparent fore color is
                // rejected and the previous color is kept, so text never becomes invisible through
                // this setter.
                if ((value.A > 0))
                {
                    _foreColor = value;
                }
            }
        }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public bool IsBold { get; set; }

        public bool IsItalic { get; set; }

        public bool IsUnderline { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Source is not among the copied values, so the destination keeps its own.
        /// </summary>
        public void CopyTo(IAppearance destination)
        {
            destination.BackgroundColor = BackgroundColor;
            destination.BorderColor = BorderColor;
            destination.BorderThickness = BorderThickness;
            destination.FontName = FontName;
            destination.FontSize = FontSize;
            destination.ForeColor = ForeColor;
            destination.HorizontalAlignment = HorizontalAlignment;
            destination.IsBold = IsBold;
            destination.IsItalic = IsItalic;
            destination.IsUnderline = IsUnderline;
        }
    }
}
