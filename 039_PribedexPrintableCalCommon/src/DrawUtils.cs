using System;
using System.Drawing;
using Pribedex.PrintableCal.Interfaces;

namespace Pribedex.PrintableCal.Common
{
    public static class DrawUtils
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// A colour of random hue and saturation whose lightness lies between the two bounds
        /// (0 black, 1 white).
        /// </summary>
        public static Color GetRandomColor(double minLightness, double maxLightness)
        {
            lock (_random)
            {
                return RGBHSL.HSL_to_RGB(new RGBHSL.HSL
                {
                    H = _random.NextDouble(),
                    S = 0.4 + 0.6 * _random.NextDouble(),
                    L = minLightness + (maxLightness - minLightness) * _random.NextDouble()
                });
            }
        }

        /// <summary>
        /// An appearance for a new calendar: a random background, a darker border of the same hue,
        /// and black or white text, whichever reads better on it.
        /// </summary>
        public static IAppearance GetRandomAppearance()
        {
            var background = GetRandomColor(0.3, 0.85);
            return new Appearance
            {
                BackgroundColor = background,
                BorderColor = RGBHSL.ModifyBrightness(background, 0.8),
                ForeColor = RGBHSL.RGB_to_HSL(background).L < 0.55 ? Color.White : Color.Black
            };
        }
    }
}
