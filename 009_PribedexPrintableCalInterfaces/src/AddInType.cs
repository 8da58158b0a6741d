namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Lists the type of application to which the template applies.
    /// </summary>
    public enum AddInType
    {
        /// <summary>
        /// Microsoft Excel
        /// </summary>
        Excel,

        /// <summary>
        /// Microsoft Word
        /// </summary>
        Word,

        /// <summary>
        /// Microsoft PowerPoint
        /// </summary>
        PowerPoint
    }
}
