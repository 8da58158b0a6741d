// Stand-in for Word's Selection and Range (Microsoft.Office.Interop.Word): Word is a host program
// that can't be had here. Positions count the document's story characters, an inline shape
// being one character, as in Word.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        internal Range(Document document, int start, int end)
        {
            Document = document;
            Start = start;
            End = end;
        }

        public Document Document { get; }
        public int Start { get; internal set; }
        public int End { get; internal set; }
        public string Text { get { return Document.Story.ToString(Start, End - Start); } }
        public InlineShapes InlineShapes { get { return new InlineShapes(Document, Start, End); } }
    }

    public class Selection : Range
    {
        internal Selection(Document document) : base(document, 0, 0) { }

        public Range Range { get { return new Range(Document, Start, End); } }
        public PageSetup PageSetup { get { return Document.PageSetup; } }

        public WdSelectionType Type
        {
            get
            {
                if (Start == End)
                    return WdSelectionType.wdSelectionIP;
                return End - Start == 1 && Document.Story[Start] == '\u0001' ? WdSelectionType.wdSelectionInlineShape : WdSelectionType.wdSelectionNormal;
            }
        }

        // The page number of the selection's end (the one piece of information asked for).
        public dynamic get_Information(WdInformation Type)
        {
            return Document.PageAt(End);
        }

        // With Options.ReplaceSelection the text replaces the selection, otherwise it goes before it.
        public void TypeText(string Text)
        {
            int end = Document.Application.Options.ReplaceSelection ? End : Start;
            int start = Start;
            Document.Replace(start, end, Text);
            Start = End = start + Text.Length;
        }

        public void Collapse(ref object Direction)
        {
            if (Direction is WdCollapseDirection d && d == WdCollapseDirection.wdCollapseEnd)
                Start = End;
            else
                End = Start;
        }

        // Pastes what the clipboard holds as a picture in an inline shape: its image, or else a
        // picture of the copied cells its text holds.
        public void PasteSpecial(ref object IconIndex, ref object Link, ref object Placement, ref object DisplayAsIcon,
            ref object DataType, ref object IconFileName, ref object IconLabel)
        {
            Image picture = Clipboard.GetImage();
            if (picture == null && Clipboard.ContainsText())
                picture = InlineShape.DrawCells(Clipboard.GetText(), Clipboard.GetData(DataFormats.Html) as string);
            if (picture == null)
                throw new COMException("This method or property is not available because the Clipboard is empty or not valid.");
            int start = Start;
            Document.Replace(start, End, "\u0001", new InlineShape(Document, new Bitmap(picture)));
            Start = End = start + 1;
        }

        // Moves by characters, the unit the code asks for; wdExtend moves the selection's start.
        public int MoveLeft(ref object Unit, ref object Count, ref object Extend)
        {
            int count = Count is int c ? c : 1;
            if (Extend is WdMovementType m && m == WdMovementType.wdExtend)
                Start = Math.Max(0, Start - count);
            else if (Start != End)
                End = Start;
            else
                Start = End = Math.Max(0, Start - count);
            return count;
        }

        // Moves by characters; wdExtend moves the selection's end.
        public int MoveRight(ref object Unit, ref object Count, ref object Extend)
        {
            int count = Count is int c ? c : 1;
            if (Extend is WdMovementType m && m == WdMovementType.wdExtend)
                End = Math.Min(Document.Story.Length, End + count);
            else if (Start != End)
                Start = End;
            else
                Start = End = Math.Min(Document.Story.Length, End + count);
            return count;
        }
    }
}
