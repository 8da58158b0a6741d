/*
 * Compares schedule items by content, so that Distinct or a HashSet can find items that are
 * duplicates.
 */
using System.Collections.Generic;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Data {
	public class DistintItemComparer : IEqualityComparer<IScheduleItem> {
		public bool Equals(IScheduleItem x, IScheduleItem y) {
			// This covers the same instance and also two nulls.
			if (ReferenceEquals(x, y)) {
				return true;
			}

			if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) {
				return false;
			}

			// Owner must be the very same object, not merely an equal one.
			return x.Title == y.Title &&
				   x.StartDateTime == y.StartDateTime &&
				   x.EndDateTime == y.EndDateTime &&
				   x.IsAllDay == y.IsAllDay &&
				   x.IsRecurring == y.IsRecurring &&
				   x.IsCompleted == y.IsCompleted &&
				   x.ItemType == y.ItemType &&
				   x.Location == y.Location &&
				   ReferenceEquals(x.Owner, y.Owner) &&
				   x.Description == y.Description;
		}

		public int GetHashCode(IScheduleItem obj) {
			// Owner is hashed by its calendar name, which matches Equals because reference-equal
			// owners have the same name; null fields contribute zero to the XOR.
			return ((obj.Title?.GetHashCode() ?? 0) ^
					obj.StartDateTime.GetHashCode() ^
					obj.EndDateTime.GetHashCode() ^
					obj.IsAllDay.GetHashCode() ^
					obj.IsRecurring.GetHashCode() ^
					obj.IsCompleted.GetHashCode() ^
					obj.ItemType.GetHashCode() ^
					(obj.Location?.GetHashCode() ?? 0) ^
					(obj.Owner?.CalendarName?.GetHashCode() ?? 0) ^
					(obj.Description?.GetHashCode() ?? 0));
		}
	}
}
