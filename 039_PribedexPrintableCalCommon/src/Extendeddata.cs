#region Usings
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;

#endregion

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Holds an item's id with its category names and, when the second constructor is used, its
    /// attendees.
    /// </summary>
    public class ExtendedData
    {
        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedData" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="categories">The categories.</param>
        public ExtendedData(string id, List<string> categories)
        {
            // The lists are stored as given, so a later change by the caller shows up here too.
            ID = id;
            Categories = categories;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedData" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="categories">The categories.</param>
        /// <param name="attendees">The attendees.</param>
        public ExtendedData(string id, List<string> categories, List<IMeetingAttendee> attendees)
        {
            // Attendees stays null when the two-argument constructor is used, so readers must
            // allow for null.
            ID = id;
            Categories = categories;
            Attendees = attendees;
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets or sets the attendees.
        /// </summary>
        /// <value>The attendees.</value>
        public List<IMeetingAttendee> Attendees { get; set; }

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>The categories.</value>
        public List<string> Categories { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string ID { get; set; }

        #endregion Properties
    }
}
