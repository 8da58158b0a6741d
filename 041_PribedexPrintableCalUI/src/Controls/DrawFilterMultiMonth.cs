using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;

namespace Pribedex.PrintableCal.UI.Controls
{
    /// <summary>
    /// Marks the day under the mouse in the date picker, so the day a click or double-click picks
    /// is shown (ControlMultiMonth repaints as the mouse moves from day to day).
    /// </summary>
    public class DrawFilterMultiMonth : IUIElementDrawFilter
    {
        private static readonly Color HoverColor = Color.FromArgb(204, 232, 255);

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            DayUIElement day = drawParams.Element as DayUIElement;
            if (day != null && !day.Day.Selected && day.Control != null &&
                day.Rect.Contains(day.Control.PointToClient(Control.MousePosition)))
            {
                return DrawPhase.BeforeDrawForeground;
            }
            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            DayUIElement day = (DayUIElement)drawParams.Element;
            using (SolidBrush back = new SolidBrush(HoverColor))
            {
                drawParams.Graphics.FillRectangle(back, day.Rect);
            }
            using (Font font = drawParams.Font)
            {
                TextRenderer.DrawText(drawParams.Graphics, day.Text, font, day.Rect, drawParams.AppearanceData.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
            return true;
        }
    }
}
