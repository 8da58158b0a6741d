namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Enumerates the different results that a validation can result in.
    /// </summary>
    public enum ValidationResultType
    {
        /// <summary>
        /// The result passes the rule.
        /// </summary>
        Passed,

        /// <summary>
        /// The result may not pass the rule.
        /// </summary>
        Warning,

        /// <summary>
        /// The result violates the rule and must be resolved in order to resolve
        /// the validation error.
        /// </summary>
        Error,

        /// <summary>
        /// The result is for information only: an optional part of the template is absent.
        /// </summary>
        Informational
    }
}
