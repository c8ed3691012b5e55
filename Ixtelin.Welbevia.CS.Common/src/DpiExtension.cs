/*
 * Registers a WPF attached int property that any DependencyObject can carry, read and written only
 * through the static Get/Set pair; the metadata sets no inheritance, so child elements do not pick
 * up a parent's value.
 */
using System.Windows;

namespace Ixtelin.Welbevia.CS.Common
{
    public static class DpiExtension
    {
        // DependencyProperty
        public static readonly DependencyProperty DpiPixelSizeProperty =
            DependencyProperty.RegisterAttached("DpiPixelSize", typeof(int), typeof(DpiExtension),
                new UIPropertyMetadata(32));

        // Get, Set methods for dependency property
        public static int GetDpiPixelSize(DependencyObject obj)
        {
            // Elements never given a value return the registered default of 32; the unboxing cast
            // to int holds because the property is registered with type int.
            return (int)obj.GetValue(DpiPixelSizeProperty);
        }

        public static void SetDpiPixelSize(DependencyObject obj, int value)
        {
            obj.SetValue(DpiPixelSizeProperty, value);
        }
    }
}
