/*
 * Defines the tree node used by the picker. The one-argument constructor makes a folder, and the
 * six-argument one makes a calendar carrying its URL and details. Children live in an observable
 * Calendars collection, and CheckedCalendars and SortCalendars walk it recursively.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;

namespace Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource
{
    public enum CalendarNodeType
    {
        Folder,
        Calendar
    }

    public class CalendarNodeViewModel : ViewModelBase
    {
        private bool _hasChildCalendars;
        private bool _isChecked;
        private bool _isExpanded;

        /// <summary>
        /// Settable so the search folder can be renamed with its result count; the other details
        /// are fixed at construction.
        /// </summary>
        public string Name { get; set; }
        public string Category { get; }
        public string Url { get; }
        public string Description { get; }
        public string Source { get; }
        public CalendarNodeType NodeType { get; }

        /// <summary>
        /// Does nothing unless HasChildCalendars is true, so a node whose children were added
        /// without setting that flag is left unsorted along with its subtree. Rebuilding the same
        /// collection keeps bindings to it.
        /// </summary>
        public void SortCalendars()
        {
            if (HasChildCalendars)
            {
                var sorted = Calendars.OrderBy(x => x.Name).ToList();
                Calendars.Clear();
                foreach (var s in sorted)
                {
                    Calendars.Add(s);
                    s.SortCalendars();
                }
            }
        }

        public ObservableCollection<CalendarNodeViewModel> Calendars { get; private set;} = new ObservableCollection<CalendarNodeViewModel>();

        /// <summary>
        /// Collects checked descendants depth-first; the node's own IsChecked is not included.
        /// </summary>
        public IList<CalendarNodeViewModel> CheckedCalendars
        {
            get
            {
                var checkedCalendars = new List<CalendarNodeViewModel>();
                foreach (var n in Calendars)
                {
                    if (n.IsChecked) checkedCalendars.Add(n);
                    checkedCalendars.AddRange(n.CheckedCalendars);
                }
                return checkedCalendars;
            }
        }

        public bool HasChildCalendars   
        {
            get => _hasChildCalendars;
            set
            {
                if (_hasChildCalendars != value)
                {
                    _hasChildCalendars = value;
                    RaisePropertyChanged("HasChildCalendars");
                }
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// Folder nodes leave Category, Url, Description and Source null.
        /// </summary>
        public CalendarNodeViewModel(string name)
        {
            NodeType = CalendarNodeType.Folder;
            Name = name;
        }

        public CalendarNodeViewModel(string name, string category, string url, string description, string source, bool isChecked)
        {
            NodeType = CalendarNodeType.Calendar;
            Name = name;
            Category = category;
            Url = url;
            Description = description;
            Source = source;
            IsChecked = isChecked;
        }
    }
}
