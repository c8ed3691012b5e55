using System.Windows.Media;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Backing fields of the properties declared in the class's other file.
    /// </summary>
    public partial class PowerIndicatorModel
    {
        private Color m_Color;
        private bool m_IsMouseIndicatorChecked;
        private bool m_IsMouseMatIndicatorChecked;
        private bool m_IsMouseIndicatorEnabled;
        private bool m_IsMouseMatIndicatorEnabled;
        private bool m_ShowColor;
    }
}
