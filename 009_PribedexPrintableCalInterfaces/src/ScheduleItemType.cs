namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Lists the type of schedule item.
    /// </summary>
    public enum ScheduleItemType
    {
        /// <summary>
        /// An event
        /// </summary>
        Event,

        /// <summary>
        /// A task
        /// </summary>
        Task,

        /// <summary>
        /// A note
        /// </summary>
        Note,

        /// <summary>
        /// Other
        /// </summary>
        Other,

        /// <summary>
        /// An all-day item of a single day
        /// </summary>
        AllDaySingleDay
    };
}
