namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Defines a list of options for a Word file output.
    /// </summary>
    public interface IWordOutputOptions
    {
        /// <summary>
        /// Gets orientation portrait.
        /// </summary>
        /// <value><c>true</c> if this instance is orientation portrait; otherwise, <c>false</c>.</value>
        bool IsOrientationPortrait { get; set; }

        /// <summary>
        /// Gets the cell padding top pts.
        /// </summary>
        /// <value>The cell padding top pts.</value>
        float CellPaddingTopPts { get; set; }

        /// <summary>
        /// Gets the cell padding bottom pts.
        /// </summary>
        /// <value>The cell padding bottom pts.</value>
        float CellPaddingBottomPts { get; set; }

        /// <summary>
        /// Gets the cell padding left pts.
        /// </summary>
        /// <value>The cell padding left pts.</value>
        float CellPaddingLeftPts { get; set; }

        /// <summary>
        /// Gets the cell padding right pts.
        /// </summary>
        /// <value>The cell padding right pts.</value>
        float CellPaddingRightPts { get; set; }

        /// <summary>
        /// Gets the page margin top pts.
        /// </summary>
        /// <value>The page margin top pts.</value>
        float PageMarginTopPts { get; set; }

        /// <summary>
        /// Gets the page margin bottom pts.
        /// </summary>
        /// <value>The page margin bottom pts.</value>
        float PageMarginBottomPts { get; set; }

        /// <summary>
        /// Gets the page margin left pts.
        /// </summary>
        /// <value>The page margin left pts.</value>
        float PageMarginLeftPts { get; set; }

        /// <summary>
        /// Gets the page margin right pts.
        /// </summary>
        /// <value>The page margin right pts.</value>
        float PageMarginRightPts { get; set; }

        /// <summary>
        /// Gets a value indicating whether [auto fit to page width].
        /// </summary>
        /// <value><c>true</c> if [auto fit to page width]; otherwise, <c>false</c>.</value>
        bool AutoFitToPageWidth { get; set; }

        /// <summary>
        /// Gets a value indicating whether [allow generate as image].
        /// </summary>
        /// <value><c>true</c> if [allow generate as image]; otherwise, <c>false</c>.</value>
        bool AllowGenerateAsImage { get; set; }
    }
}
