/*
 * Pairs a paper size with its dimensions in inches and maps it to Excel's paper size. The Word
 * size is derived from the Excel size through Utility.ConvertPaperSize. Both mappings are worked
 * out from Type on each read, and the width and height play no part in them.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Pribedex.PrintableCal.Data.Utilities;

namespace Pribedex.PrintableCal.Data
{
    /// <summary>
    /// A paper size with its width and height in inches, and the matching Excel and Word sizes.
    /// </summary>
    public class PaperInfo
    {
        /// <summary>
        /// The width and height are stored as given, in inches, and nothing checks them against the
        /// type.
        /// </summary>
        public PaperInfo(PaperSize type, double width, double height)
        {
            Type = type;
            Width = width;
            Height = height;
        }

        public double Height { get; }

        public PaperSize Type { get; }

        public double Width { get; }

        /// <summary>
        /// This depends only on XlPaperSize, so a type that falls to xlPaperUser there gets
        /// whatever ConvertPaperSize makes of xlPaperUser.
        /// </summary>
        public WdPaperSize WdPaperSize
        {
            get { return Utility.ConvertPaperSize(XlPaperSize); }
        }

        /// <summary>
        /// Default has no fixed size of its own, so it maps to the user-defined size.
        /// </summary>
        public XlPaperSize XlPaperSize
        {
            get
            {
                // Each listed type maps to one Excel size. Any type not listed, not just Default,
                // falls to xlPaperUser, so a new PaperSize value needs its own case here.
                switch (Type)
                {
                    case PaperSize.A3: return XlPaperSize.xlPaperA3;
                    case PaperSize.A4: return XlPaperSize.xlPaperA4;
                    case PaperSize.A5: return XlPaperSize.xlPaperA5;
                    case PaperSize.B4: return XlPaperSize.xlPaperB4;
                    case PaperSize.B5: return XlPaperSize.xlPaperB5;
                    case PaperSize.C4_Envelope: return XlPaperSize.xlPaperEnvelopeC4;
                    case PaperSize.C5_Envelope: return XlPaperSize.xlPaperEnvelopeC5;
                    case PaperSize.C6_Envelope: return XlPaperSize.xlPaperEnvelopeC6;
                    case PaperSize.DL_Envelope: return XlPaperSize.xlPaperEnvelopeDL;
                    case PaperSize.No9_Envelope: return XlPaperSize.xlPaperEnvelope9;
                    case PaperSize.No10_Envelope: return XlPaperSize.xlPaperEnvelope10;
                    case PaperSize.MonarchEnvelope: return XlPaperSize.xlPaperEnvelopeMonarch;
                    case PaperSize.Letter: return XlPaperSize.xlPaperLetter;
                    case PaperSize.Ledger: return XlPaperSize.xlPaperLedger;
                    case PaperSize.Legal: return XlPaperSize.xlPaperLegal;
                    case PaperSize.Statement: return XlPaperSize.xlPaperStatement;
                    case PaperSize.Executive: return XlPaperSize.xlPaperExecutive;
                    case PaperSize.Folio: return XlPaperSize.xlPaperFolio;
                    default: return XlPaperSize.xlPaperUser;
                }
            }
        }
    }
}
