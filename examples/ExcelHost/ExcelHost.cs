// Host for the Excel add-in. Excel can't be had here, so this program does its part and no more:
// it creates the stand-in Excel with one workbook, creates and starts the add-in the way the Office
// runtime does, and shows one window: the add-in's ribbon as buttons (kept in step with the
// ribbon's labels, images, checks and visibility), the active window's visible task panes docked
// at the right, and the active sheet's cells in a grid, where selecting a cell selects it in the
// workbook.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    /// <summary>
    /// Runs the add-in against one Excel application and mirrors it in a single window. The
    /// constructor starts the add-in, then turns every ribbon group into a box of buttons and
    /// records each control in m_ribbonControls. Sync refreshes that UI from the add-in and the
    /// workbook. It runs on a one-second timer and after every ribbon click. Sync copies labels,
    /// images, checks and visibility to the buttons, docks the active window's visible task panes,
    /// and reloads the cell grid. m_reading stops the grid's own selection changes during a reload
    /// from being sent back to the sheet as a user's selection.
    /// </summary>
    public sealed class HostForm : Form, IServiceProvider
    {
        /// <summary>
        /// GetService hands this application to the add-in.
        /// </summary>
        private readonly Excel.Application m_excel = new Excel.Application();
        private readonly Microsoft.Office.Tools.Excel.ApplicationFactory m_factory = new Microsoft.Office.Tools.Excel.ApplicationFactory();
        private readonly IEntryPoint m_addIn;
        /// <summary>
        /// Each entry pairs a control with its ribbon object: a GroupBox with its RibbonGroup, or a
        /// button with its RibbonControl. Sync tells the two kinds apart by the object's type.
        /// </summary>
        private readonly List<KeyValuePair<Control, object>> m_ribbonControls = new List<KeyValuePair<Control, object>>();
        private readonly FlowLayoutPanel m_ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 96, WrapContents = false, AutoScroll = true };
        private readonly Panel m_panes = new Panel { Dock = DockStyle.Right };
        private readonly Label m_sheetName = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly DataGridView m_grid = new DataGridView { Dock = DockStyle.Fill, VirtualMode = true, ReadOnly = true,
            AllowUserToAddRows = false, RowHeadersWidth = 50, SelectionMode = DataGridViewSelectionMode.CellSelect, MultiSelect = false };
        /// <summary>
        /// Cell texts indexed [row - 1, column - 1] for the sheet's 1-based rows and columns.
        /// CellValueNeeded reads from here.
        /// </summary>
        private string[,] m_cells = new string[0, 0];
        /// <summary>
        /// True while ReadCells resets the grid, since changing RowCount or ColumnCount can move
        /// the current cell and raise CurrentCellChanged.
        /// </summary>
        private bool m_reading;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            // As Office does, an exception the add-in lets out is reported and the host goes on.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.ToString(), "Add-in error");
            Application.Run(new HostForm());
        }

        public HostForm()
        {
            Text = "Excel";
            Width = 1360;
            Height = 850;
            // A workbook is added before the add-in starts, so an active workbook and sheet exist
            // when it first looks.
            m_excel.Workbooks.Add();

            // The Office runtime's sequence: construct, Initialize, InitializeDataBindings, FinishInitialization.
            m_addIn = new PrintableCalExcel.ThisAddIn(m_factory, this);
            m_addIn.Initialize(this);
            m_addIn.InitializeDataBindings();
            m_addIn.FinishInitialization();
            FormClosed += (s, e) => m_addIn.OnShutdown();

            // Groups of every tab of every ribbon are laid out in one row; the tabs themselves get
            // no control.
            foreach (RibbonGroup group in m_factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups))
            {
                GroupBox box = new GroupBox { Height = 86, Text = group.Label };
                FlowLayoutPanel items = new FlowLayoutPanel { Location = new System.Drawing.Point(3, 16), AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
                foreach (RibbonControl control in group.Items.Where(c => !(c is RibbonSeparator)))
                {
                    // A toggle becomes a push-like CheckBox with AutoCheck off, so clicking
                    // doesn't flip it by itself. Sync copies the toggle's Checked state
                    // afterwards.
                    ButtonBase button = control is RibbonToggleButton ? new CheckBox { Appearance = Appearance.Button, AutoCheck = false } : (ButtonBase)new Button();
                    button.AutoSize = true;
                    button.Margin = new Padding(1);
                    button.TextImageRelation = TextImageRelation.ImageAboveText;
                    button.Click += (s, e) => RibbonClick(control, button);
                    items.Controls.Add(button);
                    m_ribbonControls.Add(new KeyValuePair<Control, object>(button, control));
                }
                box.Controls.Add(items);
                m_ribbon.Controls.Add(box);
                m_ribbonControls.Add(new KeyValuePair<Control, object>(box, group));
            }

            // Returns null for any cell outside m_cells, for example every cell when no sheet is
            // active and the array is 0 x 0.
            m_grid.CellValueNeeded += (s, e) => e.Value = e.RowIndex < m_cells.GetLength(0) && e.ColumnIndex < m_cells.GetLength(1) ? m_cells[e.RowIndex, e.ColumnIndex] : null;
            // Writes the 1-based row number into the row header, so RowIndex 0 shows "1".
            m_grid.RowPostPaint += (s, e) => TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), m_grid.Font, e.RowBounds.Location + new System.Drawing.Size(16, 4), m_grid.ForeColor);
            m_grid.CurrentCellChanged += (s, e) => SelectCell();
            // Docked controls are laid out from the last one added to the first. The ribbon
            // therefore takes the full top, the panes the right side below it, and the sheet name
            // sits above the grid, which fills the rest.
            Controls.Add(m_grid);
            Controls.Add(m_sheetName);
            Controls.Add(m_panes);
            Controls.Add(m_ribbon);

            // Polling picks up changes the add-in makes outside a click. The direct Sync call
            // fills the window before the first tick.
            Timer timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => Sync();
            timer.Start();
            Sync();
        }

        public object GetService(Type serviceType)
        {
            // Only the Excel application is offered; every other service type gets null.
            return serviceType == typeof(Excel.Application) ? m_excel : null;
        }

        // A ribbon click as Office makes it; a menu opens its items.
        private void RibbonClick(RibbonControl control, Control button)
        {
            try
            {
                // The context menu is rebuilt on each click from the menu's RibbonButton items.
                // Each item's click returns here, anchored to the same button.
                if (control is RibbonMenu menu)
                {
                    ContextMenuStrip strip = new ContextMenuStrip();
                    foreach (RibbonButton item in menu.Items.OfType<RibbonButton>())
                        strip.Items.Add(item.Label, item.Image, (s, e) => RibbonClick(item, button));
                    strip.Show(button, 0, button.Height);
                }
                else
                {
                    ((RibbonButton)control).PerformClick();
                }
            }
            catch (Exception ex)
            {
                // A failing click is reported, and Sync still runs below.
                MessageBox.Show(ex.ToString(), "Add-in error");
            }
            // Refreshes at once, so a click's effect shows without waiting for the timer.
            Sync();
        }

        // Keeps the buttons, the docked panes and the cells in step with the add-in and the workbook.
        private void Sync()
        {
            foreach (KeyValuePair<Control, object> pair in m_ribbonControls)
            {
                if (pair.Value is RibbonGroup group)
                {
                    Set(pair.Key, group.Label, null, true);
                    // A GroupBox doesn't grow with its contents, so it is sized to its items panel
                    // (Controls[0]) plus 8 pixels.
                    pair.Key.Width = pair.Key.Controls[0].PreferredSize.Width + 8;
                    continue;
                }
                // Every non-group entry holds a RibbonControl, because the constructor adds
                // nothing else.
                RibbonControl control = (RibbonControl)pair.Value;
                Set(pair.Key, control.Label, control.Image, control.Visible);
                if (control is RibbonToggleButton toggle && ((CheckBox)pair.Key).Checked != toggle.Checked)
                    ((CheckBox)pair.Key).Checked = toggle.Checked;
            }

            if (m_factory.CustomTaskPanes != null)
            {
                foreach (Microsoft.Office.Tools.CustomTaskPane pane in m_factory.CustomTaskPanes)
                {
                    // A pane is docked only while it is visible and belongs to the active window;
                    // any other pane is taken out.
                    bool shown = pane.Visible && pane.Window == m_excel.ActiveWindow;
                    if (shown && pane.Control.Parent != m_panes)
                    {
                        pane.Control.Dock = DockStyle.Fill;
                        m_panes.Controls.Add(pane.Control);
                        // The panel's width follows the pane most recently docked.
                        m_panes.Width = pane.Width;
                        pane.Control.Visible = true;
                    }
                    else if (!shown && pane.Control.Parent == m_panes)
                    {
                        // As Office hides a pane's window, the control is hidden as it is taken out.
                        pane.Control.Visible = false;
                        m_panes.Controls.Remove(pane.Control);
                    }
                }
                // With no panes docked the panel hides, letting the grid take the width.
                m_panes.Visible = m_panes.Controls.Count > 0;
            }
            ReadCells();
        }

        private static void Set(Control control, string text, System.Drawing.Image image, bool visible)
        {
            // Text is compared with null read as "", since a control's Text reads back "" after
            // being set to null. Properties are written only when they differ, because the timer
            // calls this every second.
            if (control.Text != (text ?? ""))
                control.Text = text;
            if (control is ButtonBase button && button.Image != image)
                button.Image = image;
            if (control.Visible != visible)
                control.Visible = visible;
        }

        // The active sheet from A1 to the end of its used range (at least 40 x 12 cells), as Excel shows them.
        private void ReadCells()
        {
            // With no active workbook the sheet stays null, and the grid and name are emptied.
            Excel.Worksheet sheet = m_excel.ActiveWorkbook == null ? null : m_excel.ActiveSheet;
            string name = sheet == null ? "" : m_excel.ActiveWorkbook.Name + " - " + sheet.Name;
            string[,] cells = new string[0, 0];
            if (sheet != null)
            {
                Excel.Range used = sheet.UsedRange;
                // The array covers A1 to the used range's far corner, but at least 40 x 12. For
                // example, a used range of C5:E60 gives 5 + 56 - 1 = 60 rows and Max(12, 3 + 3 -
                // 1) = 12 columns.
                cells = new string[Math.Max(40, used.Row + used.Rows.Count - 1), Math.Max(12, used.Column + used.Columns.Count - 1)];
                for (int row = used.Row; row < used.Row + used.Rows.Count; row++)
                    for (int column = used.Column; column < used.Column + used.Columns.Count; column++)
                        cells[row - 1, column - 1] = sheet.Cells[row, column].Text;
            }
            // SequenceEqual compares the arrays flattened row by row, so a 2 x 6 and a 3 x 4 array
            // could match. With equal lengths, equal column counts also mean equal row counts.
            if (m_sheetName.Text == name && m_cells.Cast<string>().SequenceEqual(cells.Cast<string>()) && m_cells.GetLength(1) == cells.GetLength(1))
                return;

            m_reading = true;
            m_sheetName.Text = name;
            m_cells = cells;
            // Columns are set before rows; each header gets its letter name.
            m_grid.ColumnCount = cells.GetLength(1);
            for (int column = 0; column < cells.GetLength(1); column++)
                m_grid.Columns[column].HeaderText = ColumnName(column + 1);
            m_grid.RowCount = cells.GetLength(0);
            // In virtual mode this makes the grid ask CellValueNeeded for the new values.
            m_grid.Invalidate();
            m_reading = false;
        }

        private static string ColumnName(int column)
        {
            // Bijective base 26: 28 gives ColumnName(1) + ColumnName(2) = "AB", 52 gives "AZ", and
            // 53 gives ColumnName(2) + ColumnName(1) = "BA".
            return column <= 26 ? ((char)('A' + column - 1)).ToString() : ColumnName((column - 1) / 26) + ColumnName((column - 1) % 26 + 1);
        }

        // A cell the user selects is selected in the sheet, which raises SheetSelectionChange.
        private void SelectCell()
        {
            // Skips changes made while ReadCells resets the grid, or when there is no cell or
            // workbook to select in.
            if (m_reading || m_grid.CurrentCell == null || m_excel.ActiveWorkbook == null)
                return;
            Excel.Worksheet sheet = m_excel.ActiveSheet;
            try
            {
                // Grid indices are 0-based and sheet cells 1-based, so row 0, column 0 selects A1.
                sheet.Cells[m_grid.CurrentCell.RowIndex + 1, m_grid.CurrentCell.ColumnIndex + 1].Select();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Add-in error");
            }
        }
    }
}
