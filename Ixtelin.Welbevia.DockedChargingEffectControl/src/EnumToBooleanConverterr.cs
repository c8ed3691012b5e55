/*
 * Converts between an enum value and a radio button's checked state, using the converter parameter
 * as the enum member name.
 */
using System;
using System.Windows.Data;

namespace Ixtelin.Welbevia.DockedChargingEffectControl
{
	public class EnumToBooleanConverterr : IValueConverter
	{
		/// <summary>
		/// Returns true when the value's name matches the parameter regardless of case, so None
		/// matches "none"; a null value or parameter gives false.
		/// </summary>
		public object Convert(object value, Type targetType, object param, System.Globalization.CultureInfo culture)
		{
			if (value == null || param == null)
			{
				return false;
			}
			string toCompare = value.ToString();
			string valueToCompare = param.ToString();

			return toCompare.Equals(valueToCompare, StringComparison.InvariantCultureIgnoreCase);
		}

		public object ConvertBack(object value, Type targetType, object param, System.Globalization.CultureInfo culture)
		{
			if (value == null || param == null)
			{
				return null;
			}

			var isChecked = (bool) value;
			string valueToCompare = param.ToString();


			if (isChecked)
			{
				// Only a checked button yields a value, parsed from the parameter into targetType;
				// an unchecked button gives null.
				return Enum.Parse(targetType, valueToCompare);
			}

			return null;
		}
	}
}
