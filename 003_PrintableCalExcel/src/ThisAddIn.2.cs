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
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	[StartupObject(0)]
	public sealed partial class ThisAddIn
	{
		#region Fields

		private Dictionary<Workbook, CustomTaskPane> m_taskPanes;
		private ICalendarCollection m_calendarCollection;
		private CompositionContainer m_compositionContainer;
		private CustomTaskPane m_activeTaskPane;
		private FormValidation m_validationForm;
		private bool m_editTemplateCommanded;
		private TemplateFile m_editTemplate;
		private UpdateChecker m_updateChecker;
		private FormUpdate m_updateForm;
		private SynchronizationContext m_context;
		private System.Windows.Forms.Timer m_settingsTimer;

		[ImportMany]
		private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates;
		[ImportMany]
		private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> m_calendarSourceTypes;

		private ProgramSettings m_programSettings;
		private Calendars m_calendarData;

		private bool m_showTemplateOverwritePrompt;

		#endregion

		#region Properties

		public CustomTaskPane ActiveTaskPane
		{
			get
			{
				return m_activeTaskPane;
			}
		}

		public IEnumerable<Lazy<ITemplate, ITemplateType>> Templates
		{
			get
			{
				return m_templates;
			}
		}
		#endregion

		private void SaveSettings()
		{
			try
			{
				// The data folder is created on first save; any failure while writing settings is
				// ignored.
				if(!Directory.Exists(FileUtils.RoamingDataPath))
				{
					Directory.CreateDirectory(FileUtils.RoamingDataPath);
				}

				using(StreamWriter streamWriter = new StreamWriter(FileUtils.SettingsDataFile, false))
				{
					ProtoBuf.Serializer.Serialize(streamWriter.BaseStream, m_programSettings);
					streamWriter.Flush();
					streamWriter.Close();
				}
			}
			catch
			{
			}
		}

		private void SaveCalendars()
		{
			try
			{
				if(!Directory.Exists(FileUtils.LocalDataPath))
				{
					Directory.CreateDirectory(FileUtils.LocalDataPath);
				}

				// save calendars
				if(m_calendarCollection.Count > 0)
				{
					m_calendarData.Data.Clear();
					// Calendars that share a CalendarId are saved only once, keeping the first
					// occurrence.
					List<string> addedCalendars = new List<string>();
					foreach(ICalendarSource calendar in m_calendarCollection)
					{
						if(!addedCalendars.Contains(calendar.CalendarId))
						{
							m_calendarData.Data.Add(DataUtils.ConvertToCalendarData(calendar));
							addedCalendars.Add(calendar.CalendarId);
						}
					}

					using(StreamWriter streamWriter = new StreamWriter(FileUtils.CalendarsDataFile, false))
					{
						ProtoBuf.Serializer.Serialize(streamWriter.BaseStream, m_calendarData);
						streamWriter.Flush();
						streamWriter.Close();
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("An error occurred while attempting to save the list of calendar data sources:\n" + ex.Message, "PrintableCal - Error Saving Data", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void updateChecker_UpdateCheckCompleted(object sender, UpdateInfo updateInfo)
		{
			// The update check reports from another thread; Send runs the handling synchronously
			// on the captured UI context so forms are created on the UI thread.
			m_context.Send((d) => ProcessUpdateInfo(updateInfo), null);
		}

		private void ProcessUpdateInfo(UpdateInfo updateInfo)
		{
			if(updateInfo.UpdateIsAvailable)
			{
				m_updateForm = FormUpdate.CreateInstance(m_programSettings, m_calendarSourceTypes, AddInType.Word, updateInfo);
				// A visible update form is brought forward instead of opening a second modal
				// dialog.
				if(!m_updateForm.Visible)
				{
					m_updateForm.ShowDialog();
				}
				else
				{
					m_updateForm.BringToFront();
				}
			}
		}

		private void Application_WindowActivate(Workbook wb, Window wn)
		{
			try
			{
				if(m_taskPanes.ContainsKey(wb))
				{
					m_activeTaskPane = m_taskPanes[wb];
					Globals.Ribbons.Ribbon1.MainControl = (ControlMain)m_activeTaskPane.Control;
				}
				else
				{
					this.CreateTaskPane(wb);
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void Application_WorkbookActivate(Workbook wb)
		{
			try
			{
				if(m_taskPanes.ContainsKey(wb))
				{
					m_activeTaskPane = m_taskPanes[wb];
					Globals.Ribbons.Ribbon1.MainControl = (ControlMain)m_activeTaskPane.Control;
				}
				else
				{
					this.CreateTaskPane(wb);
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void ThisAddIn_NewWorkbook(Workbook wb)
		{ }

		private bool IsExcel2013
		{
			get
			{
				bool is2013plus = false;
				double version = 14.0;
				double.TryParse(Application.Version, out version);
				// An unparseable version string makes TryParse set version to 0, so it is treated
				// as older than 2013.
				if (version > 14.0)
				{
					is2013plus = true;
				}
				return is2013plus;
			}
		}

		private void CreateTaskPane(Workbook wb)
		{
			CustomTaskPane taskPane = null;

			
			double version = 14.0;
			double.TryParse(Application.Version, out version);

			// Before Excel 2013 (version 14 or lower) a single task pane is shared by all
			// workbooks; from 2013 each workbook window gets its own pane.
			if (!IsExcel2013)
			{
				taskPane = m_activeTaskPane;
			}
			else
			{
				if (m_taskPanes.ContainsKey(wb))
				{
					taskPane = m_taskPanes[wb];
				}
			}

			if(taskPane == null)
			{
				ControlMain newMainControl = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Excel);
				newMainControl = new ControlMain(m_calendarData, m_programSettings, m_calendarCollection, m_templates, m_calendarSourceTypes, AddInType.Excel);
				newMainControl.EditTemplateCommanded += new ControlMain.EditTemplateEventHandler(mainControl_EditTemplateCommanded);
				newMainControl.SaveTemplateCommanded += mainControl_SaveTemplateCommanded;
				newMainControl.GenerateCalendarCommanded += mainControl_GenerateCalendarCommanded;
				newMainControl.DateSelected += mainControl_DateSelected;
				newMainControl.InsertLegendCommanded += mainControl_InsertLegendCommanded;

				Globals.Ribbons.Ribbon1.MainControl = newMainControl;
				taskPane = this.CustomTaskPanes.Add(newMainControl, "PrintableCal");
				// The pane opens at the width last remembered by the settings timer or the
				// visibility handler.
				taskPane.Width = global::PrintableCalExcel.Properties.Settings.Default.TaskPaneWidth;
				taskPane.VisibleChanged += taskPane_VisibleChanged;

				// The pane is recorded per workbook even when it is the shared pre-2013 pane, so
				// activation events find it later.
				m_taskPanes.Add(wb, taskPane);
			}

				m_activeTaskPane = taskPane;
		}

		public void GenerateCalendar()
		{
			TemplateFile windowTemplate = null;
			List<TemplateFile> templateFiles = DataUtils.GetTemplateFiles();
			foreach(TemplateFile fileItem in templateFiles)
			{
				if(fileItem.Title == m_programSettings.DefaultTemplateTitle)
				{
					windowTemplate = fileItem;
					break;
				}
			}

			if(windowTemplate != null)
			{
				ITemplate template = null;
				foreach(Lazy<ITemplate, ITemplateType> templateItem in m_templates)
				{
					if(templateItem.Metadata.Style == windowTemplate.Type)
					{
						template = templateItem.Value;
						break;
					}
				}

				// Only the first saved settings entry with a matching template style is applied:
				// all options are reset to defaults, then persistent options whose label matches
				// are restored.
				foreach(TemplateSettings savedTemplateSettings in m_programSettings.TemplateSettings)
				{
					if(savedTemplateSettings.Style == windowTemplate.Type)
					{
						// reset values
						foreach(ITemplateOption option in template.TemplateOptions)
						{
							option.ResetValue();
						}

						foreach(ExtendedOption savedOption in savedTemplateSettings.ExtendedOptions)
						{
							ITemplateOption templateOption = template.TemplateOptions.Find(option => option.Label == savedOption.Label);
							if(templateOption != null)
							{
								if(templateOption.IsPersistent)
								{
									templateOption.Value = DataUtils.ByteArrayToObject(savedOption.Value);
								}
							}
						}
						break;
					}
				}

				// Calendar selection is restored from the recent list for this template title;
				// calendars not listed become unselected.
				foreach(RecentCalendarsForTemplate templateSettings in m_programSettings.RecentCalendars)
				{
					if(templateSettings.TemplateTitle == windowTemplate.Title)
					{
						foreach(ICalendarSource calendarSource in m_calendarCollection)
						{
							calendarSource.IsSelected = templateSettings.CalendarIds.Contains(calendarSource.CalendarId);
						}
						break;
					}
				}

				GenerateCalendar(windowTemplate);
			}
			else
			{
				MessageBox.Show(
					"The template named '" + m_programSettings.DefaultTemplateTitle + "' could not be found.",
					"Unable to Use Template",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
				// A default template that no longer exists is dropped from the recent template
				// list.
				m_programSettings.RecentTemplateTitles.Remove(m_programSettings.DefaultTemplateTitle);
			}
		}

		private void Application_WorkbookBeforeClose(Workbook wb, ref bool Cancel)
		{
		}

		private void Application_WorkbookOpen(Workbook wb)
		{
			try
			{
				CreateTaskPane(wb);

				// A workbook opened after an edit command is the temporary template workbook, so
				// the panel switches to the save-template view for it and the flag is cleared.
				if(m_editTemplateCommanded)
				{
					Globals.Ribbons.Ribbon1.toggleButtonSaveAsTemplate.Checked = true;
					Globals.Ribbons.Ribbon1.MainControl.VisibleControl = "Save Template";
					Globals.Ribbons.Ribbon1.MainControl.SelectedTemplate = m_editTemplate;
					this.ActiveTaskPane.Visible = true;
					m_editTemplateCommanded = false;
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void Application_SheetSelectionChange(object sh, Range target)
		{
			try
			{
				if(Globals.Ribbons.Ribbon1.MainControl != null)
				{
					ControlMain controlMain = Globals.Ribbons.Ribbon1.MainControl;
					// Only a single cell holding a date updates the panel's date picker; errors
					// from reading the selection are ignored.
					if(controlMain.Visible && controlMain.Initialized && target.Cells.Count == 1 && target.Value is DateTime)
					{
						controlMain.SelectDate((DateTime)target.Value);
					}
				}
			}
			catch
			{ }
		}

		private void mainControl_DateSelected(object sender, SelectedDateArgs e)
		{
			try
			{
				Range activeCell = this.Application.ActiveCell;
				if(activeCell != null)
				{
					// Only "Short" and "Long" change the number format; any other setting leaves
					// the cell's existing format.
					switch(m_programSettings.InsertDateFormat)
					{
						case "Short": activeCell.NumberFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern; break;
						case "Long": activeCell.NumberFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongDatePattern; break;
					}
					activeCell.Value = e.SelectedDate;

					// let AutoFit widen the column, but never make it narrower than before
					double currentWidth = activeCell.ColumnWidth;
					activeCell.EntireColumn.AutoFit();
					if (activeCell.ColumnWidth < currentWidth)
					{
						activeCell.ColumnWidth = currentWidth;
					}
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void mainControl_InsertLegendCommanded(object sender, EventArgs e)
		{
			try
			{
				ControlMain controlMain = (ControlMain)sender;
				Range activeCell = this.Application.ActiveCell;

				if (activeCell != null)
				{
					if (m_programSettings.LegendSettings.InsertLegendAsPicture)
					{
						using (Graphics graphics = controlMain.CreateGraphics())
						using (CalendarLegend calendarLegend = new CalendarLegend(m_calendarCollection, graphics, m_programSettings.LegendSettings.MaxColumns, Color.FromArgb(m_programSettings.LegendSettings.ForegroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BackgroundColorARGB), Color.FromArgb(m_programSettings.LegendSettings.BorderColorARGB)))
						{
							Bitmap legendImage = calendarLegend.Image;
							string tempFilePath = System.IO.Path.GetTempFileName();
							legendImage.Save(tempFilePath, System.Drawing.Imaging.ImageFormat.Png);

							Worksheet worksheet = this.Application.ActiveSheet;
							float left = Convert.ToSingle(activeCell.Left);
							float top = Convert.ToSingle(activeCell.Top);
							// Bitmap pixels are converted to points using the image's own DPI, so
							// a 192-pixel-wide image at 96 DPI becomes 144 points wide.
							float widthInPoints = legendImage.Width * 72.0f / legendImage.HorizontalResolution;
							float heightInPoints = legendImage.Height * 72.0f / legendImage.VerticalResolution;
							// The picture is embedded, not linked (msoFalse, msoTrue), so the
							// temporary PNG can be deleted right after.
							worksheet.Shapes.AddPicture(tempFilePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, left, top, widthInPoints, heightInPoints);
							System.IO.File.Delete(tempFilePath);
						}
					}
					else
					{
						Worksheet worksheet = this.Application.ActiveSheet;
						int initialRow = activeCell.Row;
						int initialColumn = activeCell.Column;
						int row = initialRow;
						int column = initialColumn;
						int lastColumn = initialColumn;

						LegendSettings legendSettings = m_programSettings.LegendSettings;
						var calendars = m_calendarCollection.SelectedCalendars;
						int rowsLeft = calendars.Count;
						int columnsToFill;
						// When every selected calendar fits in one row, each column holds exactly
						// one entry.
						if (legendSettings.MaxColumns >= calendars.Count)
						{
							columnsToFill = calendars.Count;
							rowsLeft = 1;
						}
						else
						{
							columnsToFill = legendSettings.MaxColumns;
							// More calendars than allowed columns: rows per column is the ceiling
							// of count over columns, so 7 calendars in 3 columns gives 3 rows.
							rowsLeft = (int)Math.Ceiling(calendars.Count / (double)columnsToFill);
						}
						lastColumn = initialColumn + columnsToFill - 1;

						int calendarsAdded = 0;
						foreach (var calendar in calendars)
						{
							Range cell = worksheet.Cells[row, column];
							cell.Value = calendar.CalendarName;
							if (calendar.ItemAppearance.FontSize > 1)
							{
								cell.Font.Size = calendar.ItemAppearance.FontSize;
							}
							if (!string.IsNullOrEmpty(calendar.ItemAppearance.FontName))
							{
								cell.Font.Name = calendar.ItemAppearance.FontName;
							}
							cell.Font.Bold = calendar.ItemAppearance.IsBold;
							cell.Font.Italic = calendar.ItemAppearance.IsItalic;
							cell.Font.Underline = calendar.ItemAppearance.IsUnderline;
							cell.Font.Color = ColorTranslator.ToOle(calendar.ItemAppearance.ForeColor);
							cell.Interior.Color = ColorTranslator.ToOle(calendar.ItemAppearance.BackgroundColor);

							// A fully transparent border colour means no border is applied.
							if (calendar.ItemAppearance.BorderColor.A != 0)
							{
								try
								{
									int borderColor = ColorTranslator.ToOle(calendar.ItemAppearance.BorderColor);
									// Borders and conditional formats are only rewritten when the
									// colour or line style differs, leaving already matching cells
									// untouched.
									if (cell.Borders.Color != borderColor || cell.Borders.LineStyle.ToString() != XlLineStyle.xlContinuous.ToString())
									{
										// Conditional formats on the cell are removed before the
										// border is set.
										cell.FormatConditions.Delete();
										cell.Borders.LineStyle = XlLineStyle.xlContinuous;
										cell.Borders.Color = borderColor;
									}
								}
								catch
								{ }
							}

							row += 1;
							calendarsAdded += 1;
							if ((row - initialRow) >= rowsLeft)
							{
								if (lastColumn > column)
								{
									// After each column fills, the remaining calendars are spread
									// over the remaining columns. Example: 7 calendars, MaxColumns
									// 3 gives 3 rows; after column one holds 3, the 4 left over 2
									// columns give 2 rows each. Once column reaches lastColumn the
									// row count is kept as it is.
									rowsLeft = Convert.ToInt32(Math.Ceiling((calendars.Count - calendarsAdded) / Convert.ToDouble(lastColumn - column)));
								}
								row = initialRow;
								column += 1;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		private void mainControl_GenerateCalendarCommanded(object sender, EventArgs e)
		{
			ControlMain controlMain = (ControlMain)sender;
			TemplateFile template = controlMain.SelectedTemplate;

			this.GenerateCalendar(template);
		}

		private void mainControl_EditTemplateCommanded(object sender, Pribedex.PrintableCal.UI.Controls.TemplateEventArgs e)
		{
			m_editTemplateCommanded = true;
			ControlMain controlMain = (ControlMain)sender;
			Globals.Ribbons.Ribbon1.toggleButtonShow.Checked = false;
			Globals.Ribbons.Ribbon1.toggleButtonCustomize.Checked = false;
			m_showTemplateOverwritePrompt = false;

			controlMain.SelectedTemplate = e.Template;
			m_editTemplate = e.Template;

			// The template is written to a temporary .xlsx and opened; the WorkbookOpen handler
			// then shows the save-template view.
			string tempPath = System.IO.Path.GetTempFileName() + ".xlsx";
			e.Template.CreateWorkbook(tempPath);
			this.Application.Workbooks.Open(tempPath);
		}

		private void validationForm_SaveTemplateWithWarningsCommanded(object sender, SaveTemplateCommandedEventArgs e)
		{
			// Saving from the validation form passes false, so validation is not repeated for a
			// template already saved with warnings.
			this.SaveTemplate(e, false);
		}

		private void mainControl_SaveTemplateCommanded(object sender, SaveTemplateCommandedEventArgs e)
		{
			this.SaveTemplate(e, true);
		}

		private void settingsTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// Only a visible pane's width is remembered, and only when it has changed.
				if(m_activeTaskPane != null && m_activeTaskPane.Visible)
				{
					int savedWidth = global::PrintableCalExcel.Properties.Settings.Default.TaskPaneWidth;
					int currentWidth = m_activeTaskPane.Width;
					if(currentWidth != savedWidth)
					{
						global::PrintableCalExcel.Properties.Settings.Default.TaskPaneWidth = m_activeTaskPane.Width;
					}
				}
			}
			catch
			{ }
		}

		private void taskPane_VisibleChanged(object sender, EventArgs e)
		{
			try
			{
				CustomTaskPane taskPane = (CustomTaskPane)sender;
				// The current width is stored on both hiding and showing; hiding also unchecks the
				// ribbon toggles that show the panel.
				global::PrintableCalExcel.Properties.Settings.Default.TaskPaneWidth = taskPane.Width;
				if (!taskPane.Visible)
				{
					Globals.Ribbons.Ribbon1.toggleButtonShow.Checked = false;
					Globals.Ribbons.Ribbon1.toggleButtonSaveAsTemplate.Checked = false;
					Globals.Ribbons.Ribbon1.toggleButtonDatePicker.Checked = false;
					Globals.Ribbons.Ribbon1.toggleButtonLegend.Checked = false;
				}
			}
			catch(Exception ex)
			{
				FormError.ShowError(ex);
			}
		}

		#region VSTO generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InternalStartup()
		{
			this.Startup += new System.EventHandler(ThisAddIn_Startup);
			this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);

		}
		
		#endregion
	}
}
