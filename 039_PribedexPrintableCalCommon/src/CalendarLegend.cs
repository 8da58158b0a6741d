/*
 * Renders a color key of the selected calendars into a bitmap and can place that bitmap on an
 * Excel worksheet. The constructor makes two passes with the same layout counters. The first pass
 * measures each name to size the bitmap. The second resets the counters and paints each swatch and
 * name column by column. Columns fill top to bottom, and the rows per column are recomputed each
 * time a column closes. Insert saves the bitmap as a temporary PNG, embeds it at a cell and
 * deletes the file, while Dispose frees the bitmap the legend owns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pribedex.PrintableCal.Interfaces;
using System.Drawing.Drawing2D;
using Infragistics.Win;
using System.Drawing;

namespace Pribedex.PrintableCal.Common
{
    public class CalendarLegend : IDisposable
    {
        /// <summary>
        /// Created once in the constructor and handed out by Image; only Dispose releases it.
        /// </summary>
        private Bitmap _legend = null;

        /// <summary>
        /// graphics is used to measure the names in the sizing pass and supplies the DPI given to
        /// the bitmap. A border color with zero alpha means no border and no vertical margin. A
        /// background with zero alpha leaves the bitmap transparent.
        /// </summary>
        public CalendarLegend(Interfaces.ICalendarCollection calendars, Graphics graphics, int maxColumns, Color textColor, Color backgroundColor, Color borderColor)
        {
            // Starts 20 pixels wide and 1 high, so an empty selection still yields a valid bitmap;
            // the height then grows by each first-column row.
            Rectangle bounds = new Rectangle(0, 0, 20, 1);
            List<ICalendarSource> selectedCalendars = calendars.SelectedCalendars;
            int calendarRowCnt = selectedCalendars.Count;
            int columnCnt = maxColumns;
            // Example: with 5 selected and maxColumns 2, the else branch gives ceil(5/2) = 3 rows
            // in the first column; with maxColumns 6, the five entries form one row of five
            // columns.
            if (maxColumns >= selectedCalendars.Count)
            {
                columnCnt = selectedCalendars.Count;
                calendarRowCnt = 1;
            }
            else
            {
                columnCnt = maxColumns;
                // Calculate first column rows
                calendarRowCnt = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(selectedCalendars.Count) / Convert.ToDouble(columnCnt)));
            }
            int initialRowCnt = calendarRowCnt;

            // Calculate the size of the legend
            int calendarIndex = 0;
            int row = 1;
            int currentColumn = 1;
            float currentStart = 0;
            foreach (ICalendarSource calSource in selectedCalendars)
            {
                using (Font calendarFont = CreateFont(calSource.ItemAppearance))
                {
                    SizeF size = DrawUtility.MeasureString(graphics, calSource.CalendarName, calendarFont);
                    // The row height is the taller of the 16-pixel icon and the text, plus 3
                    // pixels above and below; text 20 high gives a 26-pixel row.
                    float maxHeight = conLegendRowPadding + MathUtils.MaxValue(conLegendIconHeight, size.Height) + conLegendRowPadding;
                    // The width includes currentStart, so bounds.Width ends up as the right edge
                    // of the widest entry in any column laid out so far.
                    float width = currentStart + conLegendPadding + conLegendIconWidth + conLegendIconPaddingRight + size.Width + conLegendPadding;

                    if (bounds.Width < width)
                        bounds.Width = Convert.ToInt32(width);
                    // Only first-column rows add height, since that column holds the most rows;
                    // later columns reuse the same vertical space.
                    if (row <= calendarRowCnt && currentColumn == 1)
                    {
                        bounds.Height += Convert.ToInt32(maxHeight);
                    }

                    calendarIndex++;  // Overall index
                    row++;  // Row within the column

                    // Continuing the 5-and-2 example: after three entries row becomes 4, and the
                    // two remaining entries over one remaining column give ceil(2/1) = 2 rows.
                    if (row > calendarRowCnt)
                    {
                        // Recalculate remaining rows in case some calendars are not selected
                        if (columnCnt > currentColumn)
                        {
                            calendarRowCnt = Convert.ToInt32(Math.Ceiling(
                                (selectedCalendars.Count - calendarIndex) / Convert.ToDouble(columnCnt - currentColumn)
                                ));
                        }
                        row = 1;
                        currentColumn++;
                        // The next column begins at the right edge reached so far.
                        currentStart = bounds.Width;
                    }
                }
            }

            // Calculate offsets
            int top = 0;
            // A visible border adds a 10-pixel margin above and below; horizontally, the 10-pixel
            // entry padding serves as the margin.
            if (borderColor.A > 0)
            {
                top = 10;
                bounds.Height += top * 2;
            }

            // Create the legend
            _legend = new Bitmap(bounds.Width, bounds.Height);
            // Graphics created from the bitmap use its resolution, so fonts sized in points draw
            // at the same pixel size they were measured at in the sizing pass.
            _legend.SetResolution(graphics.DpiX, graphics.DpiY);
            // Resetting the counters lets the drawing pass reproduce the sizing pass's column
            // breaks.
            calendarRowCnt = initialRowCnt;
            row = 1;
            currentColumn = 1;
            currentStart = 0;
            calendarIndex = 0;
            using (Graphics legendGraphics = Graphics.FromImage(_legend))
            {
                // Quality
                legendGraphics.SmoothingMode = SmoothingMode.HighQuality;
                legendGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // Fill background
                if (backgroundColor.A == 0)
                {
                    // ClearType text needs an opaque backdrop, so grayscale antialiasing is used
                    // over a transparent fill.
                    legendGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    legendGraphics.FillRectangle(Brushes.Transparent, bounds);
                }
                else
                {
                    using (SolidBrush backgroundBrush = new SolidBrush(backgroundColor))
                    {
                        legendGraphics.FillRectangle(backgroundBrush, bounds);
                    }
                }

                // Draw border
                if (borderColor.A > 0)
                {
                    using (Pen borderPen = new Pen(borderColor, 1))
                    {
                        // Subtracting one from the width and height keeps the 1-pixel pen's right
                        // and bottom edges inside the bitmap.
                        legendGraphics.DrawRectangle(borderPen, new Rectangle(0, 0, bounds.Width - 1, bounds.Height - 1)); ;
                    }
                }

                // Draw entries
                float currentTop = top;
                // Holds the right edge of the widest entry in the current column; when the column
                // closes, this becomes the next column's start.
                float currentMaxWidth = 0;
                // Walks the full collection and skips unselected items, so entries are drawn in
                // the collection's order.
                foreach (ICalendarSource calSource in calendars)
                {
                    if (calSource.IsSelected)
                    {
                        using (Font calendarFont = CreateFont(calSource.ItemAppearance))
                        {
                            SizeF size = DrawUtility.MeasureString(legendGraphics, calSource.CalendarName, calendarFont);
                            float maxHeight = conLegendRowPadding + MathUtils.MaxValue(conLegendIconHeight, size.Height) + conLegendRowPadding;
                            float width = conLegendPadding + conLegendIconWidth + conLegendIconPaddingRight + size.Width + conLegendPadding;

                            if (currentMaxWidth < currentStart + width)
                                currentMaxWidth = currentStart + width;
                            // Centers the icon and label in the row. With a 26-pixel row and
                            // 20-pixel text, the icon sits 13 - 8 = 5 pixels and the label 13 - 10
                            // = 3 pixels below currentTop.
                            float iconTop = currentTop + maxHeight / 2 - conLegendIconHeight / 2;
                            float labelTop = currentTop + maxHeight / 2 - size.Height / 2;

                            Color borderCol = calSource.ItemAppearance.BorderColor;
                            // A transparent or white swatch border would not show against white,
                            // so silver is used instead.
                            if (calSource.ItemAppearance.BorderColor.A <= 0 || calSource.ItemAppearance.BorderColor.ToArgb() == Color.White.ToArgb())
                                borderCol = Color.Silver;

                            using (Brush textBrush = new SolidBrush(textColor))
                            {
                                using (Brush calendarBrush = new SolidBrush(calSource.ItemAppearance.BackgroundColor))
                                {
                                    using (Pen calendarPen = new Pen(borderCol, 1))
                                    {
                                        legendGraphics.FillRectangle(calendarBrush, new Rectangle(Convert.ToInt32(currentStart + conLegendPadding), Convert.ToInt32(iconTop), conLegendIconWidth, conLegendIconHeight));
                                        legendGraphics.DrawRectangle(calendarPen, new Rectangle(Convert.ToInt32(currentStart + conLegendPadding), Convert.ToInt32(iconTop), conLegendIconWidth, conLegendIconHeight));
                                        // The label starts after the left padding, the 16-pixel
                                        // icon and the 12-pixel gap.
                                        legendGraphics.DrawString(calSource.CalendarName, calendarFont, textBrush, new PointF(Convert.ToInt32(currentStart + conLegendPadding + conLegendIconWidth + conLegendIconPaddingRight), labelTop));
                                    }
                                }
                            }
                            currentTop += maxHeight;

                            calendarIndex++;  // Overall index
                            row++;  // Row within the column

                            if (row > calendarRowCnt)
                            {
                                // Recalculate remaining rows in case some calendars are not selected
                                if (columnCnt > currentColumn)
                                {
                                    calendarRowCnt = Convert.ToInt32(Math.Ceiling(
                                        (selectedCalendars.Count - calendarIndex) / Convert.ToDouble(columnCnt - currentColumn)
                                        ));
                                }
                                row = 1;
                                currentColumn++;
                                currentStart = currentMaxWidth;

                                // Each new column starts again at the top margin.
                                currentTop = top;
                                currentMaxWidth = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the legend's own bitmap rather than a copy, so it cannot be used after Dispose.
        /// </summary>
        public Bitmap Image
        {
            get
            {
                return _legend;
            }
        }

        public void Dispose()
        {
            if (_legend != null)
            {
                _legend.Dispose();
            }
        }

        /// <summary>
        /// Inserts the legend as a picture at the position of the given cell.
        /// </summary>
        /// <param name="cell">Cell at which the legend is placed</param>
        /// <param name="shrinkToFit">Scale the legend down to the cell size and align it as the cell is aligned</param>
        public void Insert(Microsoft.Office.Interop.Excel.Range cell, bool shrinkToFit)
        {
            // A null cell inserts nothing.
            if (cell != null)
            {
                Bitmap bmp = this.Image;
                // GetTempFileName creates an empty file, which Save then overwrites with PNG data.
                string path = System.IO.Path.GetTempFileName();
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);

                Microsoft.Office.Interop.Excel.Shapes shapes = cell.Worksheet.Shapes;
                if (shrinkToFit)
                {
                    float left = Convert.ToSingle(cell.Left);
                    float top = Convert.ToSingle(cell.Top);
                    float height = Convert.ToSingle(cell.Height);
                    float width = Convert.ToSingle(cell.Width);
                    // Converts pixels to points, which Excel uses for positions; 200 pixels at 96
                    // DPI gives 150 points.
                    float imgWidth = bmp.Width * 72 / bmp.HorizontalResolution;
                    float imgHeight = bmp.Height * 72 / bmp.VerticalResolution;

                    // The image first shrinks to the cell width, keeping its aspect ratio, then
                    // shrinks further if it is still taller than the cell, so it fits both limits.
                    if (imgWidth > width)
                    {
                        float ratio = imgWidth / imgHeight;
                        imgWidth = width;
                        imgHeight = imgWidth / ratio;
                    }

                    if (imgHeight > height)
                    {
                        float ratio = imgWidth / imgHeight;
                        imgHeight = height;
                        imgWidth = ratio * imgHeight;
                    }

                    if (imgWidth < width)
                    {
                        // Reading or casting the alignment may throw, so any exception leaves the
                        // picture at the cell's left edge.
                        try
                        {
                            if ((Microsoft.Office.Interop.Excel.XlHAlign)cell.HorizontalAlignment == Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight)
                            {
                                left += width - imgWidth;
                            }
                        }
                        catch { }
                    }

                    if (imgHeight < height)
                    {
                        try
                        {
                            // Alignments other than bottom or center leave the picture at the top
                            // of the cell.
                            Microsoft.Office.Interop.Excel.XlVAlign alignVert = (Microsoft.Office.Interop.Excel.XlVAlign)cell.VerticalAlignment;
                            if (alignVert == Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignBottom)
                            {
                                top += height - imgHeight;
                            }
                            else if (alignVert == Microsoft.Office.Interop.Excel.XlVAlign.xlVAlignCenter)
                            {
                                top += (height - imgHeight) / 2.0f;
                            }
                        }
                        catch { }
                    }

                    // The msoFalse link flag and msoTrue save flag embed a copy of the image in
                    // the workbook, so the temporary file can be deleted afterwards.
                    shapes.AddPicture(path, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, left, top, imgWidth, imgHeight);
                }
                else
                {
                    float left = Convert.ToSingle(cell.Left);
                    float top = Convert.ToSingle(cell.Top);

                    float imgWidth = bmp.Width * 72 / bmp.HorizontalResolution;
                    float imgHeight = bmp.Height * 72 / bmp.VerticalResolution;

                    float height = Convert.ToSingle(cell.Height);

                    // Without shrinking, the picture keeps its natural size and is centered
                    // vertically only when the cell is taller than the image.
                    if (height > imgHeight)
                    {
                        top += (height - imgHeight) / 2.0f;
                    }

                    shapes.AddPicture(path, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, left, top, imgWidth, imgHeight);
                }

                System.IO.File.Delete(path);
                // Releases the COM reference to the worksheet's Shapes collection obtained above.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(shapes);
            }
        }

        #region Private members
        /// <summary>
        /// Layout sizes in bitmap pixels, shared by the sizing and drawing passes so both produce
        /// the same geometry.
        /// </summary>
        private const int conLegendPadding = 10;
        private const int conLegendRowPadding = 3;
        private const int conLegendIconWidth = 16;
        private const int conLegendIconHeight = 16;
        private const int conLegendIconPaddingRight = 12;
        #endregion

        #region private methods
        /// <summary>
        /// Builds a font from the appearance's bold, italic and underline flags. A size at or below
        /// 1 falls back to 10 points, and a null or empty name falls back to Calibri. The caller
        /// owns the font and must dispose it.
        /// </summary>
        private Font CreateFont(IAppearance appearance)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (appearance.IsBold) { fontStyle = fontStyle | FontStyle.Bold; }
            if (appearance.IsItalic) { fontStyle = fontStyle | FontStyle.Italic; }
            if (appearance.IsUnderline) { fontStyle = fontStyle | FontStyle.Underline; }
            float fontSize = appearance.FontSize;
            if (fontSize <= 1)
            {
                fontSize = 10.0f;
            }
            string fontName = "Calibri";
            if (!String.IsNullOrEmpty(appearance.FontName)) { fontName = appearance.FontName; }
            return new Font(fontName, fontSize, fontStyle);
        }
        #endregion
    }
}
