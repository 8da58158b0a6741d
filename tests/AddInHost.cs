using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Xunit;

namespace PrintableCal.Tests
{
    /// <summary>
    /// What the add-in tests' hosts share, as examples/ExcelHost and WordHost do it: the add-in
    /// started as the Office runtime starts it, its ribbon clicked, and the pane a click shows
    /// docked in a window; and what the tests share around it: a domain and home of their own,
    /// and the saved data the add-in reads.
    /// </summary>
    internal abstract class AddInHost : IServiceProvider, IDisposable
    {
        private readonly Microsoft.Office.Tools.Factory m_factory;
        private IEntryPoint m_addIn;
        private readonly Form m_window = new Form { Width = 500, Height = 800 };

        protected AddInHost(Microsoft.Office.Tools.Factory factory)
        {
            m_factory = factory;
        }

        /// <summary>
        /// The Office runtime's sequence: Initialize, InitializeDataBindings, FinishInitialization.
        /// </summary>
        protected void Start(IEntryPoint addIn)
        {
            m_addIn = addIn;
            m_addIn.Initialize(this);
            m_addIn.InitializeDataBindings();
            m_addIn.FinishInitialization();
            m_window.Show();
        }

        protected Microsoft.Office.Tools.CustomTaskPaneCollection Panes => m_factory.CustomTaskPanes;

        /// <summary>
        /// The pane to dock after a click, if any is visible.
        /// </summary>
        protected abstract Microsoft.Office.Tools.CustomTaskPane VisiblePane { get; }

        public abstract object GetService(Type serviceType);

        public RibbonBase RibbonBase => m_factory.GetRibbonFactory().Ribbons.Single();

        private IEnumerable<RibbonGroup> Groups => m_factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups);

        public RibbonControl Ribbon(string name) => Groups.SelectMany(g => g.Items).First(c => c.Name == name);

        public string GroupLabel(string name) => Groups.First(g => g.Name == name).Label;

        /// <summary>
        /// A ribbon click; then the visible pane is docked in the window.
        /// </summary>
        public void Click(string name)
        {
            ((RibbonButton)Ribbon(name)).PerformClick();
            Microsoft.Office.Tools.CustomTaskPane pane = VisiblePane;
            if (pane != null && pane.Control.Parent != m_window)
            {
                m_window.Controls.Clear();
                pane.Control.Dock = DockStyle.Fill;
                m_window.Controls.Add(pane.Control);
            }
            Application.DoEvents();
        }

        public void ClickInPane(string text)
        {
            Find<Button>(b => b.Visible && b.Enabled && b.Text == text).PerformClick();
            Application.DoEvents();
        }

        public T Find<T>(Func<T, bool> match) where T : Control => Find(m_window, match);

        public static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                T found = child is T c && match(c) ? c : Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public void Dispose()
        {
            m_addIn.OnShutdown();
            m_window.Dispose();
        }

        /// <summary>
        /// Runs body in an application domain of its own with a home of its own; a failure in it
        /// fails the test with what it said.
        /// </summary>
        public static void InAddIn(CrossAppDomainDelegate body)
        {
            string home = Path.Combine(Path.GetTempPath(), "addin-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
            InDomain(body);
        }

        public static void InDomain(CrossAppDomainDelegate body)
        {
            AppDomain domain = AppDomain.CreateDomain("add-in", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.SetData("body", body);
                domain.DoCallBack(RunBody);
                string error = (string)domain.GetData("error");
                Assert.True(error == null, error);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void RunBody()
        {
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("error", ex.ToString());
            }
        }

        /// <summary>
        /// One iCalendar File source in the saved calendars, reading an .ics file with two items this
        /// month (a timed one on the 10th, an all-day one on the 15th).
        /// </summary>
        public static CalendarData WriteCalendars(bool selected)
        {
            string month = DateTime.Today.ToString("yyyyMM");
            string ics = Path.Combine(FileUtils.LocalDataPath, "family.ics");
            File.WriteAllText(ics, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//test//EN\r\n" +
                "BEGIN:VEVENT\r\nUID:1@test\r\nDTSTART:" + month + "10T090000\r\nDTEND:" + month + "10T100000\r\nSUMMARY:Dentist\r\nEND:VEVENT\r\n" +
                "BEGIN:VEVENT\r\nUID:2@test\r\nDTSTART;VALUE=DATE:" + month + "15\r\nDTEND;VALUE=DATE:" + month + "16\r\nSUMMARY:Holiday\r\nEND:VEVENT\r\n" +
                "END:VCALENDAR\r\n");
            CalendarData calendar = new CalendarData
            {
                SourceType = "iCalendar File", CalendarId = ics, CalendarName = "Family", DataLocation = ics, Selected = selected,
                Appearance = DataUtils.ConvertToAppearanceData(new Pribedex.PrintableCal.Common.Appearance { FontName = "Arial", FontSize = 9, ForeColor = System.Drawing.Color.Black, BackgroundColor = System.Drawing.Color.LightBlue })
            };
            Calendars calendars = new Calendars();
            calendars.Data.Add(calendar);
            Save(calendars, FileUtils.CalendarsDataFile);
            return calendar;
        }

        public static void Save<T>(T data, string file)
        {
            using (FileStream stream = File.Create(file))
            {
                ProtoBuf.Serializer.Serialize(stream, data);
            }
        }

        public static T Load<T>(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
