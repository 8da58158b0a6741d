/*
 * A dialog with three choices after the evaluation ends. Purchase opens the purchase page through
 * WebUtils. Activate shows FormActivate modally and closes this form if the licence is then valid.
 * Continue carries DialogResult.OK and is the accept button, so Enter or a click ends the dialog.
 * Errors from either action are reported through FormError instead of propagating.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;

namespace Pribedex.PrintableCal.UI.Forms
{
    /// <summary>
    /// Tells that the evaluation has ended: purchase, activate a key already bought, or go on
    /// with the features of the licence in force.
    /// </summary>
    public class FormTrialExpired : Form
    {
        public const string PurchasePage = "http://www.calendarstore.example/upgrade/purchase.html";

        private UltraLabel ultraLabelMessage;
        private UltraButton ultraButtonPurchase;
        private UltraButton ultraButtonActivate;
        private UltraButton ultraButtonContinue;

        public FormTrialExpired()
        {
            InitializeComponent();
            // LicenseValidator.Instance is inserted through its string conversion.
            ultraLabelMessage.Text = "Your trial period has ended. You can keep using the features of " + LicenseValidator.Instance +
                ", or purchase a license to keep all features.\r\n\r\nIf you've already purchased a license, click Activate to enter your activation key.";
        }

        private void ultraButtonPurchase_Click(object sender, EventArgs e)
        {
            try
            {
                WebUtils.OpenWebPage(PurchasePage);
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraButtonActivate_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the activation form once its modal dialog returns.
                using (FormActivate form = new FormActivate(null, null))
                {
                    form.ShowDialog(this);
                }
                // The licence is read only after the activation dialog has closed. If it is still
                // not valid, this form stays open so another choice can be made.
                if (LicenseValidator.Instance.IsValid)
                {
                    // Closing a modal dialog this way leaves a ShowDialog caller with Cancel, not
                    // the OK that Continue gives.
                    Close();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void InitializeComponent()
        {
            this.ultraLabelMessage = new UltraLabel();
            this.ultraButtonPurchase = new UltraButton();
            this.ultraButtonActivate = new UltraButton();
            this.ultraButtonContinue = new UltraButton();
            this.SuspendLayout();
            this.ultraLabelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ultraLabelMessage.Location = new System.Drawing.Point(12, 17);
            this.ultraLabelMessage.Name = "ultraLabelMessage";
            this.ultraLabelMessage.Size = new System.Drawing.Size(440, 100);
            this.ultraButtonPurchase.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ultraButtonPurchase.Appearance.Image = Properties.Resources.purchase16;
            this.ultraButtonPurchase.Location = new System.Drawing.Point(185, 126);
            this.ultraButtonPurchase.Name = "ultraButtonPurchase";
            this.ultraButtonPurchase.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonPurchase.Text = "Purchase";
            this.ultraButtonPurchase.Click += new EventHandler(this.ultraButtonPurchase_Click);
            this.ultraButtonActivate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ultraButtonActivate.Location = new System.Drawing.Point(276, 126);
            this.ultraButtonActivate.Name = "ultraButtonActivate";
            this.ultraButtonActivate.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonActivate.Text = "Activate";
            this.ultraButtonActivate.Click += new EventHandler(this.ultraButtonActivate_Click);
            this.ultraButtonContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ultraButtonContinue.DialogResult = DialogResult.OK;
            this.ultraButtonContinue.Location = new System.Drawing.Point(367, 126);
            this.ultraButtonContinue.Name = "ultraButtonContinue";
            this.ultraButtonContinue.Size = new System.Drawing.Size(85, 27);
            this.ultraButtonContinue.Text = "Continue";
            this.AcceptButton = this.ultraButtonContinue;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(464, 165);
            this.Controls.Add(this.ultraLabelMessage);
            this.Controls.Add(this.ultraButtonPurchase);
            this.Controls.Add(this.ultraButtonActivate);
            this.Controls.Add(this.ultraButtonContinue);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTrialExpired";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Trial Period Ended";
            this.ResumeLayout(false);
        }
    }
}
