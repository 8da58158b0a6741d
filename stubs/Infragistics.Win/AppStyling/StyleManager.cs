// Stand-in for Infragistics' application styling (Infragistics.Win.AppStyling): the library can't
// be had here. StyleManager.Load reads the style library it is given and keeps its text; the
// stand-in controls draw in WinForms' own style, so nothing of it is applied.
using System;
using System.IO;

namespace Infragistics.Win.AppStyling
{
    public static class StyleManager
    {
        /// <summary>The text of the last style library loaded.</summary>
        internal static string StyleLibraryText { get; private set; }

        public static void Load(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            using (var reader = new StreamReader(stream)) StyleLibraryText = reader.ReadToEnd();
        }

    }
}
