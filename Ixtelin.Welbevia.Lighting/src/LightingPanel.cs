/*
 * Expander subclass whose static constructor makes WPF look up its default style by the
 * LightingPanel type.
 */
namespace Ixtelin.Welbevia.Lighting
{
    using System.Windows;
    using System.Windows.Controls;

    public class LightingPanel : Expander
    {
        static LightingPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LightingPanel),
            new FrameworkPropertyMetadata(typeof(LightingPanel)));
        }
    }
}
