using System;

namespace Ixtelin.Welbevia.Color
{
    /// <summary>
    /// Channel helpers on WPF colours: a copy with one channel replaced, and how light a colour
    /// looks.
    /// </summary>
    public static class ColorExtensions
    {
        public static System.Windows.Media.Color WithR(this System.Windows.Media.Color color, byte red)
        {
            return System.Windows.Media.Color.FromArgb(color.A, red, color.G, color.B);
        }

        public static System.Windows.Media.Color WithG(this System.Windows.Media.Color color, byte green)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, green, color.B);
        }

        public static System.Windows.Media.Color WithB(this System.Windows.Media.Color color, byte blue)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, blue);
        }

        /// <summary>
        /// Perceived lightness from 0 (black) to 1 (white), weighting the channels as the eye does
        /// (0.299 R + 0.587 G + 0.114 B), so yellow counts as bright and pure blue as dark.
        /// </summary>
        public static double Brightness(this System.Windows.Media.Color color)
        {
            return Math.Round((0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255.0, 4);
        }
    }
}
