/*
 * Renders a list of categories into a legend bitmap and can place that bitmap as a picture on an
 * Excel worksheet. Each entry is a 16 px colour swatch followed by the category name, and entries
 * are laid out column by column. The constructor walks the same list twice with the same
 * column-filling rules: the first pass only measures text to size the bitmap, and the second draws
 * into it. Both passes get their fonts from CreateFont, so measured and drawn text match. The
 * instance owns the bitmap: Image exposes it, Insert places it and Dispose frees it, so Insert
 * must run before Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Runtime.InteropServices;
using System.Drawing.Text;
using Pribedex.PrintableCal.Interfaces;
namespace Pribedex.PrintableCal.Common
{
    public class CategoryLegend : IDisposable
    {
        /// <summary>
        /// Legend bitmap created by the constructor; owned by this instance and released in
        /// Dispose.
        /// </summary>
        Bitmap _legend;
 
        /// <summary>
        /// The column count is capped at the item count. Entries fill the first column top to
        /// bottom, then the next, and each later column takes an even share of the items left.
        /// During sizing, text is measured with the caller's graphics.
        /// </summary>
        public CategoryLegend(IList<ICategory> categories, Graphics graphics, int maxColumns, Color textColor, Color backgroundColor, Color borderColor)

        {

            
            // Starts 20 px wide and 1 px high; width only grows to the widest right edge, and
            // height grows by each first-column entry.
            Rectangle bounds = new Rectangle(0, 0, 20, 1);
 
            int rows = categories.Count;
            int columns = maxColumns;
         
            if (maxColumns >= categories.Count)
            {
                columns = categories.Count;
                rows = 1;
            }
            else
            {
                columns = maxColumns;
                // For example, 5 categories with maxColumns 2 give 2 columns of up to 3 rows.
                rows = (int)Math.Ceiling((double)categories.Count/(double)columns);
            }

            int origRows = rows;

            int itemIndex = 0;
            int row = 1;
            int currentCol = 1;
            float columnLeft = 0.0f;
            foreach (ICategory category in categories)
            {
                using (Font font = CreateFont(category.Appearance))
                {
                    SizeF stringSize = Infragistics.Win.DrawUtility.MeasureString(graphics, category.Name, font);

                    // Row height is the taller of the 16 px swatch and the text, plus 3 px padding
                    // above and below.
                    float height = 3 + MathUtils.MaxValue(16, stringSize.Height) + 3;
 
                    // Entry layout is a 10 px left margin, the 16 px swatch, a 12 px gap, the text
                    // and a 10 px right margin.
                    float newWidth = columnLeft  // the current column's left edge
                        + 10 + 16 + 12 + stringSize.Width + 10;

                    if (bounds.Width < newWidth)
                    {
                        bounds.Width = Convert.ToInt32(newWidth); 
                    }

                    // Only first-column entries add to the bitmap height, so the first column,
                    // which holds the most rows, sets the height.
                    if ((row <= rows) && (currentCol == 1))
                    {
                        bounds.Height += Convert.ToInt32(height);
                    }

                    itemIndex++;
                    row++;

                    if (row > rows)
                    {
                        if (columns > currentCol)
                        {
                            // Spreads the remaining items over the remaining columns; with 5 items
                            // in 2 columns, after 3 items ceil(2 / 1) gives 2 rows for column two.
                            rows = Convert.ToInt32(Math.Ceiling((categories.Count - itemIndex) / Convert.ToDouble(columns - currentCol)));
                        }

                        row = 1;
                        currentCol++;
                        // The next column starts at the widest right edge measured so far.
                        columnLeft = bounds.Width;
                    }
                }
            }

            int border = 0;

            // A visible border adds 10 px above and below the entries; the width is not padded.
            if (borderColor.A > 0)
            {
                border = 10;
                bounds.Height += border * 2;
            }
     

            _legend = new Bitmap(bounds.Width, bounds.Height);

            // Resets the layout state so the drawing pass walks the same columns as the sizing
            // pass.
            rows = origRows;
            row = 1;
            currentCol = 1;
 
            columnLeft = 0.0f;

            itemIndex = 0;

            using (Graphics legendGraphics = Graphics.FromImage(_legend))
            {
                legendGraphics.SmoothingMode = SmoothingMode.HighQuality;
                legendGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                // ClearType rendering needs an opaque background to blend against, so a
                // transparent legend uses grayscale anti-aliasing.
                if (backgroundColor.A == 0)
                {
                    legendGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    legendGraphics.FillRectangle(Brushes.Transparent, bounds);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(backgroundColor))
                    {
                        legendGraphics.FillRectangle(brush, bounds);
                    }
                }

                if (borderColor.A > 0)
                {
                    // Drawn one pixel in from the right and bottom edges so the 1 px outline stays
                    // inside the bitmap.
                    using (Pen pen = new Pen(borderColor, 1))
                        legendGraphics.DrawRectangle(pen, new Rectangle(0, 0, bounds.Width - 1, bounds.Height - 1));
                }


                float top = border;

                float maxWidth = 0.0f;
     
                foreach (ICategory category in categories)
                {
                    using (Font font = CreateFont(category.Appearance))
                    {

                        SizeF stringSize = Infragistics.Win.DrawUtility.MeasureString(legendGraphics, category.Name, font);

                        float height = 3 + MathUtils.MaxValue(16, stringSize.Height) + 3;

                        float colWidth = 10 + 16 + 12 + stringSize.Width + 10;



                        // maxWidth tracks the right edge of the widest entry in the current
                        // column; it becomes the next column's left edge.
                        if (maxWidth < columnLeft + colWidth)
                        {
                            maxWidth = columnLeft + colWidth;
                        }

                     

                        // Centers the 16 px swatch (hence minus 8) and the text vertically within
                        // the row.
                        float rectY = top + (height / 2.0f) - 8;
                        float textY = top + (height / 2.0f) - (stringSize.Height / 2.0f); 

                        // Falls back to silver when the category's border is transparent or white,
                        // so the swatch keeps a visible outline.
                        Color swatchBorderColor = (category.Appearance.BorderColor.A > 0 && category.Appearance.BorderColor.ToArgb() != Color.White.ToArgb()) ?
                            category.Appearance.BorderColor: Color.Silver;

                        using (Brush textBrush = new SolidBrush(textColor))
                        {
                            using (Brush rectBrush = new SolidBrush(category.Appearance.BackgroundColor))
                            {
                                using (Pen pen = new Pen(swatchBorderColor, 1))
                                {
                                    legendGraphics.FillRectangle(rectBrush, new Rectangle(Convert.ToInt32(columnLeft + 10.0f), Convert.ToInt32(rectY), 16, 16));
                                    legendGraphics.DrawRectangle(pen, new Rectangle(Convert.ToInt32(columnLeft + 10.0f), Convert.ToInt32(rectY), 16, 16));

                                    // Text starts 38 px right of the column edge, after the
                                    // margin, swatch and gap.
                                    legendGraphics.DrawString(category.Name, font, textBrush, new PointF((Convert.ToInt32(columnLeft + 10.0f + 16.0f + 12.0f)), textY));
                                }
                            }
                        }


                        top += height;

                        itemIndex++;
                        row++;

                        if (row > rows)
                        {
                            if (columns > currentCol)
                            {
                                rows = Convert.ToInt32(Math.Ceiling((categories.Count - itemIndex) / Convert.ToDouble(columns - currentCol)));
                            }

                            currentCol++;
                            row = 1;
                            columnLeft = maxWidth;
                            // Each new column draws from the top again, just below the border.
                            top = border;
                            maxWidth = 0.0f;
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Returns the instance's own bitmap, which becomes unusable after Dispose.
        /// </summary>
        public Bitmap Image
        {
            get { return _legend; }
        }

        public  void Dispose()
        {
          
            if (_legend != null)
            {
                _legend.Dispose();
            }
        }
        /// <summary>
        /// Saves the legend as a temporary PNG and adds it to the cell's worksheet as a picture at
        /// the cell's position; a null cell does nothing. All positions and sizes here are in
        /// points.
        /// </summary>
        public void Insert(Excel.Range cell, bool shrinkToFit)
        {
            if (cell != null)
            {
                Bitmap img = Image;

                string filename = System.IO.Path.GetTempFileName();

                // Overwrites the empty file that GetTempFileName created.
                img.Save(filename, System.Drawing.Imaging.ImageFormat.Png);

                Excel.Shapes shapes = cell.Worksheet.Shapes;

                if (shrinkToFit)
                {
                    float left = Convert.ToSingle(cell.Left);
                    float top = Convert.ToSingle(cell.Top);
                    float width = Convert.ToSingle(cell.Width);
                    float height = Convert.ToSingle(cell.Height);

      

                    // Converts pixels to points: a 200 px wide image at 96 dpi is 150 pt.
                    float imageWidth = img.Width * 72 / img.HorizontalResolution;
                    float imageHeight = img.Height * 72 / img.VerticalResolution;

                    // Scales down to the cell width, then to the height, keeping the aspect ratio;
                    // a 150 x 60 pt image in a 100 x 30 pt cell becomes 100 x 40, then 75 x 30.
                    if (imageWidth > width)
                    {
                        float ratio =  imageWidth / imageHeight;

                        imageWidth = width;
                        imageHeight = imageWidth / ratio;
                    }

                    if (imageHeight > height)
                    {
                        float ratio = imageWidth / imageHeight;
                        imageHeight = height;
                        imageWidth = ratio * imageHeight;
                    }

                    if (imageWidth < width)
                    {
                        // If reading or casting the alignment throws, the exception is swallowed
                        // and the image stays at the cell's left edge.
                        try
                        {
                            if ((Excel.XlHAlign)cell.HorizontalAlignment == Excel.XlHAlign.xlHAlignRight)
                            {
                                left = left + (width - imageWidth);
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (imageHeight < height)
                    {
                        // Bottom alignment moves the image to the cell bottom and center alignment
                        // splits the spare height; any other value, or a failed read, leaves it at
                        // the top.
                        try
                        {
                            Excel.XlVAlign align = (Excel.XlVAlign)cell.VerticalAlignment;
                            if (align == Excel.XlVAlign.xlVAlignBottom)
                            {
                                top = top + (height - imageHeight);
                            }
                            else if (align == Excel.XlVAlign.xlVAlignCenter)
                            {
                                top = top + (height - imageHeight) / 2;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // LinkToFile false with SaveWithDocument true embeds the picture, so the
                    // temporary file can be deleted afterwards.
                    shapes.AddPicture(filename, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue, left, top, imageWidth, imageHeight);
                }
                else
                {
                    float left = Convert.ToSingle(cell.Left);
                    float top = Convert.ToSingle(cell.Top);

                    // Without shrinking, the image keeps its natural size, stays at the cell's
                    // left edge and is centered vertically only when the cell is taller.
                    float imageWidth = img.Width * 72 / img.HorizontalResolution;
                    float imageHeight = img.Height * 72 / img.VerticalResolution;

                    float height = Convert.ToSingle(cell.Height);

                    if (height > imageHeight)
                    {
                        top += (height - imageHeight) / 2.0f;
                    }

                    shapes.AddPicture(filename, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue, left, top, imageWidth, imageHeight);
                }

                File.Delete(filename);
                // Releases the runtime callable wrapper for the Shapes collection obtained above.
                Marshal.ReleaseComObject(shapes);
            }
        }

        /// <summary>
        /// Builds a font from the appearance, which callers must dispose. Bold, italic and
        /// underline flags combine, a size of 1 or less becomes 10 pt, and a null or empty name
        /// becomes Calibri.
        /// </summary>
        private Font CreateFont(IAppearance appearance)
        {
            FontStyle style = FontStyle.Regular;

            if (appearance.IsBold)
            {
                style = style | FontStyle.Bold;
            }
            if (appearance.IsItalic)
            {
                style = style | FontStyle.Italic;
            }
            if (appearance.IsUnderline)
            {
                style = style | FontStyle.Underline;
            }

            float fontSize = appearance.FontSize;

            if (fontSize <= 1.0f)
            {
                fontSize = 10f;
            }

            string fontName = "Calibri";

            if (!string.IsNullOrEmpty(appearance.FontName))
            {
                fontName = appearance.FontName;
            }

            return new Font(fontName, fontSize, style);
        }

    }
}
