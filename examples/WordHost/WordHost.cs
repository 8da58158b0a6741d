// Host for the Word add-in. Word can't be had here, so this program does its part and no more: it
// creates the stand-in Word with one document, creates and starts the add-in the way the Office
// runtime does, and shows one window: the add-in's ribbon as buttons (kept in step with the ribbon's
// labels, images, checks and visibility), the active document's visible task panes docked at the
// right, and the active document's content as a list: its typed text, page breaks, and pictures and
// objects (inline, then floating), with the page setup above it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    public sealed class HostForm : Form, IServiceProvider
    {
        private readonly Word.Application m_word = new Word.Application();
        private readonly Microsoft.Office.Tools.Word.ApplicationFactory m_factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
        private readonly IEntryPoint m_addIn;
        private readonly List<KeyValuePair<Control, object>> m_ribbonControls = new List<KeyValuePair<Control, object>>();
        private readonly FlowLayoutPanel m_ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 96, WrapContents = false, AutoScroll = true };
        private readonly Panel m_panes = new Panel { Dock = DockStyle.Right };
        private readonly ComboBox m_documents = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label m_pageSetup = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly FlowLayoutPanel m_content = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false,
            AutoScroll = true, BackColor = Color.White };
        private string m_shown;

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
            Text = "Word";
            Width = 1300;
            Height = 850;
            object missing = Type.Missing;
            m_word.Documents.Add(ref missing, ref missing, ref missing, ref missing);

            // The Office runtime's sequence: construct, Initialize, InitializeDataBindings, FinishInitialization.
            m_addIn = new PrintableCalWord.ThisAddIn(m_factory, this);
            m_addIn.Initialize(this);
            m_addIn.InitializeDataBindings();
            m_addIn.FinishInitialization();
            FormClosed += (s, e) => m_addIn.OnShutdown();

            foreach (RibbonGroup group in m_factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups))
            {
                GroupBox box = new GroupBox { Height = 86, Text = group.Label };
                FlowLayoutPanel items = new FlowLayoutPanel { Location = new Point(3, 16), AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
                foreach (RibbonControl control in group.Items.Where(c => !(c is RibbonSeparator)))
                {
                    ButtonBase button = control is RibbonToggleButton ? new CheckBox { Appearance = Appearance.Button, AutoCheck = false } : (ButtonBase)new Button();
                    button.AutoSize = true;
                    button.TextImageRelation = TextImageRelation.ImageAboveText;
                    button.Click += (s, e) => RibbonClick(control, button);
                    items.Controls.Add(button);
                    m_ribbonControls.Add(new KeyValuePair<Control, object>(button, control));
                }
                box.Controls.Add(items);
                m_ribbon.Controls.Add(box);
                m_ribbonControls.Add(new KeyValuePair<Control, object>(box, group));
            }

            m_documents.SelectionChangeCommitted += (s, e) => ActivateDocument();
            Controls.Add(m_content);
            Controls.Add(m_pageSetup);
            Controls.Add(m_documents);
            Controls.Add(m_panes);
            Controls.Add(m_ribbon);

            Timer timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => Sync();
            timer.Start();
            Sync();
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(Word.Application) ? m_word : null;
        }

        // A ribbon click as Office makes it; a menu opens its items.
        private void RibbonClick(RibbonControl control, Control button)
        {
            try
            {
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
                MessageBox.Show(ex.ToString(), "Add-in error");
            }
            Sync();
        }

        // Keeps the buttons, the docked panes and the content in step with the add-in and the document.
        private void Sync()
        {
            foreach (KeyValuePair<Control, object> pair in m_ribbonControls)
            {
                if (pair.Value is RibbonGroup group)
                {
                    Set(pair.Key, group.Label, null, true);
                    pair.Key.Width = Math.Max(pair.Key.Controls[0].PreferredSize.Width, TextRenderer.MeasureText(group.Label ?? "", pair.Key.Font).Width + 10) + 8;
                    continue;
                }
                RibbonControl control = (RibbonControl)pair.Value;
                Set(pair.Key, control.Label, control.Image, control.Visible);
                if (control is RibbonToggleButton toggle && ((CheckBox)pair.Key).Checked != toggle.Checked)
                    ((CheckBox)pair.Key).Checked = toggle.Checked;
            }

            // Each document window has its panes: those of the active window are shown.
            if (m_factory.CustomTaskPanes != null)
            {
                foreach (Control control in m_panes.Controls.Cast<Control>().ToList())
                    if (!m_factory.CustomTaskPanes.Any(p => p.Control == control && p.Visible && p.Window == m_word.ActiveWindow))
                    {
                        // As Office hides a pane's window, the control is hidden as it is taken out.
                        control.Visible = false;
                        m_panes.Controls.Remove(control);
                    }
                foreach (Microsoft.Office.Tools.CustomTaskPane pane in m_factory.CustomTaskPanes)
                {
                    if (pane.Visible && pane.Window == m_word.ActiveWindow && pane.Control.Parent != m_panes)
                    {
                        pane.Control.Dock = DockStyle.Fill;
                        m_panes.Controls.Add(pane.Control);
                        m_panes.Width = pane.Width;
                        pane.Control.Visible = true;
                    }
                }
                m_panes.Visible = m_panes.Controls.Count > 0;
            }
            ReadContent();
        }

        private static void Set(Control control, string text, Image image, bool visible)
        {
            if (control.Text != (text ?? ""))
                control.Text = text;
            if (control is ButtonBase button && button.Image != image)
                button.Image = image;
            if (control.Visible != visible)
                control.Visible = visible;
        }

        // The active document as Word's story holds it: text, page breaks ('\f') and inline shapes
        // ('\u0001'), then the shapes floating over it.
        private void ReadContent()
        {
            Word.Document doc = m_word.ActiveDocument;
            Word.Range content = doc?.Content;
            Word.PageSetup setup = doc?.PageSetup;
            string shown = doc == null ? "" : string.Join("|", m_word.Documents.Select(d => d.Name)) + "|" + doc.Name + "|" + content.Text + "|" +
                content.InlineShapes.Count + "|" + doc.Shapes.Count + "|" + setup.PaperSize + setup.Orientation + setup.TopMargin + setup.LeftMargin;
            if (shown == m_shown)
                return;
            m_shown = shown;

            m_documents.Items.Clear();
            m_documents.Items.AddRange(m_word.Documents.Select(d => d.Name).ToArray());
            m_documents.SelectedItem = doc?.Name;
            m_pageSetup.Text = doc == null ? "" : string.Format("Page: {0}, {1}, {2:0} x {3:0} pt, margins {4:0}/{5:0}/{6:0}/{7:0} pt (top/bottom/left/right)",
                setup.PaperSize, setup.Orientation, setup.PageWidth, setup.PageHeight, setup.TopMargin, setup.BottomMargin, setup.LeftMargin, setup.RightMargin);
            m_content.SuspendLayout();
            foreach (Control item in m_content.Controls.Cast<Control>().ToList())
                item.Dispose();
            if (doc != null)
            {
                Queue<Word.InlineShape> inline = new Queue<Word.InlineShape>(content.InlineShapes);
                foreach (string piece in System.Text.RegularExpressions.Regex.Split(content.Text, "([\u0001\f\r\n])"))
                {
                    if (piece == "\u0001")
                        AddPicture(inline.Dequeue().Image);
                    else if (piece == "\f")
                        AddText("----- page break -----");
                    else if (piece.Length > 0 && piece != "\r" && piece != "\n")
                        AddText(piece);
                }
                foreach (Word.Shape shape in doc.Shapes)
                {
                    AddText("Floating picture (" + shape.Width.ToString("0") + " x " + shape.Height.ToString("0") + " pt):");
                    AddPicture(shape.Image);
                }
            }
            m_content.ResumeLayout();
            if (m_content.Controls.Count > 0)
                m_content.ScrollControlIntoView(m_content.Controls[m_content.Controls.Count - 1]);
        }

        private void AddText(string text)
        {
            m_content.Controls.Add(new Label { Text = text, AutoSize = true, Margin = new Padding(6, 4, 6, 4) });
        }

        // A picture at its size, or made smaller to fit in the list's view.
        private void AddPicture(Image image)
        {
            float scale = Math.Min(1, Math.Min((m_content.ClientSize.Width - 40) / (float)image.Width, (m_content.ClientSize.Height - 40) / (float)image.Height));
            m_content.Controls.Add(new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle,
                Size = new Size((int)(image.Width * scale), (int)(image.Height * scale)), Margin = new Padding(6) });
        }

        // Choosing a document activates its window, which raises WindowActivate.
        private void ActivateDocument()
        {
            try
            {
                m_word.Documents.First(d => d.Name == (string)m_documents.SelectedItem).Activate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Add-in error");
            }
            Sync();
        }
    }
}
