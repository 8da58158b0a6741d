/*
 * Shows the option editors for one calendar template as a wizard step, and copies the edited
 * values back into the template and into the program settings. Initialize must run first: it
 * builds one editor per option and fills two maps, option to editor and option to label, which
 * every later handler reads. Each editor's change event reruns the show/hide rules, where an
 * option is shown only while the option it depends on holds a given value; those rules also run
 * for all editors whenever the control becomes visible. Back and Next first save through
 * SaveOptions and then raise BackCommanded or NextCommanded. A mouse press on the blank area
 * closes any open drop-downs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Common;

using Pribedex.PrintableCal.UI.Properties;
using Pribedex.PrintableCal.UI.Editors;

namespace Pribedex.PrintableCal.UI.Steps
{
    public partial class ControlTemplateSettings : UserControl
    {
        /// <summary>
        /// Becomes true at the end of the first Initialize call and is never set back to false.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// Holds only the options that got an editor, keyed by option. UpdateDependentControls
        /// searches it backwards, from editor to option, and SaveOptions reads the editor values
        /// from it.
        /// </summary>
        private Dictionary<ITemplateOption, Control> m_optionToControlMap =
            new Dictionary<ITemplateOption, Control>();
        /// <summary>
        /// Has the same keys as the editor map, but the value is null for check boxes, which carry
        /// their label as their own text.
        /// </summary>
        private Dictionary<ITemplateOption, Infragistics.Win.Misc.UltraLabel> m_optionToLabelMap =
            new Dictionary<ITemplateOption, Infragistics.Win.Misc.UltraLabel>();
        private ITemplate m_template;
        private ProgramSettings m_settings;
        private bool m_initialized;
        /// <summary>
        /// Guards panelTable_Resize against re-entry, because setting the table height inside the
        /// handler raises Resize again.
        /// </summary>
        private bool m_processEvents = true;

        /// <summary>
        /// Only the fixed layout is built here; the options group stays empty until Initialize adds
        /// the table.
        /// </summary>
        public ControlTemplateSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one labelled editor per option of the template, in a table in the options group,
        /// each showing the option's current value.
        /// </summary>
        public void Initialize(ITemplate template, ProgramSettings settings)
        {
            m_template = template;
            m_settings = settings;
            controlBanner.Text = template.Style;

            // Clearing the maps lets Initialize run again for another template without stale
            // entries, and without Add throwing on keys already present.
            m_optionToControlMap.Clear();
            m_optionToLabelMap.Clear();
            // Controls.Clear only detaches controls, so they are copied out first to keep the old
            // table and its editors reachable for Dispose.
            var oldControls = new Control[ultraGroupBoxSettings.Controls.Count];
            ultraGroupBoxSettings.Controls.CopyTo(oldControls, 0);
            ultraGroupBoxSettings.Controls.Clear();
            foreach (Control oldControl in oldControls)
            {
                oldControl.Dispose();
            }

            // Column 0 sizes to the widest label and column 1 takes the rest of the width, so
            // editors anchored left and right stretch across it.
            var table = new TableLayoutPanel();
            table.Name = "panelTable";
            table.ColumnCount = 2;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.AutoSize = true;
            table.Location = new System.Drawing.Point(6, 20);
            // This leaves a 6 px inset on each side: for a group 334 wide, the table is 322 wide
            // and spans x 6 to 328.
            table.Width = ultraGroupBoxSettings.Width - 12;
            table.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            // Rows follow the order of TemplateOptions. The table fills two cells per row, a label
            // and then its editor.
            foreach (ITemplateOption option in template.TemplateOptions)
            {
                Control editor = CreateEditor(option);
                // An option with no editor gets no map entry, so SaveOptions leaves its value as
                // it was.
                if (editor == null)
                {
                    continue;
                }
                Infragistics.Win.Misc.UltraLabel label = null;
                editor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                if (editor is UltraCheckEditor)
                {
                    // A check box carries its label as its own text.
                    table.Controls.Add(editor);
                    // Spanning both columns keeps the next option's label in column 0.
                    table.SetColumnSpan(editor, 2);
                }
                else
                {
                    label = new Infragistics.Win.Misc.UltraLabel();
                    // A colon is added only when it is missing: "Start" becomes "Start:", and
                    // "Start:" stays as it is.
                    label.Text = option.Label.EndsWith(":") ? option.Label : option.Label + ":";
                    label.AutoSize = true;
                    label.Anchor = AnchorStyles.Left;
                    table.Controls.Add(label);
                    table.Controls.Add(editor);
                }
                // Add throws if the template yields the same option key twice.
                m_optionToControlMap.Add(option, editor);
                m_optionToLabelMap.Add(option, label);
            }
            ultraGroupBoxSettings.Controls.Add(table);
            // Sizes the group to end 8 px below the table.
            ultraGroupBoxSettings.Height = table.Bottom + 8;
            // The Resize handler is hooked only after the table is in place and the group is
            // sized, so the setup above does not run it.
            table.Resize += new EventHandler(panelTable_Resize);
            m_initialized = true;
        }

        /// <summary>
        /// The editor for an option's kind, showing its value; null for a kind with no editor,
        /// whose value is then kept as it is.
        /// </summary>
        private Control CreateEditor(ITemplateOption option)
        {
            Control editor = null;
            if (option is TemplateOptionCheckbox)
            {
                var check = new UltraCheckEditor();
                check.Text = option.Label;
                check.AutoSize = true;
                // Convert.ToBoolean turns null into false, accepts a bool or the strings
                // "True"/"False", and throws FormatException on other strings.
                check.Checked = Convert.ToBoolean(option.Value);
                // Every handler in this method is attached after the initial value is set, so
                // building an editor fires no change event. This is why the VisibleChanged pass
                // sets the first visibility.
                check.CheckedChanged += new EventHandler(control_ValueChanged);
                editor = check;
            }
            else if (option is TemplateOptionComboBox)
            {
                var combo = new Pribedex.PrintableCal.UI.Controls.ControlComboEditor();
                // DropDownList allows picking only listed items, so the text is always the string
                // form of one of the AllowedValues.
                combo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
                foreach (object value in ((TemplateOptionComboBox)option).AllowedValues)
                {
                    combo.Items.Add(value, Convert.ToString(value));
                }
                // The item is chosen by matching text, so the value's string form must equal one
                // item's display text.
                combo.Text = Convert.ToString(option.Value);
                combo.ValueChanged += new EventHandler(control_ValueChanged);
                editor = combo;
            }
            else if (option is TemplateOptionMonthAndYear)
            {
                var monthYear = new ControlMonthYearEditor();
                // This direct cast throws InvalidCastException unless the option's value is a
                // DateTime. The editors below likewise assume the value type that matches their
                // option kind.
                monthYear.Value = (DateTime)option.Value;
                monthYear.ValueChanged += new EventHandler(control_ValueChanged);
                editor = monthYear;
            }
            else if (option is TemplateOptionDateRange)
            {
                var range = (DateRangeOptionData)option.Value;
                var dateRange = new ControlDateRangeEditor();
                dateRange.StartDate = range.StartDate;
                dateRange.EndDate = range.EndDate;
                dateRange.ValueChanged += new EventHandler(control_ValueChanged);
                editor = dateRange;
            }
            else if (option is TemplateOptionTimeslots)
            {
                var slots = (TimeslotOptionData)option.Value;
                var timeslots = new ControlTimeslotEditor();
                // First/Last/Length map to Start/End/Increment, and SaveOptions rebuilds the data
                // from these three in the same order.
                timeslots.Start = slots.FirstTimeslot;
                timeslots.End = slots.LastTimeslot;
                timeslots.Increment = slots.TimeslotLength;
                timeslots.ValueChanged += new EventHandler(control_ValueChanged);
                editor = timeslots;
            }
            else if (option is TemplateOptionTimeFormat)
            {
                var timeFormat = new ControlTimeFormatEditor();
                timeFormat.TimeFormat = (TimeFormat)option.Value;
                timeFormat.ValueChanged += new EventHandler(control_ValueChanged);
                editor = timeFormat;
            }
            else if (option is TemplateOptionDate)
            {
                var date = new ControlDateEditor();
                date.Value = (DateTime)option.Value;
                date.ValueChanged += new EventHandler(control_ValueChanged);
                editor = date;
            }
            else if (option is TemplateOptionNumericEditor)
            {
                var numericOption = (TemplateOptionNumericEditor)option;
                var numeric = new UltraNumericEditor();
                numeric.MinValue = numericOption.MinValue;
                numeric.MaxValue = numericOption.MaxValue;
                numeric.SpinIncrement = numericOption.SpinIncrement;
                // The bounds and step are set before the value.
                numeric.Value = option.Value;
                numeric.ValueChanged += new EventHandler(control_ValueChanged);
                editor = numeric;
            }
            else if (option is TemplateOptionTextEditor || option is TemplateOptionImageSelector)
            {
                var text = new UltraTextEditor();
                text.Text = Convert.ToString(option.Value);
                text.ValueChanged += new EventHandler(control_ValueChanged);
                editor = text;
            }
            return editor;
        }

        /// <summary>
        /// Applies only when the table shows scroll bars: it then cuts the table height to the
        /// space from its top to the group's bottom. The flag is off while Height is set, so the
        /// Resize raised by that assignment is ignored.
        /// </summary>
        private void panelTable_Resize(object sender, EventArgs e)
        {
            try
            {
                if (m_processEvents)
                {
                    m_processEvents = false;
                    var table = (TableLayoutPanel)sender;
                    if (table.VerticalScroll.Visible || table.HorizontalScroll.Visible)
                    {
                        table.Height = ultraGroupBoxSettings.Height - table.Top;
                    }
                    m_processEvents = true;
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Every editor's change event from CreateEditor comes here, with the editor itself as
        /// sender.
        /// </summary>
        private void control_ValueChanged(object sender, EventArgs e)        
        {
            try
            {
                var control = (Control)sender;
                UpdateDependentControls(control);
            }

            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// First finds the option that owns the changed editor by a linear search. Then every
        /// option whose DependencyLabel equals that option's Label has its editor and label shown
        /// only while the changed value equals its DependencyValue. Example: a check box option
        /// labelled "Notes" is unchecked, and another option has DependencyLabel "Notes" and
        /// DependencyValue true; that option is hidden until the box is checked.
        /// </summary>
        private void UpdateDependentControls(Control control)
        {
            ITemplateOption option = null;
            foreach (var mappedOption in m_optionToControlMap.Keys)
            {
                if (m_optionToControlMap[mappedOption] == control)
                {
                    option = mappedOption;
                    break;
                }
            }

            foreach (var dependentOption in m_optionToControlMap.Keys)
            {
                if (dependentOption.DependencyLabel == option.Label)
                {
                    Control dependentControl = null;
                    Infragistics.Win.Misc.UltraLabel label = null;
                    // Makes sure some option carries the dependency label, and then takes the
                    // dependent option's own editor and label.
                    foreach (var key in m_optionToControlMap.Keys)
                    {
                        if (key.Label == dependentOption.DependencyLabel)
                        {
                            dependentControl = m_optionToControlMap[dependentOption];
                            label = m_optionToLabelMap[dependentOption];
                            break;
                        }
                    }

                    // Editor kinds with no branch below, such as numeric and text editors, leave
                    // the dependent visible.
                    bool visible = true;
                    if (control is ControlMonthYearEditor)
                    {
                        var monthYear = (ControlMonthYearEditor)control;
                        // Month and year are compared as the first of the month, as SaveOptions
                        // stores them. For example, March 2024 becomes 2024-03-01, so
                        // DependencyValue must also fall on day 1 at midnight to match.
                        var date = new DateTime(monthYear.Year, monthYear.Month, 1);
                        var depValue = (DateTime)dependentOption.DependencyValue;
                        visible = (date == depValue);
                    }
                    else if (control is ControlDateEditor)
                    {
                        var date = ((ControlDateEditor)control).Value;
                        var depValue = (DateTime)dependentOption.DependencyValue;
                        visible = (date == depValue);
                    }
                    else if (control is ControlDateRangeEditor)
                    {
                        var dateRange = (ControlDateRangeEditor)control;
                        var newOp = new DateRangeOptionData(dateRange.StartDate, dateRange.EndDate);
                        // With as, a DependencyValue of another type becomes null instead of
                        // throwing; the comparison then uses the == that applies to
                        // DateRangeOptionData.
                        var depOp = dependentOption.DependencyValue as DateRangeOptionData;
                        visible = (newOp == depOp);
                    }
                    else if (control is ControlTimeslotEditor)
                    {
                        var editor = (ControlTimeslotEditor)control;
                        var newOp = new TimeslotOptionData(editor.Start, editor.End, editor.Increment);
                        var depOp = dependentOption.DependencyValue as TimeslotOptionData;
                        visible = (newOp == depOp);
                    }

                    else if (control is ControlTimeFormatEditor)
                    {
                        var timeFormat = ((ControlTimeFormatEditor)control).TimeFormat;
                        var depValue = (TimeFormat)dependentOption.DependencyValue;
                        visible = (timeFormat == depValue);
                    }
                    else if (control is UltraComboEditor)
                    {
                        // The combo is compared by its display text, the same form SaveOptions
                        // stores.
                        var text = control.Text;
                        var depValue = dependentOption.DependencyValue as string;
                        visible = (text == depValue);
                    }
                    else if (control is UltraCheckEditor)
                    {
                        var check = ((UltraCheckEditor)control).Checked;
                        // Convert.ToBoolean reads DependencyValue the same way the check box reads
                        // its starting value, so a stored bool or "True"/"False" string both work.
                        var depValue = Convert.ToBoolean(dependentOption.DependencyValue);
                        visible = check == depValue;
                    }
                    // The label is hidden together with its editor; check boxes have no separate
                    // label.
                    dependentControl.Visible = visible;
                    if (label != null)
                    {
                        label.Visible = visible;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each mapped editor's value into its option first, so the serialised values below
        /// are the edited ones. It then finds or creates the settings entry for the template's
        /// style and rebuilds its stored options.
        /// </summary>
        private void SaveOptions()
        {
            foreach (var option in m_template.TemplateOptions)
            {
                Control control = null;
                if (m_optionToControlMap.TryGetValue(option, out control))
                {
                    if (control is ControlMonthYearEditor)
                    {
                        var monthYear = (ControlMonthYearEditor)control;
                        // The day is set to 1 and the time is dropped; UpdateDependentControls
                        // compares against this same form.
                        option.Value = new DateTime(monthYear.Year, monthYear.Month, 1);
                    }
                    else if (control is ControlDateEditor)
                    {
                        var dateSelect = (ControlDateEditor)control;
                        option.Value = dateSelect.Value;
                    }
                    else if (control is ControlDateRangeEditor)
                    {
                        var dateRange = (ControlDateRangeEditor)control;
                        option.Value = new DateRangeOptionData(dateRange.StartDate, dateRange.EndDate);
                    }
                    else if (control is ControlTimeslotEditor)
                    {
                        var editor = (ControlTimeslotEditor)control;
                        option.Value = new TimeslotOptionData(editor.Start, editor.End, editor.Increment);
                    }
                    else if (control is ControlTimeFormatEditor)
                    {
                        var timeFormat = (ControlTimeFormatEditor)control;
                        option.Value = timeFormat.TimeFormat;
                    }
                    else if (control is UltraComboEditor)
                    {
                        // A combo value is stored as its text, a string, whatever type the allowed
                        // values had.
                        option.Value = control.Text;
                    }
                    else if (control is UltraNumericEditor)
                    {
                        option.Value = ((UltraNumericEditor)control).Value;
                    }
                    else if (control is UltraCheckEditor)
                    {
                        var check = (UltraCheckEditor)control;
                        option.Value = check.Checked;
                    }
                    else if (control is UltraTextEditor)
                    {
                        var text = (UltraTextEditor)control;
                        option.Value = text.Text;
                    }
                }
            }

            // Settings entries are matched by Style, and the first match wins.
            TemplateSettings settings = null;
            foreach (var storedSettings in m_settings.TemplateSettings)
            {
                if (storedSettings.Style == m_template.Style)
                {
                    settings = storedSettings;
                    break;
                }
            }

            // If no entry has this style yet, one is created and added so the options have
            // somewhere to be kept.
            if (settings == null)
            {
                settings = new TemplateSettings();
                settings.Style = m_template.Style;
                m_settings.TemplateSettings.Add(settings);
            }
            // Cleared and refilled, so options that are gone or no longer persistent leave no
            // stale stored values.
            settings.ExtendedOptions.Clear();
            foreach (var option in m_template.TemplateOptions)
            {
                // Non-persistent options keep their edited value on the template but are not
                // written to the settings.
                if (option.IsPersistent)
                {
                    var extended = new ExtendedOption();
                    extended.Label = option.Label;
                    // The value is stored as bytes from DataUtils.ObjectToByteArray, under the
                    // option's label.
                    extended.Value = DataUtils.ObjectToByteArray(option.Value);
                    settings.ExtendedOptions.Add(extended);
                }
            }
        }

        /// <summary>
        /// Saves before raising the event, so whoever handles it already sees the stored settings.
        /// If saving throws, the error is shown and the event is not raised.
        /// </summary>
        private void ultraButtonBack_Click(object sender, EventArgs e)
        {
            try
            {
                SaveOptions();
                // The null check skips raising when nothing subscribes; the event args are passed
                // as null.
                if (BackCommanded != null)
                {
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
                SaveOptions();
                if (NextCommanded != null)
                {
                    NextCommanded(this, null);
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
        /// <summary>
        /// Raised by the Next button after the options are saved.
        /// </summary>
        public event EventHandler NextCommanded;

        /// <summary>
        /// Raised by the Back button after the options are saved.
        /// </summary>
        public event EventHandler BackCommanded;

        /// <summary>
        /// Runs the dependency rules for every editor each time the control becomes visible, which
        /// sets the first show/hide state from the loaded values. Becoming hidden does nothing.
        /// </summary>
        private void ControlTemplateSettings_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (Visible)
                {
                    foreach (var control in m_optionToControlMap.Values)
                    {
                        UpdateDependentControls(control);
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Wired to mouse presses on both the control and the options group. It closes the
        /// drop-downs of the month/year, timeslot, time format and combo editors.
        /// </summary>
        private void ControlTemplateSettings_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // All mapped editors are visited, so any open drop-down closes no matter which one
                // it belongs to.
                foreach (var control in m_optionToControlMap.Values)
                {
                    if (control is ControlMonthYearEditor)
                    {
                        ((ControlMonthYearEditor)control).CloseUp();
                    }
                    else if (control is ControlTimeslotEditor)
                    {
                        ((ControlTimeslotEditor)control).CloseUp();
                    }
                    else if (control is ControlTimeFormatEditor)
                    {
                        ((ControlTimeFormatEditor)control).CloseUp();
                    }
                    else if (control is UltraComboEditor)
                    {
                        ((UltraComboEditor)control).CloseUp();
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }
    } // END OF CLAS
} // END OF NAMESPACE
