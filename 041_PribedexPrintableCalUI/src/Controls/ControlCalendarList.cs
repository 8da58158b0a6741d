/*
 * A WinForms user control that shows the user's calendars as a two-level tree, with one group per
 * source name and one checkable calendar per node. It also offers an "Add Calendar" popup menu
 * built from the supplied source types, per-node buttons to add, remove and reorder, a settings
 * panel for the selected calendar, and a status bar that reports license limits. Initialize must
 * run first: it stores the calendar collection and settings, builds the menu and then calls
 * InitializeTree. Each add, remove or move changes the collection first and then rebuilds the
 * whole tree from it with InitializeTree, so the order of the collection decides the order on
 * screen. Each rebuild also ends in UpdateStatusBar, which recounts the selection and refreshes
 * the flags that the Upgrade button reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinToolbars;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Properties;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinEditors;
using Pribedex.PrintableCal.UI.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinStatusBar;
using Pribedex.PrintableCal.UI.Steps;

namespace Pribedex.PrintableCal.UI.Controls
{
    /// <summary>
    /// The collection passed to Initialize is held by reference, so removals, inserts, the sources'
    /// add dialogs and the check boxes (through IsSelected) all change the caller's collection
    /// directly.
    /// </summary>
    public class ControlCalendarList : UserControl
    {
        #region Constants

        /// <summary>
        /// Key of the designer's popup menu tool; the constructor looks the tool up by this key, so
        /// the two must match.
        /// </summary>
        private const string KEY_ADD_CALENDAR = "Add Calendar";
        private const string KEY_SETTINGS = "Settings";
        /// <summary>
        /// Tag of the calendar Remove button. The click handlers never compare against it: on a
        /// calendar node, any button tag other than "MoveUp" or "MoveDown" removes the calendar.
        /// </summary>
        private const string KEY_REMOVE = "Remove";

        #endregion

        /// <summary>
        /// Pairs a source type's display name with its icon and instance, so Initialize can sort
        /// the source types by name before building the menu.
        /// </summary>
        private class CalendarSourceListInfo : IComparable
        {
            public string Name { get; set; }
            public Image Icon { get; set; }
            public ICalendarSource Source { get; set; }
            public CalendarSourceListInfo(string name, Image icon, ICalendarSource source)
            {
                Name = name;
                Icon = icon;
                Source = source;
            }

            public int CompareTo(object obj)
            {
                // Orders by Name with culture-sensitive string comparison, which is what List.Sort
                // in Initialize uses.
                return Name.CompareTo((obj as CalendarSourceListInfo).Name);
            }
        }

        #region Data

        /// <summary>
        /// Maps each menu tool key, which is the source name, to its source instance. ToolClick
        /// uses it to tell source tools apart from other tools.
        /// </summary>
        private readonly Dictionary<string, ICalendarSource> m_calendarSources = new Dictionary<string, ICalendarSource>();
        private UltraTreeNode m_hoverColorNode = null;

        #endregion

        #region Toolbar

        /// <summary>
        /// The Add Calendar popup. Initialize fills it with one button per source type, and the
        /// VisibleChanged and BeforeToolDropdown handlers open and close it.
        /// </summary>
        private readonly PopupMenuTool m_toolAddCalendar;

        /// <summary>
        /// True only if the last UpdateStatusBar run reached the over-limit branch and the licensed
        /// maximum is below 1000. With a maximum of 1000 or more this reports false whatever the
        /// count.
        /// </summary>
        public bool MaxCalendarSourcesExceeded
        {
            get { return m_maxCalendarsExceeded && LicenseValidator.Instance.MaxDataSources < 1000; }
        }

        /// <summary>
        /// Replaces the toolbar's draw filter. The constructor installs the default colours, a blue
        /// of (77, 130, 184) with white text.
        /// </summary>
        public void SetToolbarHighlightColor(Color back, Color text)
        {
            ultraToolbarsManager.DrawFilter = new DrawFilterToolbar(back, text);
        }

        #endregion

        #region Steps

        private ControlSelectCalendars m_parent;
        private ICalendarCollection m_calendars;
        private ProgramSettings m_programSettings;
        /// <summary>
        /// Set only by UpdateStatusBar in its over-limit and plain-count branches. The Exchange,
        /// Outlook and over-six branches leave the previous value in place.
        /// </summary>
        private bool m_maxCalendarsExceeded = false;
        /// <summary>
        /// These counters and the Outlook/Exchange flags are recomputed by each UpdateStatusBar
        /// pass over a non-empty tree. ultraButtonUpgrade_Click reads them to choose which feature
        /// to offer.
        /// </summary>
        private int m_numberCalendarsSelected = 0;
        private bool m_outlookCalendarSelected = false;
        private bool m_exchangeCalendarSelected = false;
        /// <summary>
        /// Raised by the four move methods for their whole run. If ProcessNodeSelection runs while
        /// it is set, it takes its else branch and hides the settings panel instead of checking the
        /// mouse position for button clicks.
        /// </summary>
        private bool m_moveCalendarInProgress = false;
        #endregion

        #region Constructor

        public ControlCalendarList()
        {
            InitializeComponent();

            // Requires the designer to have registered a PopupMenuTool under KEY_ADD_CALENDAR; a
            // different tool type would make this cast throw.
            m_toolAddCalendar = ((PopupMenuTool)(ultraToolbarsManager.Tools[KEY_ADD_CALENDAR]));
            ultraToolbarsManager.DrawFilter = new DrawFilterToolbar(Color.FromArgb(77, 130, 184), Color.White);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the Add menu from the source types, stores the shared collection and settings,
        /// and then draws the tree. Source names must be unique, because both the tool collection
        /// and m_calendarSources are keyed by them.
        /// </summary>
        public void Initialize(IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, ICalendarCollection calendars, ProgramSettings settings)
        {
            // Only the name-to-source map is cleared here; the stored collection and settings are
            // replaced just below.
            m_calendarSources.Clear();

            m_calendars = calendars;
            m_programSettings = settings;

            List<CalendarSourceListInfo> sorted = new List<CalendarSourceListInfo>();
            foreach (Lazy<ICalendarSource, ICalendarSourceType> sourceType in sourceTypes)
            {
                // Reading Value creates each source instance, because its icon and IsOnline flag
                // are needed to place it in the menu.
                sorted.Add(new CalendarSourceListInfo(sourceType.Metadata.SourceName, sourceType.Value.CalendarIcon, sourceType.Value));
            }
            sorted.Sort();

            // Online and offline source keys are gathered separately, so the menu lists online
            // sources first and offline sources after them.
            List<string> onlineSources = new List<string>(); List<string> offlineSources = new List<string>();
            foreach (CalendarSourceListInfo info in sorted)
            {
                ButtonTool tool = new ButtonTool(info.Name);
                tool.SharedProps.Caption = info.Name + @"...";
                tool.SharedProps.AppearancesSmall.Appearance.Image = info.Icon;
                ultraToolbarsManager.Tools.Add(tool);
                if (info.Source.IsOnline) { onlineSources.Add(tool.Key); }
                else { offlineSources.Add(tool.Key); }
                // Dictionary.Add throws on a duplicate name, so two source types with the same
                // SourceName fail here.
                m_calendarSources.Add(info.Name, info.Source);
            }

            foreach (string key in onlineSources) { m_toolAddCalendar.Tools.AddTool(key); }
            foreach (string key in offlineSources)
            {
                // The first offline entry starts a new group in the popup. Example: sorted sources
                // A (online), B (offline) and C (offline) give a menu of A, then a divider, then B
                // and C.
                if (key == offlineSources.First()) { m_toolAddCalendar.Tools.AddTool(key).InstanceProps.IsFirstInGroup = true; }
                else { m_toolAddCalendar.Tools.AddTool(key); }
            }

            controlCalendarSettings.Initialize(settings);
            InitializeTree();
            // Sizes the Upgrade panel to the button it hosts plus 4 pixels of margin.
            ultraStatusBar.Panels["Upgrade"].Width = ultraButtonUpgrade.Width + 4;
        }

        #endregion

        public void CloseMenu()
        {
            m_toolAddCalendar.ClosePopup();
        }

        #region Properties

        /// <summary>
        /// Null assignments are ignored. A non-null parent has its BackCommanded event subscribed,
        /// and Dispose unsubscribes from whichever parent was stored last.
        /// </summary>
        public ControlSelectCalendars Parent
        {
            get { return m_parent; }
            set
            {
                if (value != null)
                {
                    m_parent = value;
                    m_parent.BackCommanded += parent_BackCommanded;
                }
            }
        }


        /// <summary>
        /// Closes the Add menu when the parent step goes back, so the popup does not stay open over
        /// another step.
        /// </summary>
        void parent_BackCommanded(object sender, EventArgs e)
        {
            try { m_toolAddCalendar.ClosePopup(); }
            catch (Exception ex) { FormError.ShowError(ex); }
        }
        #endregion

        #region Tree

        /// <summary>
        /// Rebuilds the tree from m_calendars in collection order. A group is created when its
        /// source name is first met, so the groups appear in the order of each source's first
        /// calendar. Collapsed groups stay collapsed across the rebuild, and new groups start
        /// expanded.
        /// </summary>
        private void InitializeTree()
        {
            // Only collapsed groups are recorded, so any group that did not exist before the
            // rebuild defaults to expanded.
            List<string> nodeKeys = new List<string>();
            foreach (UltraTreeNode node in ultraTreeCalendars.Nodes)
            {
                if (!node.Expanded) { nodeKeys.Add(node.Key); }
            }
            if (ultraTreeCalendars.Nodes.Count > 0) { ultraTreeCalendars.Nodes.Clear(); }

            List<string> calendarIDs = new List<string>();
            foreach (ICalendarSource cal in m_calendars)
            {
                string groupName = cal.SourceName;
                UltraTreeNode group = null;
                // Groups are keyed by source name, so calendars that share a SourceName end up in
                // the same group wherever they sit in the collection.
                if (ultraTreeCalendars.Nodes.Exists(groupName))
                {
                    group = ultraTreeCalendars.Nodes[groupName];
                }
                else
                {
                    group = ultraTreeCalendars.Nodes.Add(groupName);
                    // The group's icon and Tag come from the first calendar met for that source.
                    // The group's Add button later calls ShowAddCalendarForm on that Tag.
                    group.LeftImages.Add(cal.CalendarIcon);
                    // The group editor supplies the Add, MoveUp and MoveDown buttons. Calendar
                    // nodes get ultraTextEditorCalendar instead, with Remove, MoveUp and MoveDown.
                    group.Override.EditorComponent = ultraTextEditorGroup;
                    group.Tag = cal;
                }

                // Calendar IDs are de-duplicated across all groups. A second calendar with an ID
                // already shown anywhere in the tree gets no node.
                if (!calendarIDs.Contains(cal.CalendarId))
                {
                    // The node key is the CalendarId and the node text is the calendar's display
                    // name.
                    UltraTreeNode node = group.Nodes.Add(cal.CalendarId, cal.CalendarName);
                    node.Override.ImageSize = new Size(16, 16);
                    node.Tag = cal;
                    node.Override.EditorComponent = ultraTextEditorCalendar;
                    node.Override.NodeStyle = NodeStyle.CheckBox;
                    // The check box mirrors IsSelected here; ultraTreeCalendars_AfterCheck writes
                    // user changes back to the calendar.
                    if (cal.IsSelected) { node.CheckedState = CheckState.Checked; }
                    else { node.CheckedState = CheckState.Unchecked; }
                    UpdateNodeColor(node);
                    calendarIDs.Add(cal.CalendarId);
                }
            }

            foreach (UltraTreeNode group in ultraTreeCalendars.Nodes)
            {
                group.Expanded = !nodeKeys.Contains(group.Key);
            }

            // Recounts after each rebuild, so adds, removals and moves all refresh the status text
            // and the flags.
            UpdateStatusBar();
        }

        private void UpdateStatusBar()
        {
            // With no calendars there is nothing to configure, so the prompt is shown and the
            // splitter is hidden. The counters, the flags and the Upgrade panel's visibility are
            // left as they were.
            if (ultraTreeCalendars.Nodes.Count == 0)
            {
                ultraStatusBar.Panels["Text"].Text = "Click the Add button to add calendar data sources...";
                ultraSplitter.Visible = false;
            }
            else
            {
                ultraSplitter.Visible = true;

                int totalCalendarsCount = 0;
                m_numberCalendarsSelected = 0;
                int maxCalendars = LicenseValidator.Instance.MaxDataSources;
                m_outlookCalendarSelected = false;
                m_exchangeCalendarSelected = false;
                foreach (UltraTreeNode group in ultraTreeCalendars.Nodes)
                {
                    foreach (UltraTreeNode node in group.Nodes)
                    {
                        totalCalendarsCount++;
                        // Only calendar nodes under each group are counted. Group nodes never add
                        // to either total.
                        if (node.CheckedState == CheckState.Checked)
                        {
                            m_numberCalendarsSelected++;
                            ICalendarSource source = node.Tag as ICalendarSource;
                            // Outlook and Exchange calendars are recognised by exact source-name
                            // text. A source renamed elsewhere would not set these flags.
                            if (source.SourceName == @"Outlook (Local)")
                            {
                                m_outlookCalendarSelected = true;
                            }
                            else if (source.SourceName == @"Exchange Server")
                            {
                                m_exchangeCalendarSelected = true;
                            }
                        }
                    }
                }

                // The checks run in a fixed priority order: unlicensed Exchange, more than six
                // selected and over the limit, unlicensed Outlook, over the limit, and finally the
                // normal count. Example with a limit of 3: selecting 7 hits the second branch,
                // while selecting 5 hits the fourth and shows "more than 3".
                if (m_exchangeCalendarSelected && !LicenseValidator.Instance.IsFeatureAvailable(FeatureType.CalendarExchangeSource))
                {
                    ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include Microsoft Exchange calendar sources in the output.";
                    ultraStatusBar.Panels["Upgrade"].Visible = true;
                }
                else if (m_numberCalendarsSelected > 6 && m_numberCalendarsSelected > maxCalendars)
                {
                    ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include an unlimited number of calendar data sources in the output.";
                }
                else if (m_outlookCalendarSelected && !LicenseValidator.Instance.IsFeatureAvailable(FeatureType.CalendarOutlookSource))
                {
                    ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include Microsoft Outlook calendar sources in the output.";
                    ultraStatusBar.Panels["Upgrade"].Visible = true;
                }
                else if (m_numberCalendarsSelected > maxCalendars)
                {
                    m_maxCalendarsExceeded = true;
                    // The wording depends on the limit: 0 asks to upgrade for any sources, 1 uses
                    // the singular, and any other value is inserted as a number.
                    if (maxCalendars == 0)
                    {
                        ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include calendar data sources in the output.";
                    }
                    else if (maxCalendars == 1)
                    {
                        ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include more than 1 calendar data source in the output.";
                    }
                    else
                    {
                        ultraStatusBar.Panels["Text"].Text = @"Please upgrade to include more than " + maxCalendars + @" calendar data sources in the output.";
                    }
                    ultraStatusBar.Panels["Upgrade"].Visible = true;
                }
                else
                {
                    m_maxCalendarsExceeded = false;
                    // Example: 2 checked calendars out of 5 nodes read "2 of 5 calendar data
                    // sources selected."
                    ultraStatusBar.Panels["Text"].Text = string.Format(@"{0} of {1} calendar data sources selected.", m_numberCalendarsSelected, totalCalendarsCount);
                    ultraStatusBar.Panels["Upgrade"].Visible = false;
                }
            }
        }

        /// <summary>
        /// Draws the calendar's colour swatch. It copies a background resource (the hover variant
        /// for m_hoverColorNode) and replaces each pixel that is exactly Color.Magenta with the
        /// calendar's background colour. If ItemAppearance is null, the node keeps whatever image
        /// it has.
        /// </summary>
        private void UpdateNodeColor(UltraTreeNode node)
        {
            if (node.Tag is ICalendarSource)
            {
                IAppearance appearance = ((ICalendarSource)node.Tag).ItemAppearance;
                int colorInt = System.Drawing.Color.Magenta.ToArgb();
                if (appearance != null)
                {
                    // The old swatch is disposed before the list is cleared, which releases its
                    // bitmap. This assumes the single left image is a Bitmap, as the images this
                    // method creates are.
                    if (node.LeftImages.Count == 1)
                    {
                        ((Bitmap)node.LeftImages[0]).Dispose();
                        node.LeftImages.Clear();
                    }
                    Bitmap map = null;
                    if (node == m_hoverColorNode)
                    {
                        map = new Bitmap(Resources.background_hover);
                    }
                    else
                    {
                        map = new Bitmap(Resources.background);
                    }
                    Color back = appearance.BackgroundColor;
                    for (int y = 0; y < map.Height; y++)
                    {
                        for (int x = 0; x < map.Width; x++)
                        {
                            // The match is on the full ARGB value, so only fully opaque magenta
                            // pixels are recoloured and anti-aliased edges keep their original
                            // colour.
                            if (map.GetPixel(x, y).ToArgb() == colorInt) { map.SetPixel(x, y, back); }
                        }
                    }
                    node.LeftImages.Add(map);
                }
            }
        }

        /// <summary>
        /// Moves the active calendar one place up within its group. It removes the calendar from
        /// the flat collection and reinserts it just before its previous sibling. Example: in [A1,
        /// B1, A2], moving A2 up removes it to give [A1, B1], then inserts it at IndexOf(A1) = 0 to
        /// give [A2, A1, B1], so group A shows A2 and then A1.
        /// </summary>
        private void MoveCalendarUp()
        {
            try
            {
                m_moveCalendarInProgress = true;
                UltraTreeNode activeNode = ultraTreeCalendars.ActiveNode;

                UltraTreeNode prevNode = null;
                if (activeNode != null && activeNode.Tag is ICalendarSource)
                {
                    prevNode = activeNode.GetSibling(NodePosition.Previous);
                    if (prevNode != null && activeNode.Tag is ICalendarSource)
                    {
                        // Records what is at the top of the view, either a calendar or a group
                        // name, so the scroll position can be restored after the rebuild replaces
                        // every node.
                        UltraTreeNode topNode = ultraTreeCalendars.TopNode;
                        ICalendarSource topCalendarSource = null;
                        string topName = "";
                        if (topNode.Tag is ICalendarSource)
                        {
                            topCalendarSource = (ICalendarSource)topNode.Tag;
                        }
                        else
                        {
                            topName = topNode.Text;
                        }

                        ICalendarSource activeCalendarSource = (ICalendarSource)activeNode.Tag;
                        ICalendarSource prevCalendarSource = (ICalendarSource)prevNode.Tag;
                        m_calendars.Remove(activeCalendarSource);
                        m_calendars.Insert(m_calendars.IndexOf(prevCalendarSource), activeCalendarSource);
                        // The order matters: the rebuild discards the old nodes, so the selection
                        // and scroll are re-applied afterwards by finding the new nodes by
                        // calendar reference.
                        InitializeTree();
                        SelectCalendar(activeCalendarSource);
                        if (topCalendarSource != null) { ScrollToCalendar(topCalendarSource); }
                        else { ScrollToCalendarGroup(topName); }
                    }
                }
            }
            finally { m_moveCalendarInProgress = false; }
        }

        /// <summary>
        /// Mirrors MoveCalendarUp but reinserts the calendar just after its next sibling. Example:
        /// in [A1, A2, B1], moving A1 down gives [A2, B1], then inserts at IndexOf(A2) + 1 = 1 to
        /// give [A2, A1, B1].
        /// </summary>
        private void MoveCalendarDown()
        {
            try
            {
                m_moveCalendarInProgress = true;
                UltraTreeNode activeNode = ultraTreeCalendars.ActiveNode;

                UltraTreeNode nextNode = null;
                if (activeNode != null && activeNode.Tag is ICalendarSource)
                {
                    nextNode = activeNode.GetSibling(NodePosition.Next);
                    if (nextNode != null && activeNode.Tag is ICalendarSource)
                    {
                        UltraTreeNode topNode = ultraTreeCalendars.TopNode;
                        ICalendarSource topCalendarSource = null;
                        string topName = "";
                        if (topNode.Tag is ICalendarSource)
                        {
                            topCalendarSource = (ICalendarSource)topNode.Tag;
                        }
                        else
                        {
                            topName = topNode.Text;
                        }

                        ICalendarSource activeCalendarSource = (ICalendarSource)activeNode.Tag;
                        ICalendarSource nextCalendarSource = (ICalendarSource)nextNode.Tag;
                        m_calendars.Remove(activeCalendarSource);
                        // The + 1 places the calendar after the next sibling. Without it the
                        // calendar would return to its own old position.
                        m_calendars.Insert(m_calendars.IndexOf(nextCalendarSource) + 1, activeCalendarSource);
                        InitializeTree();
                        SelectCalendar(activeCalendarSource);
                        if (topCalendarSource != null) { ScrollToCalendar(topCalendarSource); }
                        else { ScrollToCalendarGroup(topName); }
                    }
                }
            }
            finally { m_moveCalendarInProgress = false; }
        }

        /// <summary>
        /// Moves a whole group up by moving only its first calendar to just before the previous
        /// group's first calendar. InitializeTree then meets this source first and creates its
        /// group first. Example: in [A1, A2, B1, B2] with B active, B1 moves to index 0, giving
        /// [B1, A1, A2, B2] and the group order B, A.
        /// </summary>
        private void MoveCalendarSourceTypeUp()
        {
            try
            {
                m_moveCalendarInProgress = true;
                UltraTreeNode activeNode = ultraTreeCalendars.ActiveNode;

                UltraTreeNode prevNode = null;
                // Groups without children, or whose first child is not a calendar, cannot be
                // moved, and neither can a group whose neighbour fails the same test.
                if (activeNode != null && activeNode.Nodes.Count > 0 && activeNode.Nodes[0].Tag is ICalendarSource)
                {
                    prevNode = activeNode.GetSibling(NodePosition.Previous);
                    if (prevNode != null && prevNode.Nodes.Count > 0 && prevNode.Nodes[0].Tag is ICalendarSource)
                    {
                        UltraTreeNode topNode = ultraTreeCalendars.TopNode;
                        ICalendarSource topCalendarSource = null;
                        string topName = "";
                        if (topNode.Tag is ICalendarSource)
                        {
                            topCalendarSource = (ICalendarSource)topNode.Tag;
                        }
                        else
                        {
                            topName = topNode.Text;
                        }

                        string active = activeNode.Text;
                        ICalendarSource activeCalendarSource = (ICalendarSource)activeNode.Nodes[0].Tag;
                        ICalendarSource prevCalendarSource = (ICalendarSource)prevNode.Nodes[0].Tag;
                        m_calendars.Remove(activeCalendarSource);
                        m_calendars.Insert(m_calendars.IndexOf(prevCalendarSource), activeCalendarSource);
                        InitializeTree();
                        // Reselects by the group's text, because the rebuild created new group
                        // nodes.
                        SelectCalendarSourceType(active);
                        if (topCalendarSource != null) { ScrollToCalendar(topCalendarSource); }
                        else { ScrollToCalendarGroup(topName); }
                    }
                }
            }
            finally { m_moveCalendarInProgress = false; }
        }

        /// <summary>
        /// Moves a group down by putting the next group's first calendar just before this group's
        /// first calendar. The next group then appears first in m_calendars and is drawn above it.
        /// </summary>
        private void MoveCalendarSourceTypeDown()
        {
            try
            {
                m_moveCalendarInProgress = true;
                UltraTreeNode activeNode = ultraTreeCalendars.ActiveNode;

                UltraTreeNode nextNode = null;
                if (activeNode != null && activeNode.Nodes.Count > 0 && activeNode.Nodes[0].Tag is ICalendarSource)
                {
                    nextNode = activeNode.GetSibling(NodePosition.Next);
                    if (nextNode != null && nextNode.Nodes.Count > 0 && nextNode.Nodes[0].Tag is ICalendarSource)
                    {
                        UltraTreeNode topNode = ultraTreeCalendars.TopNode;
                        ICalendarSource topCalendarSource = null;
                        string topName = "";
                        if (topNode.Tag is ICalendarSource)
                        {
                            topCalendarSource = (ICalendarSource)topNode.Tag;
                        }
                        else
                        {
                            topName = topNode.Text;
                        }

                        string active = activeNode.Text;
                        ICalendarSource activeCalendarSource = (ICalendarSource)activeNode.Nodes[0].Tag;
                        ICalendarSource nextCalendarSource = (ICalendarSource)nextNode.Nodes[0].Tag;
                        // Example: in [A1, A2, B1, B2] with A active, removing B1 gives [A1, A2,
                        // B2], and inserting it at IndexOf(A1) = 0 gives [B1, A1, A2, B2]. The
                        // calendars inside each group keep their order.
                        m_calendars.Remove(nextCalendarSource);
                        m_calendars.Insert(m_calendars.IndexOf(activeCalendarSource), nextCalendarSource);
                        InitializeTree();
                        SelectCalendarSourceType(active);
                        if (topCalendarSource != null) { ScrollToCalendar(topCalendarSource); }
                        else { ScrollToCalendarGroup(topName); }
                    }
                }
            }
            finally { m_moveCalendarInProgress = false; }
        }

        /// <summary>
        /// A child of a collapsed group cannot be the top node, so in that case the method falls
        /// back to scrolling its group into place.
        /// </summary>
        private void ScrollToCalendar(ICalendarSource calendar)
        {
            UltraTreeNode calendarNode = FindNode(calendar);
            if (calendarNode != null)
            {
                if (calendarNode.Parent.Expanded) { ultraTreeCalendars.TopNode = calendarNode; }
                else { ScrollToCalendarGroup(calendarNode.Parent.Key); }
            }
        }

        /// <summary>
        /// Searches top-level nodes by text. An unknown name leaves the scroll position unchanged.
        /// </summary>
        private void ScrollToCalendarGroup(string groupName)
        {
            UltraTreeNode calendarGroupNode = FindNode(groupName);
            if (calendarGroupNode != null) { ultraTreeCalendars.TopNode = calendarGroupNode; }
        }

        /// <summary>
        /// Only a Yes answer removes the calendar; No and Cancel both leave it. If the removed
        /// calendar was the last one of its source, its group disappears in the rebuild, and
        /// removing every calendar leaves the empty-tree prompt.
        /// </summary>
        private void RemoveCalendar()
        {
            UltraTreeNode activeNode = ultraTreeCalendars.ActiveNode;
            if (activeNode != null && activeNode.Tag is ICalendarSource)
            {
                if (MessageBox.Show(@"Are you sure you want to remove the calendar source '" + activeNode.Text + @"'? Data from this calendar will no longer be shown in the output.", @"Remove Calendar Source?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ICalendarSource calendar = (ICalendarSource)activeNode.Tag;
                    m_calendars.Remove(calendar);
                    InitializeTree();
                }
            }
        }

        #endregion

        #region Selection

        /// <summary>
        /// Compares Tags by reference and searches only the second level. Group nodes also carry a
        /// calendar as their Tag, so this returns the calendar node and never its group.
        /// </summary>
        private UltraTreeNode FindNode(ICalendarSource calendar)
        {
            foreach (UltraTreeNode node in ultraTreeCalendars.Nodes)
            {
                foreach (UltraTreeNode child in node.Nodes)
                {
                    if (child.Tag == calendar) { return child; }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first top-level node whose text matches, or null.
        /// </summary>
        private UltraTreeNode FindNode(string text)
        {
            foreach (UltraTreeNode node in ultraTreeCalendars.Nodes)
            {
                if (node.Text == text) { return node; }
            }

            return null;
        }

        private void SelectCalendar(ICalendarSource calendar)
        {
            UltraTreeNode calendarNode = FindNode(calendar);
            if (calendarNode != null) { calendarNode.Selected = true; }
        }

        private void SelectCalendarSourceType(string name)
        {
            foreach (UltraTreeNode node in ultraTreeCalendars.Nodes)
            {
                if (node.Text == name)
                {
                    node.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Runs after a selection change and after clicks on a node that are not on a button. If
        /// the mouse is over one of the node's editor buttons, it performs that button's action.
        /// Otherwise it opens the settings panel for the selected node's Tag. Group nodes pass the
        /// Tag check too, so selecting a group shows the settings of its first calendar.
        /// </summary>
        private void ProcessNodeSelection()
        {
            if (ultraTreeCalendars.SelectedNodes.Count > 0 && ultraTreeCalendars.SelectedNodes[0].Tag is ICalendarSource && !m_moveCalendarInProgress)
            {
                // The hit test uses the current mouse position, so a selection made from the
                // keyboard usually finds no button and simply opens the settings panel.
                Point mousePoint = ultraTreeCalendars.PointToClient(Control.MousePosition);
                UIElement uiElement = ultraTreeCalendars.UIElement.ElementFromPoint(mousePoint);
                bool showSettings = true;
                if (uiElement != null)
                {
                    EditorButtonUIElement button = (EditorButtonUIElement)uiElement.GetAncestor(typeof(EditorButtonUIElement));
                    if (button != null && (uiElement.GetContext(typeof(UltraTreeNode)) is UltraTreeNode node))
                    {
                        showSettings = false;
                        // A node without children is treated as a calendar node, and a node with
                        // children as a group node.
                        if (node.Nodes.Count == 0)
                        {
                            string buttonType = "";
                            if (button.Button != null)
                            {
                                if (button.Button.Tag != null)
                                {
                                    buttonType = button.Button.Tag.ToString();
                                }
                            }
                            if (buttonType == "MoveUp")
                            {
                                MoveCalendarUp();
                                return;
                            }
                            else if (buttonType == "MoveDown")
                            {
                                MoveCalendarDown();
                                return;
                            }
                            else
                            {
                                // Any button other than MoveUp or MoveDown on a calendar node is
                                // treated as Remove.
                                RemoveCalendar();
                                return;
                            }
                        }
                        else
                        {
                            ICalendarSource calendarSource = node.Tag as ICalendarSource;
                            if (calendarSource != null)
                            {
                                string buttonType = "";
                                if (button.Button != null)
                                {
                                    if (button.Button.Tag != null)
                                    {
                                        buttonType = button.Button.Tag.ToString();
                                    }
                                }
                                switch (buttonType)
                                {
                                    case "Add":
                                        if (calendarSource.ShowAddCalendarForm(m_calendars) == DialogResult.OK)
                                        {
                                            InitializeTree();
                                            return;
                                        }
                                        // A cancelled add dialog falls out of the switch with
                                        // showSettings already false, so the settings panel is
                                        // left as it was.
                                        break;
                                    case "MoveUp":
                                        MoveCalendarSourceTypeUp();
                                        return;
                                    case "MoveDown":
                                        MoveCalendarSourceTypeDown();
                                        return;
                                }
                            }
                        }
                    }

                }

                if (showSettings)
                {
                    controlCalendarSettings.Visible = true;
                    controlCalendarSettings.Calendar = ultraTreeCalendars.SelectedNodes[0].Tag as ICalendarSource;
                }
            }
            else
            {
                // Hides the panel when nothing is selected, when a non-calendar node is selected,
                // or while a move is in progress.
                controlCalendarSettings.Visible = false;
            }
        }

        #endregion

        #region Event handlers

        private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            try
            {
                // Only the per-source buttons are in the map; clicks on the popup itself or on
                // other tools are ignored.
                if (m_calendarSources.ContainsKey(e.Tool.Key))
                {
                    if (m_calendarSources[e.Tool.Key].ShowAddCalendarForm(m_calendars) == DialogResult.OK) { InitializeTree(); }
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Handles clicks directly on node editor buttons, dispatching on the button's Tag with the
        /// same rules as ProcessNodeSelection. A click elsewhere on a node goes to
        /// ProcessNodeSelection, and a click outside any node does nothing.
        /// </summary>
        private void ultraTreeCalendars_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                UIElement uiElement = ultraTreeCalendars.UIElement.ElementFromPoint(e.Location);
                if (uiElement != null)
                {
                    if (uiElement.GetContext(typeof(UltraTreeNode)) is UltraTreeNode node)
                    {
                        EditorButtonUIElement button = (EditorButtonUIElement)uiElement.GetAncestor(typeof(EditorButtonUIElement));
                        if (button != null)
                        {
                            if (node != null)
                            {
                                ICalendarSource calendarSource = node.Tag as ICalendarSource;
                                string buttonType = "";
                                if (button.Button != null)
                                {
                                    if (button.Button.Tag != null)
                                    {
                                        buttonType = button.Button.Tag.ToString();
                                    }
                                }
                                if (node.Nodes.Count == 0)
                                {
                                    if (buttonType == "MoveUp")
                                    {
                                        MoveCalendarUp();
                                        return;
                                    }
                                    else if (buttonType == "MoveDown")
                                    {
                                        MoveCalendarDown();
                                        return;
                                    }
                                    else
                                    {
                                        RemoveCalendar();
                                        return;
                                    }
                                }
                                else if (calendarSource != null)
                                {
                                    switch (buttonType)
                                    {
                                        case "Add":
                                            if (calendarSource.ShowAddCalendarForm(m_calendars) == DialogResult.OK)
                                            {
                                                InitializeTree();
                                                return;
                                            }
                                            break;
                                        case "MoveUp":
                                            MoveCalendarSourceTypeUp();
                                            return;
                                        case "MoveDown":
                                            MoveCalendarSourceTypeDown();
                                            return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ProcessNodeSelection();
                        }
                    }
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Writes the new check state back to the calendar's IsSelected and recounts, so the status
        /// bar follows each check or uncheck.
        /// </summary>
        private void ultraTreeCalendars_AfterCheck(object sender, NodeEventArgs e)
        {
            try
            {
                if (e.TreeNode.Tag is ICalendarSource)
                {
                    ((ICalendarSource)e.TreeNode.Tag).IsSelected = e.TreeNode.CheckedState == CheckState.Checked;
                }
                UpdateStatusBar();
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        private void ControlCalendarList_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // When the control is shown with an empty tree, the Add menu opens by itself at
                // the tree's location mapped to screen coordinates. Hiding the control closes the
                // menu.
                if (Visible)
                {
                    if (ultraTreeCalendars.Nodes.Count == 0)
                    {
                        Point pt = ultraTreeCalendars.PointToScreen(ultraTreeCalendars.Location);
                        m_toolAddCalendar.ShowPopup(pt);
                    }
                }
                else
                {
                    m_toolAddCalendar.ClosePopup();
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        private void ultraTreeCalendars_AfterSelect(object sender, SelectEventArgs e)
        {
            try { ProcessNodeSelection(); }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Updates the text of the calendar node whose Tag is the calendar currently in the
        /// settings panel. Group captions are not changed.
        /// </summary>
        private void controlCalendarSettings_NameChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (UltraTreeNode group in ultraTreeCalendars.Nodes)
                {
                    foreach (UltraTreeNode node in group.Nodes)
                    {
                        if (node.Tag == controlCalendarSettings.Calendar)
                        {
                            node.Text = controlCalendarSettings.Calendar.CalendarName;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Finds the node bound to the calendar in the settings panel and redraws its swatch with
        /// the new background colour.
        /// </summary>
        private void controlCalendarSettings_ColorChanged(object sender, EventArgs e)
        {
            try
            {
                UltraTreeNode changedNode = null;
                foreach (UltraTreeNode group in ultraTreeCalendars.Nodes)
                {
                    foreach (UltraTreeNode node in group.Nodes)
                    {
                        if (node.Tag == controlCalendarSettings.Calendar)
                        {
                            changedNode = node;
                            break;
                        }
                    }
                    if (changedNode != null) { break; }
                }

                UpdateNodeColor(changedNode);
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        private void ultraToolbarsManager_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            try
            {
                // Turns the Add button into a toggle: clicking it while the menu is open closes
                // the menu and cancels the reopen.
                if (e.Tool == m_toolAddCalendar && m_toolAddCalendar.IsOpen)
                {
                    m_toolAddCalendar.ClosePopup();
                    e.Cancel = true;
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Opens the upgrade dialog for the feature that matches the current selection, then
        /// recounts in case the license changed.
        /// </summary>
        private void ultraButtonUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                string message = (@"The maximum number of calendar data sources in " + EnumUtils.GetDescription(LicenseValidator.Instance.LicenseType) + " is limited to " + LicenseValidator.Instance.MaxDataSources.ToString() + @". Would you like to upgrade so you can include data from more calendar sources in the output?");
                // The chosen feature follows this priority: Exchange, more than 6 selected,
                // Outlook (which also gets its own message), more than 3, more than 1, and
                // otherwise DataSource6. Example: 5 selected gives DataSource3, 2 gives
                // DataSource1, and 1 keeps DataSource6.
                FeatureType requiredFeature = FeatureType.DataSource6;
                if (m_exchangeCalendarSelected)
                {
                    requiredFeature = FeatureType.CalendarExchangeSource;
                }
                else if (m_numberCalendarsSelected > 6)
                {
                    requiredFeature = FeatureType.DataSourceUnlimited;
                }
                else if (m_outlookCalendarSelected)
                {
                    message = @"Would you like to upgrade so you can include events from Microsoft Outlook in your generated calendars?";
                    requiredFeature = FeatureType.CalendarOutlookSource;
                }
                else if (m_numberCalendarsSelected > 3)
                {
                    requiredFeature = FeatureType.DataSource3;
                }
                else if (m_numberCalendarsSelected > 1)
                {
                    requiredFeature = FeatureType.DataSource1;
                }
                using (FormUpgrade upgrade = new FormUpgrade(message, requiredFeature))
                {
                    // The dialog is shown only if the form was not already disposed during
                    // construction.
                    if (!upgrade.IsDisposed) { upgrade.ShowDialog(); }
                }
                UpdateStatusBar();
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        private void ultraSplitter_Click(object sender, EventArgs e)
        {
            try
            {
                // Applies only when no calendar is selected and the first group has at least one
                // calendar. In that case, if the splitter is collapsed, the settings panel opens
                // for that first calendar.
                if (ultraTreeCalendars.SelectedNodes.Count == 0 || !(ultraTreeCalendars.SelectedNodes[0].Tag is ICalendarSource))
                {
                    if (ultraTreeCalendars.Nodes.Count > 0 && ultraTreeCalendars.Nodes[0].Nodes.Count > 0)
                    {
                        if (ultraSplitter.Collapsed)
                        {
                            controlCalendarSettings.Visible = true;
                            controlCalendarSettings.Calendar = ultraTreeCalendars.Nodes[0].Nodes[0].Tag as ICalendarSource;
                            ultraSplitter.Collapsed = true;
                        }
                    }
                }
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        private void ultraSplitter_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Keeps the splitter's button at half the splitter's width. Example: a width of
                // 285 gives 142 after integer division.
                ultraSplitter.ButtonExtent = ultraSplitter.Width / 2;
            }
            catch (Exception ex) { FormError.ShowError(ex); }
        }

        /// <summary>
        /// Shows the move buttons only where a move is possible. Index 1 is MoveUp and index 2 is
        /// MoveDown in both editors' ButtonsRight lists, so the first node among its siblings hides
        /// Up and the last hides Down.
        /// </summary>
        private void ultraTreeCalendars_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            var node = e.Element.GetContext(typeof(UltraTreeNode)) as UltraTreeNode;
            if (node != null)
            {
                if (node.EditorResolved is EditorWithText text)
                {
                    text.ButtonsRight[1].Visible = (node.GetSibling(NodePosition.Previous) != null);
                    text.ButtonsRight[2].Visible = (node.GetSibling(NodePosition.Next) != null);
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the parent's event so that the parent no longer holds a reference
            // to this control after disposal.
            if (m_parent != null) { m_parent.BackCommanded -= parent_BackCommanded; }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private UltraToolbarsManager ultraToolbarsManager;
        private System.Windows.Forms.Panel ControlCalendarList_Fill_Panel;
        /// <summary>
        /// Two-level tree: group nodes per source name and checkable calendar nodes under them. Its
        /// nodes are rebuilt from scratch by InitializeTree.
        /// </summary>
        private UltraTree ultraTreeCalendars;
        private UltraToolbarsDockArea _ControlSelectCalendars_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _ControlSelectCalendars_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _ControlSelectCalendars_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _ControlSelectCalendars_Toolbars_Dock_Area_Bottom;
        /// <summary>
        /// Hidden editor whose ButtonsRight become the per-node buttons on calendar nodes. Their
        /// order and Tags drive the dispatch in the click handlers.
        /// </summary>
        private UltraTextEditor ultraTextEditorCalendar;
        /// <summary>
        /// Its panels are keyed "Text", "Pad" and "Upgrade". UpdateStatusBar and Initialize look
        /// them up by these keys.
        /// </summary>
        private UltraStatusBar ultraStatusBar;
        private ControlCalendarSettings controlCalendarSettings;
        private UltraSplitter ultraSplitter;
        /// <summary>
        /// Hidden editor whose Add, MoveUp and MoveDown buttons are attached to each group node by
        /// InitializeTree.
        /// </summary>
        private UltraTextEditor ultraTextEditorGroup;
        private UltraButton ultraButtonUpgrade;
        Infragistics.Win.UltraWinSchedule.UltraCalendarInfo ultraCalendarInfo;
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinToolbars.UltraToolbar mainMenuToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Main");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuAddCalendar = new Infragistics.Win.UltraWinToolbars.PopupMenuTool(KEY_ADD_CALENDAR);
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuAddCalendarRoot = new Infragistics.Win.UltraWinToolbars.PopupMenuTool(KEY_ADD_CALENDAR);
            Infragistics.Win.UltraWinToolbars.PopupMenuTool toolCalendar = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Calendar Menu");
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonGroupAddButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonGroupMoveUpButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonGroupMoveDownButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonCalendarRemoveButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonCalendarMoveUpButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButtonCalendarMoveDownButton = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel statusText = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel spacer = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel statusUpgrade = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            this.ultraButtonUpgrade = new Infragistics.Win.Misc.UltraButton();
            this.ultraTreeCalendars = new Infragistics.Win.UltraWinTree.UltraTree();
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ControlCalendarList_Fill_Panel = new System.Windows.Forms.Panel();
            this.ultraTextEditorGroup = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraTextEditorCalendar = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraSplitter = new Infragistics.Win.Misc.UltraSplitter();
            this.controlCalendarSettings = new Pribedex.PrintableCal.UI.Controls.ControlCalendarSettings();
            this.ultraStatusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
            this.ultraCalendarInfo = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeCalendars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            this.ControlCalendarList_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar)).BeginInit();
            this.ultraStatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraButtonUpgrade
            // 
            appearance29.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.upgrade16;
            this.ultraButtonUpgrade.Appearance = appearance29;
            this.ultraButtonUpgrade.Location = new System.Drawing.Point(201, 10);
            this.ultraButtonUpgrade.MaximumSize = new System.Drawing.Size(78, 27);
            this.ultraButtonUpgrade.MinimumSize = new System.Drawing.Size(78, 27);
            this.ultraButtonUpgrade.Name = "ultraButtonUpgrade";
            this.ultraButtonUpgrade.Size = new System.Drawing.Size(78, 27);
            this.ultraButtonUpgrade.TabIndex = 38;
            this.ultraButtonUpgrade.Text = "Upgrade";
            this.ultraButtonUpgrade.Click += new System.EventHandler(this.ultraButtonUpgrade_Click);
            // 
            // ultraTreeCalendars
            // 
            this.ultraTreeCalendars.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraTreeCalendars.ColumnSettings.AllowSorting = Infragistics.Win.DefaultableBoolean.False;
            this.ultraTreeCalendars.ColumnSettings.TabNavigation = Infragistics.Win.UltraWinTree.TabNavigation.Node;
            this.ultraTreeCalendars.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
            this.ultraTreeCalendars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTreeCalendars.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ultraTreeCalendars.Location = new System.Drawing.Point(0, 0);
            this.ultraTreeCalendars.Name = "ultraTreeCalendars";
            this.ultraTreeCalendars.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            _override1.CellClickAction = Infragistics.Win.UltraWinTree.CellClickAction.Edit;
            _override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.Standard;
            _override1.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
            _override1.ShowEditorButtons = Infragistics.Win.UltraWinTree.ShowEditorButtons.OnMouseEnter;
            _override1.UseEditor = Infragistics.Win.DefaultableBoolean.True;
            this.ultraTreeCalendars.Override = _override1;
            this.ultraTreeCalendars.Size = new System.Drawing.Size(285, 290);
            this.ultraTreeCalendars.TabIndex = 31;
            this.ultraTreeCalendars.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTreeCalendars_AfterCheck);
            this.ultraTreeCalendars.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTreeCalendars_AfterSelect);
            this.ultraTreeCalendars.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this.ultraTreeCalendars_MouseEnterElement);
            this.ultraTreeCalendars.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraTreeCalendars_MouseClick);
            // 
            // _ControlSelectCalendars_Toolbars_Dock_Area_Top
            // 
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.BackColor = System.Drawing.SystemColors.Control;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.Name = "_ControlSelectCalendars_Toolbars_Dock_Area_Top";
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(285, 21);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ultraToolbarsManager
            // 
            this.ultraToolbarsManager.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.True;
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.LockToolbars = true;
            this.ultraToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            mainMenuToolbar.DockedColumn = 0;
            mainMenuToolbar.DockedRow = 0;
            mainMenuToolbar.IsMainMenuBar = true;
            mainMenuToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuAddCalendar});
            mainMenuToolbar.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            mainMenuToolbar.Text = "Main";
            this.ultraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            mainMenuToolbar});
            appearance4.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.add;
            popupMenuAddCalendarRoot.SharedPropsInternal.AppearancesSmall.Appearance = appearance4;
            popupMenuAddCalendarRoot.SharedPropsInternal.Caption = KEY_ADD_CALENDAR;
            popupMenuAddCalendarRoot.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnLeft;
            toolCalendar.SharedPropsInternal.Caption = "Calendar Menu";
            this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuAddCalendarRoot,
            toolCalendar});
            this.ultraToolbarsManager.BeforeToolDropdown += new Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventHandler(this.ultraToolbarsManager_BeforeToolDropdown);
            this.ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            // 
            // _ControlSelectCalendars_Toolbars_Dock_Area_Bottom
            // 
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.SystemColors.Control;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 564);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.Name = "_ControlSelectCalendars_Toolbars_Dock_Area_Bottom";
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(285, 0);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _ControlSelectCalendars_Toolbars_Dock_Area_Left
            // 
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.BackColor = System.Drawing.SystemColors.Control;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 21);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.Name = "_ControlSelectCalendars_Toolbars_Dock_Area_Left";
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 543);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _ControlSelectCalendars_Toolbars_Dock_Area_Right
            // 
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.BackColor = System.Drawing.SystemColors.Control;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(285, 21);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.Name = "_ControlSelectCalendars_Toolbars_Dock_Area_Right";
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 543);
            this._ControlSelectCalendars_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ControlCalendarList_Fill_Panel
            // 
            this.ControlCalendarList_Fill_Panel.Controls.Add(this.ultraTextEditorGroup);
            this.ControlCalendarList_Fill_Panel.Controls.Add(this.ultraTextEditorCalendar);
            this.ControlCalendarList_Fill_Panel.Controls.Add(this.ultraTreeCalendars);
            this.ControlCalendarList_Fill_Panel.Controls.Add(this.ultraSplitter);
            this.ControlCalendarList_Fill_Panel.Controls.Add(this.controlCalendarSettings);
            this.ControlCalendarList_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.ControlCalendarList_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ControlCalendarList_Fill_Panel.Location = new System.Drawing.Point(0, 21);
            this.ControlCalendarList_Fill_Panel.Name = "ControlCalendarList_Fill_Panel";
            this.ControlCalendarList_Fill_Panel.Size = new System.Drawing.Size(285, 543);
            this.ControlCalendarList_Fill_Panel.TabIndex = 37;
            // 
            // ultraTextEditorGroup
            // 
            appearance10.BackColor = System.Drawing.Color.Transparent;
            appearance10.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.add;
            appearance10.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonGroupAddButton.Appearance = appearance10;
            editorButtonGroupAddButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance13.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.remove_hover;
            editorButtonGroupAddButton.PressedAppearance = appearance13;
            editorButtonGroupAddButton.Tag = "Add";
            editorButtonGroupAddButton.Width = 24;
            appearance3.BackColor = System.Drawing.Color.Transparent;
            appearance3.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_up;
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonGroupMoveUpButton.Appearance = appearance3;
            editorButtonGroupMoveUpButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance5.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_up_pressed;
            editorButtonGroupMoveUpButton.PressedAppearance = appearance5;
            editorButtonGroupMoveUpButton.Tag = "MoveUp";
            editorButtonGroupMoveUpButton.Width = 24;
            appearance12.BackColor = System.Drawing.Color.Transparent;
            appearance12.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_down;
            appearance12.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonGroupMoveDownButton.Appearance = appearance12;
            editorButtonGroupMoveDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance18.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_down_pressed;
            editorButtonGroupMoveDownButton.PressedAppearance = appearance18;
            editorButtonGroupMoveDownButton.Tag = "MoveDown";
            editorButtonGroupMoveDownButton.Width = 24;
            this.ultraTextEditorGroup.ButtonsRight.Add(editorButtonGroupAddButton);
            this.ultraTextEditorGroup.ButtonsRight.Add(editorButtonGroupMoveUpButton);
            this.ultraTextEditorGroup.ButtonsRight.Add(editorButtonGroupMoveDownButton);
            this.ultraTextEditorGroup.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeOutlook2003;
            this.ultraTextEditorGroup.Location = new System.Drawing.Point(90, 123);
            this.ultraTextEditorGroup.Name = "ultraTextEditorGroup";
            this.ultraTextEditorGroup.Size = new System.Drawing.Size(100, 21);
            this.ultraTextEditorGroup.TabIndex = 37;
            this.ultraTextEditorGroup.UseAppStyling = false;
            this.ultraTextEditorGroup.Visible = false;
            // 
            // ultraTextEditorCalendar
            // 
            appearance19.BackColor = System.Drawing.Color.Transparent;
            appearance19.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.remove;
            appearance19.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonCalendarRemoveButton.Appearance = appearance19;
            editorButtonCalendarRemoveButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance16.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.remove_hover;
            editorButtonCalendarRemoveButton.PressedAppearance = appearance16;
            editorButtonCalendarRemoveButton.Tag = KEY_REMOVE;
            editorButtonCalendarRemoveButton.Text = "";
            editorButtonCalendarRemoveButton.Width = 24;
            appearance17.BackColor = System.Drawing.Color.Transparent;
            appearance17.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_up;
            appearance17.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonCalendarMoveUpButton.Appearance = appearance17;
            editorButtonCalendarMoveUpButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance9.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_up_pressed;
            editorButtonCalendarMoveUpButton.PressedAppearance = appearance9;
            editorButtonCalendarMoveUpButton.Tag = "MoveUp";
            editorButtonCalendarMoveUpButton.Width = 24;
            appearance2.BackColor = System.Drawing.Color.Transparent;
            appearance2.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_down;
            appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
            editorButtonCalendarMoveDownButton.Appearance = appearance2;
            editorButtonCalendarMoveDownButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            appearance34.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.move_down_pressed;
            editorButtonCalendarMoveDownButton.PressedAppearance = appearance34;
            editorButtonCalendarMoveDownButton.Tag = "MoveDown";
            editorButtonCalendarMoveDownButton.Width = 24;
            this.ultraTextEditorCalendar.ButtonsRight.Add(editorButtonCalendarRemoveButton);
            this.ultraTextEditorCalendar.ButtonsRight.Add(editorButtonCalendarMoveUpButton);
            this.ultraTextEditorCalendar.ButtonsRight.Add(editorButtonCalendarMoveDownButton);
            this.ultraTextEditorCalendar.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.OfficeOutlook2003;
            this.ultraTextEditorCalendar.Location = new System.Drawing.Point(108, 150);
            this.ultraTextEditorCalendar.Name = "ultraTextEditorCalendar";
            this.ultraTextEditorCalendar.Size = new System.Drawing.Size(100, 21);
            this.ultraTextEditorCalendar.TabIndex = 34;
            this.ultraTextEditorCalendar.UseAppStyling = false;
            this.ultraTextEditorCalendar.Visible = false;
            // 
            // ultraSplitter
            // 
            this.ultraSplitter.BackColor = System.Drawing.SystemColors.Control;
            this.ultraSplitter.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraSplitter.ButtonExtent = 285;
            this.ultraSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraSplitter.Location = new System.Drawing.Point(0, 290);
            this.ultraSplitter.Name = "ultraSplitter";
            this.ultraSplitter.RestoreExtent = 239;
            this.ultraSplitter.Size = new System.Drawing.Size(285, 8);
            this.ultraSplitter.TabIndex = 36;
            this.ultraSplitter.SizeChanged += new System.EventHandler(this.ultraSplitter_SizeChanged);
            this.ultraSplitter.Click += new System.EventHandler(this.ultraSplitter_Click);
            // 
            // controlCalendarSettings
            // 
            this.controlCalendarSettings.Calendar = null;
            this.controlCalendarSettings.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.controlCalendarSettings.Location = new System.Drawing.Point(0, 298);
            this.controlCalendarSettings.Name = "controlCalendarSettings";
            this.controlCalendarSettings.Size = new System.Drawing.Size(285, 245);
            this.controlCalendarSettings.TabIndex = 35;
            this.controlCalendarSettings.Visible = false;
            this.controlCalendarSettings.NameChanged += new System.EventHandler(this.controlCalendarSettings_NameChanged);
            this.controlCalendarSettings.ColorChanged += new System.EventHandler(this.controlCalendarSettings_ColorChanged);
            // 
            // ultraStatusBar
            // 
            appearance32.TextVAlignAsString = "Middle";
            this.ultraStatusBar.Appearance = appearance32;
            this.ultraStatusBar.Controls.Add(this.ultraButtonUpgrade);
            this.ultraStatusBar.Location = new System.Drawing.Point(0, 564);
            this.ultraStatusBar.Name = "ultraStatusBar";
            this.ultraStatusBar.Padding = new Infragistics.Win.UltraWinStatusBar.UIElementMargins(5, 2, 5, 0);
            statusText.Key = "Text";
            statusText.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
            statusText.Text = "Click the Add button to add calendars from other sources...";
            spacer.Key = "Pad";
            spacer.Width = 8;
            appearance33.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.upgrade16;
            statusUpgrade.Appearance = appearance33;
            statusUpgrade.Control = this.ultraButtonUpgrade;
            statusUpgrade.Key = "Upgrade";
            statusUpgrade.Padding = new System.Drawing.Size(0, 7);
            statusUpgrade.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Control;
            statusUpgrade.Text = "Upgrade";
            statusUpgrade.Visible = false;
            statusUpgrade.Width = 80;
            this.ultraStatusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            statusText,
            spacer,
            statusUpgrade});
            this.ultraStatusBar.Size = new System.Drawing.Size(285, 45);
            this.ultraStatusBar.TabIndex = 42;
            // 
            // UltraCalendarInfo
            // 
            this.ultraCalendarInfo.DataBindingsForAppointments.BindingContextControl = this;
            this.ultraCalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            // 
            // ControlCalendarList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ControlCalendarList_Fill_Panel);
            this.Controls.Add(this._ControlSelectCalendars_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._ControlSelectCalendars_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._ControlSelectCalendars_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.ultraStatusBar);
            this.Controls.Add(this._ControlSelectCalendars_Toolbars_Dock_Area_Top);
            this.Name = "ControlCalendarList";
            this.Size = new System.Drawing.Size(285, 609);
            this.VisibleChanged += new System.EventHandler(this.ControlCalendarList_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeCalendars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            this.ControlCalendarList_Fill_Panel.ResumeLayout(false);
            this.ControlCalendarList_Fill_Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar)).EndInit();
            this.ultraStatusBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
