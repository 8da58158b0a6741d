/*
 * Downloads an XML list of public calendars on a background task and builds a tree of folder and
 * calendar nodes for a selection dialog. Parsing runs through Dispatcher.Invoke, so the observable
 * collections and bound properties change on the dispatcher's thread. SearchText chooses whether
 * Calendars shows the full tree or a single flat "Search Results" folder. CheckedCalendars then
 * walks whichever tree is showing and returns the checked nodes, which the caller turns into
 * calendar sources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource
{
    public class AddPublicCalendarSourceViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts true because the constructor begins the download at once; every path through
        /// PopulateCalendarList sets it back to false.
        /// </summary>
        private bool _isBusy = true;
        private string _searchText = "";
        private string _instructions = "Downloading calendar list...";
        private ICommand _clearSearchCommand;
        private ObservableCollection<CalendarNodeViewModel> _allCalendars = new ObservableCollection<CalendarNodeViewModel>();
        private ObservableCollection<CalendarNodeViewModel> _foundCalendars = new ObservableCollection<CalendarNodeViewModel>();

        /// <summary>
        /// Existing calendars; they are only read, to pre-check list entries whose URL is already a
        /// CalendarId.
        /// </summary>
        public ICalendarCollection CalendarDataSources { get; }

        /// <summary>
        /// Walks the visible Calendars collection, so while a search is active only checked nodes
        /// in the results folder are returned, not checked nodes elsewhere in the full tree.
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

        /// <summary>
        /// An empty or null search shows the full tree; otherwise the single results folder built
        /// by RefreshSearchResults.
        /// </summary>
        public ObservableCollection<CalendarNodeViewModel> Calendars => string.IsNullOrEmpty(_searchText) ?  _allCalendars : _foundCalendars;

        public ICommand ClearSearchCommand => _clearSearchCommand ?? (_clearSearchCommand = new RelayCommand(() => SearchText = ""));

        public Dispatcher Dispatcher { get; }

        public string Instructions
        {
            get => _instructions;
            set
            {
                if (_instructions != value)
                {
                    _instructions = value;
                    RaisePropertyChanged("Instructions");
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
                    RaisePropertyChanged("IsBusy");
                }
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    if (string.IsNullOrEmpty(_searchText))
                    {
                        _foundCalendars.Clear();
                    }
                    else
                    {
                        RefreshSearchResults();
                    }
                    RaisePropertyChanged("SearchText");
                    // Calendars is computed from _searchText, so bound views must be told to
                    // re-read it whenever the search text changes.
                    RaisePropertyChanged(() => Calendars);
                }
                
            }
        }

        public AddPublicCalendarSourceViewModel(
            ICalendarCollection calendars,
            Dispatcher dispatcher)
        {
            CalendarDataSources = calendars;
            Dispatcher = dispatcher;
            // Runs off the calling thread so the window can appear while the list downloads;
            // results reach the UI through the stored Dispatcher.
            System.Threading.Tasks.Task.Run(() => PopulateCalendarList());
        }

        private void PopulateCalendarList()
        {
            try
            {
                using (WebDownload client = new WebDownload(8000))
                {
                    System.IO.Stream s = client.OpenRead(new Uri("http://calendars.example/calendars/calendars.xml"));
                    if (s != null)
                    {
                        // Invoke is synchronous, so the stream stays open until parsing ends, and
                        // an exception thrown inside reaches the outer catch.
                        Dispatcher.Invoke(() =>
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, loading does not fetch external DTDs or entities
                            // referenced by the downloaded XML.
                            doc.XmlResolver = null;
                            doc.Load(s);
                            XmlNodeList nodes = doc.GetElementsByTagName("calendar");
                            Dictionary<string,CalendarNodeViewModel> calendarGroups = new Dictionary<string, CalendarNodeViewModel>();
                            try
                            {
                               
                                foreach (XmlNode calendarNode in nodes)
                                {
                                    string name = string.Empty;
                                    string categoryName = string.Empty;
                                    string url = string.Empty;
                                    string description = string.Empty;
                                    string source = string.Empty;

                                    if (calendarNode.Attributes != null)
                                    {
                                        foreach (XmlAttribute attr in calendarNode.Attributes)
                                        {
                                            if (attr.Name == "name")
                                            {
                                                name = attr.Value;
                                            }
                                        }
                                    }

                                    foreach (XmlNode calendarNodeElement in calendarNode.ChildNodes)
                                    {
                                        switch (calendarNodeElement.Name)
                                        {
                                            case "category":
                                                categoryName = calendarNodeElement.InnerText;
                                                break;
                                            case "url":
                                                url = calendarNodeElement.InnerText;
                                                break;
                                            case "description":
                                                description = calendarNodeElement.InnerText;
                                                break;
                                            case "source":
                                                source = calendarNodeElement.InnerText;
                                                break;
                                        }
                                    }

                                    CalendarNodeViewModel group;
                                    // A category with exactly one " - " becomes two levels:
                                    // "Sports - Football" gives top group "Sports" and subgroup
                                    // "Football". Any other form, such as "Holidays" or "A - B -
                                    // C", is used whole as one top-level group key.
                                    string[] categories = categoryName.Split(new string[]{" - "}, StringSplitOptions.None);
                                    if (categories.Length == 2)
                                    {
                                         if (!calendarGroups.TryGetValue(categories[0], out group))
                                        {
                                            group = new CalendarNodeViewModel(categories[0]);
                                            calendarGroups.Add(categories[0],group);
                                        }

                                        // Subgroups are found by name within their parent, so two
                                        // calendars with the same category share one subgroup
                                        // node.
                                        CalendarNodeViewModel subgroup = group.Calendars.FirstOrDefault(c => c.Name == categories[1]);
                                        if (subgroup == null)
                                        {
                                            subgroup = new CalendarNodeViewModel(categories[1]);
                                            group.Calendars.Add(subgroup);
                                            group.HasChildCalendars = true;
                                        }

                                        group = subgroup;
                                    }
                                    else
                                    {
                                        if (!calendarGroups.TryGetValue(categoryName, out group))
                                        {
                                            group = new CalendarNodeViewModel(categoryName);
                                            calendarGroups.Add(categoryName, group);
                                        }
                                    }
                                    // Pre-checks entries whose URL matches any existing calendar's
                                    // id, whatever that calendar's source.
                                    bool isChecked = CalendarDataSources.Any(c => c.CalendarId == url);
                                    group.Calendars.Add(new CalendarNodeViewModel(name,categoryName, url,description,source, isChecked));
                                    group.HasChildCalendars = true;
                                }

                                // Top-level groups are added in name order, and SortCalendars
                                // orders each group's children recursively.
                                foreach (var g in calendarGroups.Values.OrderBy(x => x.Name))
                                {
                                    g.SortCalendars();
                                    _allCalendars.Add(g);
                                }

                                if (_allCalendars.Count > 0)
                                {
                                    Instructions = "Use the checkboxes to select the calendars you'd like to add.";
                                }
                                else
                                {
                                    Instructions = "No public calendars could be found.";
                                }
                            }
                            finally
                            {
                                // Runs even if parsing throws, so the spinner always stops; the
                                // error message then comes from the outer catch.
                                s.Dispose();
                                IsBusy = false;
                            }
                        });
                    }
                    else
                    {
                        // A null stream yields the generic error message without any details.
                        Instructions = "An error occurred while attempting to download the list of public calendars.";
                        IsBusy = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Instructions = "An error occurred while attempting to download the list of public calendars:"+Environment.NewLine + ex.Message;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Flattens the whole tree and keeps the nodes whose name or description contains the
        /// search text, ignoring case. The results folder holds the same node objects as the full
        /// tree, so checking a result also checks it in the tree. For three matches the folder is
        /// named "Search Results (3)".
        /// </summary>
        private void RefreshSearchResults()
        {
            _foundCalendars.Clear();
            var resultsNode = new CalendarNodeViewModel("Search Results");
            var allCalendars = new List<CalendarNodeViewModel>();
            foreach (var candidate in _allCalendars)
            {
                GetAllCalendars(candidate, ref allCalendars);
            }

            foreach (CalendarNodeViewModel c in allCalendars)
            {
                // A null Name or Description gives a null comparison, which counts as false, so
                // folder nodes without a description match on name only.
                bool condition =
                    c.Name?.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    c.Description?.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;
                if (condition)
                    resultsNode.Calendars.Add(c);
            }

            resultsNode.Name = $"Search Results ({resultsNode.Calendars.Count})";
            resultsNode.IsExpanded = true;
            _foundCalendars.Clear();
            _foundCalendars.Add(resultsNode);
        }

        /// <summary>
        /// Adds the children before recursing, so subgroup folders are also in the flat list and
        /// can match a search; the root itself is not added.
        /// </summary>
        private void GetAllCalendars(CalendarNodeViewModel root, ref List<CalendarNodeViewModel> allCalendars)
        {
            allCalendars.AddRange(root.Calendars);
            foreach (CalendarNodeViewModel c in root.Calendars)
            {
                GetAllCalendars(c, ref allCalendars);
            }
        }
    }
}
