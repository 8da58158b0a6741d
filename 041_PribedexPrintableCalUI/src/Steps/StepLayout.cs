using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Pribedex.PrintableCal.UI.Controls;

namespace Pribedex.PrintableCal.UI.Steps
{
    /// <summary>
    /// The frame every task-pane step shares (as ControlTemplateSettings lays it out): a banner
    /// with the step's title on top, the step's content in the middle and a row of buttons at the
    /// bottom, right-aligned.
    /// </summary>
    internal static class StepLayout
    {
        public static readonly Color BannerColor = Color.FromArgb(0, 161, 255);

        public static void Build(UserControl step, string title, Control content, params UltraButton[] buttons)
        {
            step.SuspendLayout();
            step.AutoScaleDimensions = new SizeF(96F, 96F);
            step.AutoScaleMode = AutoScaleMode.Dpi;
            step.Size = new Size(350, 580);

            ControlBanner banner = new ControlBanner();
            banner.BackgroundColor = BannerColor;
            banner.TextColor = Color.White;
            banner.Text = title;
            banner.Dock = DockStyle.Top;
            banner.Name = "controlBanner";
            banner.Size = new Size(350, 48);

            Panel panelButtons = new Panel();
            panelButtons.BackColor = Color.Transparent;
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Name = "panelButtons";
            panelButtons.Padding = new Padding(0, 4, 8, 3);
            panelButtons.Size = new Size(350, 38);
            // Docking lays out the last added first (rightmost), so the buttons read left to right
            // in the order given.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (i > 0)
                {
                    panelButtons.Controls.Add(new Panel { Dock = DockStyle.Right, Width = 4, BackColor = Color.Transparent });
                }
                buttons[i].Dock = DockStyle.Right;
                buttons[i].Size = new Size(85, 27);
                panelButtons.Controls.Add(buttons[i]);
            }

            content.Dock = DockStyle.Fill;
            step.Controls.Add(content);
            step.Controls.Add(panelButtons);
            step.Controls.Add(banner);
            step.ResumeLayout(false);
        }

        public static UltraButton Button(string name, string text, Image image, EventHandler click)
        {
            UltraButton button = new UltraButton();
            button.Name = name;
            button.Text = text;
            button.Appearance.Image = image;
            button.Click += click;
            return button;
        }
    }
}
