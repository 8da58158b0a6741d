/*
 * Builds the view model behind a dialog for choosing Exchange calendars. It creates a connection
 * view model from the existing calendar collection and seeds a tree with two root nodes, "My
 * Calendars" and "Public Calendars". Each root reports load failures through its OnError event,
 * and this class copies them into the bindable Error property. CheckedCalendars walks the tree and
 * collects every checked node. The dispatcher it receives is passed down to the nodes, so children
 * loaded on background threads are added on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    public class AddExchangeSourceViewModel : ViewModelBase
    {
        private string _error;

        public ObservableCollection<CalendarNodeViewModel> Calendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

        public AddExchangeSourceViewModel(ICalendarCollection calendars, Dispatcher dispatcher)
        {
            this.Dispatcher = dispatcher;
            // CalendarNodeViewModel's constructor reads CalendarDataSources to decide its initial
            // check state, so this must be assigned before any node is created.
            this.CalendarDataSources = calendars;
            this.ConnectToExchange = new ConnectToExchangeViewModel(calendars);
            // Root nodes get no folder, so their pre-check test compares each source's CalendarId
            // with null.
            CalendarNodeViewModel myCalendarsRoot = new CalendarNodeViewModel(CalendarNodeType.MyCalendarsRoot,
                "My Calendars", this, this.Dispatcher);
            // Only the two roots subscribe here. Child nodes are created inside
            // CalendarNodeViewModel with no handler, so their errors go to FormError.ShowError
            // instead.
            myCalendarsRoot.OnError += CalendarNode_OnError;

            CalendarNodeViewModel publicCalendarsRoot = new CalendarNodeViewModel(
                CalendarNodeType.PublicCalendarsRoot, "Public Calendars", this, this.Dispatcher);
            publicCalendarsRoot.OnError += CalendarNode_OnError;

            this.Calendars.Add(myCalendarsRoot);
            this.Calendars.Add(publicCalendarsRoot);
        }

        public ICalendarCollection CalendarDataSources { get; }

        /// <summary>
        /// Each root is listed before its checked descendants, in pre-order. For example, an
        /// unchecked root with a checked child A, which has a checked child B, yields [A, B].
        /// </summary>
        public IList<CalendarNodeViewModel> CheckedCalendars
        {
            get
            {
                List<CalendarNodeViewModel> returnObjectList = new List<CalendarNodeViewModel>();

                foreach (CalendarNodeViewModel calendar in Calendars)
                {
                    if (calendar.IsChecked)
                        returnObjectList.Add(calendar);

                    returnObjectList.AddRange(calendar.CheckedCalendars);
                }

                return returnObjectList;
            }
        }

        public ConnectToExchangeViewModel ConnectToExchange { get; }

        public Dispatcher Dispatcher { get; }

        public string Error
        {
            get => _error;
            set
            {
                // The event fires only on a real change, so the same message reported twice in a
                // row raises it once.
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged(nameof(Error));
                }
            }
        }

        /// <summary>
        /// The sender is always the node whose ErrorMessage was set just before it raised OnError.
        /// </summary>
        private void CalendarNode_OnError(object sender, EventArgs e)
        {
            Error = (sender as CalendarNodeViewModel).ErrorMessage;
        }
    }
}
