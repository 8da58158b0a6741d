// Stand-in for Word's enumerations (Microsoft.Office.Interop.Word): Word is a host program that
// can't be had here. Only the members the code names, with Word's own values.
namespace Microsoft.Office.Interop.Word
{
    public enum WdAlertLevel
    {
        wdAlertsAll = -1,
        wdAlertsNone = 0,
    }

    public enum WdOrientation
    {
        wdOrientPortrait = 0,
        wdOrientLandscape = 1,
    }

    public enum WdInformation
    {
        wdActiveEndPageNumber = 3,
    }

    public enum WdPasteDataType
    {
        wdPasteOLEObject = 0,
        wdPasteMetafilePicture = 3,
    }

    public enum WdOLEPlacement
    {
        wdInLine = 0,
    }

    public enum WdUnits
    {
        wdCharacter = 1,
    }

    public enum WdMovementType
    {
        wdMove = 0,
        wdExtend = 1,
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1,
    }

    /// <summary>
    /// Word also has wdSelectionColumn (4) and wdSelectionBlock (6).
    /// </summary>
    public enum WdSelectionType
    {
        wdNoSelection = 0,
        wdSelectionIP = 1,
        wdSelectionNormal = 2,
        wdSelectionFrame = 3,
        wdSelectionRow = 5,
        wdSelectionInlineShape = 7,
        wdSelectionShape = 8,
    }

    /// <summary>
    /// Word also has wdPaper10x14 (0), which is left out here.
    /// </summary>
    public enum WdPaperSize
    {
        wdPaper11x17 = 1, wdPaperLetter = 2, wdPaperLetterSmall = 3, wdPaperLegal = 4, wdPaperExecutive = 5,
        wdPaperA3 = 6, wdPaperA4 = 7, wdPaperA4Small = 8, wdPaperA5 = 9, wdPaperB4 = 10, wdPaperB5 = 11,
        wdPaperCSheet = 12, wdPaperDSheet = 13, wdPaperESheet = 14, wdPaperFanfoldLegalGerman = 15,
        wdPaperFanfoldStdGerman = 16, wdPaperFanfoldUS = 17, wdPaperFolio = 18, wdPaperLedger = 19,
        wdPaperNote = 20, wdPaperQuarto = 21, wdPaperStatement = 22, wdPaperEnvelope9 = 24,
        wdPaperEnvelope10 = 25, wdPaperEnvelope11 = 26, wdPaperEnvelope12 = 27, wdPaperEnvelope14 = 28,
        wdPaperEnvelopeB4 = 29, wdPaperEnvelopeB5 = 30, wdPaperEnvelopeB6 = 31, wdPaperEnvelopeC3 = 32,
        wdPaperEnvelopeC4 = 33, wdPaperEnvelopeC5 = 34, wdPaperEnvelopeC6 = 35, wdPaperEnvelopeC65 = 36,
        wdPaperEnvelopeDL = 37, wdPaperEnvelopeItaly = 38, wdPaperEnvelopeMonarch = 39,
        wdPaperEnvelopePersonal = 40, wdPaperCustom = 41,
    }
}
