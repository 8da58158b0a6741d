/*
 * A WinForms banner control that shows an icon picture box on the left and paints a title string
 * to its right in a font embedded in the assembly. On the first paint, the font bytes are copied
 * into unmanaged memory and loaded into a private font collection. The font, brush and string
 * format are then built and kept in static fields, so every banner instance shares them. If
 * drawing throws, the paint handler rebuilds these shared objects once and forces a repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Pribedex.PrintableCal.UI.Controls
{
  public class ControlBanner : UserControl
  {
    #region Constructors
    public ControlBanner()
    {
      this.InitializeComponent();

      // Eliminate flickering
      this.DoubleBuffered = true;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The setter only stores the string and does not invalidate, so new text appears at the next
    /// repaint.
    /// </summary>
    public override string Text
    {
      get { return m_text; }
      set { m_text = value; }
    }

    public Color TextColor
    {
      get { return m_textColor; }
      set { m_textColor = value; }
    }

    public Color BackgroundColor 
    {
      get { return this.BackColor; }
      // Giving the picture box the same colour keeps the icon area from showing as a separate
      // block.
      set { this.BackColor = value; this.ultraPictureBox.BackColor = value; }
    }

    public Bitmap Icon
    {
      get { return (Bitmap)this.ultraPictureBox.Image; }
      set { this.ultraPictureBox.Image = value; }
    }
    #endregion

    #region Private variables
    string m_text = "";
    Color m_textColor = Color.White;
    /// <summary>
    /// These are static, so whichever instance paints first creates them, and any instance's
    /// Dispose releases them.
    /// </summary>
    private static PrivateFontCollection m_pfc = null;
    private static IntPtr m_fontMemory = IntPtr.Zero;
    private static Font m_font = null;
    private static Brush m_brush = null;
    private static StringFormat m_format = null;
    private const int FONT_SIZE = 16;
    private bool m_reinitialize;
    #endregion

    #region Private methods
    private void InitializeTitleFont()
    {
      if (m_pfc == null)
      {
        // If the resource is missing, m_pfc and m_font stay null, nothing is drawn, and the load
        // is attempted again on every paint.
        Stream fontStream = Assembly.GetAssembly(typeof(ControlBanner)).GetManifestResourceStream("Pribedex.PrintableCal.UI.Resources.OpenSans-ExtraBold.ttf");
        if (fontStream != null)
        {
          byte[] data = new byte[fontStream.Length];
          fontStream.Read(data, 0, data.Length);

          IntPtr pFont = Marshal.AllocCoTaskMem(data.Length);
          Marshal.Copy(data, 0, pFont, data.Length);

          m_pfc = new PrivateFontCollection();
          m_pfc.AddMemoryFont(pFont, data.Length);
          // The collection keeps reading the font from this buffer, so it is released only
          // once the collection is disposed.
          m_fontMemory = pFont;
        }
      }

      // The font is created from the first family, but only when some family offers the Regular
      // style.
      if (m_pfc != null && m_font == null)
      {
        foreach (FontFamily family in m_pfc.Families)
        {
          if (family.IsStyleAvailable(FontStyle.Regular))
          {
            m_font = new Font(m_pfc.Families[0], FONT_SIZE);
            break;
          }
        }
      }

      if (m_brush == null)
      {
        // The brush takes the text colour in effect when it is created and is not rebuilt when
        // TextColor changes later.
        m_brush = new SolidBrush(m_textColor);
      }

      if (m_format == null)
      {
        m_format = new StringFormat();
        m_format.LineAlignment = StringAlignment.Center;
      }
    }

    private static void FreeFontMemory()
    {
      // Resetting the pointer to zero makes later calls do nothing.
      if (m_fontMemory != IntPtr.Zero)
      {
        Marshal.FreeCoTaskMem(m_fontMemory);
        m_fontMemory = IntPtr.Zero;
      }
    }

    private void ControlBanner_Paint(object sender, PaintEventArgs e)
    {
      try
      {

        if (m_font == null)
        {
          InitializeTitleFont();
        }

        if (m_font != null)
        {
          // The text area starts 12 pixels right of the icon and has an 8-pixel top and bottom
          // margin. For example, an icon at x=8 with width 32 on a 350x48 banner gives the
          // rectangle (52, 8, 298, 32), with the text centred vertically.
          Rectangle rect = new Rectangle(this.ultraPictureBox.Right + 12, 8, this.Width - (this.ultraPictureBox.Right + 12), this.Height - 16);
          e.Graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

          try
          {
            e.Graphics.DrawString(m_text, m_font, m_brush, rect, m_format);
          }
          catch
          {
            if (!m_reinitialize)
            {
              // If for some reason the drawing failed, reinitialize the font objects
              // and retry once (only once)
              m_reinitialize = true;

              // Each object is disposed before its field is nulled, and the font buffer is freed
              // only after the collection that reads from it is gone.
              m_brush.Dispose();
              m_font.Dispose();
              m_format.Dispose();
              m_pfc.Dispose();
              FreeFontMemory();

              m_brush = null;
              m_font = null;
              m_format = null;
              m_pfc = null;

              InitializeTitleFont();

              // Trigger a repaint of the control (only once)
              this.Visible = false;
              this.Visible = true;
              this.Invalidate();

              m_reinitialize = false;
            }
          }
        }
      }
      catch
      {
        // Ignored
      }
    }

    protected override void Dispose(bool disposing)
    {
      try
      {
        // Only m_font is checked before the other shared objects are disposed, and any exception
        // is swallowed so that base disposal still runs.
        if (m_font != null)
        {
          m_font.Dispose();
          m_pfc.Dispose();
          FreeFontMemory();
          m_brush.Dispose();
          m_format.Dispose();
        }
      }
      catch { ; }

      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
        this.ultraPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
        this.SuspendLayout();
        // 
        // ultraPictureBox
        // 
        appearance1.BorderColor = System.Drawing.Color.Transparent;
        appearance1.ImageHAlign = Infragistics.Win.HAlign.Left;
        this.ultraPictureBox.Appearance = appearance1;
        this.ultraPictureBox.BackColor = System.Drawing.Color.FromArgb(0, 161, 255);
        this.ultraPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
        this.ultraPictureBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
        this.ultraPictureBox.Location = new System.Drawing.Point(8, 8);
        this.ultraPictureBox.Name = "ultraPictureBox";
        this.ultraPictureBox.ScaleImage = Infragistics.Win.ScaleImage.Never; 
        this.ultraPictureBox.Size = new System.Drawing.Size(32, 32);
        this.ultraPictureBox.TabIndex = 23;
        this.ultraPictureBox.UseAppStyling = false;
        // 
        // ControlBanner
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.Color.FromArgb(0, 161, 255);
        this.Controls.Add(this.ultraPictureBox);
        this.Name = "ControlBanner";
        this.Size = new System.Drawing.Size(350, 48);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.ControlBanner_Paint);
        this.ResumeLayout(false);

    }
    private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox;

    #endregion
  }
}
