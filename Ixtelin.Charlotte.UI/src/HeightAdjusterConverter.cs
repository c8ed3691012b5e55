/*
 * One-way WPF converter that subtracts a StackPanel's height, less 13, from the bound value;
 * ConvertBack returns null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtelin.Charlotte.UI
{
    public class HeightAdjusterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null && parameter is StackPanel)
            {
                // E.g. value 300, panel ActualHeight 53: 300 - 40 = 260; a missing value or
                // non-StackPanel parameter gives 0.
                return double.Parse(value.ToString()) - ((parameter as StackPanel).ActualHeight - 13);
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
