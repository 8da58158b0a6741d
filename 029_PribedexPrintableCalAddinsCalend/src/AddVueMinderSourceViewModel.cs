/*
 * Lets a user pick a data folder and shows the calendars found in it as a two-level tree of group
 * nodes and calendar nodes with checkboxes. Setting DataFolder to an existing directory sets
 * IsBusy and runs RefreshCalendarList on a thread-pool task. That method collects node data off
 * the UI thread, then builds the tree inside Dispatcher.Invoke, pre-checking ids that match
 * calendars already in CurrentCalendars. CheckedCalendars gathers checked nodes at any depth for
 * the caller. The constructor chooses the starting folder, and Cleanup disposes the calendar info
 * kept from the last refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
 using GalaSoft.MvvmLight.CommandWpf;
using Infragistics.Win.UltraWinSchedule;
using Pribedex.Applications.Vueminder.Data;
using Pribedex.PrintableCal.Interfaces;
using static Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource.VueMinderUtils;

namespace Pribedex.PrintableCal.Addins.CalendarSources.VueMinderSource
{
    public class AddVueMinderSourceViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the calendar info from the most recent refresh; each refresh disposes and replaces
        /// it, and Cleanup disposes the last one.
        /// </summary>
        private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo _calendarInfo;
        private string _dataFolder;
        private string _info = "";
        private bool _isBusy;
        private ICommand _pickFolderCommand;
        /// <summary>
        /// Top-level group nodes bound to the tree; RefreshCalendarList changes this collection
        /// only inside Dispatcher.Invoke, with calendar nodes nested one level below each group.
        /// </summary>
        public ObservableCollection<CalendarNodeViewModel> AvailableCalendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

        /// <summary>
        /// Calendars already in the collection passed to the constructor; read both to choose the
        /// starting folder and to decide which refreshed nodes start checked.
        /// </summary>
        private ICalendarCollection CurrentCalendars { get; }

        private Dispatcher Dispatcher { get; }

        /// <summary>
        /// Walks the groups depth-first, adding a node when checked and then its checked
        /// descendants. Example: group A unchecked with child a1 checked, then group B checked,
        /// gives [a1, B]. Builds a new list on each get, so an empty tree gives an empty list.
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

        public string DataFolder
        {
            get => _dataFolder;
            set
            {
                // Only a changed path triggers a refresh, so assigning the same path again does
                // not reload the calendars even if the folder contents changed.
                if (_dataFolder != value)
                {
                    _dataFolder = value;
                    RaisePropertyChanged(nameof(DataFolder));

                    // A path that does not exist is still stored and announced, but the tree and
                    // Info keep their previous contents.
                    if (Directory.Exists(_dataFolder))
                    {
                        // IsBusy goes true before the task starts and is reset in
                        // RefreshCalendarList's finally block; the task is not awaited, so the
                        // setter returns at once.
                        IsBusy = true;
                        Task.Run(() => { RefreshCalendarList(); });
                    }
                }
            }
        }

        public string Info
        {
            get => _info;
            set
            {
                if (_info != value)
                {
                    _info = value;
                    RaisePropertyChanged(nameof(Info));
                }
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        public ICommand PickFolderCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (_pickFolderCommand == null)
                    _pickFolderCommand = new RelayCommand(() =>
                    {
                        using (var folderBrowserDialog = new FolderBrowserDialog())
                        {
                            folderBrowserDialog.Description =
                                "Select the VueMinder data folder. The path can be found in the Program Options of VueMinder.";
                            folderBrowserDialog.ShowNewFolderButton = false;

                            // Only an OK result assigns DataFolder, which then starts a refresh
                            // through the setter; cancelling leaves the folder unchanged.
                            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                                DataFolder = folderBrowserDialog.SelectedPath;
                        }
                    });

                return _pickFolderCommand;
            }
        }
        /// <summary>
        /// Assigns CurrentCalendars and Dispatcher before any DataFolder assignment, because that
        /// assignment can start a refresh that reads both. If no existing folder is found, the
        /// folder dialog opens from inside the constructor.
        /// </summary>
        public AddVueMinderSourceViewModel(ICalendarCollection calendars, Dispatcher dispatcher)
        {
            CurrentCalendars = calendars;
            Dispatcher = dispatcher;

            // Look at the current calendars loaded in Camex.  If there is already one or more VueMinder calendars loaded, try
            // to reload the first one that still has an existing datafolder, so we can allow users to add more calendars from 
            // that same folder.

            var currentCalendar = calendars.FirstOrDefault(x => x.SourceName == VueMinderSource.SOURCE_NAME && Directory.Exists(x.DataLocation)) as VueMinderSource;

            // The as-cast yields null when the first match is not a VueMinderSource, and the code
            // then falls through to the default-folder branch.
            if (currentCalendar != null)
            {
                DataFolder = currentCalendar.DataLocation;
            }
            else
            {
                if (Directory.Exists(DefaultVueMinderDataFolder))
                    DataFolder = DefaultVueMinderDataFolder;
                else
                    PickFolderCommand.Execute(null);
            }
        }

        /// <summary>
        /// The null-conditional covers a view model whose refresh never ran.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            _calendarInfo?.Dispose();
        }

        /// <summary>
        /// Runs on a background task; the bound collection is touched only inside
        /// Dispatcher.Invoke, which blocks this thread until the UI thread has run the delegate.
        /// </summary>
        private void RefreshCalendarList()
        {
            try
            {
                // Clearing first keeps groups from an earlier folder from mixing with the new
                // ones.
                Dispatcher.Invoke(() => { AvailableCalendars.Clear(); });

                // Hold on to the ids of the currently selected VueMinder calendars so we can reselect them after we've reloaded
                // the calendar list.

                var previouslySelectedCalendars = new List<string>();

                // Ids are gathered from every calendar with this source name, whatever folder it
                // came from, so a matching id in the new folder starts checked.
                foreach (var calendar in CurrentCalendars)
                    if (calendar.SourceName == VueMinderSource.SOURCE_NAME)
                        previouslySelectedCalendars.Add(calendar.CalendarId);

                // Load the CalendarInfo so we can get a list of VueMinder calendars

                _calendarInfo?.Dispose();
                // A fresh instance per refresh; the previous one is disposed on the line above
                // before being replaced.
                _calendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo();

                var calendarsToAdd = new List<CalendarNodeData>();

                // Only owners are loaded. If the load returns false, calendarsToAdd stays empty
                // and Info reports that no calendars were found.
                if (LoadCalendarInfo(_calendarInfo, CalendarInfoCategories.Owners, DataFolder))
                {
                    foreach (var owner in _calendarInfo.Owners)
                    {
                        // Ignore the "Unassigned Owner"

                        if (owner == _calendarInfo.Owners.UnassignedOwner)
                            continue;

                        // Ignore any owners of items that don't have a SerializableCalendarData

                        string itemGroup;
                        string itemId;
                        CalendarNodeType nodeType;

                        // The tag type decides the node type; any other tag, including null,
                        // reaches the default branch, whose continue moves to the next owner.
                        switch (owner.Tag)
                        {
                            case SerializableCalendarData itemData:

                                itemGroup = itemData.Data.GroupName;
                                itemId = itemData.Data.CalendarID;
                                nodeType = CalendarNodeType.EventCalendar;
                                break;

                            case SerializableTaskCalendarData itemData:

                                itemGroup = itemData.Data.GroupName;
                                itemId = itemData.Data.CalendarID;
                                nodeType = CalendarNodeType.TaskCalendar;
                                break;

                            case SerializableNoteCalendarData itemData:

                                itemGroup = itemData.Data.GroupName;
                                itemId = itemData.Data.CalendarID;
                                nodeType = CalendarNodeType.NoteCalendar;
                                break;

                            default:
                                continue;
                        }

                        // Owners without a group cannot be placed in the tree, and owners without
                        // an id could not be matched for reselection, so both are skipped.
                        if (string.IsNullOrEmpty(itemGroup) || string.IsNullOrEmpty(itemId))
                            continue;

                        // The header appearance is converted into the settings stored on the node.
                        var appearance = AppearanceSettingsFromAppearance(owner.HeaderAppearance);

                        calendarsToAdd.Add(new CalendarNodeData(owner.Name, itemGroup, itemId, appearance, nodeType));
                    }
                }

                // Add all the calendar items to the treeview

                Dispatcher.Invoke(() =>
                {
                    // Groups are created in order of first appearance and reused by name. Example:
                    // owners (Work, A), (Home, B), (Work, C) give Work with A and C, then Home
                    // with B.
                    foreach (var nodeData in calendarsToAdd)
                    {
                        // First look for an existing node in the treeview with the correct group name and create
                        // one if needed.

                        var groupNode = AvailableCalendars.FirstOrDefault(x => x.Name == nodeData.Group);

                        if (groupNode == null)
                        {
                            groupNode = new CalendarNodeViewModel(nodeData.Group);
                            AvailableCalendars.Add(groupNode);
                        }

                        var calendarNode = new CalendarNodeViewModel(nodeData.Name, nodeData.Appearance, nodeData.Id, nodeData.NodeType);
                        groupNode.AvailableCalendars.Add(calendarNode);

                        // Select the node if it was previously selected.

                        if (previouslySelectedCalendars.Contains(nodeData.Id))
                            calendarNode.IsChecked = true;
                    }
                });

                // Each added calendar creates or reuses a group, so a non-zero group count means
                // at least one calendar was added.
                if (AvailableCalendars.Count > 0)

                    Info = "Use the checkboxes to select the calendars you'd like to add.";
                else
                    Info = "No VueMinder calendars were found in the specified data folder.";
            }
            finally
            {
                // Runs even when loading throws, so IsBusy never stays true after a refresh.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Carries one owner's values from the background loop to the dispatcher callback, so the
        /// callback builds nodes from these values rather than from the owners.
        /// </summary>
        private struct CalendarNodeData
        {
            public string Name { get; }

            public IAppearance Appearance { get; }

            public string Id { get; }

            public string Group { get; }

            public CalendarNodeType NodeType { get; }

            public CalendarNodeData(string name, string group, string id, IAppearance appearance, CalendarNodeType type)
            {
                Name = name;
                Appearance = appearance;
                Id = id;
                Group = group;
                NodeType = type;
            }
        }
    }
}
