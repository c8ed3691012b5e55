/*
 * Defines two attached bool properties, IsLED and IsSelected, that can be set on any WPF element
 * such as a Path, and both default to false. Each static Get/Set pair follows the GetX/SetX naming
 * that XAML needs to read and write an attached property, and simply forwards to GetValue and
 * SetValue on the target.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.Common
{
    public class CustomPathProperties : DependencyObject
    {
        public static readonly DependencyProperty IsLEDProperty =
          DependencyProperty.RegisterAttached("IsLED", typeof(bool), typeof(CustomPathProperties), new PropertyMetadata(default(bool)));
        
        public static bool GetIsLED(DependencyObject d)
        {
            return (bool)d.GetValue(IsLEDProperty);
        }

        public static void SetIsLED(DependencyObject d, bool value)
        {
            d.SetValue(IsLEDProperty, value);
        }

        public static readonly DependencyProperty IsSelectedProperty =
          DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(CustomPathProperties), new PropertyMetadata(default(bool)));

        public static bool GetIsSelected(DependencyObject d)
        {
            return (bool)d.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject d, bool value)
        {
            d.SetValue(IsSelectedProperty, value);
        }
    }
}
