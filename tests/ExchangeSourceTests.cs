/*
 * Tests the Exchange calendar source against a server registered per test through
 * StandInExchangeServer, with folders and items filled through the EWS object model. Each test
 * takes a new mailbox on a new server URL. The dialog test answers the connect prompt from a
 * timer, checks the folder tree and ticks calendars to add them. The reading test builds sources
 * as the add dialog does and calls InitializeItems over a month, checking titles, times,
 * recurrence, tasks and category colours. The credentials test counts OnInvalidCredentials, checks
 * retry and refusal, and checks the certificate validation callback. The static constructor points
 * HOME and XDG_DATA_HOME at a new temp folder before any test runs.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Microsoft.Exchange.WebServices.Data;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Xunit;
using Appearance = Pribedex.PrintableCal.Common.Appearance;
using ExchangeParts = Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource;

namespace PrintableCal.Tests
{
    /// <summary>
    /// The Exchange source (022) against a stand-in Exchange server that each test fills anew: the
    /// folders its calendar dialog lists, the appointments and tasks it reads for January 2024 with
    /// the mailbox's category colours, and a rejected password. The WPF add window's view models
    /// fill their tree through WPF's Dispatcher, which Mono lacks, so the tree is checked through
    /// the WinForms dialog (under xvfb).
    /// </summary>
    public class ExchangeSourceTests
    {
        /// <summary>
        /// The requested range is one calendar month, ending one minute before midnight on its last
        /// day.
        /// </summary>
        private static readonly DateTime January = new DateTime(2024, 1, 1), EndOfJanuary = new DateTime(2024, 1, 31, 23, 59, 0);
        /// <summary>
        /// The password the mailbox is created with; Source and the connect form pass it for a
        /// successful login.
        /// </summary>
        private const string Password = "s3cret";

        /// <summary>
        /// Runs once before the first test, so files the code writes under HOME or XDG_DATA_HOME
        /// land in a fresh temp folder.
        /// </summary>
        static ExchangeSourceTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "exchange-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
        }

        /// <summary>
        /// A mailbox of its own (the source caches one connection per mailbox) on a server of its own.
        /// </summary>
        private static StandInMailbox NewMailbox()
        {
            // Eight hex characters of a new Guid give each mailbox its own host and server URL, so
            // the source's per-mailbox cache cannot reuse another test's connection.
            string host = "ews" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".example";
            return StandInExchangeServer.Add("https://" + host + "/EWS/Exchange.asmx").AddMailbox("pat@" + host, "pat", Password);
        }

        private static Appointment Appointment(Folder folder, string subject, DateTime start, DateTime end, params string[] categories)
        {
            // AddItem returns the item, so callers can set its body, all-day flag or recurrence
            // after its categories are added.
            var appointment = folder.AddItem(new Appointment { Subject = subject, Start = start, End = end });
            appointment.Categories.AddRange(categories);
            return appointment;
        }

        /// <summary>
        /// A source for the folder, with the settings the add dialog gives it.
        /// </summary>
        private static ExchangeParts.ExchangeSource Source(StandInMailbox mailbox, Folder folder, string password)
        {
            // The folder's unique id becomes CalendarId, which tells the source which folder to
            // read.
            var source = new ExchangeParts.ExchangeSource { ItemAppearance = new Appearance(), CalendarId = folder.Id.UniqueId, CalendarName = folder.DisplayName };
            // UseDefaultLogin is false, so the username from these settings and the password set
            // below are used for the connection.
            source.LoadSettings(new Dictionary<string, object>
            {
                ["MailboxName"] = mailbox.SmtpAddress, ["UseDefaultLogin"] = false, ["Username"] = mailbox.UserName,
                ["ExchangeServerUrl"] = mailbox.Server.Url.AbsoluteUri, ["Domain"] = ""
            });
            // The password is not in the settings dictionary; it is set separately as a
            // SecureString.
            source.Password = Security.ToSecureString(password);
            return source;
        }

        /// <summary>
        /// Reads a private instance field by reflection; a wrong name makes GetField return null
        /// and the call fail.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        [Fact]
        public void DialogListsMailboxAndPublicCalendarsAndAddsTickedOnes()
        {
            Type[] types;
            try
            {
                types = typeof(ExchangeParts.ExchangeSource).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            // The assembly must export exactly one calendar source type, with this source name.
            Assert.Equal(new[] { "Exchange Server" }, new AddIns(new AggregateCatalog(new TypeCatalog(types))).CalendarSourceTypes.Select(s => s.Metadata.SourceName));

            StandInMailbox mailbox = NewMailbox();
            // Team is a calendar under the mailbox calendar, and Notes is a plain folder under the
            // mailbox root. Under the public root are a calendar, a plain folder holding one
            // calendar, and a plain folder with no calendars.
            CalendarFolder team = mailbox.Calendar.AddFolder(new CalendarFolder { DisplayName = "Team" });
            mailbox.Root.AddFolder(new Folder { DisplayName = "Notes" });
            CalendarFolder holidays = mailbox.Server.PublicFoldersRoot.AddFolder(new CalendarFolder { DisplayName = "Holidays" });
            Folder departments = mailbox.Server.PublicFoldersRoot.AddFolder(new Folder { DisplayName = "Departments" });
            CalendarFolder sales = departments.AddFolder(new CalendarFolder { DisplayName = "Sales" });
            mailbox.Server.PublicFoldersRoot.AddFolder(new Folder { DisplayName = "Archive" });

            // The dialog's Load asks for the login in a modal FormConnect: fill it in as the user would.
            var calendars = new CalendarCollection(new ProgramSettings());
            using (var timer = new Timer { Interval = 50 })
            using (var form = new ExchangeParts.FormSelectExchangeCalendars(calendars))
            {
                timer.Tick += (s, e) =>
                {
                    // Every visible form other than the dialog is handled: the connect prompt is
                    // filled and submitted, and any other window is closed.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
                    {
                        if (open is ExchangeParts.FormConnect connect)
                        {
                            connect.MailboxName = mailbox.SmtpAddress;
                            connect.UseDefaultCredentials = false;
                            connect.Username = mailbox.UserName;
                            connect.Password = Security.ToSecureString(Password);
                            connect.ExchangeServerURL = mailbox.Server.Url.AbsoluteUri;
                            connect.AcceptButton.PerformClick();
                        }
                        else
                            open.Close();
                    }
                };
                timer.Start();
                // Show, not ShowDialog, lets the test continue once Load returns. The connect
                // prompt opened during Load is answered by the timer.
                form.Show();

                UltraTree tree = Field<UltraTree>(form, "ultraTree");
                // The mailbox branch holds only the Calendar folder with Team beneath it; Notes,
                // holding no calendar, is not listed.
                UltraTreeNode calendar = tree.Nodes[0].Nodes.Single();
                Assert.Equal(("My Calendars", "Calendar", "Team"), (tree.Nodes[0].Text, calendar.Text, calendar.Nodes.Single().Text));

                UltraTreeNode publicCalendars = tree.Nodes[1];
                // Each public node is selected before its children are checked, as a user browsing
                // the tree would.
                publicCalendars.Selected = true;
                // Archive is not listed because it holds no calendar. Departments is listed
                // because Sales is beneath it.
                Assert.Equal(new[] { "Holidays", "Departments" }, publicCalendars.Nodes.Cast<UltraTreeNode>().Select(n => n.Text));
                publicCalendars.Nodes[1].Selected = true;
                Assert.Equal("Sales", publicCalendars.Nodes[1].Nodes.Cast<UltraTreeNode>().Single().Text);

                calendar.Nodes[0].CheckedState = CheckState.Checked;
                publicCalendars.Nodes[0].CheckedState = CheckState.Checked;
                publicCalendars.Nodes[1].Nodes[0].CheckedState = CheckState.Checked;
                // Three calendars are ticked, one under the mailbox and two under the public root,
                // then the dialog is accepted.
                form.AcceptButton.PerformClick();
            }

            var added = calendars.Cast<ExchangeParts.ExchangeSource>().ToList();
            // Each added source's DataLocation is its parent folder's id: Team's is the mailbox
            // calendar, Holidays' is the public root, and Sales' is Departments. The sources come
            // in tree order.
            Assert.Equal(new[] { ("Team", team.Id.UniqueId, mailbox.Calendar.Id.UniqueId), ("Holidays", holidays.Id.UniqueId, mailbox.Server.PublicFoldersRoot.Id.UniqueId), ("Sales", sales.Id.UniqueId, departments.Id.UniqueId) },
                added.Select(s => (s.CalendarName, s.CalendarId, s.DataLocation)));
            // Every added source carries the login entered in the connect prompt.
            Assert.All(added, s => Assert.Equal((mailbox.UserName, Password), (s.Username, s.Password.ToInsecureString())));
        }

        [Fact]
        public void ReadsAppointmentsAndTasksWithTheMailboxCategoryColours()
        {
            StandInMailbox mailbox = NewMailbox();
            // The category list is stored as user configuration on the calendar folder. The later
            // assertions show colour index 0 read as 255,26,54 and index 7 as 0,188,242.
            mailbox.Calendar.SetUserConfiguration("CategoryList", Encoding.UTF8.GetBytes(
                "<?xml version=\"1.0\"?><categories default=\"Exchange Work\" xmlns=\"CategoryList.xsd\">" +
                "<category name=\"Exchange Work\" color=\"0\" keyboardShortcut=\"0\" /><category name=\"Exchange Travel\" color=\"7\" keyboardShortcut=\"0\" /></categories>"));
            // The body is HTML; the item's description comes back as plain text with the tags
            // stripped.
            Appointment(mailbox.Calendar, "Review", new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0), "Exchange Work").Body = "<p>Bring the <b>figures</b></p>";
            // An all-day event running to the next midnight is read back as ending at 23:59:59 on
            // its own day.
            Appointment(mailbox.Calendar, "Offsite", new DateTime(2024, 1, 10), new DateTime(2024, 1, 11)).IsAllDay = true;
            // Weekly on Tuesdays, from the first Tuesday through the recurrence end date, gives
            // four occurrences, on days 2, 9, 16 and 23.
            Appointment(mailbox.Calendar, "Standup", new DateTime(2024, 1, 2, 8, 0, 0), new DateTime(2024, 1, 2, 8, 15, 0), "Exchange Travel").Recurrence =
                new Recurrence.WeeklyPattern(new DateTime(2024, 1, 2), 1, DayOfTheWeek.Tuesday) { EndDate = new DateTime(2024, 1, 23) };
            // Both February items fall outside the January request and are absent from the first
            // read.
            Appointment(mailbox.Calendar, "Later", new DateTime(2024, 2, 5, 9, 0, 0), new DateTime(2024, 2, 5, 10, 0, 0));
            Appointment(mailbox.Calendar, "Late shift", new DateTime(2024, 2, 1, 22, 0, 0), new DateTime(2024, 2, 2, 2, 0, 0));

            var source = Source(mailbox, mailbox.Calendar, Password);
            string errors = "";
            // On failure the method returns false and puts its message in errors, which is shown
            // as the assertion message.
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            var items = source.Items.OrderBy(i => i.StartDateTime).ToList();
            // Sorted by start: Standup on day 2, Review on day 5, Standup on day 9, Offsite on day
            // 10, then Standup on days 16 and 23.
            Assert.Equal(new[] { "Standup", "Review", "Standup", "Offsite", "Standup", "Standup" }, items.Select(i => i.Title));

            // Reading the items also registers the mailbox's category in the global Categories
            // with the mailbox's colour.
            Assert.Equal(Color.FromArgb(255, 26, 54).ToArgb(), Categories.GetCategory("Exchange Work").Appearance.BackgroundColor.ToArgb());
            IScheduleItem review = items[1];
            Assert.Equal((new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0), false, "Bring the figures"),
                (review.StartDateTime, review.EndDateTime, review.IsRecurring, review.Description.Trim()));
            Assert.Equal(Color.FromArgb(255, 26, 54).ToArgb(), review.Appearance.BackgroundColor.ToArgb());

            IScheduleItem offsite = items[3];
            Assert.Equal((new DateTime(2024, 1, 10), new DateTime(2024, 1, 10, 23, 59, 59), true), (offsite.StartDateTime, offsite.EndDateTime, offsite.IsAllDay));
            // An item without categories keeps the source's own appearance object, the same
            // reference.
            Assert.Same(source.ItemAppearance, offsite.Appearance);

            var standups = items.Where(i => i.Title == "Standup").ToList();
            Assert.Equal(new[] { 2, 9, 16, 23 }, standups.Select(i => i.StartDateTime.Day));
            // Every occurrence is marked recurring and keeps the master's 08:00 start and
            // 15-minute length.
            Assert.All(standups, i => Assert.True(i.IsRecurring && i.StartDateTime.Hour == 8 && (i.EndDateTime - i.StartDateTime).TotalMinutes == 15));
            Assert.All(standups, i => Assert.Equal(Color.FromArgb(0, 188, 242).ToArgb(), i.Appearance.BackgroundColor.ToArgb()));

            // Over two months, read a month at a time: an appointment on the day one month's request ends, running into the next, is read once.
            Assert.True(source.InitializeItems(January, new DateTime(2024, 2, 29, 23, 59, 0), ref errors), errors);
            Assert.Equal(new[] { "Late shift", "Later" }, source.Items.Where(i => i.StartDateTime.Month == 2).OrderBy(i => i.StartDateTime).Select(i => i.Title));

            // The three tasks cover a start and due date with a category, a completed task with
            // only a due date, and a task with no dates.
            mailbox.Tasks.AddItem(new Task { Subject = "Report", StartDate = new DateTime(2024, 1, 8), DueDate = new DateTime(2024, 1, 12) }).Categories.Add("Exchange Work");
            mailbox.Tasks.AddItem(new Task { Subject = "Invoice", DueDate = new DateTime(2024, 1, 3), CompleteDate = new DateTime(2024, 1, 3), Status = TaskStatus.Completed });
            mailbox.Tasks.AddItem(new Task { Subject = "Someday" });

            var tasks = Source(mailbox, mailbox.Tasks, Password);
            // The tasks folder is read through the same InitializeItems call as a calendar.
            Assert.True(tasks.InitializeItems(January, EndOfJanuary, ref errors), errors);
            var taskItems = tasks.Items.OrderBy(i => i.StartDateTime).ToList();
            // Every task comes back as an all-day Task item.
            Assert.All(taskItems, i => Assert.True(i.ItemType == ScheduleItemType.Task && i.IsAllDay));
            // The undated task keeps MinValue for both start and end, so it sorts first. A task
            // with only a due date starts on that day and ends at 23:59:59 of it, and a task with
            // both dates runs from its start day to the end of its due day.
            Assert.Equal(new[] { ("Someday", DateTime.MinValue, DateTime.MinValue, false), ("Invoice", new DateTime(2024, 1, 3), new DateTime(2024, 1, 3, 23, 59, 59), true), ("Report", new DateTime(2024, 1, 8), new DateTime(2024, 1, 12, 23, 59, 59), false) },
                taskItems.Select(i => (i.Title, i.StartDateTime, i.EndDateTime, i.IsCompleted)));
            // The task's category is carried over to the item.
            Assert.Equal("Exchange Work", taskItems[2].Categories.Single());
        }

        [Fact]
        public void WrongPasswordIsReportedAsInvalidCredentials()
        {
            StandInMailbox mailbox = NewMailbox();
            Appointment(mailbox.Calendar, "Review", new DateTime(2024, 1, 5, 9, 30, 0), new DateTime(2024, 1, 5, 10, 30, 0));
            // This source is built with a password the mailbox does not accept.
            var source = Source(mailbox, mailbox.Calendar, "wrong");

            // Left unchanged by the handler, the credentials are refused again: the 401 reaches the caller.
            int reported = 0;
            source.OnInvalidCredentials += (s, e) => reported++;
            string errors = "";
            // The first handler leaves the password unchanged, so the request is refused again
            // after one event. The second refusal is thrown, and the count stays at 1.
            var refused = Assert.Throws<ServiceRequestException>(() => source.InitializeItems(January, EndOfJanuary, ref errors));
            // The 401 status is read from the WebException wrapped inside the thrown
            // ServiceRequestException.
            Assert.Equal((1, System.Net.HttpStatusCode.Unauthorized), (reported, ((System.Net.HttpWebResponse)((System.Net.WebException)refused.InnerException).Response).StatusCode));

            // A handler that asks the user again and gets the right password: the load is retried.
            source.OnInvalidCredentials += (s, e) => source.Password = Security.ToSecureString(Password);
            Assert.True(source.InitializeItems(January, EndOfJanuary, ref errors), errors);
            // The count reaches 2 for the one refusal in this load, and the only item in range is
            // read.
            Assert.Equal((2, "Review"), (reported, source.Items.Single().Title));

            // The connection checks the server's certificate: a self-signed one (CN=mail.example) is refused for another name.
            var selfSigned = new X509Certificate2(Convert.FromBase64String(SelfSignedCertificate));
            var chain = new X509Chain();
            // The chain is built only to pass it to the callback.
            chain.Build(selfSigned);
            // This is the process-wide validation callback in place after the loads above.
            RemoteCertificateValidationCallback check = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            // With chain and name-mismatch errors reported, the callback returns false.
            Assert.False(check(null, selfSigned, chain, SslPolicyErrors.RemoteCertificateChainErrors | SslPolicyErrors.RemoteCertificateNameMismatch));
        }

        /// <summary>
        /// Base64 text of a certificate, loaded through X509Certificate2 above.
        /// </summary>
        private const string SelfSignedCertificate =
            "MIIBnzCCAQgCAQEwDQYJKoZIhvcNAQELBQAwFzEVMBMGA1UEAwwMbWFpbC5leGFtcGxlMCAXDTAwMDEwMTAwMDAwMFoYDzIxMDAw"
            + "MTAxMDAwMDAwWjAXMRUwEwYDVQQDDAxtYWlsLmV4YW1wbGUwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBANRFueS4+0gV2NXm"
            + "lCQhCSyfmB0zbs9HckEmObJzl6UXQRq6ecaeBf2AT2YJwd35cWUw1fN4dCJJSRMv5FfLrE3M+6Ha2SLfoFM6XMMt28voxZxuh0tZ"
            + "0YJm5XtdjC/gLp/9hooiVaWLQxoILGwLngjEGi9xJZ7oMmDDYmC4Ls3PAgMBAAEwDQYJKoZIhvcNAQELBQADgYEAUN42ZtzmZS/U"
            + "RD5F6KZmEibbDKm4stEgaKG/D9bJVnd3GADyIfLkZSYC/Y3GwTxirm3nH2E7qy66vAPQBNqqLn7EIT2EOgux1KiHM1kJGzOXbPP+"
            + "fs8iM+SxKW6UXoAUqqSWTFIvkGPn64WKUNsBGlC//QGYKbPlgjVgavDtp64=";
    }
}
