/*
 * Drives the Word add-in through its ribbon buttons and task-pane steps, then checks the resulting
 * documents, shapes, saved settings files and licence state. Each test runs its body through
 * InAddIn, imported statically from AddInHost. Any settings or calendars the add-in should read
 * are written before a Host is built, and the tests then click ribbon controls by name. Host
 * creates a Word application with one document, starts the add-in against it and exposes the pane
 * control of the active window. CloseModals wraps clicks that open dialogs so that a dialog's
 * modal loop cannot block the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;
using Microsoft.Office.Tools.Ribbon;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Xunit;
using static PrintableCal.Tests.AddInHost;
using Word = Microsoft.Office.Interop.Word;

namespace PrintableCal.Tests
{
    /// <summary>
    /// Part 021 (the Word add-in): each ribbon job, driven on the stand-in Word with the add-in
    /// started as examples/WordHost starts it, each in an application domain and a home of its own
    /// (the add-in's Globals take one add-in a process). What the Excel add-in's tests cover through
    /// the same shared code (the licence server's refusal, the forms' insides) is not repeated.
    /// </summary>
    [Collection("LicenseValidator")]
    public class WordAddInTests
    {
        /// <summary>
        /// Template title used as the default, as the recent entry, and as the single recent title
        /// expected after shutdown.
        /// </summary>
        private const string MonthTitle = "Default Month Template";

        [Fact]
        public void CreateCalendarPastesEachSheetIntoANewDocumentWithThePageSetupChosen()
        {
            InAddIn(() =>
            {
                WriteCalendars(true);
                // With TargetCurrent off, Generate is expected to open a second document, which
                // the count of 2 below checks.
                ProgramSettings settings = new ProgramSettings { TargetCurrent = false };
                TemplateSettings month = new TemplateSettings { Style = "Month" };
                // The month count is stored serialized; two months yield the two inline shapes
                // asserted further down.
                month.ExtendedOptions.Add(new ExtendedOption { Label = "Number of months:", Value = DataUtils.ObjectToByteArray(2) });
                settings.TemplateSettings.Add(month);
                Save(settings, FileUtils.SettingsDataFile);
                // Set before the Host is built, so the add-in starts under the Basic licence.
                LicenseValidator.Instance.LicenseType = LicenseType.Basic;
                using (Host host = new Host())
                {
                    // Shows the pane; the two Next clicks that follow step to the Page Setup page.
                    host.Click("toggleButtonShow");
                    host.ClickInPane("Next");
                    host.ClickInPane("Next");
                    Assert.Equal("Page Setup", host.MainControl.VisibleControl);
                    // Other options loaded into the page keep their margins; the month's are loaded back.
                    var page = host.Find<Pribedex.PrintableCal.UI.Controls.ControlOutputSettings>(c => true);
                    OutputOptions monthOptions = host.MainControl.ProgramSettings.TemplateSettings.Single(s => s.Style == "Month").OutputOptions;
                    // A fresh options object with 9-point margins shows that LoadSettings leaves
                    // other options' margins as they are.
                    var other = new OutputOptions { MarginUnits = monthOptions.MarginUnits, PageMarginLeftPts = 9, PageMarginRightPts = 9, PageMarginBottomPts = 9 };
                    page.LoadSettings(other, host.MainControl.ProgramSettings, true);
                    Assert.Equal(new[] { 9f, 9f, 9f }, new[] { other.PageMarginLeftPts, other.PageMarginRightPts, other.PageMarginBottomPts });
                    // Loads the month's own options back, so the orientation and margin edits
                    // below apply to the month template.
                    page.LoadSettings(monthOptions, host.MainControl.ProgramSettings, true);
                    // Index 1 selects landscape, which the orientation assertion after Generate
                    // expects.
                    host.Find<UltraOptionSet>(c => c.Name == "ultraOptionSetOrientation").CheckedIndex = 1;
                    // 0.5 is expected back as a 36-point top margin: 0.5 × 72 = 36, so the editor
                    // works in inches here.
                    host.Find<UltraNumericEditor>(c => c.Name == "ultraNumericEditorMarginTop").Value = 0.5;
                    host.ClickInPane("Next");
                    host.ClickInPane("Generate");

                    Word.Document doc = host.Word.ActiveDocument;
                    Assert.Equal(2, host.Word.Documents.Count);
                    Assert.Equal(2, doc.Content.InlineShapes.Count);
                    Assert.Equal(0, host.Word.Documents.First().Content.InlineShapes.Count);
                    Assert.Equal(Word.WdOrientation.wdOrientLandscape, doc.PageSetup.Orientation);
                    Assert.Equal(36f, doc.PageSetup.TopMargin, 2);
                    // The 0.01 slack absorbs float rounding when a picture exactly fills the width
                    // between the margins.
                    Assert.True(doc.Content.InlineShapes[1].Width <= doc.PageSetup.PageWidth - doc.PageSetup.LeftMargin - doc.PageSetup.RightMargin + 0.01);

                    // Closing the new document while the first one is active takes the new document's pane only.
                    host.Word.Documents.First().Activate();
                    doc.Close();
                    // MainControl resolves through the active window, which is now the first
                    // document's, so its pane must have survived.
                    Assert.False(host.MainControl.IsDisposed);
                }
                // Shutdown saves the settings and calendars.
                Assert.Equal(MonthTitle, Load<ProgramSettings>(FileUtils.SettingsDataFile).RecentTemplateTitles.Single());
                Assert.Equal("Family", Load<Calendars>(FileUtils.CalendarsDataFile).Data.Single().CalendarName);
            });
        }

        [Fact]
        public void QuickCalendarAndRecentRegenerateIntoTheCurrentDocument()
        {
            InAddIn(() =>
            {
                // The returned calendar's id is saved as the recent calendar for the month
                // template.
                CalendarData calendar = WriteCalendars(false);
                ProgramSettings settings = new ProgramSettings { DefaultTemplateTitle = MonthTitle };
                settings.RecentTemplateTitles.Add(MonthTitle);
                RecentCalendarsForTemplate recent = new RecentCalendarsForTemplate { TemplateTitle = MonthTitle };
                recent.CalendarIds.Add(calendar.CalendarId);
                settings.RecentCalendars.Add(recent);
                Save(settings, FileUtils.SettingsDataFile);
                using (Host host = new Host())
                {
                    Assert.True(host.Ribbon("buttonQuickCalendar").Visible);
                    host.Click("buttonQuickCalendar");
                    Assert.Equal(1, host.Word.ActiveDocument.Content.InlineShapes.Count);

                    // Single requires exactly one item in the recent-templates menu.
                    RibbonButton item = ((RibbonMenu)host.Ribbon("menuRecentTemplates")).Items.Cast<RibbonButton>().Single();
                    Assert.Equal(MonthTitle, item.Label);
                    item.PerformClick();
                    // Regenerating from the recent menu stays in the one document and adds a
                    // second shape to it.
                    Assert.Equal(1, host.Word.Documents.Count);
                    Assert.Equal(2, host.Word.ActiveDocument.Content.InlineShapes.Count);
                }
            });
        }

        [Fact]
        public void DateTypesThePickedDateAtTheSelection()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    host.Word.Selection.TypeText("Due: ");
                    host.Click("toggleButtonDatePicker");
                    Assert.Equal("Date Picker", host.MainControl.VisibleControl);
                    // A click on the 20th of this month in the month view.
                    DateTime date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 20);
                    UltraMonthViewMulti months = host.Find<UltraMonthViewMulti>(c => c.Visible);
                    // Scans every pixel of the control row by row: index i maps to (i % Width, i /
                    // Width), so with a width of 200, i = 405 gives (5, 2). It takes the first
                    // point whose day is the 20th.
                    System.Drawing.Point point = Enumerable.Range(0, months.Width * months.Height).Select(i => new System.Drawing.Point(i % months.Width, i / months.Width))
                        .First(p => months.GetDayFromPoint(p)?.Date == date);
                    // OnMouseDown is protected on Control, so it is called by reflection to send a
                    // left click at that point.
                    typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(months, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });

                    // The picked date is typed after the existing text, followed by a space.
                    Assert.Equal("Due: " + date.ToLongDateString() + " ", host.Word.ActiveDocument.Content.Text);

                    // Today types today's date, once.
                    host.Find<ToolStrip>(s => s.Visible && s.Items.Cast<ToolStripItem>().Any(i => i.Text == "Today"))
                        .Items.Cast<ToolStripItem>().First(i => i.Text == "Today").PerformClick();
                    // Today's date is appended after the picked one, again with a trailing space.
                    Assert.Equal("Due: " + date.ToLongDateString() + " " + DateTime.Today.ToLongDateString() + " ", host.Word.ActiveDocument.Content.Text);
                }
            });
        }

        [Fact]
        public void LegendInsertsAPictureInFrontOfTheText()
        {
            InAddIn(() =>
            {
                WriteCalendars(true);
                using (Host host = new Host())
                {
                    host.Click("toggleButtonLegend");
                    Assert.Equal("Insert Legend", host.MainControl.VisibleControl);
                    host.ClickInPane("Insert");

                    // Single requires exactly one floating shape in the document.
                    Word.Shape legend = host.Word.ActiveDocument.Shapes.Single();
                    Assert.True(legend.Image.Width > 1 && legend.Width > 0);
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
                    // The licence is left at its starting state here, and the import button opens
                    // FormUpgrade instead of importing.
                    Assert.Contains("FormUpgrade", CloseModals(() => host.Click("buttonImportTemplate")));
                }
            });
        }

        [Fact]
        public void OptionsAboutUpgradeAndActivateShowTheirWindows()
        {
            InAddIn(() =>
            {
                using (Host host = new Host())
                {
                    Assert.Contains("FormOptions", CloseModals(() => host.Click("buttonOptions")));
                    Assert.Contains("FormAbout", CloseModals(() => host.Click("buttonAbout")));
                    Assert.Contains("FormUpgrade", CloseModals(() => host.Click("buttonUpgrade")));
                    Assert.Contains("FormActivate", CloseModals(() => host.Click("buttonActivate")));
                    // Opening and closing the four dialogs leaves the licence at Lite.
                    Assert.Equal(LicenseType.Lite, LicenseValidator.Instance.LicenseType);

                    // With a key the licence server grants for the version running, About shows the version and the key.
                    LicenseValidator.Instance.LicenseServer = (string key, string computer, out string result) => { result = ""; return true; };
                    Assert.True(LicenseValidator.Instance.Activate("ABCD-EFGH-IJKL", out _));
                    string[] about = null;
                    // The look callback reads the two labels before the form is closed; Find with
                    // true also searches nested controls.
                    CloseModals(() => host.Click("buttonAbout"), form => about = new[] { "ultraLabelVersion", "ultraLabelRegistered" }.Select(name => form.Controls.Find(name, true)[0].Text).ToArray());
                    Assert.Equal(new[] { "Version 2023.01", "Activation Key: ABCD-EFGH-IJKL" }, about);
                }
            });
        }

        [Fact]
        public void TheTrialShowsItsDaysLeftAndKeepsThemCurrent()
        {
            InAddIn(() =>
            {
                LicenseValidator.Instance.IsTrial = true;
                // Five and a half days ahead; the label below expects 5, so the extra half day
                // does not count as another day.
                LicenseValidator.Instance.TrialExpirationDate = DateTime.Today.AddDays(5).AddHours(12);
                using (Host host = new Host())
                {
                    Assert.Equal("PrintableCal Trial - 5 Days Remaining", host.GroupLabel("groupAbout"));
                    Assert.Equal("Purchase", host.Ribbon("buttonUpgrade").Label);
                    // timerRefresh is a private field of the ribbon, so it is read by reflection
                    // from the Host's ribbon object.
                    Timer timer = (Timer)typeof(PrintableCalWord.PrintableCalRibbon).GetField("timerRefresh", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .GetValue(host.RibbonBase);
                    Assert.True(timer.Enabled);
                    // 60000 ms means the days-left label is refreshed once a minute.
                    Assert.Equal(60000, timer.Interval);
                }
            });
        }

        /// <summary>
        /// Runs the action while closing each modal window it opens, each first shown to look (when
        /// given); gives the type names and titles seen.
        /// </summary>
        private static List<string> CloseModals(Action action, Action<Form> look = null)
        {
            List<string> seen = new List<string>();
            // A Windows Forms timer ticks on the UI thread's message loop, so it still fires while
            // a modal dialog runs its own loop inside action.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList copies the matches first, because closing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // Adds two entries per form, type name then title, so the list alternates
                        // between the two.
                        seen.Add(form.GetType().Name);
                        seen.Add(form.Text);
                        look?.Invoke(form);
                        form.Close();
                    }
                };
                timer.Start();
                // Once action returns, the using block disposes the timer, and later modal forms
                // are no longer closed.
                action();
            }
            return seen;
        }

        /// <summary>
        /// What examples/WordHost does: the stand-in Word with one document, the add-in started as
        /// the Office runtime starts it, and the active document's visible task pane shown in a window.
        /// </summary>
        private sealed class Host : AddInHost
        {
            /// <summary>
            /// Within Host the name Word refers to this field, so Word.Documents and
            /// Word.ActiveWindow below use this application.
            /// </summary>
            public readonly Word.Application Word = new Word.Application();

            public Host() : this(new Microsoft.Office.Tools.Word.ApplicationFactory())
            {
            }

            /// <summary>
            /// The same factory goes to the base host and to the add-in, and one document is added
            /// before Start so a window exists at startup.
            /// </summary>
            private Host(Microsoft.Office.Tools.Word.ApplicationFactory factory) : base(factory)
            {
                // Type.Missing is passed by reference for each optional COM parameter of
                // Documents.Add.
                object missing = Type.Missing;
                Word.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                Start(new PrintableCalWord.ThisAddIn(factory, this));
            }

            /// <summary>
            /// Casts the active window's pane control; First throws if that window has no pane.
            /// </summary>
            public Pribedex.PrintableCal.UI.Steps.ControlMain MainControl =>
                (Pribedex.PrintableCal.UI.Steps.ControlMain)Panes.First(p => p.Window == Word.ActiveWindow).Control;

            /// <summary>
            /// Null when the active window has no visible pane.
            /// </summary>
            protected override Microsoft.Office.Tools.CustomTaskPane VisiblePane =>
                Panes.FirstOrDefault(p => p.Visible && p.Window == Word.ActiveWindow);

            /// <summary>
            /// Answers only requests for the Word application; every other service type gets null.
            /// </summary>
            public override object GetService(Type serviceType) => serviceType == typeof(Word.Application) ? Word : null;
        }
    }
}
