using System;
using System.Drawing;
using Infragistics.Win;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Draws the text of the mini month calendar (ExcelUtils.InsertMiniMonthCalendar) in the
    /// requested font size, centred in each element.
    /// </summary>
    public class DrawFilterMiniMonth : IUIElementDrawFilter
    {
        private readonly float _fontSize;

        public DrawFilterMiniMonth(float fontSize)
        {
            _fontSize = fontSize;
        }

        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            return drawParams.Element is TextUIElement ? DrawPhase.BeforeDrawForeground : DrawPhase.None;
        }

        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            var text = ((TextUIElement)drawParams.Element).Text;
            var color = drawParams.AppearanceData.ForeColor.IsEmpty ? Color.Black : drawParams.AppearanceData.ForeColor;
            using (var font = new Font(drawParams.Font.FontFamily, _fontSize))
            using (var brush = new SolidBrush(color))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                drawParams.Graphics.DrawString(text, font, brush, drawParams.Element.Rect, format);
            }
            return true;
        }
    }

    /// <summary>
    /// Makes each text element of the mini month calendar at least one line of the requested
    /// font size high, so DrawFilterMiniMonth's text is not clipped.
    /// </summary>
    public class CreationFilterMiniMonth : IUIElementCreationFilter
    {
        private readonly float _fontSize;

        public CreationFilterMiniMonth(float fontSize)
        {
            _fontSize = fontSize;
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
            int lineHeight = (int)Math.Ceiling(_fontSize * 96 / 72);
            foreach (var child in parent.ChildElements)
            {
                if (child is TextUIElement && child.Rect.Height < lineHeight)
                {
                    child.Rect = new Rectangle(child.Rect.X, child.Rect.Y - (lineHeight - child.Rect.Height) / 2, child.Rect.Width, lineHeight);
                }
            }
        }
    }
}
