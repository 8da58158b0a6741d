namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Stores validation result information.
    /// </summary>
    public struct ValidationResult
    {
        /// <summary>
        /// Gets a value indicating the type of result.
        /// </summary>
        public ValidationResultType Type;

        /// <summary>
        /// Gets a brief description of the validation result.
        /// </summary>
        public string Summary;

        /// <summary>
        /// Gets an explanation about why the validation result may be of importance.
        /// </summary>
        public string Rationale;

        /// <summary>
        /// Gets instructions to assist the user in resolving the validation result
        /// issue.
        /// </summary>
        public string Instructions;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult"/> struct.
        /// </summary>
        public ValidationResult(ValidationResultType resultType, string summary, string rationale, string instructions)
        {
            // Being a struct with public fields, a copy in a list is changed only by writing the
            // whole element back into that list.
            Type = resultType;
            Summary = summary;
            Rationale = rationale;
            // A default instance has Type equal to Passed, the first enum member, and null
            // strings, so an unset result counts as passing.
            Instructions = instructions;
        }
    }
}
