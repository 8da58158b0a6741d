/*
 * Builds a bitmap legend with one colored swatch and label per distinct key among the schedule
 * items, and can place that bitmap into an Excel cell as a picture. The constructor walks the same
 * sorted keys twice with the same column-break rules: once to measure the bitmap size, then again
 * to draw at matching positions. Insert saves the bitmap to a temporary PNG, adds it to the cell's
 * worksheet shapes, optionally scaled and aligned to the cell, then deletes the file. The bitmap
 * belongs to the instance and is released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Pribedex.PrintableCal.Interfaces;
using Infragistics.Win;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Font = System.Drawing.Font;
using Rectangle = System.Drawing.Rectangle;

namespace Pribedex.PrintableCal.Common
{
    public class AutoLegend : IDisposable
    {
        #region Private Data Members (1)

        /// <summary>
        /// Rendered legend, created once by the constructor, handed out by Image and disposed by
        /// Dispose.
        /// </summary>
        Bitmap _legend;

        #endregion Private Data Members

        #region Public Constructors (1)

        public AutoLegend(IList<IScheduleItem> scheduleItems, Graphics graphics, int maxColumns,
                          Color textColor, Color backgroundColor, Color borderColor)
        {
            // Keys sort alphabetically, ignoring case under the current culture, so keys that
            // differ only in case collapse into one entry and the first appearance seen for a key
            // wins.
            SortedDictionary<string, IAppearance> dictionary = new SortedDictionary<string, IAppearance>(StringComparer.CurrentCultureIgnoreCase);
            foreach (IScheduleItem scheduleItem in scheduleItems)
            {
                // An item whose appearance names a source is keyed by that source; otherwise it is
                // keyed by its owner's calendar name with the owner's item appearance.
                if (scheduleItem.Appearance?.Source != null)
                {
                    if (!dictionary.ContainsKey(scheduleItem.Appearance.Source))
                    {
                        dictionary.Add(scheduleItem.Appearance.Source, scheduleItem.Appearance);
                    }
                }
                else if (!dictionary.ContainsKey(scheduleItem.Owner.CalendarName))
                {
                    dictionary.Add(scheduleItem.Owner.CalendarName, scheduleItem.Owner.ItemAppearance);
                }
            }

            // Starts at 20 by 1; width grows to the widest right edge seen, height grows with each
            // first-column item.
            Rectangle rectangle = new Rectangle(0, 0, 20, 1);
            int rowsPerColumn = dictionary.Count;
            int columnCount = maxColumns;
            // Example: 7 keys with maxColumns 3 gives 3 columns of 3 rows first; if maxColumns
            // covers every key, each key gets its own column of one row.
            if (maxColumns >= dictionary.Count)
            {
                columnCount = dictionary.Count;
                rowsPerColumn = 1;
            }
            else
            {
                columnCount = maxColumns;
                rowsPerColumn = (int)Math.Ceiling(dictionary.Count / (double)columnCount);
            }

            // Kept so the drawing pass can restart with the same first-column row count.
            int firstRowsPerColumn = rowsPerColumn;
            int itemIndex = 0;
            int row = 1;
            int column = 1;
            float columnLeft = 0f;
            foreach (string key in dictionary.Keys)
            {
                using (Font font = CreateFont(dictionary[key]))
                {
                    SizeF textSize = DrawUtility.MeasureString(graphics, key, font);
                    // 3 px above and below, and at least 16 px tall so the swatch fits.
                    float itemHeight = 3f + MathUtils.MaxValue(16f, textSize.Height) + 3f;
                    // 10 px left margin, 16 px swatch, 12 px gap, the text, then a 10 px right
                    // margin.
                    float itemRight = columnLeft + 10f + 16f + 12f + textSize.Width + 10f;
                    if (rectangle.Width < itemRight)
                    {
                        rectangle.Width = Convert.ToInt32(itemRight);
                    }
                    // Only the first column adds to the height, since it is given the most rows.
                    if (row <= rowsPerColumn && column == 1)
                    {
                        rectangle.Height += Convert.ToInt32(itemHeight);
                    }
                    itemIndex++;
                    row++;
                    if (row > rowsPerColumn)
                    {
                        if (columnCount > column)
                        {
                            // Remaining keys are spread over the remaining columns: for 7 keys in
                            // 3 columns, after 3 keys ceil(4/2) = 2, after 5 keys ceil(2/1) = 2,
                            // so columns hold 3, 2 and 2.
                            rowsPerColumn = Convert.ToInt32(Math.Ceiling((dictionary.Count - itemIndex) / Convert.ToDouble(columnCount - column)));
                        }
                        row = 1;
                        column++;
                        // The next column starts at the widest right edge reached so far.
                        columnLeft = rectangle.Width;
                    }
                }
            }

            int padding = 0;
            // A visible border adds 10 px padding above and below only; no horizontal padding is
            // added.
            if (borderColor.A > 0)
            {
                padding = 10;
                rectangle.Height += padding * 2;
            }

            _legend = new Bitmap(rectangle.Width, rectangle.Height);
            // Layout state is reset so drawing reproduces the positions used when measuring.
            rowsPerColumn = firstRowsPerColumn;
            row = 1;
            column = 1;
            columnLeft = 0f;
            itemIndex = 0;
            using (Graphics legendGraphics = Graphics.FromImage(_legend))
            {
                legendGraphics.SmoothingMode = SmoothingMode.HighQuality;
                legendGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                // A fully transparent background switches text to plain antialiasing instead of
                // ClearType and is filled transparent.
                if (backgroundColor.A == 0)
                {
                    legendGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    legendGraphics.FillRectangle(Brushes.Transparent, rectangle);
                }
                else
                {
                    using (SolidBrush solidBrush = new SolidBrush(backgroundColor))
                        legendGraphics.FillRectangle(solidBrush, rectangle);
                }
                if (borderColor.A > 0)
                {
                    using (Pen pen = new Pen(borderColor, 1f))
                    {
                        // Shrunk by one pixel so the 1 px border lies inside the bitmap.
                        legendGraphics.DrawRectangle(pen, new Rectangle(0, 0, rectangle.Width - 1, rectangle.Height - 1));
                    }
                }

                float top = padding;
                float columnRight = 0f;
                foreach (string key in dictionary.Keys)
                {
                    IAppearance appearance = dictionary[key];
                    using (Font font = CreateFont(appearance))
                    {
                        SizeF textSize = DrawUtility.MeasureString(legendGraphics, key, font);
                        float itemHeight = 3f + MathUtils.MaxValue(16f, textSize.Height) + 3f;
                        // 38 is the 10 + 16 + 12 swatch offset used in the measuring pass.
                        float itemWidth = 38f + textSize.Width + 10f;
                        // Tracks the widest item in the current column; it becomes the left edge
                        // of the next column.
                        if (columnRight < columnLeft + itemWidth)
                        {
                            columnRight = columnLeft + itemWidth;
                        }
                        // Both the 16 px swatch and the text are centered vertically within the
                        // item's row.
                        float swatchTop = top + itemHeight / 2f - 8f;
                        float textTop = top + itemHeight / 2f - textSize.Height / 2f;
                        // The swatch outline falls back to silver when the appearance border is
                        // transparent or exactly white.
                        Color swatchBorderColor = (appearance.BorderColor.A <= 0 || appearance.BorderColor.ToArgb() == Color.White.ToArgb()) ? Color.Silver : appearance.BorderColor;
                        using (Brush textBrush = new SolidBrush(textColor))
                        using (Brush swatchBrush = new SolidBrush(appearance.BackgroundColor))
                        using (Pen swatchPen = new Pen(swatchBorderColor, 1f))
                        {
                            legendGraphics.FillRectangle(swatchBrush, new Rectangle(Convert.ToInt32(columnLeft + 10f), Convert.ToInt32(swatchTop), 16, 16));
                            legendGraphics.DrawRectangle(swatchPen, new Rectangle(Convert.ToInt32(columnLeft + 10f), Convert.ToInt32(swatchTop), 16, 16));
                            legendGraphics.DrawString(key, font, textBrush, new PointF(Convert.ToInt32(columnLeft + 10f + 16f + 12f), textTop));
                        }
                        top += itemHeight;
                        itemIndex++;
                        row++;
                        if (row > rowsPerColumn)
                        {
                            if (columnCount > column)
                            {
                                rowsPerColumn = Convert.ToInt32(Math.Ceiling((dictionary.Count - itemIndex) / Convert.ToDouble(columnCount - column)));
                            }
                            // Moving to a new column restarts at the top padding and resets the
                            // column's width tracking.
                            column++;
                            row = 1;
                            columnLeft = columnRight;
                            top = padding;
                            columnRight = 0f;
                        }
                    }
                }
            }
        }

        #endregion Public Constructors

        #region Public Properties (1)

        /// <summary>
        /// Returns the bitmap owned by this instance; it is not copied, so callers must not use it
        /// after Dispose.
        /// </summary>
        public Bitmap Image
        {
            get
            {
                return _legend;
            }
        }

        #endregion Public Properties

        #region Public Methods (2)

        /// <summary>
        /// Disposes the bitmap but leaves the field set, so Image still returns the disposed bitmap
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_legend != null)
            {
                _legend.Dispose();
            }
        }

        /// <summary>
        /// Does nothing for a null cell; otherwise adds the legend as a picture over the cell.
        /// </summary>
        public void Insert(Microsoft.Office.Interop.Excel.Range cell, bool shrinkToFit)
        {
            if (cell == null) return;
            Bitmap image = Image;
            string tempFileName = Path.GetTempFileName();
            image.Save(tempFileName, System.Drawing.Imaging.ImageFormat.Png);
            Shapes shapes = cell.Worksheet.Shapes;
            if (shrinkToFit)
            {
                float left = Convert.ToSingle(cell.Left);
                float top = Convert.ToSingle(cell.Top);
                float width = Convert.ToSingle(cell.Width);
                float height = Convert.ToSingle(cell.Height);

                // Pixels become points at 72 per inch using the bitmap's resolution: 300 px at 96
                // dpi is 225 pt.
                var imgWidth = image.Width * 72f / image.HorizontalResolution;
                var imgheight = image.Height * 72f / image.VerticalResolution;
                // Shrinks keeping the aspect ratio, width first, then height: 300 by 100 pt into a
                // 150 by 40 cell becomes 150 by 50, then 120 by 40.
                if (imgWidth > width)
                {
                    float ratio = (imgWidth/imgheight);
                    imgWidth = width;
                    imgheight = imgWidth/ratio;
                }
                if (imgheight > height)
                {
                    var ratio = (imgWidth / imgheight);
                    imgheight = height;
                    imgWidth = (ratio*imgheight);
                }

                // A narrower picture is shifted only for right or center alignment; any other
                // alignment, or a value that cannot be cast, leaves it at the cell's left edge.
                if (imgWidth < width)
                {
                    try
                    {
                        XlHAlign align = (XlHAlign)cell.HorizontalAlignment;

                        switch (align)
                        {
                            case XlHAlign.xlHAlignRight:
                                left += width - imgWidth;
                                break;
                            case XlHAlign.xlHAlignCenter:
                                left += (width - imgWidth) / 2;
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
                // The same rule applies vertically: bottom or center alignment moves it down,
                // anything else keeps it at the top.
                if (imgheight < height)
                {
                    try
                    {
                        XlVAlign align = (XlVAlign)cell.VerticalAlignment;

                        switch (align)
                        {
                            case XlVAlign.xlVAlignBottom:
                                top += height - imgheight;
                                break;
                            case XlVAlign.xlVAlignCenter:
                                top += (height - imgheight) / 2;
                                break;
                        }
                    }
                    catch
                    {
                    }
                }
                // The picture is embedded rather than linked, so the temporary file can be deleted
                // afterwards.
                shapes.AddPicture(tempFileName, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, imgWidth, imgheight);
            }
            else
            {
                // Without shrinking, the picture keeps its natural size at the cell's left edge
                // and is centered vertically only when the cell is taller.
                float left = Convert.ToSingle(cell.Left);
                float top = Convert.ToSingle(cell.Top);
                var imgWidth = image.Width * 72f / image.HorizontalResolution;
                var imgheight = image.Height * 72f / image.VerticalResolution;
                float height = Convert.ToSingle(cell.Height);
                if (height > imgheight)
                {
                    top += (height - imgheight) / 2;
                }

                shapes.AddPicture(tempFileName, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top, imgWidth, imgheight);
            }
            File.Delete(tempFileName);
            // Releases the COM reference to the worksheet's Shapes collection.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(shapes);
        }

        #endregion Public Methods

        #region Private Methods (1)

        /// <summary>
        /// Builds a font from the appearance: style flags are combined, sizes of 1 or less become
        /// 10, and an empty name becomes Calibri; the caller disposes it.
        /// </summary>
        private static Font CreateFont(IAppearance appearance)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (appearance.IsBold)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (appearance.IsItalic)
            {
                fontStyle |= FontStyle.Italic;
            }
            if (appearance.IsUnderline)
            {
                fontStyle |= FontStyle.Underline;
            }
            float emSize = appearance.FontSize;
            if (emSize <= 1f)
            {
                emSize = 10f;
            }
            string fontName = "Calibri";
            if (!string.IsNullOrEmpty(appearance.FontName))
            {
                fontName = appearance.FontName;
            }
            return new Font(fontName, emSize, fontStyle);
        }

        #endregion Private Methods
    }
}
