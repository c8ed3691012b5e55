using System;
using System.Globalization;
using System.Windows.Data;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.MVVM
{
    /// <summary>
    /// True when a keystroke or mouse button event's Action is a click, i.e. the event belongs to
    /// a sequence macro (press and release in one step); false for a press or release.
    /// </summary>
    public class IsSequenceActionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture) == (int)ButtonAction.Click;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? (int)ButtonAction.Click : (int)ButtonAction.Press;
        }
    }
}
