using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Data;

namespace Pribedex.PrintableCal.UI.Controls
{
    /// <summary>
    /// Page layout options
    /// </summary>
    public partial class ControlOutputSettings : UserControl
    {
        private OutputOptions m_options;
        /// <summary>
        /// Stays false until LoadSettings finishes. Until then, editor changes never touch
        /// m_options, which is null before the first load.
        /// </summary>
        private bool m_processEvents;

        /// <summary>
        /// Constructor
        /// </summary>
        public ControlOutputSettings()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Load current options
        /// </summary>
        /// <param name="options">view options</param>
        /// <param name="settings">program options</param>
        public void LoadSettings(OutputOptions options, ProgramSettings settings, bool newDocument)
        {
            //disable event handling while loading
            m_processEvents = false;

            //save local copy
            m_options = options;

            //update display settings
            if (options.IsOrientationPortrait)
                ultraOptionSetOrientation.CheckedIndex = 0;
            else
                ultraOptionSetOrientation.CheckedIndex = 1;
           
            //update display settings
            if (options.MarginUnits == MarginUnits.Inches)
                ultraOptionSetMarginUnits.CheckedIndex = 0;
            else
                ultraOptionSetMarginUnits.CheckedIndex = 1;
          
            //update controls
            UpdateMarginEditors();

            //show hide settings depending if template is new or not
            ultraGroupBoxPageLayout.Visible = false;
            if (!newDocument)
                ultraGroupBoxMargin.Visible = false;
            else
            {
                ultraGroupBoxPageLayout.Visible = true;
                ultraOptionSetOrientation.Visible = true;
                ultraGroupBoxMargin.Visible = true;
            }
            // The orientation group ends up visible in both cases. Only the margin group depends
            // on newDocument.
            ultraGroupBoxPageLayout.Visible = true;

            //enable event handling
            m_processEvents = true;
        }

      /// <summary>
       /// Update margin editors
       /// </summary>
        private void UpdateMarginEditors()
        {
            // Stored margins are in points. For example, 21.6 pts / 72 = 0.3 in, and 72 / 2.54 ≈
            // 28.3465 points make one centimetre.
            double ptsPerMarginMetric = 72d; //number of points in 1 inch
            
            //are we working with centimeters
            if (ultraOptionSetMarginUnits.CheckedIndex == 1)
                ptsPerMarginMetric = 28.346456692913385; //number of points in 1 centimeters

            //convert margin settings to proper unit type (inches or centimeters)
            ultraNumericEditorMarginTop.Value = m_options.PageMarginTopPts / ptsPerMarginMetric;
            ultraNumericEditorMarginLeft.Value = m_options.PageMarginLeftPts / ptsPerMarginMetric;
            ultraNumericEditorMarginRight.Value = m_options.PageMarginRightPts / ptsPerMarginMetric;
            ultraNumericEditorMarginBottom.Value = m_options.PageMarginBottomPts / ptsPerMarginMetric;
        }

        /// <summary>
        /// Update view options based on changed settings
        /// </summary>
        private void UpdateMarginOptions()
        {
            //if we are processing events, update options
            if (m_processEvents)
            {
                // This is the reverse of UpdateMarginEditors. For example, 0.3 in * 72 = 21.6 pts,
                // and 1 cm * 28.346457 ≈ 28.35 pts.
                float ptsPerMarginMetric = 72f; //number of points in 1 inch
                if (ultraOptionSetMarginUnits.CheckedIndex == 1)
                    ptsPerMarginMetric = 28.346457f; //number of points in 1 centimeters

                //convert margin settings to points
                m_options.PageMarginTopPts = Convert.ToSingle(ultraNumericEditorMarginTop.Value) * ptsPerMarginMetric;
                m_options.PageMarginLeftPts = Convert.ToSingle(ultraNumericEditorMarginLeft.Value)  * ptsPerMarginMetric;
                m_options.PageMarginRightPts = Convert.ToSingle(ultraNumericEditorMarginRight.Value) * ptsPerMarginMetric;
                m_options.PageMarginBottomPts = Convert.ToSingle(ultraNumericEditorMarginBottom.Value) * ptsPerMarginMetric;
            }
        }

        /// <summary>
        /// Save settings to options object
        /// </summary>
        /// <remarks>Save values of display controls to object</remarks>
        public void SaveSettings()
        {
            if (m_options != null)
            {
                //save settings
                m_options.IsOrientationPortrait = ultraOptionSetOrientation.CheckedIndex == 0;

                //save display setting
                if (ultraOptionSetMarginUnits.CheckedIndex == 0)
                    m_options.MarginUnits = MarginUnits.Inches;
                else
                    m_options.MarginUnits = MarginUnits.Centimeters;
                
                // Points are recomputed with the unit just saved, so the stored margins and
                // MarginUnits agree.
                UpdateMarginOptions();
            }
        }

        #region Event Handlers
        private void ultraOptionSetMarginUnits_ValueChanged(object sender, EventArgs e)
        {
            // Converting the editors to the new unit fires their ValueChanged events. With
            // processing off, those events don't write back to m_options. Otherwise an editor not
            // yet converted would be read in the old unit and multiplied by the new factor.
            if (m_processEvents)
            {
                try
                {
                    //turn off processing
                    m_processEvents = false;

                    //update display but don't change options
                    UpdateMarginEditors();
                }
                finally
                {
                    //enable processing again
                    m_processEvents = true;
                }
            }
        }

        /// <summary>
        /// All four margin editors share this handler. Any single change rewrites all four stored
        /// margins from the current unit.
        /// </summary>
        private void ultraNumericEditorMargin_ValueChanged(object sender, EventArgs e)
        {
            UpdateMarginOptions();
        }
        #endregion
    }
}
