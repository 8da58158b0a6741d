#region Usings
using Pribedex.PrintableCal.Interfaces;

#endregion

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// A named category with its appearance; the parameterless constructor leaves both null for
    /// later setting.
    /// </summary>
    public class Category : ICategory
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="Category" /> class.
        /// </summary>
        public Category()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Category" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="appearance">The appearance.</param>
        public Category(string name, IAppearance appearance)
        {
            // Appearance is kept by reference and shared with the caller.
            Name = name;
            Appearance = appearance;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets or sets the appearance.
        /// </summary>
        /// <value>The appearance.</value>
        public IAppearance Appearance { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        #endregion Properties
    }
}
