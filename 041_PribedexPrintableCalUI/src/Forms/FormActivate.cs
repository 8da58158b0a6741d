/*
 * Runs a wizard dialog that activates a license in one of three ways: online with an activation
 * key, offline from a chosen license file, or by building request text used to obtain such a file.
 * The Next and Back handlers move between four wizard pages by branching on the current tab key
 * and the checked option index. The tab-changed handler then sets which of the shared Back, Next
 * and Cancel buttons are shown. Online activation runs LicenseValidator.Activate on a worker task
 * and passes the outcome back to the UI thread through CompleteActivation, which writes the result
 * page. The offline file reader expects the same two lines, key then computer id, that the request
 * page produces.
 */
using Infragistics.Win;
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.UI.Utilities;

namespace Pribedex.PrintableCal.UI.Forms {
    public class FormActivate : Form {
        #region Private Fields

        /// <summary>
        /// Indices into ultraOptionSet's items, in the order InitializeComponent adds them: 0
        /// online, 1 select a license file, 2 request a license file.
        /// </summary>
        private const int OPTION_INDEX_ONLINE_ACTIVATION = 0;
        private const int OPTION_INDEX_REQUEST_FILE = 2;
        private const int OPTION_INDEX_SELECT_FILE = 1;
        /// <summary>
        /// Tab keys; each must equal an UltraTab.Key set in InitializeComponent, or Tabs[key]
        /// lookups and the tab switch statements will not match.
        /// </summary>
        private const string TAB_KEY_ACTIVATING = "Activating";
        private const string TAB_KEY_ACTIVATION_KEY = "ActivationKey";
        private const string TAB_KEY_REQUEST_FILE = "RequestFile";
        private const string TAB_KEY_WELCOME = "Welcome";
        private bool m_isUpdate;
        /// <summary>
        /// Passed unchanged to FormOptions when the proxy button is clicked; null hides that
        /// button.
        /// </summary>
        private ProgramSettings m_settings;
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_sourceTypes;

        #endregion Private Fields



        #region Public Constructors

        /// <summary>
        /// Proxy and Buy Update start visible only when both settings and sourceTypes are non-null,
        /// because the proxy button hands both to FormOptions.
        /// </summary>
        public FormActivate(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes) {
            m_settings = settings;
            m_sourceTypes = sourceTypes;
            InitializeComponent();
            ultraButtonProxy.Visible = (m_settings != null && m_sourceTypes != null);
            ultraButtonRenew.Visible = (m_settings != null && m_sourceTypes != null);
        }

        /// <summary>
        /// After an update was bought in the store: the order's key is filled in, ready to
        /// activate.
        /// </summary>
        public FormActivate(ProgramSettings settings, Pribedex.PrintableCal.FsprgEmbeddedStore.Model.Order order, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
            : this(settings, sourceTypes) {
            m_isUpdate = true;
            // A null order leaves the key box empty, so the key-changed handler keeps Next
            // disabled until the user types a key.
            if (order != null) {
                ultraTextEditorActivationKey.Text = order.LicenseKey;
            }
        }

        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// Switches to the result page, then activates with the typed key on a background task so
        /// the dialog stays responsive while the license server is contacted.
        /// </summary>
        private void ActivateOnline() {
            ultraButtonBack.Visible = false;
            ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATING];
            ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATING];

            ultraLabelObtainingLicense.Text = "Please wait...";
            Cursor.Current = Cursors.WaitCursor;
            // Pumps pending messages so the tab switch and the "Please wait" text are painted
            // before the background work starts.
            Application.DoEvents();

            string result = "";
            bool activated = false;

            // The key is read here on the UI thread, because the worker task must not touch the
            // text editor control.
            string activationKey = ultraTextEditorActivationKey.Text;

            // activated and result are captured locals that the task writes and the continuation
            // reads after the task ends. ContinueWith runs even if Activate throws; activated then
            // stays false and the failure text is shown. The continuation runs on a pool thread,
            // so CompleteActivation marshals itself back to the UI.
            Task.Factory.StartNew(() => activated = LicenseValidator.Instance.Activate(activationKey, out result))
                .ContinueWith((continuation) => CompleteActivation(activated, activationKey, result));
        }

        /// <summary>
        /// Task continuation after LicenseValidator.Instance.Activate(activationKey, out result) 
        /// </summary>
        /// <param name="activated">Was it activated successfully?</param>
        /// <param name="activationKey">User provided key</param>
        /// <param name="result">Output from activation</param>
        private void CompleteActivation(bool activated, string activationKey, string result) {
            //must use invoke to do UI marshalling
            if (this.InvokeRequired) {
                // Posts this same method to the UI thread with the same three arguments and
                // returns at once. The posted call sees InvokeRequired as false and takes the else
                // branch.
                this.BeginInvoke(new CompleteActivationDelegate(CompleteActivation), activated, activationKey, result);
            }
            else { //UI marshalling complete, on UI thread
                // The marquee is hidden on every outcome. Buy Update is hidden first and is shown
                // again only for the version-mismatch case below.
                progressBar.Visible = false;
                ultraButtonRenew.Visible = false;

                // On failure, the text returned by Activate is shown between the fixed lines.
                if (!activated) {
                    ultraLabelObtainingLicense.Text = "An error occurred while attempting to activate the license:\n" + result + "\n\nPlease contact sales@vendor.example for support.";
                }
                else {

                    // Activation can succeed while the license covers an older major version. The
                    // message then quotes the licensed version with ".x", for example "4.x", and
                    // offers Buy Update.
                    if (!LicenseValidator.Instance.IsVersionValid) {
                        ultraLabelObtainingLicense.Text = "PrintableCal " + LicenseValidator.Instance.InstalledLicenseType + " " + VersionInfo.CurrentVersion +
                            " could not be activated because your license is for version " + LicenseValidator.Instance.LicensedVersion + ".x\n\n" +
                            "Click the \"Buy Update\" button below to purchase the latest version for 50% off.";
                        ultraButtonRenew.Visible = true;
                    }
                    else {
                        ultraButtonRenew.Visible = false;
                        // A successful key can also be an evaluation key, in which case the trial
                        // is extended and the remaining day count is shown.
                        if (LicenseValidator.Instance.IsEvaluation) {
                            ultraLabelObtainingLicense.Text = "Your trial period has been extended for another " + LicenseValidator.Instance.EvaluationRemainingDays + " days.";

                            Microsoft.Win32.RegistryKey rkCu = null;
                            Microsoft.Win32.RegistryKey rkPc1 = null;
                            Microsoft.Win32.RegistryKey rkPc2 = null;
                            // HKCU\Software is opened writable. PribeDex\PrintableCal is created
                            // when either level is missing, and CreateSubKey also opens a key that
                            // already exists.
                            rkCu = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

                            // A null result means the vendor subkey does not exist yet; the else
                            // branch creates it along with its child.
                            rkPc1 = rkCu.OpenSubKey("PribeDex", true);
                            if (rkPc1 != null) {
                                rkPc2 = rkPc1.OpenSubKey("PrintableCal", true);
                            }
                            else {
                                rkPc1 = rkCu.CreateSubKey("PribeDex");
                                rkPc2 = rkPc1.CreateSubKey("PrintableCal");
                            }
                            // This covers the case where PribeDex exists but PrintableCal does
                            // not.
                            if (rkPc2 == null) {
                                rkPc2 = rkPc1.CreateSubKey("PrintableCal");
                            }

                            // RegistryKey.SetValue stores a bool as a string value using its
                            // ToString form, so Data2 holds "False".
                            rkPc2.SetValue("Data2", false);
                        }
                        else {
                            ultraLabelObtainingLicense.Text = LicenseValidator.Instance.LicenseType.GetDescription() + " has been successfully activated.";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the instruction text for the key page. A valid non-evaluation license gets the
        /// "already activated, enter your upgrade key" wording, and every other case gets the plain
        /// prompt.
        /// </summary>
        private void FormActivate_Load(object sender, EventArgs e) {

            try {
                if (LicenseValidator.Instance.IsValid && !LicenseValidator.Instance.IsEvaluation) {
                    ultraLabelInstructionsOnlineActivation.Text = LicenseValidator.Instance.LicenseType.GetDescription() + " has already been activated. If you purchased an upgrade, please type or paste your new activation key below.";
                }
                else {
                    ultraLabelInstructionsOnlineActivation.Text = "Please type or paste your activation key below.";
                }

            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }


        /// <summary>
        /// Lets the user pick a .lic file and applies it offline. Cancelling the dialog returns
        /// before any page change, so the wizard stays on the welcome page.
        /// </summary>
        private void SelectLicenseFile() {
            using (OpenFileDialog fileDialog = new OpenFileDialog()) {
                fileDialog.CheckFileExists = true;
                fileDialog.DefaultExt = "lic";
                fileDialog.Filter = "License File (*.lic)|*.lic";
                fileDialog.Multiselect = false;
                fileDialog.Title = "Select a License File";

                if (fileDialog.ShowDialog() != DialogResult.OK) {
                    return;
                }

                // The tab change fires ultraTabControl_SelectedTabChanged, which hides Back and
                // Next and relabels Cancel as Close.
                ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATING];
                ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATING];

                ultraLabelObtainingLicense.Text = "Processing license file...";
                ultraButtonBack.Visible = false;
                // Lets the "Processing" text paint before the file is read, since the work below
                // runs on the UI thread.
                Application.DoEvents();

                try {
                    string activationKey = "";
                    string computerId = "";
                    progressBar.Visible = false;
                    ultraButtonRenew.Visible = false;

                    using (StreamReader sr = new StreamReader(fileDialog.FileName)) {
                        // Line one is the activation key and line two the computer id, matching
                        // the request text built in ultraButtonNext_Click. A file with fewer lines
                        // gives null for the missing values.
                        activationKey = sr.ReadLine();
                        computerId = sr.ReadLine();

                        sr.Close();
                    }

                    string result = "";

                    // Success needs both a true return from ActiveOffline and a license that then
                    // reports valid; otherwise the text returned in result is shown.
                    if (LicenseValidator.Instance.ActiveOffline(activationKey, computerId, out result) && LicenseValidator.Instance.IsValid) {
                        ultraLabelObtainingLicense.Text = LicenseValidator.Instance.LicenseType.GetDescription() + " has been successfully activated.";
                    }
                    else {
                        ultraLabelObtainingLicense.Text = "An error occurred while processing the selected license file.\n" + result + "\n\nPlease contact sales@vendor.example for support.";
                    }

                    return;
                }
                catch (Exception err) {
                    // Back is shown again only on an exception. With the select-file option still
                    // checked, Back then returns to the welcome page.
                    ultraButtonBack.Visible = true;
                    ultraLabelObtainingLicense.Text = "An error occurred while processing the selected license file:\n" + err.Message + "\n\nPlease contact sales@vendor.example for support.";
                }
            }
        }
        #endregion Private Methods

        #region Private Event Handlers

        /// <summary>
        /// Steps back one page. The marquee is made visible again because the result paths hide it,
        /// and a later attempt should start with it showing.
        /// </summary>
        private void ultraButtonBack_Click(object sender, EventArgs e) {
            try {
                progressBar.Visible = true;

                switch (ultraTabControl.SelectedTab.Key) {
                    case TAB_KEY_ACTIVATION_KEY:
                        {
                            ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                            ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                        }
                        break;
                    case TAB_KEY_REQUEST_FILE:
                        {
                            ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                            ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                        }
                        break;
                    // From the result page, the target depends on how the user got there. Online
                    // returns to the key page and select-file returns to welcome; any other option
                    // leaves the page unchanged.
                    case TAB_KEY_ACTIVATING:
                        {
                            switch (ultraOptionSet.CheckedIndex) {
                                case OPTION_INDEX_ONLINE_ACTIVATION:
                                    {
                                        ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                        ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                    }
                                    break;
                                case OPTION_INDEX_SELECT_FILE:
                                    {
                                        ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                                        ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_WELCOME];
                                    }

                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Copies the two-line request text, key then computer id, so it can be sent to obtain a
        /// license file.
        /// </summary>
        private void ultraButtonCopyRequest_Click(object sender, EventArgs e) {
            try {
                Clipboard.SetText(ultraTextEditorLicenseRequest.Text);
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Advances the wizard according to the current page and the checked option. The key page
        /// is shared by the online and request-file paths, and the option set decides what its Next
        /// does.
        /// </summary>
        private void ultraButtonNext_Click(object sender, EventArgs e) {
            try {
                switch (ultraTabControl.SelectedTab.Key) {
                    case TAB_KEY_WELCOME:
                        switch (ultraOptionSet.CheckedIndex) {
                            case OPTION_INDEX_ONLINE_ACTIVATION:
                                {
                                    ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                    ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                    this.ultraLabelProxy.Visible = true;
                                    this.ultraButtonProxy.Visible = true;
                                }
                                break;
                            // The request-file path also collects the key but needs no network
                            // access, so the proxy hint and button are hidden.
                            case OPTION_INDEX_REQUEST_FILE:
                                {
                                    ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                    ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_ACTIVATION_KEY];
                                    this.ultraLabelProxy.Visible = false;
                                    this.ultraButtonProxy.Visible = false;
                                }
                                break;
                            // The select-file path skips the key page entirely and opens the file
                            // dialog straight from the welcome page.
                            case OPTION_INDEX_SELECT_FILE:
                                {
                                    SelectLicenseFile();
                                }
                                break;
                        }
                        break;
                    case TAB_KEY_ACTIVATION_KEY:
                        switch (ultraOptionSet.CheckedIndex) {
                            case OPTION_INDEX_ONLINE_ACTIVATION:
                                {
                                    ActivateOnline();
                                }
                                break;
                            case OPTION_INDEX_REQUEST_FILE: //request file
                                {
                                    // Builds the request text. For example, key "AB12-CD34"
                                    // becomes "AB12CD34", followed by CRLF and the machine's
                                    // computer id.
                                    ultraTextEditorLicenseRequest.Text = ultraTextEditorActivationKey.Text.Replace("-", "") + "\r\n" + LicenseValidator.Instance.ComputerId;
                                    ultraTabControl.SelectedTab = ultraTabControl.Tabs[TAB_KEY_REQUEST_FILE];
                                    ultraTabControl.ActiveTab = ultraTabControl.Tabs[TAB_KEY_REQUEST_FILE];
                                }
                                break;
                        }
                        break;

                    // The request and result pages have no forward step; Next is disabled or
                    // hidden there.
                    default:
                        break;
                }
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonProxy_Click(object sender, EventArgs e) {
            try {
                // Opens the options dialog modally with the same settings and source types given
                // to this form, and disposes it after it closes.
                using (FormOptions frm = new FormOptions(m_settings, m_sourceTypes)) {
                    frm.ShowDialog();
                }

            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonRenew_Click(object sender, EventArgs e) {
            try {
                RenewHelper.ShowRenewalPage();
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Runs on every edit of the key box. Next is enabled only for a non-empty key that differs
        /// from the one already activated.
        /// </summary>
        private void ultraMaskedEditActivationKey_TextChanged(object sender, EventArgs e) {
            try {
                if (ultraTextEditorActivationKey.Text.Length == 0) {
                    // Disable "Next" button if there is no text in the activation key.
                    ultraFormattedLinkLabelHelp.Value = "If you haven't received an activation key, check your junk email folder or contact <a href=\"mailto:sales@vendor.example?Subject=Activation%20Key\">sales@vendor.example</a>.";
                    this.ultraFormattedLinkLabelHelp.Visible = true;
                    ultraButtonNext.Enabled = false;
                }
                else {
                    ultraButtonNext.Enabled = true;
                    ultraFormattedLinkLabelHelp.Visible = false;

                    // The keys are compared without dashes and case. For example, "abcd-1234"
                    // typed against an active key "ABCD1234" counts as a match and blocks Next.
                    if (LicenseValidator.Instance.IsValid) {
                        string activeKey = LicenseValidator.Instance.ActivationKey.Replace("-", "").ToLower();
                        string inputKey = ultraTextEditorActivationKey.Text.Replace("-", "").ToLower();

                        if (activeKey == inputKey) {
                            // Disable "Next" button if the key has already been activated.
                            ultraFormattedLinkLabelHelp.Value = "Your license has already been activated using the specified key. If you've upgraded, please enter your new key.";
                            this.ultraFormattedLinkLabelHelp.Visible = true;
                            ultraButtonNext.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Sets the shared buttons for the page just shown. Cancel keeps DialogResult.Cancel on
        /// every page and only changes its label to Close on the request and result pages.
        /// </summary>
        private void ultraTabControl_SelectedTabChanged(object sender, Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventArgs e) {
            try {
                switch (e.Tab.Key) {
                    case TAB_KEY_WELCOME:
                        ultraButtonBack.Visible = false;
                        ultraButtonNext.Visible = true;
                        ultraButtonNext.Enabled = true;
                        ultraButtonCancel.Text = "Cancel";
                        break;
                    // Next is disabled here because the request page is a final step; the user
                    // copies the text and closes.
                    case TAB_KEY_REQUEST_FILE:
                        ultraButtonBack.Visible = true;
                        ultraButtonNext.Visible = true;
                        ultraButtonNext.Enabled = false;
                        ultraButtonCancel.Text = "Close";
                        break;
                    case TAB_KEY_ACTIVATION_KEY:
                        ultraButtonBack.Visible = true;
                        ultraButtonNext.Visible = true;
                        ultraButtonNext.Enabled = true;
                        ultraButtonCancel.Text = "Cancel";
                        break;
                    // On the result page Back and Next are hidden, and Next's enabled state is
                    // left as it was.
                    case TAB_KEY_ACTIVATING:
                        ultraButtonBack.Visible = false;
                        ultraButtonNext.Visible = false;
                        ultraButtonCancel.Text = "Close";
                        break;
                }
            }
            catch (Exception ex) {
                FormError.ShowError(ex);
            }
        }

        #endregion Private Event Handlers

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Infragistics.Win.Misc.UltraLabel ultraLabelActivationKey;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabelHelp;
        private Infragistics.Win.Misc.UltraLabel ultraLabelInstructionsOnlineActivation;
        private Infragistics.Win.Misc.UltraButton ultraButtonCancel;
        private Infragistics.Win.Misc.UltraButton ultraButtonNext;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControl;
        /// <summary>
        /// Hosts Back, Next and Cancel, which ultraTabControl shares across all four pages.
        /// </summary>
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.Misc.UltraButton ultraButtonBack;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl2;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl4;
        /// <summary>
        /// The checked index drives the Next and Back branching and must follow the OPTION_INDEX
        /// constants.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraOptionSet ultraOptionSet;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControl5;
        private Infragistics.Win.Misc.UltraLabel ultraLabelOfflineTip;
        private Infragistics.Win.Misc.UltraButton ultraButtonCopyRequest;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel ultraFormattedLinkLabel1;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorLicenseRequest;
        private Infragistics.Win.Misc.UltraLabel ultraLabelObtainingLicense;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditorActivationKey;
        private Infragistics.Win.Misc.UltraButton ultraButtonProxy;
        private Infragistics.Win.Misc.UltraLabel ultraLabelProxy;
        /// <summary>
        /// Marquee-style bar shown while online activation runs; CompleteActivation and
        /// SelectLicenseFile hide it once a result is known.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Buy Update button on the result page. It opens the renewal page and is shown after an
        /// activation whose licensed version does not match the installed one.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton ultraButtonRenew;

        /// <summary>
        /// Disposes the designer container of components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The option items are added in the order that sets indices 0 to 2,
        /// and the four tabs get the keys used by the TAB_KEY constants. The tab control uses the
        /// Wizard style, so pages change only through code, not through visible tab headers.
        /// </summary>
        private void InitializeComponent() {
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormActivate));
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab2 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab3 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab4 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            this.ultraTabPageControl1 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraOptionSet = new Infragistics.Win.UltraWinEditors.UltraOptionSet();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraButtonBack = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonNext = new Infragistics.Win.Misc.UltraButton();
            this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
            this.ultraTabPageControl2 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraButtonProxy = new Infragistics.Win.Misc.UltraButton();
            this.ultraLabelProxy = new Infragistics.Win.Misc.UltraLabel();
            this.ultraTextEditorActivationKey = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraFormattedLinkLabelHelp = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.ultraLabelActivationKey = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabelInstructionsOnlineActivation = new Infragistics.Win.Misc.UltraLabel();
            this.ultraTabPageControl4 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraLabelOfflineTip = new Infragistics.Win.Misc.UltraLabel();
            this.ultraButtonCopyRequest = new Infragistics.Win.Misc.UltraButton();
            this.ultraFormattedLinkLabel1 = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
            this.ultraTextEditorLicenseRequest = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraTabPageControl5 = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraLabelObtainingLicense = new Infragistics.Win.Misc.UltraLabel();
            this.ultraTabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.ultraButtonRenew = new Infragistics.Win.Misc.UltraButton();
            this.ultraTabPageControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSet)).BeginInit();
            this.ultraTabPageControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorActivationKey)).BeginInit();
            this.ultraTabPageControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorLicenseRequest)).BeginInit();
            this.ultraTabPageControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).BeginInit();
            this.ultraTabControl.SuspendLayout();
            this.ultraTabSharedControlsPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControl1
            // 
            this.ultraTabPageControl1.Controls.Add(this.ultraOptionSet);
            this.ultraTabPageControl1.Controls.Add(this.ultraLabel1);
            this.ultraTabPageControl1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl1.Name = "ultraTabPageControl1";
            this.ultraTabPageControl1.Size = new System.Drawing.Size(382, 225);
            // 
            // ultraOptionSet
            // 
            this.ultraOptionSet.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraOptionSet.CheckedIndex = 0;
            valueListItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            valueListItem1.DataValue = "Activate online by using an activation key (recommended)";
            valueListItem1.DisplayText = "";
            valueListItem2.DataValue = "Activate offline by using a license file";
            valueListItem3.DataValue = "Request a license file for offline activation";
            this.ultraOptionSet.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this.ultraOptionSet.ItemSpacingVertical = 8;
            this.ultraOptionSet.Location = new System.Drawing.Point(28, 50);
            this.ultraOptionSet.Name = "ultraOptionSet";
            this.ultraOptionSet.Size = new System.Drawing.Size(498, 89);
            this.ultraOptionSet.TabIndex = 1;
            this.ultraOptionSet.Text = "Activate online by using an activation key (recommended)";
            // 
            // ultraLabel1
            // 
            appearance1.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabel1.Appearance = appearance1;
            this.ultraLabel1.AutoSize = true;
            this.ultraLabel1.Location = new System.Drawing.Point(12, 22);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(266, 14);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.Text = "Please select how you'd like to activate your license:";
            // 
            // ultraButtonBack
            // 
            this.ultraButtonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonBack.Location = new System.Drawing.Point(259, 255);
            this.ultraButtonBack.Name = "ultraButtonBack";
            this.ultraButtonBack.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonBack.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonBack.TabIndex = 2;
            this.ultraButtonBack.Text = "< Back";
            this.ultraButtonBack.Visible = false;
            this.ultraButtonBack.Click += new System.EventHandler(this.ultraButtonBack_Click);
            // 
            // ultraButtonNext
            // 
            this.ultraButtonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonNext.Location = new System.Drawing.Point(350, 255);
            this.ultraButtonNext.Name = "ultraButtonNext";
            this.ultraButtonNext.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonNext.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonNext.TabIndex = 3;
            this.ultraButtonNext.Text = "Next >";
            this.ultraButtonNext.Click += new System.EventHandler(this.ultraButtonNext_Click);
            // 
            // ultraButtonCancel
            // 
            this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ultraButtonCancel.Location = new System.Drawing.Point(441, 255);
            this.ultraButtonCancel.Name = "ultraButtonCancel";
            this.ultraButtonCancel.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonCancel.TabIndex = 4;
            this.ultraButtonCancel.Text = "Cancel";
            // 
            // ultraTabPageControl2
            // 
            this.ultraTabPageControl2.Controls.Add(this.ultraButtonProxy);
            this.ultraTabPageControl2.Controls.Add(this.ultraLabelProxy);
            this.ultraTabPageControl2.Controls.Add(this.ultraTextEditorActivationKey);
            this.ultraTabPageControl2.Controls.Add(this.ultraFormattedLinkLabelHelp);
            this.ultraTabPageControl2.Controls.Add(this.ultraLabelActivationKey);
            this.ultraTabPageControl2.Controls.Add(this.ultraLabelInstructionsOnlineActivation);
            this.ultraTabPageControl2.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl2.Name = "ultraTabPageControl2";
            this.ultraTabPageControl2.Size = new System.Drawing.Size(382, 225);
            // 
            // ultraButtonProxy
            // 
            this.ultraButtonProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.Image = global::Pribedex.PrintableCal.UI.Properties.Resources.settings_green;
            this.ultraButtonProxy.Appearance = appearance2;
            this.ultraButtonProxy.Location = new System.Drawing.Point(-144, 186);
            this.ultraButtonProxy.Name = "ultraButtonProxy";
            this.ultraButtonProxy.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonProxy.Size = new System.Drawing.Size(127, 27);
            this.ultraButtonProxy.TabIndex = 7;
            this.ultraButtonProxy.Text = "Proxy Settings";
            this.ultraButtonProxy.Visible = false;
            this.ultraButtonProxy.Click += new System.EventHandler(this.ultraButtonProxy_Click);
            // 
            // ultraLabelProxy
            // 
            this.ultraLabelProxy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance3.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelProxy.Appearance = appearance3;
            this.ultraLabelProxy.Location = new System.Drawing.Point(12, 218);
            this.ultraLabelProxy.Name = "ultraLabelProxy";
            this.ultraLabelProxy.Size = new System.Drawing.Size(358, 31);
            this.ultraLabelProxy.TabIndex = 6;
            this.ultraLabelProxy.Text = "If you use a proxy server, please ensure the proxy settings have been configured before clicking the Next button.";
            // 
            // ultraTextEditorActivationKey
            // 
            this.ultraTextEditorActivationKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraTextEditorActivationKey.Location = new System.Drawing.Point(95, 69);
            this.ultraTextEditorActivationKey.Name = "ultraTextEditorActivationKey";
            this.ultraTextEditorActivationKey.Size = new System.Drawing.Size(275, 21);
            this.ultraTextEditorActivationKey.TabIndex = 5;
            this.ultraTextEditorActivationKey.TextChanged += new System.EventHandler(this.ultraMaskedEditActivationKey_TextChanged);
            // 
            // ultraFormattedLinkLabelHelp
            // 
            this.ultraFormattedLinkLabelHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance4.BackColor = System.Drawing.Color.Transparent;
            this.ultraFormattedLinkLabelHelp.Appearance = appearance4;
            this.ultraFormattedLinkLabelHelp.Location = new System.Drawing.Point(95, 27);
            this.ultraFormattedLinkLabelHelp.Name = "ultraFormattedLinkLabelHelp";
            this.ultraFormattedLinkLabelHelp.Size = new System.Drawing.Size(275, 32);
            this.ultraFormattedLinkLabelHelp.TabIndex = 3;
            this.ultraFormattedLinkLabelHelp.TabStop = true;
            this.ultraFormattedLinkLabelHelp.Value = "If you haven't received an activation key, check your junk email folder or contact <a href=\"mailto:sales@vendor.example?Subject=Activation%20Key\">sales@vendor.example</a>.";
            // 
            // ultraLabelActivationKey
            // 
            appearance5.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelActivationKey.Appearance = appearance5;
            this.ultraLabelActivationKey.AutoSize = true;
            this.ultraLabelActivationKey.Location = new System.Drawing.Point(12, 73);
            this.ultraLabelActivationKey.Name = "ultraLabelActivationKey";
            this.ultraLabelActivationKey.Size = new System.Drawing.Size(77, 14);
            this.ultraLabelActivationKey.TabIndex = 1;
            this.ultraLabelActivationKey.Text = "Activation key:";
            // 
            // ultraLabelInstructionsOnlineActivation
            // 
            this.ultraLabelInstructionsOnlineActivation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance6.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelInstructionsOnlineActivation.Appearance = appearance6;
            this.ultraLabelInstructionsOnlineActivation.Location = new System.Drawing.Point(12, 20);
            this.ultraLabelInstructionsOnlineActivation.Name = "ultraLabelInstructionsOnlineActivation";
            this.ultraLabelInstructionsOnlineActivation.Size = new System.Drawing.Size(358, 36);
            this.ultraLabelInstructionsOnlineActivation.TabIndex = 0;
            this.ultraLabelInstructionsOnlineActivation.Text = "PrintableCal Basic has already been activated. If you purchased an upgrade, please type or paste your new activation key below. ";
            // 
            // ultraTabPageControl4
            // 
            this.ultraTabPageControl4.Controls.Add(this.ultraLabelOfflineTip);
            this.ultraTabPageControl4.Controls.Add(this.ultraButtonCopyRequest);
            this.ultraTabPageControl4.Controls.Add(this.ultraFormattedLinkLabel1);
            this.ultraTabPageControl4.Controls.Add(this.ultraTextEditorLicenseRequest);
            this.ultraTabPageControl4.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControl4.Name = "ultraTabPageControl4";
            this.ultraTabPageControl4.Size = new System.Drawing.Size(538, 294);
            // 
            // ultraLabelOfflineTip
            // 
            this.ultraLabelOfflineTip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraLabelOfflineTip.Location = new System.Drawing.Point(12, 207);
            this.ultraLabelOfflineTip.Name = "ultraLabelOfflineTip";
            this.ultraLabelOfflineTip.Size = new System.Drawing.Size(514, 34);
            this.ultraLabelOfflineTip.TabIndex = 3;
            this.ultraLabelOfflineTip.Text = "If you have an internet connection, press the Back button and select the option to activate your license over the internet.";
            // 
            // ultraButtonCopyRequest
            // 
            this.ultraButtonCopyRequest.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ultraButtonCopyRequest.Location = new System.Drawing.Point(206, 166);
            this.ultraButtonCopyRequest.Name = "ultraButtonCopyRequest";
            this.ultraButtonCopyRequest.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonCopyRequest.Size = new System.Drawing.Size(126, 27);
            this.ultraButtonCopyRequest.TabIndex = 2;
            this.ultraButtonCopyRequest.Text = "Copy to Clipboard";
            this.ultraButtonCopyRequest.Click += new System.EventHandler(this.ultraButtonCopyRequest_Click);
            // 
            // ultraFormattedLinkLabel1
            // 
            this.ultraFormattedLinkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance7.BackColor = System.Drawing.Color.Transparent;
            this.ultraFormattedLinkLabel1.Appearance = appearance7;
            this.ultraFormattedLinkLabel1.Location = new System.Drawing.Point(12, 20);
            this.ultraFormattedLinkLabel1.Name = "ultraFormattedLinkLabel1";
            this.ultraFormattedLinkLabel1.Size = new System.Drawing.Size(514, 43);
            this.ultraFormattedLinkLabel1.TabIndex = 0;
            this.ultraFormattedLinkLabel1.TabStop = true;
            this.ultraFormattedLinkLabel1.Value = resources.GetString("ultraFormattedLinkLabel1.Value");
            // 
            // ultraTextEditorLicenseRequest
            // 
            this.ultraTextEditorLicenseRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraTextEditorLicenseRequest.Location = new System.Drawing.Point(12, 69);
            this.ultraTextEditorLicenseRequest.Multiline = true;
            this.ultraTextEditorLicenseRequest.Name = "ultraTextEditorLicenseRequest";
            this.ultraTextEditorLicenseRequest.ReadOnly = true;
            this.ultraTextEditorLicenseRequest.Size = new System.Drawing.Size(514, 95);
            this.ultraTextEditorLicenseRequest.TabIndex = 1;
            // 
            // ultraTabPageControl5
            // 
            this.ultraTabPageControl5.Controls.Add(this.progressBar);
            this.ultraTabPageControl5.Controls.Add(this.ultraLabelObtainingLicense);
            this.ultraTabPageControl5.Controls.Add(this.ultraButtonRenew);
            this.ultraTabPageControl5.Controls.Add(this.ultraButtonCancel);
            this.ultraTabPageControl5.Controls.Add(this.ultraButtonNext);
            this.ultraTabPageControl5.Controls.Add(this.ultraButtonBack);
            this.ultraTabPageControl5.Location = new System.Drawing.Point(0, 0);
            this.ultraTabPageControl5.Name = "ultraTabPageControl5";
            this.ultraTabPageControl5.Size = new System.Drawing.Size(538, 294);
            // 
            // ultraLabelObtainingLicense
            // 
            this.ultraLabelObtainingLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance8.BackColor = System.Drawing.Color.Transparent;
            this.ultraLabelObtainingLicense.Appearance = appearance8;
            this.ultraLabelObtainingLicense.Location = new System.Drawing.Point(12, 50);
            this.ultraLabelObtainingLicense.Name = "ultraLabelObtainingLicense";
            this.ultraLabelObtainingLicense.Size = new System.Drawing.Size(514, 170);
            this.ultraLabelObtainingLicense.TabIndex = 0;
            this.ultraLabelObtainingLicense.Text = "Obtaining license from server...";
            // 
            // ultraTabControl
            // 
            appearance9.BackColor = System.Drawing.Color.White;
            this.ultraTabControl.Appearance = appearance9;
            this.ultraTabControl.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl1);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl2);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl4);
            this.ultraTabControl.Controls.Add(this.ultraTabPageControl5);
            this.ultraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTabControl.Location = new System.Drawing.Point(0, 0);
            this.ultraTabControl.Name = "ultraTabControl";
            this.ultraTabControl.SharedControls.AddRange(new System.Windows.Forms.Control[] {
            this.ultraButtonCancel,
            this.ultraButtonNext,
            this.ultraButtonBack});
            this.ultraTabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.ultraTabControl.Size = new System.Drawing.Size(538, 294);
            this.ultraTabControl.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.Wizard;
            this.ultraTabControl.TabIndex = 0;
            ultraTab1.Key = "Welcome";
            ultraTab1.TabPage = this.ultraTabPageControl1;
            ultraTab1.Text = "";
            ultraTab2.Key = "ActivationKey";
            ultraTab2.TabPage = this.ultraTabPageControl2;
            ultraTab2.Text = "";
            ultraTab3.Key = "RequestFile";
            ultraTab3.TabPage = this.ultraTabPageControl4;
            ultraTab3.Text = "";
            ultraTab4.Key = "Activating";
            ultraTab4.TabPage = this.ultraTabPageControl5;
            ultraTab4.Text = "";
            this.ultraTabControl.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab1,
            ultraTab2,
            ultraTab3,
            ultraTab4});
            this.ultraTabControl.SelectedTabChanged += new Infragistics.Win.UltraWinTabControl.SelectedTabChangedEventHandler(this.ultraTabControl_SelectedTabChanged);
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Controls.Add(this.ultraButtonCancel);
            this.ultraTabSharedControlsPage1.Controls.Add(this.ultraButtonNext);
            this.ultraTabSharedControlsPage1.Controls.Add(this.ultraButtonBack);
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(538, 294);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(163)))), ((int)(((byte)(149)))));
            this.progressBar.Location = new System.Drawing.Point(12, 73);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(514, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 7;
            // 
            // ultraButtonRenew
            // 
            this.ultraButtonRenew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ultraButtonRenew.Location = new System.Drawing.Point(350, 255);
            this.ultraButtonRenew.Name = "ultraButtonRenew";
            this.ultraButtonRenew.Padding = new System.Drawing.Size(4, 0);
            this.ultraButtonRenew.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonRenew.TabIndex = 11;
            this.ultraButtonRenew.Text = "Buy Update";
            this.ultraButtonRenew.Visible = false;
            this.ultraButtonRenew.Click += new System.EventHandler(this.ultraButtonRenew_Click);
            // 
            // FormActivate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(538, 294);
            this.Controls.Add(this.ultraTabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormActivate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Activate License";
            this.Load += new System.EventHandler(this.FormActivate_Load);
            this.ultraTabPageControl1.ResumeLayout(false);
            this.ultraTabPageControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraOptionSet)).EndInit();
            this.ultraTabPageControl2.ResumeLayout(false);
            this.ultraTabPageControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorActivationKey)).EndInit();
            this.ultraTabPageControl4.ResumeLayout(false);
            this.ultraTabPageControl4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextEditorLicenseRequest)).EndInit();
            this.ultraTabPageControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControl)).EndInit();
            this.ultraTabControl.ResumeLayout(false);
            this.ultraTabSharedControlsPage1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Its signature matches CompleteActivation so that BeginInvoke can repost that method with
        /// the same three arguments.
        /// </summary>
        public delegate void CompleteActivationDelegate(bool activated, string activationKey, string result);

    }
}
