namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents a type of template.
    /// </summary>
    public interface ITemplateType
    {
        /// <summary>
        /// Gets the style of the template.
        /// </summary>
        string Style { get; }
    }
}
