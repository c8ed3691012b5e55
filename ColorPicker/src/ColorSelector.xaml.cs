using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ColorPicker.ColorModels;
using ColorPicker.ColorModels.HSB;

namespace ColorPicker
{
    /// <summary>
    /// The plain colour selector of the custom colour picker's advanced popup: a hue/saturation
    /// plane and a brightness slider, bound two-way through SelectedColor.
    /// </summary>
    public partial class ColorSelector : UserControl
    {
        private readonly WriteableBitmap plane = new WriteableBitmap(256, 256, 96, 96, PixelFormats.Bgr24, null);
        private readonly NormalComponent component = new Brightness();
        private Point selectionPoint;
        private bool updating;

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ColorSelector),
            new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public event EventHandler<EventArgs<Color>> ColorChanged;

        public ColorSelector()
        {
            InitializeComponent();
            colorPlane.Source = plane;
            component.UpdateColorPlaneBitmap(plane, (int)component.MaxBound);
            sNormal.Minimum = component.MinValue;
            sNormal.Maximum = component.MaxValue;
            ShowColor(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorSelector selector = (ColorSelector)d;
            Color color = (Color)e.NewValue;
            if (!selector.updating)
                selector.ShowColor(color);
            EventHandler<EventArgs<Color>> handler = selector.ColorChanged;
            if (handler != null)
                handler(selector, new EventArgs<Color>(color));
        }

        /// <summary>Moves the ring and the slider to an outside colour.</summary>
        private void ShowColor(Color color)
        {
            updating = true;
            selectionPoint = component.PointFromColor(color);
            sNormal.Value = component.Value(color);
            updating = false;
            PlaceRing();
        }

        private void PlaceRing()
        {
            double width = colorPlane.ActualWidth > 0 ? colorPlane.ActualWidth : plane.PixelWidth;
            double height = colorPlane.ActualHeight > 0 ? colorPlane.ActualHeight : plane.PixelHeight;
            double x = selectionPoint.X / (plane.PixelWidth - 1) * width;
            double y = selectionPoint.Y / (plane.PixelHeight - 1) * height;
            selectionEllipse.Margin = new Thickness(x - selectionEllipse.Width / 2, y - selectionEllipse.Height / 2, 0, 0);
        }

        private void Pick(Point position)
        {
            double width = colorPlane.ActualWidth > 0 ? colorPlane.ActualWidth : plane.PixelWidth;
            double height = colorPlane.ActualHeight > 0 ? colorPlane.ActualHeight : plane.PixelHeight;
            double x = Math.Max(0, Math.Min(plane.PixelWidth - 1, position.X / width * (plane.PixelWidth - 1)));
            double y = Math.Max(0, Math.Min(plane.PixelHeight - 1, position.Y / height * (plane.PixelHeight - 1)));
            selectionPoint = new Point(x, y);
            PlaceRing();
            updating = true;
            SelectedColor = component.ColorAtPoint(selectionPoint, (int)sNormal.Value);
            updating = false;
        }

        private void colorPlane_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Pick(e.GetPosition(colorPlane));
        }

        private void colorPlane_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                Pick(e.GetPosition(colorPlane));
        }

        private void sNormal_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (updating)
                return;
            updating = true;
            SelectedColor = component.ColorAtPoint(selectionPoint, (int)e.NewValue);
            updating = false;
        }
    }
}
