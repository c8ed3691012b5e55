/*
 * Defines green as the normal axis of the RGB picker. The slider runs from 0 to 255. ColorAtPoint
 * puts plane x into red, plane y into blue and the truncated slider value into green.
 * WithNormalComponent replaces only the green channel of a given color.
 */
using Ixtelin.Welbevia.Color;
using System.Windows.Media;

namespace ColorPicker.ColorModels.RGB
{
    public class GreenBase : NormalComponent
    {
        public override string ToolTip => Component_xaml.strToolTip_Green;

        public override int Value(Color c) => c.G;

        public override double MinBound => 0;

        public override double MaxBound => 255;

        public override Color ColorAtPoint(double x, double y, int normalCoordinate)
        {
            byte truncNormalCoordinate = this.TruncateColorComponent(normalCoordinate);
            return RZColor.FromRgb((byte)x, truncNormalCoordinate, (byte)y);
        }

        public override Color WithNormalComponent(Color forColor, int normalComponentValue) => forColor.WithG((byte)normalComponentValue);

        public string Name => "GreenBase";
    }
}
