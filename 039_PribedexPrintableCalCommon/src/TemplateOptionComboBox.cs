using System.Collections.Generic;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// An option chosen from a list: the given values, or the whole numbers from a minimum to a
    /// maximum (IsNumeric), stepping by an increment.
    /// </summary>
    public class TemplateOptionComboBox : TemplateOptionBase
    {
        /// <summary>
        /// AllowedValues is a copy of the array, so later changes to the caller's array don't reach
        /// the list.
        /// </summary>
        public TemplateOptionComboBox(string label, object defaultValue, object[] allowedValues, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue)
        {
            Label = label;
            Value = defaultValue;
            AllowedValues = new List<object>(allowedValues);
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;
        }

        /// <summary>
        /// With params, ("Size", "Small", "Small", "Large") makes a persistent option with two
        /// values and no dependency.
        /// </summary>
        public TemplateOptionComboBox(string label, object defaultValue, params object[] allowedValues) :
            this(label, defaultValue, allowedValues, true) { }

        public TemplateOptionComboBox(string label, int defaultValue, int minValue, int maxValue, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            this(label, defaultValue, minValue, maxValue, 1, isPersistent, dependencyLabel, dependencyValue) { }

        /// <summary>
        /// Values run from minValue up to maxValue inclusive; maxValue is listed only if a step
        /// lands on it: 0 to 10 by 3 gives 0, 3, 6, 9. The default is not checked against the list.
        /// </summary>
        public TemplateOptionComboBox(string label, int defaultValue, int minValue, int maxValue, int increment, bool isPersistent = true, string dependencyLabel = "", object dependencyValue = null) :
            base(defaultValue)
        {
            Label = label;
            Value = defaultValue;
            AllowedValues = new List<object>();
            IsNumeric = true;
            DependencyLabel = dependencyLabel;
            DependencyValue = dependencyValue;
            IsPersistent = isPersistent;

            for (var i = minValue; i <= maxValue; i += increment)
            {
                AllowedValues.Add(i);
            }
        }

        public List<object> AllowedValues { get; set; }

        public bool IsNumeric { get; set; }
    }
}
