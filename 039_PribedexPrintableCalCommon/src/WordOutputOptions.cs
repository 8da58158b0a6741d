/*
 * Default page and cell settings for Word output: landscape, fitted to page width, image
 * generation allowed, and all measurements in points.
 */
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common {
    public class WordOutputOptions : IWordOutputOptions {
        public WordOutputOptions() {
            IsOrientationPortrait = false;
            CellPaddingTopPts = 0.0f;
            CellPaddingBottomPts = 0.0f;
            // Only left and right cell padding start at 2 points, while top and bottom start at
            // zero.
            CellPaddingLeftPts = 2.0f;
            CellPaddingRightPts = 2.0f;
            // At 72 points to the inch, 21.6 points is a 0.3-inch margin, used on all four sides.
            PageMarginTopPts = 21.6f; // inches to points
            PageMarginBottomPts = 21.6f; // inches to points
            PageMarginLeftPts = 21.6f; // inches to points
            PageMarginRightPts = 21.6f; // inches to points
            AutoFitToPageWidth = true;
            AllowGenerateAsImage = true;
        }

        #region IWordOutputOptions Members

        public bool IsOrientationPortrait { get; set; }
        public float CellPaddingTopPts { get; set; }
        public float CellPaddingBottomPts { get; set; }
        public float CellPaddingLeftPts { get; set; }
        public float CellPaddingRightPts { get; set; }
        public float PageMarginTopPts { get; set; }
        public float PageMarginBottomPts { get; set; }
        public float PageMarginLeftPts { get; set; }
        public float PageMarginRightPts { get; set; }
        public bool AutoFitToPageWidth { get; set; }
        public bool AllowGenerateAsImage { get; set; }
        #endregion
    }
}
