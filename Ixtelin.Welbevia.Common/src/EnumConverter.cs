/*
 * Turns enum values into display text for WPF bindings, using a member's Description attribute
 * when it has one and its plain name otherwise.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Ixtelin.Welbevia.Common
{
    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // UnsetValue tells the binding that no value was produced, so it uses its
                // fallback.
                return DependencyProperty.UnsetValue;
            }

            // A non-null value that is not an enum throws InvalidCastException here.
            var enumeration = (Enum)value;
            return GetDescription(enumeration);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the enum's underlying integral value, not the description text.
            return Enum.ToObject(targetType, value);
        }
        public static string GetDescription(Enum en)
        {
            // A value with no single named member, such as combined flags, gets no match here and
            // falls through to ToString.
            MemberInfo[] memInfo = en.GetType().GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                Object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return en.ToString();
        }
    }
}
