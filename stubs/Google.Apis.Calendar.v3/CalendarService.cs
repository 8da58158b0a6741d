// Stand-in for CalendarService of the Google Calendar API v3 client (Google.Apis.Calendar.v3): that
// client package isn't served and Google can't be reached here. It is a real BaseClientService (made
// from the real Initializer and credential), whose requests are answered from the signed-in account's
// CalendarStore instead of over HTTP.
using System.Collections.Generic;
using System.Net;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : BaseClientService
    {
        public CalendarService(Initializer initializer) : base(initializer)
        {
            CalendarList = new CalendarListResource(this);
            Colors = new ColorsResource(this);
            Events = new EventsResource(this);
        }

        public override string Name => "calendar";

        public override string BaseUri => "https://www.googleapis.com/calendar/v3/";

        public override string BasePath => "calendar/v3/";

        public override IList<string> Features => new string[0];

        public virtual CalendarListResource CalendarList { get; }

        public virtual ColorsResource Colors { get; }

        public virtual EventsResource Events { get; }

        public static class Scope
        {
            public const string CalendarReadonly = "https://www.googleapis.com/auth/calendar.readonly";
        }

        /// <summary>The signed-in user's calendars; without a user's credential Google refuses the request.</summary>
        internal CalendarStore Store
        {
            get
            {
                string account = (HttpClientInitializer as UserCredential)?.UserId;
                if (account == null)
                    throw new GoogleApiException(Name, "Login Required.") { HttpStatusCode = HttpStatusCode.Unauthorized };
                return CalendarStore.For(account);
            }
        }
    }
}
