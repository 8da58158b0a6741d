// Stand-in for Infragistics' colour chooser dialog (Infragistics.Win.UltraImageEditor): the
// library can't be had here; the WinForms ColorDialog does the choosing.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraImageEditor
{
    public class ColorChooser : System.ComponentModel.Component
    {
        readonly ColorDialog dialog = new ColorDialog { FullOpen = true, AnyColor = true };

        public Color Color { get { return dialog.Color; } set { dialog.Color = value; } }
        public DialogResult ShowDialog() { return dialog.ShowDialog(); }
        public DialogResult ShowDialog(IWin32Window owner) { return dialog.ShowDialog(owner); }
        protected override void Dispose(bool disposing) { if (disposing) dialog.Dispose(); base.Dispose(disposing); }
    }
}

namespace Infragistics.Win.UltraWinColorPicker
{
    /// <summary>A colour picker: a combo-like button showing its colour that opens a ColorDialog.</summary>
    public class UltraColorPicker : Button
    {
        Color color = Color.Black;
        public Color Color { get { return color; } set { color = value; Invalidate(); } }

        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            using (var chooser = new UltraImageEditor.ColorChooser { Color = color })
                if (chooser.ShowDialog() == DialogResult.OK) Color = chooser.Color;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            var swatch = new Rectangle(4, 4, Height - 8, Height - 8);
            using (var brush = new SolidBrush(color)) pevent.Graphics.FillRectangle(brush, swatch);
            pevent.Graphics.DrawRectangle(Pens.Black, swatch);
        }
    }
}
