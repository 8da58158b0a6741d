/*
 * Shows a dialog that collects an Exchange mailbox name, an optional server URL and either default
 * or explicit credentials, then tries a live connection before closing with OK. The public
 * properties read and write the editor controls directly, so the form holds no state apart from
 * the controls themselves. Check box and text change handlers all funnel into
 * UpdateConnectButtonEnabled and toggle which fields are visible. The Connect click calls one of
 * four ExchangeServiceManager.Connect overloads, picked by the default credentials box and by
 * whether the URL text is empty. It writes the resolved URL back on success, or unchecks automatic
 * discovery after certain failures so the user can type a URL.
 */
namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource {
	using System;
	using System.Windows.Forms;
	using System.Security;
	using Pribedex.PrintableCal.Common;
	using Infragistics.Win;

	public class FormConnect : System.Windows.Forms.Form {
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Gets or sets the Active Directory domain.
		/// </summary>
		/// <value>A string value that indicates the domain.</value>
		public string Domain {
			// Reads and writes the domain editor's text directly; UpdateConnectButtonEnabled never
			// checks it, so a blank domain does not block connecting.
			get {
				return this.ultraTextEditorDomain.Text;
			}
			set {
				this.ultraTextEditorDomain.Text = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the Exchange Server URL.
		/// </summary>
		/// <value>A string value that indicates the URL.</value>
		public string ExchangeServerURL {
			// After a successful connect this holds the service's resolved absolute URI rather
			// than what the user typed.
			get {
				return this.ultraTextEditorURL.Text;
			}
			set {
				this.ultraTextEditorURL.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the mailbox.
		/// </summary>
		/// <value>A string value that indicates the name of the exchange mailbox.</value>
		public string MailboxName {
			get {
				return this.ultraTextEditorMailbox.Text;
			}
			set {
				this.ultraTextEditorMailbox.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>A string value that indicates the password.</value>
		public SecureString Password {
			// Builds a new SecureString on every read by appending the editor's characters one at
			// a time, so each caller gets its own instance; an empty editor yields an empty
			// SecureString.
			get {
				// http://stackoverflow.com/questions/1850507/convert-plain-string-to-securestring
				SecureString securePassword = new SecureString();
				string passwordTextBoxText = this.ultraTextEditorPassword.Text;
				for (int count = 0; count < passwordTextBoxText.Length; count++) {
				  char c = passwordTextBoxText[count];
				  securePassword.AppendChar(c);
				}
				return securePassword;
			}
			set {
				// Converts the secure value back to plain text, because the editor control can
				// only hold a string.
				this.ultraTextEditorPassword.Text = Security.ToInsecureString(value);
			}
		}

		/// <summary>
		/// Use Default Login Credentials (Single sign-on)
		/// </summary>
		/// <value>A bool value.</value>
		public bool UseDefaultCredentials {
			get {
				return this.ultraCheckEditorUseDefaultCredentials.Checked;
			}
			// The designer starts this box checked, so setting true raises no change event and the
			// credential fields stay hidden as designed; setting false fires the handler that
			// shows them.
			set { 
				this.ultraCheckEditorUseDefaultCredentials.Checked = value;
			}
		}

		/// <summary>
		/// Gets or sets the user name.
		/// Should be represented in the format &lt;username@domain&gt;.
		/// </summary>
		/// <value>A string value that represents the user name.</value>
		public string Username {
			get {
				return this.ultraTextEditorUsername.Text;
			}
			set {
				this.ultraTextEditorUsername.Text = value;
			}
		}
		
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FormConnect"/> class.
		/// </summary>
		/// <param name="mailboxName">Name of the mailbox.</param>
		/// <param name="useDefaultCredentials">Use the current user's name and password values to connect to the mailbox.</param>
		/// <param name="username">The user name.</param>
		/// <param name="password">The password.</param>
		/// <param name="serverUrl">The server URL.</param>
		/// <param name="domain">The domain.</param>
		public FormConnect(string mailboxName, bool useDefaultCredentials, string username, SecureString password, string serverUrl, string domain) {
			// Controls must exist before the property setters below touch them.
			InitializeComponent();
			
			// Order matters: setting the mailbox raises ValueChanged, which clears the URL editor,
			// so the URL must be assigned afterwards or the passed server URL would be wiped.
			this.MailboxName = mailboxName;
			this.UseDefaultCredentials = useDefaultCredentials;
			this.Username = username;
			this.Password = password;
			this.ExchangeServerURL = serverUrl;
			this.Domain = domain;
		}
		#endregion // Constructor


		private void ultraButtonOK_Click(object sender, System.EventArgs e) {
			// Set by three of the typed catch blocks and by the general catch when automatic
			// discovery is checked; read after the finally block to switch the form to manual URL
			// entry.
			bool autoDiscoverFailed = false;
			try {
				Cursor.Current = Cursors.WaitCursor;

				Microsoft.Exchange.WebServices.Data.ExchangeService service = null;
				// The overload is picked only by the default credentials box and by whether the
				// URL text is empty; the automatic discovery box plays no part. A URL hidden from
				// view is still used if its text is not empty.
				if (this.ultraCheckEditorUseDefaultCredentials.Checked) {
					if (this.ultraTextEditorURL.Text.Length == 0) {
						service = ExchangeServiceManager.Connect(
							this.ultraTextEditorMailbox.Text,
							Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1);
					} else {
						service = ExchangeServiceManager.Connect(
							this.ultraTextEditorMailbox.Text, 
							this.ultraTextEditorURL.Text,
							Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1);
					}
				} else {
					if (this.ultraTextEditorURL.Text.Length == 0) {
						service = ExchangeServiceManager.Connect(
							this.ultraTextEditorMailbox.Text, 
							this.ultraTextEditorUsername.Text, 
							this.ultraTextEditorPassword.Text,
							this.ultraTextEditorDomain.Text,
							Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1);
					} else {
						service = ExchangeServiceManager.Connect(
							this.ultraTextEditorMailbox.Text, 
							this.ultraTextEditorURL.Text, 
							this.ultraTextEditorUsername.Text, 
							this.ultraTextEditorPassword.Text,
							this.ultraTextEditorDomain.Text,
							Microsoft.Exchange.WebServices.Data.ExchangeVersion.Exchange2007_SP1);
					}
				}

				// A null service or null Url falls through silently, so the dialog stays open with
				// no message.
				if (service != null && service.Url != null) {
					// Writing the resolved URI into the editor raises its ValueChanged, which
					// re-runs the button enabling check.
					this.ExchangeServerURL = service.Url.AbsoluteUri;
					this.MailboxName = this.ultraTextEditorMailbox.Text;
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			} catch (Microsoft.Exchange.WebServices.Autodiscover.AutodiscoverRemoteException autodiscoverRemoteException) {
				MessageBox.Show(
					"An error occurred while attempting to connect to Microsoft Exchange:\n" +
					"AutodiscoverRemoteException\n" + autodiscoverRemoteException.Message + "\n\n" +
					autodiscoverRemoteException.StackTrace,
					"Error Connecting to Microsoft Exchange",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				autoDiscoverFailed = true;

			} catch (Microsoft.Exchange.WebServices.Autodiscover.AutodiscoverResponseException autodiscoverResponseException) {
				MessageBox.Show(
					"An error occurred while attempting to connect to Microsoft Exchange:\n" +
					"AutodiscoverResponseException\n" + autodiscoverResponseException.Message + "\n\n" +
					autodiscoverResponseException.StackTrace,
					"Error Connecting to Microsoft Exchange",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				autoDiscoverFailed = true;

			} catch (Microsoft.Exchange.WebServices.Data.AutodiscoverLocalException) {
				MessageBox.Show(
					"The Exchange Server could not be determined based on the specified mailbox name. " +
					"Please enter the Exchange Web Services URL. Contact your system administrator for the URL.",
					"Error Connecting to Microsoft Exchange",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				autoDiscoverFailed = true;

			} catch (Exception e2) {
				if (this.ultraCheckEditorAutodiscover.Checked) {
					MessageBox.Show(
						"An error occurred while attempting to connect to Microsoft Exchange:\n" + e2.Message + 
						"\n\nYou might be able to solve the problem by entering the Exchange Web Services URL. " +
						"Contact your system administrator for the URL.",
						"Error Connecting to Microsoft Exchange",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
					autoDiscoverFailed = true;
				} else {
					MessageBox.Show(
						"An error occurred while attempting to connect to Microsoft Exchange:\n" + e2.Message,
						"Error Connecting to Microsoft Exchange",
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			} finally {
				// Runs on both success and failure, so the wait cursor is always reset even when a
				// message box was shown.
				Cursor.Current = Cursors.Default;
			}

			if (autoDiscoverFailed) {
				// Unchecking raises CheckStateChanged, which shows the URL label and editor and
				// makes a non-empty URL required for the Connect button.
				this.ultraCheckEditorAutodiscover.Checked = false;
			}
		}
 
		/// <summary>
		/// Wired to CheckStateChanged. Checked hides every credential and URL control; unchecked
		/// shows the credential fields and the discovery box, and shows the URL only when discovery
		/// is off.
		/// </summary>
		private void ultraCheckEditorUseDefaultCredentials_CheckedChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
				if (this.ultraCheckEditorUseDefaultCredentials.Checked) {
					this.ultraLabelURL.Visible = false;
					this.ultraTextEditorURL.Visible = false;
					this.ultraCheckEditorAutodiscover.Visible = false;
					this.ultraTextEditorURL.Visible = false;
					this.ultraLabelUserName.Visible = false;
					this.ultraTextEditorUsername.Visible = false;
					this.ultraLabelPassword.Visible = false;
					this.ultraTextEditorPassword.Visible = false;
					this.ultraLabelDomain.Visible = false;
					this.ultraTextEditorDomain.Visible = false;
				} else {
					this.ultraCheckEditorAutodiscover.Visible = true;
					this.ultraLabelURL.Visible = !this.ultraCheckEditorAutodiscover.Checked;
					this.ultraTextEditorURL.Visible = !this.ultraCheckEditorAutodiscover.Checked;
					this.ultraLabelUserName.Visible = true;
					this.ultraTextEditorUsername.Visible = true;
					this.ultraLabelPassword.Visible = true;
					this.ultraTextEditorPassword.Visible = true;
					this.ultraLabelDomain.Visible = true;
					this.ultraTextEditorDomain.Visible = true;
				}
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		/// <summary>
		/// Keeps URL visibility the inverse of the discovery box, and re-evaluates the button
		/// because discovery changes whether a URL is required.
		/// </summary>
		private void ultraCheckEditorAutodiscover_CheckStateChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
				this.ultraLabelURL.Visible = !this.ultraCheckEditorAutodiscover.Checked;
				this.ultraTextEditorURL.Visible = !this.ultraCheckEditorAutodiscover.Checked;
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		/// <summary>
		/// Runs when focus leaves the mailbox editor after validation; it fills an empty user name
		/// with the mailbox text but never overwrites one already entered.
		/// </summary>
		private void ultraTextEditorMailbox_Validated(object sender, System.EventArgs e) {
			try {
				if (this.ultraTextEditorUsername.Text.Length == 0) {
					this.ultraTextEditorUsername.Text = this.ultraTextEditorMailbox.Text;
				}
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		private void ultraTextEditorMailbox_ValueChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
				// Clearing the URL means the next connect uses an overload without a URL unless
				// the user types one again.
				this.ultraTextEditorURL.Text = "";
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		private void ultraTextEditorPassword_ValueChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		private void ultraTextEditorURL_ValueChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}

		private void ultraTextEditorUsername_ValueChanged(object sender, System.EventArgs e) {
			try {
				this.UpdateConnectButtonEnabled();
			} catch (Exception exc) {
				FormError.ShowError(exc);
			}
		}
		
		/// <summary>
		/// Updates the connect button enabled.
		/// </summary>
		private void UpdateConnectButtonEnabled() {
			// Three cases: default credentials need only a mailbox; manual URL entry needs URL,
			// mailbox, user name and password; automatic discovery needs all of those except the
			// URL. Example: with discovery unchecked and an empty URL, the button stays disabled
			// even when the other three fields are filled.
			if (this.ultraCheckEditorUseDefaultCredentials.Checked) {
				this.ultraButtonOK.Enabled = (this.ultraTextEditorMailbox.Text.Length > 0);
			} else if (!this.ultraCheckEditorAutodiscover.Checked) {
				this.ultraButtonOK.Enabled = ((this.ultraTextEditorURL.Text.Length > 0) &&
					(this.ultraTextEditorMailbox.Text.Length > 0) &&
					(this.ultraTextEditorUsername.Text.Length > 0) &&
					(this.ultraTextEditorPassword.Text.Length > 0));
			} else {
				this.ultraButtonOK.Enabled = ((this.ultraTextEditorMailbox.Text.Length > 0) &&
					(this.ultraTextEditorUsername.Text.Length > 0) &&
					(this.ultraTextEditorPassword.Text.Length > 0));
			}
		}

		#region IDisposable Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// Managed components are released only on an explicit dispose, not from the finalizer
			// path.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion // IDisposable Methods

		/// <summary>
		/// The Connect button starts disabled and is the form's accept button, and Cancel closes
		/// with DialogResult.Cancel. Both check boxes start checked and every URL and credential
		/// control starts hidden, which matches the state the visibility handlers produce for
		/// default credentials.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnect));
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.ultraLabelWelcome = new Infragistics.Win.Misc.UltraLabel();
			this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
			this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
			this.ultraTextEditorUsername = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraTextEditorPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelDomain = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabelPassword = new Infragistics.Win.Misc.UltraLabel();
			this.ultraTextEditorDomain = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelUserName = new Infragistics.Win.Misc.UltraLabel();
			this.ultraCheckEditorUseDefaultCredentials = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.ultraLabelMailboxName = new Infragistics.Win.Misc.UltraLabel();
			this.ultraTextEditorMailbox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabelURL = new Infragistics.Win.Misc.UltraLabel();
			this.ultraTextEditorURL = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ultraCheckEditorAutodiscover = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUsername)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorDomain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUseDefaultCredentials)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorMailbox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorURL)).BeginInit();
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAutodiscover)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraPictureBox1
			// 
			this.ultraPictureBox1.BackColor = System.Drawing.Color.White;
			this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
			this.ultraPictureBox1.Image = ((object)(resources.GetObject("ultraPictureBox1.Image")));
			this.ultraPictureBox1.ImageTransparentColor = System.Drawing.Color.Transparent;
			this.ultraPictureBox1.Location = new System.Drawing.Point(23, 12);
			this.ultraPictureBox1.Name = "ultraPictureBox1";
			this.ultraPictureBox1.Size = new System.Drawing.Size(64, 64);
			this.ultraPictureBox1.TabIndex = 1;
			// 
			// ultraLabelWelcome
			// 
			this.ultraLabelWelcome.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			appearance16.BackColor = System.Drawing.Color.Transparent;
			appearance16.FontData.SizeInPoints = 11F;
			this.ultraLabelWelcome.Appearance = appearance16;
			this.ultraLabelWelcome.Location = new System.Drawing.Point(116, 32);
			this.ultraLabelWelcome.Name = "ultraLabelWelcome";
			this.ultraLabelWelcome.Size = new System.Drawing.Size(373, 44);
			this.ultraLabelWelcome.TabIndex = 2;
			this.ultraLabelWelcome.Text = "Connect to Microsoft Exchange";
			this.ultraLabelWelcome.UseAppStyling = false;
			// 
			// ultraButtonCancel
			// 
			this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ultraButtonCancel.Location = new System.Drawing.Point(413, 310);
			this.ultraButtonCancel.Name = "ultraButtonCancel";
			this.ultraButtonCancel.Size = new System.Drawing.Size(85, 24);
			this.ultraButtonCancel.TabIndex = 17;
			this.ultraButtonCancel.Text = "Cancel";
			// 
			// ultraButtonOK
			// 
			this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ultraButtonOK.Enabled = false;
			this.ultraButtonOK.Location = new System.Drawing.Point(322, 310);
			this.ultraButtonOK.Name = "ultraButtonOK";
			this.ultraButtonOK.Size = new System.Drawing.Size(85, 24);
			this.ultraButtonOK.TabIndex = 16;
			this.ultraButtonOK.Text = "Connect";
			this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
			// 
			// ultraTextEditorUsername
			// 
			this.ultraTextEditorUsername.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTextEditorUsername.Location = new System.Drawing.Point(87, 105);
			this.ultraTextEditorUsername.Name = "ultraTextEditorUsername";
			this.ultraTextEditorUsername.NullText = "user@ews.example.com";
			appearance13.FontData.ItalicAsString = "True";
			appearance13.ForeColor = System.Drawing.Color.Silver;
			this.ultraTextEditorUsername.NullTextAppearance = appearance13;
			this.ultraTextEditorUsername.Size = new System.Drawing.Size(385, 21);
			this.ultraTextEditorUsername.TabIndex = 1;
			this.ultraTextEditorUsername.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorUsername.Visible = false;
			this.ultraTextEditorUsername.ValueChanged += new System.EventHandler(this.ultraTextEditorUsername_ValueChanged);
			// 
			// ultraTextEditorPassword
			// 
			this.ultraTextEditorPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTextEditorPassword.Location = new System.Drawing.Point(87, 133);
			this.ultraTextEditorPassword.Name = "ultraTextEditorPassword";
			this.ultraTextEditorPassword.PasswordChar = '●';
			this.ultraTextEditorPassword.Size = new System.Drawing.Size(385, 21);
			this.ultraTextEditorPassword.TabIndex = 3;
			this.ultraTextEditorPassword.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorPassword.Visible = false;
			this.ultraTextEditorPassword.ValueChanged += new System.EventHandler(this.ultraTextEditorPassword_ValueChanged);
			// 
			// ultraLabelDomain
			// 
			appearance14.BackColor = System.Drawing.Color.Transparent;
			appearance14.TextVAlignAsString = "Middle";
			this.ultraLabelDomain.Appearance = appearance14;
			this.ultraLabelDomain.AutoSize = true;
			this.ultraLabelDomain.Location = new System.Drawing.Point(3, 161);
			this.ultraLabelDomain.Name = "ultraLabelDomain";
			this.ultraLabelDomain.Padding = new System.Drawing.Size(0, 4);
			this.ultraLabelDomain.Size = new System.Drawing.Size(78, 22);
			this.ultraLabelDomain.TabIndex = 4;
			this.ultraLabelDomain.Text = "Domain name:";
			this.ultraLabelDomain.Visible = false;
			// 
			// ultraLabelPassword
			// 
			appearance15.BackColor = System.Drawing.Color.Transparent;
			appearance15.TextVAlignAsString = "Middle";
			this.ultraLabelPassword.Appearance = appearance15;
			this.ultraLabelPassword.AutoSize = true;
			this.ultraLabelPassword.Location = new System.Drawing.Point(3, 133);
			this.ultraLabelPassword.Name = "ultraLabelPassword";
			this.ultraLabelPassword.Padding = new System.Drawing.Size(0, 4);
			this.ultraLabelPassword.Size = new System.Drawing.Size(57, 22);
			this.ultraLabelPassword.TabIndex = 2;
			this.ultraLabelPassword.Text = "&Password:";
			this.ultraLabelPassword.Visible = false;
			// 
			// ultraTextEditorDomain
			// 
			this.ultraTextEditorDomain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTextEditorDomain.Location = new System.Drawing.Point(87, 161);
			this.ultraTextEditorDomain.Name = "ultraTextEditorDomain";
			this.ultraTextEditorDomain.NullText = "ews.example.com (this can usually be left blank)";
			appearance17.FontData.ItalicAsString = "True";
			appearance17.ForeColor = System.Drawing.Color.Silver;
			this.ultraTextEditorDomain.NullTextAppearance = appearance17;
			this.ultraTextEditorDomain.Size = new System.Drawing.Size(385, 21);
			this.ultraTextEditorDomain.TabIndex = 5;
			this.ultraTextEditorDomain.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorDomain.Visible = false;
			// 
			// ultraLabelUserName
			// 
			appearance11.BackColor = System.Drawing.Color.Transparent;
			appearance11.TextVAlignAsString = "Middle";
			this.ultraLabelUserName.Appearance = appearance11;
			this.ultraLabelUserName.AutoSize = true;
			this.ultraLabelUserName.Location = new System.Drawing.Point(3, 105);
			this.ultraLabelUserName.Name = "ultraLabelUserName";
			this.ultraLabelUserName.Padding = new System.Drawing.Size(0, 4);
			this.ultraLabelUserName.Size = new System.Drawing.Size(63, 22);
			this.ultraLabelUserName.TabIndex = 0;
			this.ultraLabelUserName.Text = "&User name:";
			this.ultraLabelUserName.Visible = false;
			// 
			// ultraCheckEditorUseDefaultCredentials
			// 
			appearance1.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorUseDefaultCredentials.Appearance = appearance1;
			this.ultraCheckEditorUseDefaultCredentials.AutoSize = true;
			this.ultraCheckEditorUseDefaultCredentials.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorUseDefaultCredentials.BackColorInternal = System.Drawing.Color.Transparent;
			this.ultraCheckEditorUseDefaultCredentials.Checked = true;
			this.ultraCheckEditorUseDefaultCredentials.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ultraCheckEditorUseDefaultCredentials.Location = new System.Drawing.Point(87, 31);
			this.ultraCheckEditorUseDefaultCredentials.Name = "ultraCheckEditorUseDefaultCredentials";
			this.ultraCheckEditorUseDefaultCredentials.Size = new System.Drawing.Size(163, 17);
			this.ultraCheckEditorUseDefaultCredentials.TabIndex = 13;
			this.ultraCheckEditorUseDefaultCredentials.Text = "Use default login credentials";
			this.ultraCheckEditorUseDefaultCredentials.CheckStateChanged += new System.EventHandler(this.ultraCheckEditorUseDefaultCredentials_CheckedChanged);
			// 
			// ultraLabelMailboxName
			// 
			appearance12.BackColor = System.Drawing.Color.Transparent;
			appearance12.TextVAlignAsString = "Middle";
			this.ultraLabelMailboxName.Appearance = appearance12;
			this.ultraLabelMailboxName.AutoSize = true;
			this.ultraLabelMailboxName.Location = new System.Drawing.Point(3, 3);
			this.ultraLabelMailboxName.Name = "ultraLabelMailboxName";
			this.ultraLabelMailboxName.Padding = new System.Drawing.Size(0, 4);
			this.ultraLabelMailboxName.Size = new System.Drawing.Size(78, 22);
			this.ultraLabelMailboxName.TabIndex = 10;
			this.ultraLabelMailboxName.Text = "Mailbox name:";
			// 
			// ultraTextEditorMailbox
			// 
			this.ultraTextEditorMailbox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTextEditorMailbox.Location = new System.Drawing.Point(87, 3);
			this.ultraTextEditorMailbox.Name = "ultraTextEditorMailbox";
			this.ultraTextEditorMailbox.NullText = "user@ews.example.com";
			appearance2.FontData.ItalicAsString = "True";
			appearance2.ForeColor = System.Drawing.Color.Silver;
			this.ultraTextEditorMailbox.NullTextAppearance = appearance2;
			this.ultraTextEditorMailbox.Size = new System.Drawing.Size(385, 21);
			this.ultraTextEditorMailbox.TabIndex = 11;
			this.ultraTextEditorMailbox.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorMailbox.ValueChanged += new System.EventHandler(this.ultraTextEditorMailbox_ValueChanged);
			this.ultraTextEditorMailbox.Validated += new System.EventHandler(this.ultraTextEditorMailbox_Validated);
			// 
			// ultraLabelURL
			// 
			appearance18.BackColor = System.Drawing.Color.Transparent;
			appearance18.TextVAlignAsString = "Middle";
			this.ultraLabelURL.Appearance = appearance18;
			this.ultraLabelURL.AutoSize = true;
			this.ultraLabelURL.Location = new System.Drawing.Point(3, 77);
			this.ultraLabelURL.Name = "ultraLabelURL";
			this.ultraLabelURL.Padding = new System.Drawing.Size(0, 4);
			this.ultraLabelURL.Size = new System.Drawing.Size(66, 22);
			this.ultraLabelURL.TabIndex = 12;
			this.ultraLabelURL.Text = "Server URL:";
			this.ultraLabelURL.Visible = false;
			// 
			// ultraTextEditorURL
			// 
			this.ultraTextEditorURL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ultraTextEditorURL.Location = new System.Drawing.Point(87, 77);
			this.ultraTextEditorURL.Name = "ultraTextEditorURL";
			this.ultraTextEditorURL.NullText = "https://ews.example.com/ews/exchange.asmx";
			appearance19.FontData.ItalicAsString = "True";
			appearance19.ForeColor = System.Drawing.Color.Silver;
			this.ultraTextEditorURL.NullTextAppearance = appearance19;
			this.ultraTextEditorURL.Size = new System.Drawing.Size(385, 21);
			this.ultraTextEditorURL.TabIndex = 14;
			this.ultraTextEditorURL.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
			this.ultraTextEditorURL.Visible = false;
			this.ultraTextEditorURL.ValueChanged += new System.EventHandler(this.ultraTextEditorURL_ValueChanged);
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel.AutoSize = true;
			this.tableLayoutPanel.ColumnCount = 2;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.ultraLabelUserName, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorUsername, 1, 4);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorDomain, 1, 6);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelPassword, 0, 5);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelMailboxName, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.ultraCheckEditorUseDefaultCredentials, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorMailbox, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorPassword, 1, 5);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelDomain, 0, 6);
			this.tableLayoutPanel.Controls.Add(this.ultraTextEditorURL, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.ultraLabelURL, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.ultraCheckEditorAutodiscover, 1, 2);
			this.tableLayoutPanel.Location = new System.Drawing.Point(23, 82);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 7;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(475, 186);
			this.tableLayoutPanel.TabIndex = 18;
			// 
			// ultraCheckEditorAutodiscover
			// 
			appearance4.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAutodiscover.Appearance = appearance4;
			this.ultraCheckEditorAutodiscover.AutoSize = true;
			this.ultraCheckEditorAutodiscover.BackColor = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAutodiscover.BackColorInternal = System.Drawing.Color.Transparent;
			this.ultraCheckEditorAutodiscover.Checked = true;
			this.ultraCheckEditorAutodiscover.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ultraCheckEditorAutodiscover.Location = new System.Drawing.Point(87, 54);
			this.ultraCheckEditorAutodiscover.Name = "ultraCheckEditorAutodiscover";
			this.ultraCheckEditorAutodiscover.Size = new System.Drawing.Size(221, 17);
			this.ultraCheckEditorAutodiscover.TabIndex = 15;
			this.ultraCheckEditorAutodiscover.Text = "Automatically determine the server URL";
			this.ultraCheckEditorAutodiscover.CheckStateChanged += new System.EventHandler(this.ultraCheckEditorAutodiscover_CheckStateChanged);
			// 
			// FormConnect
			// 
			this.AcceptButton = this.ultraButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(510, 346);
			this.Controls.Add(this.tableLayoutPanel);
			this.Controls.Add(this.ultraButtonCancel);
			this.Controls.Add(this.ultraButtonOK);
			this.Controls.Add(this.ultraLabelWelcome);
			this.Controls.Add(this.ultraPictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormConnect";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Connect to Microsoft Exchange";
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorUsername)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorDomain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorUseDefaultCredentials)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorMailbox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorURL)).EndInit();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraCheckEditorAutodiscover)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Except for the picture box, welcome label and two buttons, these controls sit in a
		/// seven-row, two-column table. The order is mailbox, default credentials box, discovery
		/// box, URL, user name, password and domain, with labels in column 0.
		/// </summary>
		private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
		private Infragistics.Win.Misc.UltraLabel ultraLabelWelcome;
		private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
		private Infragistics.Win.Misc.UltraButton ultraButtonOK;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorUsername;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorPassword;
		private Infragistics.Win.Misc.UltraLabel ultraLabelDomain;
		private Infragistics.Win.Misc.UltraLabel ultraLabelPassword;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorDomain;
		private Infragistics.Win.Misc.UltraLabel ultraLabelUserName;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorUseDefaultCredentials;
		private Infragistics.Win.Misc.UltraLabel ultraLabelMailboxName;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorMailbox;
		private Infragistics.Win.Misc.UltraLabel ultraLabelURL;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorURL;
		private TableLayoutPanel tableLayoutPanel;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor ultraCheckEditorAutodiscover;
	}
}
