/*
 * Collects schedule item cells under one Excel cell.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace Pribedex.PrintableCal.Common
{
    public class MoreItemInfo
    {
        public Range Cell;
        public List<ScheduleItemCell> Items;

        public MoreItemInfo()
        {
        }

        /// <summary>
        /// Starts the list with the given item. The parameterless constructor leaves Cell and Items
        /// null.
        /// </summary>
        public MoreItemInfo(Range cell, ScheduleItemCell item)
        {
            Cell = cell;
            Items = new List<ScheduleItemCell>();
            Items.Add(item);
        }

    }
}
