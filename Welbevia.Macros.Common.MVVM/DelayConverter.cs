using System;
using System.Globalization;
using System.Windows.Data;
using Welbevia.Macros.Common.Utilities;

namespace Welbevia.Macros.Common.MVVM
{
    /// <summary>
    /// Shows a delay held in milliseconds as seconds with two decimals (1500 shows "1.50") and
    /// reads typed seconds back as milliseconds within DelayLimitation ("2.5" gives 2500). Text that
    /// is no number leaves the source as it is.
    /// </summary>
    public class DelayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;
            double milliseconds = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return (milliseconds / 1000.0).ToString("0.00", culture ?? CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double seconds;
            string text = (value as string ?? System.Convert.ToString(value, culture))?.Trim();
            if (string.IsNullOrEmpty(text) ||
                !(double.TryParse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture, out seconds) ||
                  double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)))
            {
                return Binding.DoNothing;
            }
            int milliseconds = DelayLimitation.Validate((int)Math.Round(Math.Min(Math.Max(seconds, -1.0), int.MaxValue / 1000.0) * 1000.0));
            if (targetType == typeof(uint))
                return (uint)milliseconds;
            return milliseconds;
        }
    }
}
