using System.IO;
using System.Linq;

namespace Pribedex.PrintableCal.Common
{
    public static class PathSanitizer
    {
        /// <summary>
        /// Replaces every character that Windows doesn't allow in a file name with the given one.
        /// </summary>
        public static string SanitizeFilename(string filename, char replacement)
        {
            var invalid = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();
            return filename == null ? null : new string(filename.Select(c => invalid.Contains(c) || c < ' ' ? replacement : c).ToArray());
        }
    }
}
