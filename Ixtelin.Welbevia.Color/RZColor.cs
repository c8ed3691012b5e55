using System.Windows.Media;

namespace Ixtelin.Welbevia.Color
{
    /// <summary>
    /// Builds the opaque colours the picker's colour models put on their planes and strips.
    /// </summary>
    public static class RZColor
    {
        /// <summary>An opaque colour (alpha 255) from its three channels.</summary>
        public static System.Windows.Media.Color FromRgb(byte red, byte green, byte blue)
        {
            return System.Windows.Media.Color.FromArgb(255, red, green, blue);
        }
    }
}
