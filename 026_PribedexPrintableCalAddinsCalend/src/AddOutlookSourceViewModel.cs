/*
 * Builds a checkable tree of the local Outlook calendars. The constructor does the work: it opens
 * Outlook through COM and walks each store. Each store's default calendar folder and its
 * subfolders are collected into CalendarNodeViewModel nodes. The constructor then sets the
 * Instructions text for the dialog. Every step is written, with a timestamp, to the caller's log
 * builder. Nodes whose id is already in CalendarDataSources start checked. AllCalendars and
 * CheckedCalendars flatten the finished tree depth-first so the caller can read the selection.
 */
using GalaSoft.MvvmLight;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Addins.CalendarSources.OutlookSource;

public class AddOutlookSourceViewModel : ViewModelBase
{
    /// <summary>
    /// Shared with the caller, which owns it; AppendLog writes to it and does nothing when it is
    /// null.
    /// </summary>
    private StringBuilder? _logBuilder;
    private Application? _outlookApplication;
    private string _instructions = "";

    /// <summary>
    /// Top-level nodes, one per store that yielded calendars; a store node's Name and Id are both
    /// the store's display name.
    /// </summary>
    public ObservableCollection<CalendarNodeViewModel> Calendars { get; } = new ObservableCollection<CalendarNodeViewModel>();

    /// <summary>
    /// Runs synchronously on construction; a non-null reconnect switches to the mode that
    /// pre-checks only the calendar matching reconnect.CalendarName.
    /// </summary>
    public AddOutlookSourceViewModel(ICalendarCollection calendars, ICalendarSource? reconnect, Dispatcher dispatcher, StringBuilder logBuilder)
    {
        Dispatcher = dispatcher;
        CalendarDataSources = calendars;
        _logBuilder = logBuilder;



        try
        {
            AppendLog("Attempting to connect to Outlook...");

            // Shows a wait cursor while the COM calls block; the outer finally resets it to null
            // on every path.
            Mouse.OverrideCursor = Cursors.Wait;
            _outlookApplication = new Application();
            if (_outlookApplication is null)
            {
                Instructions = @"Sorry, a local Outlook profile could not be detected. If Outlook has been correctly installed and configured with an account, rebooting should fix the problem.";
                return;
            }

            AppendLog("Connected.");

            try
            {
                var session = _outlookApplication.Session;
                var stores = session.Stores;


                AppendLog($"Attempting to access a total of {stores.Count} Outlook Stores.");
                // Outlook collections are 1-based, so the index runs from 1 to Count inclusive.
                for (var x = 1; x <= stores.Count; x++)
                {
                    try
                    {
                        var store = stores[x];


                        // A store is processed only if no node already added carries its display
                        // name, so a second store with the same name is skipped once the first was
                        // added.
                        if (Calendars.All(c => c.Id != store.DisplayName))
                        {
                            var storeNode = new CalendarNodeViewModel(CalendarNodeType.Folder, store.DisplayName, store.DisplayName, false);


                            MAPIFolder? calendarRootFolder = null;
                            try
                            {
                                // Calls GetDefaultFolder late-bound with the calendar folder
                                // constant; if it throws, the failure is logged and the loop moves
                                // to the next store.
                                calendarRootFolder =
                                    (MAPIFolder)store.GetType().InvokeMember("GetDefaultFolder",
                                        BindingFlags.GetProperty, null, store,
                                        new object[] { OlDefaultFolders.olFolderCalendar });
                            }
                            catch (Exception ex)
                            {
                                AppendLog("Unable to get the default calendar folder for " + store.DisplayName + ": " + ex.Message);
                                continue;
                            }

                            if (calendarRootFolder is null)
                            {
                                AppendLog("There isn't a default calendar folder for " + store.DisplayName + ".");
                                if (Marshal.IsComObject(store)) Marshal.ReleaseComObject(store);
                                continue;
                            }


                            // The root calendar folder becomes the store node's child, and its
                            // subfolders nest beneath it.
                            GetOutlookCalendars(storeNode, calendarRootFolder);
                            if (storeNode.Calendars.Count > 0)
                            {
                                storeNode.HasChildCalendars = true;
                                Calendars.Add(storeNode);

                                AppendLog($"A total of {storeNode.Calendars.Count} calendars were detected for {store.DisplayName}.");
                            }
                            else
                            {
                                AppendLog("No calendars were detected for " + store.DisplayName + ".");
                            }


                            // COM references are released explicitly as soon as they are done
                            // with, rather than left for finalization.
                            if (Marshal.IsComObject(calendarRootFolder)) Marshal.ReleaseComObject(calendarRootFolder);
                        }

                        if (Marshal.IsComObject(store)) Marshal.ReleaseComObject(store);
                    }
                    catch (Exception ex)
                    {
                        AppendLog($"An error occurred while attempting to access the Outlook Store at index {x}: {ex.Message}");
                        continue;
                    }
                }

                if (Marshal.IsComObject(stores)) Marshal.ReleaseComObject(stores);
                if (Marshal.IsComObject(session)) Marshal.ReleaseComObject(session);


                // Reconnect mode clears every check, including ones set because the calendar was
                // already added. It then checks the first node, at any depth, whose Name equals
                // the missing calendar's name; a store node can match too.
                if (reconnect is not null)
                {
                    Instructions = $"PrintableCal is having trouble finding the calendar named '{reconnect.CalendarName}'. Please check the box next to the correct calendar and click the OK button to continue.";
                    foreach (var calendar in AllCalendars)
                    {
                        calendar.IsChecked = false;
                    }

                    var preCalendar = AllCalendars.FirstOrDefault(x => x.Name == reconnect.CalendarName);
                    if (preCalendar is not null)
                    {
                        preCalendar.IsChecked = true;
                    }
                }
                else if (Calendars.Count > 0)
                {
                    Instructions = "Use the checkboxes to select the calendars you'd like to add.";
                }
                else
                {
                    Instructions = "No local Outlook calendars were found." + Environment.NewLine + Environment.NewLine + "If Outlook connects to Exchange Server, your calendars might be hosted on the server." +
                                   "In that case, the calendars can be added from Exchange Server instead of through Outlook.";
                }

            }
            catch (Exception ex)
            {
                AppendLog("An error occurred while attempting to access Outlook calendars: " + ex.Message);
                // Rethrown so the outer handler shows the message in Instructions.
                throw;
            }
        }
        catch (Exception ex)
        {
            // Reached when creating the Outlook application fails or when the inner block
            // rethrows.
            Instructions = "A problem occurred while attempting to connect to Outlook: " + Environment.NewLine + ex.Message;
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }

    }

    /// <summary>
    /// Pre-order flattening: each store node, then its descendants. Example: store S holding root R
    /// with subfolder A gives [S, R, A].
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
    /// Calendars already added; a node is pre-checked when its EntryID equals one of their
    /// CalendarId values.
    /// </summary>
    public ICalendarCollection CalendarDataSources { get; }

    /// <summary>
    /// Checked nodes at any depth, in pre-order; a child is included whenever it is checked,
    /// whatever its parent's state.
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

    public Dispatcher Dispatcher { get; }

    public string Instructions
    {
        get => _instructions;
        set
        {
            if (_instructions != value)
            {
                _instructions = value;
                RaisePropertyChanged(nameof(Instructions));
            }
        }
    }

    private void AppendLog(string text)
    {
        // ToLogEntry adds the local timestamp before the text is appended.
        _logBuilder?.AppendLine(ToLogEntry(text));
    }

    /// <summary>
    /// Adds a node for rootCalendar under parentNode, unless a sibling already has the same
    /// EntryID; in that case the whole subtree is skipped. It then recurses into each subfolder
    /// with the new node as parent, so the tree mirrors the folder nesting.
    /// </summary>
    private void GetOutlookCalendars(CalendarNodeViewModel parentNode, MAPIFolder rootCalendar)
    {
        if (parentNode.Calendars.All(c => c.Id != rootCalendar.EntryID))
        {
            // Starts checked when this EntryID is already among the collection's CalendarId
            // values.
            var calendarModel = new CalendarNodeViewModel(CalendarNodeType.Calendar, rootCalendar.Name, rootCalendar.EntryID,
                CalendarDataSources.Any(c => c.CalendarId == rootCalendar.EntryID));

            parentNode.Calendars.Add(calendarModel);
            parentNode.HasChildCalendars = true;


            for (var x = 1; x <= rootCalendar.Folders.Count; x++)
            {
                var folder = rootCalendar.Folders[x];

                GetOutlookCalendars(calendarModel, folder);

                // Each subfolder is released after its whole subtree has been built.
                if (Marshal.IsComObject(folder)) Marshal.ReleaseComObject(folder);
            }
        }


    }

    private string ToLogEntry(string text)
    {
        // Local time to the millisecond, then a tab, then the message.
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + text;
    }
}
