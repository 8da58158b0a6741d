namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Full abstraction of an option for a calendar source.
    /// </summary>
    public interface ICalendarSourceOption
    {
        /// <summary>
        /// Gets or sets the label for the option.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the option's value.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Gets or sets the dependency label for the option—i.e. the label
        /// to which the option references to determine when it should be shown.
        /// </summary>
        string DependencyLabel { get; set; }

        /// <summary>
        /// Gets or sets the dependency value for the option—i.e. the value
        /// the dependency must meet for the option to be shown.
        /// </summary>
        object DependencyValue { get; set; }
    }
}
