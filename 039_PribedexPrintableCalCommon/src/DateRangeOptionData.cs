/*
 * Holds the start and end dates of a date-range option. It can be saved and restored through
 * ISerializable under the keys "StartDate" and "EndDate", and two ranges count as equal when both
 * dates match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pribedex.PrintableCal.Common
{
    [Serializable]
    public class DateRangeOptionData : ISerializable, IEqualityComparer<DateRangeOptionData>
    {
        public DateTime EndDate { get; set; }
        public DateTime StartDate { get; set; }

        /// <summary>
        /// The default range runs from today to 45 days later, both at midnight.
        /// </summary>
        public DateRangeOptionData()
        {
            StartDate = DateTime.Today;
            EndDate = DateTime.Today.AddDays(45);
        }

        public DateRangeOptionData(DateTime startDate, DateTime endDate)
        {
            StartDate = startDate;
            EndDate = endDate;
        }

        /// <summary>
        /// The deserialization constructor reads the same keys that GetObjectData writes, so
        /// renaming a key on one side breaks restoring saved data.
        /// </summary>
        public DateRangeOptionData(SerializationInfo info, StreamingContext context)
        {
            StartDate = (DateTime)info.GetValue("StartDate", typeof(DateTime));
            EndDate = (DateTime)info.GetValue("EndDate", typeof(DateTime));
        }

        public override bool Equals(object obj)
        {
            // An object that is not a DateRangeOptionData becomes null here, so the comparison
            // returns false.
            return Equals(this, obj as DateRangeOptionData);
        }

        public bool Equals(DateRangeOptionData x, DateRangeOptionData y)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (x == null || y == null)
                return ReferenceEquals(x, y);
            return x.StartDate == y.StartDate && x.EndDate == y.EndDate;
        }

        public int GetHashCode(DateRangeOptionData obj)
        {
            // Combines both dates, so equal ranges hash the same in hashed collections.
            unchecked
            {
                return (obj.StartDate.GetHashCode() * 397) ^ obj.EndDate.GetHashCode();
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("StartDate", StartDate);
            info.AddValue("EndDate", EndDate);
        }
    }
}
