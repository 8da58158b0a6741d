/*
 * Replaces the image part of an Infragistics color picker with a swatch of the owning control's
 * selected color. GetPhasesToFilter asks for the before-draw-image phase only for
 * ImageAndTextDependentImageUIElement elements. DrawElement then fills that element's rectangle
 * itself. The color is read from the parent on every paint, so the swatch follows whatever is
 * selected at that moment.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Infragistics.Win;
using Infragistics.Win.ImageAndTextUIElement;
using Infragistics.Win.UltraWinColorPicker;

namespace Pribedex.PrintableCal.UI.Controls
{
    public class ColorPickerDrawFilter : IUIElementDrawFilter
    {
        #region Vars
        /// <summary>
        /// Holds the picker whose SelectedColor is read on each paint; it is set once in the
        /// constructor and never checked for null.
        /// </summary>
        ControlColorPicker m_parent;
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new version of the color picker filter
        /// </summary>
        public ColorPickerDrawFilter(ControlColorPicker parent)
        {
            m_parent = parent;
        }
        #endregion

        #region IUIElementDrawFilter Members
        /// <summary>
        /// When called, allows the draw filter to determine if the current image should be drawn
        /// </summary>
        public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            if (drawParams.Element is ImageAndTextDependentImageUIElement)
            {
                Color col = m_parent.SelectedColor;
                // Only a fully transparent color (alpha 0) gets the green-on-white hatch, since a
                // solid fill would show nothing. Partly transparent colors take the solid-brush
                // path and blend with what is behind them.
                if (col.A == 0)
                {
                    // Transparent
                    using (HatchBrush brush = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.Green, Color.White))
                    {
                        drawParams.Graphics.FillRectangle(brush, drawParams.Element.Rect);
                        // The black outline keeps the swatch edge visible against a white or light
                        // background.
                        drawParams.Graphics.DrawRectangle(Pens.Black, drawParams.Element.Rect);
                    }
                }
                else
                {
                    //Draw the color
                    using (SolidBrush brush = new SolidBrush(col))
                    {
                        drawParams.Graphics.FillRectangle(brush, drawParams.Element.Rect);
                        drawParams.Graphics.DrawRectangle(Pens.Black, drawParams.Element.Rect);
                    }
                }
                // Returning true marks the element as drawn, so the library skips its default
                // image; false leaves other elements to normal drawing.
                return true;
            }
            return false;
        }

        /// <summary>
        /// When called, allows the draw filter to state the before draw flag being requested
        /// </summary>
        public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            try
            {
                if (drawParams.Element is ImageAndTextDependentImageUIElement)
                {
                    return DrawPhase.BeforeDrawImage;
                }
            }
            catch (Exception ex)
            {
                // After the error is shown, control falls through to None, so the element is drawn
                // without filtering.
                FormError.ShowError(ex);
            }

            return DrawPhase.None;
        }
        #endregion
    }
}
