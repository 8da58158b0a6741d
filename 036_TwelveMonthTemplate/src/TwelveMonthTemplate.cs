/*
 * Fills one Excel worksheet with twelve consecutive months of calendar data. The constructor
 * registers the start-month and first-day-of-week options, plus validation rules for the named
 * cells the worksheet must define. Generate loads calendar items for the twelve-month span and
 * replaces the first sheet with a copy. It then collects free list rows from optional list-column
 * names and calls PopulateMonth once per month, in order. PopulateMonth writes weekday headers,
 * dates, hover comments and list entries, and gathers cell ranges per appearance, which Generate
 * colors at the end before adding a legend and a mini calendar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Validation;
using Pribedex.PrintableCal.Interfaces;
using Excel = Microsoft.Office.Interop.Excel;

namespace TwelveMonthTemplate {
	/// <summary>
	/// The Export attribute and its Style metadata let MEF composition discover this class as an
	/// ITemplate; the metadata string equals STYLE, which is passed to the base constructor.
	/// </summary>
	[Export(typeof(ITemplate))]
	[ExportMetadata("Style", "Month - 12 Months/Page")]
	public class TwelveMonthTemplate : TemplateBase {
		private static string OPTION_FIRST_DAY_OF_WEEK = "First day of week:";
		private static string OPTION_START_MONTH_AND_YEAR = "Start month:";
		private static string STYLE = "Month - 12 Months/Page";
		private TimeFormat _timeFormat;

		public TwelveMonthTemplate() : base(STYLE) {
			// Template options
			TemplateOptions.Add(new TemplateOptionMonthAndYear(OPTION_START_MONTH_AND_YEAR, new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), true, string.Empty, null));
			// The combo offers the current culture's day names from Sunday to Saturday and
			// defaults to the culture's first day of the week; Generate maps the chosen name back
			// to a DayOfWeek by comparing it against the same localized names, falling back to
			// Sunday when nothing matches.
			var dayInfo = DateTimeFormatInfo.CurrentInfo;
			TemplateOptions.Add(new TemplateOptionComboBox(OPTION_FIRST_DAY_OF_WEEK, dayInfo.GetDayName(dayInfo.FirstDayOfWeek), new[] { dayInfo.GetDayName(DayOfWeek.Sunday), dayInfo.GetDayName(DayOfWeek.Monday), dayInfo.GetDayName(DayOfWeek.Tuesday), dayInfo.GetDayName(DayOfWeek.Wednesday), dayInfo.GetDayName(DayOfWeek.Thursday), dayInfo.GetDayName(DayOfWeek.Friday), dayInfo.GetDayName(DayOfWeek.Saturday) }, true, string.Empty, null));

			// Validation
			ValidationRules.Add(new NamedCellValidation("YearRange", "This name is used to determine where the year range title should be placed.", ValidationResultType.Error));
			// Each month from 1 to 12 needs MonthTitleN, StartMonthN and EndMonthN names, with
			// StartMonthN left of and above EndMonthN; PopulateMonth uses these cells to size the
			// date blocks and walk the grid.
			for (var month = 1; month <= 12; month++) {
				ValidationRules.Add(new NamedCellValidation(string.Format("MonthTitle{0}", month), string.Format("This name is used to determine where the title for month {0} should be placed.", month), ValidationResultType.Error));
				ValidationRules.Add(new NamedCellValidation(string.Format("StartMonth{0}", month), string.Format("This name is used to determine where the top-left date block of month {0} is located.", month), ValidationResultType.Error));
				ValidationRules.Add(new NamedCellValidation(string.Format("EndMonth{0}", month), string.Format("This name is used to determine where the bottom-right date block of month {0} is located.", month), ValidationResultType.Error));
				ValidationRules.Add(new CellPositionValidation(string.Format("StartMonth{0}", month), Direction.Right, new string[] { string.Format("EndMonth{0}", month) }, string.Format("The StartMonth{0} name specifies where the upper-left corner of the month begins. This name is used in conjunction with the EndMonth{1} name to calculate how many cells are available, assuming each date block contains the same number of cells. The StartMonth{2} must be to the left of EndMonth{3} for this to work properly.", month, month, month, month), ValidationResultType.Error));
				ValidationRules.Add(new CellPositionValidation(string.Format("StartMonth{0}", month), Direction.Below, new string[] { string.Format("EndMonth{0}", month) }, string.Format("The StartMonth{0} name specifies where the upper-left corner of the month begins. This name is used in conjunction with the EndMonth{1} name to calculate how many cells are available, assuming each date block contains the same number of cells. The StartMonth{2} must be to the above EndMonth{3} for this to work properly.", month, month, month, month), ValidationResultType.Error));
			}
			ValidationRules.Add(new WorksheetCountValidation(1, "The entire template is defined on a single worksheet. Additional worksheets are unnecessary and may clutter the generated output.", ValidationResultType.Warning));

			// Word options
			WordOptions.IsOrientationPortrait = false;
			// Word export settings: landscape, fitted to page width, with padding only on the left
			// and right of each cell.
			WordOptions.AutoFitToPageWidth = true;
			WordOptions.CellPaddingTopPts = 0.0f;
			WordOptions.CellPaddingBottomPts = 0.0f;
			WordOptions.CellPaddingLeftPts = 2.0f;
			WordOptions.CellPaddingRightPts = 2.0f;
		}

		public override Image Icon => Pribedex.PrintableCal.Addins.Templates.TwelveMonthTemplate.Properties.Resources.twelvemonth;

		/// <summary>
		/// Any exception raised during generation is caught at the end and shown to the user
		/// through FormError, so a failure leaves a partly filled workbook rather than propagating.
		/// </summary>
		public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status) {
			try {
				var reqStart = (DateTime)GetTemplateOption(OPTION_START_MONTH_AND_YEAR);
				// The end is the last day of the twelfth month: a start on the first of March
				// yields the last day of February in the following year.
				var reqEnd = reqStart.AddMonths(12).AddDays(-1);

				// The second argument is a progress percentage; each month later adds 5 on top of
				// the value reached here.
				status.StartOperation("Retrieving data from calendar sources...", 30);
				calendars.Initialize(reqStart, reqEnd, status);
				status.EndOperation();

				status.StartOperation("Preparing output...", 40);
				Excel.Worksheet worksheet = workbook.Sheets[1];
				// Names are rescoped to the worksheet before it is copied so they travel with the
				// copy; the copy is placed right after sheet 1, which makes it Sheets[2], and the
				// original is then deleted so that only the copy remains.
				ExcelUtils.RescopeWorkbookNamesToWorksheet(workbook, worksheet);
				double progressIncrement = 5;
				worksheet.Copy(Type.Missing, worksheet);
				Excel.Worksheet newSheet = workbook.Sheets[2];
				worksheet.Delete();
				var localeInfo = DateTimeFormatInfo.CurrentInfo;

				Excel.Names names = newSheet.Names;
				Excel.Range yearRangeCell = names.Item("YearRange", Type.Missing, Type.Missing).RefersToRange;

				// A span that crosses a year boundary gives the start year, a hyphen and the
				// two-digit end year; only a January start keeps both ends in one year, which
				// gives just that year.
				var yearRange = string.Format("{0}-{1}", reqStart.Year, reqEnd.ToString("yy"));
				if (reqStart.Year == reqEnd.Year) {
					yearRange = reqStart.Year.ToString();
				}
				yearRangeCell.Value = yearRange;
				ExcelUtils.SetWorkSheetName(workbook, newSheet, yearRange);
				DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;
				var firstDayOfWeekName = GetTemplateOption(OPTION_FIRST_DAY_OF_WEEK).ToString();
				if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Monday)) {
					firstDayOfWeek = DayOfWeek.Monday;
				}
				else if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Tuesday)) {
					firstDayOfWeek = DayOfWeek.Tuesday;
				}
				else if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Wednesday)) {
					firstDayOfWeek = DayOfWeek.Wednesday;
				}
				else if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Thursday)) {
					firstDayOfWeek = DayOfWeek.Thursday;
				}
				else if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Friday)) {
					firstDayOfWeek = DayOfWeek.Friday;
				}
				else if (firstDayOfWeekName == localeInfo.GetDayName(DayOfWeek.Saturday)) {
					firstDayOfWeek = DayOfWeek.Saturday;
				}

				// Gather list cells
				Excel.Range startList = ExcelUtils.GetNamedRange(names, "StartList");
				Excel.Range startList1 = ExcelUtils.GetNamedRange(names, "StartList1");
				Excel.Range startList2 = ExcelUtils.GetNamedRange(names, "StartList2");
				Excel.Range colorColumn = ExcelUtils.GetNamedRange(names, "ColorColumn");
				Excel.Range colorColumn1 = ExcelUtils.GetNamedRange(names, "ColorColumn1");
				Excel.Range colorColumn2 = ExcelUtils.GetNamedRange(names, "ColorColumn2");
				Excel.Range titleColumn = ExcelUtils.GetNamedRange(names, "TitleColumn");
				Excel.Range titleColumn1 = ExcelUtils.GetNamedRange(names, "TitleColumn1");
				Excel.Range titleColumn2 = ExcelUtils.GetNamedRange(names, "TitleColumn2");
				Excel.Range endList = ExcelUtils.GetNamedRange(names, "EndList");
				Excel.Range endList1 = ExcelUtils.GetNamedRange(names, "EndList1");
				Excel.Range endList2 = ExcelUtils.GetNamedRange(names, "EndList2");

				var availableListCells = new List<ListItem>();
				var columns = new List<Excel.Range> { startList, startList1, startList2 };
				var endColumns = new List<Excel.Range> { endList, endList1, endList2 };
				var colorColumns = new List<Excel.Range> { colorColumn, colorColumn1, colorColumn2 };
				var titleColumns = new List<Excel.Range> { titleColumn, titleColumn1, titleColumn2 };
				for (var i = 0; i < columns.Count; i++) {
					Excel.Range col = columns[i];
					Excel.Range endCol = endColumns[i];
					Excel.Range colorCol = colorColumns[i];
					Excel.Range titleCol = titleColumns[i];
					if (col != null) {
						// Start reading down column
						var lastRow = endCol != null ? endCol.Row : newSheet.UsedRange.Rows.Count - 1;
						var dateColumn = col.Column;
						for (var row = col.Row; row <= lastRow; row++) {
							// The title column is the named TitleColumn if present, otherwise the
							// column after the color column, otherwise the column after the date
							// column: for example, date column 2 and color column 3 with no title
							// name give title column 4.
							var colorColumm = colorCol != null ? colorCol.Column : -1;
							var titleColumnIndex = dateColumn + 1;
							if (titleCol != null) {
								titleColumnIndex = titleCol.Column;
							}
							else if (colorColumm > 0) {
								titleColumnIndex = colorColumm + 1;
							}
							// Rows are queued column group by column group, top to bottom, and
							// PopulateMonth consumes them from the front.
							availableListCells.Add(new ListItem(row, dateColumn, colorColumm, titleColumnIndex));
						}
					}
				}
				status.EndOperation();

				DateTime firstMonth = reqStart;
				// Maps each appearance to the union of every calendar cell that uses it, so fonts,
				// fills and borders are applied once per appearance after all months are written.
				Dictionary<IAppearance, Excel.Range> cellColors = new Dictionary<IAppearance, Excel.Range>();
				var processedItems = new List<IScheduleItem>();
				for (var x = 1; x <= 12; x++) {
					// Each month adds 5 to the current percentage, so the twelve months add 60 on
					// top of the preparation stage.
					status.StartOperation("Processing " + firstMonth.ToString("MMMM yyyy") + "...", status.PercentComplete + progressIncrement);
					Excel.Range monthNameCell = names.Item("MonthTitle" + x.ToString(), Type.Missing, Type.Missing).RefersToRange;
					Excel.Range monthStartCell = names.Item("StartMonth" + x.ToString(), Type.Missing, Type.Missing).RefersToRange;
					Excel.Range monthEndCell = names.Item("EndMonth" + x.ToString(), Type.Missing, Type.Missing).RefersToRange;
					// processedItems and availableListCells are shared across months, so an item
					// that appears in several months is listed only once, and a list row is never
					// reused.
					PopulateMonth(newSheet, firstMonth, monthNameCell, monthStartCell, monthEndCell, calendars, processedItems, firstDayOfWeek, cellColors, availableListCells);
					firstMonth = firstMonth.AddMonths(1);
					status.EndOperation();
				}

				foreach (IAppearance appearance in cellColors.Keys) {
					Excel.Range cells = cellColors[appearance];
					cells.Font.Color = ColorTranslator.ToOle(appearance.ForeColor);
					cells.Interior.Color = ColorTranslator.ToOle(appearance.BackgroundColor);
					// Borders are set only for a visible border color, and only when the range is
					// not already continuous with that color; errors while setting borders are
					// swallowed so the other appearances still get colored.
					if (appearance.BorderColor.A != 0) {
						var color = ColorTranslator.ToOle(appearance.BorderColor);
						try {
							if (cells.Borders.Color != color || cells.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString()) {
								cells.FormatConditions.Delete();
								cells.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
								cells.Borders.Color = color;
							}
						}
						catch { }
					}
				}

				// The legend is built from every item that was processed, and the mini calendar is
				// anchored on the start month.
				ExcelUtils.InsertLegend(names, workbook, processedItems);
				ExcelUtils.InsertMiniMonthCalendar(names, workbook, reqStart);

				ExcelUtils.FitToPage(newSheet);
			}
			catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}

		/// <summary>
		/// Fills one month's grid. It steps back to the chosen first day of the week, derives the
		/// date block size from the EndMonth range, writes the weekday initials and the dates, and
		/// for in-month days records item cells, hover comments and list entries.
		/// </summary>
		private void PopulateMonth(Excel.Worksheet ws, DateTime date, Excel.Range monthNameCell, Excel.Range monthStartCell, Excel.Range monthEndCell, ICalendarCollection calendars, List<IScheduleItem> processedItems, DayOfWeek firstDayOfWeek, Dictionary<IAppearance, Excel.Range> cellColors, List<ListItem> availableListCells) {
			var dt = date.Date;
			// If the month starts on a Wednesday and the week starts on Sunday, dt steps back
			// three days, so the first blocks show the last days of the previous month.
			while (dt.DayOfWeek != firstDayOfWeek) {
				dt = dt.AddDays(-1);
			}
			var aligned = dt;

			int mHeight = 1, mWidth = 1, x = monthNameCell.Column;
			// Value is a 2-D array only when EndMonth covers several cells; Excel's arrays are
			// 1-based, so a 3-row by 2-column block gives mHeight 3 and mWidth 2, and the header
			// starts one column to the right of the title.
			if (monthEndCell.Value as object[,] != null) {
				mHeight = ((object[,])monthEndCell.Value).GetUpperBound(0);
				mWidth = ((object[,])monthEndCell.Value).GetUpperBound(1);

				x = monthNameCell.Column + 1;
			}
			var y = monthNameCell.Row + 1;
			// Writes the first letter of each localized day name on the row under the month title,
			// moving one block width per day.
			for (var i = 0; i < 7; i++) {
				((Excel.Range)ws.Cells[y, x]).Value = aligned.ToString("dddd").Substring(0, 1);
				aligned = aligned.AddDays(1);
				x += mWidth;
			}
			// The month title receives the full date value, so the cell's own number format
			// decides how the month is displayed.
			monthNameCell.Value = date;

			// Write each day
			aligned = dt;
			var isMonthFirst = true;
			var test31 = new DateTime(2020, 1, 31);
			// Formats a day-31 date with the culture's short pattern: when the first separated
			// number is 31, list dates are written day first.
			var date31 = test31.ToString("d");
			// Formats with no '/' or '.' separator keep isMonthFirst true, which means month-first
			// list dates.
			if (date31.Contains("/") || date31.Contains(".")) {
				var dateSplit = date31.Split('/', '.');
				var dayTest31 = 0;
				if (dateSplit.Length > 0 && int.TryParse(dateSplit[0], out dayTest31) && dayTest31 == 31) {
					isMonthFirst = false;
				}
			}
			// Blocks step by mHeight rows and mWidth columns, starting from the title's column: a
			// title in column 2, end column 14 and width 2 give x = 2, 4, …, 14, which is seven
			// blocks.
			for (y = monthStartCell.Row; y < monthEndCell.Row + mHeight; y += mHeight) {
				x = monthNameCell.Column;
				for (x = monthNameCell.Column; x < monthEndCell.Column + mWidth; x += mWidth) {
					Excel.Range currentCell = null;
					// In blocks wider than one column the date goes into the second column,
					// leaving column x for item cells.
					if (mWidth > 1) {
						currentCell = ws.Cells[y, x + 1] as Excel.Range;
					}
					else {
						currentCell = ws.Cells[y, x] as Excel.Range;
					}
					currentCell.Value = aligned;
					// Leading and trailing days from neighbouring months show only their date,
					// with no items, comment or list entry.
					if (aligned.Month == date.Month) {
						DateInfo dateInfo = null;
						// Queries from midnight up to one second before the next midnight, so an
						// item starting exactly at the next midnight is not included.
						var items = calendars.GetItemsInRange(aligned, aligned.AddDays(1).AddSeconds(-1), true, true, true, false);
						for (var index = 0; index < items.Count; index++) {
							Excel.Range calCell = ws.Cells[y + index, x] as Excel.Range;
							IScheduleItem item = items[index];
							ScheduleItemCell itemCell = new ScheduleItemCell();
							itemCell.Initialize(item, _timeFormat, true, true, true, false, false, false, false);
							// Only items that fit within the block height add their row's cell to
							// the appearance ranges; every item, including overflow, still feeds
							// the day's comment.
							if (index < mHeight) {
								if (dateInfo == null) {
									dateInfo = new DateInfo(calCell, itemCell);
								}
								else {
									dateInfo.Items.Add(itemCell);
								}
								if (cellColors.ContainsKey(itemCell.Appearance)) {
									cellColors[itemCell.Appearance] = ws.Application.Union(cellColors[itemCell.Appearance], calCell);
								}
								else {
									cellColors.Add(itemCell.Appearance, calCell);
								}
							}
							else {
								if (dateInfo == null) {
									dateInfo = new DateInfo(calCell, itemCell);
								}
								dateInfo.Items.Add(itemCell);
							}

							// The first time an item is seen it takes the next free list row; once
							// the rows run out, items are still marked processed but are not
							// listed.
							if (!processedItems.Contains(item)) {
								processedItems.Add(item);
								var listCell = availableListCells.FirstOrDefault();
								if (listCell != null) {
									availableListCells.RemoveAt(0);
									Excel.Range dateCell = ws.Cells[listCell.Row, listCell.DateColumn] as Excel.Range;
									Excel.Range titleCell = ws.Cells[listCell.Row, listCell.TitleColumn] as Excel.Range;
									Excel.Range colorCell = null;
									if (listCell.ColorColumn > 0) {
										colorCell = ws.Cells[listCell.Row, listCell.ColorColumn] as Excel.Range;
									}
									// A single-day item shows one date; a multi-day item shows a
									// range, such as 3/3-3/5 month first or 3/3-5/3 day first.
									if (item.StartDateTime.Date == item.EndDateTime.Date) {
										if (isMonthFirst) {
											dateCell.Value = item.StartDateTime.ToString("M/d");
										}
										else {
											dateCell.Value = item.StartDateTime.ToString("d/M");
										}
									}
									else {
										if (isMonthFirst) {
											dateCell.Value = string.Format("{0:M/d}-{1:M/d}", item.StartDateTime, item.EndDateTime);
										}
										else {
											dateCell.Value = string.Format("{0:d/M}-{1:d/M}", item.StartDateTime, item.EndDateTime);
										}
									}
									if (colorCell != null) {
										colorCell.Interior.Color = ColorTranslator.ToOle(itemCell.Appearance.BackgroundColor);
										// Unlike the grid ranges, the list color cell also gets a
										// border weight derived from the appearance's thickness.
										if (itemCell.Appearance.BorderColor.A != 0) {
											var color = ColorTranslator.ToOle(itemCell.Appearance.BorderColor);
											try {
												if (colorCell.Borders.Color != color || colorCell.Borders.LineStyle.ToString() != Excel.XlLineStyle.xlContinuous.ToString()) {
													colorCell.FormatConditions.Delete();
													colorCell.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
													colorCell.Borders.Color = color;
													colorCell.Borders.Weight = ExcelUtils.ConvertToBorderWeight(itemCell.Appearance.BorderThickness);
												}
											}
											catch { }
										}
									}
									titleCell.Value = itemCell.Text;
								}
							}

						}
						// Joins the non-empty item texts with newlines; existing comments are
						// cleared first because Excel's AddComment fails on a cell that already
						// has one.
						if (dateInfo != null) {
							string comment = "";
							foreach (ScheduleItemCell item in dateInfo.Items) {
								if (!string.IsNullOrEmpty(item.Text)) {
									comment += item.Text + "\n";
								}
							}
							comment = comment.Trim();
							currentCell.ClearComments();
							Excel.Comment xlComment = currentCell.AddComment(comment);
							xlComment.Shape.TextFrame.AutoSize = true;
							// Caps the autosized comment width at 400 points while keeping its
							// area: an 800 by 20 box becomes 400 by 40.
							if (xlComment.Shape.Width > 400) {
								var area = xlComment.Shape.Width * xlComment.Shape.Height;
								xlComment.Shape.Width = 400;
								xlComment.Shape.Height = area / 400;
							}
						}
					}
					aligned = aligned.AddDays(1);
				}
			}
		}
		/// <summary>
		/// Holds the schedule item cells for one day so their texts can be joined into the date's
		/// comment; the two-argument constructor creates the list with the first item, while the
		/// parameterless one leaves Items null.
		/// </summary>
		private class DateInfo {
			public Excel.Range Cell;
			public List<ScheduleItemCell> Items;

			public DateInfo() {
			}

			public DateInfo(Excel.Range cell, ScheduleItemCell item) {
				Cell = cell;
				Items = new List<ScheduleItemCell>();
				Items.Add(item);
			}
		}

		/// <summary>
		/// One free list row, with its date, color and title columns; ColorColumn is -1 when the
		/// group has no color column, and PopulateMonth then skips coloring.
		/// </summary>
		private class ListItem {
			public ListItem(int row, int dateColumn, int colorColumm, int titleColumn) {
				Row = row;
				DateColumn = dateColumn;
				ColorColumn = colorColumm;
				TitleColumn = titleColumn;
			}
			public int ColorColumn { get; }

			public int DateColumn { get; }
			public int Row { get; }
			public int TitleColumn { get; }
		}
	}
}
