/*
 * Backs the dialog for adding a Remember The Milk calendar source. It holds the pasted address,
 * reports whether that address looks usable, and builds the step-by-step instructions shown with
 * the dialog.
 */
using GalaSoft.MvvmLight;
using Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource.Properties;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.RememberTheMilkSource
{
    public class AddRtmSourceViewModel : ViewModelBase
    {
        public InstructionsViewModel Instructions { get; }

        private string _url;
        public string Url
        {
            get => _url;
            set
            {
                // Skipping equal values stops change notifications from firing when the same
                // address is assigned again.
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged(nameof(Url));
                    // IsValid has no backing field and is computed from Url, so bindings on it
                    // only refresh because this notification is raised whenever Url changes.
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }

        public bool IsValid => Url?.Contains("rememberthemilk.com") ?? false;

        public AddRtmSourceViewModel()
        {
            // The steps are added in display order. Each step pairs HTML-formatted text with an
            // optional image resource, and null means the step has no picture.
            Instructions = new InstructionsViewModel();
            Instructions.AddStep("Open <a href=\"https://www.rememberthemilk.com\">http://www.rememberthemilk.com</a> in your web browser. Log into your account if needed.", null);
            Instructions.AddStep("Click the task list you'd like to add. To add all tasks, click <strong>All Tasks</strong>.", Resources.select_task_list);
            Instructions.AddStep("Click the <strong>iCalendar</strong> button, near the upper-right corner of the page.", Resources.icalendar_button);
            Instructions.AddStep("Right-click the <strong>Events address</strong> and select the <strong>Copy link address</strong> command on the popup menu. Depending on your web browser, this command might be named <strong>Copy shortcut</strong> or <strong>Copy Link Location</strong>.", Resources.copy_address);
            Instructions.AddStep("After copying the link, the address field at the top of this window should be automatically filled. If that doesn't happen, right-click the address field and select <strong>Paste</strong> from the popup menu, or press <strong>Ctrl+V</strong>.", null);
            Instructions.AddStep("The OK button will now be enabled. Click the OK button to add your Remember The Milk task list to PrintableCal's list of available calendar sources.", null);
        }
    }
}
