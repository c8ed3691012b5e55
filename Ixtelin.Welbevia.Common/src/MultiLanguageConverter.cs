/*
 * Turns a bound value into text from the string table of the current culture, using a resource
 * dictionary loaded from the common controls assembly. Converting back is not supported.
 */
using Contract.Common;
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtelin.Welbevia.Common
{
    public class MultiLanguageConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// One dictionary serves every call on this converter instance. When the culture is empty,
        /// Source is left as it was, so the table loaded last time, or an empty dictionary, answers
        /// the lookup.
        /// </summary>
        private ResourceDictionary dict = new ResourceDictionary();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string culturest = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
            if (!string.IsNullOrEmpty(culturest))
            {
                // For example, the culture "fr-FR" loads StringResources.fr-FR.xaml. Source is
                // assigned again on every call that has a culture.
                string currentStringTable = "pack://application:,,,/Ixtelin.Welbevia.CommonControls;component/Strings/StringResources." + culturest + ".xaml";
                dict.Source = new Uri(@currentStringTable, UriKind.Absolute);
            }
            // The key is the value with spaces removed and lower-cased, so "Key Mapping" looks up
            // "keymapping". A null value yields null.
            if (value == null)
            {
                return null;
            }
            return dict[value.ToString().Replace(" ", string.Empty).ToLower()];

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
