/*
 * Plain holders that pair a schedule item with its grid position and size. Only TimeslotItemInfo
 * adds behavior: a ToString that renders its rows and columns as an Excel-style range such as
 * 'B3:D7', followed by a tab and the item's text.
 */
using System;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common {
    public class TimeSlotItemWithSidebar {
        public IScheduleItem Item { get; set; }
        public int StartColumn { get; set; }
        public int StartRow { get; set; }
        public int TextWidth { get; set; }
        public int TextHeight { get; set; }
        public int SidebarHeight { get; set; }

        public TimeSlotItemWithSidebar(IScheduleItem item) {
            Item = item;
        }
    }

    public class TimeSlotItem {
        public IScheduleItem Item { get; set; }
        public int StartColumn { get; set; }
        public int StartRow { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public TimeSlotItem(IScheduleItem item) {
            Item = item;
            Width = 0;
            StartColumn = 0;
        }
    }

    public class TimeslotItemInfo {
        public IScheduleItem Item { get; set; }
        public int FirstRow { get; set; }
        public int LastRow { get; set; }
        public int FirstCol { get; set; }
        public int LastCol { get; set; }

        public override string ToString() {
            return String.Format("{0}{1}:{2}{3}\t{4}", GetExcelColumnName(FirstCol), FirstRow, GetExcelColumnName(LastCol), LastRow, Item.ToString());
        }
        
        /// <summary>
        /// Converts a 1-based column number to letters in base 26 with no zero digit. For 28, the
        /// remainder 1 gives 'B' and the quotient 1 then gives 'A', so the result is 'AB'. Zero or
        /// a negative number returns an empty string.
        /// </summary>
        private string GetExcelColumnName(int columnNumber) {
            int dividend = columnNumber;
            String columnName = String.Empty;
            while (dividend > 0) {
                int modulo = ((dividend - 1) % 26);
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = ((dividend - modulo) / 26);
            }

            return columnName;
        }
    }
}
