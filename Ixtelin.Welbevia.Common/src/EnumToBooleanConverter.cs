/*
 * Binds an enum property to a group of radio buttons. Each button passes an enum member name as
 * the parameter and is checked when the bound value has that name.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Ixtelin.Welbevia.Common
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object param, CultureInfo culture)
        {
            if (value == null || param == null)
            {
                return false;
            }
            string enumValue = value.ToString();
            string targetValue = param.ToString();
            // Compares names ignoring case, so value Mode.Fast with parameter "fast" gives true.
            return enumValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object param, CultureInfo culture)
        {
            if (value == null || param == null)
            {
                return null;
            }
            bool useValue = (bool)value;
            string targetValue = param.ToString();
            // Only a checked button produces an enum value; unchecking returns null.
            if (useValue)
                return Enum.Parse(targetType, targetValue);
            return null;
        }
    }
}
