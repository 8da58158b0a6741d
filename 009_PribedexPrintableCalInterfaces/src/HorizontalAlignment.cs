namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Lists the horizontal alignment forms.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Align Left
        /// </summary>
        Left,

        /// <summary>
        /// Align Center
        /// </summary>
        Center,

        /// <summary>
        /// Align Right
        /// </summary>
        Right
    }
}
