/*
 * Tests the data layer. It covers the calendar collection's range queries, its flags and title
 * filter, the per-licence data-source limit, template files round-tripped with a workbook, and
 * protobuf saving of settings and calendars. The static constructor sets HOME and the XDG folders
 * to a fresh temporary folder before the class's first test. Source is an in-memory
 * ICalendarSource whose items come from a function, and TwoSources builds a Work and a Home source
 * around a fixed day. Tests that raise the licence level restore Lite in finally, since the
 * validator's single instance is shared across tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// Part 040 (Data): the calendar collection's range queries and licence limit, template files,
    /// and settings and calendars saved through protobuf. Data goes under a temporary home.
    /// </summary>
    [Collection("LicenseValidator")]
    public class DataTests
    {
        static DataTests()
        {
            // A GUID-named folder keeps each run's data apart from earlier runs.
            string home = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        /// <summary>
        /// Tuesday 5 March 2024; every item below is placed relative to it.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        private class Item : ScheduleItem
        {
            public Item(ICalendarSource owner, string title, DateTime start, DateTime end, bool allDay = false) : base(owner)
            {
                Title = title;
                StartDateTime = start;
                EndDateTime = end;
                IsAllDay = allDay;
            }
        }

        /// <summary>
        /// A source whose items are made by a function of the source; it ignores the range asked.
        /// </summary>
        private class Source : ICalendarSource
        {
            /// <summary>
            /// Called on every InitializeItems with this source, so each item is owned by the
            /// source that holds it.
            /// </summary>
            private readonly Func<Source, IEnumerable<IScheduleItem>> _make;

            public Source(string id, Func<Source, IEnumerable<IScheduleItem>> make)
            {
                CalendarId = id;
                CalendarName = id;
                _make = make;
            }

            public event EventHandler OnInvalidCredentials { add { } remove { } }
            public string SourceName => "Test";
            public string CalendarName { get; set; }
            public string CalendarId { get; set; }
            public System.Drawing.Image CalendarIcon => null;
            public string CalendarIconXaml => null;
            public bool IsFeatured => false;
            public bool IsSelected { get; set; } = true;
            public bool IsOnline => false;
            public bool IsDataLocationVisible => true;
            public string DataLocation { get; set; } = "";
            public List<IScheduleItem> Items { get; } = new List<IScheduleItem>();
            public List<ICalendarSourceOption> CalendarOptions => null;
            public bool IsAbleToImportCategories => false;
            public string ItemPrefix { get; set; } = "";
            public IAppearance ItemAppearance { get; set; } = new Pribedex.PrintableCal.Common.Appearance();
            public ICalendarSource Create() => new Source("", s => new IScheduleItem[0]);
            public List<ICategory> ImportCategories(ICalendarCollection calendars) => new List<ICategory>();
            public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars) => Task.FromResult(new List<ICategory>());
            public void LoadSettings(Dictionary<string, object> settings) { }
            /// <summary>
            /// Writes a single setting, Weeks = 4, which the last test expects in the saved
            /// calendar's extended options.
            /// </summary>
            public void SaveSettings(Dictionary<string, object> settings) { settings["Weeks"] = 4; }
            public DialogResult ShowAddCalendarForm(ICalendarCollection sources) => DialogResult.Cancel;
            public bool UpdateCredentials(ICalendarCollection calendars) => false;
            public void Dispose() { }

            /// <summary>
            /// Ignores the range. It clears Items before refilling so repeated calls don't add
            /// duplicates, and it returns true with errors untouched.
            /// </summary>
            public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
            {
                Items.Clear();
                Items.AddRange(_make(this));
                return true;
            }
        }

        /// <summary>
        /// With Day as 5 March: Work has Meeting from 10:00 to 11:00, an all-day Holiday until
        /// midnight of the 6th, and Next month on 1 April. Home has Breakfast on 4 March, an
        /// all-day Trip from 1 to 11 March, a Night shift from 22:00 to 02:00 on the 6th, and an
        /// item a year back.
        /// </summary>
        private static CalendarCollection TwoSources(ProgramSettings settings = null)
        {
            var collection = new CalendarCollection(settings ?? new ProgramSettings());
            collection.Add(new Source("Work", s => new IScheduleItem[]
            {
                new Item(s, "Meeting", Day.AddHours(10), Day.AddHours(11)),
                new Item(s, "Holiday", Day, Day.AddDays(1), true),
                new Item(s, "Next month", Day.AddDays(27).AddHours(9), Day.AddDays(27).AddHours(10)),
            }));
            collection.Add(new Source("Home", s => new IScheduleItem[]
            {
                new Item(s, "Breakfast", Day.AddDays(-1).AddHours(8), Day.AddDays(-1).AddHours(9)),
                new Item(s, "Trip", Day.AddDays(-4), Day.AddDays(6), true),
                new Item(s, "Night shift", Day.AddHours(22), Day.AddDays(1).AddHours(2)),
                new Item(s, "Last year", Day.AddYears(-1), Day.AddYears(-1).AddHours(1)),
            }));
            // The window runs from 24 February to 14 April.
            collection.Initialize(Day.AddDays(-10), Day.AddDays(40), new Status());
            return collection;
        }

        private static string[] Titles(IEnumerable<IScheduleItem> items) => items.Select(i => i.Title).ToArray();

        [Fact]
        public void GetItemsInRangeSortsItemsOfBothSourcesAndLeavesOutOthers()
        {
            // Ultimate lifts the data-source limit that otherwise turns items into upgrade
            // notices.
            LicenseValidator.Instance.LicenseType = LicenseType.Ultimate;
            try
            {
                CalendarCollection calendars = TwoSources();
                // The range is 4 March 00:00 to 5 March 23:00.
                DateTime start = Day.AddDays(-1), end = Day.AddHours(23);

                // Items of both sources are sorted by start: Trip on 1 March, Breakfast on 4
                // March, then Holiday at midnight, Meeting and Night shift on the 5th. Leaving out
                // all-day items drops Trip and Holiday. Leaving out multi-day items drops Trip and
                // Night shift, which crosses midnight, but keeps Holiday, which ends at the next
                // midnight. Leaving out timed items keeps only the two all-day ones.
                Assert.Equal(new[] { "Trip", "Breakfast", "Holiday", "Meeting", "Night shift" }, Titles(calendars.GetItemsInRange(start, end)));
                Assert.Equal(new[] { "Breakfast", "Meeting", "Night shift" }, Titles(calendars.GetItemsInRange(start, end, includeAllDayItems: false)));
                Assert.Equal(new[] { "Breakfast", "Holiday", "Meeting" }, Titles(calendars.GetItemsInRange(start, end, includeMultiDayItems: false)));
                Assert.Equal(new[] { "Trip", "Holiday" }, Titles(calendars.GetItemsInRange(start, end, includeTimedItems: false)));
                // Given a source, only that source's items are returned: Work's Holiday and
                // Meeting.
                Assert.Equal(new[] { "Holiday", "Meeting" }, Titles(calendars.GetItemsInRange(calendars[0], start, end)));
                // An exclude filter of "meet" removes Meeting, so the match ignores case and
                // needn't cover the whole title.
                calendars = TwoSources(new ProgramSettings { TitleFilterType = FilterType.Exclude, FilterTitles = "meet" });
                Assert.Equal(new[] { "Holiday" }, Titles(calendars.GetItemsInRange(calendars[0], start, end)));
                // Next month appears once the range covers 1 April.
                Assert.Equal(new[] { "Next month" }, Titles(calendars.GetItemsInRange(Day.AddDays(27), Day.AddDays(28))));
            }
            finally
            {
                LicenseValidator.Instance.LicenseType = LicenseType.Lite;
            }
        }

        [Fact]
        public void ItemsPastTheLicencesDataSourceLimitAskForAnUpgrade()
        {
            // A fresh install is unlicensed: no source's items are shown.
            Assert.Equal(0, LicenseValidator.Instance.MaxDataSources);
            CalendarCollection calendars = TwoSources();
            List<IScheduleItem> items = calendars.GetItemsInRange(Day.AddDays(-1), Day.AddHours(23));
            // Each item is replaced by a notice with the title Please Upgrade, an empty location,
            // and a description asking to enable data sources.
            Assert.All(items, i => Assert.Equal("Please Upgrade", i.Title));
            Assert.All(items, i => Assert.Equal("", i.Location));
            Assert.Contains("enable calendar data sources", items[0].Description);

            // With one source allowed, items stay until a second source is met in time order (Home's
            // item of last year comes first); from Work's first item on, every item is the notice.
            LicenseValidator.Instance.LicenseType = LicenseType.Basic;
            try
            {
                items = TwoSources().GetItemsInRange(Day.AddDays(-1), Day.AddHours(23));
                Assert.Equal(new[] { "Trip", "Breakfast", "Please Upgrade", "Please Upgrade", "Please Upgrade" }, Titles(items));
                // The first notice, in place of Work's Holiday, names the one-source limit in its
                // description.
                Assert.Contains("more than 1 calendar data source", items[2].Description);
            }
            finally
            {
                LicenseValidator.Instance.LicenseType = LicenseType.Lite;
            }
        }

        [Fact]
        public void TemplateFileHoldsTheWorkbookItWasSavedFrom()
        {
            // A fresh folder holds the template, the workbook made from it and a broken file, and
            // is removed at the end.
            string folder = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var excel = new Excel.ApplicationClass();
            Excel.Workbook book = excel.Workbooks.Add();
            Excel.Worksheet sheet = book.ActiveSheet;
            sheet.get_Range("B2").Value = "March";
            book.Names.Add("Date1", "=Sheet1!$B$2");

            var template = new TemplateFile { Type = "Month", Title = "My Month", Description = "One month a page", IsValid = true };
            string file = Path.Combine(folder, "My Month.xltp");
            // Save writes the metadata together with the workbook, including its Date1 name on B2.
            template.Save(file, book);

            var loaded = new TemplateFile(file);
            Assert.True(loaded.IsValid);
            Assert.Equal(file, loaded.Filename);
            Assert.Equal(new[] { "Month", "My Month", "One month a page" }, new[] { loaded.Type, loaded.Title, loaded.Description });
            string layout = Path.Combine(folder, "layout.xlsx");
            // The workbook written back still has Date1 pointing at the cell that holds March.
            loaded.CreateWorkbook(layout);
            Excel.Workbook opened = excel.Workbooks.Open(layout);
            Assert.Equal("March", (string)opened.Names.Item("Date1").RefersToRange.Value);

            File.WriteAllText(Path.Combine(folder, "Broken.xltp"), "not a template");
            // A file that isn't a template loads without throwing and reports IsValid false.
            Assert.False(new TemplateFile(Path.Combine(folder, "Broken.xltp")).IsValid);
            loaded.Delete();
            Assert.False(File.Exists(file));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingsAndCalendarsAreReadBackAsSaved()
        {
            var settings = new ProgramSettings { DefaultTemplateTitle = "Year", PaperSize = PaperSize.A4, FilterTitles = "Lunch" };
            settings.FavoriteTemplateTitles.Add("Month");
            // Save writes to SettingsDataFile, which is read back here with protobuf directly and
            // compared field by field.
            settings.Save();
            ProgramSettings readSettings;
            using (FileStream stream = File.OpenRead(FileUtils.SettingsDataFile))
            {
                readSettings = ProtoBuf.Serializer.Deserialize<ProgramSettings>(stream);
            }
            Assert.Equal("Year", readSettings.DefaultTemplateTitle);
            Assert.Equal(PaperSize.A4, readSettings.PaperSize);
            Assert.Equal("Lunch", readSettings.FilterTitles);
            Assert.Equal(new[] { "Month" }, readSettings.FavoriteTemplateTitles);

            var calendars = new Calendars();
            var source = new Source("Work", s => new IScheduleItem[0]) { IsSelected = false, ItemPrefix = "W", DataLocation = "work.ics" };
            // ConvertToCalendarData takes the source type from SourceName and copies the id, name,
            // location and prefix. It stores IsSelected as Selected and keeps what SaveSettings
            // wrote as extended options.
            calendars.Data.Add(DataUtils.ConvertToCalendarData(source));
            calendars.Save();
            Calendars read;
            using (FileStream stream = File.OpenRead(FileUtils.CalendarsDataFile))
            {
                read = ProtoBuf.Serializer.Deserialize<Calendars>(stream);
            }
            CalendarData data = read.Data.Single();
            Assert.Equal(new[] { "Test", "Work", "Work", "work.ics", "W" }, new[] { data.SourceType, data.CalendarId, data.CalendarName, data.DataLocation, data.Prefix });
            Assert.False(data.Selected);
            // Option values are stored as bytes; ByteArrayToObject turns Weeks back into 4.
            Assert.Equal(4, DataUtils.ByteArrayToObject(data.ExtendedOptions.Single(o => o.Label == "Weeks").Value));
        }
    }
}
