/*
 * A task-pane step for picking the calendars to include. Initialize loads the calendar list, Back
 * raises BackCommanded as is, and Generate closes the list's menu before raising NextCommanded.
 * Each button handler shows any exception through FormError instead of letting it escape the
 * click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Controls;
using Pribedex.PrintableCal.UI.Properties;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// Last step of calendar creation: choose the calendars whose items go into the calendar, then
    /// Generate (NextCommanded) or go Back.
    /// </summary>
    public class ControlSelectCalendars : UserControl
    {
        public event EventHandler NextCommanded;
        public event EventHandler BackCommanded;

        /// <summary>
        /// Set once by Initialize; nothing here resets it.
        /// </summary>
        private bool m_initialized;
        private ControlCalendarList controlCalendarList;
        private UltraButton ultraButtonBack;
        private UltraButton ultraButtonNext;

        public ControlSelectCalendars()
        {
            InitializeComponent();
        }

        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        public void Initialize(IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes, ICalendarCollection calendars, ProgramSettings settings)
        {
            // StepLayout.Build has already added the list to this step; the list is made a child
            // of this step again before it is loaded.
            controlCalendarList.Parent = this;
            controlCalendarList.Initialize(sourceTypes, calendars, settings);
            m_initialized = true;
        }

        private void ultraButtonBack_Click(object sender, EventArgs e)
        {
            try
            {
                if (BackCommanded != null)
                {
                    // Handlers receive null EventArgs.
                    BackCommanded(this, null);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonNext_Click(object sender, EventArgs e)
        {
            try
            {
                // The menu is closed even when nobody handles NextCommanded.
                controlCalendarList.CloseMenu();
                if (NextCommanded != null)
                {
                    // Handlers receive null EventArgs.
                    NextCommanded(this, null);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void InitializeComponent()
        {
            this.controlCalendarList = new ControlCalendarList();
            this.controlCalendarList.Name = "controlCalendarList";
            this.ultraButtonBack = StepLayout.Button("ultraButtonBack", "Back", Resources.back_blue, this.ultraButtonBack_Click);
            this.ultraButtonNext = StepLayout.Button("ultraButtonNext", "Generate", Resources.next_blue, this.ultraButtonNext_Click);
            this.Name = "ControlSelectCalendars";
            StepLayout.Build(this, "Select Calendars", this.controlCalendarList, this.ultraButtonBack, this.ultraButtonNext);
        }
    }
}
