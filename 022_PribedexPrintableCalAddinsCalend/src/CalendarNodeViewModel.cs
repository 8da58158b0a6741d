/*
 * One node of a lazily loaded tree of Exchange folders. A node starts with no children. The first
 * time it is expanded or selected, it loads its direct children on a thread-pool thread with an
 * EWS FindFolders call, then adds child nodes on the UI thread through the dispatcher. Root nodes
 * query the mailbox's message folder root or the public folders root, and other nodes query their
 * own folder. A child's node type depends on whether it is a calendar, a tasks folder or a folder
 * with subfolders, and on whether it sits in the public branch. A failed load clears the populated
 * flag so a later expand or select can retry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using Microsoft.Exchange.WebServices.Data;
using Pribedex.PrintableCal.Common;
using TasksFolder = Microsoft.Exchange.WebServices.Data.TasksFolder;
using Task = System.Threading.Tasks.Task;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    public class CalendarNodeViewModel : ViewModelBase
    {
        private Dispatcher _dispatcher;
        private AddExchangeSourceViewModel _exchangeViewModel;
        /// <summary>
        /// Null for the two root nodes, which find their children through the connection's
        /// ExchangeService instead.
        /// </summary>
        private Folder _folder;
        /// <summary>
        /// Shared by every FindFolders call this node makes. It is shallow, so only direct children
        /// come back, and one call returns at most 1000 folders.
        /// </summary>
        private FolderView _folderView;
        /// <summary>
        /// Null until the first load finishes. After that it is true only if at least one child
        /// node was added.
        /// </summary>
        private bool? _hasChildCalendars;
        private bool _isChecked;
        private bool _isExpanded;
        /// <summary>
        /// Guards against starting a second load. It is set on the UI thread before the background
        /// task starts.
        /// </summary>
        private bool _isPopulated;
        private bool _isPopulating;
        private bool _isSelected;

        /// <summary>
        /// Child nodes. They are added only inside dispatcher callbacks, because this collection is
        /// bound to the UI.
        /// </summary>
        public ObservableCollection<CalendarNodeViewModel> Calendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

        public CalendarNodeViewModel(CalendarNodeType type, string name, AddExchangeSourceViewModel exchangeViewModel,
            Dispatcher dispatcher, Folder folder = null)
        {
            this.NodeType = type;
            this.Name = name;
            this._dispatcher = dispatcher;
            this._exchangeViewModel = exchangeViewModel;
            this._folder = folder;
            this._folderView = new FolderView(1000)
            {
                PropertySet = new PropertySet(BasePropertySet.IdOnly)
                {
                    FolderSchema.DisplayName,
                    FolderSchema.ChildFolderCount,
                    FolderSchema.ParentFolderId,
                    FolderSchema.EffectiveRights
                },
                Traversal = FolderTraversal.Shallow
            };
            // A node starts checked when an existing source's CalendarId equals its folder's
            // unique ID, so folders already added as sources show as ticked.
            this.IsChecked = exchangeViewModel.CalendarDataSources.FirstOrDefault(x => x.CalendarId == folder?.Id?.UniqueId) != null;
        }

        /// <summary>
        /// Collects checked descendants in pre-order and leaves out this node itself. For example,
        /// an unchecked child A with a checked grandchild B yields [B].
        /// </summary>
        public IList<CalendarNodeViewModel> CheckedCalendars
        {
            get
            {
                List<CalendarNodeViewModel> returnObjectList = new List<CalendarNodeViewModel>();

                foreach (CalendarNodeViewModel calendarNodeViewModel in Calendars)
                {
                    if (calendarNodeViewModel.IsChecked)
                        returnObjectList.Add(calendarNodeViewModel);

                    returnObjectList.AddRange(calendarNodeViewModel.CheckedCalendars);
                }

                return returnObjectList;
            }
        }

        /// <summary>
        /// Set just before OnError is raised, so handlers read the message from the sender.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public Folder ExchangeFolder => _folder;

        /// <summary>
        /// Raised with null event arguments. The detail is only in ErrorMessage.
        /// </summary>
        public event EventHandler OnError;

        public bool? HasChildCalendars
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

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));

                    // Checking a node also selects it, and selecting starts a load, so ticking a
                    // node loads its first level of children.
                    if (_isChecked)
                        IsSelected = true;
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

                    // _isPopulated is set before the task starts, so expanding and selecting load
                    // the children only once. It is reset only when a load fails, so a successful
                    // load is not repeated.
                    if (_isExpanded && !_isPopulated)
                    {
                        _isPopulated = true;
                        // Populate runs on a pool thread. IsPopulating and HasChildCalendars are
                        // set from there, and only changes to Calendars go through the dispatcher.
                        Task.Run(() =>
                        {
                            Populate();
                        });
                    }
                }
            }
        }

        public bool IsPopulating
        {
            get => _isPopulating;
            set
            {
                if (_isPopulating != value)
                {
                    _isPopulating = value;
                    RaisePropertyChanged(nameof(IsPopulating));
                }
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));

                    // Uses the same guard as IsExpanded, so whichever of selecting or expanding
                    // happens first starts the single load.
                    if (_isSelected && !_isPopulated)
                    {
                        _isPopulated = true;
                        Task.Run(() =>
                        {
                            Populate();
                        });
                    }
                }
            }
        }

        public string Name { get; }

        public CalendarNodeType NodeType { get; }

        /// <summary>
        /// Picks the folder query by node type. The finally block clears IsPopulating and refreshes
        /// HasChildCalendars even if a load throws.
        /// </summary>
        private void Populate()
        {
            IsPopulating = true;
            try
            {
                switch (NodeType)
                {
                    case CalendarNodeType.MyCalendarsRoot:
                        PopulateMyCalendarsRoot();
                        break;

                    case CalendarNodeType.PublicCalendarsRoot:
                        PopulatePublicCalendarsRoot();
                        break;

                    case CalendarNodeType.Folder:
                    case CalendarNodeType.Calendar:
                    case CalendarNodeType.Tasks:
                        PopulateCalendar(false);
                        break;

                    case CalendarNodeType.PublicFolder:
                    case CalendarNodeType.PublicCalendar:
                        PopulateCalendar(true);
                        break;
                }
            }
            finally
            {
                IsPopulating = false;

                // Dispatcher.Invoke blocks until the UI thread has run the delegate, so by this
                // point any new children are already in Calendars.
                HasChildCalendars = Calendars.Any();
            }
        }

        /// <summary>
        /// Loads the children of this node's own folder. isPublic only decides whether the public
        /// or the private node types are used.
        /// </summary>
        private void PopulateCalendar(bool isPublic)
        {
            FindFoldersResults results;
            try
            {
                // The fetch runs on the pool thread, outside the dispatcher, so the UI thread is
                // not blocked by the network call.
                results = _folder.FindFolders(_folderView);
            }
            catch (Exception e)
            {
                // Clearing the flag lets a later switch of IsExpanded or IsSelected to true start
                // the load again.
                _isPopulated = false;
                ReportError(e);
                return;
            }

            this._dispatcher.Invoke(() =>
            {
                // Keeps calendar folders, tasks folders and any folder that has subfolders, so a
                // plain folder that only contains subfolders can still be browsed. An empty mail
                // folder is dropped.
                foreach (Folder folder in results.Where(f => f is Microsoft.Exchange.WebServices.Data.CalendarFolder ||
                                                             f is TasksFolder ||
                                                             f.ChildFolderCount > 0))
                {
                    CalendarNodeType nodeType;
                    if (isPublic)
                    {
                        nodeType = folder is Microsoft.Exchange.WebServices.Data.CalendarFolder
                            ? CalendarNodeType.PublicCalendar
                            : folder is TasksFolder
                                ? CalendarNodeType.PublicTasks
                                : CalendarNodeType.PublicFolder;
                    }
                    else
                    {
                        nodeType = folder is Microsoft.Exchange.WebServices.Data.CalendarFolder
                            ? CalendarNodeType.Calendar
                            : folder is TasksFolder
                                ? CalendarNodeType.Tasks
                                : CalendarNodeType.Folder;
                    }

                    CalendarNodeViewModel calendar = new CalendarNodeViewModel(nodeType, folder.DisplayName, this._exchangeViewModel, this._dispatcher, folder);
                    Calendars.Add(calendar);

                    // Runs on the UI thread once a child exists. Because _isPopulated is already
                    // true, it opens the node without starting another load. If nothing passes the
                    // filter, the node stays collapsed.
                    IsExpanded = true;
                }
            });
        }

        /// <summary>
        /// Without a subscriber, the error is shown through FormError.ShowError, which is what
        /// happens for every non-root node.
        /// </summary>
        private void ReportError(Exception e)
        {
            if (this.OnError != null)
            {
                this.ErrorMessage = e.Message;
                this.OnError.Invoke(this, null);
            }
            else
            {
                FormError.ShowError(e);
            }
        }

        /// <summary>
        /// Lists the folders under the message folder root of the mailbox named in the connection
        /// view model. ExchangeService must already be set by a successful connect, so expanding
        /// this root before then lands in the catch.
        /// </summary>
        private void PopulateMyCalendarsRoot()
        {
            FindFoldersResults results;

            try
            {
                Mailbox mailbox = new Mailbox(this._exchangeViewModel.ConnectToExchange.MailboxName);
                FolderId folderId = new FolderId(WellKnownFolderName.MsgFolderRoot, mailbox);
                results = this._exchangeViewModel.ConnectToExchange.ExchangeService.FindFolders(folderId, _folderView);

                // Unlike the other two loaders, the dispatcher call is inside the try block, so an
                // exception while adding nodes is also caught and reported.
                this._dispatcher.Invoke(() =>
                {
                    foreach (Folder folder in results.Where(f => f is Microsoft.Exchange.WebServices.Data.CalendarFolder ||
                                                                 f is TasksFolder ||
                                                                 f.ChildFolderCount > 0))
                    {
                        CalendarNodeType nodeType = folder is Microsoft.Exchange.WebServices.Data.CalendarFolder
                            ? CalendarNodeType.Calendar
                            : folder is TasksFolder
                                ? CalendarNodeType.Tasks
                                : CalendarNodeType.Folder;
                        CalendarNodeViewModel calendar = new CalendarNodeViewModel(nodeType, folder.DisplayName, this._exchangeViewModel, this._dispatcher, folder);

                        Calendars.Add(calendar);

                        IsExpanded = true;
                    }
                });
            }
            catch (Exception e)
            {
                _isPopulated = false;
                if (this.OnError != null)
                {
                    this.ErrorMessage = e.Message;
                    this.OnError.Invoke(this, null);
                }
                else
                {
                    FormError.ShowError(e);
                }
            }
        }

        /// <summary>
        /// Lists the direct children of the public folders root. No filter is applied, so every
        /// returned folder becomes a node.
        /// </summary>
        private void PopulatePublicCalendarsRoot()
        {
            FindFoldersResults results;
            try
            {
                results = this._exchangeViewModel.ConnectToExchange.ExchangeService.FindFolders(WellKnownFolderName.PublicFoldersRoot, this._folderView);
            }
            catch (Exception e)
            {
                _isPopulated = false;
                ReportError(e);
                return;
            }

            this._dispatcher.Invoke(() =>
            {
                foreach (Folder folder in results)
                {
                    CalendarNodeType nodeType = folder is Microsoft.Exchange.WebServices.Data.CalendarFolder
                        ? CalendarNodeType.PublicCalendar
                        : folder is TasksFolder
                            ? CalendarNodeType.PublicTasks
                            : CalendarNodeType.PublicFolder;
                    CalendarNodeViewModel calendar = new CalendarNodeViewModel(nodeType, folder.DisplayName, this._exchangeViewModel, this._dispatcher, folder);

                    Calendars.Add(calendar);

                    IsExpanded = true;
                }
            });
        }
    }
}
