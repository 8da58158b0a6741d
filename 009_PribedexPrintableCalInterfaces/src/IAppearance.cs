using System.Drawing;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Defines the appearance for a category.
    /// </summary>
    public interface IAppearance
    {
        /// <summary>
        /// Gets or sets the source for the appearance's data.
        /// </summary>
        string Source { get; set; }

        /// <summary>
        /// Gets or sets the name of the appearance's font.
        /// </summary>
        string FontName { get; set; }

        /// <summary>
        /// Gets or sets the font size of the appearnace's font (in points).
        /// </summary>
        int FontSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the appearance's font is bold.
        /// </summary>
        bool IsBold { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the appearance's font is itallic.
        /// </summary>
        bool IsItalic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the appearance's font is underlined.
        /// </summary>
        bool IsUnderline { get; set; }

        /// <summary>
        /// Gets or sets the foreground color of the appearance, which is typically
        /// the font color.
        /// </summary>
        Color ForeColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of the appearance.
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the border for the appearance.
        /// </summary>
        Color BorderColor { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the border for the appearance.
        /// </summary>
        BorderThicknessType BorderThickness { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment for the appearance.
        /// </summary>
        HorizontalAlignment HorizontalAlignment { get; set; }
    }
}
