/*
 * Hosts an embedded web store in a browser control so the user can buy the update that matches the
 * installed license tier. The constructor picks the store product from the license type and hands
 * the browser to a store Controller, which loads the page. When the controller reports a completed
 * order, the form hides, shows FormActivate with that order, and closes. Load hooks WindowsInterop
 * and subscribes to its security-alert event, and FormClosed undoes both. The status-bar link
 * reopens the current store page in an external browser.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel.Composition;

using MEF = System.ComponentModel.Composition;

using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI.Utilities;
using Pribedex.PrintableCal.UI.Properties;

using Pribedex.PrintableCal.FsprgEmbeddedStore;

namespace Pribedex.PrintableCal.UI.Forms
{
	public partial class FormRenew : Form
	{
		#region Constants

		public const string ProductPageBasic = "printablecalbasicupdate";
		public const string ProductPageStandard = "printablecalstandardupdate";
		public const string ProductPagePremium = "printablecalpremiumupdate";
		public const string ProductPageUltimate = "printablecalultimateupdate";

		#endregion

		#region Private Variables

        private ProgramSettings m_settings = null;
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_sourceTypes = null;

		private StoreParameters m_parameters;
		private Controller m_controller;
        private Pribedex.PrintableCal.FsprgEmbeddedStore.Model.Order m_receivedOrder;
		private bool m_processEvents = true;

		#endregion

        #region Constructors

        public FormRenew(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
		{
			InitializeComponent();

            m_settings = settings;
            m_sourceTypes = sourceTypes;
			
			// Set the title
			this.Text = "Update " + EnumUtils.GetDescription(LicenseValidator.Instance.InstalledLicenseType);

			// Select the store product based on the license type
			switch (LicenseValidator.Instance.InstalledLicenseType) 
			{
				case LicenseType.Basic:
					InitializeStore(ProductPageBasic);
					break;
				case LicenseType.Standard:
					InitializeStore(ProductPageStandard);
					break;
				case LicenseType.Premium:
					InitializeStore(ProductPagePremium);
					break;
				case LicenseType.Ultimate:
					InitializeStore(ProductPageUltimate);
					break;
			}

			using (Graphics g = this.CreateGraphics())
			{
				// Divides the height by the DPI scale factor; for example, at 144 DPI a height of
				// 1068 becomes 1068 / 1.5 = 712.
				this.Height = System.Convert.ToInt32(this.Height / (g.DpiY/96.0));
			}
		}

		#endregion

		#region Private Methods

		private void InitializeStore(string defaultUpgradePage) 
		{
			// Set up the Store parameters
			m_parameters = new StoreParameters();
			m_parameters.OrderProcessType = OrderProcessType.Detail;
			m_parameters.StoreId = "pribedex";
			m_parameters.ProductId = defaultUpgradePage;
			m_parameters.Language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			// The referrer sent to the store is the installed activation key.
			m_parameters.Referrer = LicenseValidator.Instance.ActivationKey;

			// Set up the Store Controller
			m_controller = new Controller();
			m_controller.DidLoadStore += new DidLoadStoreHandler(controller_DidLoadStore);
			m_controller.DidReceiveOrder += new DidReceiveOrderEventHandler(controller_DidReceiveOrder);
			m_controller.WebView = this.webBrowserStore;
			// The events are attached before loading, so their handlers are in place when the
			// controller raises them.
			m_controller.LoadWithParameters(m_parameters);
		}

		#endregion

		#region Event Handling

		void controller_DidLoadStore(object sender, DidLoadStoreEventArgs e)
		{
		}

		void controller_DidReceiveOrder(object sender, DidReceiveOrderEventArgs e)
		{
			m_receivedOrder = e.Order;
			
			// Hides this form while the modal activation dialog is open, then closes it whatever
			// that dialog returns.
			this.Visible = false;

            using (FormActivate dlg = new FormActivate(m_settings, m_receivedOrder, m_sourceTypes))
			{
				dlg.ShowDialog(this);
			}

			Close();
		}

		private void ultraFormattedLinkLabel_LinkClicked(object sender, Infragistics.Win.FormattedLinkLabel.LinkClickedEventArgs e)
		{
			try
			{

				string url = webBrowserStore.Url.ToString();
				// Appends the tag only when it is absent, so repeated clicks do not add it twice.
				// A null Url throws, and the catch reports it.
				if (!url.Contains("tags=PrintableCal")) {
					url += "&tags=PrintableCal";
				}
				WebUtils.OpenWebPage(url);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		#endregion

		#region Windows Events

		private void FormRenew_Load(object sender, EventArgs e)
		{
			try
			{
				WindowsInterop.Hook();
				// Sizes the "Browser" panel to the link label plus 4 pixels.
				this.ultraStatusBar.Panels["Browser"].Width = this.ultraFormattedLinkLabel.Width + 4;
				WindowsInterop.SecurityAlertDialogWillBeShown += new GenericDelegate<bool, bool>(WindowsInterop_SecurityAlertDialogWillBeShown);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void FormRenew_FormClosed(object sender, FormClosedEventArgs e)
		{
			try
			{
				WindowsInterop.Unhook();
				// Removal works with a new delegate instance because delegates compare equal when
				// their target and method match.
				WindowsInterop.SecurityAlertDialogWillBeShown -= new GenericDelegate<bool, bool>(WindowsInterop_SecurityAlertDialogWillBeShown);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private bool WindowsInterop_SecurityAlertDialogWillBeShown(bool blnIsSSLDialog)
		{
			// Returns false for SSL dialogs and true for all others.
			return !blnIsSSLDialog;
		}

		#endregion
	}
}
