/*
 * Adjusts Excel worksheets that hold a rendered calendar. It clears conditional-format borders
 * around a cell, rescales columns so the print area matches the page's aspect ratio, turns <b>
 * markers in cell text into bold runs, and places a legend and mini month calendars into named
 * ranges. It also moves workbook names onto one sheet, gives a sheet a unique name, and aligns the
 * Normal style font with the selected calendars. Every method is static and works on Excel COM
 * objects it receives. Several methods catch and ignore COM exceptions, so a missing name or
 * setting leaves the sheet unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;
using Font = Microsoft.Office.Interop.Excel.Font;
using Infragistics.Win.UltraWinSchedule;
using System.Windows.Forms;

namespace Pribedex.PrintableCal.Common
{
	public static class ExcelUtils
	{
		public const double WRAP_FUDGE_FACTOR = 0.20;

		// border indexes used by the Borders collection of a conditional format
		private const XlBordersIndex CONDITION_BORDER_LEFT = (XlBordersIndex) 1;
		private const XlBordersIndex CONDITION_BORDER_RIGHT = (XlBordersIndex) 2;
		private const XlBordersIndex CONDITION_BORDER_TOP = (XlBordersIndex) 3;
		private const XlBordersIndex CONDITION_BORDER_BOTTOM = (XlBordersIndex) 4;

		/// <summary>
		/// Removes the cell's own conditional formats. When the item has a border, it also removes
		/// conditions on neighbouring cells that draw a border on the edge they share with this
		/// cell. With no border, only the cell's own conditions are deleted.
		/// </summary>
		public static void ClearConditionalFormats(Worksheet ws, Range cell, ScheduleItemCell scheduleItem)
		{
			// if border thickness is none, delete all conditional formats
			if ( scheduleItem.Appearance.BorderThickness == BorderThicknessType.None )
			{
				cell.FormatConditions.Delete();
				return;
			}

			// Bounds of a possibly multi-cell range. For B3:D4 this gives top 3, bottom 4, left 2
			// and right 4, and the neighbour strips are row 2, row 5, column A and column E.
			var cellTopRow = cell.Row;
			var cellBottomRow = cell.Row + cell.Rows.Count - 1;
			var cellLeftCol = cell.Column;
			var cellRightCol = cell.Column + cell.Columns.Count - 1;

			// The cell's own conditions go first, so the neighbour scan below finds only
			// conditions on cells outside the range.
			cell.FormatConditions.Delete();

			var conditionsToDelete = GetConditionsToDelete(ws, CONDITION_BORDER_LEFT, CONDITION_BORDER_RIGHT,
				CONDITION_BORDER_TOP, CONDITION_BORDER_BOTTOM, cellTopRow, cellBottomRow, cellLeftCol,
				cellRightCol);

			var conditionsToDeleteFailed = false;
			var deleteAttempts = 0;

			// Each failed pass re-queries the neighbours and tries again. The failure flag is not
			// cleared between passes, so after one failure the loop ends only when a re-query
			// returns no conditions or after ten re-queries.
			while ( conditionsToDelete.Count > 0 )
			{
				// Deletes from the end of the list, so the earlier list entries stay valid while
				// the later ones are removed.
				for ( var i = conditionsToDelete.Count - 1; i >= 0; i-- )
				{
					try
					{
						conditionsToDelete[i].Delete();
					}
					catch ( Exception )
					{
						conditionsToDeleteFailed = true;
					}
				}

				// A pass with no failures ends the loop at once, even if the list still has
				// entries.
				if ( !conditionsToDeleteFailed || deleteAttempts >= 10 )
					break;

				conditionsToDelete = GetConditionsToDelete(ws, CONDITION_BORDER_LEFT, CONDITION_BORDER_RIGHT,
					CONDITION_BORDER_TOP, CONDITION_BORDER_BOTTOM, cellTopRow, cellBottomRow, cellLeftCol,
					cellRightCol);
				deleteAttempts++;
			}
		}

		/// <summary>
		/// Converts the given border thickness value to a Microsoft.Office.Interop.Excel.XlBorderWeight value.
		/// </summary>
		public static XlBorderWeight ConvertToBorderWeight(BorderThicknessType thickness)
		{
			var value = XlBorderWeight.xlThin;
			// The mapping is shifted one step: None gives xlThin, Thin gives xlMedium and Thick
			// gives xlThick. Any other value falls back to xlThin.
			switch ( thickness )
			{
				case BorderThicknessType.None:
					value = XlBorderWeight.xlThin;
					break;
				case BorderThicknessType.Thin:
					value = XlBorderWeight.xlMedium;
					break;
				case BorderThicknessType.Thick:
					value = XlBorderWeight.xlThick;
					break;
			}

			return value;
		}

		/// <summary>
		/// Try to determine whether a worksheet is set to Fit to Page.
		/// Leave the column widths alone if it is not 
		/// </summary>
		/// <param name="ws"></param>
		/// <param name="fixedColumns">Columns that should not be adjusted (dates columns)</param>
		public static void FitToPage(Worksheet ws, params int[] fixedColumns)
		{
			try
			{
				var fitPageActive = false;
				var fitPageWide = false;

				// Zoom is read as a bool or an int. A false bool, or a percentage other than 100,
				// counts as fit-to-page scaling.
				if ( ws.PageSetup.Zoom is bool )
				{
					fitPageActive = !Convert.ToBoolean(ws.PageSetup.Zoom);
				}
				else
				{
					if ( ws.PageSetup.Zoom is int )
					{
						fitPageActive = (Convert.ToInt32(ws.PageSetup.Zoom) != 100);
					}
				}

				// FitToPagesWide may be either a bool or an int
				if ( ws.PageSetup.FitToPagesWide is bool )
				{
					fitPageWide = Convert.ToBoolean(ws.PageSetup.FitToPagesWide);
				}
				else
				{
					// Only a width of exactly one page enables the column rescaling.
					if ( ws.PageSetup.FitToPagesWide is int )
					{
						fitPageWide = (Convert.ToInt32(ws.PageSetup.FitToPagesWide) == 1);
					}
				}

				// we only support the smarter column adjusting if the sheet is also configured for fit to page
				if ( fitPageActive || fitPageWide )
				{
					// The page size is known only for the paper sizes listed in GetPageSize. For
					// any other paper size the method returns and leaves every column unchanged.
					var pageWidthPts = 0.0;
					var pageHeightPts = 0.0;

					if ( !GetPageSize(ws, out pageWidthPts, out pageHeightPts) )
					{
						return;
					}

					// If there's a defined print area, be sure to use it instead of UsedRange
					// Using a print area can help columns appear better instead of being too narrow because
					// of default settings
					var pageRange = ws.UsedRange;
					// A non-empty print area replaces UsedRange as the range that is scaled.
					if ( !string.IsNullOrEmpty(ws.PageSetup.PrintArea) )
					{
						pageRange = ws.Range[ws.PageSetup.PrintArea];
					}

					// adjust columns such that calendar perfectly fits on the page
					Range tl = ws.Cells[pageRange.Row, pageRange.Column];
					// br is the bottom-right cell of the range. Its column is the last column
					// whose width is rescaled.
					Range br = ws.Cells[pageRange.Row + pageRange.Rows.Count - 1,
						pageRange.Column + pageRange.Columns.Count - 1];

					Range fitArea = ws.Range[tl, br];

					// Might need to account for borders?
					var fitAreaWidthPts = Convert.ToDouble(pageRange.Width);
					var fitAreaHeightPts = Convert.ToDouble(fitArea.Height);

					// Compares the range's shape to the printable page. For example, a 446x684 pt
					// page has an aspect of 0.652 and a 600x700 range has 0.857. That gives a
					// factor of 0.652/0.857 ≈ 0.761 for every column width.
					var fitAreaAspect = fitAreaWidthPts/fitAreaHeightPts;
					var pageAspect = pageWidthPts/pageHeightPts;

					var extraWidthToUse = pageAspect/fitAreaAspect;

					// the fixed columns keep their width
					// first we need to determine how wide the column would be so we can adjust the extraWidthToUse value
					if ( fixedColumns != null )
					{
						// This loop starts at column 1, not at the range's first column. It takes
						// out of the range width the change that scaling would make to each fixed
						// column. For a fixed width of 10 and a factor of 0.761, the change is
						// 7.61−10 = −2.39, so the width grows by 2.39 before the factor is
						// recomputed.
						for ( var i = 1; i <= br.Column; i++ )
						{
							if ( fixedColumns.Contains(i) )
							{
								Range fixedCol = ws.Cells[1, i];
								fitAreaWidthPts -= fixedCol.EntireColumn.ColumnWidth*extraWidthToUse -
								                   fixedCol.EntireColumn.ColumnWidth;
							}
						}
					}

					// calculate new aspect ratio assuming fixed columns
					fitAreaAspect = fitAreaWidthPts/fitAreaHeightPts;
					pageAspect = pageWidthPts/pageHeightPts;

					// The factor is recomputed with the corrected width and applied only to the
					// columns that are not fixed.
					extraWidthToUse = pageAspect/fitAreaAspect;

					// now adjust the columns not in the fixed columns
					var widthsToSet = new Dictionary<int, double>();

					// New widths are collected first and set later. A column index is added at
					// most once, because each index is visited once.
					for ( var i = pageRange.Column; i <= br.Column; i++ )
						if ( fixedColumns == null || !fixedColumns.Contains(i) )
						{
							Range col = ws.Cells[1, i];
							double colWidth = col.EntireColumn.ColumnWidth*extraWidthToUse;
							// A very small width is raised to 0.08. This keeps a column from being
							// set to zero or a negative width.
							if ( colWidth < 0.08 )
								colWidth = 0.08;
							widthsToSet.Add(i, colWidth);
						}

					// do each adjustment multiple times as adjusting the column widths can cause them to wrap
					// the height of the content in a cell and generally messes everything up
					for ( var i = 0; i < 3; i++ )
					{
						// Every column width is written three times. Changing one width can rewrap
						// text and change row heights, so later passes set the widths again after
						// that layout has changed.
						foreach ( var colIndex in widthsToSet.Keys )
						{
							Range col = ws.Cells[1, colIndex];
							var colWidth = widthsToSet[colIndex];
							col.EntireColumn.ColumnWidth = colWidth;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Turns &lt;b&gt;…&lt;/b&gt; markers in the cell's text into bold character runs. A merged
		/// or multi-cell range reads its text from its top-left cell. The cell is rewritten only
		/// when markers were actually removed.
		/// </summary>
		public static void FormatCellText(Range cell)
		{
			var cellText = "";

			// A multi-cell range reads its text from the first cell.
			if ( cell.Rows.Count > 1 || cell.Columns.Count > 1 )
			{
				cellText = Convert.ToString(cell[1, 1].Value);
			}
			else
			{
				cellText = Convert.ToString(cell.Value);
			}

			var text = cellText;

			if ( !string.IsNullOrEmpty(text) )
			{
				var index = 0;
				var boldAreas = new List<Tuple<int, int>>();
				var inBold = false;
				var startBoldIndex = 0;
				var endBoldIndex = 0;

				// Each search starts from the beginning of the text, because every marker found is
				// removed. That makes the indexes count positions in the text with the markers
				// taken out.
				while ( index < text.Length )
				{
					if ( !inBold )
					{
						// Trace of "a<b>bc</b>d". "<b>" is found at 1, so the text becomes
						// "abc</b>d" and the bold run starts at 1.
						index = text.IndexOf("<b>");
						if ( index < 0 )
							break;
						inBold = true;
						startBoldIndex = index;

						if ( startBoldIndex == 0 )
						{
							text = text.Substring(3);
						}
						else
						{
							text = text.Substring(0, startBoldIndex) + text.Substring(startBoldIndex + 3);
						}
					}
					else
					{
						index = text.IndexOf("</b>");
						// "</b>" is found at 3, so the text becomes "abcd" and the run is recorded
						// as 1..2. A closing marker at or before the start, as in "<b></b>", or a
						// missing one ends all parsing. Any run opened before that is dropped.
						if ( index <= startBoldIndex )
							break;

						inBold = false;
						endBoldIndex = index;

						if ( endBoldIndex == 0 )
						{
							text = text.Substring(4);
						}
						else
						{
							text = text.Substring(0, endBoldIndex) + text.Substring(endBoldIndex + 4);
						}

						boldAreas.Add(new Tuple<int, int>(startBoldIndex, endBoldIndex - 1));
					}
				}

				// Unequal lengths mean at least one marker was removed, so the cleaned text
				// replaces the cell value.
				if ( text.Length != cellText.Length )
				{
					cell.Value = text;
					foreach ( var boldArea in boldAreas )
					{
						var length = boldArea.Item2 - boldArea.Item1 + 1;
						// Characters is 1-based, so index 1 becomes start 2, and a length of 2
						// makes "bc" bold.
						cell.Characters[boldArea.Item1 + 1, length].Font.Bold = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the name is not defined or does not refer to a range, because the
		/// lookup exception is caught.
		/// </summary>
		public static Range GetNamedRange(Names names, string rangeName)
		{
			Range namedRange = null;
			try
			{
				namedRange = names.Item(rangeName, Type.Missing, Type.Missing).RefersToRange;
			}
			catch
			{
			}

			return namedRange;
		}

		/// <summary>
		/// Fills the range named "Legend" with a legend of the given schedule items. Nothing
		/// happens if the name is missing.
		/// </summary>
		public static void InsertLegend(Names names, Workbook workbook, IList<IScheduleItem> items)
		{
			Range legendRange = null;
			try
			{
				legendRange = names.Item("Legend", Type.Missing, Type.Missing).RefersToRange;
			}
			catch
			{
			}

			if ( legendRange != null )
			{
				var columns = 4;
				var optionsText = "";

				// The first cell of the range holds an option text such as "Legend(columns=3)".
				// The cell is cleared, so the text does not show behind the legend.
				if ( legendRange.Rows.Count > 1 || legendRange.Columns.Count > 1 )
				{
					Range legendHeaderCell = legendRange[1, 1];
					optionsText = Convert.ToString(legendHeaderCell.Value);

					legendHeaderCell.Value = null;
				}
				else
				{
					optionsText = Convert.ToString(legendRange.Value);

					legendRange.Value = null;
				}

				// Matching ignores case, because the options are lowercased. All parentheses are
				// stripped, and the text is then split on commas into key=value pairs.
				optionsText = optionsText?.ToLower();

				if ( optionsText?.StartsWith("legend(") == true )
				{
					var arguments = optionsText.Replace("legend(", "").Replace(")", "")
						.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
					foreach ( var argument in arguments )
					{
						var splitArg = argument.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
						if ( splitArg.Length == 2 )
						{
							var optionParameter = splitArg[0].Trim();
							var optionValue = splitArg[1].Trim();

							if ( optionParameter == "columns" )
							{
								int.TryParse(optionValue, out columns);
							}
						}
					}
				}

				// The Graphics object is created from the Excel window handle and is used by
				// AutoLegend. Both are disposed after Insert.
				using ( var graphics = System.Drawing.Graphics.FromHwnd(new IntPtr(workbook.Application.Hwnd)) )
				using ( var myLegend = new AutoLegend(items, graphics, columns, System.Drawing.Color.Black,
					System.Drawing.Color.Transparent, System.Drawing.Color.Transparent) )
					myLegend.Insert(legendRange, true);
			}
		}

		/// <summary>
		/// Renders a mini month calendar image into each of the ranges named "MiniCalendar",
		/// "MiniCalendar1" and "MiniCalendar2" that exist. Each range is configured by its own
		/// option text.
		/// </summary>
		public static void InsertMiniMonthCalendar(Names names, Workbook workbook, DateTime startMonth)
		{
			var startMonthToUse = startMonth;

			var miniCalRanges = new List<Range>();

			// insert a mini month calendar
			var miniCalendar = GetNamedRange(names, "MiniCalendar");
			var miniCalendar1 = GetNamedRange(names, "MiniCalendar1");
			var miniCalendar2 = GetNamedRange(names, "MiniCalendar2");

			if ( miniCalendar != null )
				miniCalRanges.Add(miniCalendar);
			if ( miniCalendar1 != null )
				miniCalRanges.Add(miniCalendar1);
			if ( miniCalendar2 != null )
				miniCalRanges.Add(miniCalendar2);

			// Defaults are set again for each range, so options from one range do not carry over
			// to the next.
			foreach ( var cr in miniCalRanges )
			{
				var fontSize = 8.0f;
				var cols = 3;
				var rows = 1;
				var monthOffset = 0;
				var optionsText = "";

				// The option text, for example
				// "MiniCalendar(columns=3,rows=1,fontsize=8,startmonthoffset=-1)", is read and
				// then cleared from the first cell.
				if ( cr.Rows.Count > 1 || cr.Columns.Count > 1 )
				{
					Range mmHeaderCell = cr[1, 1];
					optionsText = Convert.ToString(mmHeaderCell.Value);

					mmHeaderCell.Value = null;
				}
				else
				{
					optionsText = Convert.ToString(cr.Value);

					cr.Value = null;
				}

				optionsText = optionsText?.ToLower();

				// If there are no options to read for Mini Month, leave it blank
				if ( string.IsNullOrEmpty(optionsText) )
				{
					// A range with no option text stays empty and gets no image.
					continue;
				}

				if ( optionsText.StartsWith("minicalendar(") )
				{
					// Unknown keys and pairs without exactly one '=' are ignored.
					var arguments = optionsText.Replace("minicalendar(", "").Replace(")", "")
						.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
					foreach ( var argument in arguments )
					{
						var splitArg = argument.Split(new[] {'='}, StringSplitOptions.RemoveEmptyEntries);
						if ( splitArg.Length == 2 )
						{
							var optionParameter = splitArg[0].Trim();
							var optionValue = splitArg[1].Trim();

							switch ( optionParameter )
							{
								case "columns":
									int.TryParse(optionValue, out cols);
									break;
								case "rows":
									int.TryParse(optionValue, out rows);
									break;
								case "fontsize":
									float.TryParse(optionValue, out fontSize);
									break;
								case "startmonthoffset":
									int.TryParse(optionValue, out monthOffset);
									break;
							}
						}
					}
				}

				// if offset was specified, adjust the start month for the mini-cal
				if ( monthOffset != 0 )
					startMonthToUse = startMonth.AddMonths(monthOffset);
				else
					startMonthToUse = startMonth;

				// startMonthToUse has been set from startMonth for this range. For example, an
				// offset of −1 with a start of March gives February. Offsets do not add up across
				// ranges.
				using (var infragCalendarInfo = new UltraCalendarInfo())
				using ( var infragMonths = new UltraMonthViewMulti() )
				{
					// The draw and creation filters receive the font size, so the custom drawing
					// uses the same size as the control's font.
					infragMonths.DrawFilter = new DrawFilterMiniMonth(fontSize);
					infragMonths.CreationFilter = new CreationFilterMiniMonth(fontSize);
					infragMonths.AllowWeekSelection = false;
					infragMonths.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
					infragMonths.CalendarAlign = ContentAlignment.TopLeft;
					infragMonths.ResizeMode = ResizeMode.FixedWidthHeight;
					infragMonths.MonthDimensions = new Size(cols, rows);
					infragMonths.DayOfWeekDisplayStyle = DayOfWeekDisplayStyle.OneCharacter;
					infragMonths.DayOfWeekCaptionStyle = DayOfWeekCaptionStyle.Normal;
					infragMonths.MonthScrollButtonsVisible = Infragistics.Win.DefaultableBoolean.False;
					infragMonths.TrailingDaysVisible = false;
					infragMonths.OverrideFontSettings = true;
					infragMonths.Appearance.FontData.SizeInPoints = fontSize;
					infragMonths.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
					infragMonths.MonthOrientation = MonthOrientation.LeftToRightTopToBottom;
					infragMonths.FirstMonth = infragCalendarInfo.GetMonth(startMonthToUse);

					// The control is sized for cols × rows months and drawn off-screen into a
					// bitmap of that size.
					var size = infragMonths.GetControlSize(cols, rows);
					infragMonths.Size = size;

					using ( var bitmap = new Bitmap(infragMonths.Width, infragMonths.Height) )
					{
						System.Drawing.Rectangle drawRect = new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size);

						infragMonths.DrawToBitmap(bitmap, drawRect);

						// Create temp file
						var tempFile = Path.GetTempFileName();
						// The PNG is written to a temp file because AddPicture takes a file path.
						// The file is deleted once the picture is added.
						bitmap.Save(tempFile, System.Drawing.Imaging.ImageFormat.Png);

						var legendLeft = (float) Convert.ToSingle(cr.Left);
						var legendTop = (float) Convert.ToSingle(cr.Top);
						var legendWidthPt = (float) Convert.ToSingle(cr.Width);
						var legendHeightPt = (float) Convert.ToSingle(cr.Height);

						// Pixels are converted to points. For example, 288 px at 96 dpi is
						// 288·72/96 = 216 pt.
						var bmWidthPt = bitmap.Width*72f/bitmap.HorizontalResolution;
						var bmHeightPt = bitmap.Height*72f/bitmap.VerticalResolution;

						// Resize bitmap. We keep aspect ratio constant so both width and height modification
						// push the bitmap in the same direction
						// We also support left and right alignment and center alignment of the bitmap in 
						// the pre-determined space

						// e.g. mini cal was inserted into a 2 column space and extends beyond the cell borders
						if ( bmWidthPt > legendWidthPt )
						{
							// The image is scaled down to fit and keeps its aspect ratio. A
							// 216x144 pt image in a 180x200 pt range is first cut to a width of
							// 180 pt, which gives a height of 120 pt. The height check then leaves
							// it as it is.
							var bitmapAspectRatio = bmWidthPt/bmHeightPt;
							bmWidthPt = legendWidthPt;
							bmHeightPt = bmWidthPt/bitmapAspectRatio;
						}

						if ( bmHeightPt > legendHeightPt )
						{
							var heightAspectRatio = bmWidthPt/bmHeightPt;
							bmHeightPt = legendHeightPt;
							bmWidthPt = heightAspectRatio*bmHeightPt;
						}

						// Need to exclude bitmap not filling the cell horizontally
						// Check the cell's standards for horizontal & vertical alignment
						if ( bmWidthPt < legendWidthPt )
						{
							// default to center alignment
							XlHAlign hAlign = XlHAlign.xlHAlignCenter;
							// A cell alignment that cannot be read or cast keeps the centred
							// default. Left or general alignment leaves the image at the range's
							// left edge.
							try
							{
								hAlign = (XlHAlign)cr.HorizontalAlignment;
							}
							catch
							{
							}

							if ( hAlign == XlHAlign.xlHAlignRight )
							{
								legendLeft += legendWidthPt - bmWidthPt;
							}
							else if ( hAlign == XlHAlign.xlHAlignCenter )
							{
								legendLeft += (legendWidthPt - bmWidthPt)/2.0f;
							}
						}

						// In the 180x200 example, centred vertical alignment moves the top down by
						// (200−120)/2 = 40 pt.
						if ( bmHeightPt < legendHeightPt )
						{
							// default to center alignment
							XlVAlign vAlign = XlVAlign.xlVAlignCenter;
							try
							{
								vAlign = (XlVAlign) cr.VerticalAlignment;
							}
							catch
							{
							}

							if ( vAlign == XlVAlign.xlVAlignBottom )
							{
								legendTop += legendHeightPt - bmHeightPt;
							}
							else if ( vAlign == XlVAlign.xlVAlignCenter )
							{
								legendTop += (legendHeightPt - bmHeightPt)/2.0f;
							}
						}

						// Create bitmap in ws.
						Shapes shapes = cr.Worksheet.Shapes;
						// The picture is embedded, not linked (LinkToFile false, SaveWithDocument
						// true). This lets the temp file be deleted right after.
						shapes.AddPicture(tempFile, Microsoft.Office.Core.MsoTriState.msoFalse,
							Microsoft.Office.Core.MsoTriState.msoTrue, legendLeft, legendTop, bmWidthPt, bmHeightPt);

						// Delete temp file.
						File.Delete(tempFile);

						// Releases the Shapes COM wrapper right away instead of waiting for
						// garbage collection.
						Marshal.ReleaseComObject(shapes);
					}
				}
			}
		}

		/// <summary>
		/// Moves names for which ValidWorkbookParameter is true onto the given sheet. Each keeps
		/// its name and its RefersTo formula text.
		/// </summary>
		public static void RescopeWorkbookNamesToWorksheet(Workbook wb, Worksheet ws)
		{
			var itemsToAdd = new List<Name>();

			// Names are copied to a list first, so deleting them does not change the collection
			// while it is being enumerated.
			foreach ( Microsoft.Office.Interop.Excel.Name name in wb.Names )
			{
				itemsToAdd.Add(name);
			}

			foreach ( var itemToAdd in itemsToAdd )
			{
				if ( itemToAdd.ValidWorkbookParameter )
				{
					// When Name scope is set to WorkBook, specific CellRange is ignored and full workbook is always tracked
					// So if present, convert Names to point to the single Worksheet scope instead
					var itemValue = Convert.ToString(itemToAdd.RefersTo);
					var itemName = itemToAdd.Name;

					itemToAdd.Delete();

					ws.Names.Add(itemName, itemValue);
				}
			}
		}

		/// <summary>
		/// Compares against every other sheet's name and appends " (2)", " (3)" and so on until the
		/// name is unused. The comparison is case-insensitive.
		/// </summary>
		public static void SetWorkSheetName(Workbook wb, Worksheet ws, string desiredName)
		{
			var existingSheetNames = new List<string>();

			// The sheet being renamed is left out, so a sheet can keep its own current name. For
			// example, with "Jan" and "Jan (2)" taken, the result is "Jan (3)".
			foreach ( Microsoft.Office.Interop.Excel.Worksheet newws in wb.Worksheets )
				if ( (object) newws != ws )
					existingSheetNames.Add(newws.Name);

			var newWSName = desiredName;
			var attempt = 2;

			while ( existingSheetNames.Contains(newWSName, StringComparer.OrdinalIgnoreCase) )
			{
				newWSName = string.Format("{0} ({1})", desiredName, attempt);
				attempt++;
			}

			ws.Name = newWSName;
		}

		/// <summary>
		/// Sets the workbook's Normal style font to the font name and size shared by all selected
		/// calendars. The override size replaces the calendar sizes when one is given. Nothing
		/// changes when the fonts differ, when no calendar is selected, or when the sheet is set to
		/// more than one page wide.
		/// </summary>
		public static void UpdateNormalStyle(Workbook workbook, Worksheet ws, int? overrideFontSize,
			ICalendarCollection calendars)
		{
			// −1 means no size yet. The first selected calendar supplies the size unless an
			// override was given.
			var fontSize = overrideFontSize ?? -1;
			var fontName = "";
			var isSameFormat = true;

			// if fit to page, don't adjust base font, this should result in calendars with different fonts 
			// being approximately equal size in Excel, better representing what happens in Fit To Page situations
			if (ws.PageSetup.FitToPagesWide is int && Convert.ToInt32(ws.PageSetup.FitToPagesWide) > 1)
			{
                // A sheet set to more than one page wide keeps its current base font.
                isSameFormat = false;
			}

			// We need to make sure all selected calendars have the same fonts, and also 
			// that the font we set the Normal style to is actually in use.  Excel tends to 
			// randomly pick from what appear to be recently used fonts, and we have an issue
			// when the same font is being used, but with different sizes (like Calibri 11 and 9)
			// Fixing both these issues in one go.
			if ( isSameFormat )
			{
				foreach ( var calendar in calendars.Where(calendar => calendar.IsSelected) )
				{
					// With an override size, only the font names have to match across calendars.
					if ( !overrideFontSize.HasValue )
					{
						if ( fontSize < 0 )
						{
							fontSize = calendar.ItemAppearance.FontSize;
						}
						else if ( fontSize != calendar.ItemAppearance.FontSize )
						{
							isSameFormat = false;
						}
					}

					if ( string.IsNullOrEmpty(fontName) )
					{
						fontName = calendar.ItemAppearance.FontName;
					}
					else if ( fontName != calendar.ItemAppearance.FontName )
					{
						isSameFormat = false;
					}

					if ( !isSameFormat )
					{
						break;
					}
				}
			}

			// The style is written only when every value is known and matches, and only when it
			// differs from the current font.
			if ( isSameFormat && fontSize > 0 && !string.IsNullOrEmpty(fontName) )
			{
				Font font = workbook.Styles["Normal"].Font;
				if ( font.Size != fontSize || !font.Name.Equals(fontName) )
				{
					font.Size = fontSize;
					font.Name = fontName;
				}
			}
		}

		/// <summary>
		/// Collects conditional formats on the four strips of cells just outside the range. A
		/// condition is kept only if it sets a border on the edge facing the range.
		/// </summary>
		private static List<FormatCondition> GetConditionsToDelete(Worksheet ws, XlBordersIndex xlEdgeLeft,
			XlBordersIndex xlEdgeRight, XlBordersIndex xlEdgeTop, XlBordersIndex xlEdgeBottom, int startRow, int endRow,
			int startCol, int endCol)
		{
			var conditionsToDelete = new List<FormatCondition>();

			// The left and top strips are skipped when the range starts at column 1 or row 1,
			// because no cells lie beyond them.
			var leftCol = startCol - 1;
			if ( leftCol >= 1 )
			{
				foreach ( FormatCondition formatCondition in ws.Range[ws.Cells[startRow, leftCol], ws.Cells[endRow, leftCol]]
					.FormatConditions )
				{
					Border border = formatCondition.Borders[xlEdgeRight];

					// DBNull as the LineStyle means the condition sets no border on that edge, so
					// the condition is kept only when a line style is set.
					if ( !object.Equals(border.LineStyle, DBNull.Value) )
						conditionsToDelete.Add(formatCondition);
				}
			}

			var topRow = startRow - 1;
			if ( topRow >= 1 )
			{
				foreach ( FormatCondition formatCondition in ws.Range[ws.Cells[topRow, startCol], ws.Cells[topRow, endCol]]
					.FormatConditions )
				{
					Border border = formatCondition.Borders[xlEdgeBottom];

					if ( !object.Equals(border.LineStyle, DBNull.Value) )
						conditionsToDelete.Add(formatCondition);
				}
			}

			var rightCol = endCol + 1;
			foreach ( FormatCondition formatCondition in ws.Range[ws.Cells[startRow, rightCol], ws.Cells[endRow, rightCol]]
				.FormatConditions )
			{
				Border border = formatCondition.Borders[xlEdgeLeft];

				if ( !object.Equals(border.LineStyle, DBNull.Value) )
					conditionsToDelete.Add(formatCondition);
			}

			var bottomRow = endRow + 1;
			// The bottom strip is read one cell at a time. The other strips are each read as one
			// range.
			for ( var i = startCol; i <= endCol; i++ )
			{
				foreach ( FormatCondition formatCondition in ws.Range[ws.Cells[bottomRow, i], ws.Cells[bottomRow, i]]
					.FormatConditions )
				{
					Border border = formatCondition.Borders[xlEdgeTop];

					if ( !object.Equals(border.LineStyle, DBNull.Value) )
						conditionsToDelete.Add(formatCondition);
				}
			}

			return conditionsToDelete;
		}

		/// <summary>
		/// Gives the printable width and height in points for the sheet's paper size and
		/// orientation. It returns false for paper sizes not listed here.
		/// </summary>
		private static bool GetPageSize(Worksheet ws, out double widthPts, out double heightPts)
		{
			var returnValue = true;
			widthPts = 0.0;
			heightPts = 0.0;

			// Sizes are given in inches and converted with the application's InchesToPoints. For
			// example, Letter is 8.5x11 in, which is 612x792 pt.
			switch ( ws.PageSetup.PaperSize )
			{
				case XlPaperSize.xlPaper11x17:
					widthPts = ws.Application.InchesToPoints(11.0);
					heightPts = ws.Application.InchesToPoints(17.0);
					break;
				case XlPaperSize.xlPaperA4:
					widthPts = ws.Application.InchesToPoints(8.267716535433072);
					heightPts = ws.Application.InchesToPoints(11.692913385826772);
					break;
				case XlPaperSize.xlPaperA5:
				case XlPaperSize.xlPaperB5:
					widthPts = ws.Application.InchesToPoints(5.826771653543307);
					heightPts = ws.Application.InchesToPoints(8.267716535433072);
					break;
				case XlPaperSize.xlPaperEnvelope11:
					widthPts = ws.Application.InchesToPoints(4.5);
					heightPts = ws.Application.InchesToPoints(10.375);
					break;
				case XlPaperSize.xlPaperEnvelope14:
					widthPts = ws.Application.InchesToPoints(5.0);
					heightPts = ws.Application.InchesToPoints(11.5);
					break;
				case XlPaperSize.xlPaperEnvelopeB4:
					widthPts = ws.Application.InchesToPoints(9.84251968503937);
					heightPts = ws.Application.InchesToPoints(13.89763779527559);
					break;
				case XlPaperSize.xlPaperEnvelopeB6:
					widthPts = ws.Application.InchesToPoints(6.929133858267717);
					heightPts = ws.Application.InchesToPoints(4.921259842519685);
					break;
				case XlPaperSize.xlPaperEnvelopeC4:
					widthPts = ws.Application.InchesToPoints(9.015748031496063);
					heightPts = ws.Application.InchesToPoints(12.755905511811024);
					break;
				case XlPaperSize.xlPaperEnvelopeC6:
					widthPts = ws.Application.InchesToPoints(4.488188976377953);
					heightPts = ws.Application.InchesToPoints(6.377952755905512);
					break;
				case XlPaperSize.xlPaperEnvelopeDL:
					widthPts = ws.Application.InchesToPoints(4.330708661417323);
					heightPts = ws.Application.InchesToPoints(8.661417322834646);
					break;
				case XlPaperSize.xlPaperEnvelopeMonarch:
					widthPts = ws.Application.InchesToPoints(3.875);
					heightPts = ws.Application.InchesToPoints(7.5);
					break;
				case XlPaperSize.xlPaperFanfoldLegalGerman:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(13.0);
					break;
				case XlPaperSize.xlPaperFanfoldUS:
					widthPts = ws.Application.InchesToPoints(14.875);
					heightPts = ws.Application.InchesToPoints(11.0);
					break;
				case XlPaperSize.xlPaperLedger:
					widthPts = ws.Application.InchesToPoints(17.0);
					heightPts = ws.Application.InchesToPoints(11.0);
					break;
				case XlPaperSize.xlPaperLetter:
				case XlPaperSize.xlPaperNote:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(11.0);
					break;
				case XlPaperSize.xlPaperLetterSmall:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(11.0);
					break;
				case XlPaperSize.xlPaperStatement:
					widthPts = ws.Application.InchesToPoints(5.5);
					heightPts = ws.Application.InchesToPoints(8.5);
					break;
				case XlPaperSize.xlPaper10x14:
					widthPts = ws.Application.InchesToPoints(10.0);
					heightPts = ws.Application.InchesToPoints(14.0);
					break;
				case XlPaperSize.xlPaperA3:
					widthPts = ws.Application.InchesToPoints(11.692913385826772);
					heightPts = ws.Application.InchesToPoints(16.535433070866144);
					break;
				case XlPaperSize.xlPaperA4Small:
					widthPts = ws.Application.InchesToPoints(8.267716535433072);
					heightPts = ws.Application.InchesToPoints(11.692913385826772);
					break;
				case XlPaperSize.xlPaperB4:
					widthPts = ws.Application.InchesToPoints(9.84251968503937);
					heightPts = ws.Application.InchesToPoints(13.937007874015748);
					break;
				case XlPaperSize.xlPaperEnvelope10:
					widthPts = ws.Application.InchesToPoints(4.125);
					heightPts = ws.Application.InchesToPoints(9.5);
					break;
				case XlPaperSize.xlPaperEnvelope12:
					widthPts = ws.Application.InchesToPoints(4.125);
					heightPts = ws.Application.InchesToPoints(11.0);
					break;
				case XlPaperSize.xlPaperEnvelope9:
					widthPts = ws.Application.InchesToPoints(3.875);
					heightPts = ws.Application.InchesToPoints(8.875);
					break;
				case XlPaperSize.xlPaperEnvelopeB5:
					widthPts = ws.Application.InchesToPoints(6.929133858267717);
					heightPts = ws.Application.InchesToPoints(9.84251968503937);
					break;
				case XlPaperSize.xlPaperEnvelopeC3:
					widthPts = ws.Application.InchesToPoints(12.755905511811024);
					heightPts = ws.Application.InchesToPoints(18.031496062992126);
					break;
				case XlPaperSize.xlPaperEnvelopeC5:
					widthPts = ws.Application.InchesToPoints(6.377952755905512);
					heightPts = ws.Application.InchesToPoints(9.015748031496063);
					break;
				case XlPaperSize.xlPaperEnvelopeC65:
					widthPts = ws.Application.InchesToPoints(4.488188976377953);
					heightPts = ws.Application.InchesToPoints(9.015748031496063);
					break;
				case XlPaperSize.xlPaperEnvelopeItaly:
					widthPts = ws.Application.InchesToPoints(4.330708661417323);
					heightPts = ws.Application.InchesToPoints(9.05511811023622);
					break;
				case XlPaperSize.xlPaperEnvelopePersonal:
					widthPts = ws.Application.InchesToPoints(3.625);
					heightPts = ws.Application.InchesToPoints(6.5);
					break;
				case XlPaperSize.xlPaperExecutive:
					widthPts = ws.Application.InchesToPoints(7.5);
					heightPts = ws.Application.InchesToPoints(10.5);
					break;
				case XlPaperSize.xlPaperFanfoldStdGerman:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(13.0);
					break;
				case XlPaperSize.xlPaperFolio:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(13.0);
					break;
				case XlPaperSize.xlPaperLegal:
					widthPts = ws.Application.InchesToPoints(8.5);
					heightPts = ws.Application.InchesToPoints(14.0);
					break;
				case XlPaperSize.xlPaperQuarto:
					widthPts = ws.Application.InchesToPoints(8.46456692913386);
					heightPts = ws.Application.InchesToPoints(10.826771653543307);
					break;
				case XlPaperSize.xlPaperTabloid:
					widthPts = ws.Application.InchesToPoints(11.0);
					heightPts = ws.Application.InchesToPoints(17.0);
					break;
				default:
					// For an unlisted size, both values stay 0 and the margins are still
					// subtracted below. Callers must check the return value before using them.
					returnValue = false;
					break;
			}

			// In landscape the two values are swapped, so Letter becomes 792x612 pt.
			if ( ws.PageSetup.Orientation == XlPageOrientation.xlLandscape )
			{
				var temp = widthPts;
				widthPts = heightPts;
				heightPts = temp;
			}

			// exclude the margins, and leave extra room for the column headers
			widthPts -= ws.PageSetup.LeftMargin + ws.PageSetup.RightMargin + 58;
			heightPts -= ws.PageSetup.TopMargin + ws.PageSetup.BottomMargin;

			return returnValue;
		}
	}
}
