/*
 * A task-pane step that hosts the output settings editor between Back and Next buttons. Initialize
 * loads the options into the editor. Each button first saves the editor back into those options
 * and only then raises its event, so the edits are kept whichever way the user leaves. If saving
 * throws, the event is not raised and the error is shown instead.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.UI.Controls;
using Pribedex.PrintableCal.UI.Properties;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// Word only: the page layout (orientation, margins) of the document the calendar goes into.
    /// The edits are kept in the template's output options when moving on or back.
    /// </summary>
    public class ControlPageSetup : UserControl
    {
        public event EventHandler NextCommanded;
        public event EventHandler BackCommanded;

        private ControlOutputSettings controlOutputSettings;
        private UltraButton ultraButtonBack;
        private UltraButton ultraButtonNext;

        public ControlPageSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The margins are offered only for a new document.
        /// </summary>
        public void Initialize(ProgramSettings settings, OutputOptions options, bool newDocument)
        {
            controlOutputSettings.LoadSettings(options, settings, newDocument);
        }

        private void ultraButtonBack_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving before raising the event means a handler that reads the options sees the
                // edited values.
                controlOutputSettings.SaveSettings();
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
                controlOutputSettings.SaveSettings();
                if (NextCommanded != null)
                {
                    // Handlers receive null EventArgs here too.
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
            this.controlOutputSettings = new ControlOutputSettings();
            this.controlOutputSettings.Name = "controlOutputSettings";
            this.ultraButtonBack = StepLayout.Button("ultraButtonBack", "Back", Resources.back_blue, this.ultraButtonBack_Click);
            this.ultraButtonNext = StepLayout.Button("ultraButtonNext", "Next", Resources.next_blue, this.ultraButtonNext_Click);
            this.Name = "ControlPageSetup";
            StepLayout.Build(this, "Page Setup", this.controlOutputSettings, this.ultraButtonBack, this.ultraButtonNext);
        }
    }
}
