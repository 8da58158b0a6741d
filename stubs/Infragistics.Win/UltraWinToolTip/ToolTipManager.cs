// Stand-in for Infragistics' tooltip manager (Infragistics.Win.UltraWinToolTip): the library
// can't be had here. Each control's tooltip info (title, text) is shown through a WinForms
// ToolTip, on hover or when ShowToolTip is called.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipInfo
    {
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled)
        {
            ToolTipText = toolTipText; ToolTipImage = toolTipImage; ToolTipTitle = toolTipTitle; Enabled = enabled;
        }
        public string ToolTipText { get; set; }
        internal string ToolTipTitle { get; }
        internal ToolTipImage ToolTipImage { get; }
        internal DefaultableBoolean Enabled { get; }
    }

    public class UltraToolTipManager : Component
    {
        readonly ToolTip toolTip = new ToolTip();
        readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();
        Control shownOn;

        public UltraToolTipManager(IContainer container) { container?.Add(this); }

        public Control ContainingControl { get; set; }
        public int AutoPopDelay { get { return toolTip.AutoPopDelay; } set { toolTip.AutoPopDelay = value; } }
        public ToolTipDisplayStyle DisplayStyle { get; set; }

        UltraToolTipInfo GetUltraToolTip(Control control) { UltraToolTipInfo info; return infos.TryGetValue(control, out info) ? info : null; }

        /// <summary>Sets (or with null clears) the tooltip the control shows on hover.</summary>
        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            if (info == null) { infos.Remove(control); toolTip.SetToolTip(control, null); return; }
            infos[control] = info;
            // Hover tips show only the text in this stub. The title, image and balloon style are
            // applied only by ShowToolTip, whereas the library shows the title and image on hover
            // as well.
            toolTip.SetToolTip(control, info.Enabled == DefaultableBoolean.False ? null : info.ToolTipText);
        }

        public void ShowToolTip(Control control)
        {
            UltraToolTipInfo info = GetUltraToolTip(control);
            if (info == null || info.Enabled == DefaultableBoolean.False) return;
            toolTip.IsBalloon = DisplayStyle == ToolTipDisplayStyle.BalloonTip;
            toolTip.ToolTipTitle = info.ToolTipTitle ?? "";
            toolTip.ToolTipIcon = info.ToolTipImage == ToolTipImage.Info ? ToolTipIcon.Info : info.ToolTipImage == ToolTipImage.Error ? ToolTipIcon.Error : info.ToolTipImage == ToolTipImage.Warning ? ToolTipIcon.Warning : ToolTipIcon.None;
            Point p = control.PointToClient(Cursor.Position);
            toolTip.Show(info.ToolTipText ?? "", control, p.X, p.Y + 20, AutoPopDelay);
            shownOn = control;
        }

        public void HideToolTip() { if (shownOn != null) { toolTip.Hide(shownOn); shownOn = null; } }

        protected override void Dispose(bool disposing) { if (disposing) toolTip.Dispose(); base.Dispose(disposing); }
    }
}
