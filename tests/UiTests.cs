/*
 * Drives the task pane's wizard, the calendar list and the validation window through real WinForms
 * controls, with settings and data kept under a temporary home. CreatePane builds a pane from one
 * in-memory template and TestSource calendars and shows it in a window. Each test then switches
 * the visible step and pumps the message loop. It finds controls by name and clicks them, or
 * raises mouse handlers through reflection. The calendar-list test changes the process-wide
 * licence type and sets it back in finally. Every test closes its window in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTree;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Controls;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrintableCal.Tests
{
    /// <summary>
    /// Part 041 (UI), under xvfb: the task pane's wizard as the add-ins make it, the calendar
    /// list's licence message and Remove button, and the validation window's choices. Data goes
    /// under a temporary home.
    /// </summary>
    [Collection("LicenseValidator")]
    public class UiTests
    {
        /// <summary>
        /// The static constructor runs before any test in the class, so every path built from HOME
        /// or the XDG variables is built from these values. The GUID gives each run its own folder.
        /// </summary>
        static UiTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        /// <summary>
        /// One metadata object serves both export kinds. CreatePane sets Style for the template
        /// entry and SourceName for the source type entry, and leaves the other property null.
        /// </summary>
        private class Meta : ITemplateType, ICalendarSourceType
        {
            public string Style { get; set; }
            public string SourceName { get; set; }
        }

        /// <summary>
        /// Three options of different kinds make the options step build a checkbox, a combo box and
        /// a time-format control. Generate does nothing, because the wizard test only checks that
        /// the generate event fires with the selected file.
        /// </summary>
        private class TestTemplate : TemplateBase
        {
            public TestTemplate() : base("UI Test Style")
            {
                TemplateOptions.Add(new TemplateOptionCheckbox("Show week numbers", true));
                TemplateOptions.Add(new TemplateOptionComboBox("Months:", 1, 1, 12));
                TemplateOptions.Add(new TemplateOptionTimeFormat("Time format", TimeFormat.Standard));
            }

            /// <summary>
            /// Returns a new blank 16x16 bitmap on every read.
            /// </summary>
            public override Image Icon => new Bitmap(16, 16);

            public override void Generate(Excel.Workbook workbook, ICalendarCollection calendars, IStatus status)
            {
            }
        }

        /// <summary>
        /// Group can be set, so calendars can land under different source names; CreatePane sets it
        /// from "Group/Name" ids. Create returns an instance with the default group.
        /// ShowAddCalendarForm returns Cancel without showing anything, so no dialog can block a
        /// test.
        /// </summary>
        private class TestSource : CalendarSourceICS
        {
            public string Group { get; set; } = "Test Source";
            public override string SourceName => Group;
            public override Image CalendarIcon => new Bitmap(16, 16);
            public override ICalendarSource Create() => new TestSource();
            public override DialogResult ShowAddCalendarForm(ICalendarCollection calendars) => DialogResult.Cancel;
        }

        /// <summary>
        /// Controls.Find with true searches the whole subtree. First throws when no control has
        /// that name, so a renamed control fails the test at this point.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        /// <summary>
        /// Calls one of Control's protected handlers, such as OnMouseMove or OnMouseDown, through
        /// reflection. This raises the event without a real pointer. The name must match a
        /// non-public instance method that takes one MouseEventArgs; otherwise GetMethod returns
        /// null and the call throws.
        /// </summary>
        private static void Mouse(Control control, string method, MouseEventArgs e)
        {
            typeof(Control).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Yields every descendant lazily, depth-first, each parent before its children. The
        /// starting control itself is not yielded.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>
        /// Five DoEvents passes let messages queued by a step change run before the test inspects
        /// controls. The count is fixed; the loop does not wait for a condition.
        /// </summary>
        private static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The pane the way the add-ins make it (ThisAddIn.CreateTaskPane), shown in a window.
        /// </summary>
        private static ControlMain CreatePane(ProgramSettings settings, ITemplate template, params string[] calendarIds)
        {
            // The template factory returns the same instance on every call, so options set through
            // the pane can be read back from the test's object. The source factory makes a new
            // TestSource on each call.
            var templates = new List<Lazy<ITemplate, ITemplateType>> { new Lazy<ITemplate, ITemplateType>(() => template, new Meta { Style = template.Style }) };
            var sourceTypes = new List<Lazy<ICalendarSource, ICalendarSourceType>> { new Lazy<ICalendarSource, ICalendarSourceType>(() => new TestSource(), new Meta { SourceName = "Test Source" }) };
            var calendars = new CalendarCollection(settings);
            foreach (string id in calendarIds)
            {
                // "Group/Name" gives the calendar a source type of its own.
                string[] parts = id.Split('/');
                // For example, "Other/Trips" gives Group "Other" with id and name "Trips", while
                // "Work" gives Group "Test Source" with id and name "Work". Every calendar starts
                // selected and SeaGreen.
                calendars.Add(new TestSource { Group = parts.Length > 1 ? parts[0] : "Test Source", CalendarId = parts.Last(), CalendarName = parts.Last(), IsSelected = true, ItemAppearance = new Pribedex.PrintableCal.Common.Appearance { BackgroundColor = Color.SeaGreen } });
            }
            // Dock Fill sizes the pane to the window's 350x580 client area. The calendar test's
            // row search and its check that all rows fit depend on that area.
            var pane = new ControlMain(new Calendars(), settings, calendars, templates, sourceTypes, AddInType.Excel) { Dock = DockStyle.Fill };
            var window = new Form { ClientSize = new Size(350, 580) };
            window.Controls.Add(pane);
            pane.Initialize();
            window.Show();
            return pane;
        }

        [Fact]
        public void WizardGoesFromTemplateThroughOptionsAndCalendarsToGenerate()
        {
            // The GUID keeps this template file apart from others in the shared default template
            // folder. The file is deleted in finally.
            string title = "UI Test " + Guid.NewGuid().ToString("N");
            string file = Path.Combine(FileUtils.TemplatePathDefault, title + ".xltp");
            Excel.Workbook book = new Excel.ApplicationClass().Workbooks.Add();
            // Type matches TestTemplate's style, and the settings below name this title as the
            // default, so the first step must show this file as selected.
            new TemplateFile { Type = "UI Test Style", Title = title, Description = "A test layout", IsValid = true }.Save(file, book);
            var template = new TestTemplate();
            var settings = new ProgramSettings { DefaultTemplateTitle = title };
            ControlMain pane = CreatePane(settings, template, "Work");
            try
            {
                TemplateFile generated = null;
                // When the last Next raises GenerateCalendarCommanded, the handler records the
                // pane's selected template. If the event never fires, generated stays null and
                // Assert.NotNull fails.
                pane.GenerateCalendarCommanded += (s, e) => generated = ((ControlMain)s).SelectedTemplate;

                pane.VisibleControl = ControlMain.CONTROL_CREATE_CALENDAR;
                Pump();
                Assert.Equal(title, pane.SelectedTemplate.Title);
                // The expected order of steps is create calendar, template settings, select
                // calendars, then the generate event.
                Find<Button>(Find<Control>(pane, "controlCreateCalendar"), "ultraButtonNext").PerformClick();
                Assert.Equal(ControlMain.CONTROL_TEMPLATE_SETTINGS, pane.VisibleControl);

                Control options = Find<Control>(pane, "controlTemplateSettings");
                // Only labels ending in a colon are compared. The checkbox carries its text
                // itself, so the only such labels expected are the combo box's and the time
                // format's.
                Assert.Equal(new[] { "Months:", "Time format:" }, All(options).OfType<Infragistics.Win.Misc.UltraLabel>().Select(l => l.Text).Where(t => t.EndsWith(":")));
                // Unchecking and then pressing Next must write false into the template's option
                // and store the style's three options in settings; both are asserted next.
                All(options).OfType<CheckBox>().Single(c => c.Text == "Show week numbers").Checked = false;
                Find<Button>(options, "ultraButtonNext").PerformClick();
                Assert.Equal(ControlMain.CONTROL_SELECT_CALENDARS, pane.VisibleControl);
                Assert.Equal(false, template.GetTemplateOption("Show week numbers"));
                Assert.Contains(settings.TemplateSettings, s => s.Style == "UI Test Style" && s.ExtendedOptions.Count == 3);

                Find<Button>(Find<Control>(pane, "controlSelectCalendars"), "ultraButtonNext").PerformClick();
                Assert.NotNull(generated);
                Assert.Equal(title, generated.Title);
            }
            finally
            {
                pane.FindForm().Close();
                File.Delete(file);
            }
        }

        [Fact]
        public void CalendarListAsksForAnUpgradeWhenMoreSourcesAreSelectedThanTheLicenceAllows()
        {
            // With Basic, two selected calendars are more than the one source the message allows.
            // Removing Home later brings the count back to one.
            LicenseValidator.Instance.LicenseType = LicenseType.Basic;
            ControlMain pane = CreatePane(new ProgramSettings(), new TestTemplate(), "Work", "Home");
            try
            {
                pane.VisibleControl = ControlMain.CONTROL_SELECT_CALENDARS;
                Pump();
                var list = Find<ControlCalendarList>(pane, "controlCalendarList");
                Assert.True(list.MaxCalendarSourcesExceeded);
                Assert.Equal("Please upgrade to include more than 1 calendar data source in the output.",
                    Find<UltraStatusBar>(list, "ultraStatusBar").Panels["Text"].Text);
                var tree = Find<UltraTree>(list, "ultraTreeCalendars");
                // Nodes[0] is the group and its first child is the first calendar. The centre
                // pixel of that node's swatch must be the SeaGreen that CreatePane set.
                Bitmap swatch = (Bitmap)tree.Nodes[0].Nodes[0].LeftImages[0];
                Assert.Equal(Color.SeaGreen.ToArgb(), swatch.GetPixel(swatch.Width / 2, swatch.Height / 2).ToArgb());

                // The calendar's settings paint its colour on the colour button, and its colour picker shows all six theme rows.
                var calendarSettings = Find<ControlCalendarSettings>(list, "controlCalendarSettings");
                // The node's Tag holds the calendar itself, so assigning it loads that calendar
                // into the settings control.
                calendarSettings.Calendar = (ICalendarSource)tree.Nodes[0].Nodes[0].Tag;
                var colorButton = Find<Infragistics.Win.Misc.UltraDropDownButton>(calendarSettings, "ultraDropDownButtonBackgroundColor");
                var icon = new Bitmap(16, 16); // the resources here are blank; a black icon stands in for the button's image
                using (Graphics g = Graphics.FromImage(icon)) { g.Clear(Color.Black); }
                colorButton.Appearance.Image = icon;
                using (var shot = new Bitmap(colorButton.Width, colorButton.Height))
                {
                    colorButton.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                    // The sample point is six pixels left of the button's centre; for example, a
                    // width of 40 gives x = 14. The calendar's SeaGreen is expected there, not the
                    // black image.
                    Assert.Equal(Color.SeaGreen.ToArgb(), shot.GetPixel((colorButton.Width - 12) / 2, colorButton.Height / 2).ToArgb());
                }
                Assert.True(Find<Control>(Find<ControlColorPicker>(calendarSettings, "controlColorPickerBackground"), "ultraGroupBoxThemeColors").Height >= 126);

                // A click on a calendar's editor button (shown under the mouse); a question is answered Yes.
                Func<Infragistics.Win.UIElement, IEnumerable<Infragistics.Win.UIElement>> elements = null;
                // Flattens a UI element tree, each element before its descendants. The delegate is
                // declared null first so that the lambda can call itself.
                elements = e => new[] { e }.Concat(e.ChildElements.SelectMany(elements));
                Func<string, UltraTreeNode> calendar = text => tree.Nodes[0].Nodes.Cast<UltraTreeNode>().Single(n => n.Text == text);
                Action<UltraTreeNode, string> pressNode = (node, button) =>
                {
                    // Scans rows at x = 1 from the top for the first one that hits the node; First
                    // throws if the node is not within the tree's height. The move over that row
                    // makes the node's editor buttons exist as elements, so the button can be
                    // found by node and Tag.
                    int row = Enumerable.Range(0, tree.Height).First(y => tree.GetNodeFromPoint(new Point(1, y)) == node);
                    Mouse(tree, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, row, 0));
                    Rectangle rect = elements(tree.UIElement).OfType<Infragistics.Win.EditorButtonUIElement>()
                        .Single(b => b.GetContext(typeof(UltraTreeNode)) == node && (string)b.Button.Tag == button).Rect;
                    var click = new MouseEventArgs(MouseButtons.Left, 1, rect.X + rect.Width / 2, rect.Y + rect.Height / 2, 0);
                    // While the click handler runs, the timer answers Yes to any modal form every
                    // 200 ms. A modal dialog pumps messages, so Tick can fire inside it. Disposing
                    // the timer after the click stops it from touching later dialogs.
                    using (var timer = new Timer { Interval = 200 })
                    {
                        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                        timer.Start();
                        Mouse(tree, "OnMouseDown", click);
                        Mouse(tree, "OnMouseClick", click);
                    }
                };
                Action<string, string> press = (text, button) => pressNode(calendar(text), button);

                // Move Down puts Work below Home, and the rows all fit, so the group's row stays on top.
                press("Work", "MoveDown");
                // One Move Down swaps the only two calendars, so Home now comes first.
                Assert.Equal(new[] { "Home", "Work" }, tree.Nodes[0].Nodes.Cast<UltraTreeNode>().Select(n => n.Text));
                Assert.Same(tree.Nodes[0], tree.TopNode);
                // The moved calendar still has the collection's handler for a refused login.
                Assert.NotNull(typeof(CalendarSourceICS).GetField("OnInvalidCredentials", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(calendar("Work").Tag));

                // With Work selected, Home's Remove button, answered Yes, removes Home.
                // (Work is selected quietly: under the test runner the selection handler fails to load WPF.)
                tree.EventManager.SetEnabled(EventGroups.AfterEvents, false);
                tree.ActiveNode = calendar("Work");
                // The events are turned back on at once so that the Remove click's handlers run.
                tree.EventManager.SetEnabled(EventGroups.AfterEvents, true);
                press("Home", "Remove");
                Assert.Equal(new[] { "Work" }, tree.Nodes[0].Nodes.Cast<UltraTreeNode>().Select(n => n.Text));
                // Once Home is gone, one calendar is left, which is within Basic's limit.
                Assert.False(list.MaxCalendarSourcesExceeded);

                // Move Down on a group of two calendars puts the next group above it.
                pane.FindForm().Close();
                // "Other/Trips" adds a second group after "Test Source", which holds Work and
                // Home. Moving the first group down must put Other first.
                pane = CreatePane(new ProgramSettings(), new TestTemplate(), "Work", "Home", "Other/Trips");
                pane.VisibleControl = ControlMain.CONTROL_SELECT_CALENDARS;
                Pump();
                // The tree is looked up again because the earlier one belonged to the pane that
                // was just closed.
                tree = Find<UltraTree>(pane, "ultraTreeCalendars");
                pressNode(tree.Nodes[0], "MoveDown");
                Assert.Equal(new[] { "Other", "Test Source" }, tree.Nodes.Cast<UltraTreeNode>().Select(n => n.Text));
            }
            finally
            {
                // The pane here is whichever pane was created last, so the window that is still
                // open gets closed.
                pane.FindForm().Close();
                // The licence type is set to Lite, not to the value it had before the test.
                LicenseValidator.Instance.LicenseType = LicenseType.Lite;
            }
        }

        [Fact]
        public void ValidationWindowSavesAnywayOnlyWhenNothingIsAnError()
        {
            // The arguments are passed back as given; null here, since the interface's arguments
            // name a WPF image type that can't be loaded under Mono.
            using (var form = new FormValidation())
            {
                // Records the commands in the order they are raised, so one list checks both the
                // choice and its order.
                var chosen = new List<string>();
                form.SaveTemplateCommanded += (s, e) => chosen.Add("validate");
                form.SaveTemplateWithWarningsCommanded += (s, e) => chosen.Add("save anyway");
                form.Show();

                // A warning alone leaves Save Anyway enabled; clicking it must raise only
                // SaveTemplateWithWarningsCommanded.
                form.Initialize(new List<ValidationResult> { new ValidationResult(ValidationResultType.Warning, "No legend", "Why", "How") }, null);
                Find<Button>(form, "ultraButtonSaveAnyway").PerformClick();
                Assert.Equal(new[] { "save anyway" }, chosen);

                // Initialize runs again on the same form. With an error among the results, Save
                // Anyway is disabled and Retry raises SaveTemplateCommanded.
                form.Initialize(new List<ValidationResult> { new ValidationResult(ValidationResultType.Error, "No Date1 cell", "Why", "How") }, null);
                Assert.False(Find<Button>(form, "ultraButtonSaveAnyway").Enabled);
                Find<Button>(form, "ultraButtonRetry").PerformClick();
                Assert.Equal(new[] { "save anyway", "validate" }, chosen);
            }
        }
    }
}
