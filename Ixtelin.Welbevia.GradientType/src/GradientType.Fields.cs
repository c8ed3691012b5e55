using System.Windows.Media;

namespace Ixtelin.Welbevia.GradientType
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class GradientType
    {
        private LinearGradientBrush color;
        private bool isCustom;
    }
}
