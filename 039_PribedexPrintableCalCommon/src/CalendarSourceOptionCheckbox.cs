#region Usings

#endregion

namespace Pribedex.PrintableCal.Common
{
    #region Usings

    #endregion

    /// <summary>
    /// The calendar source option checkbox.
    /// </summary>
    public class CalendarSourceOptionCheckbox : CalendarSourceOptionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarSourceOptionCheckbox"/> class.
        /// </summary>
        /// <param name="label">
        /// The label.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <param name="dependencyLabel">
        /// The dependency label.
        /// </param>
        /// <param name="dependencyValue">
        /// The dependency value.
        /// </param>
        public CalendarSourceOptionCheckbox(string label, bool defaultValue, string dependencyLabel = "", object dependencyValue = null)
        {
            // Value holds the boxed bool, so readers must cast it back from object.
            this.Label = label;
            this.Value = defaultValue;
            this.DependencyLabel = dependencyLabel;
            this.DependencyValue = dependencyValue;
        }
    }
}
