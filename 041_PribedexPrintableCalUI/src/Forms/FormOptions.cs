/*
 * Builds and runs the Options dialog: a fixed proxy-server tab plus one generated tab for each
 * calendar source that offers options. The constructor loads the proxy fields from the shared
 * ProgramSettings and fills each source tab with controls, using saved values where they exist.
 * Two dictionaries link every option to its editor and label, so that change events can show or
 * hide dependent options and the OK handler can read the editors back. On OK, the proxy settings
 * are written, the default web proxy is updated, and each source's option values are serialized
 * into its CalendarSourceSettings entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.UI.Forms
{
	/// <summary>
	/// Modal options dialog that edits the ProgramSettings passed to it in place; only the OK
	/// handler writes to them.
	/// </summary>
	public class FormOptions : Form
	{
		public FormOptions(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
		{
			m_settings = settings;

			// Must run before InitializeCalendarOptions, because that method adds tabs to
			// ultraTabControl, which is created here.
			InitializeComponent();

			InitializeCalendarOptions(sourceTypes);

			// A null ProxySettings means no proxy, and the check box stays unchecked. The panels
			// become visible through RefreshEnabledControls, which the CheckedChanged and
			// ValueChanged handlers wired in InitializeComponent call.
			if (m_settings.ProxySettings != null)
			{
				ultraCheckEditorUseProxy.Checked = true;
				// Index 0 is the Internet Explorer item and index 1 is the custom server item,
				// following the item order set in InitializeComponent. Server, port and
				// credentials are loaded only for the custom choice.
				if (m_settings.ProxySettings.UseInternetExplorer)
					ultraOptionSetProxy.CheckedIndex = 0;
				else
				{
					ultraOptionSetProxy.CheckedIndex = 1;

					ultraTextEditorProxyServer.Text = m_settings.ProxySettings.ProxyServer;
					ultraNumericEditorProxyPort.Value = m_settings.ProxySettings.ProxyPort;
					ultraCheckEditorAuthentication.Checked = m_settings.ProxySettings.RequiresAuthentication;

					if (m_settings.ProxySettings.RequiresAuthentication)
					{
						ultraTextEditorUsername.Text = m_settings.ProxySettings.Username;
						ultraTextEditorDomain.Text = m_settings.ProxySettings.Domain;

                        System.Security.SecureString decryptedPassword = new System.Security.SecureString();
                        // An empty or null stored password leaves the password box at its designer
                        // default instead of attempting decryption.
                        if (!string.IsNullOrEmpty(m_settings.ProxySettings.EncryptedPassword))
                        {
                            // Decrypts the stored string to a SecureString and then turns it into
                            // plain text so the password editor can show it.
                            decryptedPassword = Security.DecryptString(m_settings.ProxySettings.EncryptedPassword);
                            ultraTextEditorPassword.Text = Security.ToInsecureString(decryptedPassword);
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Maps every generated option to its editor, either a combo editor or a check editor. Its
		/// keys drive dependency lookups in UpdateDependentControls and value collection in the OK
		/// handler.
		/// </summary>
		private Dictionary<ICalendarSourceOption, Control> m_optionToControlMap = new Dictionary<ICalendarSourceOption, Control>();
		/// <summary>
		/// Has a key for every option in the control map. Check box options map to null because
		/// their text sits on the check editor itself.
		/// </summary>
		private Dictionary<ICalendarSourceOption, Infragistics.Win.Misc.UltraLabel> m_optionToLabelMap = new Dictionary<ICalendarSourceOption, Infragistics.Win.Misc.UltraLabel>();

		/// <summary>
		/// Builds one tab per source with at least one option, each holding a two-column
		/// TableLayoutPanel with one row per option. Sources whose CalendarOptions is null or empty
		/// get no tab.
		/// </summary>
		private void InitializeCalendarOptions(IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
		{
			m_optionToControlMap.Clear();
			m_optionToLabelMap.Clear();

			foreach (Lazy<ICalendarSource, ICalendarSourceType> type in sourceTypes)
			{
				// Reading Value creates the lazily loaded source instance if it does not exist
				// yet.
				ICalendarSource source = type.Value;
				List<ICalendarSourceOption> options = source.CalendarOptions;
				if (options == null || options.Count == 0)
					continue;

				var tab = ultraTabControl.Tabs.Add(type.Metadata.SourceName, type.Metadata.SourceName);
				tab.Appearance.Image = source.CalendarIcon;
				// The source is stored in Tag so the OK handler can find it again. Tabs without a
				// source Tag, such as the proxy tab, are skipped there.
				tab.Tag = source;

				// Suspends form layout while this tab's controls are added, and resumes it after
				// the tab is complete.
				this.SuspendLayout();

				System.Windows.Forms.Panel spacer = new System.Windows.Forms.Panel();
				spacer.Width = 8;
				spacer.Dock = System.Windows.Forms.DockStyle.Left;
				spacer.BackColor = System.Drawing.Color.Transparent;
				tab.TabPage.Controls.Add(spacer);

				TableLayoutPanel panel = new TableLayoutPanel();
				panel.BackColor = System.Drawing.Color.Transparent;
				panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				panel.AutoSize = true;
				panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				panel.AutoScroll = true;
				panel.Location = new Point(12, 12);
				// Fits the table to the page minus the 8-pixel spacer and 4 more pixels; a
				// 466-pixel page, for example, gives a width of 466 - 8 - 4 = 454.
				panel.Width = tab.TabPage.Width - spacer.Width - 4;
				panel.ColumnCount = 2;
				panel.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
				// Mouse presses on empty table space close any open combo drop-downs. Labels and
				// check boxes are wired the same way below.
				panel.MouseDown += new MouseEventHandler(this.ControlCalendarOptions_MouseDown);
				tab.TabPage.Controls.Add(panel);
				panel.BringToFront();

				int row = 0;

				foreach (ICalendarSourceOption option in source.CalendarOptions)
				{
					if (option is CalendarSourceOptionComboBox)
					{
						CalendarSourceOptionComboBox comboBoxOption = (CalendarSourceOptionComboBox)option;

						// Uses the value saved for this source and label if one exists; otherwise
						// it uses the option's own current Value as the default.
						object oSavedValue = GetSavedValue(source, option, comboBoxOption.Value);

                        // label
                        Infragistics.Win.Misc.UltraLabel label = new Infragistics.Win.Misc.UltraLabel()
                        {
							AutoSize = true,
                            Margin = new Padding(0, 6, 8, 0),
                            Text = option.Label,
                        };

                        label.MouseDown += new MouseEventHandler(this.ControlCalendarOptions_MouseDown);

                        // combo box
						Controls.ControlComboEditor comboBox = new Controls.ControlComboEditor();
						// Numeric combos get a fixed 80x21 size. Other combos are anchored left
						// and right so they stretch with the column.
						if (comboBoxOption.IsNumeric)
						{
							comboBox.Size = new Size(80, 21);
						}
						else
						{
							comboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
						}

						foreach (object possibleValue in comboBoxOption.AllowedValues)
						{
							comboBox.Items.Add(possibleValue, possibleValue.ToString());
						}

						// DropDownList restricts the combo to the AllowedValues items; each item's
						// display text is its ToString.
						comboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
						comboBox.Value = oSavedValue;
						comboBox.ValueChanged += new EventHandler(this.control_ValueChanged);

						panel.Controls.Add(label, 0, row);
						panel.Controls.Add(comboBox, 1, row);

						// Dictionary.Add throws if the same option instance appears twice in
						// CalendarOptions.
						m_optionToControlMap.Add(option, comboBox);
						m_optionToLabelMap.Add(option, label);
					}
					else if (option is CalendarSourceOptionCheckbox)
					{
						CalendarSourceOptionCheckbox checkBoxOption = (CalendarSourceOptionCheckbox)option;
						object oSavedValue = GetSavedValue(source, option, checkBoxOption.Value);

                        // check box
						Infragistics.Win.UltraWinEditors.UltraCheckEditor checkBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor()
                        {
							AutoSize = true,
							Text = option.Label,
							Checked = Convert.ToBoolean(oSavedValue)
						};
						
                        checkBox.CheckedValueChanged += new EventHandler(this.control_ValueChanged);
                        checkBox.MouseDown += new MouseEventHandler(this.ControlCalendarOptions_MouseDown);

						panel.Controls.Add(checkBox, 0, row);
						// A check box has no separate label, so it spans both columns of its row.
						panel.SetColumnSpan(checkBox, 2);

						m_optionToControlMap.Add(option, checkBox);
						m_optionToLabelMap.Add(option, null);
					}

					row++;
				}

				this.ResumeLayout();

			}
		}

        /// <summary>
        /// Searches the settings entries whose SourceName equals the source's SourceName for an
        /// extended option with the same Label. Within an entry the first label match is used, and
        /// its bytes are deserialized with DataUtils.ByteArrayToObject, the counterpart of
        /// ObjectToByteArray in the OK handler. With no match, defaultValue is returned unchanged.
        /// </summary>
        private object GetSavedValue(ICalendarSource source, ICalendarSourceOption option, object defaultValue)
        {
            object returnValue = defaultValue;
            bool savedValueFound = false;

            foreach (Data.CalendarSourceSettings calendarSourceSettings in m_settings.CalendarSourceSettings)
            {
                if (calendarSourceSettings.SourceName == source.SourceName)
                {
                    foreach (ExtendedOption savedOption in calendarSourceSettings.ExtendedOptions)
                    {
                        if (savedOption.Label == option.Label)
                        {
                            returnValue = DataUtils.ByteArrayToObject(savedOption.Value);
                            break;
                        }
                    }
                }

                if (savedValueFound)
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Shows the proxy choice only when the proxy is enabled. Shows the server panel only when
        /// the proxy is enabled and index 1 (custom server) is chosen. Shows the credentials panel
        /// from the authentication box alone, but that panel sits inside the server panel.
        /// </summary>
        private void RefreshEnabledControls()
		{
			this.ultraOptionSetProxy.Visible = this.ultraCheckEditorUseProxy.Checked == true;

			panelCustomProxy.Visible = (this.ultraCheckEditorUseProxy.Checked == true) && (this.ultraOptionSetProxy.CheckedIndex == 1);

			panelAuthentication.Visible = (this.ultraCheckEditorAuthentication.Checked == true);
        }

        /// <summary>
        /// Shared handler for the combos' ValueChanged and the check boxes' CheckedValueChanged;
        /// any exception is shown in the error form instead of propagating.
        /// </summary>
        private void control_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Control control = (Control)sender;
                UpdateDependentControls(control);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Finds the option whose editor raised the event, then updates every option whose
        /// DependencyLabel equals that option's Label. For a combo editor, the dependent is visible
        /// only when the combo's displayed text equals DependencyValue as a string. For a check
        /// editor, it is visible only when Checked equals DependencyValue converted to bool. Any
        /// other control type leaves the dependent visible.
        /// </summary>
        private void UpdateDependentControls(Control control)
        {
            ICalendarSourceOption changedOption = null;

            foreach (ICalendarSourceOption option in m_optionToControlMap.Keys)
            {
                if (m_optionToControlMap[option] == control)
                {
                    changedOption = option;
                    break;
                }
            }

            foreach (ICalendarSourceOption option in m_optionToControlMap.Keys)
            {
                if (option.DependencyLabel == changedOption.Label)
                {
                    Control dependentControl = null;
                    Infragistics.Win.Misc.UltraLabel dependentLabel = null;

                    foreach (ICalendarSourceOption allKeysOption in m_optionToControlMap.Keys)
                    {
                        if (allKeysOption.Label == option.DependencyLabel)
                        {
                            dependentControl = m_optionToControlMap[option];
                            dependentLabel = m_optionToLabelMap[option];
                            break;
                        }
                    }

                    bool makeVisible = true;

                    if (control is Infragistics.Win.UltraWinEditors.UltraComboEditor)
                    {
                        string selectedValue = control.Text;
                        string dependentControlValue = option.DependencyValue as String;
                        makeVisible = selectedValue == dependentControlValue;
                    }
                    else if (control is Infragistics.Win.UltraWinEditors.UltraCheckEditor)
                    {
                        bool selectedValue = ((Infragistics.Win.UltraWinEditors.UltraCheckEditor)control).Checked;
                        bool dependentControlValue = Convert.ToBoolean(option.DependencyValue);
                        makeVisible = selectedValue == dependentControlValue;
                    }

                    dependentControl.Visible = makeVisible;
                    // Check box options have no label entry value, so only the editor itself is
                    // toggled.
                    if (dependentLabel != null)
                        dependentLabel.Visible = makeVisible;
                }
            }
        }

		/// <summary>
		/// Each of the three proxy handlers only recomputes panel visibility.
		/// </summary>
		private void ultraCheckEditorUseProxy_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				RefreshEnabledControls();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraOptionSetProxy_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				RefreshEnabledControls();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ultraCheckEditorAuthentication_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				RefreshEnabledControls();
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

        /// <summary>
        /// Runs before the dialog closes with DialogResult.OK. It saves the proxy settings first
        /// and applies them globally, then copies editor values into the options and serializes
        /// them per source.
        /// </summary>
        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ultraCheckEditorUseProxy.Checked)
                {
                    if (m_settings.ProxySettings == null)
                    {
                        // Creates the proxy settings object on the first save that enables a
                        // proxy.
                        m_settings.ProxySettings = new ProxySettings();
                    }

                    if (ultraOptionSetProxy.CheckedIndex == 0)
                        m_settings.ProxySettings.UseInternetExplorer = true;
                    else
                    {
                        m_settings.ProxySettings.UseInternetExplorer = false;
                        m_settings.ProxySettings.ProxyServer = ultraTextEditorProxyServer.Text;
                        // The numeric editor is limited to 1 through 65535 and starts at 80.
                        m_settings.ProxySettings.ProxyPort = Convert.ToInt32(ultraNumericEditorProxyPort.Value);

                        if (ultraCheckEditorAuthentication.Checked)
                        {
                            m_settings.ProxySettings.RequiresAuthentication = true;
                            m_settings.ProxySettings.Username = ultraTextEditorUsername.Text;
                            m_settings.ProxySettings.Domain = ultraTextEditorDomain.Text;

                            // The password text is copied into a SecureString one character at a
                            // time and stored only in encrypted form.
                            System.Security.SecureString securePassword = new System.Security.SecureString();
                            string password = ultraTextEditorPassword.Text;

                            foreach (var c in password)
                            {
                                securePassword.AppendChar(c);
                            }

                            m_settings.ProxySettings.EncryptedPassword = Security.EncryptString(securePassword);
                        }
                        else
                        {
                            // Username, domain and any stored encrypted password are left as they
                            // are; only the flag changes.
                            m_settings.ProxySettings.RequiresAuthentication = false;
                        }
                    }
                }
                else
                {
                    // Unchecking the proxy option discards all proxy settings, including stored
                    // credentials.
                    m_settings.ProxySettings = null;
                }

                // Update proxy settings now, since the m_settings object is passed around to all calendar sources, it is important
                // for the global configurations remain the same, allowing all calendar sources to have access to the proxy
                WebUtils.UpdateDefaultWebProxy(m_settings);

                // This pass must come before the per-tab loop below, because that loop serializes
                // option.Value, which is set here from the editors.
                foreach (ICalendarSourceOption option in m_optionToControlMap.Keys)
                {
                    Control value = null;
                    if (m_optionToControlMap.TryGetValue(option, out value))
                    {
                        if (value is Infragistics.Win.UltraWinEditors.UltraComboEditor)
                            option.Value = ((Infragistics.Win.UltraWinEditors.UltraComboEditor)value).Value;
                        else if (value is Infragistics.Win.UltraWinEditors.UltraCheckEditor)
                        {
                            Infragistics.Win.UltraWinEditors.UltraCheckEditor check = (Infragistics.Win.UltraWinEditors.UltraCheckEditor)value;
                            option.Value = check.Checked;
                        }
                    }
                }

                // Only tabs whose Tag holds an ICalendarSource are processed, so the designer's
                // proxy tab is skipped.
                foreach (var tab in ultraTabControl.Tabs)
                {
                    ICalendarSource source = tab.Tag as ICalendarSource;
                    if (source != null)
                    {
                        // does this source have extended settings already? If not, create a new one
                        Data.CalendarSourceSettings mysettings = null;
                        // Settings entries are matched to sources by SourceName; a missing entry
                        // is created and appended.
                        foreach (Data.CalendarSourceSettings settings in m_settings.CalendarSourceSettings)
                        {
                            if (settings.SourceName == source.SourceName)
                            {
                                mysettings = settings;
                                break;
                            }
                        }

                        if (mysettings == null)
                        {
                            mysettings = new Pribedex.PrintableCal.Data.CalendarSourceSettings();
                            mysettings.SourceName = source.SourceName;
                            m_settings.CalendarSourceSettings.Add(mysettings);
                        }

                        // The entry is cleared and then rebuilt from the source's current options,
                        // so labels the source no longer offers are dropped.
                        mysettings.ExtendedOptions.Clear();
                        foreach (var option in source.CalendarOptions)
                        {
                            var savedOption = new Pribedex.PrintableCal.Data.ExtendedOption();
                            savedOption.Label = option.Label;
                            savedOption.Value = Pribedex.PrintableCal.Data.Utilities.DataUtils.ObjectToByteArray(option.Value);

                            mysettings.ExtendedOptions.Add(savedOption);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Closes the drop-down of every generated combo editor when the user presses the mouse on
        /// the option area, labels or check boxes.
        /// </summary>
        private void ControlCalendarOptions_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                foreach (Control control in m_optionToControlMap.Values)
                {
                    if (control is Infragistics.Win.UltraWinEditors.UltraComboEditor)
                        ((Infragistics.Win.UltraWinEditors.UltraComboEditor)control).CloseUp();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the fixed proxy tab, its nested server and authentication panels (hidden until
        /// RefreshEnabledControls shows them), and the OK and Cancel buttons. The buttons close the
        /// dialog with DialogResult OK or Cancel.
        /// </summary>
        private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOptions));
			this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
			this.ultraOptionSetProxy = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
			this.ultraCheckEditorUseProxy = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.panelCustomProxy = new System.Windows.Forms.Panel();
			this.ultraLabelServer = new Infragistics.Win.Misc.UltraLabel();
			this.ultraNumericEditorProxyPort = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.ultraLabelProxyPort = new Infragistics.Win.Misc.UltraLabel();
			this.ultraTextEditorProxyServer = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraCheckEditorAuthentication = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.panelAuthentication = new System.Windows.Forms.Panel();
			this.ultraLabelDomain = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabelUserName = new Infragistics.Win.Misc.UltraLabel();
			this.ultraTextEditorPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraTextEditorUsername = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraTextEditorDomain = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelPassword = new Infragistics.Win.Misc.UltraLabel();
			this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
			this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
			this.ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
			this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
			this.ultraTabPageControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetProxy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUseProxy)).BeginInit();
			this.panelCustomProxy.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorProxyPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorProxyServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAuthentication)).BeginInit();
			this.panelAuthentication.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUsername)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorDomain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).BeginInit();
			this.ultraTabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// ultraTabPageControl1
			// 
			this.ultraTabPageControl1.Controls.Add(this.ultraOptionSetProxy);
			this.ultraTabPageControl1.Controls.Add(this.ultraCheckEditorUseProxy);
			this.ultraTabPageControl1.Controls.Add(this.panelCustomProxy);
			this.ultraTabPageControl1.Location = new System.Drawing.Point(109, 1);
			this.ultraTabPageControl1.Name = "ultraTabPageControl1";
			this.ultraTabPageControl1.Size = new System.Drawing.Size(466, 300);
			// 
			// ultraOptionSetProxy
			// 
			appearance18.BackColor = System.Drawing.Color.White;
			appearance18.BackColorDisabled = System.Drawing.Color.White;
			this.ultraOptionSetProxy.Appearance = appearance18;
			this.ultraOptionSetProxy.BackColor = System.Drawing.Color.White;
			this.ultraOptionSetProxy.BackColorInternal = System.Drawing.Color.White;
			this.ultraOptionSetProxy.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.ultraOptionSetProxy.CheckedIndex = 0;
			valueListItem1.DataValue = "Use Internet Explorer proxy settings";
			valueListItem1.DisplayText = "";
			valueListItem2.DataValue = "Specify a proxy server";
			this.ultraOptionSetProxy.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2});
			this.ultraOptionSetProxy.ItemSpacingVertical = 8;
			this.ultraOptionSetProxy.Location = new System.Drawing.Point(26, 37);
			this.ultraOptionSetProxy.Name = "ultraOptionSetProxy";
			this.ultraOptionSetProxy.Size = new System.Drawing.Size(239, 49);
			this.ultraOptionSetProxy.TabIndex = 1;
			this.ultraOptionSetProxy.Text = "Use Internet Explorer proxy settings";
			this.ultraOptionSetProxy.Visible = false;
			this.ultraOptionSetProxy.ValueChanged += new System.EventHandler(this.ultraOptionSetProxy_ValueChanged);
			// 
			// ultraCheckEditorUseProxy
			// 
			this.ultraCheckEditorUseProxy.AutoSize = true;
			this.ultraCheckEditorUseProxy.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorUseProxy.BackColorInternal = System.Drawing.Color.Transparent;
			this.ultraCheckEditorUseProxy.Location = new System.Drawing.Point(14, 14);
			this.ultraCheckEditorUseProxy.Name = "ultraCheckEditorUseProxy";
			this.ultraCheckEditorUseProxy.Size = new System.Drawing.Size(116, 17);
			this.ultraCheckEditorUseProxy.TabIndex = 0;
			this.ultraCheckEditorUseProxy.Text = "Use a proxy server";
			this.ultraCheckEditorUseProxy.CheckedChanged += new System.EventHandler(this.ultraCheckEditorUseProxy_CheckedChanged);
			// 
			// panelCustomProxy
			// 
			this.panelCustomProxy.BackColor = System.Drawing.Color.Transparent;
			this.panelCustomProxy.Controls.Add(this.ultraLabelServer);
			this.panelCustomProxy.Controls.Add(this.ultraNumericEditorProxyPort);
			this.panelCustomProxy.Controls.Add(this.ultraLabelProxyPort);
			this.panelCustomProxy.Controls.Add(this.ultraTextEditorProxyServer);
			this.panelCustomProxy.Controls.Add(this.ultraCheckEditorAuthentication);
			this.panelCustomProxy.Controls.Add(this.panelAuthentication);
			this.panelCustomProxy.Location = new System.Drawing.Point(5, 81);
			this.panelCustomProxy.Name = "panelCustomProxy";
			this.panelCustomProxy.Size = new System.Drawing.Size(408, 151);
			this.panelCustomProxy.TabIndex = 2;
			this.panelCustomProxy.Visible = false;
			// 
			// ultraLabelServer
			// 
			appearance1.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelServer.Appearance = appearance1;
			this.ultraLabelServer.AutoSize = true;
			this.ultraLabelServer.Location = new System.Drawing.Point(21, 11);
			this.ultraLabelServer.Name = "ultraLabelServer";
			this.ultraLabelServer.Size = new System.Drawing.Size(71, 14);
			this.ultraLabelServer.TabIndex = 0;
			this.ultraLabelServer.Text = "Proxy server:";
			// 
			// ultraNumericEditorProxyPort
			// 
			this.ultraNumericEditorProxyPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraNumericEditorProxyPort.Location = new System.Drawing.Point(329, 7);
			this.ultraNumericEditorProxyPort.MaxValue = 65535;
			this.ultraNumericEditorProxyPort.MinValue = 1;
			this.ultraNumericEditorProxyPort.Name = "ultraNumericEditorProxyPort";
			this.ultraNumericEditorProxyPort.NullText = "0";
			this.ultraNumericEditorProxyPort.PromptChar = ' ';
			this.ultraNumericEditorProxyPort.Size = new System.Drawing.Size(67, 21);
			this.ultraNumericEditorProxyPort.TabIndex = 3;
			this.ultraNumericEditorProxyPort.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			this.ultraNumericEditorProxyPort.Value = 80;
			// 
			// ultraLabelProxyPort
			// 
			this.ultraLabelProxyPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			appearance11.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelProxyPort.Appearance = appearance11;
			this.ultraLabelProxyPort.AutoSize = true;
			this.ultraLabelProxyPort.Location = new System.Drawing.Point(295, 11);
			this.ultraLabelProxyPort.Name = "ultraLabelProxyPort";
			this.ultraLabelProxyPort.Size = new System.Drawing.Size(28, 14);
			this.ultraLabelProxyPort.TabIndex = 2;
			this.ultraLabelProxyPort.Text = "Port:";
			// 
			// ultraTextEditorProxyServer
			// 
			this.ultraTextEditorProxyServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraTextEditorProxyServer.Location = new System.Drawing.Point(98, 7);
			this.ultraTextEditorProxyServer.Name = "ultraTextEditorProxyServer";
			this.ultraTextEditorProxyServer.Nullable = false;
			this.ultraTextEditorProxyServer.Size = new System.Drawing.Size(191, 21);
			this.ultraTextEditorProxyServer.TabIndex = 1;
			this.ultraTextEditorProxyServer.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			// 
			// ultraCheckEditorAuthentication
			// 
			appearance20.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAuthentication.Appearance = appearance20;
			this.ultraCheckEditorAuthentication.AutoSize = true;
			this.ultraCheckEditorAuthentication.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAuthentication.BackColorInternal = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAuthentication.Location = new System.Drawing.Point(21, 43);
			this.ultraCheckEditorAuthentication.Name = "ultraCheckEditorAuthentication";
			this.ultraCheckEditorAuthentication.Size = new System.Drawing.Size(202, 17);
			this.ultraCheckEditorAuthentication.TabIndex = 4;
			this.ultraCheckEditorAuthentication.Text = "Proxy server requires authentication";
			this.ultraCheckEditorAuthentication.CheckedChanged += new System.EventHandler(this.ultraCheckEditorAuthentication_CheckedChanged);
			// 
			// panelAuthentication
			// 
            this.panelAuthentication.Controls.Add(this.ultraLabelDomain);
			this.panelAuthentication.Controls.Add(this.ultraLabelUserName);
			this.panelAuthentication.Controls.Add(this.ultraTextEditorPassword);
			this.panelAuthentication.Controls.Add(this.ultraTextEditorUsername);
			this.panelAuthentication.Controls.Add(this.ultraTextEditorDomain);
			this.panelAuthentication.Controls.Add(this.ultraLabelPassword);
			this.panelAuthentication.Location = new System.Drawing.Point(15, 64);
			this.panelAuthentication.Name = "panelAuthentication";
            this.panelAuthentication.Size = new System.Drawing.Size(220, 80);
			this.panelAuthentication.TabIndex = 11;
			this.panelAuthentication.Visible = false;
			// 
			// ultraLabelDomain
			// 
			appearance10.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelDomain.Appearance = appearance10;
			this.ultraLabelDomain.AutoSize = true;
			this.ultraLabelDomain.Location = new System.Drawing.Point(6, 31);
			this.ultraLabelDomain.Name = "ultraLabelDomain";
			this.ultraLabelDomain.Size = new System.Drawing.Size(46, 14);
			this.ultraLabelDomain.TabIndex = 7;
			this.ultraLabelDomain.Text = "Domain:";
			// 
			// ultraLabelUserName
			// 
			appearance9.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelUserName.Appearance = appearance9;
			this.ultraLabelUserName.AutoSize = true;
			this.ultraLabelUserName.Location = new System.Drawing.Point(6, 7);
			this.ultraLabelUserName.Name = "ultraLabelUserName";
			this.ultraLabelUserName.Size = new System.Drawing.Size(63, 14);
			this.ultraLabelUserName.TabIndex = 5;
			this.ultraLabelUserName.Text = "User name:";
			// 
			// ultraTextEditorPassword
			// 
			this.ultraTextEditorPassword.Location = new System.Drawing.Point(83, 51);
			this.ultraTextEditorPassword.Name = "ultraTextEditorPassword";
			this.ultraTextEditorPassword.Nullable = false;
			this.ultraTextEditorPassword.PasswordChar = '●';
			this.ultraTextEditorPassword.Size = new System.Drawing.Size(125, 21);
			this.ultraTextEditorPassword.TabIndex = 10;
			this.ultraTextEditorPassword.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			// 
			// ultraTextEditorUsername
			// 
			this.ultraTextEditorUsername.Location = new System.Drawing.Point(83, 3);
			this.ultraTextEditorUsername.Name = "ultraTextEditorUsername";
			this.ultraTextEditorUsername.Nullable = false;
			this.ultraTextEditorUsername.Size = new System.Drawing.Size(125, 21);
			this.ultraTextEditorUsername.TabIndex = 6;
			this.ultraTextEditorUsername.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			// 
			// ultraTextEditorDomain
			// 
			this.ultraTextEditorDomain.Location = new System.Drawing.Point(83, 27);
			this.ultraTextEditorDomain.Name = "ultraTextEditorDomain";
			this.ultraTextEditorDomain.Nullable = false;
			this.ultraTextEditorDomain.Size = new System.Drawing.Size(125, 21);
			this.ultraTextEditorDomain.TabIndex = 8;
			this.ultraTextEditorDomain.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
			// 
			// ultraLabelPassword
			// 
			appearance8.BackColor = System.Drawing.Color.Transparent;
			this.ultraLabelPassword.Appearance = appearance8;
			this.ultraLabelPassword.AutoSize = true;
			this.ultraLabelPassword.Location = new System.Drawing.Point(6, 55);
			this.ultraLabelPassword.Name = "ultraLabelPassword";
			this.ultraLabelPassword.Size = new System.Drawing.Size(57, 14);
			this.ultraLabelPassword.TabIndex = 9;
			this.ultraLabelPassword.Text = "Password:";
			// 
			// ultraButtonOK
			// 
			this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ultraButtonOK.Location = new System.Drawing.Point(414, 322);
			this.ultraButtonOK.Name = "ultraButtonOK";
			this.ultraButtonOK.Padding = new System.Drawing.Size(4, 0);
			this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
			this.ultraButtonOK.TabIndex = 1;
			this.ultraButtonOK.Text = "OK";
			this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
			// 
			// ultraButtonCancel
			// 
			this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonCancel.Location = new System.Drawing.Point(505, 322);
			this.ultraButtonCancel.Name = "ultraButtonCancel";
			this.ultraButtonCancel.Padding = new System.Drawing.Size(4, 0);
			this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
			this.ultraButtonCancel.TabIndex = 2;
			this.ultraButtonCancel.Text = "Cancel";
			// 
			// ultraTabControl
			// 
			this.ultraTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			appearance5.TextHAlignAsString = "Left";
			this.ultraTabControl.Appearance = appearance5;
			this.ultraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
			this.ultraTabControl.Controls.Add(this.ultraTabPageControl1);
			this.ultraTabControl.Location = new System.Drawing.Point(12, 12);
			this.ultraTabControl.Name = "ultraTabControl";
			this.ultraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
			this.ultraTabControl.Size = new System.Drawing.Size(578, 304);
			this.ultraTabControl.TabIndex = 3;
			this.ultraTabControl.TabOrientation = Infragistics.Win.UltraWinTabs.TabOrientation.LeftTop;
			this.ultraTabControl.TabPadding = new System.Drawing.Size(8, 8);
			appearance23.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.proxy_server;
			ultraTab1.Appearance = appearance23;
			ultraTab1.TabPage = this.ultraTabPageControl1;
			ultraTab1.Text = "Proxy Server";
			this.ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1});
			this.ultraTabControl.TextOrientation = Infragistics.Win.UltraWinTabs.TextOrientation.Horizontal;
			// 
			// ultraTabSharedControlsPage1
			// 
			this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
			this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
			this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(466, 300);
			// 
			// FormOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(602, 361);
			this.Controls.Add(this.ultraTabControl);
			this.Controls.Add(this.ultraButtonCancel);
			this.Controls.Add(this.ultraButtonOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			this.ultraTabPageControl1.ResumeLayout(false);
			this.ultraTabPageControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraOptionSetProxy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUseProxy)).EndInit();
			this.panelCustomProxy.ResumeLayout(false);
			this.panelCustomProxy.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraNumericEditorProxyPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorProxyServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAuthentication)).EndInit();
			this.panelAuthentication.ResumeLayout(false);
			this.panelAuthentication.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUsername)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorDomain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).EndInit();
			this.ultraTabControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #region Member Variables
        /// <summary>
        /// Container of designer components, disposed in Dispose when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
		
		private Infragistics.Win.Misc.UltraButton ultraButtonOK;
		private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
		private Infragistics.Win.Misc.UltraLabel ultraLabelUserName;
		private Infragistics.Win.Misc.UltraLabel ultraLabelPassword;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUsername;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorPassword;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorAuthentication;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorProxyServer;
		private Infragistics.Win.Misc.UltraLabel ultraLabelProxyPort;
		private Infragistics.Win.UltraWinEditors.UltraNumericEditor ultraNumericEditorProxyPort;
		private Infragistics.Win.Misc.UltraLabel ultraLabelServer;
		private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSetProxy;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorUseProxy;
		private Infragistics.Win.Misc.UltraLabel ultraLabelDomain;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorDomain;
		private System.Windows.Forms.Panel panelCustomProxy;
		private System.Windows.Forms.Panel panelAuthentication;
		private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl;
		private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
		private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
		#endregion

		/// <summary>
		/// Shared settings object read by the constructor and GetSavedValue and modified in place
		/// by the OK handler.
		/// </summary>
		Data.ProgramSettings m_settings;
	}
}
