namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents an item category.
    /// </summary>
    public interface ICategory
    {
        /// <summary>
        /// Gets or sets the appearance information for the category.
        /// </summary>
        IAppearance Appearance { get; set; }

        /// <summary>
        /// Gets or sets the name of the category.
        /// </summary>
        string Name { get; set; }
    }
}
