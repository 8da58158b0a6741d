/*
 * Drives each ribbon command of the Excel add-in end to end and checks what it leaves in the
 * workbook, the ribbon and the saved data. Each test runs its body through InAddIn, which per the
 * class summary gives it a fresh application domain and home. The body writes its own calendars
 * and settings, sets the licence on LicenseValidator, and only then builds a Host. The Host
 * creates an Excel application with one workbook and starts the add-in on it. Ribbon buttons are
 * pressed by name through Host.Click and pane buttons through ClickInPane, and any call that opens
 * modal windows is wrapped in CloseModals, which closes them on a timer and reports their names
 * and titles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Xunit;
using static PrintableCal.Tests.AddInHost;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// Part 003 (the Excel add-in): each ribbon job, driven on the stand-in Excel with the add-in
    /// started as examples/ExcelHost starts it. The add-in starts once per process (its Globals take
    /// one add-in), so each test starts it in an application domain of its own, under a home of its
    /// own, on data the test makes; modal windows are closed (and noted) as they open.
    /// </summary>
    [Collection("LicenseValidator")]
    public class ExcelAddInTests
    {
        /// <summary>
        /// Title of the template the wizard's default choices lead to. CreateCalendar and the
        /// recent-template checks compare the settings' recent list against it, and SaveAsTemplate
        /// builds its layout workbook from this template.
        /// </summary>
        private const string MonthTitle = "Default Month Template";

        [Fact]
        public void CreateCalendarFillsTheMonthWithTheSourcesItems()
        {
            InAddIn(() =>
            {
                // The assertions below expect the written calendars to give items whose titles
                // contain Dentist and Holiday.
                WriteCalendars(true);
                // The licence is set before the Host is built, so the add-in starts with it.
                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                using (Host host = new Host())
                {
                    // Showing the pane lands on the Create Calendar step, as the next assertion
                    // checks.
                    host.Click("toggleButtonShow");
                    Assert.Equal("Create Calendar", host.MainControl.VisibleControl);
                    // Two Next clicks keep the defaults of the intermediate steps, and Generate
                    // then writes the calendar into the active sheet.
                    host.ClickInPane("Next");
                    host.ClickInPane("Next");
                    host.ClickInPane("Generate");

                    // Today's month name and day 28 appear in every month's grid, whatever the
                    // current month, so these checks hold on any day the test runs.
                    List<string> cells = host.SheetTexts();
                    Assert.Contains(DateTime.Today.ToString("MMMM"), cells);
                    Assert.Contains("28", cells);
                    Assert.Contains(cells, c => c.Contains("Dentist"));
                    Assert.Contains(cells, c => c.Contains("Holiday"));
                    // After one generation the Quick Calendar button appears and the template used
                    // becomes the first recent title.
                    Assert.True(host.Ribbon("buttonQuickCalendar").Visible);
                    Assert.Equal(MonthTitle, host.Settings.RecentTemplateTitles[0]);
                }
            });
        }

        [Fact]
        public void QuickCalendarAndRecentRegenerateWithTheLastTemplateAndItsCalendars()
        {
            InAddIn(() =>
            {
                // The settings are built by hand and saved before the add-in starts: the month
                // template as the default and the only recent title, with this calendar as its
                // recent calendar.
                CalendarData calendar = WriteCalendars(false);
                ProgramSettings settings = new ProgramSettings { DefaultTemplateTitle = MonthTitle };
                settings.RecentTemplateTitles.Add(MonthTitle);
                RecentCalendarsForTemplate recent = new RecentCalendarsForTemplate { TemplateTitle = MonthTitle };
                recent.CalendarIds.Add(calendar.CalendarId);
                settings.RecentCalendars.Add(recent);
                Save(settings, FileUtils.SettingsDataFile);
                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                using (Host host = new Host())
                {
                    // The button is visible from the start here because the saved settings already
                    // hold a recent template; in ARestartRestoresTheSettingsAndCalendars it is
                    // hidden until a generation.
                    Assert.True(host.Ribbon("buttonQuickCalendar").Visible);
                    host.Click("buttonQuickCalendar");
                    Assert.Contains(host.SheetTexts(), c => c.Contains("Dentist"));

                    // The worksheet count is taken first so the recent-template click can be shown
                    // to add exactly one sheet to the active workbook.
                    int sheets = host.Excel.ActiveWorkbook.Worksheets.Count;
                    // Single holds because the saved settings list exactly one recent title, so
                    // the menu has exactly one item.
                    RibbonButton item = ((RibbonMenu)host.Ribbon("menuRecentTemplates")).Items.Cast<RibbonButton>().Single();
                    Assert.Equal(MonthTitle, item.Label);
                    item.PerformClick();
                    Assert.Equal(sheets + 1, host.Excel.ActiveWorkbook.Worksheets.Count);
                }
            });
        }

        [Fact]
        public void CustomizeOpensTheTemplatesLayoutReadyToSaveAsTemplate()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    host.Click("toggleButtonCustomize");
                    Assert.Equal("Customize Template", host.MainControl.VisibleControl);
                    // Edit opens the template's layout as a second workbook next to the Host's
                    // own. That layout has defined names, and the add-in switches to the Save
                    // Template step with its toggle checked.
                    host.ClickInPane("Edit");

                    Assert.Equal(2, host.Excel.Workbooks.Count);
                    Assert.NotEmpty(host.Excel.ActiveWorkbook.Names.Cast<object>());
                    Assert.True(((RibbonToggleButton)host.Ribbon("toggleButtonSaveAsTemplate")).Checked);
                    Assert.Equal("Save Template", host.MainControl.VisibleControl);
                }
            });
        }

        [Fact]
        public void SaveAsTemplateWritesATemplateFileThatLoadsBack()
        {
            InAddIn(() =>
            {
                // The licence type is set before the Host starts.
                LicenseValidator.Instance.LicenseType = LicenseType.Standard;
                using (Host host = new Host())
                {
                    // A layout workbook is written from the built-in month template and opened, so
                    // the Save Template pane has a workbook to save.
                    TemplateFile month = DataUtils.GetTemplateFiles().Single(t => t.Title == MonthTitle);
                    string layout = Path.Combine(FileUtils.LocalDataPath, "layout.xlsx");
                    month.CreateWorkbook(layout);
                    host.Excel.Workbooks.Open(layout);

                    host.Click("toggleButtonSaveAsTemplate");
                    // The Save pane's fields are filled by control name, as a user would type
                    // them.
                    host.Find<Control>(c => c.Name == "ultraComboEditorStyle").Text = "Month";
                    host.Find<Control>(c => c.Name == "ultraTextEditorTitle").Text = "My Month";
                    host.Find<Control>(c => c.Name == "ultraTextEditorDescription").Text = "Mine";
                    // CloseModals returns window titles as well as type names, so the confirmation
                    // is matched by its title.
                    List<string> shown = CloseModals(() => host.ClickInPane("Save"));

                    Assert.Contains("Template Saved", shown);
                    // The file is read back from the user-defined template folder under the given
                    // title with the .xltp extension, and must parse with the same title, type and
                    // description.
                    TemplateFile saved = new TemplateFile(Path.Combine(FileUtils.TemplatePathUserDefined, "My Month.xltp"));
                    Assert.True(saved.IsValid);
                    Assert.Equal("My Month", saved.Title);
                    Assert.Equal("Month", saved.Type);
                    Assert.Equal("Mine", saved.Description);
                }
            });
        }

        [Fact]
        public void ImportWithoutTheFeatureOffersTheUpgradeInstead()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    // No licence type is set in this test, and pressing Import opens FormUpgrade
                    // instead of an import.
                    Assert.Contains("FormUpgrade", CloseModals(() => host.Click("buttonImportTemplate")));
                }
            });
        }

        [Fact]
        public void DateInsertsThePickedDateIntoTheActiveCell()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    Excel.Worksheet sheet = host.Excel.ActiveSheet;
                    // Row 2, column 3 is selected as the target of the Today insert.
                    sheet.Cells[2, 3].Select();
                    host.Click("toggleButtonDatePicker");
                    Assert.Equal("Date Picker", host.MainControl.VisibleControl);
                    // The visible tool strip that holds a Today item is located, and its Today
                    // item is clicked.
                    host.Find<ToolStrip>(s => s.Visible && s.Items.Cast<ToolStripItem>().Any(i => i.Text == "Today"))
                        .Items.Cast<ToolStripItem>().First(i => i.Text == "Today").PerformClick();

                    // The inserted value reads back as a DateTime equal to today, so the cell
                    // holds a date, not text.
                    Assert.Equal(DateTime.Today, (DateTime)sheet.Cells[2, 3].Value);

                    // A cell holding a date selects that day in the picker, its month in view.
                    DateTime christmas = new DateTime(2030, 12, 25);
                    // The value is written before the cell is selected, so selecting it is what
                    // moves the picker.
                    sheet.Cells[5, 1].Value = christmas;
                    sheet.Cells[5, 1].Select();
                    // The visible month view is walked through its UI elements: the month element
                    // showing the written date's month must hold a day element for that date
                    // marked selected.
                    var months = host.Find<Infragistics.Win.UltraWinSchedule.UltraMonthViewMulti>(c => c.Visible);
                    Assert.Contains(months.UIElement.ChildElements.OfType<Infragistics.Win.UltraWinSchedule.MonthUIElement>()
                        .Where(m => m.Month.Equals(months.CalendarInfo.GetMonth(christmas))).SelectMany(m => m.ChildElements),
                        e => e is Infragistics.Win.UltraWinSchedule.DayUIElement day && day.Day.Date == christmas && day.Day.Selected);
                }
            });
        }

        [Fact]
        public void LegendInsertsTheCalendarsAtTheActiveCell()
        {
            InAddIn(() =>
            {
                WriteCalendars(true);
                ProgramSettings settings = new ProgramSettings();
                // Pictures are turned off in the saved settings, so the first Insert writes text
                // into cells.
                settings.LegendSettings = new LegendSettings { InsertLegendAsPicture = false };
                Save(settings, FileUtils.SettingsDataFile);
                using (Host host = new Host())
                {
                    Excel.Worksheet sheet = host.Excel.ActiveSheet;
                    sheet.Cells[4, 2].Select();
                    host.Click("toggleButtonLegend");
                    Assert.Equal("Insert Legend", host.MainControl.VisibleControl);
                    host.ClickInPane("Insert");

                    // The calendar's name lands in the selected cell, at row 4, column 2.
                    Assert.Equal("Family", (string)sheet.Cells[4, 2].Value);

                    // As a picture: at the active cell, its pixels sized in points at the pane's resolution.
                    host.Find<CheckBox>(c => c.Name == "ultraCheckEditorPicture").Checked = true;
                    // Row 8, column 3 is the new target for the picture.
                    Excel.Range cell = sheet.Cells[8, 3];
                    cell.Select();
                    host.ClickInPane("Insert");
                    // Single holds because the earlier text insert added no shapes, so the only
                    // shape is the new picture.
                    Excel.Shape picture = sheet.Shapes.Cast<Excel.Shape>().Single();
                    // The picture's top-left corner matches the cell's, both in points.
                    Assert.Equal(((float)cell.Left, (float)cell.Top), (picture.Left, picture.Top));
                    // The size bounds are loose ranges, since the exact point size depends on the
                    // pane's resolution.
                    Assert.InRange(picture.Width, 20, 500);
                    Assert.InRange(picture.Height, 10, 100);
                }
            });
        }

        [Fact]
        public void OptionsAboutAndUpgradeShowTheirWindows()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    // Each button opens one modal window, which CloseModals closes at once.
                    Assert.Contains("FormOptions", CloseModals(() => host.Click("buttonOptions")));
                    Assert.Contains("FormAbout", CloseModals(() => host.Click("buttonAbout")));
                    Assert.Contains("FormUpgrade", CloseModals(() => host.Click("buttonUpgrade")));

                    // With a key the licence server grants for the version running, About shows the
                    // version, each add-in's version and the key.
                    LicenseValidator.Instance.LicenseServer = (string key, string computer, out string result) => { result = ""; return true; };
                    Assert.True(LicenseValidator.Instance.Activate("ABCD-EFGH-IJKL", out _));
                    List<string> about = new List<string>();
                    // The handler reads the About window's labels and grid before returning true
                    // to close it.
                    CloseModals(() => host.Click("buttonAbout"), form =>
                    {
                        about.AddRange(new[] { "ultraLabelVersion", "ultraLabelRegistered" }.Select(name => form.Controls.Find(name, true)[0].Text));
                        // Distinct collapses the grid's version column, so a single entry means
                        // every listed add-in has the same version.
                        about.AddRange(((DataGridView)form.Controls.Find("ultraGrid", true)[0]).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Version"].Value).Distinct());
                        return true;
                    });
                    // The expected order is the version label, then the key label, then the
                    // distinct add-in versions.
                    Assert.Equal(new[] { "Version 2023.01", "Activation Key: ABCD-EFGH-IJKL", "2023.01" }, about);
                }
            });
        }

        [Fact]
        public void ActivateIsRefusedByTheLicenceServer()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    // The answer stays null unless the error label is seen, which makes the
                    // assertion below fail.
                    string answer = null;
                    // The handler runs on every tick for each open modal window; returning false
                    // leaves the window open for the next tick.
                    CloseModals(() => host.Click("buttonActivate"), form =>
                    {
                        // Any other modal window is closed at once.
                        if (form.GetType().Name != "FormActivate")
                            return true;
                        Control label = Host.Find<Control>(form, c => c.Name == "ultraLabelObtainingLicense");
                        // Once the label shows an error, its text is kept and the window is
                        // closed.
                        if (label.Text.StartsWith("An error"))
                        {
                            answer = label.Text;
                            return true;
                        }
                        // While the label reads Please wait..., nothing is done, so Next is not
                        // pressed again during the request. Otherwise, on the first tick, the key
                        // is entered and Next is pressed.
                        if (label.Text != "Please wait...")
                        {
                            // Online activation (the first choice), the key, then Next to activate.
                            Host.Find<Control>(form, c => c.Name == "ultraTextEditorActivationKey").Text = "ABCD-EFGH-IJKL";
                            ((Button)Host.Find<Control>(form, c => c.Name == "ultraButtonNext")).PerformClick();
                        }
                        return false;
                    });

                    // The refusal leaves the licence at Lite with an empty activation key.
                    Assert.Contains("can't be reached", answer);
                    Assert.Equal(LicenseType.Lite, LicenseValidator.Instance.LicenseType);
                    Assert.Equal("", LicenseValidator.Instance.ActivationKey);
                }
            });
        }

        [Fact]
        public void HelpForumsMoreTemplatesAndGetVueMinderOpenTheirPages()
        {
            InAddIn(() =>
            {
                // There is no web browser here: the code's own call ends in its message saying so.
                using (Host host = new Host())
                {
                    // Each button's page fails to open the same way, and the message window is
                    // matched by its title.
                    foreach (string button in new[] { "buttonHelp", "buttonForums", "buttonMoreTemplates", "buttonGetVueMinder" })
                    {
                        Assert.Contains("Unable to Open Web Page", CloseModals(() => host.Click(button)));
                    }
                }
            });
        }

        [Fact]
        public void TheTrialShowsItsDaysLeftAndPurchase()
        {
            InAddIn(() =>
            {
                LicenseValidator.Instance.IsTrial = true;
                // The trial is set to expire five days and twelve hours ahead. The label reads 5,
                // so the extra half day is not counted.
                LicenseValidator.Instance.TrialExpirationDate = DateTime.Today.AddDays(5).AddHours(12);
                using (Host host = new Host())
                {
                    Assert.Equal("PrintableCal Trial - 5 Days Remaining", host.GroupLabel("groupAbout"));
                    // During a trial the upgrade button is labelled Purchase.
                    Assert.Equal("Purchase", host.Ribbon("buttonUpgrade").Label);
                }
            });
        }

        [Fact]
        public void AnExpiredTrialSaysSoAndFallsBackToLite()
        {
            InAddIn(() =>
            {
                LicenseValidator.Instance.IsTrial = true;
                // The trial expired yesterday.
                LicenseValidator.Instance.TrialExpirationDate = DateTime.Today.AddDays(-1);
                Host host = null;
                // The Host is built inside CloseModals because its start shows FormTrialExpired
                // modally. The lambda assigns the host so it can be disposed afterwards.
                Assert.Contains("FormTrialExpired", CloseModals(() => host = new Host()));
                using (host)
                {
                    // After the expiry window the licence is Lite, the group shows Lite's
                    // description, and the button reads Upgrade again.
                    Assert.Equal(LicenseType.Lite, LicenseValidator.Instance.LicenseType);
                    Assert.Equal(LicenseType.Lite.GetDescription(), host.GroupLabel("groupAbout"));
                    Assert.Equal("Upgrade", host.Ribbon("buttonUpgrade").Label);
                }
            });
        }

        [Fact]
        public void ARestartRestoresTheSettingsAndCalendars()
        {
            InAddIn(() =>
            {
                WriteCalendars(true);
                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                using (Host host = new Host())
                {
                    // The proxy is set on the running add-in's settings with no explicit save. The
                    // second start below finds it, so the settings are written by the time this
                    // Host is disposed.
                    host.Settings.ProxySettings = new ProxySettings { UseInternetExplorer = false, ProxyServer = "127.0.0.1", ProxyPort = 3128 };
                    // Quick Calendar is hidden before any generation, because there is no recent
                    // template yet.
                    Assert.False(host.Ribbon("buttonQuickCalendar").Visible);
                    host.Click("toggleButtonShow");
                    host.ClickInPane("Next");
                    host.ClickInPane("Next");
                    host.ClickInPane("Generate");
                }
                // After disposal the calendars file is read as protobuf and must hold exactly one
                // calendar, named Family.
                using (FileStream stream = File.OpenRead(FileUtils.CalendarsDataFile))
                {
                    Assert.Equal("Family", ProtoBuf.Serializer.Deserialize<Calendars>(stream).Data.Single().CalendarName);
                }
            });
            // The second run's lambda writes no calendars or settings itself, so the visible
            // button, the Dentist item and the proxy can only come from what the first run saved.
            InDomain(() =>
            {
                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                using (Host host = new Host())
                {
                    Assert.True(host.Ribbon("buttonQuickCalendar").Visible);
                    host.Click("buttonQuickCalendar");
                    Assert.Contains(host.SheetTexts(), c => c.Contains("Dentist"));
                    // The saved proxy carries every web request, the update check's too.
                    Assert.Equal(new Uri("http://127.0.0.1:3128/"), System.Net.WebRequest.DefaultWebProxy.GetProxy(new Uri(Pribedex.PrintableCal.UI.Utilities.UpdateChecker.UpdateUrl)));
                }
            });
        }

        /// <summary>
        /// Runs the action while closing each modal window it opens, once handle says so (by
        /// default at once); gives the type names and titles of the windows seen.
        /// </summary>
        private static List<string> CloseModals(Action action, Func<Form, bool> handle = null)
        {
            // Holds pairs of type name and title, one pair per distinct window type.
            List<string> seen = new List<string>();
            // A WinForms timer ticks on this thread's message loop, so it still fires while the
            // action is blocked in a modal window's loop, every 200 ms.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // The modal forms are copied into a list first, because closing a form changes
                    // OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // Only the first window of each type is recorded. Later ticks that see a
                        // window the handler keeps open add nothing, and a second window of the
                        // same type is not recorded either.
                        if (!seen.Contains(form.GetType().Name))
                        {
                            seen.Add(form.GetType().Name);
                            seen.Add(form.Text);
                        }
                        // With no handler, every modal window is closed on the first tick that
                        // sees it.
                        if (handle == null || handle(form))
                        {
                            form.Close();
                        }
                    }
                };
                timer.Start();
                // The action runs synchronously, and the timer is disposed once it returns, so
                // windows opened after that are not seen.
                action();
            }
            return seen;
        }

        /// <summary>
        /// What examples/ExcelHost does: the stand-in Excel with one workbook, the add-in started
        /// as the Office runtime starts it, and its visible task pane shown in a window.
        /// </summary>
        private sealed class Host : AddInHost
        {
            /// <summary>
            /// Instance field initialisers run before the base constructor, so the application
            /// already exists when the base constructor runs and may call GetService.
            /// </summary>
            public readonly Excel.Application Excel = new Excel.Application();

            /// <summary>
            /// The public constructor makes one factory and passes it through, so the base class
            /// and ThisAddIn share the same factory.
            /// </summary>
            public Host() : this(new Microsoft.Office.Tools.Excel.ApplicationFactory())
            {
            }

            private Host(Microsoft.Office.Tools.Excel.ApplicationFactory factory) : base(factory)
            {
                // One workbook is added before Start, so the add-in starts with an active workbook
                // and sheet.
                Excel.Workbooks.Add();
                Start(new PrintableCalExcel.ThisAddIn(factory, this));
            }

            /// <summary>
            /// This is the live settings object the main control holds, so changes made through it
            /// reach the running add-in.
            /// </summary>
            public ProgramSettings Settings => MainControl.ProgramSettings;

            /// <summary>
            /// The main control is taken from the last pane created.
            /// </summary>
            public Pribedex.PrintableCal.UI.Steps.ControlMain MainControl =>
                (Pribedex.PrintableCal.UI.Steps.ControlMain)Panes.Last().Control;

            /// <summary>
            /// This is the last visible pane, or null when none is visible.
            /// </summary>
            protected override Microsoft.Office.Tools.CustomTaskPane VisiblePane => Panes.LastOrDefault(p => p.Visible);

            /// <summary>
            /// Only the Excel Application type is answered; every other service request gets null.
            /// </summary>
            public override object GetService(Type serviceType) => serviceType == typeof(Excel.Application) ? Excel : null;

            /// <summary>
            /// The text of each filled cell of the active sheet.
            /// </summary>
            public List<string> SheetTexts()
            {
                Excel.Worksheet sheet = Excel.ActiveSheet;
                Excel.Range used = sheet.UsedRange;
                List<string> texts = new List<string>();
                // The loops cover the used range from its own first row and column. For example, a
                // range starting at row 2 with 3 rows visits rows 2 to 4.
                for (int row = used.Row; row < used.Row + used.Rows.Count; row++)
                    for (int column = used.Column; column < used.Column + used.Columns.Count; column++)
                        texts.Add((string)sheet.Cells[row, column].Text);
                // Empty texts are dropped, leaving only filled cells.
                return texts.Where(t => t.Length > 0).ToList();
            }
        }
    }
}
