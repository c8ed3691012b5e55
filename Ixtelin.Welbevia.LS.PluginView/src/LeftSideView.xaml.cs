/*
 * Converts bound widths into a left offset: either it centers an element within a total width, or,
 * when a Canvas is passed third, it positions one of that Canvas's child canvases within a widened
 * row.
 */
using Ixtelin.Welbevia.CustomProperties;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtelin.Welbevia.LS.PluginView
{
	public partial class LeftSideView : UserControl
	{
		public LeftSideView()
		{
			InitializeComponent();
		}
	}

	public class HalfValueConverter : IMultiValueConverter
	{
		private const double ItemMargin = 50;

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values == null || values.Length < 2)
			{
				throw new ArgumentException("HalfValueConverter expects 2 double values to be passed in this order -> totalWidth, width", "values");
			}
			if (values.Length > 2 && values[2] is Canvas)
			{
				return CalculateLeft(values);
			}
			double totalWidth = (double)values[0];
			double width = (double)values[1];
			// Centering offset: a total of 300 and a width of 100 give 100.
			return (totalWidth - width) / 2;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public object CalculateLeft(object[] values)
		{
			double left = 0;
			double totalWidth = 0;

			var canvases = ((Canvas)values[2]).Children.OfType<Canvas>();
			if (canvases.Count() > 1)
			{
				foreach (var item in canvases)
				{
					totalWidth += item.ActualWidth;
				}
				var numberOfCases = canvases.Count();
				// This reduces to half the summed margins, so three children give 75 and the row
				// gets equal padding on both sides.
				var offset = (totalWidth + numberOfCases * ItemMargin - totalWidth) / 2;
				((Canvas)values[2]).Width = totalWidth + numberOfCases * ItemMargin + offset * 2;
				foreach (var item in canvases)
				{
					// Stops before the child named by the fourth value; without a match, the
					// offset moves past every child.
					if (values.Length > 3 && item.Name == values[3].ToString())
					{
						break;
					}
					offset += item.ActualWidth + ItemMargin;
				}
				left = offset;
			}
			else
			{
				double totalWidthOne = (double)values[0];
				double width = (double)values[1];
				left = (totalWidthOne - width) / 2;
			}
			// The offset is also written to the canvas only when exactly four values are passed.
			if (values.Count() == 4)
			{
				((Canvas)values[2]).SetValue(LED.LeftMargin, left);
			}
			return left;
		}
	}
}
