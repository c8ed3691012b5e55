using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixtelin.Welbevia.LS.Plugin.PropertyDisplay
{
    /// <summary>
    /// One LED of a device control on the Chroma Studio canvas (every device except the mouse).
    /// PluginView's implicit style draws it: Background is the LED's colour, the tool tip is
    /// LedName, and a ghosted LED (one the device does not light) is shown dimmed and without its
    /// colour dot.
    /// </summary>
    public class LEDButton : Button
    {
        public static readonly DependencyProperty LedNameProperty = DependencyProperty.Register(
            "LedName", typeof(string), typeof(LEDButton), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsGhostedProperty = DependencyProperty.Register(
            "IsGhosted", typeof(bool), typeof(LEDButton), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDimmedPropertyProperty = DependencyProperty.Register(
            "IsDimmedProperty", typeof(bool), typeof(LEDButton), new PropertyMetadata(false));

        public static readonly DependencyProperty StippleColorPropertyProperty = DependencyProperty.Register(
            "StippleColorProperty", typeof(Brush), typeof(LEDButton), new PropertyMetadata(null));

        /// <summary>The LED's name, shown as its tool tip.</summary>
        public string LedName
        {
            get { return (string)GetValue(LedNameProperty); }
            set { SetValue(LedNameProperty, value); }
        }

        /// <summary>True for an LED the device cannot light; the template then dims it.</summary>
        public bool IsGhosted
        {
            get { return (bool)GetValue(IsGhostedProperty); }
            set { SetValue(IsGhostedProperty, value); }
        }

        /// <summary>Set by the template while the LED is ghosted.</summary>
        public bool IsDimmedProperty
        {
            get { return (bool)GetValue(IsDimmedPropertyProperty); }
            set { SetValue(IsDimmedPropertyProperty, value); }
        }

        /// <summary>The colour of the stipple drawn over the LED; black when it is disabled.</summary>
        public Brush StippleColorProperty
        {
            get { return (Brush)GetValue(StippleColorPropertyProperty); }
            set { SetValue(StippleColorPropertyProperty, value); }
        }
    }
}
