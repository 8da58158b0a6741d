/*
 * Reads a VueMinder data folder that the static constructor writes under a temporary home: a
 * settings file pointing at the folder, protobuf categories, and a saved calendar info with one
 * event owner and one task owner. The first test finds the source type through MEF and lists the
 * calendars in the selection dialog. It checks the Work calendar, then reads January's items under
 * three colour options. The second test builds a source for the task calendar directly, then for
 * an id that does not exist. Both tests share the folder and the January range, so the items
 * written in the constructor fix the expected titles and counts.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTree;
using Pribedex.Applications.Vueminder.Data;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using CalendarCollection = Pribedex.PrintableCal.Data.CalendarCollection;
using HorizontalAlignment = Pribedex.PrintableCal.Interfaces.HorizontalAlignment;
using ProgramSettings = Pribedex.PrintableCal.Data.ProgramSettings;
using VueMinderParts = Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The VueMinder source (029) against a data folder written the way the organizer writes it:
    /// its settings file naming the folder, categories.bin, and CalendarInfo.bin saved through
    /// UltraCalendarInfo.Save, with an event calendar (an event, a weekly event, an undated note)
    /// and a task calendar. The WPF add window's view model fills its tree through
    /// Dispatcher.Invoke(Action), which Mono's WindowsBase lacks, so the calendars are listed
    /// through the WinForms dialog (under xvfb), which reads the same folder.
    /// </summary>
    public class VueMinderSourceTests
    {
        /// <summary>
        /// The range runs from 1 January 00:00 to 31 January 23:59, so items on 31 January fall
        /// inside and February items fall outside.
        /// </summary>
        private static readonly DateTime January = new DateTime(2024, 1, 1), EndOfJanuary = new DateTime(2024, 1, 31, 23, 59, 0);
        /// <summary>
        /// Header is the Work owner's header colour, which the selected calendar takes as its
        /// background. WorkColour is the Work category's colour, which items use under "Category
        /// colors".
        /// </summary>
        private static readonly Color Header = Color.FromArgb(255, 30, 90, 200), WorkColour = Color.FromArgb(255, 200, 40, 40);
        private static readonly string DataFolder;

        static VueMinderSourceTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "vueminder-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
            DataFolder = Path.Combine(home, "Organizer Data");
            Directory.CreateDirectory(DataFolder);

            // This path is computed after HOME and XDG_DATA_HOME are set, so it follows the
            // temporary home.
            string settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PribeDex", "VueMinder");
            Directory.CreateDirectory(settingsFolder);
            // SaveDataLocation names DataFolder; the first test asserts that
            // DefaultVueMinderDataFolder returns it.
            File.WriteAllText(Path.Combine(settingsFolder, "ProgramSettings.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ProgramSettings SaveDataLocation=\"" + DataFolder + "\" />\n");

            var categories = new CategoryDataList();
            // The single category, Work, has a colour and centred text. The "Category colors"
            // check expects both on Review.
            categories.Categories.Add(new CategoryData { Name = "Work", Appearance = new AppearanceData { BackColorArgb1 = WorkColour.ToArgb(), TextAlign = TextAlignment.CENTER } });
            using (var file = File.Create(Path.Combine(DataFolder, "categories.bin")))
                ProtoBuf.Serializer.Serialize(file, categories);

            using (var info = new UltraCalendarInfo())
            {
                Owner work = info.Owners.Add("work", "Work");
                // The Tag's data type makes the owner an event or a task calendar. GroupName
                // becomes the dialog's group node, which is why "Calendars" and "Tasks" are
                // expected.
                work.Tag = new SerializableCalendarData(new CalendarData { CalendarID = "work-id", GroupName = "Calendars", Visible = true });
                work.HeaderAppearance.BackColor = Header;
                Owner chores = info.Owners.Add("chores", "Chores");
                chores.Tag = new SerializableTaskCalendarData(new TaskCalendarData { CalendarID = "chores-id", GroupName = "Tasks" });

                // Review on 5 January is in range, has its own Gold colour and has the Work
                // category.
                Appointment review = Item(info, work, "Review", new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0));
                review.Tag = Event("review", "Work");
                review.Appearance.BackColor = Color.Gold;
                Appointment standup = Item(info, work, "Standup", new DateTime(2024, 1, 2, 8, 0, 0), new DateTime(2024, 1, 2, 8, 15, 0));
                standup.Tag = Event("standup");
                // Weekly from Tuesday 2 January to the range end of 24 January gives Standups on
                // the 2nd, 9th, 16th and 23rd, so four are expected.
                standup.Recurrence = new AppointmentRecurrence { PatternFrequency = RecurrencePatternFrequency.Weekly, RangeEndDate = new DateTime(2024, 1, 24) };
                // The note has the year-1 date and is expected back with a DateTime.MinValue
                // start, so it sorts first. Later, on 5 February, lies outside the range.
                Item(info, work, "Ideas", new DateTime(1, 1, 1), new DateTime(1, 1, 1)).Tag = new SerializableNoteData(new NoteData { UID = "ideas", Categories = { "Work" } });
                Item(info, work, "Later", new DateTime(2024, 2, 5, 9, 0, 0), new DateTime(2024, 2, 5, 10, 0, 0)).Tag = Event("later");

                // Pay rent is open and due 31 January, so it is kept. Old errand was completed on
                // 1 December 2023, before the range, so it is dropped. Someday has a start and a
                // year-1 due date.
                Item(info, chores, "Pay rent", new DateTime(2024, 1, 31), new DateTime(2024, 1, 31)).Tag = Task("rent", false, "Home");
                Item(info, chores, "Old errand", new DateTime(2023, 12, 1), new DateTime(2023, 12, 1)).Tag = Task("errand", true);
                Item(info, chores, "Someday", new DateTime(2024, 1, 10, 9, 0, 0), new DateTime(1, 1, 1)).Tag = Task("someday", false);
                // CalendarInfoCategories.All is passed so that owners and appointments are saved
                // together to the file the source reads.
                info.Save(Path.Combine(DataFolder, "CalendarInfo.bin"), CalendarInfoCategories.All);
            }
        }

        /// <summary>
        /// Adds the appointment and sets its owner. The caller sets Tag, which decides whether the
        /// item is an event, a note or a task.
        /// </summary>
        private static Appointment Item(UltraCalendarInfo info, Owner owner, string subject, DateTime start, DateTime end)
        {
            Appointment appointment = info.Appointments.Add(start, end, subject);
            appointment.Owner = owner;
            return appointment;
        }

        private static SerializableEventData Event(string uid, params string[] categories)
        {
            var data = new EventData { UID = uid };
            data.Categories.AddRange(categories);
            return new SerializableEventData(data);
        }

        private static SerializableTaskData Task(string uid, bool completed, params string[] categories)
        {
            var data = new TaskData { UID = uid, Completed = completed };
            data.Categories.AddRange(categories);
            return new SerializableTaskData(data);
        }

        [Fact]
        public void DialogListsTheFolderCalendarsAndTheSourceReadsAnEventCalendar()
        {
            Type[] types;
            // GetTypes throws when some types cannot load. The loadable types are then taken from
            // the exception, so the catalog can still find the export.
            try { types = typeof(VueMinderParts.VueMinderSource).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            Assert.Equal(new[] { "VueMinder" }, new AddIns(new AggregateCatalog(new TypeCatalog(types))).CalendarSourceTypes.Select(s => s.Metadata.SourceName));
            Assert.Equal(DataFolder, VueMinderParts.VueMinderUtils.DefaultVueMinderDataFolder);

            var calendars = new CalendarCollection(new ProgramSettings());
            using (var form = new VueMinderParts.FormSelectVueMinderCalendars(calendars))
            {
                form.Show();
                // The tree is a private field of the form, so it is read through reflection.
                var tree = (UltraTree)form.GetType().GetField("ultraTreeCalendars", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(new[] { "Calendars/work-id/Work", "Tasks/chores-id/Chores" },
                    tree.Nodes.Cast<UltraTreeNode>().SelectMany(g => g.Nodes.Cast<UltraTreeNode>().Select(n => g.Text + "/" + n.Key + "/" + n.Text)));
                // Checking Work and accepting adds that calendar to the collection, so
                // SelectedCalendars must hold exactly one calendar.
                tree.Nodes[0].Nodes[0].CheckedState = CheckState.Checked;
                form.AcceptButton.PerformClick();
            }
            ICalendarSource source = calendars.SelectedCalendars.Single();
            Assert.Equal(("work-id", "Work", DataFolder), (source.CalendarId, source.CalendarName, source.DataLocation));
            Assert.Equal(Header.ToArgb(), source.ItemAppearance.BackgroundColor.ToArgb());
            Assert.Equal((16, true), (source.CalendarIcon.Width, source.CalendarIconXaml.StartsWith("<Canvas")));

            string errors = "";
            // errors is passed by ref and used as the failure message, so a failed read shows why.
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            var items = source.Items.OrderBy(i => i.StartDateTime).ToList();
            Assert.Equal(new[] { "Ideas", "Standup", "Review", "Standup", "Standup", "Standup" }, items.Select(i => i.Title));
            Assert.Equal((ScheduleItemType.Note, DateTime.MinValue, "Work"), (items[0].ItemType, items[0].StartDateTime, items[0].Categories.Single()));
            // items[3] is the Standup of 9 January, the second occurrence. Its ID is the UID, an
            // underscore and the start's ticks.
            Assert.Equal(("standup_" + new DateTime(2024, 1, 9, 8, 0, 0).Ticks, 2, true), (items[3].ID, items[3].OccurrenceNumber, items[3].IsRecurring));
            IScheduleItem review = items[2];
            Assert.Equal((ScheduleItemType.Event, "Work", "Work"), (review.ItemType, review.Categories.Single(), review.Appearance.Source));
            // With the default option, an item's appearance is the calendar's own object, not a
            // copy.
            Assert.Same(source.ItemAppearance, review.Appearance);

            // CalendarOptions[0] selects where item colours come from. "Category colors" gives
            // Review the Work category's colour and centre alignment.
            source.CalendarOptions[0].Value = "Category colors";
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            review = source.Items.Single(i => i.Title == "Review");
            Assert.Equal((WorkColour.ToArgb(), HorizontalAlignment.Center), (review.Appearance.BackgroundColor.ToArgb(), review.Appearance.HorizontalAlignment));

            // This option keeps Review's own Gold. Standup has no colour of its own, so its
            // Appearance is expected to be null.
            source.CalendarOptions[0].Value = "Same colors shown in VueMinder";
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            Assert.Equal(Color.Gold.ToArgb(), source.Items.Single(i => i.Title == "Review").Appearance.BackgroundColor.ToArgb());
            Assert.Null(source.Items.First(i => i.Title == "Standup").Appearance);
        }

        [Fact]
        public void TaskCalendarKeepsOpenTasksAndDropsTasksCompletedBeforeTheRange()
        {
            // Built without the dialog, so ItemAppearance is set by hand. Items are expected to
            // carry the calendar name "Chores" as their appearance source.
            var source = (ICalendarSource)new VueMinderParts.VueMinderSource
                { CalendarId = "chores-id", CalendarName = "Chores", DataLocation = DataFolder, ItemAppearance = new Pribedex.PrintableCal.Common.Appearance() };
            string errors = "";
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            Assert.Equal(new[] { "Pay rent", "Someday" }, source.Items.Select(i => i.Title).OrderBy(t => t));
            IScheduleItem task = source.Items.Single(i => i.Title == "Pay rent");
            Assert.Equal(("Pay rent", ScheduleItemType.Task, "Home", "Chores"), (task.Title, task.ItemType, task.Categories.Single(), task.Appearance.Source));
            // A task with a start but no due date keeps its unset end.
            Assert.Equal(DateTime.MinValue, source.Items.Single(i => i.Title == "Someday").EndDateTime);

            // An id with no owner in the file makes InitializeItems return false and adds the
            // message to errors.
            source.CalendarId = "missing";
            Assert.False(source.InitializeItems(January, EndOfJanuary, ref errors));
            Assert.Contains("could not be found", errors);
        }
    }
}
