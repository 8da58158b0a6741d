using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Pribedex.PrintableCal.Interfaces
{
    /// <summary>
    /// Represents the source of calendar data.
    /// </summary>
    public interface ICalendarSource : ICalendarSourceType, IDisposable
    {
        /// <summary>
        /// Occurs when the source was unable to retrieve items due to expired
        /// or invalid credentials.
        /// </summary>
        event EventHandler OnInvalidCredentials;

        /// <summary>
        /// Gets the name that identifies the source (e.g. "Local Calendar",
        /// "User@Gmail.com", or "User@Hotmail.com")
        /// </summary>
        string CalendarName { get; set; }

        /// <summary>
        /// Gets the unique identifier for the source.
        /// </summary>
        string CalendarId { get; set; }

        /// <summary>
        /// Gets an image icon that can represent the source (typically 16x16 px).
        /// </summary>
        Image CalendarIcon { get; }

        /// <summary>
        /// Gets a XAML-based graphics drawing group that contains the source's
        /// icon encoded as XAML.
        /// </summary>
        string CalendarIconXaml { get; }

        /// <summary>
        /// Gets a value indicating if the source is featured (e.g. placed at the
        /// top of the list of source options in the UI).
        /// </summary>
        bool IsFeatured { get; }

        /// <summary>
        /// Gets a value indicating if the source is selected (i.e. in use).
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Gets a value indicating if the source is online (i.e. should be
        /// handled asynchronously, allowing for better UI responsiveness while
        /// network connections are established).
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Gets a value indicating if the source has a data location associated
        /// with it (e.g. a .PST file).
        /// </summary>
        bool IsDataLocationVisible { get; }

        /// <summary>
        /// Gets or sets the data location that supplies items for the source.
        /// </summary>
        string DataLocation { get; set; }

        /// <summary>
        /// Gets the items from the source.
        /// </summary>
        List<IScheduleItem> Items { get; }

        /// <summary>
        /// Gets the list of configurable options for the source.
        /// </summary>
        List<ICalendarSourceOption> CalendarOptions { get; }

        /// <summary>
        /// Gets a value indicating if the source is able to import categories.
        /// </summary>
        bool IsAbleToImportCategories { get; }

        /// <summary>
        /// Gets or sets the string prepended to any schedule item that begins
        /// on a new day.
        /// </summary>
        /// <value>The item prefix.</value>
        string ItemPrefix { get; set; }

        /// <summary>
        /// Gets or sets the appearance information for the schedule item which
        /// NewDay is currently starting.
        /// </summary>
        IAppearance ItemAppearance { get; set; }

        /// <summary>
        /// Creates a new instance of the source.
        /// </summary>
        ICalendarSource Create();

        /// <summary>
        /// Gets the categories from the source.
        /// </summary>
        List<ICategory> ImportCategories(ICalendarCollection calendars);

        /// <summary>
        /// Asynchronously gets the categories from the source.
        /// </summary>
        Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars);

        /// <summary>
        /// Initializes the source items in an asynchronous fashion.
        /// </summary>
        /// <returns>True if the operation completed without errors.</returns>
        bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors);

        /// <summary>
        /// Loads saved settings into the source.
        /// </summary>
        void LoadSettings(Dictionary<string, object> settings);

        /// <summary>
        /// Saves settings from the source into the dictionary.
        /// </summary>
        void SaveSettings(Dictionary<string, object> settings);

        /// <summary>
        /// Shows a form to add the calendar source to an existing collection.
        /// </summary>
        DialogResult ShowAddCalendarForm(ICalendarCollection sources);

        /// <summary>
        /// Updates the source's credentials.
        /// </summary>
        bool UpdateCredentials(ICalendarCollection calendars);
    }
}
