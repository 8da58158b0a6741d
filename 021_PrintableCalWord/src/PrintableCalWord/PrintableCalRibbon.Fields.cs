/*
 * Declares instance state shared across the ribbon's partial class files: a main control
 * reference, a boolean flag that starts true, and a large-button size that starts at 32.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Common.Licensing;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;

namespace PrintableCalWord
{
    public partial class PrintableCalRibbon
    {
        /// <summary>
        /// Has no initialiser, so it stays null until other code in the class assigns it.
        /// </summary>
        ControlMain m_mainControl;
        private bool m_processEvents = true;
        private int m_largeButtonSize = 32;
    }
}
