/*
 * Defines blue as the normal axis of the RGB picker. The slider runs from 0 to 255. ColorAtPoint
 * puts plane x into red, plane y into green and the truncated slider value into blue.
 * WithNormalComponent replaces only the blue channel of a given color.
 */
using Ixtelin.Welbevia.Color;
using System.Windows.Media;

namespace ColorPicker.ColorModels.RGB
{
    public class BlueBase : NormalComponent
    {
        public override string ToolTip => Component_xaml.strToolTip_Blue;

        public override int Value(Color c) => c.B;

        public override double MinBound => 0;

        public override double MaxBound => 255;

        public override Color ColorAtPoint(double x, double y, int normalCoordinate)
        {
            byte truncNormalCoordinate = this.TruncateColorComponent(normalCoordinate);
            return RZColor.FromRgb((byte)x, (byte)y, truncNormalCoordinate);
        }

        public override Color WithNormalComponent(Color forColor, int normalComponentValue) => forColor.WithB((byte)normalComponentValue);

        public string Name => "BlueBase";
    }
}
