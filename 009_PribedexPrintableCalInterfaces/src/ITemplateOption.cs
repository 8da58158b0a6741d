namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// An abstraction layer for an option configured by the user within the
    /// template.
    /// </summary>
    public interface ITemplateOption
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
        /// Gets the option's default value.
        /// </summary>
        object DefaultValue { get; }

        /// <summary>
        /// Gets or sets a value indicating if the option should be persisted
        /// (saved) between usages.
        /// </summary>
        bool IsPersistent { get; set; }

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

        /// <summary>
        /// Gets a value indicating whether this instance is default.
        /// </summary>
        bool IsDefault { get; }

        /// <summary>
        /// Changes the Value property to one that indicates it has not been
        /// configured yet.
        /// </summary>
        void ResetValue();
    }
}
