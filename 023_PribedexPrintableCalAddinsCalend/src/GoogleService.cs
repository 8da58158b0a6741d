using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Tasks.v1;
using Google.Apis.Tasks.v1.Data;
using Google.Apis.Util.Store;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
    // Google service wrapper class
    // Singleton pattern
    class GoogleService
    {
        #region Private members

        private const string PASSPHRASE = "YOUR_PASSPHRASE_HERE";

        private const string KEY = "YOUR_ENCRYPTED_KEY_HERE";

        private const string STORAGE = "YOUR_ENCRYPTED_STORAGE_HERE";

        // To restrict the token accessibility to only what we need
        private static readonly List<string> _scopes = new List<string>();

        private static GoogleService _instance = null;
        #endregion

        private GoogleService()
        {
            // By-default, get read-only access to Calendar & Tasks service
            if (_scopes.Count == 0)
            {
                _scopes.Add(CalendarService.Scope.CalendarReadonly);
                _scopes.Add(global::Google.Apis.Tasks.v1.TasksService.Scope.TasksReadonly);
            }
        }
        #region Public properties

        /// <summary>
        /// Gets the google service wrapper instance providing google
        /// services
        /// </summary>
        public static GoogleService Instance
        {
            get
            {
                return _instance ?? (_instance = new GoogleService());
            }
        }

        /// <summary>
        /// Account names for known connected accounts
        /// </summary>
        public IList<string> AccountNames
        {
            get
            {
                List<string> names = new List<string>();

                // Enumerate all accounts with saved credentials
                DirectoryInfo info = new
                    DirectoryInfo(FileUtils.LocalDataPath);
                // This prefix plus the account name is the token file name the FileDataStore
                // writes in ConnectAsync. It must match the name RemoveAccount deletes.
                FileInfo[] saved_creds = info.GetFiles(
                    "Google.Apis.Auth.OAuth2.Responses.TokenResponse-*",
                    SearchOption.TopDirectoryOnly);

                foreach (FileInfo fi in saved_creds)
                {
                    string name = fi.Name.Substring(
                        "Google.Apis.Auth.OAuth2.Responses.TokenResponse-".Length);
                    // A file named exactly the prefix leaves an empty name and is skipped.
                    if (name.Length > 0)
                    {
                        // Add to list
                        names.Add(name);
                    }
                }

                return names;
            }
        }
        /// <summary>
        /// Gets a list of available Google calendars
        /// </summary>
        public IList<CalendarListEntry> Calendars
        {
            get
            {
                // Only valid after ConnectAsync has set CalendarService. Each read makes a new
                // request to Google.
                return CalendarService.CalendarList.List().Execute().Items;
            }
        }
        /// <summary>
        /// Gets the underlying Google Calendar service object
        /// </summary>
        public CalendarService CalendarService { get; private set; }

        /// <summary>
        /// Gets a list of available Task Lists
        /// </summary>
        public IList<TaskList> TaskLists
        {
            get
            {
                // Only valid after ConnectAsync has set TasksService. Each read makes a new
                // request.
                return TasksService.Tasklists.List().Execute().Items;
            }
        }

        /// <summary>
        /// Gets the underlying Google Tasks service api
        /// </summary>
        public TasksService TasksService { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes the underlying services in order to communicate with
        /// google for the given account name
        /// </summary>
        public async System.Threading.Tasks.Task ConnectAsync(string accountName)
        {
            // Reuses the token saved under accountName if there is one; otherwise the user signs
            // in through the browser and the new token is saved. With the second FileDataStore
            // argument true, LocalDataPath is used as given rather than under the user's AppData
            // folder.
            UserCredential cred = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                new ClientSecrets
                {
                    ClientId = Crypto.DecryptStringAES(
                    ClientCredentials.ClientIdentifierEncrypted, PASSPHRASE),
                    ClientSecret = Crypto.DecryptStringAES(
                    ClientCredentials.ClientSecretEncrypted, PASSPHRASE)
                },
                _scopes, accountName, CancellationToken.None,  new FileDataStore(
                FileUtils.LocalDataPath, true));

            // Create the service.
            CalendarService = new CalendarService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = cred,
                ApplicationName = "PrintableCal",
            });
            // Both services share one credential, so a single sign-in covers the Calendar and
            // Tasks scopes.
            TasksService = new TasksService(new BaseClientService.Initializer()
            {
                HttpClientInitializer = cred,
                ApplicationName = "PrintableCal",
            });
        }

        /// <summary>
        /// Removes the saved token of the account from our records.
        /// This will cause it not be re-used the next time we connect to Google.
        /// Note that we don't revoke access if the token got compromised or
        /// the user left the organization.
        /// </summary>
        public void RemoveAccount(string accountName)
        {
            string token = Path.Combine(FileUtils.LocalDataPath,
                "Google.Apis.Auth.OAuth2.Responses.TokenResponse-"
                + accountName);
            if (File.Exists(token))
            {
                // Only the local file is removed. Access is not revoked, and the next ConnectAsync
                // for this account asks the user to sign in again.
                File.Delete(token);
            }
        }

        #endregion
    }
}
