/*
 * A node in the calendar selection tree, either a store folder or a calendar. It holds its
 * children and bindable check, expand and has-children flags. Each setter raises a change
 * notification only when the value actually changes. AllCalendars and CheckedCalendars recurse
 * through the children and leave out the node itself.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;

public class CalendarNodeViewModel : ViewModelBase
{

    /// <summary>
    /// Child nodes: a calendar's subfolders, or a store's root calendar.
    /// </summary>
    public ObservableCollection<CalendarNodeViewModel> Calendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

    public CalendarNodeViewModel(CalendarNodeType type, string name, string id, bool isChecked)
    {
        NodeType = type;
        Name = name;
        Id = id;
        IsChecked = isChecked;
    }

    /// <summary>
    /// Every descendant in pre-order: each child followed by that child's own descendants.
    /// </summary>
    public IList<CalendarNodeViewModel> AllCalendars
    {
        get
        {
            var calendars = new List<CalendarNodeViewModel>();
            foreach (var calendar in Calendars)
            {
                calendars.Add(calendar);
                calendars.AddRange(calendar.AllCalendars);
            }

            return calendars;
        }
    }

    /// <summary>
    /// Checked descendants in pre-order; a child's check is read on its own, so unchecked parents
    /// do not hide checked children.
    /// </summary>
    public IList<CalendarNodeViewModel> CheckedCalendars
    {
        get
        {
            var checkedCalendars = new List<CalendarNodeViewModel>();
            foreach (var calendar in Calendars)
            {
                if (calendar.IsChecked)
                {
                    checkedCalendars.Add(calendar);
                }

                checkedCalendars.AddRange(calendar.CheckedCalendars);
            }

            return checkedCalendars;
        }
    }

    private bool _hasChildCalendars;

    /// <summary>
    /// Set explicitly by the builder rather than derived from Calendars.Count.
    /// </summary>
    public bool HasChildCalendars
    {
        get => _hasChildCalendars;
        set
        {
            if (_hasChildCalendars != value)
            {
                _hasChildCalendars = value;
                RaisePropertyChanged(nameof(HasChildCalendars));
            }
        }
    }

    /// <summary>
    /// The store display name for folder nodes, or the Outlook EntryID for calendar nodes, as the
    /// builder assigns them.
    /// </summary>
    public string Id { get; }

    private bool _isChecked;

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

    /// <summary>
    /// Nodes start expanded.
    /// </summary>
    private bool _isExpanded = true;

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

    public string Name { get; }

    public CalendarNodeType NodeType { get; }
}
