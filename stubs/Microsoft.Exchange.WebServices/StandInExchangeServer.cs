// The Exchange Web Services stand-in's own set-up API (not part of the EWS client library): an Exchange
// server can't be had here, so a test or host registers in-memory servers, by EWS URL, each holding
// mailboxes (sign-in name, password, folders, items) and public folders. ExchangeService answers from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;

namespace Microsoft.Exchange.WebServices.Data
{
    public sealed class StandInExchangeServer
    {
        private static readonly List<StandInExchangeServer> _servers = new List<StandInExchangeServer>();
        private readonly List<StandInMailbox> _mailboxes = new List<StandInMailbox>();

        private StandInExchangeServer(Uri url)
        {
            Url = url;
        }

        /// <summary>Registers a server answering at the EWS URL (e.g. https://mail.example/EWS/Exchange.asmx).</summary>
        public static StandInExchangeServer Add(string ewsUrl)
        {
            var server = new StandInExchangeServer(new Uri(ewsUrl));
            lock (_servers)
                _servers.Add(server);
            return server;
        }

        /// <summary>Forgets every registered server.</summary>
        public static void RemoveAll()
        {
            lock (_servers)
                _servers.Clear();
        }

        public Uri Url { get; }

        public Folder PublicFoldersRoot { get; } = new Folder { DisplayName = "IPM_SUBTREE" };

        public IReadOnlyList<StandInMailbox> Mailboxes
        {
            get { lock (_servers) return _mailboxes.ToList(); }
        }

        /// <summary>
        /// Adds a mailbox whose user signs in with userName (or the SMTP address) and password. It has a
        /// Calendar and a Tasks folder below its root.
        /// </summary>
        public StandInMailbox AddMailbox(string smtpAddress, string userName, string password)
        {
            var mailbox = new StandInMailbox(this, smtpAddress, userName, password);
            lock (_servers)
                _mailboxes.Add(mailbox);
            return mailbox;
        }

        internal static StandInExchangeServer At(Uri url)
        {
            lock (_servers)
                return _servers.FirstOrDefault(s => Uri.Compare(s.Url, url, UriComponents.SchemeAndServer | UriComponents.Path,
                    UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
        }

        internal static StandInMailbox FindMailbox(string smtpAddress)
        {
            lock (_servers)
                return _servers.SelectMany(s => s._mailboxes).FirstOrDefault(m =>
                    string.Equals(m.SmtpAddress, smtpAddress, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The mailbox whose user the service's credentials sign in as, or null if refused.</summary>
        internal StandInMailbox SignIn(ExchangeService service)
        {
            if (service.UseDefaultCredentials)
                return Mailboxes.FirstOrDefault(m => m.AcceptsDefaultCredentials);

            NetworkCredential credential = service.Credentials?.GetCredential(Url, "Basic");
            if (credential == null)
                return null;
            return Mailboxes.FirstOrDefault(m =>
                (string.Equals(m.UserName, credential.UserName, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(m.SmtpAddress, credential.UserName, StringComparison.OrdinalIgnoreCase)) &&
                m.Password == credential.Password);
        }

        internal IEnumerable<Folder> AllFolders()
        {
            return Mailboxes.Select(m => m.Root).Append(PublicFoldersRoot).SelectMany(f => f.Descendants().Prepend(f));
        }

        internal Folder FindFolder(string uniqueId)
        {
            return AllFolders().FirstOrDefault(f => f.Id.UniqueId == uniqueId);
        }

        /// <summary>The mailbox whose tree holds the folder; null for a public folder.</summary>
        internal StandInMailbox OwnerOf(string folderUniqueId)
        {
            return Mailboxes.FirstOrDefault(m => m.Root.Descendants().Prepend(m.Root).Any(f => f.Id.UniqueId == folderUniqueId));
        }

        /// <summary>What the EWS client throws when the server answers HTTP 401.</summary>
        internal static ServiceRequestException Unauthorized()
        {
            const string message = "The remote server returned an error: (401) Unauthorized.";
            var response = (HttpWebResponse)FormatterServices.GetUninitializedObject(typeof(UnauthorizedResponse));
            return new ServiceRequestException("The request failed. " + message,
                new WebException(message, null, WebExceptionStatus.ProtocolError, response));
        }

        /// <summary>An HTTP answer with status 401, made without a connection (see Unauthorized).</summary>
        private sealed class UnauthorizedResponse : HttpWebResponse
        {
            private UnauthorizedResponse(SerializationInfo info, StreamingContext context) : base(info, context) { }

            public override HttpStatusCode StatusCode => HttpStatusCode.Unauthorized;
        }
    }

    public sealed class StandInMailbox
    {
        internal StandInMailbox(StandInExchangeServer server, string smtpAddress, string userName, string password)
        {
            Server = server;
            SmtpAddress = smtpAddress;
            UserName = userName;
            Password = password;
            Root = new Folder { DisplayName = "Top of Information Store" };
            Calendar = Root.AddFolder(new CalendarFolder { DisplayName = "Calendar" });
            Tasks = Root.AddFolder(new TasksFolder { DisplayName = "Tasks" });
        }

        public StandInExchangeServer Server { get; }

        public string SmtpAddress { get; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>Whether the Windows user running the program signs in as this mailbox's user.</summary>
        public bool AcceptsDefaultCredentials { get; set; }

        /// <summary>The mailbox's MsgFolderRoot.</summary>
        public Folder Root { get; }

        public CalendarFolder Calendar { get; }

        public TasksFolder Tasks { get; }

        internal Folder WellKnownFolder(WellKnownFolderName name)
        {
            switch (name)
            {
                case WellKnownFolderName.MsgFolderRoot: return Root;
                case WellKnownFolderName.Calendar: return Calendar;
                case WellKnownFolderName.Tasks: return Tasks;
                default: return null;
            }
        }
    }
}
