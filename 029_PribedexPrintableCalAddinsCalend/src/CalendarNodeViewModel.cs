/*
 * One node type serves both rows of the source tree: the group constructor makes an expanded node
 * with no id or appearance, and the calendar constructor makes a collapsed leaf. Children are
 * added from outside through AvailableCalendars. IsChecked and IsExpanded raise change
 * notifications only when the value actually changes, which keeps bound checkboxes and expanders
 * in step without redundant events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    public class CalendarNodeViewModel : ViewModelBase
    {
        private bool _isChecked;
        private bool _isExpanded;
        public ObservableCollection<CalendarNodeViewModel> AvailableCalendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

        /// <summary>
        /// Returns the checked child CalendarNodes, including checked nodes further down the tree.
        /// </summary>
        public IList<CalendarNodeViewModel> CheckedCalendars
        {
            get
            {
                var result = new List<CalendarNodeViewModel>();
                foreach (var calendarNode in AvailableCalendars)
                {
                    if (calendarNode.IsChecked)
                        result.Add(calendarNode);

                    result.AddRange(calendarNode.CheckedCalendars);
                }

                return result;
            }
        }

        public IAppearance Appearance { get; }
        public string Name { get; }
        public string Id { get; }
        public CalendarNodeType NodeType { get; }

        /// <summary>
        /// Checking a node does not change its parent or children; each node keeps its own flag,
        /// and CheckedCalendars does the aggregation.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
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
                    RaisePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// Group nodes start expanded; Id and Appearance stay null.
        /// </summary>
        public CalendarNodeViewModel(string groupName)
        {
            IsExpanded = true;
            Name = groupName;
            NodeType = CalendarNodeType.Group;
        }

        /// <summary>
        /// Calendar nodes start collapsed and get no children from this code.
        /// </summary>
        public CalendarNodeViewModel(string name, IAppearance appearance, string id, CalendarNodeType nodeType)
        {
            Name = name;
            Appearance = appearance;
            Id = id;
            NodeType = nodeType;
        }
    }
}
