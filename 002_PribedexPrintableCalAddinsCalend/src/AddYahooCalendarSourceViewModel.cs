/*
 * View model for a dialog that collects a Yahoo calendar ICS address and a display name. The
 * constructor fills an instructions list with ordered steps. Each property setter raises change
 * notifications both for itself and for IsValid, so anything bound to IsValid re-evaluates
 * whenever either input changes.
 */
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using Pribedex.PrintableCal.Addins.CalendarSources.YahooCalendarSource.Properties;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.YahooCalendarSource
{
    public class AddYahooCalendarSourceViewModel : ViewModelBase
    {
        private string _calendarName;
        private string _url;

        public AddYahooCalendarSourceViewModel()
        {
            // Steps are shown in the order they are added. The second argument is a resource for
            // steps that have one, or null otherwise.
            Instructions = new InstructionsViewModel();

            Instructions.AddStep(
                "Open <a href=\"https://calendar.yahoo.com/\">https://calendar.yahoo.com/</a> in your web browser. Log into your account if needed.",
                null);

            Instructions.AddStep(
                "Click the drop-down arrow to the right of the calendar you'd like to add. Select <strong>Edit Calendar</strong> from the drop-down menu.",
                Resources.instructions_share_calendar);

            Instructions.AddStep(
                "Click the <strong>Get sharable link</strong> option.",
                null);

            Instructions.AddStep(
                "Right-click the URL under <strong>To import into a Calendar app (ICS)</strong>.",
                null);

            Instructions.AddStep(
                "Copy the calendar URL by clicking the <strong>Copy link address</strong> command on the popup menu. Depending on your web browser, this command might be named <strong>Copy shortcut</strong> or <strong>Copy Link Location</strong>.",
                Resources.instructions_copy_link);

            Instructions.AddStep(
                "After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.",
                null);

            Instructions.AddStep(
                "Enter the name of your Yahoo! Calendar in the field at the top of this window, below the calendar address field.",
                null);

            Instructions.AddStep(
                "The OK button will now be enabled. Click the OK button to add your Yahoo! Calendar to PrintableCal's list of available calendar sources.",
                null);
        }

        public string CalendarName
        {
            get { return _calendarName; }
            set
            {
                // The equality guard skips notifications when the same value is assigned again, so
                // bindings are not refreshed for no change.
                if (_calendarName != value)
                {
                    _calendarName = value;

                    RaisePropertyChanged("CalendarName");
                    // IsValid is computed from CalendarName, so it must be announced too.
                    // Otherwise a validity-dependent control would keep a stale state.
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }

        public InstructionsViewModel Instructions { get; }

        public bool IsValid
        {
            // A null Url turns into null through ?., and ?? makes that false. Otherwise Url must
            // contain "calendar.yahoo.com" (a case-sensitive substring check) and the name must
            // not be blank. For example, a Yahoo URL with the name "  " is invalid, and the same
            // URL with "Work" is valid.
            get { return (Url?.Contains("calendar.yahoo.com") ?? false) && !string.IsNullOrWhiteSpace(CalendarName); }
        }

        public string Url
        {
            get { return _url; }
            set
            {
                if (_url != value)
                {
                    _url = value;

                    RaisePropertyChanged("Url");
                    // IsValid also reads Url, so it is re-announced here, just as in CalendarName.
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }
    }
}
