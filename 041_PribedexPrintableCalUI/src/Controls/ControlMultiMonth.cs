/*
 * Shows a stack of month calendars with a small toolbar and reports chosen dates through the
 * DateSelected event. The host calls Initialize with a settings object, which checks the toolbar
 * items to match it; toolbar clicks then write user choices back into that same object. A date is
 * reported on selection change only when double-click insertion is off, on any double-click over a
 * day, and on the Today button. SelectDate moves the calendar from code without reporting
 * anything.
 */
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinToolbars;
using System.Drawing;

namespace Pribedex.PrintableCal.UI.Controls
{
    public partial class ControlMultiMonth : UserControl
    {

        #region Member Variables

        /// <summary>
        /// Shared with the host; toolbar handlers write into it directly, so it must be set by
        /// Initialize before the toolbar or calendar is used.
        /// </summary>
        ProgramSettings m_settings;
        private bool m_initialized;
        /// <summary>
        /// Cleared only while SelectDate runs, so changing the active day from code does not raise
        /// DateSelected.
        /// </summary>
        private bool m_processEvents = true;

        #endregion

        #region Constructor

        public ControlMultiMonth()
        {
            InitializeComponent();

            // 10 points matches the Medium size item that is checked by default in the designer.
            ultraMonthViewMulti.Appearance.FontData.SizeInPoints = 10;
            ultraMonthViewMulti.DrawFilter = new DrawFilterMultiMonth();
            ultraToolbarsManager.DrawFilter = new DrawFilterToolbar(Color.FromArgb(117, 163, 149),
                Color.White);
        }

        #endregion

        #region Public Methods

        public void Initialize(ProgramSettings settings)
        {
            m_settings = settings;

            StateButtonTool tool = (StateButtonTool)ultraToolbarsManager.Tools["Double-Click to Insert Date"];
            tool.Checked = m_settings.DoubleClickToInsertDate;

            // Checks the item whose key equals the saved format; if none matches, the designer
            // default (Default) stays checked.
            foreach (StateButtonTool t in ultraToolbarsManager.OptionSets["DateFormat"].Tools)
            {
                if (t.Key == m_settings.InsertDateFormat)
                {
                    t.Checked = true;
                    break;
                }
            }

            // Same matching for Small, Medium or Large; an unknown value leaves Medium checked.
            // Only the check mark is set here, not the font size itself.
            foreach (StateButtonTool t in ultraToolbarsManager.OptionSets["DatePickerSize"].Tools)
            {
                if (t.Key == m_settings.DatePickerSize)
                {
                    t.Checked = true;
                    break;
                }
            }

            m_initialized = true;
        }

        public delegate void DateSelectedEventHandler(object sender, SelectedDateArgs e);
        public event DateSelectedEventHandler DateSelected;

        public void SelectDate(DateTime date)
        {
            try
            {
                // The finally block restores the flag even if ActivateDay throws, so later user
                // selections still raise the event.
                m_processEvents = false;
                ultraCalendarInfo.ActivateDay(date);
            }
            finally
            {
                m_processEvents = true;
            }
        }

        #endregion

        #region Properties

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        #endregion

        #region Event Handlers

        #region UltraWinSchedule.UltraCalendarInfo Event Handlers

        private void ultraCalendarInfo_AfterSelectedDateRangeChange(object sender, EventArgs e)
        {
            try
            {
                /* Invoke DateSelected event handlers */

                if (m_processEvents && DateSelected != null && !m_settings.DoubleClickToInsertDate &&
                    ultraCalendarInfo.ActiveDay != null)
                {
                    DateSelected(this, new SelectedDateArgs(ultraCalendarInfo.ActiveDay.Date));
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region UltraWinToolbars.UltraToolbarManager Event Handlers

        private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            try
            {
                switch (e.Tool.Key)
                {
                    case ("Today"):
                        // Today always reports the date, whatever the double-click setting.
                        ultraCalendarInfo.ActivateDay(DateTime.Today);

                        /* Invoke DateSelected event handlers */

                        if (DateSelected != null)
                        {
                            DateSelected(this, new SelectedDateArgs(DateTime.Today));
                        }
                        break;
                    // Each size maps to a font size of 8, 10 or 12 points and stores its key so
                    // Initialize can restore it.
                    case ("Small"):
                        ultraMonthViewMulti.Appearance.FontData.SizeInPoints = 8;
                        m_settings.DatePickerSize = "Small";
                        break;
                    case ("Medium"):
                        ultraMonthViewMulti.Appearance.FontData.SizeInPoints = 10;
                        m_settings.DatePickerSize = "Medium";
                        break;
                    case ("Large"):
                        ultraMonthViewMulti.Appearance.FontData.SizeInPoints = 12;
                        m_settings.DatePickerSize = "Large";
                        break;
                    case ("Default"):
                    // These keys are exactly the DateFormat option set items, so the key itself is
                    // stored as the format name.
                    case ("Short"):
                    case ("Long"):
                        m_settings.InsertDateFormat = e.Tool.Key;
                        break;
                    case ("Double-Click to Insert Date"):
                        // Reads the tool's check state after the click, so the stored value
                        // follows the toggle.
                        m_settings.DoubleClickToInsertDate = ((StateButtonTool)e.Tool).Checked;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #region UltraWinSchedule.UltraMonthViewMulti Event Handlers

        private void ultraMonthViewMulti_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            try
            {
                // Repaints the whole view each time the pointer enters or leaves an element; any
                // exception is ignored.
                ultraMonthViewMulti.Refresh();
            }
            catch
            {
            }
        }

        private void ultraMonthViewMulti_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            try
            {
                ultraMonthViewMulti.Refresh();
            }
            catch
            {
            }
        }

        private void ultraMonthViewMulti_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // DoubleClick carries no position, so the current mouse position is converted to
                // view coordinates to find the day under it.
                Point point = ultraMonthViewMulti.PointToClient(Control.MousePosition);
                Infragistics.Win.UltraWinSchedule.Day day = ultraMonthViewMulti.GetDayFromPoint(point);

                // A double-click outside any day cell, such as on a header, yields no day and
                // reports nothing.
                if (day != null)
                {
                    /* Invoke DateSelected event handlers */

                    if (DateSelected != null)
                    {
                        DateSelected(this, new SelectedDateArgs(day.Date));
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        #endregion

        #endregion
    }
}
