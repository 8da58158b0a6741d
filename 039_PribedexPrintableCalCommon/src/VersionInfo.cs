using System;

namespace Pribedex.PrintableCal.Common {
    public static class VersionInfo {
        public static Version CurrentVersion { get; set; }

        /// <summary>
        /// Get version info in a formatted string
        /// </summary>
        /// <param name="version">Original version</param>
        /// <returns>Version as string</returns>
        public static string GetVersion(Version version) {
            return GetVersion(version.ToString());
        }

        /// <summary>
        /// Get version info in a formatted string
        /// </summary>
        /// <param name="unformattedVersion">Original version as String</param>
        /// <returns>Version as string</returns>
        public static string GetVersion(string unformattedVersion) {
            Version currentVersion = new Version(unformattedVersion);

            // Major 2019 or above gives year-style labels with a two-digit minor, e.g. 2020.03;
            // older ones use "3.1.4".
            string currentVersionString = currentVersion.Major >= 2019
                ? $"{currentVersion.Major}.{currentVersion.Minor:00}"
                : $"{currentVersion.Major}.{currentVersion.Minor}.{currentVersion.Build}";
            try {
                // The last two digits of MinorRevision give the beta number; 105 gives " Beta 5",
                // 100 gives none.
                int currentBeta = currentVersion.MinorRevision % 100;
                if (currentBeta > 0) {
                    currentVersionString += " Beta " + currentBeta.ToString();
                }
            } catch { }
            return currentVersionString;
        }
    }
}
