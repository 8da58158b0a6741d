using System;
using System.Net;
using System.Reflection;
using System.Threading;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data.Utilities;

namespace Pribedex.PrintableCal.UI.Utilities
{
    public delegate void UpdateCheckCompletedEventHandler(object sender, UpdateInfo updateInfo);

    /// <summary>
    /// Asks the update server for the latest version. The check runs on a worker thread and
    /// UpdateCheckCompleted is raised there; a check that fails reports no update and says why in
    /// ErrorMessage.
    /// </summary>
    public class UpdateChecker
    {
        /// <summary>
        /// Answers with the latest version number as plain text, e.g. "2020.3.0.0".
        /// </summary>
        public const string UpdateUrl = "http://www.calendar-maker.example/Updates/LatestVersion.txt";

        public event UpdateCheckCompletedEventHandler UpdateCheckCompleted;

        public void CheckForUpdates()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                UpdateInfo info = CheckNow();
                UpdateCheckCompleted?.Invoke(this, info);
            });
        }

        /// <summary>
        /// Compares the version the server names with the running one.
        /// </summary>
        public static UpdateInfo CheckNow()
        {
            UpdateInfo info = new UpdateInfo();
            info.CurrentVersion = VersionInfo.CurrentVersion ?? Assembly.GetExecutingAssembly().GetName().Version;
            try
            {
                using (WebClient client = new WebClient())
                {
                    info.AvailableVersion = new Version(client.DownloadString(UpdateUrl).Trim());
                }
                info.UpdateIsAvailable = info.AvailableVersion > info.CurrentVersion;
            }
            catch (Exception ex)
            {
                info.ErrorMessage = ex.Message;
            }
            return info;
        }
    }
}
