using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixtelin.Welbevia.ChromaStudio.GridBackground
{
    /// <summary>
    /// The grid shown behind the canvas while the Move tool is active. PluginView inserts it at
    /// index 0 of mainGridLS when Move is chosen and removes it when another tool is chosen; at
    /// small zoom levels it is asked for thicker grid lines so they stay visible.
    /// </summary>
    public class MoveToolBackground : Border
    {
        /// <summary>Width and height of one grid cell, in device-independent pixels.</summary>
        private const double CellSize = 20;

        private static readonly Brush LineBrush = new SolidColorBrush(Color.FromArgb(0x33, 0xFF, 0xFF, 0xFF));

        public MoveToolBackground()
        {
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.SetGridLinesHeightWidth(2);
        }

        /// <summary>
        /// Redraws the grid with lines of the given thickness: one vertical and one horizontal
        /// line per cell, tiled over the whole background.
        /// </summary>
        public void SetGridLinesHeightWidth(double thickness)
        {
            var lines = new GeometryGroup();
            lines.Children.Add(new RectangleGeometry(new Rect(0, 0, thickness, CellSize)));
            lines.Children.Add(new RectangleGeometry(new Rect(0, 0, CellSize, thickness)));

            var cell = new GeometryDrawing(LineBrush, null, lines);
            this.Background = new DrawingBrush(cell)
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, CellSize, CellSize),
                ViewportUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, CellSize, CellSize),
                ViewboxUnits = BrushMappingMode.Absolute,
            };
        }
    }
}
