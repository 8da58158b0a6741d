/*
 * Checks that each plug-in assembly reading iCalendar data exports a source of the expected class,
 * and that this source reads the same two-event feed. The feed is read from a temp file, or from a
 * local HttpListener that can require Basic credentials. Exported loads the assembly by name and
 * creates the export with the given source name. Add places the source in a CalendarCollection,
 * and AssertReadsJanuary checks that a January range yields only the first event. A further test
 * round-trips a password-protected source through CalendarData and protobuf and reads the feed
 * again with the loaded copy.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Xunit;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The calendar sources that read iCalendar data (024, 025, 008, 004, 005, 006, 028, 002), each
    /// as its plug-in exports it; feeds are served from 127.0.0.1.
    /// </summary>
    public class IcsSourcesTests
    {
        /// <summary>
        /// Named "Team" through X-WR-CALNAME. Both events have times with no zone, so the expected
        /// times match the written ones. The February event must be dropped by the January range.
        /// </summary>
        private const string Feed = "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nX-WR-CALNAME:Team\r\n" +
            "BEGIN:VEVENT\r\nUID:1\r\nDTSTART:20240105T093000\r\nDTEND:20240105T103000\r\nSUMMARY:Review\r\nEND:VEVENT\r\n" +
            "BEGIN:VEVENT\r\nUID:2\r\nDTSTART:20240220T080000\r\nDTEND:20240220T090000\r\nSUMMARY:Later\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";

        /// <summary>
        /// A new source of the kind the plug-in assembly exports under sourceName. The catalog holds
        /// the assembly's types that load: under Mono its WPF windows don't.
        /// </summary>
        private static CalendarSourceICS Exported(string assembly, string sourceName)
        {
            Type[] types;
            try
            {
                // The plug-in assembly name is this prefix plus the argument.
                types = Assembly.Load("Pribedex.PrintableCal.Addins.CalendarSources." + assembly).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            var addIns = new AddIns(new AggregateCatalog(new TypeCatalog(types)));
            // Single throws unless exactly one export carries the name; Create makes a new
            // instance.
            return (CalendarSourceICS)addIns.CalendarSourceTypes.Single(s => s.Metadata.SourceName == sourceName).Value.Create();
        }

        /// <summary>
        /// Adds the source to a calendar list the way the add dialogs do, and returns it from there.
        /// </summary>
        private static ICalendarSource Add(CalendarSourceICS source, string location, string name)
        {
            // Add sets both DataLocation and CalendarId to the location.
            source.ItemAppearance = DrawUtils.GetRandomAppearance();
            source.DataLocation = location;
            source.CalendarId = location;
            source.CalendarName = name;
            var calendars = new CalendarCollection(new ProgramSettings());
            calendars.Add(source);
            // Single also checks that the new collection holds just the one calendar.
            return calendars.Single();
        }

        /// <summary>
        /// January holds only the feed's first event, with its times.
        /// </summary>
        private static void AssertReadsJanuary(ICalendarSource source)
        {
            string errors = "";
            Assert.True(source.InitializeItems(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 59, 0), ref errors), errors);
            // Single fails if the February event comes back too.
            var item = source.Items.Single();
            Assert.Equal("Review", item.Title);
            Assert.Equal(new DateTime(2024, 1, 5, 9, 30, 0), item.StartDateTime);
            Assert.Equal(new DateTime(2024, 1, 5, 10, 30, 0), item.EndDateTime);
        }

        /// <summary>
        /// Serves the feed on 127.0.0.1 at a free port until disposed; given a user, only to requests
        /// carrying that user's Basic credentials, answering others 401.
        /// </summary>
        private sealed class FeedServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public FeedServer(string user = null, string password = null)
            {
                // Binding port 0 lets the system choose a free port; the probe is stopped so the
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // The header a Basic login sends: "Basic " plus the Base64 of "user:password" in
                // UTF-8.
                string expected = user == null ? null : "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
                // Serves requests in the background until Dispose closes the listener. GetContext
                // then throws, and the catch ends the task.
                Task.Run(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context;
                        try
                        {
                            context = _listener.GetContext();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                        // The path is ignored: every allowed request gets Feed, so any address
                        // under Url works.
                        if (expected != null && context.Request.Headers["Authorization"] != expected)
                        {
                            context.Response.StatusCode = 401;
                            // The challenge header tells the client which scheme to answer with.
                            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"feed\"");
                        }
                        else
                        {
                            var body = Encoding.UTF8.GetBytes(Feed);
                            context.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        context.Response.Close();
                    }
                });
            }

            public string Url { get; }

            public void Dispose() => _listener.Close();
        }

        [Fact]
        public void IcsFileSourceReadsTheChosenFile()
        {
            // A unique temp file, deleted in the finally even if an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ics");
            File.WriteAllText(file, Feed);
            try
            {
                var source = Exported("IcsFileSource", "iCalendar File");
                AssertReadsJanuary(Add(source, file, CalendarSourceICS.GetCalendarNameFromFile(file)));
                // Add wrote the name it was given into this source, so this checks that
                // GetCalendarNameFromFile returned "Team".
                Assert.Equal("Team", source.CalendarName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The address path holds what each dialog looks for in an address before it enables OK.
        /// The dialogs check the address by downloading it once before adding the calendar.
        /// </summary>
        [Theory]
        [InlineData("IcsUrlSource", "iCalendar URL", "IcsUrlSource", "team.ics")]
        [InlineData("PublicCalendarSource", "Holidays, Sports, More", "PublicCalendarSource", "holidays.ics")]
        [InlineData("ToodledoSource", "Toodledo", "ToodledoSource", "toodledo.com/ical.ics")]
        [InlineData("iCloudSource", "iCloud", "iCloudCalendarSource", "icloud.com/published")]
        [InlineData("OutlookWebSource", "Outlook.com", "OutlookWebSource", "calendar.live.com/calendar.ics")]
        [InlineData("RememberTheMilkSource", "Remember The Milk", "RememberTheMilkSource", "rememberthemilk.com/events.ics")]
        [InlineData("YahooCalendarSource", "Yahoo! Calendar", "YahooCalendarSource", "calendar.yahoo.com/team.ics")]
        public void FeedSourceReadsTheFeedAtItsAddress(string assembly, string sourceName, string className, string path)
        {
            using (var server = new FeedServer())
            {
                var source = Exported(assembly, sourceName);
                // The concrete class must match, not just the export name.
                Assert.Equal(className, source.GetType().Name);
                source.DataLocation = server.Url + path;
                // Download returns a local file holding the fetched feed; the test deletes it
                // after reading the name.
                string checkedFile = source.Download();
                Assert.Equal("Team", CalendarSourceICS.GetCalendarNameFromFile(checkedFile));
                File.Delete(checkedFile);
                AssertReadsJanuary(Add(source, server.Url + path, "Team"));
            }
        }

        [Fact]
        public void UrlSourceReadsAFeedThatAsksForAPasswordOnlyWithIt()
        {
            using (var server = new FeedServer("ann", "s3cret"))
            {
                // On its own: under Mono a calendar list fails to handle a refused login.
                var source = Exported("IcsUrlSource", "iCalendar URL");
                source.DataLocation = server.Url + "private.ics";
                string errors = "";
                // Without credentials the server answers 401, and the status must appear in the
                // error text.
                Assert.False(source.InitializeItems(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), ref errors));
                Assert.Contains("401", errors);

                // As the dialog sets them when its authentication box is checked.
                source.IsAuthenticationRequired = true;
                source.Username = "ann";
                source.Password = Security.ToSecureString("s3cret");
                AssertReadsJanuary(source);
            }
        }

        [Fact]
        public void SourceSavedAndLoadedKeepsItsLocationAndCredentials()
        {
            using (var server = new FeedServer("ann", "s3cret"))
            {
                var saved = Exported("IcsUrlSource", "iCalendar URL");
                saved.IsAuthenticationRequired = true;
                saved.Username = "ann";
                saved.Password = Security.ToSecureString("s3cret");
                Add(saved, server.Url + "private.ics", "Private");
                // The deep clone round-trips the saved data through protobuf, as saving and
                // loading would.
                CalendarData data = ProtoBuf.Serializer.DeepClone(DataUtils.ConvertToCalendarData(saved));

                // Loaded as the add-in's start loads a saved calendar.
                var loaded = Exported("IcsUrlSource", data.SourceType);
                loaded.CalendarId = data.CalendarId;
                loaded.CalendarName = data.CalendarName;
                loaded.DataLocation = data.DataLocation;
                // Each extended option's bytes are turned back into an object under its label;
                // LoadSettings restores the credentials from them.
                loaded.LoadSettings(data.ExtendedOptions.ToDictionary(o => o.Label, o => DataUtils.ByteArrayToObject(o.Value)));

                Assert.Equal(server.Url + "private.ics", loaded.DataLocation);
                Assert.Equal("ann", loaded.Username);
                Assert.Equal("s3cret", loaded.Password.ToInsecureString());
                // The server refuses requests without credentials, so this read also shows that
                // the authentication flag survived the round trip.
                AssertReadsJanuary(loaded);
            }
        }
    }
}
