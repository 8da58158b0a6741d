/*
 * Concrete template option types, each fixing the value type that its constructor gives
 * TemplateOptionBase as the default and copies into Value, along with the label, dependency and
 * persistence settings. Most keep the base reset and default test. The date-range and timeslot
 * options decide IsDefault by Equals, and the timeslot option gives Value its own copy of the
 * default. The start-of-week option derives its default from today and the current culture.
 */
using System;

namespace Pribedex.PrintableCal.Common {
    public class TemplateOptionDateRange : TemplateOptionBase {
        public TemplateOptionDateRange(string label, DateRangeOptionData defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }

        public override bool IsDefault {
            // Decided by DefaultValue.Equals(Value), so the result follows whatever equality
            // DateRangeOptionData defines.
            get { return DefaultValue.Equals(Value); }
        }
    }

    public class TemplateOptionImageSelector : TemplateOptionBase {
        /// <summary>
        /// The base default is always an empty string, whatever initial value is given, and the
        /// option is always persistent.
        /// </summary>
        public TemplateOptionImageSelector(string label, string value = "") :
            base("") {
            Label = label;
            Value = value;
            IsPersistent = true;
        }
    }

    public class TemplateOptionMonthAndYear : TemplateOptionBase {
        public TemplateOptionMonthAndYear(string label, DateTime defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
    }

    public class TemplateOptionNumericEditor : TemplateOptionBase {
        /// <summary>
        /// MinValue, MaxValue and SpinIncrement are only stored here, and the constructor checks
        /// none of them against defaultValue.
        /// </summary>
        public TemplateOptionNumericEditor(string label, int defaultValue, int minValue, int maxValue, int spinIncrement, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            Value = defaultValue;
            MinValue = minValue;
            MaxValue = maxValue;
            SpinIncrement = spinIncrement;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
        public int MaxValue { get; set; }
        public int MinValue { get; set; }
        public int SpinIncrement { get; set; }
    }

    public class TemplateOptionStartWeekDate : TemplateOptionDate {
        public TemplateOptionStartWeekDate(string label, string dependencyLabel = "", object dependencyValue = null) :
            base(label, DateTime.Today, true, dependencyLabel, dependencyValue) {
            var day = DateTime.Today;
            var format = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            // Steps back one day at a time until the weekday matches the culture's first day of
            // the week. A Wednesday with Sunday first moves back three days, and a day that
            // already matches stays.
            if (format != null) {
                while (day.DayOfWeek != format.FirstDayOfWeek)
                    day = day.AddDays(-1);
            }
            DefaultValue = day;
            Value = day;
        }

        /// <summary>
        /// A non-persistent option resets to today itself, not to the start of the week computed as
        /// its default.
        /// </summary>
        public override void ResetValue() {
            if (IsPersistent == false)
                Value = DateTime.Today;
            else
                base.ResetValue();
        }
    }

    public class TemplateOptionTextEditor : TemplateOptionBase {
        public TemplateOptionTextEditor(string label, string defaultValue = "", bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
    }

    public class TemplateOptionTimeFormat : TemplateOptionBase {
        public TemplateOptionTimeFormat(string label, TimeFormat defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            Value = defaultValue;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
    }

    public class TemplateOptionTimeslots : TemplateOptionBase {
        public TemplateOptionTimeslots(string label, TimeslotOptionData defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue) {
            Label = label;
            // Value gets a fresh TimeslotOptionData built from the default's fields while the base
            // keeps the passed object, so edits to Value's fields leave the default intact.
            Value = new TimeslotOptionData(defaultValue.FirstTimeslot, defaultValue.LastTimeslot, defaultValue.TimeslotLength);
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }
        public TemplateOptionTimeslots(string label, TimeSpan defaultFirstTimeslot, TimeSpan defaultLastTimeslot, TimeSpan defaultTimeslotLength, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(new TimeslotOptionData(defaultFirstTimeslot, defaultLastTimeslot, defaultTimeslotLength)) {
            Label = label;
            Value = new TimeslotOptionData(defaultFirstTimeslot, defaultLastTimeslot, defaultTimeslotLength);
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }

        /// <summary>
        /// True when first, last and length all match, using TimeslotOptionData.Equals, where a
        /// zero last slot reads as 23:59:59.
        /// </summary>
        public override bool IsDefault {
            get { return DefaultValue.Equals(Value); }
        }

        public override void ResetValue() {
            // Copies the default's fields instead of assigning the default itself, so the two
            // objects stay separate.
            var val = (TimeslotOptionData)DefaultValue;
            Value = new TimeslotOptionData(val.FirstTimeslot, val.LastTimeslot, val.TimeslotLength);
        }
    }

    public class TemplateOptionYear : TemplateOptionComboBox {
        public TemplateOptionYear(string label, int defaultValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(label, defaultValue, DateTime.Today.Year - 100, DateTime.Today.Year + 100, isPersistent, dependencyLabel, dependencyValue) { }
    }
}
