/*
 * Fills Excel content through interop: a short label for a date range, and a task list written
 * down two columns of a worksheet. PopulateTaskList filters task items and writes due text and
 * title one row at a time from the title cell. Near the last row it switches to collecting the
 * rest into a '+N more' cell whose cell comment lists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Excel;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common {
    public static class TemplateUtilities {
        /// <summary>
        /// Drops repeated parts. Within one month, 3 and 9 March give 'March 3-9, ' plus the year.
        /// Across months of one year, only the end shows the year, and otherwise both dates carry
        /// it. Month names follow the current culture.
        /// </summary>
        public static string GetDateRangeText(DateTime startDate, DateTime endDate) {
            string dateRange = "";
            if (startDate.Year == endDate.Year) {
                if (startDate.Month == endDate.Month) {
                    dateRange = startDate.ToString("MMMM d") + "-" + endDate.ToString("d, yyyy");
                } else {
                    dateRange = startDate.ToString("MMMM d") + " - " + endDate.ToString("MMMM d, yyyy");
                }
            } else {
                dateRange = startDate.ToString("MMMM d, yyyy") + " - " + endDate.ToString("MMMM d, yyyy");
            }
            return dateRange;
        }

        public static void PopulateTaskList(Worksheet ws, DateTime startDate, DateTime endDate, bool showCompletedTasks, bool showOverdueTasks, bool showTasksThatHaveNoDueDate, Range taskListDueRow1, Range taskListTitleRow1, Range taskListLastRow1, List<IScheduleItem> items) {
            // Place items onto calendar
            int iTaskListRow = taskListTitleRow1.Row;
            int iTaskListDueCol = taskListDueRow1.Column;
            int iTaskListTitleCol = taskListTitleRow1.Column;
            // Without an explicit last-row cell, the limit is one row above the last row of the
            // sheet's used range.
            int iTaskListLastRow = taskListLastRow1 != null ? taskListLastRow1.Row : (ws.UsedRange.Row + ws.UsedRange.Rows.Count - 2);
            var taskItems = items.Where(x => {
                if (x.ItemType != ScheduleItemType.Task)
                    return false;
                return true;
            }).ToList();
            StringBuilder sbMoreItems = null;
            int moreItemsCount = 0;
            for (int k = 0; k < taskItems.Count; ++k) {
                IScheduleItem item = taskItems[k];
                bool addTask = true;
                // Filters in order. A completed task is dropped unless completed tasks are shown.
                // A dated task whose span misses startDate midnight through 23:59:59 on endDate
                // (86399 seconds) is dropped unless showOverdueTasks is set. An undated task,
                // marked by DateTime.MinValue, is dropped unless showTasksThatHaveNoDueDate is
                // set.
                if (item.IsCompleted && !showCompletedTasks)
                    addTask = false;
                else if (item.EndDateTime != DateTime.MinValue &&
                         !CalendarUtils.TimeRangesIntersect(item.StartDateTime, item.EndDateTime, startDate.Date, endDate.Date.AddSeconds(86399)) &&
                         !showOverdueTasks) {
                    addTask = false;
                } else if (showTasksThatHaveNoDueDate == false && item.EndDateTime == DateTime.MinValue) {
                    addTask = false; // No due date
                }
                if (addTask) {
                    // Once collection has begun, each later task that passes the filters goes only
                    // into the comment text and the count.
                    if (sbMoreItems != null) {
                        // Add this item to the 'more items' comment
                        string due = "";
                        if (item.IsCompleted)
                            due = "Completed";
                        else if (item.EndDateTime != DateTime.MinValue)
                            due = item.EndDateTime.ToShortDateString();
                        sbMoreItems.AppendLine(due + " " + item.Title);
                        ++moreItemsCount;
                    } else {
                        Range rngDue = ws.Cells[iTaskListRow, iTaskListDueCol];
                        Range rngTitle = ws.Cells[iTaskListRow, iTaskListTitleCol];
                        if (item.IsCompleted) {
                            rngDue.Value = "Completed";
                        } else if (item.EndDateTime != DateTime.MinValue) {
                            rngDue.Value = item.EndDateTime;
                        } else {
                            rngDue.Value = "";
                        }
                        rngTitle.Value = item.Title;
                        ++iTaskListRow;
                        // Collection starts when the row reaches the limit with more than one
                        // unfiltered task left, and with exactly one left it is written on the
                        // next row. For example, 10 tasks reaching the limit at k = 5 leave 4, so
                        // tasks 7 to 10 are collected.
                        if (iTaskListRow >= iTaskListLastRow && (taskItems.Count - k - 1) > 1) {
                            sbMoreItems = new StringBuilder();
                        }
                    }
                }
            }

            if (sbMoreItems != null) {
                Range rngMoreItems = ws.Cells[iTaskListRow, iTaskListTitleCol];
                // The leading apostrophe makes Excel keep '+N more' as text.
                rngMoreItems.Value = string.Format("'+{0} more", moreItemsCount);
                // Excel's AddComment fails on a cell that already has a comment, so any earlier
                // one is removed first.
                rngMoreItems.ClearComments();
                Comment comment = rngMoreItems.AddComment(sbMoreItems.ToString().Trim());
                comment.Shape.TextFrame.AutoSize = true;
                // Caps the width at 400 points while keeping about the same area, plus 10 points
                // of height, so a 600 by 50 comment becomes 400 by 85.
                if (comment.Shape.Width > 400) {
                    float surfaceArea = comment.Shape.Width * comment.Shape.Height;
                    comment.Shape.Width = 400;
                    comment.Shape.Height = (surfaceArea / 400) + 10;
                }
            }
        }
    }
}
