using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace Pribedex.PrintableCal.UI.Controls
{
    /// <summary>
    /// Draws the tool under the mouse in the highlight colours given: its back in one colour and
    /// its caption in the other.
    /// </summary>
    public class DrawFilterToolbar : IUIElementDrawFilter
    {
        private readonly Color m_backColor;
        private readonly Color m_textColor;

        public DrawFilterToolbar(Color backColor, Color textColor)
        {
            m_backColor = backColor;
            m_textColor = textColor;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            UIElement element = drawParams.Element;
            // Only a tool's caption under the mouse is drawn here; everything else draws as usual.
            if (element is TextUIElement && element.GetContext(typeof(ToolBase)) != null && element.Control != null &&
                element.Rect.Contains(element.Control.PointToClient(Control.MousePosition)))
            {
                return DrawPhase.BeforeDrawForeground;
            }
            return DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            using (SolidBrush back = new SolidBrush(m_backColor))
            {
                drawParams.Graphics.FillRectangle(back, drawParams.Element.Rect);
            }
            using (Font font = drawParams.Font)
            {
                TextRenderer.DrawText(drawParams.Graphics, ((TextUIElement)drawParams.Element).Text, font, drawParams.Element.Rect, m_textColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
            return true;
        }
    }
}
