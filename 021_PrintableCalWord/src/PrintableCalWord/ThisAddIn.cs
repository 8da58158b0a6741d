using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using PrintableCalWord.Properties;
using ProtoBuf;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Data.Utilities;
using Pribedex.PrintableCal.Interfaces;
using Pribedex.PrintableCal.UI;
using Pribedex.PrintableCal.UI.Forms;
using Pribedex.PrintableCal.UI.Steps;
using Pribedex.PrintableCal.UI.Utilities;
using Document = Microsoft.Office.Interop.Word.Document;
using Form = System.Windows.Forms.Form;
using Options = Microsoft.Office.Interop.Word.Options;
using PageSetup = Microsoft.Office.Interop.Excel.PageSetup;
using Point = System.Drawing.Point;
using Selection = Microsoft.Office.Interop.Word.Selection;
using View = Microsoft.Office.Interop.Word.View;
using Window = Microsoft.Office.Interop.Word.Window;
using Windows = Microsoft.Office.Interop.Word.Windows;


namespace PrintableCalWord
{
	[Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
	{
	#region Object Constructor / Destructor
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ThisAddIn(ApplicationFactory factory, IServiceProvider serviceProvider)
			: base(factory, serviceProvider, "AddIn", "ThisAddIn")
		{
			m_settingsTimer = new System.Windows.Forms.Timer();

			m_programSettings = new ProgramSettings();
			m_calendarData = new Calendars();
			missing = Type.Missing;

			Globals.Factory = factory;
		}
	#endregion

	#region Public Properties

		public Microsoft.Office.Tools.CustomTaskPane ActiveTaskPane
		{
			get
			{
				if (m_activeTaskPane == null)
				{
					try
					{
						Window activeWindow = Globals.ThisAddIn.Application.ActiveWindow;

						if (activeWindow == null)
						{
							Windows windows = this.Application.Windows;

							foreach (Window window in windows)
							{
								if (window.Active)
								{
									activeWindow = window;
									break;
								}

								if (Marshal.IsComObject(window)) Marshal.ReleaseComObject(window);
							}

							if (Marshal.IsComObject(windows)) Marshal.ReleaseComObject(windows);
						}

						if (activeWindow == null)
						{
							Windows windows = this.Application.Windows;
							foreach (object windowObject in windows)
							{
								activeWindow = (Window) windowObject;
								break;
							}

							if (Marshal.IsComObject(windows)) Marshal.ReleaseComObject(windows);
						}

						if (activeWindow != null)
						{
							foreach (Microsoft.Office.Tools.CustomTaskPane taskPane in CustomTaskPanes)
							{
								try
								{
									if (taskPane.Window == activeWindow)
									{
										m_activeTaskPane = taskPane;
										Globals.Ribbons.PrintableCalRibbon.MainControl = (ControlMain)taskPane.Control;
										break;
									}
								}
								catch
								{}
							}

							if (Marshal.IsComObject(activeWindow)) Marshal.ReleaseComObject(activeWindow);
						}
					}
					catch
					{}
				}

				return m_activeTaskPane;
			}
		}

		public IEnumerable<Lazy<ITemplate, ITemplateType>> Templates {
			get { return m_templates; }
		}

	#endregion

	#region Private Methods (Settings, Calendars, Update)

		private void SaveSettings() {
			try {
				if (!Directory.Exists(FileUtils.RoamingDataPath)) {
					Directory.CreateDirectory(FileUtils.RoamingDataPath);
				}

				using (var writer = new StreamWriter(FileUtils.SettingsDataFile, false)) {
					Serializer.Serialize(writer.BaseStream, m_programSettings);
					writer.Flush();
					writer.Close();
				}
			}
			catch
			{}
		}

		private void SaveCalendars()
		{
			try
			{
				if (!Directory.Exists(FileUtils.LocalDataPath))
				{
					Directory.CreateDirectory(FileUtils.LocalDataPath);
				}

				if (m_calendarCollection.Count > 0)
				{
					m_calendarData.Data.Clear();
					var calendarIds = new List<string>();

					foreach (ICalendarSource calendarSource in m_calendarCollection)
					{
						if (!calendarIds.Contains(calendarSource.CalendarId))
						{
							m_calendarData.Data.Add(DataUtils.ConvertToCalendarData(calendarSource));
							calendarIds.Add(calendarSource.CalendarId);
						}
					}

					using (var writer = new StreamWriter(FileUtils.CalendarsDataFile, false)) {
						Serializer.Serialize(writer.BaseStream, m_calendarData);
						writer.Flush();
						writer.Close();
					}
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("An error occurred while attempting to save the list of calendar data sources:\n" + ex.Message, "PrintableCal - Error Saving Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void updateChecker_UpdateCheckCompleted(object sender, UpdateInfo updateInfo) {
			m_context.Send(delegate { ProcessUpdateInfo(updateInfo); }, null);
		}

		private void ProcessUpdateInfo(UpdateInfo updateInfo) {
			if (updateInfo.UpdateIsAvailable)
			{
				m_updateForm = FormUpdate.CreateInstance(m_programSettings, m_calendarSourceTypes, AddInType.Word, updateInfo);
				
				if (!m_updateForm.Visible) {
					m_updateForm.ShowDialog();
				} else {
					m_updateForm.BringToFront();
				}
			}
		}

	#endregion

	#region Private Methods (Forms)

		void Application_WindowActivate(Document doc, Window wn)
		{
			try
			{
				var panesToRemove = new List<Microsoft.Office.Tools.CustomTaskPane>();

				foreach (Microsoft.Office.Tools.CustomTaskPane taskPane in CustomTaskPanes)
				{
					try
					{
						if (taskPane.Window == wn)
						{
							m_activeTaskPane = taskPane;
							Globals.Ribbons.PrintableCalRibbon.MainControl = (ControlMain)taskPane.Control;
							break;
						}                        
					}
					catch
					{
						panesToRemove.Add(taskPane);
					}
				}

				foreach (Microsoft.Office.Tools.CustomTaskPane taskPane in panesToRemove)
				{
					CustomTaskPanes.Remove(taskPane);
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		void ThisAddIn_NewDocument(Microsoft.Office.Interop.Word.Document doc)
		{
			try
			{
				CreateTaskPane(doc);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void CreateTaskPane(Document doc) {
			try {
				var control = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Word);
				control.GenerateCalendarCommanded += mainControl_GenerateCalendarCommanded;
				control.DateSelected += mainControl_DateSelected;
				control.InsertLegendCommanded += mainControl_InsertLegendCommanded;

				Globals.Ribbons.PrintableCalRibbon.MainControl = control;
				var taskPane = CustomTaskPanes.Add(control, "PrintableCal");
				
				try {
					taskPane.Width = Settings.Default.TaskPaneWidth;
				} catch {
					taskPane.Width = 450;

					try {
						Settings.Default.Reset();
					} catch { }
				}
				
				taskPane.VisibleChanged += taskPane_VisibleChanged;

				m_activeTaskPane = taskPane;
			}
			catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}

		#endregion

		#region Public Methods

		public void GenerateCalendar()
		{
			TemplateFile selectedTemplate = null;

			foreach (TemplateFile currentTemplate in DataUtils.GetTemplateFiles())
			{
				if (currentTemplate.Title == m_programSettings.DefaultTemplateTitle)
				{
					selectedTemplate = currentTemplate;
					break;
				}
			}

			if (selectedTemplate != null)
			{
				ITemplate modTemplate = null;

				foreach (Lazy<ITemplate, ITemplateType> template in m_templates)
				{
					if (template.Metadata.Style == selectedTemplate.Type)
					{
						modTemplate = template.Value;
						break;
					}
				}

				foreach (TemplateSettings templateSetting in m_programSettings.TemplateSettings)
				{
					if (templateSetting.Style == selectedTemplate.Type)
					{
						foreach (ITemplateOption option in modTemplate.TemplateOptions)
						{
							option.ResetValue();
						}

						foreach (ExtendedOption savedOption in templateSetting.ExtendedOptions)
						{
							ExtendedOption savedOptionLocal = savedOption;
							ITemplateOption templateOption = modTemplate.TemplateOptions.Find(
								delegate(ITemplateOption option)
								{
									return option.Label == savedOptionLocal.Label;
								});

							if (templateOption != null && templateOption.IsPersistent)
							{
								templateOption.Value = DataUtils.ByteArrayToObject(savedOptionLocal.Value);
							}
						}

						break;
					}
				}

				foreach (RecentCalendarsForTemplate recentCalendars in m_programSettings.RecentCalendars)
				{
					if (recentCalendars.TemplateTitle == selectedTemplate.Title)
					{
						foreach (ICalendarSource calendarSource in m_calendarCollection)
						{
							calendarSource.IsSelected = recentCalendars.CalendarIds.Contains(calendarSource.CalendarId);
						}

						break;
					}
				}

				GenerateCalendar(selectedTemplate);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.", "Unable to Use Template", MessageBoxButtons.OK, MessageBoxIcon.Information);
				m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
			}
		}

		private void GenerateCalendar(TemplateFile selectedTemplate)
		{
			try
			{
				this.SaveSettings();
				this.SaveCalendars();

				Settings.Default.Save();

				WdAlertLevel previousAlertLevel = this.Application.DisplayAlerts;
				var status = new Status();
				var dialog = new FormProgress(status);

				try
				{
					if (selectedTemplate != null)
					{
						if (m_programSettings.RecentTemplateTitles.Contains(selectedTemplate.Title))
						{
							m_programSettings.RecentTemplateTitles.Remove(selectedTemplate.Title);
						}

						m_programSettings.RecentTemplateTitles.Insert(0, selectedTemplate.Title);

						if (m_programSettings.RecentTemplateTitles.Count > 8)
						{
							m_programSettings.RecentTemplateTitles.RemoveRange(8, m_programSettings.RecentTemplateTitles.Count - 8);
						}

						bool found = false;

						foreach (RecentCalendarsForTemplate recentCalendars in m_programSettings.RecentCalendars)
						{
							if (recentCalendars.TemplateTitle == selectedTemplate.Title)
							{
								recentCalendars.CalendarIds.Clear();

								foreach (ICalendarSource calendarSource in m_calendarCollection)
								{
									if (calendarSource.IsSelected)
									{
										recentCalendars.CalendarIds.Add(calendarSource.CalendarId);
									}
								}

								found = true;
								break;
							}
						}

						if (!found)
						{
							var recentCalendars = new RecentCalendarsForTemplate();
							recentCalendars.TemplateTitle = selectedTemplate.Title;

							foreach (ICalendarSource calendarSource in m_calendarCollection)
							{
								if (calendarSource.IsSelected)
								{
									recentCalendars.CalendarIds.Add(calendarSource.CalendarId);
								}
							}

							m_programSettings.RecentCalendars.Add(recentCalendars);
						}
					}
					else
					{
						if (m_programSettings.RecentTemplateTitles.Contains(m_programSettings.DefaultTemplateTitle))
						{
							System.Windows.Forms.MessageBox.Show("The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.", "Unable to Use Template", MessageBoxButtons.OK, MessageBoxIcon.Information);
							m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
						}

						return;
					}

					Globals.Ribbons.PrintableCalRibbon.RefreshQuickCalendarButton();

					dialog.Show();
	 
					this.Application.DisplayAlerts = WdAlertLevel.wdAlertsNone;

					if (m_activeTaskPane != null)
					{
						m_activeTaskPane.Visible = false;
					}

					string filePath = Path.GetTempFileName() + ".xlsx";
					bool useCurrentDocument = m_programSettings.TargetCurrent;

					selectedTemplate.CreateWorkbook(filePath);

					Workbook excelWorkbook = null;
				
					Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
					excelApp.Visible = false;
					excelApp.DisplayAlerts = false;
					excelApp.AlertBeforeOverwriting = false;

					var excelInstance = excelApp;

					Workbooks workbooks = excelInstance.Workbooks;
					excelWorkbook = workbooks.Open(filePath, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);

					if (m_programSettings.PaperSize != PaperSize.Default) {
						PaperInfo paperInfo = PaperSizes.Get(m_programSettings.PaperSize);

						var worksheets = excelWorkbook.Worksheets;
						foreach (Worksheet worksheet in worksheets) {
							PageSetup pageSetup = worksheet.PageSetup;

							try {
								pageSetup.PaperSize = paperInfo.XlPaperSize;
							} catch { }

							if (Marshal.IsComObject(pageSetup)) Marshal.ReleaseComObject(pageSetup);
							if (Marshal.IsComObject(worksheet)) Marshal.ReleaseComObject(worksheet);
						}
						if (Marshal.IsComObject(worksheets)) Marshal.ReleaseComObject(worksheets);
					}					
					
					var excelApplication = excelWorkbook.Application;
				
					try
					{
						excelApplication.ScreenUpdating = false;
						excelApplication.Calculation = XlCalculation.xlCalculationManual;
						excelApplication.EnableEvents = false;

						foreach (Lazy<ITemplate, ITemplateType> template in m_templates)
						{
							if (selectedTemplate.Type == template.Metadata.Style)
							{
								status.StartOperation("Generating " + template.Metadata.Style + "...", 100);
								template.Value.Generate(excelWorkbook, m_calendarCollection, status);
								status.EndOperation();
								break;
							}
						}
					}
					finally
					{
						excelApplication.ScreenUpdating = true;
						excelApplication.Calculation = XlCalculation.xlCalculationAutomatic;
						excelApplication.EnableEvents = true;
					}

					TemplateSettings modifiableTemplateSettings = null;

					foreach (TemplateSettings templateSetting in m_programSettings.TemplateSettings)
					{
						if (templateSetting.Style == selectedTemplate.Type)
						{
							modifiableTemplateSettings = templateSetting;
							break;
						}
					}

					if (modifiableTemplateSettings == null)
					{
						modifiableTemplateSettings = new TemplateSettings();
						modifiableTemplateSettings.Style = selectedTemplate.Type;
						modifiableTemplateSettings.OutputOptions = new OutputOptions();
					}

					if (modifiableTemplateSettings.OutputOptions == null)
					{
						modifiableTemplateSettings.OutputOptions = new OutputOptions();
					}

					Document document = this.Application.ActiveDocument;

					if (!useCurrentDocument)
					{
						Documents documents = this.Application.Documents;
						object documentType = System.Type.Missing;
						document = documents.Add(ref documentType, ref missing, ref missing, ref missing);
						document.Activate();
						if (Marshal.IsComObject(documents)) Marshal.ReleaseComObject(documents);
					}

					Window docWindow = document.ActiveWindow;
					View view = docWindow.View;

					view.TableGridlines = false;

					if (!useCurrentDocument)
					{
						var sel = this.Application.Selection;

						var pageSetup = sel.PageSetup;
						pageSetup.TopMargin = modifiableTemplateSettings.OutputOptions.PageMarginTopPts;
						pageSetup.BottomMargin = modifiableTemplateSettings.OutputOptions.PageMarginBottomPts;
						pageSetup.LeftMargin = modifiableTemplateSettings.OutputOptions.PageMarginLeftPts;
						pageSetup.RightMargin = modifiableTemplateSettings.OutputOptions.PageMarginRightPts;

						if (m_programSettings.PaperSize != PaperSize.Default) {
							PaperInfo paperInfo = PaperSizes.Get(m_programSettings.PaperSize);

							var docPageSetup = document.PageSetup;
							docPageSetup.PaperSize = paperInfo.WdPaperSize;
							if (Marshal.IsComObject(docPageSetup)) Marshal.ReleaseComObject(docPageSetup);
						}

						if (Marshal.IsComObject(pageSetup)) Marshal.ReleaseComObject(pageSetup);
						if (Marshal.IsComObject(sel)) Marshal.ReleaseComObject(sel);
					}

					if (m_programSettings.DefaultTheme.Length > 0 && File.Exists(m_programSettings.DefaultTheme)) {
						excelWorkbook.ApplyTheme(m_programSettings.DefaultTheme);
					}

					var workSheets = excelWorkbook.Worksheets;

					foreach (Worksheet sheet in workSheets)
					{
						if (!useCurrentDocument) {
							var sel = this.Application.Selection;
							var pageSetup = sel.PageSetup;

							if (modifiableTemplateSettings.OutputOptions.IsOrientationPortrait) {
								pageSetup.Orientation = WdOrientation.wdOrientPortrait;
							} else {
								pageSetup.Orientation = WdOrientation.wdOrientLandscape;
							}

							if (Marshal.IsComObject(pageSetup)) Marshal.ReleaseComObject(pageSetup);
							if (Marshal.IsComObject(sel)) Marshal.ReleaseComObject(sel);
						}

						try {
							Paste(sheet, modifiableTemplateSettings);
						} catch {
							Paste(sheet, modifiableTemplateSettings);
						}
					}

					excelWorkbook.Save();
					((_Workbook)excelWorkbook).Close(missing, missing, missing);
					excelInstance.Quit();

					if (Marshal.IsComObject(workSheets)) Marshal.ReleaseComObject(workSheets);
					if (Marshal.IsComObject(view)) Marshal.ReleaseComObject(view);
					if (Marshal.IsComObject(docWindow)) Marshal.ReleaseComObject(docWindow);
					if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
					if (Marshal.IsComObject(excelWorkbook)) Marshal.ReleaseComObject(excelWorkbook);
					if (Marshal.IsComObject(workbooks)) Marshal.ReleaseComObject(workbooks);
					if (Marshal.IsComObject(excelApplication)) Marshal.ReleaseComObject(excelApplication);
					if (Marshal.IsComObject(excelInstance)) Marshal.ReleaseComObject(excelInstance);
				
					excelInstance = null;

					dialog.Close();
					dialog.Dispose();
				}
				catch (Exception ex)
				{
					FormError.ShowError(ex);
				}
				finally
				{
					dialog.Close();
					dialog.Dispose();
					this.Application.DisplayAlerts = previousAlertLevel;
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void Paste(Worksheet ws, TemplateSettings templateSettings) {
			// clear any clipboard text
			Clipboard.Clear();

			// copy used range to clipboard
			var usedRange = ws.UsedRange;
			usedRange.Copy(Type.Missing);
					
			// get a selection and count pages
			Selection paste = this.Application.Selection;

			int pgNum = paste.get_Information(WdInformation.wdActiveEndPageNumber);
			int pgEnd = paste.Start;

			// paste calendar to a selection
			object Nothing = System.Type.Missing;
			object containerType = true;
			object dataType = WdPasteDataType.wdPasteOLEObject;
			object placement = WdOLEPlacement.wdInLine;

			if (m_programSettings.InsertAsPicture) {
				dataType = WdPasteDataType.wdPasteMetafilePicture;
				containerType = false;
			}

			paste.PasteSpecial(ref Nothing, ref containerType, ref placement, ref Nothing, ref dataType, ref Nothing, ref Nothing);

			// extend selection to include pasted calendar
			object unit = WdUnits.wdCharacter;
			object count = 1;
			object extend = WdMovementType.wdExtend;

			pgEnd = paste.Start;

			paste.MoveLeft(ref unit, ref count, ref extend);

			// size pasted calendar to page width
			InlineShape pickShape = paste.InlineShapes[1];
			pickShape.LockAspectRatio = Microsoft.Office.Core.MsoTriState.msoTrue;
            
			var pageSetup = paste.PageSetup;
			float pageWidth = pageSetup.PageWidth - pageSetup.LeftMargin - pageSetup.RightMargin;
			float pageHeight = pageSetup.PageHeight - pageSetup.BottomMargin - pageSetup.TopMargin;

			float resizeRatio = pageWidth / pickShape.Width;
			pickShape.Height = pickShape.Height * resizeRatio;
			pickShape.Width = pickShape.Width * resizeRatio;

			if (pickShape.Height > pageHeight) {
				resizeRatio = pageHeight / pickShape.Height;
				pickShape.Height = pickShape.Height * resizeRatio;
				pickShape.Width = pickShape.Width * resizeRatio;
			}

			// collapse selection
			containerType = WdMovementType.wdMove;
			paste.MoveRight(ref unit, ref count, ref containerType);

			if (Marshal.IsComObject(pageSetup)) Marshal.ReleaseComObject(pageSetup);
			if (Marshal.IsComObject(pickShape)) Marshal.ReleaseComObject(pickShape);
			if (Marshal.IsComObject(paste)) Marshal.ReleaseComObject(paste);
			if (Marshal.IsComObject(usedRange)) Marshal.ReleaseComObject(usedRange);
		}

		private static void Application_DocumentChange() {}

		private void Application_DocumentBeforeClose(Document doc, ref bool cancel)
		{
			try
			{
				Microsoft.Office.Tools.CustomTaskPane closingPane = CustomTaskPanes.FirstOrDefault(taskPane => taskPane.Window == doc.ActiveWindow);
				if (closingPane != null)
				{
					var control = (ControlMain)closingPane.Control;
					control.GenerateCalendarCommanded -= mainControl_GenerateCalendarCommanded;
					control.DateSelected -= mainControl_DateSelected;
					control.InsertLegendCommanded -= mainControl_InsertLegendCommanded;
					control.Dispose();

					CustomTaskPanes.Remove(closingPane);
					if (closingPane == m_activeTaskPane) m_activeTaskPane = null;
				}
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void Application_DocumentOpen(Document doc)
		{
			try
			{
				CreateTaskPane(doc);
			}
			catch (Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void settingsTimer_Tick(object sender, EventArgs e) {
			try {
				if (m_activeTaskPane != null && m_activeTaskPane.Visible) {
					if (m_activeTaskPane.Width != Settings.Default.TaskPaneWidth) {
						Settings.Default.TaskPaneWidth = m_activeTaskPane.Width;
					}
				}
			} catch { }
		}

		private static void taskPane_VisibleChanged(object sender, EventArgs e) {
			try {
				var taskPane = (Microsoft.Office.Tools.CustomTaskPane)sender;
				Settings.Default.TaskPaneWidth = taskPane.Width;

				if (!taskPane.Visible) {
					Globals.Ribbons.PrintableCalRibbon.toggleButtonShow.Checked = false;
					Globals.Ribbons.PrintableCalRibbon.toggleButtonDatePicker.Checked = false;
					Globals.Ribbons.PrintableCalRibbon.toggleButtonLegend.Checked = false;
				}
			} catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}

		private void ThisAddIn_Startup(object sender, EventArgs e) {
			m_context = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
			VersionInfo.CurrentVersion = GetType().Assembly.GetName().Version;
			FormError.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
			DataUtils.DeployAddins();
			DataUtils.DeployTemplates();

			// The plug-ins in the add-in folder, each from the types of it that load: under Mono a
			// plug-in that also holds WPF views can't load those, and still takes part.
			var catalog = new System.ComponentModel.Composition.Hosting.AggregateCatalog();
			foreach (string file in Directory.GetFiles(FileUtils.AddinPath, "Pribedex.PrintableCal.Addins.*.dll")) {
				Type[] types;
				try {
					types = System.Reflection.Assembly.LoadFrom(file).GetTypes();
				} catch (System.Reflection.ReflectionTypeLoadException ex) {
					types = ex.Types.Where(t => t != null).ToArray();
				}
				catalog.Catalogs.Add(new System.ComponentModel.Composition.Hosting.TypeCatalog(types.Where(PartLoads)));
			}
			m_compositionContainer = new System.ComponentModel.Composition.Hosting.CompositionContainer(catalog);
			System.ComponentModel.Composition.AttributedModelServices.ComposeParts(m_compositionContainer, this);

			try {
				if (File.Exists(FileUtils.SettingsDataFile)) {
					using (FileStream stream = File.OpenRead(FileUtils.SettingsDataFile)) {
						m_programSettings = Serializer.Deserialize<ProgramSettings>(stream);
					}
				}
				if (File.Exists(FileUtils.CalendarsDataFile)) {
					using (FileStream stream = File.OpenRead(FileUtils.CalendarsDataFile)) {
						m_calendarData = Serializer.Deserialize<Calendars>(stream);
					}
				}
				WebUtils.UpdateDefaultWebProxy(m_programSettings);
			} catch { }

			m_calendarCollection = new CalendarCollection(m_programSettings);
			foreach (CalendarData data in m_calendarData.Data) {
				ICalendarSource calendarSource = DataUtils.ConvertToCalendarSource(data, m_calendarSourceTypes);
				if (calendarSource != null) {
					m_calendarCollection.Add(calendarSource);
				}
			}

			m_settingsTimer.Interval = 1000;
			m_settingsTimer.Tick += settingsTimer_Tick;
			m_settingsTimer.Start();

			this.Application.NewDocument += ThisAddIn_NewDocument;
			this.Application.DocumentOpen += Application_DocumentOpen;
			this.Application.DocumentBeforeClose += Application_DocumentBeforeClose;
			this.Application.WindowActivate += Application_WindowActivate;
			this.Application.DocumentChange += Application_DocumentChange;
			if (this.Application.ActiveDocument != null) {
				CreateTaskPane(this.Application.ActiveDocument);
			}

			// At most one check a day, when the settings ask for it.
			if (m_programSettings.AutoUpdateCheckEnabled && new DateTime(m_programSettings.DateLastCheckedForUpdates).Date < DateTime.Today) {
				m_programSettings.DateLastCheckedForUpdates = DateTime.Now.Ticks;
				m_updateChecker = new UpdateChecker();
				m_updateChecker.UpdateCheckCompleted += updateChecker_UpdateCheckCompleted;
				m_updateChecker.CheckForUpdates();
			}
		}

		// A plug-in type MEF can read (some compiler-generated types of WPF plug-ins can't load under Mono).
		private static bool PartLoads(Type type) {
			try {
				return new System.ComponentModel.Composition.Hosting.TypeCatalog(type).Parts.Sum(p => p.ExportDefinitions.Count() + p.ImportDefinitions.Count()) >= 0;
			} catch (SystemException) {
				return false;
			}
		}

		private void ThisAddIn_Shutdown(object sender, EventArgs e) {
			m_settingsTimer.Stop();
			SaveSettings();
			SaveCalendars();
			Settings.Default.Save();
		}

		private void mainControl_GenerateCalendarCommanded(object sender, EventArgs e) {
			try {
				var mainControl = (ControlMain) sender;
				var selectedTemplate = mainControl.SelectedTemplate;
				GenerateCalendar(selectedTemplate);
			}
			catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}

		private void mainControl_DateSelected(object sender, SelectedDateArgs e) {
			try {
				Selection selection = this.Application.Selection;
				Options options = this.Application.Options;

				if (options.Overtype) {
					options.Overtype = false;
				}

				string dateString = e.SelectedDate.ToLongDateString() + " ";

				if (m_programSettings.InsertDateFormat == "Short") {
					dateString = e.SelectedDate.ToShortDateString() + " ";
				}

				if (selection.Type == WdSelectionType.wdSelectionIP) {
					selection.TypeText(dateString);
				} else if (selection.Type == WdSelectionType.wdSelectionNormal) {
					if (options.ReplaceSelection) {
						object direction = WdCollapseDirection.wdCollapseStart;
						selection.Collapse(ref direction);
					}

					selection.TypeText(dateString);
				}

				if (Marshal.IsComObject(options)) Marshal.ReleaseComObject(options);
				if (Marshal.IsComObject(selection)) Marshal.ReleaseComObject(selection);
			}
			catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}

		private void mainControl_InsertLegendCommanded(object sender, EventArgs e) {
			try {
				var document = this.Application.ActiveDocument;

				if (document != null) {
					var selection = this.Application.Selection;

					switch (selection.Type) {
						case WdSelectionType.wdNoSelection:
						case WdSelectionType.wdSelectionFrame:
						case WdSelectionType.wdSelectionRow:
						case WdSelectionType.wdSelectionShape:

							break;

						default:
							Microsoft.Office.Interop.Word.Range range = selection.Range;

							using (var graphics = ((System.Windows.Forms.Control)sender).CreateGraphics()) {
								using (var calendarLegend = new CalendarLegend(m_calendarCollection, graphics, m_programSettings.LegendSettings.MaxColumns, Color.FromArgb(m_programSettings.LegendSettings.ForegroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BackgroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BorderColorARGB))) {
									Bitmap legendBitmap = calendarLegend.Image;
									string imagePath = Path.GetTempFileName();

									// save the image to a file temporarily so we can insert it into the document
									legendBitmap.Save(imagePath, ImageFormat.Png);
									InlineShapes inlineShapes = range.InlineShapes;
									inlineShapes.AddPicture(imagePath, false, true, Type.Missing).ConvertToShape().ZOrder(Microsoft.Office.Core.MsoZOrderCmd.msoBringInFrontOfText);

									File.Delete(imagePath);
									if (Marshal.IsComObject(inlineShapes)) Marshal.ReleaseComObject(inlineShapes);
								}
							}

							if (Marshal.IsComObject(range)) Marshal.ReleaseComObject(range);
							break;
					}

					if (Marshal.IsComObject(selection)) Marshal.ReleaseComObject(selection);
					if (Marshal.IsComObject(document)) Marshal.ReleaseComObject(document);
				}
			} catch (Exception ex) {
				FormError.ShowError(ex);
			}
		}
	#endregion

		#region VSTO generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InternalStartup()
		{
			this.Startup += new EventHandler(ThisAddIn_Startup);
			this.Shutdown += new EventHandler(ThisAddIn_Shutdown);

		}
		#endregion
	}
}
