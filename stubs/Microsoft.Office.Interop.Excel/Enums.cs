// Stand-in for Excel's enumerations (Microsoft.Office.Interop.Excel): Excel is a host program that
// can't be had here. Only the values the code names, with Excel's own numbers.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135,
        xlCalculationSemiautomatic = 2
    }

    public enum XlPaperSize
    {
        xlPaper10x14 = 16, xlPaper11x17 = 17, xlPaperA3 = 8, xlPaperA4 = 9, xlPaperA4Small = 10,
        xlPaperA5 = 11, xlPaperB4 = 12, xlPaperB5 = 13, xlPaperCsheet = 24, xlPaperDsheet = 25,
        xlPaperEnvelope10 = 20, xlPaperEnvelope11 = 21, xlPaperEnvelope12 = 22, xlPaperEnvelope14 = 23,
        xlPaperEnvelope9 = 19, xlPaperEnvelopeB4 = 33, xlPaperEnvelopeB5 = 34, xlPaperEnvelopeB6 = 35,
        xlPaperEnvelopeC3 = 29, xlPaperEnvelopeC4 = 30, xlPaperEnvelopeC5 = 28, xlPaperEnvelopeC6 = 31,
        xlPaperEnvelopeC65 = 32, xlPaperEnvelopeDL = 27, xlPaperEnvelopeItaly = 36,
        xlPaperEnvelopeMonarch = 37, xlPaperEnvelopePersonal = 38, xlPaperEsheet = 26,
        xlPaperExecutive = 7, xlPaperFanfoldLegalGerman = 41, xlPaperFanfoldStdGerman = 40,
        xlPaperFanfoldUS = 39, xlPaperFolio = 14, xlPaperLedger = 4, xlPaperLegal = 5, xlPaperLetter = 1,
        xlPaperLetterSmall = 2, xlPaperNote = 18, xlPaperQuarto = 15, xlPaperStatement = 6,
        xlPaperTabloid = 3, xlPaperUser = 256
    }

    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }

    public enum XlBordersIndex
    {
        xlDiagonalDown = 5, xlDiagonalUp = 6, xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9,
        xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12
    }

    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138, xlThick = 4 }

    public enum XlLineStyle
    {
        xlContinuous = 1, xlDash = -4115, xlDashDot = 4, xlDashDotDot = 5, xlDot = -4118,
        xlDouble = -4119, xlSlantDashDot = 13, xlLineStyleNone = -4142
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108, xlHAlignCenterAcrossSelection = 7, xlHAlignDistributed = -4117,
        xlHAlignFill = 5, xlHAlignGeneral = 1, xlHAlignJustify = -4130, xlHAlignLeft = -4131,
        xlHAlignRight = -4152
    }

    public enum XlVAlign
    {
        xlVAlignBottom = -4107, xlVAlignCenter = -4108, xlVAlignDistributed = -4117,
        xlVAlignJustify = -4130, xlVAlignTop = -4160
    }

    public enum XlInsertShiftDirection { xlShiftDown = -4121, xlShiftToRight = -4161 }

    public enum XlDeleteShiftDirection { xlShiftToLeft = -4159, xlShiftUp = -4162 }

    public enum XlInsertFormatOrigin { xlFormatFromLeftOrAbove = 0, xlFormatFromRightOrBelow = 1 }

    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }

    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }
}
