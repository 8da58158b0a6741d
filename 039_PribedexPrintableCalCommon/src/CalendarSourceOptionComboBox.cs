#region Usings

#endregion

namespace Pribedex.PrintableCal.Common
{
    #region Usings

    using System.Collections.Generic;

    using Pribedex.PrintableCal.Interfaces;

    #endregion

    /// <summary>
    /// The calendar source option combo box.
    /// </summary>
    public class CalendarSourceOptionComboBox : CalendarSourceOptionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarSourceOptionComboBox"/> class.
        /// </summary>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="defaultValue">
        /// The default Value.
        /// </param>
        /// <param name="allowedValues">
        /// The allowed values.
        /// </param>
        /// <param name="dependencyLabel">
        /// The dependency Label.
        /// </param>
        /// <param name="dependencyValue">
        /// The dependency Value.
        /// </param>
        public CalendarSourceOptionComboBox(string label, object defaultValue, object[] allowedValues, string dependencyLabel = "", object dependencyValue = null)
        {
            // Allowed values are copied from the array, so a null array throws here.
            Label = label;
            Value = defaultValue;
            AllowedValues = new List<object>(allowedValues);
            IsNumeric = false;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarSourceOptionComboBox"/> class.
        /// </summary>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <param name="minValue">
        /// The min Value.
        /// </param>
        /// <param name="maxValue">
        /// The max Value.
        /// </param>
        /// <param name="dependencyLabel">
        /// The dependency Label.
        /// </param>
        /// <param name="dependencyValue">
        /// The dependency Value.
        /// </param>
        public CalendarSourceOptionComboBox(string label, int defaultValue, int minValue, int maxValue, string dependencyLabel = "", object dependencyValue = null)
        {
            // Fills every integer from minValue to maxValue inclusive, e.g. 1..5 gives five
            // entries; if min exceeds max the list stays empty.
            Label = label;
            Value = defaultValue;
            AllowedValues = new List<object>();
            IsNumeric = true;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;

            // If maxValue is int.MaxValue, i overflows after the last add and the loop never ends.
            for (var i = minValue; i <= maxValue; i++)
            {
                AllowedValues.Add(i);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarSourceOptionComboBox"/> class.
        /// </summary>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <param name="minValue">
        /// The min Value.
        /// </param>
        /// <param name="maxValue">
        /// The max Value.
        /// </param>
        /// <param name="increment">
        /// The increment.
        /// </param>
        /// <param name="dependencyLabel">
        /// The dependency Label.
        /// </param>
        /// <param name="dependencyValue">
        /// The dependency Value.
        /// </param>
        public CalendarSourceOptionComboBox(string label, int defaultValue, int minValue, int maxValue, int increment, string dependencyLabel = "", object dependencyValue = null)
        {
            // Steps from minValue by increment and stops at the last value not above maxValue,
            // e.g. 0..10 by 3 gives 0,3,6,9.
            Label = label;
            Value = defaultValue;
            AllowedValues = new List<object>();
            IsNumeric = true;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;

            // An increment of zero or less never advances past maxValue, so the loop does not end.
            for (var i = minValue; i <= maxValue; i += increment)
            {
                AllowedValues.Add(i);
            }
        }

        /// <summary>
        /// Gets or sets the allowed values.
        /// </summary>
        public List<object> AllowedValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is numeric.
        /// </summary>
        public bool IsNumeric { get; set; }
    }
}
