namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Lists thicknesses for a border.
    /// </summary>
    public enum BorderThicknessType
    {
        /// <summary>
        /// Thin (1 px)
        /// </summary>
        Thin,

        /// <summary>
        /// Medium (2 px)
        /// </summary>
        Medium,

        /// <summary>
        /// Thick (3 px)
        /// </summary>
        Thick,

        /// <summary>
        /// No border
        /// </summary>
        None
    }
}
