/*
 * Shows an embedded browser page that offers a purchase or a tier upgrade, picked from the license
 * state, and sends the actual checkout to a web page opened outside the form. Each constructor
 * records the trial flag, the discount, the message or the required feature, then calls
 * InitializeProductSelection, which either loads an upgrade page into webBrowserSelect or calls
 * InitializeStore at once. InitializeStore builds a store URL from a product page name, the UI
 * language, an optional coupon and, for some licenses, the activation key; it opens that URL and
 * closes the form. When a page finishes loading, DocumentCompleted fills in its placeholder text;
 * when the user follows a link whose path names a product page, Navigating cancels it and routes
 * it to InitializeStore. The m_processEvents flag is cleared around navigations and edits made by
 * the code, so Navigating acts only on the rest, and Load and FormClosed pair a window hook with
 * its alert handler.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Utilities;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using System.Drawing;

#endregion Using Directives

namespace Pribedex.PrintableCal.UI.Forms
{
    /// <summary>
    /// The Upgrade options form.
    /// </summary>
    public partial class FormUpgrade : Form
    {
        #region Fields

        /// <summary>
        /// Basic Details URL.
        /// </summary>
        public const string ProductPageBasic = "printablecalbasic";

        /// <summary>
        /// Premium Details URL.
        /// </summary>
        public const string ProductPagePremium = "printablecalpremium";

        /// <summary>
        /// Standard Details URL.
        /// </summary>
        public const string ProductPageStandard = "printablecalstandard";

        /// <summary>
        /// Ultimate Details URL.
        /// </summary>
        public const string ProductPageUltimate = "printablecalultimate";

        /// <summary>
        /// Upgrade Basic to Premium URL.
        /// </summary>
        public const string ProductPageUpgradeBasicToPremium = "upgradeprintablecalbasictopremium";

        /// <summary>
        /// Upgrade Basic to Standard URL.
        /// </summary>
        public const string ProductPageUpgradeBasicToStandard = "upgradeprintablecalbasictostandard";

        /// <summary>
        /// Upgrade Basic to Ultimate URL.
        /// </summary>
        public const string ProductPageUpgradeBasicToUltimate = "upgradeprintablecalbasictoultimate";

        /// <summary>
        /// Upgrade Premium to Ultimate URL.
        /// </summary>
        public const string ProductPageUpgradePremiumToUltimate = "upgradeprintablecalpremiumtoultimate";

        /// <summary>
        /// Upgrade Standard to Premium URL.
        /// </summary>
        public const string ProductPageUpgradeStandardToPremium = "upgradeprintablecalstandardtopremium";

        /// <summary>
        /// Upgrade Standard to Ultimate URL.
        /// </summary>
        public const string ProductPageUpgradeStandardToUltimate = "upgradeprintablecalstandardtoultimate";

        /// <summary>
        /// Discount.
        /// </summary>
        private bool m_discount;

        /// <summary>
        /// The feature that requires an upgrade.
        /// </summary>
        private FeatureType? m_feature;

        /// <summary>
        /// Is this a trial version.
        /// </summary>
        private bool m_isTrialVersion;

        /// <summary>
        /// Gate read by webBrowserSelect_Navigating: while it is false, a navigation passes through
        /// without being checked for product page names. Code that sets Url or DocumentText clears
        /// it first and sets it back afterwards, so link clicks can still be sent to the store. It
        /// starts true.
        /// </summary>
        private bool m_processEvents = true;

        /// <summary>
        /// The program settings.
        /// </summary>
        private ProgramSettings m_settings;

        /// <summary>
        /// List of all types of calendars, used to determine which upgrade page to show.
        /// </summary>
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_sourceTypes;

        /// <summary>
        /// The upgrade message.
        /// </summary>
        private string m_upgradeMessage = "";

        /// <summary>
        /// The URL to display.
        /// </summary>
        private string m_url = "http://www.calendarstore.example/Purchase";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FormUpgrade" /> class.
        /// Constructor for evaluation version.
        /// </summary>
        /// <param name="discount">Show a discount.</param>
        public FormUpgrade(bool discount)
        {
            // This is a trial version.
            m_isTrialVersion = true;

            // Must be set before InitializeProductSelection runs, because that call picks the
            // discounted purchase page from it, and InitializeStore adds a coupon only when it is
            // true.
            m_discount = discount;

            // Creates webBrowserSelect, which InitializeProductSelection navigates, so it has to
            // run before that call.
            InitializeComponent();

            // Set after InitializeComponent, which assigns the designer caption; set any earlier,
            // it would be overwritten by that caption.
            Text = "Purchase PrintableCal";

            // m_feature is null and the trial flag is true, so this loads the plain or the
            // discounted purchase page.
            InitializeProductSelection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormUpgrade" /> class.
        /// Constructor for an upgrade based on program settings and source types.
        /// </summary>
        /// <param name="settings">The program settings.</param>
        /// <param name="sourceTypes">The source types avaliable in the program.</param>
        public FormUpgrade(ProgramSettings settings,
            IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
        {
            m_settings = settings;

            m_sourceTypes = sourceTypes;
            // Runs before the caption is set, for the same reason as in the trial constructor.
            InitializeComponent();

            // Is this evaluation version?
            if (LicenseValidator.Instance.IsEvaluation &&
                LicenseValidator.Instance.IsValid)
            {
                // This is a trial version.
                m_isTrialVersion = true;

                Text = "Purchase PrintableCal";
            }
            else
            {
                // An evaluation that is not valid also lands here, so its title uses the
                // description text of its license type rather than the purchase caption.
                Text = "Upgrade " + LicenseValidator.Instance.LicenseType.GetDescription();
            }

            // m_feature is null here, so selection takes the path without a feature: the purchase
            // page for a trial, otherwise the page for the next tier up.
            InitializeProductSelection();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormUpgrade" /> class.
        /// Constructor for an upgrade.
        /// </summary>
        /// <param name="upgradeMessage">The message to show.</param>
        /// <param name="feature">The feature avaliable with the upgraded version.</param>
        public FormUpgrade(string upgradeMessage, FeatureType feature)
        {
            // Done first so the Text assignments below replace the designer caption and the
            // browser exists for InitializeProductSelection.
            InitializeComponent();

            // Is this evaluation version?
            if (LicenseValidator.Instance.IsEvaluation &&
                LicenseValidator.Instance.IsValid)
            {
                // This is a trial version.
                m_isTrialVersion = true;

                Text = "Purchase PrintableCal";
            }
            else
            {
                Text = "Upgrade " + LicenseValidator.Instance.LicenseType.GetDescription();
            }

            // Only stored here; it is written into the page later, in DocumentCompleted, once the
            // loaded document is complete.
            m_upgradeMessage = upgradeMessage;
            // Must be set before InitializeProductSelection, which looks up the lowest license
            // type that unlocks this feature.
            m_feature = feature;

            // This can reach InitializeStore, which opens the store and calls Close before the
            // form has ever been shown.
            InitializeProductSelection();

            // Closing a form whose window handle was never created disposes it in WinForms, so
            // after a direct store jump the form is already disposed and CreateGraphics must not
            // run.
            if (!IsDisposed)
            {
                // The Graphics object is used only to read the vertical DPI. Height is divided by
                // the ratio: at 120 DPI a height of 750 becomes 750 / 1.25 = 600.
                using (Graphics g = CreateGraphics())
                {

                    // DPI Scaling. Scale the form according to the screen resolution.
                    // By default, the Windows screen at 96 DPI.
                    // Scale by the ratio of DPIs.
                    // e.g.    At 150 DPI, scalingRatio = 150 / 96    = 1.5625
                    // e.g.    At 120 DPI, scalingRatio = 120 / 96    = 1.25

                    Height = Convert.ToInt32(Height / (g.DpiY / 96d));
                }
            }
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Handles the FormClosed event of the FormUpgrade control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The System.Windows.Forms.FormClosedEventArgs instance containing the event data.</param>
        private void FormUpgrade_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Undoes what FormUpgrade_Load set up, so the hook does not outlive this form.
            try
            {
                WindowsInterop.Unhook();

                // The event is static on WindowsInterop, so without this removal it would keep a
                // reference to the closed form and keep calling its handler.
                WindowsInterop.SecurityAlertDialogWillBeShown -=
                    (WindowsInterop_SecurityAlertDialogWillBeShown);
            }
            catch (Exception ex)
            {
                // The error is reported rather than rethrown, so the close still completes.
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Handles the Load event of the FormUpgrade control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void FormUpgrade_Load(object sender, EventArgs e)
        {
            try
            {
                // The hook stays in place only while the form is open; FormUpgrade_FormClosed
                // removes it.
                WindowsInterop.Hook();

                // Lets alert dialogs raised while the embedded page is open be answered by
                // WindowsInterop_SecurityAlertDialogWillBeShown.
                WindowsInterop.SecurityAlertDialogWillBeShown +=
                    (WindowsInterop_SecurityAlertDialogWillBeShown);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        /// <summary>
        /// Initializes the product selection.
        /// </summary>
        private void InitializeProductSelection()
        {
            // With a feature, the page depends on the lowest tier that unlocks it and on the
            // current tier; without one, it depends only on the trial flag, the discount and the
            // current tier.
            if (m_feature != null)
            {
                LicenseType currentLicenseType = LicenseValidator.Instance.LicenseType;

                // For example, on a paid Standard license a feature whose minimum is Premium leads
                // to the Standard-to-Premium upgrade page.
                LicenseType minLicenseType =
                    LicenseValidator.GetMinLicenseType(m_feature.Value);

                // For LicenseIsGOTD licenses the current tier is not consulted: Premium loads the
                // lite-to-premium page, Ultimate goes straight to the store, and Standard or any
                // other minimum loads the lite-to-standard page.
                if (LicenseValidator.Instance.LicenseIsGOTD)
                {
                    switch (minLicenseType)
                    {
                        case LicenseType.Standard:

                            // Cleared so that a Navigating event raised by this Url assignment is
                            // not treated as a product link.
                            m_processEvents = false;

                            webBrowserSelect.Url =
                                new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_standard.html");

                            // Restored so that links the user clicks on the loaded page are routed
                            // again.
                            m_processEvents = true;

                            break;

                        case LicenseType.Premium:

                            m_processEvents = false;

                            webBrowserSelect.Url =
                                new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_premium.html");

                            m_processEvents = true;

                            break;

                        case LicenseType.Ultimate:

                            // In this branch the Ultimate tier has no upgrade page in the browser;
                            // the store opens directly and the form closes.
                            InitializeStore(ProductPageUltimate);

                            break;

                        default:

                            // Covers every other minimum type, for example Lite or Basic.
                            m_processEvents = false;

                            webBrowserSelect.Url =
                                new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_standard.html");

                            m_processEvents = true;

                            break;
                    }
                }
                else
                {
                    // Licenses that are not LicenseIsGOTD are matched on the minimum type first,
                    // then on the current type.
                    switch (minLicenseType)
                    {
                        case LicenseType.Basic:

                            // A Basic minimum loads the lite-to-basic page whatever the current
                            // tier is.
                            m_processEvents = false;

                            webBrowserSelect.Url =
                                new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_basic.html");

                            m_processEvents = true;

                            break;

                        case LicenseType.Standard:

                            // Only Lite and Basic are matched here; for any other current type no
                            // Url is set in this case.
                            switch (currentLicenseType)
                            {
                                case LicenseType.Lite:

                                    m_processEvents = false;

                                    webBrowserSelect.Url =
                                        new Uri(
                                            "http://www.calendarstore.example/upgrade/upgrade_from_lite_to_standard.html");

                                    m_processEvents = true;

                                    break;

                                case LicenseType.Basic:

                                    m_processEvents = false;

                                    // When m_isTrialVersion is set, the general purchase page
                                    // replaces the Basic-to-Standard upgrade page.
                                    if (!(m_isTrialVersion))
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/upgrade_from_basic_to_standard.html");
                                    }
                                    else
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/purchase.html");
                                    }

                                    m_processEvents = true;

                                    break;
                            }

                            break;


                        case LicenseType.Premium:

                            // Lite, Basic and Standard are matched; for any other current type no
                            // Url is set in this case.
                            switch (currentLicenseType)
                            {
                                case LicenseType.Lite:

                                    m_processEvents = false;

                                    webBrowserSelect.Url =
                                        new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_premium.html");

                                    m_processEvents = true;

                                    break;

                                case LicenseType.Basic:

                                    m_processEvents = false;

                                    // Same rule as for Standard: a trial gets the purchase page
                                    // instead of an upgrade page.
                                    if (!(m_isTrialVersion))
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/upgrade_from_basic_to_premium.html");
                                    }
                                    else
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/purchase.html");
                                    }

                                    m_processEvents = true;

                                    break;

                                case LicenseType.Standard:

                                    m_processEvents = false;

                                    // A trial with a Standard type also gets the purchase page; a
                                    // paid Standard license gets the Standard-to-Premium page.
                                    if (!(m_isTrialVersion))
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/upgrade_from_standard_to_premium.html");
                                    }
                                    else
                                    {
                                        webBrowserSelect.Url =
                                            new Uri("http://www.calendarstore.example/upgrade/purchase.html");
                                    }

                                    m_processEvents = true;

                                    break;
                            }

                            break;

                        case LicenseType.Ultimate:

                            // A trial opens the full Ultimate product; paid Basic, Standard and
                            // Premium licenses each get their own upgrade product, so a Standard
                            // license opens Standard-to-Ultimate.
                            if (m_isTrialVersion)
                            {
                                InitializeStore(ProductPageUltimate);
                            }
                            else
                            {
                                switch (currentLicenseType)
                                {
                                    case LicenseType.Basic:
                                        InitializeStore(ProductPageUpgradeBasicToUltimate);
                                        break;

                                    case LicenseType.Standard:
                                        InitializeStore(ProductPageUpgradeStandardToUltimate);
                                        break;

                                    case LicenseType.Premium:
                                        InitializeStore(ProductPageUpgradePremiumToUltimate);
                                        break;

                                    // Any other current type, Lite included, is offered the full
                                    // Ultimate product.
                                    default:
                                        InitializeStore(ProductPageUltimate);
                                        break;
                                }
                            }

                            break;
                    }
                }
            }
            else
            {
                // No feature: the page depends only on whether this is a trial and, if not, on the
                // current tier.
                if (m_isTrialVersion)
                {
                    m_processEvents = false;

                    // Only the trial constructor can set m_discount, so the discounted page
                    // appears only for purchases.
                    if (m_discount)
                    {
                        webBrowserSelect.Url =
                            new Uri("http://www.calendarstore.example/upgrade/purchase_with_discount.html");
                    }
                    else
                    {
                        webBrowserSelect.Url = new Uri("http://www.calendarstore.example/upgrade/purchase.html");
                    }

                    m_processEvents = true;
                }
                else
                {
                    // A LicenseIsGOTD license is always offered the lite-to-standard page when no
                    // feature is given.
                    if (LicenseValidator.Instance.LicenseIsGOTD)
                    {
                        webBrowserSelect.Url =
                            new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_standard.html");
                    }
                    else
                    {
                        // Each tier is offered the next one up: Lite to Basic, Basic to Standard,
                        // Standard to Premium, and Premium opens the store for Ultimate; an
                        // Ultimate license matches no case and loads nothing.
                        LicenseType currentLicenseType = LicenseValidator.Instance.LicenseType;

                        // Determine the upgrade
                        switch (currentLicenseType)
                        {
                            case LicenseType.Lite:
                                m_processEvents = false;

                                webBrowserSelect.Url =
                                    new Uri("http://www.calendarstore.example/upgrade/upgrade_from_lite_to_basic.html");

                                m_processEvents = true;

                                break;

                            case LicenseType.Basic:
                                m_processEvents = false;

                                webBrowserSelect.Url =
                                    new Uri("http://www.calendarstore.example/upgrade/upgrade_from_basic_to_standard.html");

                                m_processEvents = true;

                                break;

                            case LicenseType.Standard:
                                m_processEvents = false;

                                webBrowserSelect.Url =
                                    new Uri("http://www.calendarstore.example/upgrade/upgrade_from_standard_to_premium.html");

                                m_processEvents = true;
                                break;

                            case LicenseType.Premium:
                                // The type is read again and switched on; when it still reads
                                // Premium, the Premium-to-Ultimate store product opens and the
                                // form closes.
                                currentLicenseType = LicenseValidator.Instance.LicenseType;
                                switch (currentLicenseType)
                                {
                                    case LicenseType.Basic:
                                        InitializeStore(ProductPageUpgradeBasicToUltimate);
                                        break;

                                    case LicenseType.Standard:
                                        InitializeStore(ProductPageUpgradeStandardToUltimate);
                                        break;

                                    case LicenseType.Premium:
                                        InitializeStore(ProductPageUpgradePremiumToUltimate);
                                        break;

                                    default:
                                        InitializeStore(ProductPageUltimate);
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create the FastSpring store URL and navigate to avoid security certificate prompts.
        /// </summary>
        private void InitializeStore(string defaultUpgradePage)
        {
            // The product page name goes into the path and the two-letter UI language into the
            // query; for example, a French culture gives language=fr.
            m_url =
                string.Format("http://sites.fastspring.com/pribedex/product/{0}?tags=PrintableCal&language={1}",
                              defaultUpgradePage, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

            // Only the trial constructor sets m_discount, so only a purchase can carry the coupon.
            if (m_discount)
            {
                m_url += "&coupon=COUPON-CODE";
            }

            // Is this an upgrade
            if ((LicenseValidator.Instance.LicenseType != LicenseType.Lite) &&
                !(LicenseValidator.Instance.LicenseIsGOTD))
            {
                // Appended only when the license is not Lite and not LicenseIsGOTD; for those two
                // the URL carries no referrer.
                m_url += string.Format("&referrer={0}", LicenseValidator.Instance.ActivationKey);
            }

            // The store opens through WebUtils, not inside webBrowserSelect.
            WebUtils.OpenWebPage(m_url);

            // Ends the dialog once the store is open. When this runs during construction the form
            // is disposed, which the feature constructor checks with IsDisposed.
            Close();
        }

        /// <summary>
        /// Handles the DocumentCompleted event of the webBrowserSelect control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="WebBrowserDocumentCompletedEventArgs" /> instance containing the event data.</param>
        private void webBrowserSelect_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // Load the upgrade message.
                if (m_upgradeMessage.Length > 0)
                {
                    // m_upgradeMessage stays empty unless the feature constructor supplied text.
                    // The flag is cleared because assigning DocumentText starts a new navigation;
                    // the finally block restores it.
                    m_processEvents = false;

                    // Once replaced, the phrase is gone, so the DocumentCompleted raised by the
                    // new DocumentText makes no second change, unless the message itself contains
                    // the phrase.
                    if (webBrowserSelect.DocumentText.Contains("Unlock more features by upgrading."))
                    {
                        webBrowserSelect.DocumentText = webBrowserSelect.DocumentText.Replace(
                            "Unlock more features by upgrading.", m_upgradeMessage);
                    }
                }

                // Show the trail version details.
                if ((m_isTrialVersion) && (webBrowserSelect.DocumentText.Contains("[LICENSE_TYPE]")))
                {
                    // Both placeholders are replaced in one string, which is written back to the
                    // page in a single assignment.
                    string strContent = "";

                    // Has the trial period expired?
                    if (LicenseValidator.Instance.EvaluationRemainingDays < 0)
                    {
                        // A negative day count means the trial has ended: the lead-in phrase is
                        // removed and the days placeholder becomes the ended sentence, which then
                        // stands alone.
                        strContent = webBrowserSelect.DocumentText.Replace("Your trial of [LICENSE_TYPE] will expire in",
                                                                           "");

                        // Default the message to Ultimate.
                        strContent = strContent.Replace("[DAYS_REMAINING]",
                                                        "Your PrintableCal Ultimate trial period has ended");
                    }
                    else
                    {
                        // Display the message for the eval license.
                        strContent = webBrowserSelect.DocumentText.Replace("[LICENSE_TYPE]",
                                                                           LicenseValidator.Instance.LicenseType.
                                                                               GetDescription());

                        // Only exactly 1 uses the singular: 1 gives "1 day", 5 gives "5 days" and
                        // 0 gives "0 days".
                        if (LicenseValidator.Instance.EvaluationRemainingDays == 1)
                        {
                            strContent = strContent.Replace("[DAYS_REMAINING]",
                                                            LicenseValidator.Instance.EvaluationRemainingDays + " day");
                        }
                        else
                        {
                            strContent = strContent.Replace("[DAYS_REMAINING]",
                                                            LicenseValidator.Instance.EvaluationRemainingDays + " days");
                        }
                    }

                    // Assigning reloads the page and raises DocumentCompleted again; in the branch
                    // that has not expired every [LICENSE_TYPE] is already replaced, so the second
                    // pass skips this block.
                    webBrowserSelect.DocumentText = strContent;
                }
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and the page stays as it was.
                FormError.ShowError(ex);
            }

            finally
            {
                // Runs even after an exception, so Navigating is never left switched off.
                m_processEvents = true;
            }
        }

        /// <summary>
        /// Handles the Navigating event of the webBrowserSelect control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="WebBrowserNavigatingEventArgs" /> instance containing the event data.</param>
        private void webBrowserSelect_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Navigations that start while the flag is false, from code, are let through without a
            // check.
            if (m_processEvents)
            {
                try
                {
                    // Cleared while this handler works, since InitializeStore opens the store and
                    // closes the form, and no nested navigation should be routed again.
                    m_processEvents = false;

                    // Each test is a substring check on AbsolutePath in an else-if chain, so the
                    // first name found wins. Setting e.Cancel keeps the embedded browser from
                    // loading the link.
                    if (e.Url.AbsolutePath.Contains(ProductPageBasic))
                    {
                        e.Cancel = true;
                        // Basic has no upgrade variant here, so the full Basic product is always
                        // opened.
                        InitializeStore(ProductPageBasic);
                    }
                    else if (e.Url.AbsolutePath.Contains(ProductPageStandard))
                    {
                        e.Cancel = true;

                        // Trials and LicenseIsGOTD licenses buy the full product; a paid Basic
                        // license gets the Basic-to-Standard upgrade, and any other type gets full
                        // Standard.
                        if (m_isTrialVersion || LicenseValidator.Instance.LicenseIsGOTD)
                        {
                            InitializeStore(ProductPageStandard);
                        }
                        else
                        {
                            switch (LicenseValidator.Instance.LicenseType)
                            {
                                case LicenseType.Basic:
                                    InitializeStore(ProductPageUpgradeBasicToStandard);
                                    break;

                                default:
                                    InitializeStore(ProductPageStandard);
                                    break;
                            }
                        }
                    }
                    else if (e.Url.AbsolutePath.Contains(ProductPagePremium))
                    {
                        e.Cancel = true;

                        // Paid Basic and Standard licenses get their upgrade products; trials,
                        // LicenseIsGOTD licenses and all other types get full Premium.
                        if (m_isTrialVersion || LicenseValidator.Instance.LicenseIsGOTD)
                        {
                            InitializeStore(ProductPagePremium);
                        }
                        else
                        {
                            switch (LicenseValidator.Instance.LicenseType)
                            {
                                case LicenseType.Basic:
                                    InitializeStore(ProductPageUpgradeBasicToPremium);
                                    break;

                                case LicenseType.Standard:
                                    InitializeStore(ProductPageUpgradeStandardToPremium);
                                    break;

                                default:
                                    InitializeStore(ProductPagePremium);
                                    break;
                            }
                        }
                    }
                    else if (e.Url.AbsolutePath.Contains(ProductPageUltimate))
                    {
                        e.Cancel = true;

                        // Every lower paid tier has its own Ultimate upgrade product; trials,
                        // LicenseIsGOTD licenses and any other type get the full Ultimate product.
                        if (m_isTrialVersion || LicenseValidator.Instance.LicenseIsGOTD)
                        {
                            InitializeStore(ProductPageUltimate);
                        }
                        else
                        {
                            switch (LicenseValidator.Instance.LicenseType)
                            {
                                case LicenseType.Basic:
                                    InitializeStore(ProductPageUpgradeBasicToUltimate);
                                    break;

                                case LicenseType.Standard:
                                    InitializeStore(ProductPageUpgradeStandardToUltimate);
                                    break;

                                case LicenseType.Premium:
                                    InitializeStore(ProductPageUpgradePremiumToUltimate);
                                    break;

                                default:
                                    InitializeStore(ProductPageUltimate);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported rather than rethrown; by this point e.Cancel may already
                    // be set, so the link is not loaded either way.
                    FormError.ShowError(ex);
                }
                finally
                {
                    // Restores routing for later clicks whether or not InitializeStore succeeded.
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// Handles the SecurityAlertDialogWillBeShown event of the WindowsInterop control.
        /// </summary>
        /// <param name="blnIsSSLDialog">Whether the dialog is an SSL dialog.</param>
        /// <returns></returns>
        private bool WindowsInterop_SecurityAlertDialogWillBeShown(bool blnIsSSLDialog)
        {
            // Autoclick Yes on Security Alert window, except for certificate (SSL) alerts,
            // which are shown to the user as usual.
            return !blnIsSSLDialog;
        }

        #endregion Methods
    }
}
