/*
 * Supplies two WPF binding converters that turn device data into display text and images.
 * DeviceConverter looks up a name in application resources keyed by product and edition, and falls
 * back to the device's own name. PluginImageConverter takes an image URI plus a device or product
 * ID and returns a BitmapImage. Both treat product IDs 104 and 105 as one case that maps to a
 * shared "WithMouse" resource, and neither converts back.
 */
using Contract.Common;

using Newtonsoft.Json;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.LinkedGamesModel;
using Ixtelin.Welbevia.Logging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixtelin.ValtaRio.UI
{
    public class DeviceConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var device = value as Device;
            if (value == null)
            {
                return "";
            }

            // The resource key is Product_ID and Edition_ID joined by an underscore, so product 7
            // with edition 2 looks up "7_2".
            var deviceName = Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID);

            if (!String.IsNullOrEmpty(deviceName?.ToString()))
            {
                // Once any resource exists for the key, products 104 and 105 both return the text
                // stored under "104_0_WithMouse" instead of their own entry.
                if (device.Product_ID == 104 || device.Product_ID == 105)
                {
                    return Application.Current.TryFindResource(104 + "_" + "0" + "_WithMouse")?.ToString();
                }
                return Application.Current.TryFindResource(device.Product_ID + "_" + device.Edition_ID)?.ToString();
            }
            // When there is no resource, or its text is empty, the device's Name is shown instead.
            return device.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return "";
        }
    }

    public class PluginImageConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            Uri deviceImageURI = null;
            if (values[0] != null) // Image_URI
            {
                deviceImageURI = new Uri(values[0].ToString(), UriKind.RelativeOrAbsolute);
            }

            // values[1] may be a Device or a raw product ID; a Device is replaced in the array by
            // its Product_ID, so the check below can convert either form.
            if (values[1] is Device) // PID
            {
                values[1] = (values[1] as Device).Product_ID;
            }
            // These two product IDs always get the fixed packed image, even when values[0]
            // supplies a URI.
            if (System.Convert.ToInt32(values[1]) == 104 || System.Convert.ToInt32(values[1]) == 105)
            {
                deviceImageURI = new Uri("pack://application:,,,/Ixtelin.Welbevia_104_0.Resources;component/PluginImages/104_0_0_WithMouse.png", UriKind.RelativeOrAbsolute);
                return new BitmapImage(deviceImageURI);
            }
            if (values[0] != null)
            {
                return new BitmapImage(deviceImageURI);
            }

            // With no URI and any other product ID, no image is produced.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
    }
}
