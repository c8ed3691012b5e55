/*
 * A WPF value converter that inverts a Visibility for one-way bindings: Visible becomes Collapsed,
 * any other Visibility becomes Visible, and null passes through unchanged.
 */
using System;
using System.Net.Http;
using Contract.ZentevikHue;
using System.Windows.Data;
using System.Windows;

namespace Ixtelin.Welbevia.HueModel
{
    public class InverseVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed Visibility or null unboxes here; a value of any other type throws
            // InvalidCastException.
            Visibility? v = (Visibility?)value;
            if (v == null)
            {
                return value;
            }
            else
            {
                // Hidden also maps to Visible, so converting twice does not give back Hidden.
                return v == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
