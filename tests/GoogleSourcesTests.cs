/*
 * Exercises the Google Calendar and Google Tasks sources without an interactive sign-in. Each test
 * fills the store for one account name, then builds a CalendarService or TasksService whose
 * credential carries that name. Calendar items are made the way InitializeItems makes them: a
 * request whose private paging is run by reflection, then the internal item class built with
 * Activator. Task items are built from the listed tasks. A separate test loads the add-in assembly
 * through MEF to check both sources are exported, and that an account no test fills makes
 * InitializeItems fail with an error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Tasks.v1;
using Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using GoogleTask = Google.Apis.Tasks.v1.Data.Task;
using TaskList = Google.Apis.Tasks.v1.Data.TaskList;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The Google Calendar and Google Tasks sources (023) against the stand-in services, made with
    /// a hand-made credential for an account each test fills: the items the sources' own code makes
    /// from the events and tasks, the calendar list's colours, and the failed sign-in.
    /// </summary>
    public class GoogleSourcesTests
    {
        /// <summary>
        /// The range every calendar fetch uses. The April 2 event in the calendar test falls after
        /// EndOfMarch (March 31, 23:59), so it must not appear among the items.
        /// </summary>
        private static readonly DateTime March = new DateTime(2024, 3, 1), EndOfMarch = new DateTime(2024, 3, 31, 23, 59, 0);

        /// <summary>
        /// The UserCredential carries the account name as its user id and an empty TokenResponse,
        /// so no sign-in runs here; the account string is what links the service to the store the
        /// test filled.
        /// </summary>
        private static BaseClientService.Initializer SignedIn(string account) => new BaseClientService.Initializer
        {
            HttpClientInitializer = new UserCredential(new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer
            {
                ClientSecrets = new ClientSecrets { ClientId = "client", ClientSecret = "secret" }
            }), account, new TokenResponse()),
            ApplicationName = "PrintableCal",
        };

        /// <summary>
        /// A timed EventDateTime with Date left null, unlike the all-day event, which sets Date
        /// only.
        /// </summary>
        private static EventDateTime At(DateTime time) => new EventDateTime { DateTime = time };

        /// <summary>
        /// What InitializeItems does once signed in: its request, its private paging, its item class.
        /// </summary>
        private static List<IScheduleItem> CalendarItems(GoogleCalendarSource source, CalendarService service)
        {
            EventsResource.ListRequest request = service.Events.List(source.CalendarId);
            // SingleEvents expands a recurring event into separate instances, which is why the
            // three-times weekly Standup yields three items.
            request.SingleEvents = true;
            var blocks = new List<Events>();
            // The private FetchGoogleEvents is reached by name and signature. Renaming it, or
            // changing its parameters (range start, range end, list of pages, request), makes this
            // call throw at run time rather than fail to compile. It appends one Events page per
            // fetch to blocks.
            typeof(GoogleCalendarSource).GetMethod("FetchGoogleEvents", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(source, new object[] { March, EndOfMarch, blocks, request });
            // The classic colour table is fetched only when modern colours are off; otherwise null
            // is passed to the item constructor.
            Colors classic = source.UseModernColors ? null : service.Colors.Get().Execute();
            // Activator.CreateInstance(Type, object[]) binds only public constructors, so the
            // internal item class needs a public (source, event, bool, Colors) constructor in that
            // order.
            Type itemType = typeof(GoogleCalendarSource).Assembly.GetType(typeof(GoogleCalendarSource).Namespace + ".GoogleCalendarScheduleItem");
            return blocks.SelectMany(b => b.Items)
                .Select(e => (IScheduleItem)Activator.CreateInstance(itemType, source, e, source.UseModernColors, classic)).ToList();
        }

        [Fact]
        public void BothSourcesAreExportedAndReportTheFailedSignInAsAnError()
        {
            Type[] types;
            try
            {
                // GetTypes throws ReflectionTypeLoadException when some types can't load; the
                // catch keeps the ones that did.
                types = typeof(GoogleCalendarSource).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            // Under Mono the view models' members that name WPF types (Cursor, ...) can't be read either.
            types = types.Where(t =>
            {
                // The count is never below zero, so this keeps a type exactly when enumerating its
                // parts doesn't throw.
                try { return new TypeCatalog(t).Parts.Count() >= 0; }
                catch (SystemException) { return false; }
            }).ToArray();
            // Exactly these two source names must be exported, compared in sorted order.
            Assert.Equal(new[] { "Google Calendar", "Google Tasks" },
                new AddIns(new AggregateCatalog(new TypeCatalog(types))).CalendarSourceTypes.Select(s => s.Metadata.SourceName).OrderBy(n => n));

            // Both sources get the same settings. The account "nobody" is never filled by any
            // test, so signing in must fail.
            foreach (ICalendarSource source in new ICalendarSource[] { new GoogleCalendarSource(), new GoogleTasksSource() })
            {
                source.ItemAppearance = new Appearance();
                source.CalendarId = "primary";
                source.CalendarName = "Work";
                source.DataLocation = "nobody";
                // errors starts empty, so StartsWith checks that the failure message comes first
                // and names the calendar.
                string errors = "";
                Assert.False(source.InitializeItems(March, EndOfMarch, ref errors));
                Assert.StartsWith("An error was encountered while processing the calendar 'Work':\r\n", errors);
                Assert.Empty(source.Items);
                Assert.False(source.UpdateCredentials(null));
            }
        }

        [Fact]
        public void CalendarEventsBecomeTimedAllDayRecurringAndColouredItems()
        {
            const string account = "calendar-user";
            CalendarStore store = CalendarStore.For(account);
            // Two calendars for the node view models below: one with only a ColorId, one with an
            // explicit BackgroundColor.
            store.AddCalendar(new CalendarListEntry { Id = "work", Summary = "Work", ColorId = "14", AccessRole = "owner" });
            store.AddCalendar(new CalendarListEntry { Id = "club", Summary = "Club", BackgroundColor = "#123456", AccessRole = "reader" });
            // The event palette entry that the Review event's ColorId points to; it is used only
            // in the classic colour mode.
            store.Colors.Event__["11"] = new ColorDefinition { Background = "#dc2127", Foreground = "#1d1d1d" };
            store.AddEvent("work", new Event
            {
                Summary = "Review", Location = "Room 1", ColorId = "11",
                Start = At(new DateTime(2024, 3, 5, 9, 30, 0)), End = At(new DateTime(2024, 3, 5, 10, 30, 0)),
                Attendees = new List<EventAttendee> { new EventAttendee { DisplayName = "Ann", Email = "ann@example.org" }, new EventAttendee { Email = "bob@example.org" } }
            });
            // All-day event: Date only, with the end on the following day. The item is expected to
            // end at 23:59:59 on March 7, not on March 8.
            store.AddEvent("work", new Event { Summary = "Offsite", Start = new EventDateTime { Date = "2024-03-07" }, End = new EventDateTime { Date = "2024-03-08" } });
            store.AddEvent("work", new Event
            {
                Summary = "Standup", Start = At(new DateTime(2024, 3, 4, 8, 0, 0)), End = At(new DateTime(2024, 3, 4, 8, 15, 0)),
                Recurrence = new List<string> { "RRULE:FREQ=WEEKLY;COUNT=3" }
            });
            store.AddEvent("work", new Event { Summary = "April", Start = At(new DateTime(2024, 4, 2, 9, 0, 0)), End = At(new DateTime(2024, 4, 2, 10, 0, 0)) });
            var service = new CalendarService(SignedIn(account));

            var source = new GoogleCalendarSource { CalendarId = "work", CalendarName = "Work", DataLocation = account, ItemAppearance = new Appearance { IsBold = true } };
            List<IScheduleItem> items = CalendarItems(source, service);
            // Items come in start order: Standup on the 4th, Review on the 5th, Offsite on the
            // 7th, then Standup on the 11th and 18th.
            Assert.Equal(new[] { "Standup", "Review", "Offsite", "Standup", "Standup" }, items.Select(i => i.Title));

            IScheduleItem review = items[1];
            Assert.Equal((new DateTime(2024, 3, 5, 9, 30, 0), new DateTime(2024, 3, 5, 10, 30, 0), false, false, "Room 1"),
                (review.StartDateTime, review.EndDateTime, review.IsAllDay, review.IsRecurring, review.Location));
            // The second attendee has no DisplayName, so its Name is expected as "".
            Assert.Equal(new[] { ("Ann", "ann@example.org"), ("", "bob@example.org") }, review.MeetingAttendees.Select(a => (a.Name, a.EmailAddress)));
            // In modern mode Review's colours are not the palette entry above. IsBold comes from
            // the source's ItemAppearance.
            Assert.Equal((Color.FromArgb(213, 0, 0).ToArgb(), Color.White.ToArgb(), true),
                (review.Appearance.BackgroundColor.ToArgb(), review.Appearance.ForeColor.ToArgb(), review.Appearance.IsBold));

            IScheduleItem offsite = items[2];
            Assert.Equal((new DateTime(2024, 3, 7), new DateTime(2024, 3, 7, 23, 59, 59), true), (offsite.StartDateTime, offsite.EndDateTime, offsite.IsAllDay));
            // An event without a ColorId shares the source's Appearance object itself, not a copy.
            Assert.Same(source.ItemAppearance, offsite.Appearance);

            IScheduleItem[] standups = items.Where(i => i.Title == "Standup").ToArray();
            Assert.Equal(new[] { 4, 11, 18 }, standups.Select(i => i.StartDateTime.Day));
            Assert.All(standups, i => Assert.True(i.IsRecurring && i.StartDateTime.Hour == 8 && (i.EndDateTime - i.StartDateTime).TotalMinutes == 15));

            // The classic colour set takes the event colour from Google's palette and the calendar's from the classic table.
            source.CalendarOptions[1].Value = "Classic (with black text)";
            // The test expects this option to switch UseModernColors off, so CalendarItems now
            // fetches the palette. #dc2127 gives 220, 33, 39 and #1d1d1d gives 29, 29, 29.
            review = CalendarItems(source, service)[1];
            Assert.Equal((Color.FromArgb(220, 33, 39).ToArgb(), Color.FromArgb(29, 29, 29).ToArgb()),
                (review.Appearance.BackgroundColor.ToArgb(), review.Appearance.ForeColor.ToArgb()));

            CalendarListEntry[] calendars = service.CalendarList.List().Execute().Items.ToArray();
            // The second argument chooses modern or classic colours for the calendar's ColorId.
            var modern = new CalendarNodeViewModel(calendars[0], true);
            var classic = new CalendarNodeViewModel(calendars[0], false);
            var club = new CalendarNodeViewModel(calendars[1], true);
            Assert.Equal(("work", "Work", Color.FromArgb(3, 155, 229).ToArgb(), Color.White.ToArgb()),
                (modern.Id, modern.Name, modern.Appearance.BackgroundColor.ToArgb(), modern.Appearance.ForeColor.ToArgb()));
            Assert.Equal((Color.FromArgb(159, 225, 231).ToArgb(), Color.Black.ToArgb()), (classic.Appearance.BackgroundColor.ToArgb(), classic.Appearance.ForeColor.ToArgb()));
            // The explicit colour #123456 is used directly, giving 18, 52, 86.
            Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), club.Appearance.BackgroundColor.ToArgb());
        }

        [Fact]
        public void TasksBecomeAllDayItemsOnTheirDueDayMarkedWhenCompleted()
        {
            const string account = "tasks-user";
            TasksStore store = TasksStore.For(account);
            store.AddTaskList(new TaskList { Id = "chores", Title = "Chores" });
            // Each due time is UTC midnight of the day, converted to local time. The expected
            // start is plain midnight of that same day, so the test holds in any time zone only if
            // the item takes the due day as UTC.
            DateTime Due(int day) => new DateTime(2024, 3, day, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
            store.AddTask("chores", new GoogleTask { Title = "Taxes", Notes = "Form 1", Due = Due(15) });
            store.AddTask("chores", new GoogleTask { Title = "Invoice", Due = Due(10), Completed = Due(9) });
            store.AddTask("chores", new GoogleTask { Title = "Someday" });
            var service = new TasksService(SignedIn(account));

            var source = new GoogleTasksSource { CalendarId = "chores", CalendarName = "Chores", ItemAppearance = new Appearance() };
            // The internal task item class, built through its public (source, task) constructor.
            Type itemType = typeof(GoogleTasksSource).Assembly.GetType(typeof(GoogleTasksSource).Namespace + ".GoogleTaskScheduleItem");
            IScheduleItem[] items = service.Tasks.List("chores").Execute().Items
                .Select(t => (IScheduleItem)Activator.CreateInstance(itemType, source, t)).ToArray();

            // A task with Completed set gets " (Completed)" appended to its title.
            Assert.Equal(new[] { ("Taxes", false), ("Invoice (Completed)", true), ("Someday", false) }, items.Select(i => (i.Title, i.IsCompleted)));
            Assert.All(items, i => Assert.True(i.ItemType == ScheduleItemType.Task && i.Appearance == source.ItemAppearance));
            // Notes become Description, and a due task spans its whole day as an all-day item.
            Assert.Equal((new DateTime(2024, 3, 15), new DateTime(2024, 3, 15, 23, 59, 59), true, "Form 1"),
                (items[0].StartDateTime, items[0].EndDateTime, items[0].IsAllDay, items[0].Description));
            // Invoice starts on its due day (the 10th), not on its completion day (the 9th).
            Assert.Equal(new DateTime(2024, 3, 10), items[1].StartDateTime);
            // A task without Due keeps DateTime.MinValue and is not all-day.
            Assert.Equal((DateTime.MinValue, false), (items[2].StartDateTime, items[2].IsAllDay));
        }
    }
}
