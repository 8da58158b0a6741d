namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Describes the status.
    /// </summary>
    public struct StatusInfo
    {
        /// <summary>
        /// Describes the description.
        /// </summary>
        public string Description;

        /// <summary>
        /// Describes the end percent.
        /// </summary>
        public double EndPercent;
    }
}
