/*
 * Holds the add-in's shared state as private fields on the partial class that also contains the
 * generated startup code. Every field starts null and is assigned elsewhere, except the two import
 * collections, which MEF fills when this object's imports are composed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Tools.Word;
using System.Windows.Forms;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.Reflection;
using System.IO;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using Office = Microsoft.Office.Core;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.UI.Utilities;
using ProtoBuf;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.UI.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Media;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace PrintableCalWord
{
    public sealed partial class ThisAddIn
    {
        private System.Windows.Forms.Timer m_settingsTimer = null;
        private ProgramSettings m_programSettings = null;
        private Calendars m_calendarData = null;
        private ICalendarCollection m_calendarCollection = null;
        private CompositionContainer m_compositionContainer = null;
        private Microsoft.Office.Tools.CustomTaskPane m_activeTaskPane = null;
        private UpdateChecker m_updateChecker = null;
        private FormUpdate m_updateForm = null;
        private SynchronizationContext m_context = null;

        /// <summary>
        /// When imports are composed, MEF sets this to each matching ITemplate export. Lazy defers
        /// building a template until Value is read, while its ITemplateType metadata can be read
        /// without creating the template.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates = null;
        /// <summary>
        /// Filled the same way for calendar sources, and null until composition runs.
        /// </summary>
        [ImportMany]
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceTypes = null;
    }

}
