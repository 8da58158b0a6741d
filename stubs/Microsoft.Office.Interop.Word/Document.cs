// Stand-in for Word's Document (Microsoft.Office.Interop.Word): Word is a host program that can't
// be had here. A document keeps its text as Word's story does: typed characters, '\f' for a page
// break and '\u0001' where an inline shape stands (the n-th '\u0001' is the n-th inline shape);
// floating shapes are kept apart, in z-order. A host shows Content.Text, Content.InlineShapes and Shapes.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        internal readonly StringBuilder Story = new StringBuilder();
        internal readonly List<InlineShape> InlineShapeList = new List<InlineShape>();
        internal readonly List<Shape> ShapeList = new List<Shape>();

        internal Document(Application application, string name)
        {
            Application = application;
            Name = name;
            ActiveWindow = new Window(this);
        }

        public Application Application { get; }
        public string Name { get; }
        public Window ActiveWindow { get; }
        public PageSetup PageSetup { get; } = new PageSetup();
        public Range Content { get { return new Range(this, 0, Story.Length); } }
        public Shapes Shapes { get { return new Shapes(ShapeList); } }

        public void Activate()
        {
            if (Application.ActiveDocument != this)
                Application.Activate(this);
        }

        // Word raises DocumentBeforeClose first; a handler may cancel the close.
        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            if (!Application.RaiseDocumentBeforeClose(this))
                Application.Documents.Remove(this);
        }

        internal int ShapeIndexAt(int position)
        {
            int count = 0;
            for (int i = 0; i < position; i++)
                if (Story[i] == '\u0001')
                    count++;
            return count;
        }

        // Replaces the story between start and end with text, whose '\u0001' characters stand for
        // the given inline shapes; the window's selection keeps its place around the change.
        internal void Replace(int start, int end, string text, params InlineShape[] shapes)
        {
            int first = ShapeIndexAt(start);
            InlineShapeList.RemoveRange(first, ShapeIndexAt(end) - first);
            InlineShapeList.InsertRange(first, shapes);
            Story.Remove(start, end - start).Insert(start, text);

            Selection selection = ActiveWindow.Selection;
            selection.Start = Shift(selection.Start, start, end, text.Length);
            selection.End = Shift(selection.End, start, end, text.Length);
        }

        private static int Shift(int position, int start, int end, int length)
        {
            if (position >= end)
                return position + length - (end - start);
            return position > start ? start + length : position;
        }

        internal int PositionOf(InlineShape shape)
        {
            int index = InlineShapeList.IndexOf(shape), seen = -1;
            for (int i = 0; i < Story.Length; i++)
                if (Story[i] == '\u0001' && ++seen == index)
                    return i;
            return -1;
        }

        internal int PageAt(int position)
        {
            return 1 + Story.ToString(0, position).Count(c => c == '\f');
        }
    }
}
