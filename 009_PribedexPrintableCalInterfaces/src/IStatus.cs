using System;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents an interface that represents the status, such as for a status
    /// bar to display.
    /// </summary>
    public interface IStatus
    {
        /// <summary>
        /// Occurs when the current status information has changed.
        /// </summary>
        event EventHandler StatusChanged;

        /// <summary>
        /// Gets the current status information.
        /// </summary>
        StatusInfo CurrentStatus { get; }

        /// <summary>
        /// Gets the current status description.
        /// </summary>
        string StatusDescription { get; }

        /// <summary>
        /// Gets the percent complete.
        /// </summary>
        double PercentComplete { get; }

        /// <summary>
        /// Starts the operation.
        /// </summary>
        /// <param name="description">The description of the operation.</param>
        /// <param name="endPercent">The ending percent.</param>
        void StartOperation(string description, double endPercent);

        /// <summary>
        /// Starts the operation.
        /// </summary>
        /// <param name="description">The description of the operation.</param>
        /// <param name="endPercent">The ending percent.</param>
        void StartOperation(string description, int endPercent);

        /// <summary>
        /// Ends the operation.
        /// </summary>
        void EndOperation();
    }
}
