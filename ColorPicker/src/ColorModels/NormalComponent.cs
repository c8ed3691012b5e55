using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ColorPicker.ColorModels
{
    /// <summary>
    /// A colour model split into the "normal" component the picker's slider sets and the two that
    /// the square plane varies (x and y, 0 to 255 each). Subclasses say how a plane point and a
    /// normal value make a colour; this class draws the plane and the slider strip and maps a
    /// colour back onto the plane.
    /// </summary>
    public abstract class NormalComponent
    {
        private const int PlaneSize = 256;

        public abstract string ToolTip { get; }

        /// <summary>The normal component's value in the colour.</summary>
        public abstract int Value(Color c);

        public abstract double MinBound { get; }

        public abstract double MaxBound { get; }

        /// <summary>The colour at plane point (x, y) with the normal component at normalCoordinate.</summary>
        public abstract Color ColorAtPoint(double x, double y, int normalCoordinate);

        /// <summary>The colour with its normal component replaced.</summary>
        public abstract Color WithNormalComponent(Color forColor, int normalComponentValue);

        public int MinValue
        {
            get { return (int)MinBound; }
        }

        public int MaxValue
        {
            get { return (int)MaxBound; }
        }

        /// <summary>
        /// Whether the slider strip looks the same whatever the colour (then it is drawn once). A
        /// strip that fades the current colour's other components is not.
        /// </summary>
        public virtual bool IsNormalIndependantOfColor
        {
            get { return false; }
        }

        public string Name
        {
            get { return GetType().Name; }
        }

        public Color ColorAtPoint(Point selectionPoint, int colorComponentValue)
        {
            return ColorAtPoint(selectionPoint.X, selectionPoint.Y, colorComponentValue);
        }

        /// <summary>
        /// Where the colour lies on the plane. This default serves models whose plane axes each
        /// drive one RGB channel: it finds the channel x moves and the one y moves and reads them
        /// from the colour.
        /// </summary>
        public virtual Point PointFromColor(Color color)
        {
            int normal = Value(color);
            Color origin = ColorAtPoint(0, 0, normal);
            Color alongX = ColorAtPoint(PlaneSize - 1, 0, normal);
            Color alongY = ColorAtPoint(0, PlaneSize - 1, normal);
            return new Point(ChannelMovedBy(origin, alongX, color), ChannelMovedBy(origin, alongY, color));
        }

        /// <summary>Clamps a component value into a byte.</summary>
        public byte TruncateColorComponent(int value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }

        /// <summary>
        /// Draws the slider strip: the colour with its normal component running from the maximum at
        /// the top row to the minimum at the bottom row.
        /// </summary>
        public void UpdateNormalBitmap(WriteableBitmap bitmap, Color color)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            int stride = width * 3;
            byte[] pixels = new byte[stride * height];
            double range = MaxBound - MinBound;
            for (int row = 0; row < height; row++)
            {
                int value = (int)Math.Round(MaxBound - range * row / Math.Max(1, height - 1));
                Color c = WithNormalComponent(color, value);
                for (int col = 0; col < width; col++)
                {
                    int i = row * stride + col * 3;
                    pixels[i] = c.B;
                    pixels[i + 1] = c.G;
                    pixels[i + 2] = c.R;
                }
            }
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
        }

        /// <summary>Draws the plane for one value of the normal component.</summary>
        public void UpdateColorPlaneBitmap(WriteableBitmap bitmap, int normalComponentValue)
        {
            int width = bitmap.PixelWidth;
            int height = bitmap.PixelHeight;
            int stride = width * 3;
            byte[] pixels = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = ColorAtPoint(x, y, normalComponentValue);
                    int i = y * stride + x * 3;
                    pixels[i] = c.B;
                    pixels[i + 1] = c.G;
                    pixels[i + 2] = c.R;
                }
            }
            bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, stride, 0);
        }

        private static double ChannelMovedBy(Color from, Color to, Color read)
        {
            if (from.R != to.R)
                return read.R;
            if (from.G != to.G)
                return read.G;
            if (from.B != to.B)
                return read.B;
            return 0;
        }
    }
}
