/*
 * Maps between enum values and their localized display text by looking up application resources
 * whose keys are the enum member names.
 */
using Contract.HardwareModuleLib;
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtelin.Welbevia.Common
{
    public class LocalizationConvereter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            // Yields null when no resource has this key or the resource is not a string.
            var item = Application.Current.TryFindResource(value.ToString()) as string;

            return item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var data = value as string;

            // The first enum member whose resource text equals the string is returned.
            foreach (Enum item in Enum.GetValues(targetType))
            {
                var val = Application.Current.TryFindResource(item.ToString()) as string;

                if (data == val)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
