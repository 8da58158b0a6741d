/*
 * A drop-down style color palette that draws theme, standard and recent swatches by hand in three
 * group boxes and lets the user pick one by clicking, choose transparent, open a full color
 * dialog, or roll a random color. Hover detection happens inside the paint handlers: each mouse
 * move forces a repaint, the paint compares the cursor with every swatch, and the mouse-down
 * handler then reads the hovered color that the last paint recorded. Picks are pushed into a
 * ten-entry recent list kept in the shared program settings, so Initialize must run before any
 * click or recent refresh. Listeners learn of picks through ColorSelected, or through
 * PreviewSelected for random colors, which can also push a darker or lighter shade into a linked
 * picker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.Data;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.UI.Controls
{
  public class ControlColorPicker : UserControl
  {
    /// <summary>
    /// The single row of ten standard colors, painted in the middle group box.
    /// </summary>
    private Color[] m_colorRowStandard = new Color[] {Color.FromArgb(192, 0, 0),     Color.FromArgb(255, 0, 0),  Color.FromArgb(255, 192, 0),
                                                      Color.FromArgb(255, 255, 0),   Color.FromArgb(146, 208, 80),  Color.FromArgb(0, 176, 80),  
                                                      Color.FromArgb(0, 176, 240),   Color.FromArgb(0, 112, 192),   Color.FromArgb(0, 32, 96),    
                                                      Color.FromArgb(112, 48, 160)};

    /// <summary>
    /// Six rows of ten theme colors, filled in the constructor and painted top to bottom in the
    /// theme group box.
    /// </summary>
    private List<Color[]> m_colorRowsTheme = new List<Color[]>();

    /// <summary>
    /// Recent colors as drawn, rebuilt from the settings list by RefreshRecentColors; it stays null
    /// until Initialize runs, and the recent paint handler skips it while null.
    /// </summary>
    private Color[] m_colorRowRecent;
    /// <summary>
    /// Hover state written by whichever paint handler ran last and read by ultraGroupBox_MouseDown;
    /// each paint handler resets the flag to false before scanning its swatches.
    /// </summary>
    private Color m_hoveredColor;
    private Color m_selectedColor;
    private bool m_isHoveredOverColor;
    private ProgramSettings m_settings;
    /// <summary>
    /// Optional second picker that receives a shade of each random color; m_linkedControlIsDarker
    /// picks whether that shade is darker or lighter.
    /// </summary>
    private ControlColorPicker m_linkedControl;
    private bool m_linkedControlIsDarker;
    public event EventHandler ColorSelected;
    public event EventHandler PreviewSelected;

    private System.ComponentModel.IContainer components;
    private UltraButton ultraButtonMoreColors;
    private UltraGroupBox ultraGroupBoxThemeColors;
    private UltraGroupBox ultraGroupBox1;
    private UltraGroupBox ultraGroupBox2;
    private UltraButton ultraButtonNoFill;
    private UltraButton ultraButtonRandom;

    /// <summary>
    /// Shows or hides the Transparent button, so hosts that cannot use a transparent fill can
    /// remove that choice.
    /// </summary>
    public bool AllowTransparent
    {
      get { return ultraButtonNoFill.Visible; }
      set { ultraButtonNoFill.Visible = value; }
    }

    /// <summary>
    /// Pens shared by all three paint handlers for swatch borders and the two-line hover highlight;
    /// they are released in Dispose.
    /// </summary>
    Pen m_penBorder = new Pen(Color.FromArgb(124, 124, 124), 1);
    Pen m_penHoverOuter = new Pen(Color.FromArgb(0, 161, 255), 1);
    Pen m_penHoverInner = new Pen(Color.White, 1);


    #region Constructor
    /// <summary>
    /// InitializeComponent runs first so the child group boxes exist; the theme rows are added
    /// afterwards and are drawn on the next paint.
    /// </summary>
    public ControlColorPicker()
    {
      InitializeComponent();

      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0), Color.FromArgb(238, 236, 225), Color.FromArgb(31, 73, 125), Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70) });
      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(242, 242, 242), Color.FromArgb(127, 127, 127), Color.FromArgb(221, 217, 195), Color.FromArgb(198, 217, 240), Color.FromArgb(219, 229, 241), Color.FromArgb(192, 80, 77), Color.FromArgb(235, 241, 221), Color.FromArgb(229, 224, 236), Color.FromArgb(219, 238, 243), Color.FromArgb(253, 234, 218) });
      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(216, 216, 216), Color.FromArgb(89, 89, 89), Color.FromArgb(196, 189, 151), Color.FromArgb(141, 179, 226), Color.FromArgb(184, 204, 228), Color.FromArgb(229, 185, 183), Color.FromArgb(215, 227, 188), Color.FromArgb(204, 193, 217), Color.FromArgb(183, 221, 232), Color.FromArgb(251, 213, 181) });
      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(191, 191, 191), Color.FromArgb(63, 63, 63), Color.FromArgb(147, 137, 83), Color.FromArgb(84, 141, 212), Color.FromArgb(149, 179, 215), Color.FromArgb(217, 150, 148), Color.FromArgb(195, 214, 155), Color.FromArgb(178, 161, 199), Color.FromArgb(146, 205, 220), Color.FromArgb(250, 192, 143) });
      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(165, 165, 165), Color.FromArgb(38, 38, 38), Color.FromArgb(74, 68, 41), Color.FromArgb(23, 54, 93), Color.FromArgb(54, 96, 146), Color.FromArgb(149, 55, 52), Color.FromArgb(118, 146, 60), Color.FromArgb(95, 73, 122), Color.FromArgb(49, 133, 155), Color.FromArgb(227, 108, 9) });
      m_colorRowsTheme.Add(new Color[] { Color.FromArgb(127, 127, 127), Color.FromArgb(12, 12, 12), Color.FromArgb(29, 27, 16), Color.FromArgb(15, 36, 62), Color.FromArgb(36, 64, 97), Color.FromArgb(99, 36, 35), Color.FromArgb(79, 97, 40), Color.FromArgb(63, 49, 81), Color.FromArgb(32, 88, 103), Color.FromArgb(151, 72, 6) });
    }

    /// <summary>
    /// Must be called before the control is used, because the click handlers and
    /// RefreshRecentColors read m_settings.RecentColors. The linked picker and its darker or
    /// lighter flag only affect the Random Color button.
    /// </summary>
    public void Initialize(ProgramSettings settings, ControlColorPicker linkedControl = null, bool linkControlIsDarker = true)
    {
      m_settings = settings;
      m_linkedControl = linkedControl;
      m_linkedControlIsDarker = linkControlIsDarker;
      RefreshRecentColors(m_settings.RecentColors);
    }

    public Color SelectedColor
    {
      get { return m_selectedColor; }
      // Raises ColorSelected and repaints only when the value really changes, so assigning the
      // current color again does nothing. The random handler sets a linked picker's color through
      // this setter, which is how the linked picker notifies its own listeners.
      set
      {
        if (m_selectedColor != value)
        {
          m_selectedColor = value;
          Refresh();

          if (ColorSelected != null)
          {
            ColorSelected(this, null);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Stores the color as an ARGB int at the front of the settings list and drops the oldest entry
    /// once the list exceeds ten. For example, with ten entries the insert makes eleven and the
    /// last one is removed, leaving ten. The same color can appear more than once.
    /// </summary>
    private void InsertRecentColor(Color color)
    {
      m_settings.RecentColors.Insert(0, color.ToArgb());
      if (m_settings.RecentColors.Count > 10)
      {
        m_settings.RecentColors.RemoveAt(m_settings.RecentColors.Count - 1);
      }
    }

    /// <summary>
    /// Rebuilds the drawn recent row from at most the first ten ints. Truncation works on a copy,
    /// so the settings list itself is not shortened here. The final Refresh repaints the whole
    /// control so the new row shows at once.
    /// </summary>
    private void RefreshRecentColors(List<int> colors)
    {
      if (colors.Count > 10)
      {
        colors = new List<int>(colors.GetRange(0, 10));
      }

      m_colorRowRecent = new Color[colors.Count];
      for (int i=0; i<colors.Count && i<10; i++)
      {
        Color color = Color.FromArgb(colors[i]);
        m_colorRowRecent[i] = color;
      }
      Refresh();
    }

    #region OnPaint
    /// <summary>
    /// Draws each theme row at a 20-pixel pitch starting at (6, 6), using 18-pixel swatches with a
    /// two-pixel gap. The hit test includes both edges, so the first swatch covers X from 6 to 24
    /// and the second starts at 26. Any error while painting is swallowed so a failed paint does
    /// not break the form.
    /// </summary>
    private void ultraGroupBoxThemeColors_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        // the code below does a fine job with hover detection but it's not the
        // cleanest. ideally hover detection should have it's own, non-paint based
        // event.
        int y = 6;
        m_isHoveredOverColor = false;
        var mousePos = ultraGroupBoxThemeColors.PointToClient(Control.MousePosition);
        foreach (var row in m_colorRowsTheme)
        {
          int x = 6;
          foreach (Color color in row)
          {
            using (Brush brush = new SolidBrush(color))
            {
              e.Graphics.FillRectangle(brush, x, y, 18, 18);
              e.Graphics.DrawRectangle(m_penBorder, x, y, 18, 18);

              if (mousePos.X >= x && mousePos.Y >= y &&
                  mousePos.X <= x+18 && mousePos.Y <= y+18)
              {
                m_hoveredColor = color;
                m_isHoveredOverColor = true;
                e.Graphics.DrawRectangle(m_penHoverInner, x+1, y+1, 16, 16);
                e.Graphics.DrawRectangle(m_penHoverOuter, x, y, 18, 18);
              }
              x+=20;
            }
          }
          y+=20;
        }
      }
      catch { }
    }

    /// <summary>
    /// Same drawing and hover logic as the theme grid, but for one row starting at y = 25.
    /// </summary>
    private void ultraGroupBox1_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        // the code below does a fine job with hover detection but it's not the
        // cleanest. ideally hover detection should have it's own, non-paint based
        // event.
        int y = 25;
        int x = 6;
        var mousePos = ultraGroupBox1.PointToClient(Control.MousePosition);
        m_isHoveredOverColor = false;
        foreach (Color color in m_colorRowStandard)
        {
          using (Brush brush = new SolidBrush(color))
          {
            e.Graphics.FillRectangle(brush, x, y, 18, 18);
            e.Graphics.DrawRectangle(m_penBorder, x, y, 18, 18);

            if (mousePos.X >= x && mousePos.Y >= y &&
                mousePos.X <= x + 18 && mousePos.Y <= y + 18)
            {
              m_hoveredColor = color;
              m_isHoveredOverColor = true;
              e.Graphics.DrawRectangle(m_penHoverInner, x + 1, y + 1, 16, 16);
              e.Graphics.DrawRectangle(m_penHoverOuter, x, y, 18, 18);
            }
            x += 20;
          }
        }
      }
      catch { }
    }

    /// <summary>
    /// Same layout as the standard row, drawing nothing when the recent row has not been built yet.
    /// </summary>
    private void ultraGroupBox2_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        int y = 25;
        int x = 6;
        // the code below does a fine job with hover detection but it's not the
        // cleanest. ideally hover detection should have it's own, non-paint based
        // event.
        var mousePos = ultraGroupBox2.PointToClient(Control.MousePosition);
        m_isHoveredOverColor = false;
        if (m_colorRowRecent != null)
        {
          foreach (Color color in m_colorRowRecent)
          {
            using (Brush brush = new SolidBrush(color))
            {           
              e.Graphics.FillRectangle(brush, x, y, 18, 18);
              e.Graphics.DrawRectangle(m_penBorder, x, y, 18, 18);

              if (mousePos.X >= x && mousePos.Y >= y &&
                  mousePos.X <= x + 18 && mousePos.Y <= y + 18)
              {
                m_hoveredColor = color;
                m_isHoveredOverColor = true;
                e.Graphics.DrawRectangle(m_penHoverInner, x+1, y+1, 16, 16);
                e.Graphics.DrawRectangle(m_penHoverOuter, x, y, 18, 18);
              }
              x += 20;
            }
          }
        }
      }
      catch { }
    }
    #endregion

    #region OnMouseMove
    // force a redraw
    private void ultraGroupBoxThemeColors_MouseMove(object sender, MouseEventArgs e)
    {
      try
      {
        ultraGroupBoxThemeColors.Refresh();
      }
      catch { }
    }

    private void ultraGroupBox1_MouseMove(object sender, MouseEventArgs e)
    {
      try
      {
        ultraGroupBox1.Refresh();
      }
      catch { }
    }

    private void ultraGroupBox2_MouseMove(object sender, MouseEventArgs e)
    {
      try
      {
        ultraGroupBox2.Refresh();
      }
      catch { }
    }
    #endregion

    /// <summary>
    /// Shared by all three group boxes; it acts only if the last paint found the cursor over a
    /// swatch. Picks from the recent box are not re-inserted, so clicking a recent color does not
    /// reorder or duplicate the list. Listeners are notified before the recent row is rebuilt.
    /// </summary>
    private void ultraGroupBox_MouseDown(object sender, MouseEventArgs e)
    {
      try
      {
        if (m_isHoveredOverColor)
        {
          m_selectedColor = m_hoveredColor;
          if (sender != ultraGroupBox2)
          {
            InsertRecentColor(m_selectedColor);
          }

          if (ColorSelected != null)
          {
            ColorSelected(this, null);
          }

          if (sender != ultraGroupBox2)
          {
            RefreshRecentColors(m_settings.RecentColors);
          }
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Selects transparent and notifies listeners without adding it to the recent colors.
    /// </summary>
    private void ultraButtonNoFill_Click(object sender, EventArgs e)
    {
      try
      {
        m_selectedColor = Color.Transparent;
        if (ColorSelected != null)
        {
          ColorSelected(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Opens the full chooser seeded with the current color; only OK stores the result, adds it to
    /// recent colors, notifies listeners and redraws.
    /// </summary>
    private void ultraButtonMoreColors_Click(object sender, EventArgs e)
    {
      try
      {
        using (Infragistics.Win.UltraImageEditor.ColorChooser form = new Infragistics.Win.UltraImageEditor.ColorChooser())
        {
          form.Color = m_selectedColor;
          if (form.ShowDialog() == DialogResult.OK)
          {
            m_selectedColor = form.Color;
            InsertRecentColor(m_selectedColor);
            if (ColorSelected != null)
            {
              ColorSelected(this, null);
            }
            RefreshRecentColors(m_settings.RecentColors);
          }
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Picks a random color and records it as recent, but raises PreviewSelected instead of
    /// ColorSelected.
    /// </summary>
    private void ultraButtonRandom_Click(object sender, EventArgs e)
    {
      try
      {
        Color color = DrawUtils.GetRandomColor(0.2, 0.9);
        m_selectedColor = color;
        InsertRecentColor(m_selectedColor);

        // if this control is linked to another control, set their color
        if (m_linkedControl != null)
        {
          // The linked picker gets the brightness scaled by 0.6 when it is the darker one,
          // otherwise by 1.3. Either way its SelectedColor setter fires its own ColorSelected.
          if (m_linkedControlIsDarker)
          {
            Color darker = RGBHSL.ModifyBrightness(color, 0.6);
            m_linkedControl.SelectedColor = darker;
          }
          else
          {
            Color lighter = RGBHSL.ModifyBrightness(color, 1.3);
            m_linkedControl.SelectedColor = lighter;
          }
        }

        if (PreviewSelected != null)
        {
          PreviewSelected(this, null);
        }
        RefreshRecentColors(m_settings.RecentColors);
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }


    /// <summary>
    /// The pens are disposed on every call, whatever the value of disposing; only the designer
    /// components depend on that flag.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      m_penBorder.Dispose();
      m_penHoverInner.Dispose();
      m_penHoverOuter.Dispose();

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Docking order sets the layout: the theme box fills the space left above the bottom-docked
    /// standard box, recent box and three buttons.
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.Win.Appearance appearanceMoreColors = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearanceNoFill = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearanceRandom = new Infragistics.Win.Appearance();
      this.ultraButtonMoreColors = new UltraButton();
      this.ultraGroupBoxThemeColors = new UltraGroupBox();
      this.ultraGroupBox1 = new UltraGroupBox();
      this.ultraGroupBox2 = new UltraGroupBox();
      this.ultraButtonNoFill = new UltraButton();
      this.ultraButtonRandom = new UltraButton();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxThemeColors)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
      this.SuspendLayout();
      // 
      // ultraButtonMoreColors
      // 
      appearanceMoreColors.Image = Properties.Resources.color_wheel;
      appearanceMoreColors.TextHAlignAsString = "Left";
      this.ultraButtonMoreColors.Appearance = appearanceMoreColors;
      this.ultraButtonMoreColors.Dock = DockStyle.Bottom;
      this.ultraButtonMoreColors.Location = new Point(0, 261);
      this.ultraButtonMoreColors.Name = "ultraButtonMoreColors";
      this.ultraButtonMoreColors.Padding = new Size(6, 0);
      this.ultraButtonMoreColors.Size = new Size(210, 27);
      this.ultraButtonMoreColors.TabIndex = 2;
      this.ultraButtonMoreColors.Text = "    More Colors...";
      this.ultraButtonMoreColors.Click += new EventHandler(this.ultraButtonMoreColors_Click);
      // 
      // ultraGroupBoxThemeColors
      // 
      this.ultraGroupBoxThemeColors.Dock = DockStyle.Fill;
      this.ultraGroupBoxThemeColors.Location = new Point(0, 0);
      this.ultraGroupBoxThemeColors.Name = "ultraGroupBoxThemeColors";
      this.ultraGroupBoxThemeColors.Size = new Size(210, 126);
      this.ultraGroupBoxThemeColors.TabIndex = 3;
      this.ultraGroupBoxThemeColors.Paint += new PaintEventHandler(this.ultraGroupBoxThemeColors_Paint);
      this.ultraGroupBoxThemeColors.MouseDown += new MouseEventHandler(this.ultraGroupBox_MouseDown);
      this.ultraGroupBoxThemeColors.MouseMove += new MouseEventHandler(this.ultraGroupBoxThemeColors_MouseMove);
      // 
      // ultraGroupBox1
      // 
      this.ultraGroupBox1.Dock = DockStyle.Bottom;
      this.ultraGroupBox1.Location = new Point(0, 107);
      this.ultraGroupBox1.Name = "ultraGroupBox1";
      this.ultraGroupBox1.Size = new Size(210, 50);
      this.ultraGroupBox1.TabIndex = 4;
      this.ultraGroupBox1.Text = "Standard Colors";
      this.ultraGroupBox1.Paint += new PaintEventHandler(this.ultraGroupBox1_Paint);
      this.ultraGroupBox1.MouseDown += new MouseEventHandler(this.ultraGroupBox_MouseDown);
      this.ultraGroupBox1.MouseMove += new MouseEventHandler(this.ultraGroupBox1_MouseMove);
      // 
      // ultraGroupBox2
      // 
      this.ultraGroupBox2.Dock = DockStyle.Bottom;
      this.ultraGroupBox2.Location = new Point(0, 157);
      this.ultraGroupBox2.Name = "ultraGroupBox2";
      this.ultraGroupBox2.Size = new Size(210, 50);
      this.ultraGroupBox2.TabIndex = 5;
      this.ultraGroupBox2.Text = "Recent Colors";
      this.ultraGroupBox2.Paint += new PaintEventHandler(this.ultraGroupBox2_Paint);
      this.ultraGroupBox2.MouseDown += new MouseEventHandler(this.ultraGroupBox_MouseDown);
      this.ultraGroupBox2.MouseMove += new MouseEventHandler(this.ultraGroupBox2_MouseMove);
      // 
      // ultraButtonNoFill
      // 
      appearanceNoFill.Image = Properties.Resources.no_fill;
      appearanceNoFill.TextHAlignAsString = "Left";
      this.ultraButtonNoFill.Appearance = appearanceNoFill;
      this.ultraButtonNoFill.Dock = DockStyle.Bottom;
      this.ultraButtonNoFill.Location = new Point(0, 207);
      this.ultraButtonNoFill.Name = "ultraButtonNoFill";
      this.ultraButtonNoFill.Padding = new Size(6, 0);
      this.ultraButtonNoFill.Size = new Size(210, 27);
      this.ultraButtonNoFill.TabIndex = 6;
      this.ultraButtonNoFill.Text = "    Transparent";
      this.ultraButtonNoFill.Click += new EventHandler(this.ultraButtonNoFill_Click);
      // 
      // ultraButtonRandom
      // 
      appearanceRandom.Image = Properties.Resources.random_color;
      appearanceRandom.TextHAlignAsString = "Left";
      this.ultraButtonRandom.Appearance = appearanceRandom;
      this.ultraButtonRandom.Dock = DockStyle.Bottom;
      this.ultraButtonRandom.Location = new Point(0, 234);
      this.ultraButtonRandom.Name = "ultraButtonRandom";
      this.ultraButtonRandom.Padding = new Size(6, 0);
      this.ultraButtonRandom.Size = new Size(210, 27);
      this.ultraButtonRandom.TabIndex = 7;
      this.ultraButtonRandom.Text = "    Random Color";
      this.ultraButtonRandom.Click += new EventHandler(this.ultraButtonRandom_Click);
      // 
      // ControlColorPicker
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Controls.Add(this.ultraGroupBoxThemeColors);
      this.Controls.Add(this.ultraGroupBox1);
      this.Controls.Add(this.ultraGroupBox2);
      this.Controls.Add(this.ultraButtonNoFill);
      this.Controls.Add(this.ultraButtonRandom);
      this.Controls.Add(this.ultraButtonMoreColors);
      this.Name = "ControlColorPicker";
      this.Size = new Size(210, 307);
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBoxThemeColors)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
