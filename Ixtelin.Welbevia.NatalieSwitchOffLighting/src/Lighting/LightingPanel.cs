/*
 * Defines an Expander whose static constructor sets the default style key to LightingPanel, so a
 * theme style keyed to LightingPanel applies instead of Expander's.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.Lighting
{
    public class LightingPanel : Expander
    {

        static LightingPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LightingPanel), new FrameworkPropertyMetadata(typeof(LightingPanel)));
        }

        public LightingPanel()
        {

        }
    }
}
