/*
 * A WPF color picker control that keeps its state in a ColorControlModel, created in the
 * constructor and set as DataContext. Clicking the main area opens a popup of default and custom
 * colors. Picking a swatch sets the Color dependency property, and its change callback updates the
 * model's selected color and brush, raises ColorChanged and shows a transparency graphic when the
 * color is Transparent. Clicking an unmapped custom slot opens an advanced picker, whose done
 * button writes the new color into that slot and saves it through UtilityFunctions. The clicked
 * slot's index is held in a static field between the click and the done button.
 */
namespace Ixtelin.Welbevia.CustomColorControl
{
    using Ixtelin.Welbevia.Model;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Ixtelin.Welbevia.Common;
   
    public partial class CustomColorPicker : UserControl
    {
        /// <summary>
        /// Index of the custom slot last clicked, written by customListboxPreviewMouseButtonDown
        /// and read by doneButton_Click; being static, it is shared by every instance of the
        /// control.
        /// </summary>
        private static int selectedcustomitem = 0;
        /// <summary>
        /// Raised through OnSelectedColorChanged each time the instance handler for Color runs.
        /// </summary>
        public event EventHandler<ColorSelectedEventArgs> ColorChanged;
        public CustomColorPicker()
        {           
            this.InitializeComponent();
            var d = new ColorControlModel();
            this.DataContext = d;
            // Looks up the element named "txtHex" in hexDisplay1's name scope; only if it is found
            // does its text gate the done button.
            var v = this.hexDisplay1.FindName("txtHex");
            if (v != null)
            {
                (v as TextBox).TextChanged += CustomColorPicker_TextChanged;
            }
        }
        private void CustomColorPicker_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textbox = (sender as TextBox);
            // Fewer than six characters disables Done: "3E7D8" (5 characters) disables it,
            // "3E7D82" (6) enables it.
            if (textbox.Text.Length < 6)
            {
                this.doneButton.IsEnabled = false;
            }
            else
            {
                this.doneButton.IsEnabled = true;
            }
        }
               
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the default and custom lists on each opening, so the popup shows custom
            // colors saved or deleted since it was last shown.
            this.colorPopup.IsOpen = true;
            (this.DataContext as ColorControlModel).LoadDefaultColors();
            (this.DataContext as ColorControlModel).AddCustomColors();
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = new Border();
            // Only a click landing directly on a Border selects a color, and the type test is
            // exact. A click on any other element in the item leaves the popup open.
            if (e.OriginalSource.GetType() == (typeof(Border)))
            {
                // Clears any transparency graphic before the new color is applied; OnColorChanged
                // puts it back if the new color is Transparent.
                bdrSelectedColor.Child = null;
               
                border = e.OriginalSource as Border;
                this.Color = (border.Background as SolidColorBrush).Color;
               
                this.colorPopup.IsOpen = false;
            
            }
        }
        
        private void customListboxPreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            CustomColor selectedcol = ((sender as ListBoxItem).DataContext as CustomColor);
            // Stores the slot's position so doneButton_Click can update that same slot after the
            // advanced picker closes.
            selectedcustomitem = (this.DataContext as ColorControlModel).CustomColorList.IndexOf(selectedcol);
            
            CustomColor obj = (this.DataContext as ColorControlModel).CustomColorList[selectedcustomitem];
            this.colorPopup.IsOpen = false;
            // A mapped slot applies its stored color at once. NewColor is then reset to the fixed
            // starting color used by the advanced picker.
            if (obj.IsMapped)
            {
                (this.DataContext as ColorControlModel).NewColor = obj.CustomCol;
                this.Color = (this.DataContext as ColorControlModel).NewColor;
                (this.DataContext as ColorControlModel).NewColor = Color.FromRgb(0x3E, 0x7D, 0x82);      
            }
            else
            {
                // An unmapped slot has no color yet, so the advanced picker opens to define one.
                this.advPicker.IsOpen = true;
            }
        }
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
           
            (this.DataContext as ColorControlModel).NewColor = Color.FromRgb(0x3E, 0x7D, 0x82);
            // Also resets the hex display, so the next advanced picker session starts from the
            // same color as NewColor.
            hexDisplay1.Color = Color.FromRgb(0x3E, 0x7D, 0x82);
            this.advPicker.IsOpen = false;

        }

        private void doneButton_Click(object sender, RoutedEventArgs e)
        {
            bdrSelectedColor.Child = null;
            CustomColor obj = (this.DataContext as ColorControlModel).CustomColorList[selectedcustomitem];
            // Captures the slot's DarkColor before the slot is overwritten, so the save call
            // receives both the new color and the one it replaces.
            Color toberemovedbasiccolor = obj.DarkColor.Color;
            obj.CustomCol = (this.DataContext as ColorControlModel).NewColor;
            obj.IsMapped = true;
            this.Color = (this.DataContext as ColorControlModel).NewColor;
            // Runs after Color is set, so the value saved is the color that was just applied.
            UtilityFunctions.SaveBasicColortoFile(this.Color, toberemovedbasiccolor);
            this.advPicker.IsOpen = false;
            (this.DataContext as ColorControlModel).NewColor = Color.FromRgb(0x3E, 0x7D, 0x82);
           
        }

        private void bdrTransparentColor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Color = Colors.Transparent;
            this.colorPopup.IsOpen = false;
        }

        /// <summary>
        /// Changes go to the static OnColorChanged callback, which forwards them to the instance
        /// handler below.
        /// </summary>
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(System.Windows.Media.Color), typeof(CustomColorPicker), new FrameworkPropertyMetadata(OnColorChanged));


        [System.ComponentModel.Category("ColorPicker")]
        public System.Windows.Media.Color Color
        {
            get
            {
                return (System.Windows.Media.Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var nc = (System.Windows.Media.Color)e.NewValue;
            var oc = (System.Windows.Media.Color)e.OldValue;

            // Only a value that differs from the previous one reaches the instance handler.
            if (nc != oc)
            {
              
                (d as CustomColorPicker).OnColorChanged(nc);
            }
        }

        private void OnColorChanged(System.Windows.Media.Color color)
        {
            (this.DataContext as ColorControlModel).SelectedColor = color;
            (this.DataContext as ColorControlModel).SelectedColorBrush = new SolidColorBrush(color);
                             
            // Builds the event arguments from the model's SelectedColor, which was assigned just
            // above.
            var e = new ColorSelectedEventArgs() { Color = (this.DataContext as ColorControlModel).SelectedColor };


            OnSelectedColorChanged(e);
            // For Transparent, the "Transparent" Canvas resource is wrapped in a Viewbox sized to
            // bdrSelectedColor and stretched to fill it. Any other color removes that child.
            if ((this.DataContext as ColorControlModel).SelectedColor == Colors.Transparent)
            {
                Canvas can = this.TryFindResource("Transparent") as Canvas;
                Viewbox vb = new Viewbox()
                {
                    Height = this.bdrSelectedColor.Height,
                    Width = this.bdrSelectedColor.Width,
                    Stretch = Stretch.Fill
                };
                vb.Child = can;
                bdrSelectedColor.Child = vb;
                
           }
            else
            {
                bdrSelectedColor.Child = null;
            }
        }

        public class ColorSelectedEventArgs : EventArgs
        {
            public System.Windows.Media.Color Color { get; set; }
        }

        protected virtual void OnSelectedColorChanged(ColorSelectedEventArgs e)
        {
            // Copies the delegate to a local, so a handler removed between the null check and the
            // call cannot cause a null invocation.
            var h = ColorChanged;
            if (h != null)
                h(this, e);
        }

        /// <summary>
        /// Registered under the name "ShowTransparent" with a bool default of false. Its callback
        /// shows or collapses bdrTransparentColor, so the border keeps its markup visibility until
        /// the property is changed.
        /// </summary>
        public static readonly DependencyProperty IsTransAvailableProperty = DependencyProperty.Register("ShowTransparent", typeof(bool), typeof(CustomColorPicker),
                                            new FrameworkPropertyMetadata(ShowTransparentPropertyChanged));


        public bool ShowTransparent
        {
            get
            {
                return (bool)GetValue(IsTransAvailableProperty);
            }
            set
            {
                SetValue(IsTransAvailableProperty, value);
            }
        }


        private static void ShowTransparentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool iscontrolvisible = (bool)e.NewValue;
            (d as CustomColorPicker).OnShowransparentPropertyChanged(iscontrolvisible);
        }

        private void OnShowransparentPropertyChanged(bool isVisible)
        {
            if (isVisible)
            {
                bdrTransparentColor.Visibility = Visibility.Visible;
            }
            else
            {
                bdrTransparentColor.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// Defaults to true and has no change callback, so nothing in this class reacts when it
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ShowParentBorderProperty = DependencyProperty.Register("ShowParentBorder", typeof(bool), typeof(CustomColorPicker),
                                    new FrameworkPropertyMetadata(true));          

        public bool ShowParentBorder
        {
            get
            {
                return (bool)GetValue(ShowParentBorderProperty);
            }
            set
            {
                SetValue(ShowParentBorderProperty, value);
            }
        }

        /// <summary>
        /// Exposes the color popup so host code can open, close or observe it.
        /// </summary>
        public Popup ColorPickerPopUp
        {
            get
            {
                return colorPopup;
            }
        }
       
        private void bdrMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the main area are ignored while the advanced picker is open.
            if (!advPicker.IsOpen)
            {
                this.colorPopup.IsOpen = true;
                (this.DataContext as ColorControlModel).LoadDefaultColors();
                (this.DataContext as ColorControlModel).AddCustomColors();
            }
        }

        //Removing custom color context menu event..
        private void DeleteEvent(object sender, RoutedEventArgs e)
        {
            if ((sender as MenuItem).DataContext != null)
            {
                // Removes the saved color matching this slot's CustomCol, then rebuilds the custom
                // list so the popup drops it.
                UtilityFunctions.RemoveColorFromFile(((CustomColor)(sender as MenuItem).DataContext).CustomCol);
                (this.DataContext as ColorControlModel).AddCustomColors();
            }
        }
        //Hiding context menu for un-mapped colors..
        private void bdrColor_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if((sender as Border).DataContext != null)
            {
                bool ismapped = ((CustomColor)(sender as Border).DataContext).IsMapped;
                // Marking the event handled stops the menu from opening, so delete is offered only
                // on mapped slots.
                if (ismapped == false)
                    e.Handled = true;
            }
           
        }
      
    }
}
