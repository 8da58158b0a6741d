/*
 * Tests the two Outlook calendar sources by filling a fresh profile's default calendar or task
 * folder through the Outlook interop objects, then driving each source's folder-selection dialog.
 * RunDialog builds a calendar collection, shows the form, lets a callback inspect the form's
 * private tree or list through Field and tick an entry, then clicks OK and returns the same
 * collection, now holding what the dialog added. Each test then calls InitializeItems for January
 * and checks the items read. Finally it reopens the dialog with that source plus one the dialog
 * cannot list, to check that unticking removes only the listed one.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinTree;
using Microsoft.Office.Interop.Outlook;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using OutlookSourceParts = Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;
using OutlookTasksParts = Pribedex.PrintableCal.Addins.CalendarSources.OutlookTasksSource;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The Outlook (026) and Outlook Tasks (027) sources against the Outlook stand-in's profile,
    /// which each test fills anew: the folders their WinForms dialogs list (under xvfb), the source
    /// a dialog adds, and the items it reads for January 2024.
    /// </summary>
    public class OutlookSourcesTests
    {
        /// <summary>
        /// EndOfJanuary is 23:59 on the 31st, so February's "Later" appointment falls outside the
        /// range and is expected to be missing.
        /// </summary>
        private static readonly DateTime January = new DateTime(2024, 1, 1), EndOfJanuary = new DateTime(2024, 1, 31, 23, 59, 0);

        /// <summary>
        /// A static constructor runs before the class is first used, so these variables are set
        /// before any test creates an Outlook Application.
        /// </summary>
        static OutlookSourcesTests()
        {
            // The GUID suffix gives each run a temporary home folder that no earlier run has used.
            string home = Path.Combine(Path.GetTempPath(), "outlook-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        /// <summary>
        /// A fresh profile's default folder of that kind.
        /// </summary>
        private static MAPIFolder NewProfile(OlDefaultFolders kind)
        {
            // A first Application is quit before a second one is created and asked for the folder;
            // the tests then expect the folder to hold only the items they add, as the exact item
            // lists below show.
            new Microsoft.Office.Interop.Outlook.Application().Quit();
            return new Microsoft.Office.Interop.Outlook.Application().Session.GetDefaultFolder(kind);
        }

        private static AppointmentItem Appointment(MAPIFolder folder, string subject, DateTime start, DateTime end)
        {
            // Items.Add returns an untyped item; the cast matches the olAppointmentItem kind
            // requested.
            var item = (AppointmentItem)folder.Items.Add(OlItemType.olAppointmentItem);
            item.Subject = subject;
            item.Start = start;
            item.End = end;
            return item;
        }

        /// <summary>
        /// complete defaults to false, so tasks are open unless a test says otherwise.
        /// </summary>
        private static TaskItem Task(MAPIFolder folder, string subject, DateTime due, bool complete = false)
        {
            var item = (TaskItem)folder.Items.Add(OlItemType.olTaskItem);
            item.Subject = subject;
            item.DueDate = due;
            item.Complete = complete;
            return item;
        }

        /// <summary>
        /// Shows the dialog on the calendar list (empty unless given; its Load lists the folders),
        /// lets check look and tick, clicks OK, and returns the list.
        /// </summary>
        private static ICalendarCollection RunDialog(Func<ICalendarCollection, Form> newForm, Action<Form> check, params ICalendarSource[] sources)
        {
            // The collection is empty unless sources are passed in; the dialog changes it in
            // place, which is why this same object is returned after OK.
            var calendars = new CalendarCollection(new ProgramSettings());
            foreach (ICalendarSource source in sources)
                calendars.Add(source);
            using (Form form = newForm(calendars))
            {
                // Show returns at once, unlike ShowDialog, so check can run on the loaded form
                // before OK is clicked.
                form.Show();
                check(form);
                // This simulates the OK button; the using block then disposes the form.
                form.AcceptButton.PerformClick();
            }
            return calendars;
        }

        /// <summary>
        /// Reads a private instance field by name through reflection; if the field is renamed,
        /// GetField returns null and the call throws.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static string[] ExportedSourceNames(string assembly)
        {
            Type[] types;
            try
            {
                // GetTypes throws when some types cannot be loaded, and the types that did load
                // are taken from the exception instead.
                types = Assembly.Load("Pribedex.PrintableCal.Addins.CalendarSources." + assembly).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // In the exception's Types array, types that failed to load are null, so they are
                // dropped.
                types = e.Types.Where(t => t != null).ToArray();
            }
            // The MEF catalog holds only this assembly's types, so the names returned are exactly
            // the sources it exports.
            return new AddIns(new AggregateCatalog(new TypeCatalog(types))).CalendarSourceTypes.Select(s => s.Metadata.SourceName).ToArray();
        }

        [Fact]
        public void OutlookSourceListsCalendarFoldersAndReadsAppointmentsWithCategoryColours()
        {
            Assert.Equal(new[] { "Outlook (Local)" }, ExportedSourceNames("OutlookSource"));

            MAPIFolder calendar = NewProfile(OlDefaultFolders.olFolderCalendar);
            calendar.Store.Categories.Add("Work", OlCategoryColor.olCategoryColorRed);
            MAPIFolder holidays = calendar.Folders.Add("Holidays");
            Appointment(calendar, "Review", new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0)).Categories = "Work";
            Appointment(calendar, "Offsite", new DateTime(2024, 1, 10), new DateTime(2024, 1, 11)).AllDayEvent = true;
            // The test expects weekly occurrences ending on the 23rd: the 2nd, 9th, 16th and 23rd,
            // each at 8:00 for 15 minutes.
            Appointment(calendar, "Standup", new DateTime(2024, 1, 2, 8, 0, 0), new DateTime(2024, 1, 2, 8, 15, 0)).GetRecurrencePattern().PatternEndDate = new DateTime(2024, 1, 23);
            Appointment(calendar, "Later", new DateTime(2024, 2, 5, 9, 0, 0), new DateTime(2024, 2, 5, 10, 0, 0));

            var source = RunDialog(c => new OutlookSourceParts.FormSelectOutlookCalendars(c), form =>
            {
                UltraTreeNode store = Field<UltraTree>(form, "ultraTree").Nodes.Single();
                UltraTreeNode node = store.Nodes.Single();
                Assert.Equal(("Outlook Data File", "Calendar", calendar.EntryID), (store.Text, node.Text, node.Key));
                Assert.Equal(("Holidays", holidays.EntryID), (node.Nodes.Single().Text, node.Nodes.Single().Key));
                node.CheckedState = CheckState.Checked;
            }).Single();
            Assert.Equal((typeof(OutlookSourceParts.OutlookSource), calendar.EntryID, "Calendar"), (source.GetType(), source.CalendarId, source.CalendarName));

            string errors = "";
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            var items = source.Items.OrderBy(i => i.StartDateTime).ToList();
            // Sorted by start: Standup on the 2nd, Review on the 5th, Standup on the 9th, Offsite
            // on the 10th, then Standup on the 16th and 23rd. "Later", on 5 February, is not read.
            Assert.Equal(new[] { "Standup", "Review", "Standup", "Offsite", "Standup", "Standup" }, items.Select(i => i.Title));

            IScheduleItem review = items[1];
            Assert.Equal((new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0), false), (review.StartDateTime, review.EndDateTime, review.IsRecurring));
            Assert.Equal("Work", review.Categories.Single());
            // Review's appearance is expected to take the colour of its red "Work" category.
            Assert.Equal(Color.FromArgb(240, 125, 136).ToArgb(), review.Appearance.BackgroundColor.ToArgb());

            IScheduleItem offsite = items[3];
            // The all-day item ends at 23:59:59 on its own day, not at midnight on the 11th as it
            // was entered.
            Assert.Equal((new DateTime(2024, 1, 10), new DateTime(2024, 1, 10, 23, 59, 59), true), (offsite.StartDateTime, offsite.EndDateTime, offsite.IsAllDay));
            // An item without a category shares the source's own appearance object, not a copy of
            // it.
            Assert.Same(source.ItemAppearance, offsite.Appearance);

            var standups = items.Where(i => i.Title == "Standup").ToList();
            Assert.Equal(new[] { 2, 9, 16, 23 }, standups.Select(i => i.StartDateTime.Day));
            Assert.All(standups, i => Assert.True(i.IsRecurring && i.StartDateTime.Hour == 8 && (i.EndDateTime - i.StartDateTime).TotalMinutes == 15));

            // Opened again, the calendar shows ticked; unticked, OK removes it, but not a calendar the dialog did not list.
            var gone = new OutlookSourceParts.OutlookSource { CalendarId = "gone" };
            // "gone" is not in the tree, so it stays; unticking the listed calendar removes the
            // other source and leaves "gone" as the only entry.
            Assert.Same(gone, RunDialog(c => new OutlookSourceParts.FormSelectOutlookCalendars(c), form =>
            {
                UltraTreeNode node = Field<UltraTree>(form, "ultraTree").Nodes.Single().Nodes.Single();
                Assert.Equal(CheckState.Checked, node.CheckedState);
                node.CheckedState = CheckState.Unchecked;
            }, source, gone).Single());
        }

        [Fact]
        public void OutlookTasksSourceListsTaskFoldersAndReadsDueOpenAndCompletedTasks()
        {
            Assert.Equal(new[] { "Outlook Tasks (Local)" }, ExportedSourceNames("OutlookTasksSource"));

            MAPIFolder tasks = NewProfile(OlDefaultFolders.olFolderTasks);
            MAPIFolder errands = tasks.Folders.Add("Errands");
            Task(tasks, "Report", new DateTime(2024, 1, 15)).Categories = "Work, Urgent";
            Task(tasks, "Invoice", new DateTime(2024, 1, 3), complete: true);
            Task(tasks, "Taxes", new DateTime(2023, 12, 20));
            Task(tasks, "Filed", new DateTime(2023, 12, 1), complete: true);
            Task(tasks, "Plan", new DateTime(2024, 3, 1));
            // Expected in the result with MinValue start and end, placed first in start order.
            Task(tasks, "Someday", new DateTime(4501, 1, 1), complete: true); // Outlook's "None" due date
            Task(errands, "Groceries", new DateTime(2024, 1, 4));

            var source = RunDialog(c => new OutlookTasksParts.FormSelectOutlookCalendars(c), form =>
            {
                var listed = Field<UltraListView>(form, "ultraListView").Items;
                // The list is sorted by text because the test does not fix the order in which the
                // dialog lists folders.
                Assert.Equal(new[] { ("Errands", errands.EntryID), ("Tasks", tasks.EntryID) }, listed.Select(i => (i.Text, i.Key)).OrderBy(i => i.Text));
                listed.Single(i => i.Key == tasks.EntryID).CheckState = CheckState.Checked;
            }).Single();
            Assert.Equal((typeof(OutlookTasksParts.OutlookTasksSource), tasks.EntryID, "Tasks"), (source.GetType(), source.CalendarId, source.CalendarName));

            string errors = "";
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            var items = source.Items.OrderBy(i => i.StartDateTime).ToList();
            // Taxes is included although it is overdue from December. Filed, completed in
            // December, and Plan, due in March, are excluded, and so is Groceries, because the
            // Errands folder was not ticked.
            Assert.Equal(new[] { ("Someday", true), ("Taxes", false), ("Invoice", true), ("Report", false) }, items.Select(i => (i.Title, i.IsCompleted)));
            Assert.Equal(new[] { DateTime.MinValue, DateTime.MinValue }, new[] { items[0].StartDateTime, items[0].EndDateTime });
            // Each dated task is all-day, ending one second before the midnight after its due
            // date; for example, Report runs from 15 January 00:00 to 23:59:59.
            Assert.All(items.Skip(1), i => Assert.True(i.ItemType == ScheduleItemType.Task && i.IsAllDay && i.EndDateTime == i.StartDateTime.Date.AddDays(1).AddSeconds(-1)));
            Assert.Equal(new DateTime(2024, 1, 15), items[3].StartDateTime);
            Assert.Equal(new[] { "Work", "Urgent" }, items[3].Categories);

            // Opened again, the folder shows ticked; unticked, OK removes it, but not a folder the dialog did not list.
            var gone = new OutlookTasksParts.OutlookTasksSource { CalendarId = "gone" };
            // As with the calendar test, only the unlisted "gone" source is expected to remain
            // after OK.
            Assert.Same(gone, RunDialog(c => new OutlookTasksParts.FormSelectOutlookCalendars(c), form =>
            {
                var listed = Field<UltraListView>(form, "ultraListView").Items.Single(i => i.Key == tasks.EntryID);
                Assert.Equal(CheckState.Checked, listed.CheckState);
                listed.CheckState = CheckState.Unchecked;
            }, source, gone).Single());
        }
    }
}
