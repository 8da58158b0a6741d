// Stand-in for Word's PageSetup (Microsoft.Office.Interop.Word): Word is a host program that can't
// be had here. Sizes and margins are in points; choosing a paper size sets the page's width and
// height (in the current orientation), as in Word.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class PageSetup
    {
        private const float Inch = 72f, Mm = 72f / 25.4f;

        // Width and height in points of each paper size, upright.
        private static readonly Dictionary<WdPaperSize, float[]> Sizes = new Dictionary<WdPaperSize, float[]>
        {
            [WdPaperSize.wdPaper11x17] = new[] { 11 * Inch, 17 * Inch }, [WdPaperSize.wdPaperLetter] = new[] { 8.5f * Inch, 11 * Inch },
            [WdPaperSize.wdPaperLetterSmall] = new[] { 8.5f * Inch, 11 * Inch }, [WdPaperSize.wdPaperLegal] = new[] { 8.5f * Inch, 14 * Inch },
            [WdPaperSize.wdPaperExecutive] = new[] { 7.25f * Inch, 10.5f * Inch }, [WdPaperSize.wdPaperA3] = new[] { 297 * Mm, 420 * Mm },
            [WdPaperSize.wdPaperA4] = new[] { 210 * Mm, 297 * Mm }, [WdPaperSize.wdPaperA4Small] = new[] { 210 * Mm, 297 * Mm },
            [WdPaperSize.wdPaperA5] = new[] { 148 * Mm, 210 * Mm }, [WdPaperSize.wdPaperB4] = new[] { 257 * Mm, 364 * Mm },
            [WdPaperSize.wdPaperB5] = new[] { 182 * Mm, 257 * Mm }, [WdPaperSize.wdPaperCSheet] = new[] { 17 * Inch, 22 * Inch },
            [WdPaperSize.wdPaperDSheet] = new[] { 22 * Inch, 34 * Inch }, [WdPaperSize.wdPaperESheet] = new[] { 34 * Inch, 44 * Inch },
            [WdPaperSize.wdPaperFanfoldLegalGerman] = new[] { 8.5f * Inch, 13 * Inch }, [WdPaperSize.wdPaperFanfoldStdGerman] = new[] { 8.5f * Inch, 12 * Inch },
            [WdPaperSize.wdPaperFanfoldUS] = new[] { 14.875f * Inch, 11 * Inch }, [WdPaperSize.wdPaperFolio] = new[] { 8.5f * Inch, 13 * Inch },
            [WdPaperSize.wdPaperLedger] = new[] { 17 * Inch, 11 * Inch }, [WdPaperSize.wdPaperNote] = new[] { 8.5f * Inch, 11 * Inch },
            [WdPaperSize.wdPaperQuarto] = new[] { 215 * Mm, 275 * Mm }, [WdPaperSize.wdPaperStatement] = new[] { 5.5f * Inch, 8.5f * Inch },
            [WdPaperSize.wdPaperEnvelope9] = new[] { 3.875f * Inch, 8.875f * Inch }, [WdPaperSize.wdPaperEnvelope10] = new[] { 4.125f * Inch, 9.5f * Inch },
            [WdPaperSize.wdPaperEnvelope11] = new[] { 4.5f * Inch, 10.375f * Inch }, [WdPaperSize.wdPaperEnvelope12] = new[] { 4.75f * Inch, 11 * Inch },
            [WdPaperSize.wdPaperEnvelope14] = new[] { 5 * Inch, 11.5f * Inch }, [WdPaperSize.wdPaperEnvelopeB4] = new[] { 250 * Mm, 353 * Mm },
            [WdPaperSize.wdPaperEnvelopeB5] = new[] { 176 * Mm, 250 * Mm }, [WdPaperSize.wdPaperEnvelopeB6] = new[] { 176 * Mm, 125 * Mm },
            [WdPaperSize.wdPaperEnvelopeC3] = new[] { 324 * Mm, 458 * Mm }, [WdPaperSize.wdPaperEnvelopeC4] = new[] { 229 * Mm, 324 * Mm },
            [WdPaperSize.wdPaperEnvelopeC5] = new[] { 162 * Mm, 229 * Mm }, [WdPaperSize.wdPaperEnvelopeC6] = new[] { 114 * Mm, 162 * Mm },
            [WdPaperSize.wdPaperEnvelopeC65] = new[] { 114 * Mm, 229 * Mm }, [WdPaperSize.wdPaperEnvelopeDL] = new[] { 110 * Mm, 220 * Mm },
            [WdPaperSize.wdPaperEnvelopeItaly] = new[] { 110 * Mm, 230 * Mm }, [WdPaperSize.wdPaperEnvelopeMonarch] = new[] { 3.875f * Inch, 7.5f * Inch },
            [WdPaperSize.wdPaperEnvelopePersonal] = new[] { 3.625f * Inch, 6.5f * Inch },
        };

        private WdPaperSize m_paperSize = WdPaperSize.wdPaperLetter;
        private WdOrientation m_orientation = WdOrientation.wdOrientPortrait;

        public float TopMargin { get; set; } = Inch;
        public float BottomMargin { get; set; } = Inch;
        public float LeftMargin { get; set; } = Inch;
        public float RightMargin { get; set; } = Inch;
        public float PageWidth { get; set; } = 8.5f * Inch;
        public float PageHeight { get; set; } = 11 * Inch;

        /// <summary>
        /// Here the getter returns the last size set, even after PageWidth or PageHeight are
        /// changed directly. Word derives the paper size from the current dimensions and reports
        /// wdPaperCustom when they fit no listed size.
        /// </summary>
        public WdPaperSize PaperSize
        {
            get { return m_paperSize; }
            set
            {
                m_paperSize = value;
                if (Sizes.TryGetValue(value, out float[] size))
                {
                    bool landscape = m_orientation == WdOrientation.wdOrientLandscape;
                    PageWidth = size[landscape ? 1 : 0];
                    PageHeight = size[landscape ? 0 : 1];
                }
            }
        }

        // Turning the page swaps its width and height.
        public WdOrientation Orientation
        {
            get { return m_orientation; }
            set
            {
                if (value != m_orientation)
                {
                    float width = PageWidth;
                    PageWidth = PageHeight;
                    PageHeight = width;
                }
                m_orientation = value;
            }
        }
    }
}
