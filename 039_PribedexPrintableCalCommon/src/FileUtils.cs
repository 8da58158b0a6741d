/*
 * Resolves and caches the per-user folders and file paths that the program reads and writes, all
 * under the roaming or local application data folder. Each property builds its path on first read
 * and stores it in a backing field, where an empty string means not yet built. Later reads return
 * the stored value. The folder and template properties also create their directory on that first
 * read. The file properties go through LocalDataPath or RoamingDataPath, so asking for a file path
 * makes sure its parent folder exists. The two methods sanitize file names and poll a file until
 * it can be opened exclusively.
 */
using System;
using System.IO;
using System.Threading;

namespace Pribedex.PrintableCal.Common
{
    public static class FileUtils
    {
        /// <summary>
        /// Every backing field starts empty, and its property treats empty as unresolved, so the
        /// folder lookup and any directory creation run once per process.
        /// </summary>
        private static string _addinPath = "";
        private static string _calendarsDataFile = "";
        private static string _legacyCalendarsDataFile = "";
        private static string _localDataPath = "";
        private static string _roamingDataPath = "";
        private static string _settingsDataFile = "";
        private static string _templatePathDefault = "";
        private static string _templatePathUserDefined = "";

        public static string AddinPath
        {
            get
            {
                // Unlike the folder properties below, this one only builds the path; it never
                // creates the directory.
                if (_addinPath.Length == 0)
                {
                    _addinPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintableCal\\Addins");
                }
                return _addinPath;
            }
        }

        public static string CalendarsDataFile
        {
            get
            {
                if (_calendarsDataFile.Length == 0)
                {
                    // Reading LocalDataPath here creates the local folder if needed, so the
                    // returned path has an existing parent. The file itself is not created.
                    _calendarsDataFile = Path.Combine(LocalDataPath, "Calendars.bin");
                }
                return _calendarsDataFile;
            }
        }

        public static string LegacyCalendarsDataFile
        {
            get
            {
                if (_legacyCalendarsDataFile.Length == 0)
                {
                    // Uses the same file name as CalendarsDataFile but under the roaming folder,
                    // so the two properties point at separate files.
                    _legacyCalendarsDataFile = Path.Combine(RoamingDataPath, "Calendars.bin");
                }
                return _legacyCalendarsDataFile;
            }
        }

        public static string LocalDataPath
        {
            get
            {
                if (_localDataPath.Length == 0)
                {
                    _localDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PrintableCal");
                    // The existence check runs only on the first read. If the folder is deleted
                    // later, the cached path is returned and the folder is not recreated.
                    if (!Directory.Exists(_localDataPath))
                    {
                        Directory.CreateDirectory(_localDataPath);
                    }
                }
                return _localDataPath;
            }
        }

        public static string RoamingDataPath
        {
            get
            {
                if (_roamingDataPath.Length == 0)
                {
                    _roamingDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintableCal");
                    if (!Directory.Exists(_roamingDataPath))
                    {
                        Directory.CreateDirectory(_roamingDataPath);
                    }
                }
                return _roamingDataPath;
            }
        }

        public static string SettingsDataFile
        {
            get
            {
                if (_settingsDataFile.Length == 0)
                {
                    // Settings sit in the roaming folder, while CalendarsDataFile sits in the
                    // local one.
                    _settingsDataFile = Path.Combine(RoamingDataPath, "Options.bin");
                }
                return _settingsDataFile;
            }
        }

        public static string TemplatePathDefault
        {
            get
            {
                if (_templatePathDefault.Length == 0)
                {
                    // Directory.CreateDirectory also creates any missing parent folders, so this
                    // works on a profile where none of them exist yet.
                    _templatePathDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintableCal\\Templates\\Default");
                    if (!Directory.Exists(_templatePathDefault))
                    {
                        Directory.CreateDirectory(_templatePathDefault);
                    }
                }
                return _templatePathDefault;
            }
        }

        public static string TemplatePathUserDefined
        {
            get
            {
                if (_templatePathUserDefined.Length == 0)
                {
                    _templatePathUserDefined = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintableCal\\Templates\\User Defined");
                    if (!Directory.Exists(_templatePathUserDefined))
                    {
                        Directory.CreateDirectory(_templatePathUserDefined);
                    }
                }
                return _templatePathUserDefined;
            }
        }

        /// <summary>
        /// Strips forbidden characters rather than replacing them, so the result can be shorter
        /// than the input or even empty. For example, "Q1/Q2: Plan?" becomes "Q1Q2 Plan". A null
        /// filename throws on the first Replace.
        /// </summary>
        public static string GetValidFileName(string filename)
        {
            string newFilename = filename;

            // Remove any directory path characters
            newFilename = filename.Replace(new string(Path.DirectorySeparatorChar, 1), "");

            // Remove any invalid path characters
            foreach (char c in Path.GetInvalidPathChars())
            {
                string val = new string(c, 1);
                newFilename = newFilename.Replace(val, "");
            }

            // This explicit list also covers characters that are invalid in file names but not
            // necessarily in Path.GetInvalidPathChars, such as the wildcards and the colon.
            newFilename = newFilename.Replace("/", "");
            newFilename = newFilename.Replace("\\", "");
            newFilename = newFilename.Replace("*", "");
            newFilename = newFilename.Replace("?", "");
            newFilename = newFilename.Replace("\"", "");
            newFilename = newFilename.Replace("<", "");
            newFilename = newFilename.Replace(">", "");
            newFilename = newFilename.Replace("|", "");
            newFilename = newFilename.Replace(":", "");
            return newFilename;
        }

        /// <summary>
        /// A file counts as locked when it cannot be opened for read/write with no sharing. Any
        /// IOException counts as locked, including the one for a missing file. Other exceptions,
        /// such as an access denial, are not caught and reach the caller. The probe stream is
        /// closed in finally, so a successful check does not keep the file open.
        /// </summary>
        public static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Waits for a file to be unlocked.
        /// </summary>
        /// <param name="file">The file to check.</param>
        /// <param name="maxTimeout">Maximum allowable time to wait (in milliseconds).</param>
        /// <returns>True if the file is unlocked or false if the file is locked for longer than max timeout.</returns>
        public static bool WaitForFileToUnlock(FileInfo file, int maxTimeout)
        {
            // Polls every 100 ms and stops sleeping only once the accumulated wait exceeds
            // maxTimeout, so the wait can overrun it by one interval. With maxTimeout 250, the
            // file is checked at 0, 100, 200 and 300 ms. A maxTimeout of 0 still allows one sleep
            // and a second check; a negative one checks only once. The calling thread is blocked
            // the whole time.
            int accumulatedTimeout = 0;
            bool locked = IsFileLocked(file);
            while (locked && accumulatedTimeout <= maxTimeout)
            {
                Thread.Sleep(100);
                accumulatedTimeout += 100;
                locked = IsFileLocked(file);
            }
            return !locked;
        }
    }
}
