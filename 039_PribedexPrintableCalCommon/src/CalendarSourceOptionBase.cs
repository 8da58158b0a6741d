#region Usings

#endregion

namespace Pribedex.PrintableCal.Common
{
    #region Usings


    using Pribedex.PrintableCal.Interfaces;

    #endregion

    /// <summary>
    /// The calendar source option base.
    /// </summary>
    public class CalendarSourceOptionBase : ICalendarSourceOption
    {
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the dependency label.
        /// </summary>
        public string DependencyLabel { get; set; }

        /// <summary>
        /// Gets or sets the dependency value.
        /// </summary>
        public object DependencyValue { get; set; }
    }
}
