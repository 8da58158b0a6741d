/*
 * Gives the iCalendar calendar sources their shared state and loading. InitializeItems clears the
 * shared item list and resolves DataLocation to a readable file, either the path itself or a
 * temporary copy from Download. It then hands that file to CalendarUtils.ImportIcsFile, which
 * fills the list for the requested range. A 401 reply lets the OnInvalidCredentials handler change
 * Username or the password, and the load is repeated only if one of them changed. LoadSettings and
 * SaveSettings carry the credentials and the authentication flag, with the password held only as
 * its encrypted string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    /// <summary>
    /// Base of the sources that read an iCalendar file. DataLocation is the file's path or its
    /// URL (http, https or webcal); a URL is downloaded to a temporary file, with the user's
    /// credentials when IsAuthenticationRequired is set.
    /// </summary>
    public abstract class CalendarSourceICS : ICalendarSource
    {
        /// <summary>
        /// Filled by InitializeItems and exposed as Items; it is the same list instance for the
        /// object's whole life, and each load clears it so results from an earlier range never mix
        /// with a new one.
        /// </summary>
        private readonly List<IScheduleItem> _items = new List<IScheduleItem>();
        private IAppearance _itemAppearance;
        /// <summary>
        /// The password only in its encrypted string form; null means none is stored, and
        /// SaveSettings writes this string out as it is.
        /// </summary>
        private string _encryptedPassword;

        public event EventHandler OnInvalidCredentials;

        public abstract string SourceName { get; }

        public abstract Image CalendarIcon { get; }

        public virtual string CalendarIconXaml => null;

        public virtual string CalendarName { get; set; } = "";

        public virtual string CalendarId { get; set; } = "";

        public virtual string DataLocation { get; set; } = "";

        public virtual bool IsFeatured => false;

        public virtual bool IsOnline => true;

        public virtual bool IsDataLocationVisible => true;

        public virtual bool IsSelected { get; set; } = true;

        public virtual bool IsAbleToImportCategories => false;

        public virtual List<ICalendarSourceOption> CalendarOptions { get; } = new List<ICalendarSourceOption>();

        public virtual string ItemPrefix { get; set; } = "";

        public virtual IAppearance ItemAppearance
        {
            get { return _itemAppearance; }
            set
            {
                // Stamps the current CalendarName on the appearance; InitializeItems stamps it
                // again because CalendarName can change after the appearance is assigned.
                _itemAppearance = value;
                if (_itemAppearance != null)
                    _itemAppearance.Source = CalendarName;
            }
        }

        public List<IScheduleItem> Items => _items;

        public virtual bool IsAuthenticationRequired { get; set; }

        public virtual string Username { get; set; } = "";

        /// <summary>
        /// Kept only in encrypted form; an empty SecureString when none is stored.
        /// </summary>
        public virtual SecureString Password
        {
            get { return _encryptedPassword != null ? Security.DecryptString(_encryptedPassword) : new SecureString(); }
            // Setting null drops the stored value, so the getter then yields an empty
            // SecureString; any other value is encrypted at once.
            set { _encryptedPassword = value != null ? Security.EncryptString(value) : null; }
        }

        public abstract ICalendarSource Create();

        public abstract DialogResult ShowAddCalendarForm(ICalendarCollection calendars);

        public virtual void Dispose()
        {
        }

        public virtual List<ICategory> ImportCategories(ICalendarCollection calendars)
        {
            return new List<ICategory>();
        }

        public virtual Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
        {
            // Runs the synchronous import on the calling thread and wraps its result, so an
            // override of ImportCategories also serves this async path.
            return Task.FromResult(ImportCategories(calendars));
        }

        public virtual bool UpdateCredentials(ICalendarCollection calendars)
        {
            return false;
        }

        /// <summary>
        /// Reads the items of startRange..endRange from the file, downloading it first when
        /// DataLocation is a URL. A refused login raises OnInvalidCredentials, and the read is tried
        /// once more if the handler changed the credentials.
        /// </summary>
        public virtual bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
        {
            // Clearing first means a failed load leaves Items empty rather than still holding the
            // previous range's items.
            _items.Clear();
            if (ItemAppearance != null)
                ItemAppearance.Source = CalendarName;
            string file = null;
            try
            {
                // Download returns a new temporary file, which the finally block deletes; a local
                // path is read in place and left alone.
                file = IsLocalFile ? DataLocation : Download();
                CalendarUtils.ImportIcsFile(file, this, startRange, endRange, _items);
                return true;
            }
            catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized && OnInvalidCredentials != null)
            {
                // Snapshot of both credentials taken before the event is raised, so a change made
                // by the handler can be detected by comparing afterwards.
                string username = Username, password = _encryptedPassword;
                OnInvalidCredentials(this, EventArgs.Empty);
                // Retries only when the handler changed something; an unchanged pair would be
                // refused again. Each retry can raise the event once more, and its errors are
                // appended to the same string.
                if (username != Username || password != _encryptedPassword)
                    return InitializeItems(startRange, endRange, ref errors);
                errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" + e.Message + "\r\n\r\n";
                return false;
            }
            catch (Exception e)
            {
                // Any other failure, including a 401 when no handler is attached, is appended to
                // errors with a blank line after it and reported as false instead of propagating.
                errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" + e.Message + "\r\n\r\n";
                return false;
            }
            finally
            {
                // A non-null file that is not local came from Download. If Download itself threw,
                // file is still null here, and Download has already removed its own temporary
                // file.
                if (file != null && !IsLocalFile)
                    File.Delete(file);
            }
        }

        /// <summary>
        /// Downloads DataLocation to a new temporary file and returns its path; the caller deletes
        /// it.
        /// </summary>
        public virtual string Download()
        {
            string url = DataLocation.Trim();
            if (url.StartsWith("webcal://", StringComparison.OrdinalIgnoreCase))
                url = "http://" + url.Substring("webcal://".Length);
            // GetTempFileName creates an empty file on disk, which is why the catch below must
            // remove it when the download fails.
            string file = Path.GetTempFileName();
            try
            {
                using (var client = new WebDownload())
                {
                    // Credentials are attached only when the flag is set, so a stored username is
                    // not sent to a feed that doesn't need it.
                    if (IsAuthenticationRequired)
                        client.Credentials = new NetworkCredential(Username, Password);
                    client.DownloadFile(url, file);
                }
            }
            catch
            {
                // Removes the empty or partial temporary file, then rethrows the original
                // exception so InitializeItems can still recognise a 401.
                File.Delete(file);
                throw;
            }
            return file;
        }

        /// <summary>
        /// The calendar's name as the file gives it (X-WR-CALNAME), or "" when it gives none.
        /// </summary>
        public static string GetCalendarNameFromFile(string path)
        {
            // Scans every property in the file, not only the calendar header, and takes the first
            // X-WR-CALNAME; Unescape turns escaped commas and semicolons back into plain ones.
            var name = CalendarUtils.ReadIcsProperties(path).FirstOrDefault(p => p.Name == "X-WR-CALNAME");
            return name != null ? CalendarUtils.Unescape(name.Value).Trim() : "";
        }

        public virtual void LoadSettings(Dictionary<string, object> settings)
        {
            // Each key is read only when present, so a missing key leaves that property's current
            // value.
            if (settings.ContainsKey("IsAuthenticationRequired"))
                IsAuthenticationRequired = Convert.ToBoolean(settings["IsAuthenticationRequired"]);
            if (settings.ContainsKey("Username"))
                Username = Convert.ToString(settings["Username"]);
            if (settings.ContainsKey("EncryptedPassword"))
                _encryptedPassword = settings["EncryptedPassword"] as string;
        }

        public virtual void SaveSettings(Dictionary<string, object> settings)
        {
            settings["IsAuthenticationRequired"] = IsAuthenticationRequired;
            settings["Username"] = Username;
            settings["EncryptedPassword"] = _encryptedPassword;
        }

        /// <summary>
        /// True when DataLocation is a path rather than a web address.
        /// </summary>
        protected virtual bool IsLocalFile
        {
            get
            {
                Uri uri;
                // Text that doesn't parse as an absolute URI, such as a relative path, counts as
                // local, and so does a file URI. An absolute Windows path like C:\cal.ics parses
                // as a file URI, so only other absolute URIs are downloaded.
                return !Uri.TryCreate(DataLocation, UriKind.Absolute, out uri) || uri.IsFile;
            }
        }
    }
}
