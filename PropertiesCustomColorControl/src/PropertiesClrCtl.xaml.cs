/*
 * A WPF user control that shows a colour in a swatch border and lets the user change it through a
 * popup colour selector. The Color dependency property and the selector stay in step both ways.
 * Setting Color pushes the value into the selector, and a pick in the selector writes Color back
 * and raises ColorChanged. When Color equals Colors.Transparent, the swatch shows a drawing from
 * resources. Preset colours are reloaded each time the popup opens.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using ColorPicker;
using Ixtelin.Welbevia.Common;

namespace PropertiesCustomColorControl
{
    public partial class PropertiesClrCtl : UserControl
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
            typeof(Color), ClassType, new PropertyMetadata(OnColorChanged));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var color = (Color)e.NewValue;
            var colorBefore = (Color)e.OldValue;
            // Only a real change is forwarded to the selector and swatch.
            if (color != colorBefore)
                ((PropertiesClrCtl)d).OnColorChanged(color);
        }

        private void OnColorChanged(Color c)
        {
            this.ColorSelector.Color = c;
            AssignTransparentColor();
        }

        public PropertiesClrCtl()
        {
            InitializeComponent();
            this.Loaded += PropertiesClrCtl_Loaded;
        }

        private void PropertiesClrCtl_Loaded(Object sender, RoutedEventArgs e)
        {
            // The change callback does not run while Color still holds its default value, so this
            // copy is what syncs the selector in that case.
            this.ColorSelector.Color = this.Color;
        }

        public event EventHandler<EventArgs<Color>> ColorChanged;

        public static Type ClassType
        {
            get { return typeof(PropertiesClrCtl); }
        }

        void btnClr_Click(object sender, RoutedEventArgs e)
        {
            this.ColorSelector.PopulatePreDefinedColors(UtilityFunctions.GetAdvancedPresetColors());
            this.colorPopup.IsOpen = true;
        }

        void ColorSelecctorForProperties_ColorChanged(object sender, EventArgs<Color> e)
        {
            // Writing Color runs the change callback, which pushes the value back into the
            // selector, before the event below is raised.
            Color = ((ColorSelecctorForProperties)sender).Color;
            AssignTransparentColor();

            if (ColorChanged != null)
                ColorChanged(this, new EventArgs<Color>(Color));
        }

        private void AssignTransparentColor()
        {
            if (Color == Colors.Transparent)
            {
                // Yields null when no Canvas resource with this key is found, leaving the Viewbox
                // empty.
                var transparentedColorObj = TryFindResource("Transparent") as Canvas;

                Viewbox pic = new Viewbox();
                // The Viewbox takes the swatch's size and stretches the drawing to fill it.
                pic.Height = bdrSelectedColor.Height;
                pic.Width = bdrSelectedColor.Width;
                pic.Stretch = System.Windows.Media.Stretch.Fill;
                pic.Child = transparentedColorObj;
                bdrSelectedColor.Child = pic;
            }
            else
            {
                // Clearing the child drops any transparency drawing left from an earlier colour.
                bdrSelectedColor.Child = null;
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks while the popup is already open do not reload the presets.
            if (!this.colorPopup.IsOpen)
            {
                this.ColorSelector.PopulatePreDefinedColors(UtilityFunctions.GetAdvancedPresetColors());
                this.colorPopup.IsOpen = true;
            }
        }

        public static readonly DependencyProperty IsTransAvailableProperty =
                DependencyProperty.Register("ShowTransparent", typeof(bool), typeof(PropertiesClrCtl));

        public bool ShowTransparent
        {
            get { return (bool)GetValue(IsTransAvailableProperty); }
            set { SetValue(IsTransAvailableProperty, value); }
        }
    }
}
