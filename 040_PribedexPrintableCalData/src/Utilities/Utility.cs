/*
 * Converts an Excel paper size to the Word paper size of the same name, so a page size read from
 * Excel can be used in Word. Sizes without a listed counterpart, and Excel's user-defined size,
 * become Word's custom size.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Data.Utilities
{
    /// <summary>
    /// Holds static helpers with no state.
    /// </summary>
    public static class Utility
    {
        #region Word/Excel paper sizes conversion
        /// <summary>
        /// Each case pairs members by name, so the conversion does not depend on the two interop
        /// enums sharing numeric values. Example: xlPaperA4 returns wdPaperA4.
        /// </summary>
        public static WdPaperSize ConvertPaperSize(XlPaperSize paperSize)
        {
            switch (paperSize)
            {
                // The cases run in ordinal alphabetical order of the Excel names, which makes a
                // missing size easy to spot when adding one.
                case XlPaperSize.xlPaper11x17:
                    return WdPaperSize.wdPaper11x17;
                case XlPaperSize.xlPaperA3:
                    return WdPaperSize.wdPaperA3;
                case XlPaperSize.xlPaperA4:
                    return WdPaperSize.wdPaperA4;
                case XlPaperSize.xlPaperA4Small:
                    return WdPaperSize.wdPaperA4Small;
                case XlPaperSize.xlPaperA5:
                    return WdPaperSize.wdPaperA5;
                case XlPaperSize.xlPaperB4:
                    return WdPaperSize.wdPaperB4;
                case XlPaperSize.xlPaperB5:
                    return WdPaperSize.wdPaperB5;
                // Word spells the sheet sizes with a capital S, wdPaperCSheet, wdPaperDSheet and
                // wdPaperESheet, while Excel uses lower case.
                case XlPaperSize.xlPaperCsheet:
                    return WdPaperSize.wdPaperCSheet;
                case XlPaperSize.xlPaperDsheet:
                    return WdPaperSize.wdPaperDSheet;
                case XlPaperSize.xlPaperEnvelope10:
                    return WdPaperSize.wdPaperEnvelope10;
                case XlPaperSize.xlPaperEnvelope11:
                    return WdPaperSize.wdPaperEnvelope11;
                case XlPaperSize.xlPaperEnvelope12:
                    return WdPaperSize.wdPaperEnvelope12;
                case XlPaperSize.xlPaperEnvelope14:
                    return WdPaperSize.wdPaperEnvelope14;
                case XlPaperSize.xlPaperEnvelope9:
                    return WdPaperSize.wdPaperEnvelope9;
                case XlPaperSize.xlPaperEnvelopeB4:
                    return WdPaperSize.wdPaperEnvelopeB4;
                case XlPaperSize.xlPaperEnvelopeB5:
                    return WdPaperSize.wdPaperEnvelopeB5;
                case XlPaperSize.xlPaperEnvelopeB6:
                    return WdPaperSize.wdPaperEnvelopeB6;
                case XlPaperSize.xlPaperEnvelopeC3:
                    return WdPaperSize.wdPaperEnvelopeC3;
                case XlPaperSize.xlPaperEnvelopeC4:
                    return WdPaperSize.wdPaperEnvelopeC4;
                case XlPaperSize.xlPaperEnvelopeC5:
                    return WdPaperSize.wdPaperEnvelopeC5;
                case XlPaperSize.xlPaperEnvelopeC6:
                    return WdPaperSize.wdPaperEnvelopeC6;
                case XlPaperSize.xlPaperEnvelopeC65:
                    return WdPaperSize.wdPaperEnvelopeC65;
                case XlPaperSize.xlPaperEnvelopeDL:
                    return WdPaperSize.wdPaperEnvelopeDL;
                case XlPaperSize.xlPaperEnvelopeItaly:
                    return WdPaperSize.wdPaperEnvelopeItaly;
                case XlPaperSize.xlPaperEnvelopeMonarch:
                    return WdPaperSize.wdPaperEnvelopeMonarch;
                case XlPaperSize.xlPaperEnvelopePersonal:
                    return WdPaperSize.wdPaperEnvelopePersonal;
                case XlPaperSize.xlPaperEsheet:
                    return WdPaperSize.wdPaperESheet;
                case XlPaperSize.xlPaperExecutive:
                    return WdPaperSize.wdPaperExecutive;
                case XlPaperSize.xlPaperFanfoldLegalGerman:
                    return WdPaperSize.wdPaperFanfoldLegalGerman;
                case XlPaperSize.xlPaperFanfoldStdGerman:
                    return WdPaperSize.wdPaperFanfoldStdGerman;
                case XlPaperSize.xlPaperFanfoldUS:
                    return WdPaperSize.wdPaperFanfoldUS;
                case XlPaperSize.xlPaperFolio:
                    return WdPaperSize.wdPaperFolio;
                case XlPaperSize.xlPaperLedger:
                    return WdPaperSize.wdPaperLedger;
                case XlPaperSize.xlPaperLegal:
                    return WdPaperSize.wdPaperLegal;
                case XlPaperSize.xlPaperLetter:
                    return WdPaperSize.wdPaperLetter;
                case XlPaperSize.xlPaperLetterSmall:
                    return WdPaperSize.wdPaperLetterSmall;
                case XlPaperSize.xlPaperNote:
                    return WdPaperSize.wdPaperNote;
                case XlPaperSize.xlPaperQuarto:
                    return WdPaperSize.wdPaperQuarto;
                case XlPaperSize.xlPaperStatement:
                    return WdPaperSize.wdPaperStatement;
                // Excel's user-defined size has no named Word size and maps to wdPaperCustom, the
                // same as the fallback.
                case XlPaperSize.xlPaperUser:
                    return WdPaperSize.wdPaperCustom;
            }

            // Reached for any value not listed above, including an undefined integer cast to
            // XlPaperSize, so the method always returns a size instead of throwing.
            return WdPaperSize.wdPaperCustom;
        }
        #endregion
    }
}
