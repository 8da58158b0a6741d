/*
 * Shows a dialog asking the user to upgrade their license. The constructor keeps the settings and
 * source types, then builds the controls. When the license limits data sources to between 1 and
 * 999, it replaces the label text with a message naming the license type and that limit. Upgrade
 * opens FormUpgrade modally with the same two objects and then closes this dialog, with any
 * exception passed to FormError. The checkbox writes SuppressNag straight into the settings
 * object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.UI.Forms
{
    public partial class FormNag : Form
    {
        /// <summary>
        /// Settings passed on to FormUpgrade; SuppressNag is written into them from the checkbox.
        /// </summary>
        private ProgramSettings m_settings;
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_sourceTypes;

        public FormNag(ProgramSettings settings, IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> sourceTypes)
        {
            m_settings = settings;
            m_sourceTypes = sourceTypes;

            // The label is created here, so its text can only be set after this call.
            InitializeComponent();

            // Use nag tailored to specific license type (including max_data_sources)
            // Don't show this if unlimited (or very high)
            if (LicenseValidator.Instance.MaxDataSources > 0 && LicenseValidator.Instance.MaxDataSources < 1000)
            {
                int calCount = LicenseValidator.Instance.MaxDataSources;
                string calCountPhrase = calCount.ToString() + " calendar data sources";
                // A limit of 1 gives "1 calendar data source", and a limit of 3 gives "3 calendar
                // data sources".
                if (calCount == 1)
                {
                    calCountPhrase = calCount.ToString() + " calendar data source";
                }
                ultraLabelNag.Text = "You're using " + LicenseValidator.Instance.LicenseType.GetDescription()
                    + ". This version is limited to " + calCountPhrase
                    + " in the generated output. Events belonging to additional selected calendar data sources will be shown in the output, but titled \"Please Upgrade\" for demonstration purposes." 
                    + "\r\n\r\nIf you'd like to upgrade, please click the Upgrade button. Otherwise, click Continue.";
            }
        }

        private void ultraButtonUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                using (FormUpgrade f = new FormUpgrade(m_settings, m_sourceTypes))
                {
                    f.ShowDialog();
                    // Closes this dialog whatever FormUpgrade returned.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                FormError.ShowError(ex);
            }
        }

        private void ultraCheckEditorDontShow_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every toggle, so unchecking the box clears the flag again.
            m_settings.SuppressNag = ultraCheckEditorDontShow.Checked;
        }
    }
}
