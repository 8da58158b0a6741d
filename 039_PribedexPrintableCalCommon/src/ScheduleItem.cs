/*
 * Base type for a calendar entry that derived sources fill through protected setters and then
 * finish with two protected helpers. ResolveAllDayFlag reads the start and the raw stored end, so
 * both must be set before it runs. InitializeAppearance reads Categories and Owner, so categories
 * must be loaded first or the owner's appearance is chosen. EndDateTime reports a midnight end one
 * second earlier, a description is passed through a shared HTML-to-text converter when assigned,
 * and ordering is handed to ScheduleItemComparer.
 */
using System;
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common {
    public abstract class ScheduleItem : IScheduleItem, IComparable {
        /// <summary>
        /// Created on the first non-empty description and then shared by every instance.
        /// </summary>
        private static HtmlToText _converter;
        private string _description = "";
        private DateTime _endDateTime;

        protected ScheduleItem(ICalendarSource owner) {
            this.Owner = owner;
        }

        public IAppearance Appearance { get; set; }

        [Obsolete("Use the Appearance property instead.")]
        public IAppearance CustomAppearance { get; set; }

        public List<string> Categories { get; protected set; } = new List<string>();

        public string Description {
            get { return _description; }
            set {
                string text = value;
                // Null and empty both store an empty string, so the getter never returns null.
                if (!string.IsNullOrEmpty(text)) {
                    if (_converter == null)
                        _converter = new HtmlToText();
                    text = _converter.ConvertHtml(text);
                } else {
                    text = "";
                }
                _description = text;
            }
        }

        public DateTime EndDateTime {
            get {
                // A midnight end after the start means the item runs up to that midnight, so it is
                // reported as the last second of the day before. Start 00:00 on day 1 and end
                // 00:00 on day 2 give day 1 at 23:59:59. A midnight end equal to the start is
                // returned unchanged.
                if (_endDateTime.TimeOfDay.TotalMinutes == 0 && _endDateTime > this.StartDateTime)
                    return _endDateTime.AddSeconds(-1);
                return _endDateTime;
            }
            protected set { _endDateTime = value; }
        }

        public string ID { get; protected set; } = "";

        public bool IsAllDay { get; protected set; }

        public bool IsCompleted { get; set; } = false;

        public bool IsRecurring { get; set; } = false;

        public string Location { get; set; } = "";

        public IList<IMeetingAttendee> MeetingAttendees { get; } = new List<IMeetingAttendee>();

        public ScheduleItemType ItemType { get; set; }

        public int? OccurrenceNumber { get; set; }

        public ICalendarSource Owner { get; }

        public DateTime StartDateTime { get; protected set; }

        public string TimeZone { get; set; } = string.Empty;

        public string Title { get; set; } = "Untitled";

        /// <summary>
        /// An object that is not an IScheduleItem reaches the comparer as null.
        /// </summary>
        public virtual int CompareTo(object obj) {
            return ScheduleItemComparer.Compare(this, obj as IScheduleItem);
        }

        public override string ToString() {
            return Title;
        }

        /// <summary>
        /// Does anything only while Appearance is null. With categories, the first one that
        /// Categories.GetCategory resolves wins and its name is recorded as the source, and if none
        /// resolves Appearance stays null. With no categories, the owner's ItemAppearance is used.
        /// </summary>
        protected void InitializeAppearance() {
            if (Appearance == null) {
                if (Categories.Count > 0) {
                    foreach (string strCat in Categories) {
                        ICategory cat = Common.Categories.GetCategory(strCat);
                        if (cat != null) {
                            Appearance = cat.Appearance;
                            Appearance.Source = cat.Name;
                            return; // Use the first one found
                        }
                    }
                } else {
                    Appearance = this.Owner.ItemAppearance;
                    return;
                }
            }
        }

        protected void ResolveAllDayFlag() {
            // In case the all-day flag isn't on, let's see if the time is 12am, and the end time is also 12am.
            if (IsAllDay == false && _endDateTime > this.StartDateTime) {
                if (StartDateTime.TimeOfDay.TotalMinutes == 0) {
                    if (_endDateTime.TimeOfDay.TotalMinutes == 0) {
                        IsAllDay = true;
                        // The stored midnight end is moved back one second, matching what the
                        // getter returns.
                        EndDateTime = _endDateTime.AddSeconds(-1); // Times are different because we are utilizing the out-of-range day, convert so it stays within range
                    }
                }
            }
        }
    }
}
