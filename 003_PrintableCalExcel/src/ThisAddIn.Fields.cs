/*
 * Shared state of the add-in: a calendar collection, a MEF composition container, an update
 * checker, and two lists that MEF fills on composition with lazily created templates and calendar
 * sources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.UI.Utilities;

namespace PrintableCalExcel
{
	public sealed partial class ThisAddIn
	{
		#region Fields

		private ICalendarCollection m_calendarCollection;
		private CompositionContainer m_compositionContainer;
		private UpdateChecker m_updateChecker;
		/// <summary>
		/// Each Lazy builds its template only when Value is first read, while its ITemplateType
		/// metadata is readable without building it.
		/// </summary>
		[ImportMany]
		private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates;
		/// <summary>
		/// Same lazy pattern as the templates, with ICalendarSourceType metadata.
		/// </summary>
		[ImportMany]
		private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceTypes;

		#endregion
	}
}
