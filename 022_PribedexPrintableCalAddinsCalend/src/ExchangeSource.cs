using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Resources;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource.Properties;
using Pribedex.PrintableCal.Common;
using Appearance = Pribedex.PrintableCal.Common.Appearance;
using Pribedex.PrintableCal.Interfaces;
using Microsoft.Exchange.WebServices.Data;
using System.ComponentModel.Composition;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// Discovered through MEF as a calendar source, under the SourceName metadata.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class ExchangeSource : ICalendarSource
    {
        #region Variables

        public const string SOURCE_NAME = "Exchange Server";

        string _calendarId = "", _calendarName = "", _dataLocation = "";
        bool _isSelected = true;
        string _itemPrefix = "";

        List<IScheduleItem> _items = new List<IScheduleItem>();
        string _encryptedPassword;

        private List<ICalendarSourceOption> _options;
        private IAppearance _itemAppearance;

        /// <summary>
        /// Enabled by default. It also decides the protocol version InitializeItems connects with.
        /// </summary>
        CalendarSourceOptionCheckbox _optionImportCategoryColors = new CalendarSourceOptionCheckbox("Automatically update category colors (requires Exchange Server 2010 or later)", true, "");

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the ExchangeSource class.
        /// </summary>
        public ExchangeSource()
        {
            _options = new List<ICalendarSourceOption>() { _optionImportCategoryColors };
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when the user's cached credentials are invalid or missing. The application
        /// should clear the user's credentials and then re-attempt to initialize items.
        /// </summary>
        public event EventHandler OnInvalidCredentials;

        #endregion

        #region Interface Source members

        /// <summary>
        /// Gets the calendar icon for the Exchange source.
        /// </summary>
        public Image CalendarIcon
        {
            get
            {
                return Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource.Properties.Resources.exchange16;
            }
        }
        /// <summary>
        /// Gets the calendar icon for the Exchange source as XAML.
        /// </summary>
        public string CalendarIconXaml
        {
            get
            {
                return Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource.Properties.Resources.Icon;
            }
        }
        /// <summary>
        /// Gets or sets the calendar id of the Exchange source.
        /// </summary>
        public string CalendarId
        {
            get
            {
                return _calendarId;
            }
            set
            {
                _calendarId = value;
            }
        }
        /// <summary>
        /// Gets or sets the calendar name of the Exchange source.
        /// </summary>
        public string CalendarName
        {
            get
            {
                return _calendarName;
            }
            set
            {
                _calendarName = value;
            }
        }
        /// <summary>
        /// Returns the list of calendar options for the Exchange source.
        /// </summary>
        public List<ICalendarSourceOption> CalendarOptions
        {
            get
            {
                return _options;
            }
        }
        /// <summary>
        /// Gets or sets the data location for the Exchange source. This is the calendar's folder's 
        /// parent id.
        /// </summary>
        public string DataLocation
        {
            get
            {
                return _dataLocation;
            }
            set
            {
                _dataLocation = value;
            }
        }
        /// <summary>
        /// Returns whether the Exchange source can have its categories imported.
        /// </summary>
        public bool IsAbleToImportCategories
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns whether the Exchange source displays its data location in the source form, and
        /// thus allows the user to edit the data location.
        /// </summary>
        public bool IsDataLocationVisible
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Returns whether the Exchange source is one of the featured sources. Regardless of what
        /// is returned, the source will always be featured in the main add source form. This will 
        /// only affect sources accessed via the add source menu.
        /// </summary>
        public bool IsFeatured
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns whether the Exchange source is an online source.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets or sets whether the Exchange source is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }
        /// <summary>
        /// Gets or sets the default item appearance of the Exchange source.
        /// </summary>
        public IAppearance ItemAppearance
        {
            get
            {
                return _itemAppearance;
            }
            set
            {
                _itemAppearance = value;
                // The appearance is tagged with the current CalendarName. Renaming the calendar
                // later does not update it until InitializeItems runs.
                if (_itemAppearance != null)
                {
                    _itemAppearance.Source = this.CalendarName;
                }
            }
        }
        /// <summary>
        /// Gets or sets the item label prefix of the Exchange source.
        /// </summary>
        public string ItemPrefix
        {
            get
            {
                return _itemPrefix;
            }
            set
            {
                _itemPrefix = value;
            }
        }
        /// <summary>
        /// Gets all the initialized items from the Exchange server.
        /// </summary>
        public List<IScheduleItem> Items
        {
            get
            {
                return _items;
            }
        }
        /// <summary>
        /// Gets the stored password for the Exchange server.
        /// </summary>
        public SecureString Password
        {
            get
            {
                SecureString password = new SecureString();
                // With no stored password this returns an empty SecureString rather than null.
                if (_encryptedPassword != null)
                {
                    password = Security.DecryptString(_encryptedPassword);
                }
                return password;
            }
            set
            {
                // Only the encrypted form is kept. SaveSettings persists that, never plain text.
                _encryptedPassword = Security.EncryptString(value);
            }
        }
        /// <summary>
        /// Gets the source name of the Exchange source.
        /// </summary>
        public string SourceName
        {
            get
            {
                return SOURCE_NAME;
            }
        }
        /// <summary>
        /// Gets or sets the username of the Exchange source.
        /// </summary>
        public string Username { get; set; }

        #endregion

        #region Internal

        /// <summary>
        /// Gets or sets the domain of the Exchange source.
        /// </summary>
        internal string Domain { get; set; }
        /// <summary>
        /// Gets and sets the Exchange server URL.
        /// </summary>
        internal string ExchangeServerUrl { get; set; }
        /// <summary>
        /// Gets or sets the mailbox of the Exchange source.
        /// </summary>
        internal string MailboxName { get; set; }
        /// <summary>
        /// Gets or sets whether the Exchange source uses default credentials.
        /// </summary>
        internal bool UseDefaultLogin { get; set; }

        #endregion

        #region Interface Source

        /// <summary>
        /// Returns a new instance of the Exchange source.
        /// </summary>
        /// <returns>A new instance of the Exchange source.</returns>
        public ICalendarSource Create()
        {
            // Each call returns a fresh source with no credentials and default options.
            return new ExchangeSource();
        }
        /// <summary>
        /// Releases resources used by the Exchange source.
        /// </summary>
        public void Dispose()
        {   // nothing to do here
        }
        /// <summary>
        /// Imports all categories for the calendars in the specified collection.
        /// </summary>
        /// <param name="calendars">The collection of calendars to import categories for.</param>
        /// <returns>A list of categories to add or null if importing was canceled.</returns>
        public List<ICategory> ImportCategories(ICalendarCollection calendars)
        {
            // The connection window is opened at Exchange 2010 because category import binds the
            // master category list.
            ConnectToExchangeWindow form = new ConnectToExchangeWindow(calendars, ExchangeVersion.Exchange2010);
            if (form.ShowDialog() == true)
            {
                return ImportCategoriesInternal(form.ConnectToExchange.ExchangeService);
            }

            // Null means the user cancelled. An empty list means the mailbox had no categories.
            return null;
        }
        /// <summary>
        /// Imports all categories for the calendars in the specified collection.
        /// </summary>
        /// <param name="calendars">The collection of calendars to import categories for.</param>
        /// <returns>A list of categories to add or null if importing was canceled.</returns>
        public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
        {
            // The import runs synchronously, including the dialog, and the finished result is
            // wrapped in a Task.
            return System.Threading.Tasks.Task.FromResult(ImportCategories(calendars));
        }
        /// <summary>
        /// Initalizes all the calendar items from the Exchange server.
        /// </summary>
        /// <param name="startRange">The starting date for the calendar schedule.</param>
        /// <param name="endRange">The ending date for the calendar schedule.</param>
        /// <param name="errors">String to store any error messages that occur.</param>
        /// <returns>True if the items were initialized without error; false if there was an error.</returns>
        public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
        {
            bool success = true;
            // ItemAppearance must be set before this call. The name is copied again here because
            // the object initializer in ShowAddCalendarForm sets ItemAppearance before
            // CalendarName.
            this.ItemAppearance.Source = this.CalendarName;

            try
            {
                // Clearing first means a retry after new credentials does not add the items twice.
                _items.Clear();

                ExchangeService service = null;
                // Exchange 2007 SP1 is the base protocol. It is raised to 2010 only when category
                // colours are wanted, because MasterCategoryList needs 2010.
                ExchangeVersion exchangeVersion = ExchangeVersion.Exchange2007_SP1;
                bool autoImportCategoryColors = Convert.ToBoolean(_optionImportCategoryColors.Value);
                if (autoImportCategoryColors)
                {
                    exchangeVersion = ExchangeVersion.Exchange2010;
                }

                if (UseDefaultLogin)
                {
                    service = ExchangeServiceManager.Connect(MailboxName, ExchangeServerUrl, exchangeVersion);
                }
                else
                {
                    service = ExchangeServiceManager.Connect(MailboxName, ExchangeServerUrl, Username, Security.ToInsecureString(Password), Domain, exchangeVersion);
                }

                // Check the value of the auto-import option and don't try to update the category colors
                // if the option is disabled. This allows users who don't have a local Exchange server (2007 or later)
                // to be able to load a calendar from Exchange without getting an error message about the update failing.
                if (autoImportCategoryColors)
                {
                    // if setting the category colors fails, it's fine - swallow the exception
                    try
                    {
                        // Runs before the items are loaded, so the updated category colours
                        // already exist when the schedule items are built.
                        Categories.Update(ImportCategoriesInternal(service));
                    }
                    catch
                    {
                    }
                }

                // A ServiceRequestException must reach the outer handler so that a 401 can start
                // the re-login path. Any other failure while reading appointments is taken to mean
                // the folder does not hold appointments, so it is read again as a task folder.
                try
                {
                    success = InitializeAppointments(startRange, endRange, ref errors, service);
                }
                catch (ServiceRequestException)
                {
                    // Rethrown unchanged, so the catch below does not treat an authentication or
                    // transport failure as a folder of tasks.
                    throw;
                }
                catch (Exception)
                {
                    // Items added before the appointment read failed stay in _items. Tasks are
                    // appended after them.
                    success = InitializeTasks(startRange, endRange, ref errors, service);
                }
            }
            catch (ServiceRequestException e)
            {
                var innerWebException = e.InnerException as WebException;
                var response = innerWebException?.Response as HttpWebResponse;
                // Only an HTTP 401 from the server triggers the re-login path. Every other service
                // request failure is reported through errors.
                if (response?.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Snapshot the credentials before raising the event. The comparison below can
                    // then tell whether the handler replaced them.
                    var original = new
                    {
                        UseDefaultLogin = this.UseDefaultLogin,
                        Username = this.Username,
                        Password = Security.ToInsecureString(this.Password)
                    };

                    // call the invalid credentials event
                    var handler = this.OnInvalidCredentials;
                    if (handler != null)
                    {
                        handler(this, null);
                    }

                    // assume the event handler updated the credentials; try again
                    if (
                        original.UseDefaultLogin != this.UseDefaultLogin ||
                        original.Username != this.Username ||
                        original.Password != Security.ToInsecureString(this.Password)
                        )
                    {
                        // Retry only when the handler actually changed the login, username or
                        // password. This recursive call can raise the event again, so a new
                        // rejection asks the user again. It stops once the user leaves the
                        // credentials unchanged.
                        success = this.InitializeItems(startRange, endRange, ref errors);
                    }
                    else
                    {
                        // The credentials were not changed, so retrying would fail the same way.
                        // The unauthorized exception goes to the caller instead of being turned
                        // into an error message.
                        throw;
                    }
                }
                else
                {
                    success = false;
                    errors += "An error was encountered while processing the calendar '" + this.CalendarName + "':\r\n" + e.Message + "\r\n\r\n";
                }
            }
            catch (Exception e)
            {
                success = false;
                errors += "An error was encountered while processing the calendar '" + this.CalendarName + "':\r\n" + e.Message + "\r\n\r\n";
            }

            return success;
        }
        /// <summary>
        /// Loads the settings from the specified dictionary.
        /// </summary>
        /// <param name="settings">Dictionary of settings to load from.</param>
        public void LoadSettings(Dictionary<string, object> settings)
        {
            // Missing keys leave the current values unchanged.
            if (settings.ContainsKey("MailboxName"))
            {
                this.MailboxName = Convert.ToString(settings["MailboxName"]);
            }
            if (settings.ContainsKey("UseDefaultLogin"))
            {
                this.UseDefaultLogin = Convert.ToBoolean(settings["UseDefaultLogin"]);
            }
            if (settings.ContainsKey("ExchangeServerUrl"))
            {
                this.ExchangeServerUrl = Convert.ToString(settings["ExchangeServerUrl"]);
            }
            if (settings.ContainsKey("Username"))
            {
                this.Username = Convert.ToString(settings["Username"]);
            }
            if (settings.ContainsKey("EncryptedPassword"))
            {
                // The password is loaded in encrypted form. It is decrypted only when Password is
                // read.
                this._encryptedPassword = Convert.ToString(settings["EncryptedPassword"]);
            }
            if (settings.ContainsKey("Domain"))
            {
                this.Domain = Convert.ToString(settings["Domain"]);
            }
        }
        /// <summary>
        /// Saves the settings to the specified dictionary.
        /// </summary>
        /// <param name="settings">Dictionary to store the settings in.</param>
        public void SaveSettings(Dictionary<string, object> settings)
        {
            // Dictionary.Add throws if a key already exists, so the settings dictionary must not
            // already hold these keys.
            settings.Add("MailboxName", this.MailboxName);
            settings.Add("UseDefaultLogin", this.UseDefaultLogin);
            settings.Add("ExchangeServerUrl", this.ExchangeServerUrl);
            settings.Add("Username", this.Username);
            settings.Add("EncryptedPassword", this._encryptedPassword);
            settings.Add("Domain", this.Domain);
        }
        /// <summary>
        /// Displays the add calendar form for the Exchange source.
        /// </summary>
        /// <param name="calendars">The current source collection.</param>
        /// <returns>The result of the Exchange source form.</returns>
        public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            DialogResult result = DialogResult.Cancel;

            AddExchangeSourceWindow form = new AddExchangeSourceWindow(calendars);
            if (form.ShowDialog() == true)
            {
                List<string> existingCalendars = new List<string>();
                foreach (var calendar in calendars)
                {
                    if (calendar.SourceName == SOURCE_NAME)
                    {
                        existingCalendars.Add(calendar.CalendarId);
                    }
                }

                var model = (AddExchangeSourceViewModel)form.DataContext;
                foreach (CalendarNodeViewModel calendar in model.CheckedCalendars)
                {
                    Folder folder = calendar.ExchangeFolder;
                    // Folders already added as Exchange sources, matched by unique id, are
                    // skipped. Adding the same calendar twice does not create a duplicate.
                    if (!existingCalendars.Contains(folder.Id.UniqueId))
                    {
                        ExchangeSource source = new ExchangeSource()
                        {
                            ItemAppearance = DrawUtils.GetRandomAppearance(),
                            CalendarId = folder.Id.UniqueId,
                            CalendarName = folder.DisplayName,
                            DataLocation = folder.ParentFolderId.UniqueId,
                            MailboxName = model.ConnectToExchange.MailboxName,
                            UseDefaultLogin = model.ConnectToExchange.UseDefaultCredentials,
                            Username = model.ConnectToExchange.Username,
                            Password = Security.ToSecureString(model.ConnectToExchange.Password),
                            ExchangeServerUrl = model.ConnectToExchange.ExchangeServerUrl,
                            Domain = model.ConnectToExchange.Domain
                        };

                        calendars.Add(source);
                    }
                }

                // OK is returned even when every checked calendar already existed.
                result = DialogResult.OK;
            }

            return result;
        }
        /// <summary>
        /// Displays the relogin form so the user can update their saved credentials for sources in
        /// the specified collection.
        /// </summary>
        /// <param name="calendars">The current source collection.</param>
        /// <returns>The result of the relogin form.</returns>
        public bool UpdateCredentials(ICalendarCollection calendars)
        {
            bool updated = false;

            // show form on UI thread
            FormError.Dispatcher.Invoke(() =>
            {
                // remove password from sources with the same mailbox
                foreach (ExchangeSource source in calendars.Where(x => x is ExchangeSource))
                {
                    if (source.MailboxName == this.MailboxName)
                    {
                        source.Password = null;
                    }
                }

                var form = new ConnectToExchangeWindow(calendars, ExchangeVersion.Exchange2010);
                form.Topmost = true;
                if (form.ShowDialog() == true)
                {
                    // update sources in the collection with the same mailbox
                    // this includes the source we're currently editing
                    foreach (ExchangeSource source in calendars.Where(x => x is ExchangeSource))
                    {
                        if (source.MailboxName == this.MailboxName)
                        {
                            source.UseDefaultLogin = form.ConnectToExchange.UseDefaultCredentials;
                            source.Username = form.ConnectToExchange.Username;
                            source.Password = Security.ToSecureString(form.ConnectToExchange.Password);
                            source.ExchangeServerUrl = form.ConnectToExchange.ExchangeServerUrl;
                            source.Domain = form.ConnectToExchange.Domain;
                        }
                    }

                    updated = true;
                }
            });

            return updated;
        }

        #endregion

        #region Private

        /// <summary>
        /// Imports the categories from the specified Exchange server if possible.
        /// </summary>
        /// <param name="service">The Exchange server connection.</param>
        /// <returns>The list of categories to import.</returns>
        private List<ICategory> ImportCategoriesInternal(ExchangeService service)
        {
            List<ICategory> list = new List<ICategory>();

            // Needs a service created with Exchange 2010 or later. The category list is read from
            // the configured mailbox.
            MasterCategoryList categoryList = MasterCategoryList.Bind(service, this.MailboxName);
            foreach (Category category in categoryList.Categories)
            {
                IAppearance appearance = new Appearance();
                switch (category.Color)
                {
                    case CategoryColor.Red:
                        appearance.BackgroundColor = Color.FromArgb(255, 26, 54);
                        appearance.BorderColor = Color.FromArgb(204, 22, 46);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Orange:
                        appearance.BackgroundColor = Color.FromArgb(255, 140, 0);
                        appearance.BorderColor = Color.FromArgb(204, 108, 0);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Peach:
                        appearance.BackgroundColor = Color.FromArgb(244, 177, 11);
                        appearance.BorderColor = Color.FromArgb(191, 136, 9);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Yellow:
                        appearance.BackgroundColor = Color.FromArgb(255, 241, 0);
                        appearance.BorderColor = Color.FromArgb(204, 190, 0);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Green:
                        appearance.BackgroundColor = Color.FromArgb(0, 158, 72);
                        appearance.BorderColor = Color.FromArgb(0, 104, 47);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Teal:
                        appearance.BackgroundColor = Color.FromArgb(0, 178, 148);
                        appearance.BorderColor = Color.FromArgb(0, 124, 102);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Olive:
                        appearance.BackgroundColor = Color.FromArgb(137, 147, 63);
                        appearance.BorderColor = Color.FromArgb(88, 94, 40);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Blue:
                        appearance.BackgroundColor = Color.FromArgb(0, 188, 242);
                        appearance.BorderColor = Color.FromArgb(0, 147, 188);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Purple:
                        appearance.BackgroundColor = Color.FromArgb(142, 105, 223);
                        appearance.BorderColor = Color.FromArgb(108, 82, 170);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Maroon:
                        appearance.BackgroundColor = Color.FromArgb(243, 0, 146);
                        appearance.BorderColor = Color.FromArgb(191, 0, 117);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.Steel:
                        appearance.BackgroundColor = Color.FromArgb(108, 126, 154);
                        appearance.BorderColor = Color.FromArgb(72, 84, 102);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.DarkSteel:
                        appearance.BackgroundColor = Color.FromArgb(66, 80, 102);
                        appearance.BorderColor = Color.FromArgb(33, 40, 51);
                        // The darker backgrounds use white text and the lighter ones use black.
                        // Each border is a darker shade of its background.
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.Gray:
                        appearance.BackgroundColor = Color.FromArgb(150, 150, 150);
                        appearance.BorderColor = Color.FromArgb(96, 96, 96);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.DarkGray:
                        appearance.BackgroundColor = Color.FromArgb(82, 85, 85);
                        appearance.BorderColor = Color.FromArgb(56, 58, 56);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.Black:
                        appearance.BackgroundColor = Color.FromArgb(40, 40, 40);
                        appearance.BorderColor = Color.FromArgb(0, 0, 0);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkRed:
                        appearance.BackgroundColor = Color.FromArgb(160, 0, 35);
                        appearance.BorderColor = Color.FromArgb(107, 0, 24);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkOrange:
                        appearance.BackgroundColor = Color.FromArgb(196, 85, 2);
                        appearance.BorderColor = Color.FromArgb(158, 72, 3);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkPeach:
                        appearance.BackgroundColor = Color.FromArgb(175, 112, 0);
                        appearance.BorderColor = Color.FromArgb(122, 77, 0);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkYellow:
                        appearance.BackgroundColor = Color.FromArgb(181, 155, 2);
                        appearance.BorderColor = Color.FromArgb(153, 130, 3);
                        appearance.ForeColor = Color.Black;
                        break;
                    case CategoryColor.DarkGreen:
                        appearance.BackgroundColor = Color.FromArgb(23, 96, 2);
                        appearance.BorderColor = Color.FromArgb(17, 68, 2);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkTeal:
                        appearance.BackgroundColor = Color.FromArgb(0, 114, 92);
                        appearance.BorderColor = Color.FromArgb(0, 86, 69);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkOlive:
                        appearance.BackgroundColor = Color.FromArgb(92, 96, 34);
                        appearance.BorderColor = Color.FromArgb(63, 64, 27);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkBlue:
                        appearance.BackgroundColor = Color.FromArgb(3, 99, 147);
                        appearance.BorderColor = Color.FromArgb(3, 81, 119);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkPurple:
                        appearance.BackgroundColor = Color.FromArgb(66, 47, 142);
                        appearance.BorderColor = Color.FromArgb(54, 39, 114);
                        appearance.ForeColor = Color.White;
                        break;
                    case CategoryColor.DarkMaroon:
                        appearance.BackgroundColor = Color.FromArgb(150, 2, 105);
                        appearance.BorderColor = Color.FromArgb(96, 1, 68);
                        appearance.ForeColor = Color.White;
                        break;
                    default:
                        // A colour outside the listed ones gives the category a null appearance
                        // rather than a default one.
                        appearance = null;
                        break;
                }

                ICategory importedCategory = new Common.Category(category.Name, appearance);
                // make sure to not add the same category more than once
                if (list.All(x => !string.Equals(x.Name, importedCategory.Name, StringComparison.CurrentCultureIgnoreCase)))
                {
                    list.Add(importedCategory);
                }
            }

            return list;
        }

        /// <summary>
        /// Attempts to initalize appointments from the Exchange server.
        /// </summary>
        /// <param name="startRange">The starting date for the calendar schedule.</param>
        /// <param name="endRange">The ending date for the calendar schedule.</param>
        /// <param name="errors">String to store any error messages that occur.</param>
        /// <param name="service">The Exchange service to query.</param>
        /// <returns>True if initialization was successful; false if there was an error.</returns>
        private bool InitializeAppointments(DateTime startRange, DateTime endRange, ref string errors, ExchangeService service)
        {
            bool success = true;

            DateTime current = startRange;
            var allAppointments = new List<Appointment>();
            // The range is fetched one month per request. For example, a range from 15 January to
            // 10 March becomes 15 January to 15 February, then 16 February to 10 March. The loop
            // stops when the next start, 11 March, passes the end. It also stops at the first
            // window that fails.
            while (current <= endRange && success)
            {
                DateTime end = current.AddMonths(1);
                if (end > endRange)
                {
                    end = endRange;
                }

                // get system folder from exchange
                CalendarView calendarView = new CalendarView(current.Date, end.Date.AddDays(1).AddSeconds(-1));
                FolderId systemFolderId = new FolderId(this.CalendarId);
                // The stored CalendarId is the folder's unique id, as saved by
                // ShowAddCalendarForm.
                FindItemsResults<Appointment> appointments = service.FindAppointments(systemFolderId, calendarView);
                
                if ((appointments != null))
                {
                    // An appointment running from one window into the next is found by both
                    // requests and kept once.
                    allAppointments.AddRange(appointments.Where(a => allAppointments.All(x => x.Id.UniqueId != a.Id.UniqueId)).ToList());
                }
                else
                {
                    // A null result ends the loop. Items from earlier windows are still processed
                    // below.
                    success = false;
                    errors += "The Exchange calendar '" + this.CalendarName + "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal." + Environment.NewLine + Environment.NewLine;
                }

                current = end.AddDays(1);
            }

            if (allAppointments.Any())
            {
                var recurringAppointmentsDictionary = new Dictionary<string, Appointment>();
                // Recurring masters are bound only when occurrence numbers are shown. Otherwise
                // the dictionary passed to each item stays empty.
                if (ScheduleItemCell.ShowOccurrenceNumber)
                {
                    foreach (Appointment item in allAppointments.Where(a => a.AppointmentType == AppointmentType.RecurringMaster))
                    {
                        try
                        {
                            // Keyed by ChangeKey, so each master is bound once even when several
                            // occurrences share it.
                            if (!recurringAppointmentsDictionary.ContainsKey(item.Id.ChangeKey))
                            {
                                Appointment recurringApp = Appointment.BindToRecurringMaster(item.Service, item.Id);
                                recurringAppointmentsDictionary.Add(item.Id.ChangeKey, recurringApp);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                string internalError = "";
                foreach (Appointment appointment in allAppointments)
                {
                    try
                    {
                        var item = new ExchangeScheduleItem(this, appointment, recurringAppointmentsDictionary);
                        _items.Add(item);
                    }
                    catch (Exception e)
                    {
                        // Only the last message is kept. A bad appointment is skipped rather than
                        // failing the whole calendar.
                        internalError = e.Message;
                    }
                }

                // we added no items, but had an internal error - abort the load
                if (_items.Count == 0 && !string.IsNullOrEmpty(internalError))
                {
                    success = false;
                    errors += "An error occurred while processing the Exchange calendar '" + this.CalendarName + "':" + Environment.NewLine + internalError;
                }
            }

            return success;
        }

        /// <summary>
        /// Attempts to initialize tasks from the Exchange server.
        /// </summary>
        /// <param name="startRange">The starting date for the calendar schedule.</param>
        /// <param name="endRange">The ending date for the calendar schedule.</param>
        /// <param name="errors">String to store any error messages that occur.</param>
        /// <param name="service">The Exchange service to query.</param>
        /// <returns>True if initialization was successful; false if there was an error.</returns>
        private bool InitializeTasks(DateTime startRange, DateTime endRange, ref string errors, ExchangeService service)
        {
            bool success = true;

            FolderId systemFolderId = new FolderId(CalendarId);

            // A page size of int.MaxValue asks for every item in the folder in one call, with no
            // date filter.
            FindItemsResults<Item> items = service.FindItems(systemFolderId, new ItemView(int.MaxValue));
            // An empty folder is reported as a missing calendar, the same as a null result.
            if (items != null && items.Any())
            {
                // FindItems does not return every property the schedule item needs. Each task is
                // loaded again with the body, categories, dates and recurrence.
                PropertySet propertySet = new PropertySet(BasePropertySet.FirstClassProperties);
                propertySet.Add(ItemSchema.Body);
                propertySet.Add(ItemSchema.Categories);
                propertySet.Add(TaskSchema.DueDate);
                propertySet.Add(TaskSchema.IsComplete);
                propertySet.Add(TaskSchema.IsRecurring);
                propertySet.Add(TaskSchema.Recurrence);
                propertySet.Add(TaskSchema.StartDate);
                propertySet.Add(ItemSchema.Subject);

                string internalError = "";
                foreach (Item item in items)
                {
                    try
                    {
                        Microsoft.Exchange.WebServices.Data.Task task = item as Microsoft.Exchange.WebServices.Data.Task;
                        // Non-task items in the folder are skipped silently.
                        if (task != null)
                        {
                            task.Load(propertySet);

                            var scheduleItem = new ExchangeScheduleItem(this, task);
                            _items.Add(scheduleItem);
                        }
                    }
                    catch (Exception e)
                    {
                        internalError = e.Message;
                    }
                }

                // we added no items, but had an internal error - abort the load
                if (_items.Count == 0 && !string.IsNullOrEmpty(internalError))
                {
                    success = false;
                    errors += "An error occurred while processing the Exchange calendar '" + this.CalendarName + "':" + Environment.NewLine + internalError;
                }
            }
            else
            {
                success = false;
                errors += "The Exchange calendar '" + this.CalendarName + "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";
            }

            return success;
        }

        #endregion
    }
}
