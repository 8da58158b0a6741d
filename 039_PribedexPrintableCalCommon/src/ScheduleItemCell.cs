using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// The text a template writes into a cell for one schedule item. Text marks bold parts with
    /// &lt;b&gt;...&lt;/b&gt;, which ExcelUtils.FormatCellText turns into bold characters.
    /// </summary>
    public class ScheduleItemCell
    {
        /// <summary>
        /// When set, the title of an occurrence of a recurring item ends with its number, e.g.
        /// "Class (3)".
        /// </summary>
        public static bool ShowOccurrenceNumber { get; set; }

        public IAppearance Appearance { get; private set; }

        public bool IsAllDay { get; private set; }

        /// <summary>
        /// True when the item starts and ends on different dates.
        /// </summary>
        public bool IsMultiday { get; private set; }

        public string Text { get; private set; } = "";

        /// <summary>
        /// The item's title, times, location and description as plain text; empty unless tooltips
        /// are shown.
        /// </summary>
        public string Tooltip { get; private set; } = "";

        /// <summary>
        /// Builds Text as "[start[ - end]] [prefix ]title[ (location)]" plus the description on a
        /// line of its own. Times are left out for all-day items. A separate-line option puts the
        /// time (or the location) on a line of its own instead of on the title's line.
        /// </summary>
        public void Initialize(IScheduleItem item, TimeFormat timeFormat, bool showStartTime, bool showEndTime,
            bool showLocation, bool showDescription, bool showTooltips, bool showTimeOnSeparateLine,
            bool showLocationOnSeparateLine, bool boldTimeText = false, bool boldTitleText = false)
        {
            IsAllDay = item.IsAllDay;
            IsMultiday = item.StartDateTime.Date != item.EndDateTime.Date;
            Appearance = item.Appearance ?? item.Owner?.ItemAppearance;

            var times = new List<string>();
            if (!item.IsAllDay && showStartTime)
                times.Add(CalendarUtils.GetTimeString(timeFormat, item.StartDateTime));
            if (!item.IsAllDay && showEndTime)
                times.Add(CalendarUtils.GetTimeString(timeFormat, item.EndDateTime));
            string time = string.Join(" - ", times);

            string title = item.Title ?? "";
            string prefix = item.Owner?.ItemPrefix;
            if (!string.IsNullOrEmpty(prefix))
                title = prefix + " " + title;
            if (ShowOccurrenceNumber && item.OccurrenceNumber.HasValue)
                title += " (" + item.OccurrenceNumber.Value + ")";

            string text = boldTitleText ? "<b>" + title + "</b>" : title;
            if (time.Length > 0)
                text = (boldTimeText ? "<b>" + time + "</b>" : time) + (showTimeOnSeparateLine ? "\n" : " ") + text;
            if (showLocation && !string.IsNullOrEmpty(item.Location))
                text += showLocationOnSeparateLine ? "\n" + item.Location : " (" + item.Location + ")";
            if (showDescription && !string.IsNullOrEmpty(item.Description))
                text += "\n" + item.Description;
            Text = text;

            Tooltip = "";
            if (showTooltips)
            {
                string tooltip = title;
                if (!item.IsAllDay)
                    tooltip += "\n" + CalendarUtils.GetTimeString(timeFormat, item.StartDateTime) + " - " + CalendarUtils.GetTimeString(timeFormat, item.EndDateTime);
                if (!string.IsNullOrEmpty(item.Location))
                    tooltip += "\n" + item.Location;
                if (!string.IsNullOrEmpty(item.Description))
                    tooltip += "\n" + item.Description;
                Tooltip = tooltip;
            }
        }
    }
}
