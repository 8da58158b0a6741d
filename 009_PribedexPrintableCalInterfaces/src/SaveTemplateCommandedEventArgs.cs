using System.Drawing;

namespace Pribedex.PrintableCal.Interfaces
{
    // ------------------------------------------------------------------
    /// <summary>
    /// Contains arguments for when an XAML template is to be saved.
    /// </summary>
    // ------------------------------------------------------------------
    public class SaveTemplateCommandedEventArgs : System.EventArgs
    {
        // ------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveTemplateCommandedEventArgs"/> class.
        /// </summary>
        // ------------------------------------------------------------------
        public SaveTemplateCommandedEventArgs(string style, string title, string description, Image thumbnail)
        {
            // The constructor stores each argument as given, with no null or empty checks, so
            // handlers must allow a null thumbnail or blank text.
            Style = style;
            // All four properties are get-only, so the values fixed here stay the same for every
            // handler that receives this instance.
            Title = title;
            Description = description;
            // The thumbnail is held by reference, so any change a handler makes to the image is
            // seen by the other handlers.
            Thumbnail = thumbnail;
        }

        // ------------------------------------------------------------------
        /// <summary>
        /// Gets the style.
        /// </summary>
        // ------------------------------------------------------------------
        public string Style { get; }

        // ------------------------------------------------------------------
        /// <summary>
        /// Gets the title of the template to be saved.
        /// </summary>
        // ------------------------------------------------------------------
        public string Title { get; }

        // ------------------------------------------------------------------
        /// <summary>
        /// Gets the description of the template to be saved.
        /// </summary>
        // ------------------------------------------------------------------
        public string Description { get; }

        // ------------------------------------------------------------------
        /// <summary>
        /// Gets the thumbnail image of the template to be saved.
        /// </summary>
        // ------------------------------------------------------------------
        public Image Thumbnail { get; }
    }
}
