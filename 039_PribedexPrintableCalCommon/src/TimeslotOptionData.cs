/*
 * Holds a day's first timeslot, last timeslot and slot length, defaulting to 7:00, 19:00 and 15
 * minutes, with binary-serialization support and content equality. A zero last timeslot stands for
 * the end of the day and is reported as 23:59:59 wherever it is read, including by Equals and
 * GetObjectData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pribedex.PrintableCal.Common {
    [Serializable()]
    public class TimeslotOptionData : ISerializable, IEqualityComparer<TimeslotOptionData> {
        public TimeslotOptionData() {
            FirstTimeslot = new TimeSpan(7, 0, 0);
            LastTimeslot = new TimeSpan(19, 0, 0);
            TimeslotLength = new TimeSpan(0, 15, 0);
        }

        public TimeslotOptionData(TimeSpan first, TimeSpan last, TimeSpan length) {
            this.FirstTimeslot = first;
            this.LastTimeslot = last;
            this.TimeslotLength = length;
        }

        /// <summary>
        /// Reads the same three names that GetObjectData writes, and a missing name makes GetValue
        /// throw.
        /// </summary>
        public TimeslotOptionData(SerializationInfo info, StreamingContext context) {
            FirstTimeslot = (TimeSpan)info.GetValue("FirstTimeslot", typeof(TimeSpan));
            LastTimeslot = (TimeSpan)info.GetValue("LastTimeslot", typeof(TimeSpan));
            TimeslotLength = (TimeSpan)info.GetValue("TimeslotLength", typeof(TimeSpan));
        }

        public TimeSpan FirstTimeslot { get; set; }

        private TimeSpan _lastTimeslot;
        public TimeSpan LastTimeslot {
            get {
                // Only an exact zero is replaced, and the field itself keeps the zero.
                if (_lastTimeslot.TotalMinutes == 0)
                    return new TimeSpan(23, 59, 59);
                return _lastTimeslot;
            }
            set { _lastTimeslot = value; }
        }

        public TimeSpan TimeslotLength { get; set; }

        public override bool Equals(object obj) {
            return Equals(this, obj as TimeslotOptionData);
        }

        /// <summary>
        /// False when either side is null, so an instance never equals null. Otherwise all three
        /// spans must match.
        /// </summary>
        public bool Equals(TimeslotOptionData x, TimeslotOptionData y) {
            return x != null && y != null && (x.FirstTimeslot == y.FirstTimeslot && x.LastTimeslot == y.LastTimeslot && x.TimeslotLength == y.TimeslotLength);
        }

        public int GetHashCode(TimeslotOptionData obj) {
            return obj.GetHashCode();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            info.AddValue("FirstTimeslot", FirstTimeslot);
            info.AddValue("LastTimeslot", LastTimeslot);
            info.AddValue("TimeslotLength", TimeslotLength);
        }
    }
}
