// Stand-in for ExchangeService (Microsoft.Exchange.WebServices.Data): the client library isn't served
// and an Exchange server can't be had here; each call is answered from the StandInExchangeServer
// registered at the service's Url, after checking the service's credentials there.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010
    }

    [Flags]
    public enum TraceFlags : long
    {
        None = 0
    }

    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public class ExchangeService
    {
        public ExchangeService(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
        }

        public ExchangeVersion RequestedServerVersion { get; }

        public Uri Url { get; set; }

        public bool UseDefaultCredentials { get; set; }

        public ICredentials Credentials { get; set; }

        public bool TraceEnabled { get; set; }

        public TraceFlags TraceFlags { get; set; }

        /// <summary>Milliseconds; the in-memory answers never wait.</summary>
        public int Timeout { get; set; } = 100000;

        /// <summary>Finds the server holding the mailbox and sets Url to its EWS address.</summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            const string notFound = "The Autodiscover service couldn't be located.";
            StandInMailbox mailbox = StandInExchangeServer.FindMailbox(emailAddress);
            if (mailbox == null)
                throw new AutodiscoverLocalException(notFound);

            // An answer from a host other than the mailbox's domain is a redirection the caller must allow.
            Uri url = mailbox.Server.Url;
            string domain = emailAddress.Substring(emailAddress.IndexOf('@') + 1);
            bool sameDomain = string.Equals(url.Host, domain, StringComparison.OrdinalIgnoreCase) ||
                              string.Equals(url.Host, "autodiscover." + domain, StringComparison.OrdinalIgnoreCase);
            if (!sameDomain && !validateRedirectionUrlCallback(new Uri(url, "/autodiscover/autodiscover.xml").AbsoluteUri))
                throw new AutodiscoverLocalException(notFound);

            // Autodiscover needs the same sign-in as EWS; refused everywhere, it finds nothing.
            if (mailbox.Server.SignIn(this) == null)
                throw new AutodiscoverLocalException(notFound);
            Url = url;
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            return Resolve(parentFolderId).FindFolders(view);
        }

        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            return FindFolders(new FolderId(parentFolderName), view);
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, ItemView view)
        {
            Folder folder = Resolve(parentFolderId);
            return FindItemsResults<Item>.Page(folder.StoredItems.Select(i => i.BoundTo<Item>(this)), view.Offset, view.PageSize);
        }

        /// <summary>
        /// The appointments overlapping the view, recurring series expanded into their occurrences,
        /// ordered by start.
        /// </summary>
        public FindItemsResults<Appointment> FindAppointments(FolderId parentFolderId, CalendarView calendarView)
        {
            Folder folder = Resolve(parentFolderId);
            if (!(folder is CalendarFolder))
                throw new ServiceResponseException("The specified folder is not a calendar folder.");

            var found = new List<Appointment>();
            foreach (Appointment appointment in folder.StoredItems.OfType<Appointment>())
                found.AddRange(appointment.Expand(calendarView.StartDate, calendarView.EndDate));
            return FindItemsResults<Appointment>.Page(found.OrderBy(a => a.Start).Select(a => a.BoundTo<Appointment>(this)), 0, int.MaxValue);
        }

        /// <summary>Signs in at Url and finds the folder the id names, as the signed-in user may see it.</summary>
        internal Folder Resolve(FolderId folderId)
        {
            StandInExchangeServer server = Connect();
            StandInMailbox user = server.SignIn(this);
            if (user == null)
                throw StandInExchangeServer.Unauthorized();

            Folder folder = null;
            StandInMailbox owner = null;
            if (folderId.UniqueId != null)
            {
                folder = server.FindFolder(folderId.UniqueId);
                owner = server.OwnerOf(folderId.UniqueId);
            }
            else if (folderId.FolderName == WellKnownFolderName.PublicFoldersRoot)
                folder = server.PublicFoldersRoot;
            else
            {
                owner = folderId.Mailbox == null ? user : server.Mailboxes.FirstOrDefault(m =>
                    string.Equals(m.SmtpAddress, folderId.Mailbox.Address, StringComparison.OrdinalIgnoreCase));
                folder = owner?.WellKnownFolder(folderId.FolderName.Value);
            }

            if (folder == null)
                throw new ServiceResponseException("The specified folder could not be found in the store.");
            if (owner != null && owner != user)
                throw new ServiceResponseException("Access is denied. Check credentials and try again.");
            return folder.BoundTo(this);
        }

        /// <summary>Finds the recurring series an item id names (an occurrence's id begins with its series' id).</summary>
        internal Appointment ResolveRecurringMaster(ItemId itemId)
        {
            string masterId = itemId.UniqueId.Split('#')[0];
            Appointment master = Connect().AllFolders().SelectMany(f => f.StoredItems).OfType<Appointment>()
                .FirstOrDefault(a => a.Id.UniqueId == masterId && a.Recurrence != null);
            if (master == null)
            {
                Resolve(new FolderId(WellKnownFolderName.MsgFolderRoot)); // signs in first, as the server would
                throw new ServiceResponseException("The specified object was not found in the store.");
            }
            Resolve(master.ParentFolderId);
            return master.BoundTo<Appointment>(this);
        }

        internal StandInExchangeServer Connect()
        {
            if (Url == null)
                throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
            StandInExchangeServer server = StandInExchangeServer.At(Url);
            if (server == null)
                throw new ServiceRequestException("The request failed. Unable to connect to the remote server",
                    new WebException("Unable to connect to the remote server", WebExceptionStatus.ConnectFailure));
            return server;
        }
    }
}
