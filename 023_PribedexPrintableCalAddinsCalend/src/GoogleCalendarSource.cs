/*
 * Exposes a single Google calendar to the host as an ICalendarSource that MEF can discover, and
 * turns its events into schedule items. ShowAddCalendarForm runs the selection dialog and adds one
 * new source per newly checked calendar, storing the calendar id, the name, the appearance and the
 * account name (kept in DataLocation). InitializeItems connects the shared GoogleService singleton
 * with that account. It fetches every page of events in the requested range, but only when the id
 * appears in the account's calendar list, and wraps each event in a GoogleCalendarScheduleItem.
 * Each item converts dates, recurrence, attendees and colours, reading the calendar's options by
 * their position in the options list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Tasks.v1;
using GalaSoft.MvvmLight.CommandWpf;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using Pribedex.PrintableCal.Common;
using Appearance = Pribedex.PrintableCal.Common.Appearance;
using Pribedex.PrintableCal.Interfaces;
using ComboBoxItem = Telerik.Windows.Controls.ComboBoxItem;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
    /// <summary>
    /// The SourceName metadata lets the host pick this export by name without instantiating it, and
    /// it matches SOURCE_NAME used for duplicate checks below.
    /// </summary>
    [Export(typeof(ICalendarSource))]
    [ExportMetadata("SourceName", SOURCE_NAME)]
    public class GoogleCalendarSource : ICalendarSource
    {
        /// <summary>
        /// Builds the two options and sets empty defaults. _itemAppearance stays null here, so
        /// ItemAppearance must be assigned before InitializeItems runs.
        /// </summary>
        public GoogleCalendarSource()
        {
            _items = new List<IScheduleItem>();
            //-------------------------------------------
            //  initialize options
            //-------------------------------------------
            _optionColorSet = new CalendarSourceOptionComboBox(
                "Color set:",
                COLOR_SET_MODERN,
                new[] { COLOR_SET_MODERN, COLOR_SET_CLASSIC },
                "",
                null
                );
            // Custom event colours are enabled by default for every new source.
            _optionUseCustomColors = new CalendarSourceOptionCheckbox("Use custom event colors", true, "", null);
            // - - - - - - - - - - -

            //-------------------------------------------
            //  initialize options collection
            //-------------------------------------------
            _options = new List<ICalendarSourceOption>
            {
                _optionUseCustomColors,
                _optionColorSet
            };
            // - - - - - - - - - - -
            _calendarId = "";
            _calendarName = "";
            _dataLocation = "";
            _isSelected = true;
            _itemPrefix = "";
        }

        #region interface ICalendarSource

        /// <summary>
        /// These display strings are also the stored option values, and UseModernColors compares
        /// against COLOR_SET_MODERN by exact text, so changing either string changes which palette
        /// is chosen.
        /// </summary>
        private const string COLOR_SET_CLASSIC = "Classic (with black text)";
        private const string COLOR_SET_MODERN = "Modern (with white text)";
        private readonly List<IScheduleItem> _items;
        private readonly CalendarSourceOptionComboBox _optionColorSet;
        /// <summary>
        /// Order matters: GoogleCalendarScheduleItem reads CalendarOptions[0] as the custom-colours
        /// checkbox, so _optionUseCustomColors must stay first.
        /// </summary>
        private readonly List<ICalendarSourceOption> _options;
        private readonly CalendarSourceOptionCheckbox _optionUseCustomColors;
        private string _calendarId;
        private string _calendarName;
        /// <summary>
        /// Holds the Google account name chosen in the add dialog; InitializeItems passes it to
        /// ConnectAsync.
        /// </summary>
        private string _dataLocation;
        private bool _isSelected;
        private IAppearance _itemAppearance;
        private string _itemPrefix;

        public Image CalendarIcon => Properties.Resources.calendar_google_16x16;

        public string CalendarIconXaml => Properties.Resources.GoogleCalendarIcon;

        public string CalendarId
        {
            get => _calendarId;
            set => _calendarId = value;
        }

        public string CalendarName
        {
            get => _calendarName;
            set => _calendarName = value;
        }

        public List<ICalendarSourceOption> CalendarOptions => _options;


        public string DataLocation
        {
            get => _dataLocation;
            set => _dataLocation = value;
        }

        public bool IsAbleToImportCategories => false;

        public bool IsDataLocationVisible => true;

        public bool IsFeatured => true;

        public bool IsOnline => true;

        public bool IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }

        public IAppearance ItemAppearance
        {
            get => _itemAppearance;
            set => _itemAppearance = value;
        }

        public string ItemPrefix
        {
            get => _itemPrefix;
            set => _itemPrefix = value;
        }

        public List<IScheduleItem> Items => _items;

        public string SourceName => SOURCE_NAME;

        /// <summary>
        /// Any value other than the exact modern string counts as classic, including a null option
        /// value, which Convert.ToString turns into an empty string.
        /// </summary>
        public bool UseModernColors => Convert.ToString(_optionColorSet.Value) == COLOR_SET_MODERN;

        /// <summary>
        /// Returns a fresh source with default options; no state from this instance is carried
        /// over.
        /// </summary>
        public ICalendarSource Create()
        {
            return new GoogleCalendarSource();
        }

        public void Dispose()
        {
            // nothing to do here
        }

        public List<ICategory> ImportCategories(ICalendarCollection calendars)
        {
            return new List<ICategory>();
        }

        /// <summary>
        /// Completes synchronously with the same always-empty list, since this source cannot import
        /// categories.
        /// </summary>
        public Task<List<ICategory>> ImportCategoriesAsync(ICalendarCollection calendars)
        {
            return Task.FromResult(ImportCategories(calendars));
        }

        /// <summary>
        /// Refills _items for the range and returns false with text appended to errors when
        /// something fails. Items added before an exception stay in the list because the list is
        /// cleared before the work that can throw.
        /// </summary>
        public bool InitializeItems(DateTime startRange, DateTime endRange, ref string errors)
        {
            var successful = true;
            // This runs outside the try block, so a missing appearance throws to the caller
            // instead of being reported through errors.
            _itemAppearance.Source = CalendarName;
            var useCustomColors = Convert.ToBoolean(_optionUseCustomColors.Value);
            try
            {
                _items.Clear();

                //-------------------------------------------
                //  connect to Google Calendar service
                //-------------------------------------------
                var googleService = GoogleService.Instance;
                // Blocks on the async connect. The service is a shared singleton, so every Google
                // source reuses one connection and its calendar list.
                googleService.ConnectAsync(DataLocation).GetAwaiter().GetResult();

                var calendarService = googleService.CalendarService;
                var calendars = googleService.Calendars;
                // - - - - - - - - - - -

                //-------------------------------------------
                //  get classic color set from Google (if needed)
                //-------------------------------------------
                Colors classicColors = null;
                // The classic palette is requested once per call, only when the classic set is
                // selected, and is shared by every item built below.
                if (!UseModernColors)
                {
                    classicColors = calendarService.Colors.Get().Execute();
                }

                //-------------------------------------------
                //  retrieve Google Calendar items
                //-------------------------------------------
                var eventsBlocks = new List<Events>();
                // The request is built once and then mutated by FetchGoogleEvents, which sets
                // range, page size and page token on it.
                var request = calendarService.Events.List(_calendarId);
                request.ShowDeleted = false;
                request.ShowHiddenInvitations = false;
                // SingleEvents expands recurring series into separate instances, so each
                // occurrence becomes its own item and carries a RecurringEventId.
                request.SingleEvents = true;
                var foundCalendar = false;
                // Events are requested only if the stored id is among the account's calendars;
                // otherwise nothing is fetched and foundCalendar stays false.
                foreach (var calendar in calendars)
                {
                    if (_calendarId != calendar.Id) continue;
                    FetchGoogleEvents(startRange, endRange, eventsBlocks, request);
                    foundCalendar = true;
                    break;
                }

                //-------------------------------------------
                //  process returned events
                //-------------------------------------------
                if (eventsBlocks != null)
                    foreach (var events in eventsBlocks)
                        if (events.Items != null)
                            foreach (var googleEvent in events.Items)
                            {
                                // One schedule item per Google event, sharing this source's colour
                                // choice and classic palette.
                                IScheduleItem item = new GoogleCalendarScheduleItem(this, googleEvent, UseModernColors, classicColors);
                                _items.Add(item);
                            }

                //-------------------------------------------
                //  report error, if calendar could not be found
                //-------------------------------------------
                if (!foundCalendar)
                {
                    // A missing calendar is reported as a failure without an exception, and the
                    // returned list stays empty.
                    successful = false;
                    errors += "The Google Calendar '" + CalendarName +
                              "' could not be found. To fix the problem, try re-adding the calendar to PrintableCal.\r\n\r\n";
                }
                // - - - - - - - - - - -
            }
            catch (Exception exc)
            {
                // Covers connection, fetch and conversion errors; only the exception message is
                // passed on to the user.
                successful = false;
                errors += "An error was encountered while processing the calendar '" + CalendarName + "':\r\n" +
                          exc.Message + "\r\n\r\n";
            }

            return successful;
        }

        public void LoadSettings(Dictionary<string, object> settings)
        {
        }

        public void SaveSettings(Dictionary<string, object> settings)
        {
        }

        /// <summary>
        /// Returns OK when the dialog is confirmed, even if every checked calendar was already
        /// known and nothing was added.
        /// </summary>
        public DialogResult ShowAddCalendarForm(ICalendarCollection calendars)
        {
            var result = DialogResult.Cancel;
            var dlg = new AddGoogleCalendarSourceWindow(calendars, this);
            var bResult = dlg.ShowDialog();
            // The WPF dialog returns a nullable bool; null and false both leave the result at
            // Cancel.
            if (bResult != null && bResult.Value)
            {
                var knownIds = new List<string>();

                //-------------------------------------------
                //  compose list of Ids for all the known calendars
                //-------------------------------------------
                foreach (var calSrc in calendars)
                    if (calSrc.SourceName == SOURCE_NAME)
                        knownIds.Add(calSrc.CalendarId);
                // - - - - - - - - - - -

                var dc = (AddGoogleCalendarSourceViewModel) dlg.DataContext;
                // Calendars whose id already belongs to a Google source in the collection are
                // skipped, so a calendar id is not added twice from separate dialog runs.
                foreach (var node in dc.CheckedCalendars)
                {
                    //-------------------------------------------
                    //  ignore repeats (ensures uniqueness of datasource-id pairs)
                    //-------------------------------------------
                    if (knownIds.Contains(node.Id)) continue;
                    // - - - - - - - - - - -
                    var source = new GoogleCalendarSource
                    {
                        ItemAppearance = node.Appearance,
                        CalendarId = node.Id,
                        CalendarName = node.Name,
                        DataLocation = dc.SelectedAccountName
                    };
                    // Each new source is added straight to the caller's collection, with its
                    // account name kept as DataLocation.
                    calendars.Add(source);
                }

                result = DialogResult.OK;
            }

            return result;
        }

        /// <summary>
        /// Always false: this source offers no credential update here.
        /// </summary>
        public bool UpdateCredentials(ICalendarCollection calendars)
        {
            return false;
        }

        #endregion

        #region non-interface methods

        public const string SOURCE_NAME = "Google Calendar";
        /// <summary>
        /// Page size per request; larger ranges are covered by following NextPageToken rather than
        /// by raising this.
        /// </summary>
        private const int MAX_RESULTS = 2500;

        public event EventHandler OnInvalidCredentials;

        /// <summary>
        /// Fills eventsBlocks with one Events object per page. If the first page has null Items, no
        /// block is added and paging stops. The request's PageToken is changed along the way, so a
        /// request should not be reused for another range.
        /// </summary>
        private void FetchGoogleEvents(DateTime startDate, DateTime endDate, List<Events> eventsBlocks,
            EventsResource.ListRequest request)
        {
            request.MaxResults = MAX_RESULTS;
            // Per the Calendar API, TimeMin bounds the event end and TimeMax bounds the event
            // start, so events overlapping the range are returned.
            request.TimeMin = startDate;
            request.TimeMax = endDate;


            var events = request.Execute();
            if (events.Items != null)
            {
                var doneProcessing = false;
                eventsBlocks.Add(events);
                while (!doneProcessing)
                {
                    // Pages are added even when their Items are null; InitializeItems skips those
                    // when building items.
                    if (!string.IsNullOrEmpty(events.NextPageToken))
                    {
                        request.PageToken = events.NextPageToken;
                        events = request.Execute();
                        eventsBlocks.Add(events);
                    }
                    else
                    {
                        doneProcessing = true;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Adapts one Google event to the host's ScheduleItem, normalising all-day ranges and choosing
    /// colours from the owning source's options.
    /// </summary>
    internal class GoogleCalendarScheduleItem : ScheduleItem
    {
        public GoogleCalendarScheduleItem(ICalendarSource owner, Event googleEvent, bool useModernColorSet,
            Colors classicColors)
            : base(owner)
        {
            if (!string.IsNullOrEmpty(googleEvent.Description))
                Description = googleEvent.Description;

            // A date-only start, or a start without a time, marks the event as all-day.
            var isAllDay = googleEvent.Start.Date != null || googleEvent.Start.DateTime.HasValue == false;
            var startDateTime = ConvertToDateTime(googleEvent.Start);
            var endDateTime = ConvertToDateTime(googleEvent.End);

            if (isAllDay)
            {
                IsAllDay = true;
                StartDateTime = startDateTime.Date;
                // Google's all-day end date is exclusive. An event on day D ends at midnight of
                // D+1, which becomes D at 23:59:59 so it does not spill into the next day.
                EndDateTime = endDateTime.AddSeconds(-1);
                // When the start and end fall on the same midnight, the end becomes the start
                // minus one second. It is then reset to 23:59:59 of the start day.
                if (EndDateTime < StartDateTime) // i.e., started and ended at midnight
                {
                    EndDateTime = StartDateTime.Date.AddDays(1).AddSeconds(-1);
                }
            }
            else
            {
                IsAllDay = false;
                StartDateTime = startDateTime;
                EndDateTime = endDateTime;
            }

            // An event is recurring if it is an expanded instance of a series or if it carries its
            // own recurrence rules.
            IsRecurring = (!string.IsNullOrEmpty(googleEvent.RecurringEventId)) ||
                          googleEvent.Recurrence?.Any() == true;
            Location = googleEvent.Location;
            Title = googleEvent.Summary;

            //-------------------------------------------
            //  Retrieve meeting attendees, if any exist
            //-------------------------------------------
            if (googleEvent.Attendees?.Count > 0)
            {
                foreach (var attendee in googleEvent.Attendees)
                {
                    MeetingAttendees.Add(
                        new MeetingAttendee(attendee.DisplayName, attendee.Email)
                    );
                }
            }

            Appearance = null;
            // Index 0 is the custom-colours checkbox, given the order of the options list built in
            // the constructor.
            var useCustomColors = Convert.ToBoolean(owner.CalendarOptions[0].Value);
            // Per-event colours apply only when the event has a colour id and the option is on;
            // otherwise the base class sets up the appearance.
            if (!string.IsNullOrEmpty(googleEvent.ColorId)
                && useCustomColors)
            {
                Appearance appear;
                if (!useModernColorSet)
                {
                    // Classic colours come from the fetched palette by colour id. If the palette
                    // is missing or lacks that id, the modern colour with white text is used
                    // instead.
                    if (classicColors != null && classicColors.Event__?.ContainsKey(googleEvent.ColorId) == true)
                    {
                        appear = new Appearance
                        {
                            BackgroundColor =
                                ColorTranslator.FromHtml(classicColors.Event__[googleEvent.ColorId].Background),
                            ForeColor =
                                ColorTranslator.FromHtml(classicColors.Event__[googleEvent.ColorId].Foreground)
                        };
                    }
                    else
                    {
                        appear = new Appearance
                        {
                            BackgroundColor = GoogleColorTable.GetModernEventColor(googleEvent.ColorId),
                            ForeColor = Color.White
                        };
                    }
                }
                else
                {
                    appear = new Appearance
                    {
                        BackgroundColor = GoogleColorTable.GetModernEventColor(googleEvent.ColorId),
                        ForeColor = Color.White
                    };
                }

                // The border is the background with its brightness scaled by 0.8. Font and
                // alignment are copied from the calendar's appearance, so only the colours vary
                // per event.
                appear.BorderColor = RGBHSL.ModifyBrightness(appear.BackgroundColor, 0.8);
                appear.IsBold = owner.ItemAppearance.IsBold;
                appear.IsItalic = owner.ItemAppearance.IsItalic;
                appear.IsUnderline = owner.ItemAppearance.IsUnderline;
                appear.FontName = owner.ItemAppearance.FontName;
                appear.FontSize = owner.ItemAppearance.FontSize;
                appear.HorizontalAlignment = owner.ItemAppearance.HorizontalAlignment;
                Appearance = appear;
            }
            else
            {
                InitializeAppearance();
            }

            ResolveAllDayFlag();
        }

        /// <summary>
        /// Prefers the timed value and otherwise parses the date-only string as local time. A null
        /// input, or one with neither value, yields 1 January of year 1.
        /// </summary>
        private static DateTime ConvertToDateTime(EventDateTime googleEventDateTime)
        {
            var d = new DateTime(1, 1, 1);
            if (googleEventDateTime != null)
            {
                if (googleEventDateTime.DateTime != null)
                    d = (DateTime) googleEventDateTime.DateTime;
                else if (googleEventDateTime.Date != null)
                    d = XmlConvert.ToDateTime(googleEventDateTime.Date, XmlDateTimeSerializationMode.Local);
            }

            return d;
        }
    }
}
