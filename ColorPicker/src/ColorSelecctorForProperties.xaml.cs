/*
 * A WPF user control for choosing a color: from a 256×256 plane plus a slider whose axis comes
 * from the NormalComponent property, by typing RGB or hex values, from a swatch list, or by
 * sampling any screen pixel through a global mouse hook. Every input path ends by assigning the
 * Color dependency property, whose change callback refreshes the text boxes, preview border, ring
 * position and slider, then raises ColorChanged. mColorChangeSource, ProcessSliderEvents and
 * CallfromColorChanged are set around those assignments so the callback does not feed its updates
 * back into the handler that started them. ColorChangedMouseDown is raised before user-driven
 * changes and again on mouse release over the plane.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ColorPicker.ColorModels;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.Color;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System.Windows.Media.Animation;
using System.Linq;
using AForge.Video.DirectShow;
using ColorPicker.ColorModels.HSB;
using Point = System.Windows.Point;
using System.IO;
using Microsoft.Win32;
using System.Drawing;
using System.Diagnostics;
using Ixtelin.Welbevia.Logging;
using Contract.Common;
using Graphics = System.Drawing.Graphics;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;
using Bitmap = System.Drawing.Bitmap;
using Gma.System.MouseKeyHook;
using System.Windows.Interop;
using System.Globalization;
using System.Text.RegularExpressions;
using MouseEventHandler = System.Windows.Input.MouseEventHandler;

namespace ColorPicker
{
    /// <summary>
    /// Interaction logic for ColorSelecctorForProperties.xaml
    /// </summary>
    public partial class ColorSelecctorForProperties : UserControl
    {
        #region local variables
        /// <summary>
        /// Win32 SystemParametersInfo action that reloads the system cursors.
        /// </summary>
        private const int SPI_SETCURSORS = 0x57;
        /// <summary>
        /// Combines the Win32 flags for writing the user profile and broadcasting the setting
        /// change.
        /// </summary>
        private const int SPIF_UPDATEINIFILE_SENDCHANGE = 0x03;

        /// <summary>
        /// Input handlers switch this to MouseDown or SliderMove only while they assign Color.
        /// OnColorChanged repositions the ring and slider only when it is ColorPropertySet.
        /// </summary>
        private EColorChangeSource mColorChangeSource = EColorChangeSource.ColorPropertySet;
        private readonly TranslateTransform selectionTransform = new TranslateTransform();
        /// <summary>
        /// Backing image of the color plane, one pixel per pair of 8-bit component values. The
        /// 24-pixel-wide pane below backs the normal strip beside the slider.
        /// </summary>
        private readonly WriteableBitmap mSelectionPane = new WriteableBitmap(256, 256, 96, 96, PixelFormats.Bgr24, null);
        private readonly WriteableBitmap mNormalPane = new WriteableBitmap(24, 256, 96, 96, PixelFormats.Bgr24, null);
        private static bool _isCamOpen = false;



        /// <summary>
        /// Cache for UpdateColorPlaneBitmap; -1 never equals a real component value, so the first
        /// call always redraws.
        /// </summary>
        int lastColorComponentValue = -1;
        string lastComponentName = "";

        /// <summary>
        /// Text of an RGB box captured before each keystroke, restored by txtR_TextChanged when the
        /// new value exceeds 255.
        /// </summary>
        string oldText = "";

        /// <summary>
        /// Single reusable 1×1 target that GetColorAt copies one screen pixel into.
        /// </summary>
        Bitmap screenPixel = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        /// <summary>
        /// False while code sets sNormal.Value itself, so sNormal_ValueChanged does not turn that
        /// programmatic move into a new Color.
        /// </summary>
        private bool ProcessSliderEvents { get; set; }
        /// <summary>
        /// Cursor registry value names mapped to their previous paths, filled by ChangeCursor and
        /// written back by ResetCursorToDefault.
        /// </summary>
        Dictionary<string, string> paths = new Dictionary<string, string>();
        /// <summary>
        /// True while OnColorChanged writes the text boxes, so their TextChanged handlers skip
        /// assigning Color again.
        /// </summary>
        private bool CallfromColorChanged { get; set; }

        /// <summary>
        /// Position on the color plane in pane pixels; together with the slider value it is what
        /// ColorAtPoint turns into a color.
        /// </summary>
        private Point SelectionPoint { get; set; }

        /// <summary>
        /// Channel-to-text readers and channel setters used by OnColorChanged and txtR_TextChanged,
        /// assigned in the constructor.
        /// </summary>
        private Func<Color, string> r;
        private Func<Color, string> g;
        private Func<Color, string> b;

        private Func<Color, byte, Color> setR;
        private Func<Color, byte, Color> setG;
        private Func<Color, byte, Color> setB;
        /// <summary>
        /// Swatch list bound to PreDefinedList: at most 16 colors, with an add-button entry while
        /// there is room.
        /// </summary>
        private ObservableCollection<CustomColor> objPreDefinedColorList;
        private IKeyboardMouseEvents m_GlobalHook;

        #endregion

        /// <summary>
        /// Raised at the end of every OnColorChanged with the new color.
        /// </summary>
        public event EventHandler<EventArgs<Color>> ColorChanged;
        /// <summary>
        /// Raised with the color as it was before a user-driven change, and with the final color on
        /// mouse release over the plane.
        /// </summary>
        public event EventHandler<EventArgs<Color>> ColorChangedMouseDown;
        /// <summary>
        /// Default constructor
        /// </summary>
        public ColorSelecctorForProperties()
        {
            // Named elements such as colorPlane and txtHex exist only after InitializeComponent,
            // so it must run first.
            InitializeComponent();

            Loaded += ColorSelecctorForProperties_Loaded;
            this.NormalComponent = new Brightness();
            this.colorPlane.Source = this.mSelectionPane;
            this.normalColorImage.Source = this.mNormalPane;
            this.colorPlane.MouseDown += new MouseButtonEventHandler(this.colorPlane_MouseDown);
            // Both rings share one transform, so moving selectionTransform moves them together.
            this.selectionEllipse.RenderTransform = this.selectionTransform;
            this.selectionOuterEllipse.RenderTransform = this.selectionTransform;
            r = c => c.R.ToString();
            g = c => c.G.ToString();
            b = c => c.B.ToString();
            setR = (c, newR) => c.WithR(newR);
            setG = (c, newG) => c.WithG(newG);
            setB = (c, newB) => c.WithB(newB);
            ProcessSliderEvents = true;
            // Builds the swatch list now with ShowTransparent at its current value; changing that
            // property later rebuilds the list.
            PopulatePreDefinedColors(UtilityFunctions.GetAdvancedPresetColors());
            // Paste filters: the hex box accepts only text that parses as a hexadecimal integer,
            // the RGB boxes only digits.
            DataObject.AddPastingHandler(this.txtHex, new DataObjectPastingEventHandler(this.OnHexPaste));
            DataObject.AddPastingHandler(txtR, OnPaste);
            DataObject.AddPastingHandler(txtG, OnPaste);
            DataObject.AddPastingHandler(txtB, OnPaste);
        }


        #region Constructor Events
        private void ColorSelecctorForProperties_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides the camera area when DirectShow reports no video input devices, keeping
                // the swatch list's other margins and setting its bottom margin to 7.
                if (new FilterInfoCollection(FilterCategory.VideoInputDevice).Count == 0)
                {
                    CameraStack.Visibility = Visibility.Collapsed;
                    PreDefinedList.Margin = new Thickness()
                    {
                        Left = this.PreDefinedList.Margin.Left,
                        Bottom = 7,
                        Right = this.PreDefinedList.Margin.Right,
                        Top = this.PreDefinedList.Margin.Top
                    };
                }
            }
            catch (Exception ex)
            {
                // A failure in the device query is only logged, together with the current device
                // name, and loading carries on.
                RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine +
                                      "Stack Trace: " + Environment.NewLine + ex.ToString());
            }
        }
        /// <summary>
        /// Gets a type reference for this class.
        /// </summary>
        public static Type ClassType
        {
            get
            {
                return typeof(ColorSelecctorForProperties);
            }
        }
        /// <summary>
        /// Rebuilds the swatch list from the given colors and binds it to PreDefinedList. i is the
        /// 1-based slot of the next entry: the optional transparent swatch takes slot 1, slots
        /// below 9 are marked isPredefined, and nothing goes past slot 16. Example: with
        /// ShowTransparent set and 20 colors, slots 2–16 take the first 15 colors, flag is set at
        /// slot 16 and no add button follows. With 10 colors and no transparent swatch, 10 swatches
        /// plus an add button make 11 entries.
        /// </summary>
        public void PopulatePreDefinedColors(ObservableCollection<Color> PrestColors)
        {
            objPreDefinedColorList = new ObservableCollection<CustomColor>();
            // Set once slot 16 is filled, meaning the list is full and gets no add button.
            bool flag = false;
            int i = 1;
            CustomColor custom;
            if (ShowTransparent)
            {
                custom = new CustomColor();
                custom.isTransBtn = true;
                custom.preDefineColor = Color.FromArgb(0, 255, 255, 255);
                custom.preDefineColorBorder = Color.FromArgb(0, 255, 255, 255);
                custom.isPredefined = true;
                objPreDefinedColorList.Add(custom);
                i++;
            }
            foreach (Color PrestColor in PrestColors)
            {
                custom = new CustomColor();
                custom.preDefineColor = PrestColor;
                custom.preDefineColorBorder = PrestColor;
                if (i < 9)
                {
                    custom.isPredefined = true;
                }
                // A preset equal to Colors.Transparent is drawn as the transparent swatch.
                if (PrestColor == Colors.Transparent)
                {
                    custom.isTransBtn = true;
                    custom.isAddBtn = false;
                }
                else
                {
                    custom.isTransBtn = false;
                    custom.isAddBtn = false;

                }
                // Checked before adding, so the 17th candidate and all later colors are dropped.
                if (i >= 17)
                {
                    break;
                }
                objPreDefinedColorList.Add(custom);
                if (i == 16)
                {
                    flag = true;
                }
                i++;
            }


            if (!flag)
            {
                custom = new CustomColor();
                custom.isAddBtn = true;
                custom.isTransBtn = false;
                objPreDefinedColorList.Add(custom);
            }

            PreDefinedList.ItemsSource = PreDefinedColorList;



        }

        #endregion

        #region Set and Get of DependencyProperties
        /// <summary>
        /// Gets or sets the color of the selector.
        /// </summary>
        /// <value>The SelectedColor.</value>

        [Category("ColorPicker")]
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Gets a reference to the color property.
        /// </summary>
        /// <value>The SelectedColorProperty.</value>
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), ClassType, new FrameworkPropertyMetadata(OnColorChanged));

        // Handles when the Color property changes
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Color newColor = (Color)e.NewValue;
            Color oldColor = (Color)e.OldValue;
            // Equal colors do nothing, so assigning the current color again neither refreshes the
            // control nor raises ColorChanged.
            if (newColor != oldColor)
            {
                var ucColorSelector = (ColorSelecctorForProperties)d;
                ucColorSelector.OnColorChanged(newColor);
            }
        }

        /// <summary>
        /// Brings every view in line with a new Color and raises ColorChanged. The text boxes take
        /// one of three forms. Colors.Transparent shows black values with the slider visible. Fully
        /// transparent black (#00000000) hides the slider and strip and shows zeros, or empty boxes
        /// when the control is disabled. Any other color shows its hex and decimal channels.
        /// </summary>
        private void OnColorChanged(Color color)
        {
            if (color == Colors.Transparent)
            {
                CallfromColorChanged = true;
                this.txtHex.Text = "000000";
                this.txtR.Text = "0";
                this.txtG.Text = "0";
                this.txtB.Text = "0";
                this.sNormal.Visibility = Visibility.Visible;
                this.BrightnessImage.Visibility = Visibility.Visible;
                CallfromColorChanged = false;
            }
            else if (color.ToString() == "#00000000")
            {

                this.sNormal.Visibility = Visibility.Collapsed;
                this.BrightnessImage.Visibility = Visibility.Collapsed;
                CallfromColorChanged = true;
                if (IsEnabled == true)
                {
                    this.txtHex.Text = "000000";
                    this.txtR.Text = "0";
                    this.txtG.Text = "0";
                    this.txtB.Text = "0";
                }
                else
                {
                    this.txtHex.Text = "";
                    this.txtR.Text = "";
                    this.txtG.Text = "";
                    this.txtB.Text = "";
                }
                CallfromColorChanged = false;
            }
            else
            {
                this.sNormal.Visibility = Visibility.Visible;
                this.BrightnessImage.Visibility = Visibility.Visible;
                CallfromColorChanged = true;
                // Color.ToString() yields #AARRGGBB, so Substring(3) drops the hash and alpha:
                // #FF3366CC becomes 3366CC.
                this.txtHex.Text = color.ToString().Substring(3);
                this.txtR.Text = this.r(color);
                this.txtG.Text = this.g(color);
                this.txtB.Text = this.b(color);
                CallfromColorChanged = false;
                // An ordinary color restores a missing add button while fewer than 16 entries
                // exist; picking the transparent swatch removes it in
                // ListBoxItem_PreviewMouseLeftButtonDown.
                if (PreDefinedColorList != null)
                {
                    if (PreDefinedColorList.ToList().Exists(p => p.isAddBtn) == false)
                    {
                        if (PreDefinedColorList.Count < 16)
                        {
                            var custom = new CustomColor();
                            custom.isAddBtn = true;
                            objPreDefinedColorList.Add(custom);
                        }
                    }
                }
            }

            this.brd.Background = new SolidColorBrush(color);


            // Transparent is previewed with the Transparent canvas resource stretched over the
            // border instead of a plain brush.
            if (Color == Colors.Transparent)
            {
                var img = TryFindResource("Transparent") as Canvas;
                Viewbox view = new Viewbox();
                view.Height = brd.Height;
                view.Width = brd.Width;
                view.Stretch = Stretch.Fill;
                view.Child = img;
                brd.Child = view;
                brd.BorderThickness = new Thickness(0);
            }
            else
            {
                brd.Child = null;
                brd.BorderThickness = new Thickness(1);
            }




            // Only changes that came from outside the plane and slider handlers move the ring and
            // slider; those handlers have already placed them.
            if (this.mColorChangeSource == EColorChangeSource.ColorPropertySet)
            {
                this.SelectionPoint = this.NormalComponent.PointFromColor(color);
                // The ring's transform is an offset from the pane's center: point (200, 50) on the
                // 256-pixel pane gives X = 72, Y = -78.
                this.selectionTransform.X = this.SelectionPoint.X - this.mSelectionPane.PixelWidth / 2;
                this.selectionTransform.Y = this.SelectionPoint.Y - this.mSelectionPane.PixelHeight / 2;
                // Zero-alpha colors leave the slider where it is. Slider events are paused so that
                // setting Value does not compute a new Color from it.
                if (color.A != 0)
                {
                    this.ProcessSliderEvents = false;
                    this.sNormal.Value = this.NormalComponent.Value(color);
                    this.ProcessSliderEvents = true;
                }
                // Axes whose strip does not depend on the color skip redrawing it.
                if (!this.NormalComponent.IsNormalIndependantOfColor)
                    this.NormalComponent.UpdateNormalBitmap(this.mNormalPane, color);
            }
            if (this.SelectionRingMode == ESelectionRingMode.BlackOrWhite)
                this.AdjustSelectionRing(color);
            if (this.ColorChanged != null)
                this.ColorChanged(this, new EventArgs<Color>(color));
        }

        /// <summary>
        /// Strokes the inner ring black when the Color property's brightness is above 0.6 and white
        /// otherwise.
        /// </summary>
        private void AdjustSelectionRing(Color c)
        {


            if (Color.Brightness() > 0.6)
                this.selectionEllipse.Stroke = new SolidColorBrush(Colors.Black);
            else
                this.selectionEllipse.Stroke = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Gets/sets the normal component that will be used for the color picker.
        /// </summary>
        [Category("ColorPicker")]
        public NormalComponent NormalComponent
        {
            get { return (NormalComponent)GetValue(NormalComponentProperty); }
            set { SetValue(NormalComponentProperty, value); }
        }

        /// <summary>
        /// The dependency property for the Normal Component.
        /// </summary>
        public static DependencyProperty NormalComponentProperty = DependencyProperty.Register("NormalComponent", typeof(NormalComponent), ClassType,
            new FrameworkPropertyMetadata(new Brightness(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnNormalComponentChanged));

        // Handles when the Normal Component property changes
        private static void OnNormalComponentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Exceptions from the cast or from redrawing are caught and dropped, so a failing axis
            // change stops partway without surfacing an error.
            try
            {


                NormalComponent cc = (NormalComponent)e.NewValue;
                ColorSelecctorForProperties ucColorSelector = (ColorSelecctorForProperties)d;
                ucColorSelector.OnNormalComponentChanged(cc);
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Switching axes recomputes where the current Color lies on the new plane, resets the
        /// slider range and value with slider events paused, and redraws the strip and plane. The
        /// plane is drawn with component value 100 here, not with the slider value.
        /// </summary>
        private void OnNormalComponentChanged(NormalComponent cc)
        {

            this.SelectionPoint = cc.PointFromColor(this.Color);
            // Offsets here use colorPlane's rendered size, which is 0 before the first layout.
            this.selectionTransform.X = this.SelectionPoint.X - this.colorPlane.ActualWidth / 2.0;
            this.selectionTransform.Y = this.SelectionPoint.Y - this.colorPlane.ActualHeight / 2.0;
            this.ProcessSliderEvents = false;
            this.sNormal.Minimum = cc.MinValue;
            this.sNormal.Maximum = cc.MaxValue;
            this.sNormal.Value = cc.Value(this.Color);
            this.ProcessSliderEvents = true;
            cc.UpdateNormalBitmap(this.mNormalPane, this.Color);
            cc.UpdateColorPlaneBitmap(this.mSelectionPane, 100);
        }
        /// <summary>
        /// Gets/sets the selection ring mode.
        /// </summary>
        [Category("ColorPicker")]
        public ESelectionRingMode SelectionRingMode
        {
            get { return (ESelectionRingMode)GetValue(SelectionRingModeProperty); }
            set { SetValue(SelectionRingModeProperty, value); }
        }

        /// <summary>
        /// The dependency property for the Selection ring mode.
        /// </summary>
        public static DependencyProperty SelectionRingModeProperty = DependencyProperty.Register("SelectionRingMode", typeof(ESelectionRingMode), ClassType,
            new PropertyMetadata(ESelectionRingMode.BlackAndWhite, OnSelectionRingModeChanged));

        // Handles when the SelectionRingMode property changes
        private static void OnSelectionRingModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorSelecctorForProperties ucColorSelector = (ColorSelecctorForProperties)d;
            ESelectionRingMode selectionRingMode = (ESelectionRingMode)e.NewValue;
            ucColorSelector.OnSelectionRingModeChanged(selectionRingMode);
        }

        /// <summary>
        /// Black and white use the inner ring alone. BlackAndWhite shows a white inner ring inside
        /// the visible outer ring. BlackOrWhite picks the inner stroke from the current color, and
        /// OnColorChanged keeps adjusting it.
        /// </summary>
        private void OnSelectionRingModeChanged(ESelectionRingMode selectionRingMode)
        {
            switch (selectionRingMode)
            {
                case ESelectionRingMode.Black:
                    this.selectionEllipse.Stroke = new SolidColorBrush(Colors.Black);
                    this.selectionOuterEllipse.Visibility = Visibility.Collapsed;
                    break;
                case ESelectionRingMode.white:
                    this.selectionEllipse.Stroke = new SolidColorBrush(Colors.White);
                    this.selectionOuterEllipse.Visibility = Visibility.Collapsed;
                    break;
                case ESelectionRingMode.BlackAndWhite:
                    this.selectionEllipse.Stroke = new SolidColorBrush(Colors.White);
                    this.selectionOuterEllipse.Visibility = Visibility.Visible;
                    break;
                case ESelectionRingMode.BlackOrWhite:
                    AdjustSelectionRing(Color);
                    this.selectionOuterEllipse.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        // Used to track where the color change event is coming from.
        // This info is usefull to iterate color change events
        private enum EColorChangeSource
        {
            ColorPropertySet,
            MouseDown,
            SliderMove
        }

        /// <summary>
        /// The different ring modes.
        /// </summary>
        public enum ESelectionRingMode
        {
            white,
            Black,
            BlackAndWhite,
            BlackOrWhite
        }
        #endregion

        #region Attached Events

        /// <summary>
        /// The source is MouseDown only for the duration of ProcessMousedown, so OnColorChanged
        /// leaves the ring where the click put it. It is then reset for outside assignments.
        /// </summary>
        private void colorPlane_MouseDown(object sender, MouseButtonEventArgs e) // fires when color plane is clicked
        {
            this.mColorChangeSource = EColorChangeSource.MouseDown;
            this.ProcessMousedown(e.GetPosition((IInputElement)sender));
            this.mColorChangeSource = EColorChangeSource.ColorPropertySet;
        }

        /// <summary>
        /// Moves the ring to the point and redraws the normal strip for it. It then announces the
        /// old color through ColorChangedMouseDown and assigns the color at that point and the
        /// current slider value.
        /// </summary>
        private void ProcessMousedown(Point selectionPoint)
        {
            this.SelectionPoint = selectionPoint;
            this.selectionTransform.X = this.SelectionPoint.X - colorPlane.ActualWidth / 2;
            this.selectionTransform.Y = this.SelectionPoint.Y - colorPlane.ActualHeight / 2;
            Color c = this.NormalComponent.ColorAtPoint(this.SelectionPoint, (int)this.sNormal.Value);
            if (!this.NormalComponent.IsNormalIndependantOfColor)
            {
                // An exact black result is replaced, for the strip only, by the color at normal
                // value 1 at the same point.
                if (c == Colors.Black)
                    c = this.NormalComponent.ColorAtPoint(this.SelectionPoint, 1);
                this.NormalComponent.UpdateNormalBitmap(this.mNormalPane, c);
            }
            FireColorChangeEventForUndoRedo();
            // Recomputed because c may have been replaced above; Color must take the color at the
            // real slider value.
            c = this.NormalComponent.ColorAtPoint(this.SelectionPoint, (int)this.sNormal.Value);
            this.Color = c;
        }

        /// <summary>
        /// Marking the source as SliderMove keeps OnColorChanged from setting the slider again.
        /// Clearing ProcessSliderEvents during the assignment blocks re-entry, and programmatic
        /// moves made while it is false are ignored.
        /// </summary>
        private void sNormal_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.mColorChangeSource = EColorChangeSource.SliderMove;
            if (this.ProcessSliderEvents)
            {
                this.ProcessSliderEvents = false;
                this.Color = this.NormalComponent.ColorAtPoint(this.SelectionPoint, (int)e.NewValue);
                this.ProcessSliderEvents = true;
            }
            this.mColorChangeSource = EColorChangeSource.ColorPropertySet;
        }


        private void colorPlane_MouseMove(object sender, MouseEventArgs e)
        {
            this.mColorChangeSource = EColorChangeSource.MouseDown;
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition((IInputElement)sender);
                // Drag positions of exactly 256 on either axis, one past the last pixel index 255,
                // are ignored.
                if (position.X != 256 && position.Y != 256)
                {
                    ProcessMousedown(position);
                }
            }
            this.mColorChangeSource = EColorChangeSource.ColorPropertySet;
        }

        /// <summary>
        /// Maps the click height on the strip to a slider value, with the top at MaxValue and the
        /// bottom at MinValue. Example: MinValue 0, MaxValue 100 and Y = 51 give percent 0.8 and
        /// value 80. The slider's ValueChanged then produces the new Color.
        /// </summary>
        private void normalColorImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition((IInputElement)sender);
            double percent = 1.0 - position.Y / 255.0;
            int normalSliderRange = this.NormalComponent.MaxValue - this.NormalComponent.MinValue;
            double newSliderPosition = NormalComponent.MinValue + percent * normalSliderRange;
            // Raised before the slider moves, so listeners get the color as it was.
            FireColorChangeEventForUndoRedo();
            this.sNormal.Value = newSliderPosition;
        }

        /// <summary>
        /// Redraws the plane only when the component value or the axis name differs from the last
        /// redraw.
        /// </summary>
        private void UpdateColorPlaneBitmap(int colorComponentValue)
        {
            if (this.lastColorComponentValue != colorComponentValue || this.lastComponentName != this.NormalComponent.Name)
            {
                this.NormalComponent.UpdateColorPlaneBitmap(this.mSelectionPane, colorComponentValue);
                this.lastColorComponentValue = colorComponentValue;
                this.lastComponentName = this.NormalComponent.Name;
            }
        }

        /// <summary>
        /// A one-step move goes through sNormal_ValueChanged like a user drag; WPF clamps Value at
        /// the slider's Maximum.
        /// </summary>
        public void IncrementNormalSlider()
        {
            sNormal.Value++;
        }

        /// <summary>
        /// Same height-to-value mapping as the click handler, applied while dragging, without
        /// raising ColorChangedMouseDown.
        /// </summary>
        private void normalColorImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                Point position = e.GetPosition((IInputElement)sender);
                double percent = 1.0 - position.Y / 255.0;
                int normalSliderRange = this.NormalComponent.MaxValue - this.NormalComponent.MinValue;
                double newSliderPosition = NormalComponent.MinValue + percent * normalSliderRange;
                this.sNormal.Value = newSliderPosition;
            }
        }

        /// <summary>
        /// Gets the color as a SolidColorBrush.
        /// </summary>
        public SolidColorBrush ColorBrush
        {
            get
            {
                // Builds a new brush on each read.
                return new SolidColorBrush(this.Color);
            }
        }

        /// <summary>
        /// Saves the box's text before the keystroke for the over-255 revert and rejects input
        /// containing anything but digits.
        /// </summary>
        private void txtRGB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            oldText = tb.Text;
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Cancels a string paste into an RGB box unless it is digits only; the range check still
        /// happens in txtR_TextChanged.
        /// </summary>
        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
        }

        private void txtRGB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is rejected at key level so it cannot enter the box.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private static bool IsTextAllowed(string text)
        {
            // Matches any run of non-digits, so text passes only when it holds digits alone; an
            // empty string passes.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
        /// <summary>
        /// Shared handler for txtR, txtG and txtB. A value over 255 is replaced by oldText, which
        /// re-enters this handler with the earlier value. Empty or non-numeric text makes
        /// Convert.ToInt32 throw, which the catch ignores, so clearing a box leaves Color
        /// unchanged.
        /// </summary>
        private void txtR_TextChanged(object sender, TextChangedEventArgs e)
        {

            try
            {
                if (Convert.ToInt32((sender as TextBox).Text) > 255)
                {
                    (sender as TextBox).Text = oldText;
                    return;
                }
                // Skipped while OnColorChanged fills the boxes, so writing the text does not
                // assign Color again.
                if (!CallfromColorChanged)
                {
                    FireColorChangeEventForUndoRedo();
                    // Colors.Transparent is edited as opaque black. Example: Color #FF102030 with
                    // txtG set to 64 gives #FF104030.
                    Color current = Color == Colors.Transparent ? Colors.Black : Color;
                    if (sender == txtR)
                    {
                        Color = setR(current, byte.Parse(txtR.Text));
                    }
                    if (sender == txtG)
                    {
                        Color = setG(current, byte.Parse(txtG.Text));
                    }
                    if (sender == txtB)
                    {
                        Color = setB(current, byte.Parse(txtB.Text));
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Exposes the same list that PopulatePreDefinedColors builds and binds.
        /// </summary>
        public ObservableCollection<CustomColor> PreDefinedColorList
        {
            get { return objPreDefinedColorList; }
            set
            {
                objPreDefinedColorList = value;
            }
        }

        /// <summary>
        /// Handles a click on a swatch. The add button appends the current Color unless it is
        /// #00000000, saves it to PresetColors.xml and moves it in front of the add button. At 17
        /// entries the add button is dropped, leaving 16 swatches. Any other swatch becomes the
        /// current Color.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CustomColor element = (CustomColor)((ListBoxItem)sender).DataContext;
            if (element.isAddBtn == true)
            {
                if (PreDefinedColorList.Count < 17)
                {

                    if (Color.ToString() != "#00000000")
                    {
                        CustomColor custom = new CustomColor();
                        custom.preDefineColor = Color;
                        custom.preDefineColorBorder = Color;
                        if (Color == Colors.Transparent)
                        {
                            custom.isTransBtn = true;
                            custom.isAddBtn = false;
                        }
                        else
                        {
                            custom.isTransBtn = false;
                            custom.isAddBtn = false;
                        }

                        PreDefinedColorList.Add(custom);
                        UtilityFunctions.SaveColortoFile(Color, "PresetColors.xml");
                        // The new swatch was appended after the add button; moving it back one
                        // place keeps the add button last.
                        PreDefinedColorList.Move(PreDefinedColorList.Count - 1, PreDefinedColorList.Count - 2);
                        if (PreDefinedColorList.Count == 17)
                        {
                            var item = PreDefinedColorList.ToList().Where(p => p.isAddBtn).FirstOrDefault();
                            if (item != null)
                            {
                                PreDefinedColorList.Remove(item);
                            }
                        }
                    }
                }
            }
            else
            {
                FireColorChangeEventForUndoRedo();
                // Picking the swatch that already matches first assigns Transparent, so the next
                // assignment is a real change and OnColorChanged and ColorChanged run again.
                if (Color.ToString() == element.PreDefineColor.Color.ToString())
                {
                    Color = Colors.Transparent;
                }
                Color = element.PreDefineColor.Color;
            }
            // Choosing the transparent swatch removes the add button; choosing anything else
            // restores it while fewer than 16 entries exist.
            if (element.isTransBtn)
            {
                var item = PreDefinedColorList.ToList().Where(p => p.isAddBtn).FirstOrDefault();
                if (item != null)
                {
                    PreDefinedColorList.Remove(item);
                }
            }

            else
            {
                if (PreDefinedColorList.ToList().Exists(p => p.isAddBtn) == false)
                {
                    if (PreDefinedColorList.Count < 16)
                    {
                        element = new CustomColor();
                        element.isAddBtn = true;
                        objPreDefinedColorList.Add(element);
                    }
                }
            }

        }
        /// <summary>
        /// Raises ColorChangedMouseDown with the current Color; callers invoke it before assigning
        /// a new one, so listeners see the previous value.
        /// </summary>
        private void FireColorChangeEventForUndoRedo()
        {
            if (ColorChangedMouseDown != null)
                ColorChangedMouseDown.Invoke(this, new EventArgs<Color>(this.Color));
        }

        /// <summary>
        /// Starts the eyedropper: the cursor override and the global hook stay active until the
        /// next mouse-down anywhere on screen, which M_GlobalHook_MouseDownExt handles.
        /// </summary>
        private void dropperButton_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Eye-Dropper-Fill.cur")).Stream);
            m_GlobalHook = Gma.System.MouseKeyHook.Hook.GlobalEvents();
            m_GlobalHook.MouseDownExt += M_GlobalHook_MouseDownExt;

        }

        /// <summary>
        /// Copies the 1×1 screen area at the given screen coordinates into screenPixel with BitBlt,
        /// then reads that pixel. Both device contexts are released before GetPixel reads the
        /// bitmap.
        /// </summary>
        public System.Drawing.Color GetColorAt(System.Drawing.Point location)
        {

            using (Graphics gdest = Graphics.FromImage(screenPixel))
            {
                // FromHwnd with a zero handle gives a Graphics for the whole screen.
                using (Graphics gsrc = Graphics.FromHwnd(IntPtr.Zero))
                {
                    IntPtr hSrcDC = gsrc.GetHdc();
                    IntPtr hDC = gdest.GetHdc();
                    Ixtelin.Welbevia.Common.InteropHelper.BitBlt(hDC, 0, 0, 1, 1, hSrcDC, location.X, location.Y, (int)System.Drawing.CopyPixelOperation.SourceCopy);
                    gdest.ReleaseHdc();
                    gsrc.ReleaseHdc();
                }
            }

            return screenPixel.GetPixel(0, 0);
        }

        /// <summary>
        /// Samples the pixel under the cursor, read through GetCursorPos rather than from the event
        /// args, and assigns it with its alpha. It then restores the cursor and removes the hook,
        /// so each dropper activation samples once.
        /// </summary>
        private void M_GlobalHook_MouseDownExt(object sender, MouseEventExtArgs e)
        {

            System.Drawing.Point pos = new System.Drawing.Point();
            InteropHelper.GetCursorPos(ref pos);
            System.Drawing.Color color = GetColorAt(pos);
            Color = Color.FromArgb(color.A, color.R, color.G, color.B);
            Mouse.OverrideCursor = null;
            Unsubscribe();

        }

        /// <summary>
        /// Detaches and disposes the hook created in dropperButton_Click, so it depends on that
        /// call having run first.
        /// </summary>
        public void Unsubscribe()
        {
            m_GlobalHook.MouseDownExt -= M_GlobalHook_MouseDownExt;
            //It is recommened to dispose it
            m_GlobalHook.Dispose();
        }


        /// <summary>
        /// Saves every value under the user's Control Panel\Cursors key into paths, points each one
        /// at a dropper cursor file, and asks Windows to reload the cursors. ResetCursorToDefault
        /// undoes this from paths.
        /// </summary>
        private void ChangeCursor()
        {
            var key = Registry.CurrentUser;
            key = key.OpenSubKey(@"Control Panel\Cursors");
            // Cleared first because Dictionary.Add throws on a value name that is already present.
            paths.Clear();
            foreach (var s in key.GetValueNames())
            {
                object value = key.GetValue(s);
                paths.Add(s, value.ToString());
                var val = Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Cursors", s, null);
                Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Cursors", s, @"C:\Users\Dalravel-\Documents\synapse-3-0\FrontEnd\Framework\Ixtelin.Welbevia.CommonResources\Cursors\dropper2.cur");
            }
            InteropHelper.SystemParametersInfo(SPI_SETCURSORS, 0, null, SPIF_UPDATEINIFILE_SENDCHANGE);
        }



        /// <summary>
        /// Writes back the paths saved by ChangeCursor and reloads the cursors; with paths empty it
        /// only triggers the reload.
        /// </summary>
        private void ResetCursorToDefault()
        {
            var key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Cursors");

            foreach (var s in paths.Keys)
            {
                string path = paths[s];
                Registry.SetValue(@"HKEY_CURRENT_USER\Control Panel\Cursors", s, path);
            }

            InteropHelper.SystemParametersInfo(SPI_SETCURSORS, 0, null, SPIF_UPDATEINIFILE_SENDCHANGE);
        }
        private void P_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Enter applies a hex value of exactly six or exactly three hex digits. The three-digit
        /// form is applied only here, since txtHex_TextChanged acts on six digits alone.
        /// </summary>
        private void txtHex_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                if (new Regex("^(([0-9a-fA-F]{2}){3}|([0-9a-fA-F]){3})$").Match((sender as TextBox).Text).Success == true)
                {
                    FireColorChangeEventForUndoRedo();
                    Color = UtilityFunctions.ConvertStringToColor((sender as TextBox).Text);
                }

            }
        }
        private void Button_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Drags the sending window when the left button goes down on the Grid named DragGrid.
        /// </summary>
        private void Win_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(Grid))
            {
                if (((Grid)e.OriginalSource).Name.Equals("DragGrid"))
                {
                    if (e.ChangedButton == MouseButton.Left)
                    {

                        (sender as Window).DragMove();
                    }
                }
            }
        }
        private void Win_Closed(object sender, EventArgs e)
        {
        }

        #region ShowTransparent

        /// <summary>
        /// The  IsTransAvailable Property
        /// </summary>
        public bool ShowTransparent
        {
            get { return (bool)this.GetValue(IsTransAvailableProperty); }
            set { this.SetValue(IsTransAvailableProperty, value); }
        }
        /// <summary>
        /// The property for  IsTransAvailable
        /// </summary>
        public static readonly DependencyProperty IsTransAvailableProperty = DependencyProperty.Register("ShowTransparent", typeof(bool), typeof(ColorSelecctorForProperties),
                                                                                                           new FrameworkPropertyMetadata(ShowTransparentPropertyChanged));
        private static void ShowTransparentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newproperty = (bool)e.NewValue;
            ColorSelecctorForProperties colorSelecctor = (ColorSelecctorForProperties)d;
            colorSelecctor.OnShowransparentPropertyChanged(newproperty);
        }
        /// <summary>
        /// Any change rebuilds the swatch list from GetAdvancedPresetColors, so the transparent
        /// swatch is added or left out.
        /// </summary>
        private void OnShowransparentPropertyChanged(bool isVisible)
        {
            PopulatePreDefinedColors(UtilityFunctions.GetAdvancedPresetColors());
        }
        #endregion

        #region Ispopup

        /// <summary>
        /// The IsPopup Property
        /// </summary>
        public bool IsPopup
        {
            get { return (bool)this.GetValue(IsPopupProperty); }
            set { this.SetValue(IsPopupProperty, value); }
        }
        /// <summary>
        /// The property for  IsPopup
        /// </summary>
        public static readonly DependencyProperty IsPopupProperty = DependencyProperty.Register("IsPopup", typeof(bool), typeof(ColorSelecctorForProperties),
                                                                                                           new FrameworkPropertyMetadata(IsPopupPropertyChanged));

        private static void IsPopupPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newproperty = (bool)e.NewValue;
            ColorSelecctorForProperties colorSelecctor = (ColorSelecctorForProperties)d;
            colorSelecctor.OnIsPopupPropertyChanged(newproperty);
        }
        /// <summary>
        /// Strokes both divider lines with 222222 when shown as a popup and 454545 otherwise.
        /// </summary>
        private void OnIsPopupPropertyChanged(bool ispopup)
        {
            SolidColorBrush br = new SolidColorBrush(ispopup ? UtilityFunctions.ConvertStringToColor("222222") : UtilityFunctions.ConvertStringToColor("454545"));
            line1.Stroke = br;
            line2.Stroke = br;
        }

        #endregion
        /// <summary>
        /// Cancels a string paste unless the whole text parses as a hexadecimal int. A leading #
        /// fails the parse, and so do more than eight digits, which overflow int.
        /// </summary>
        private void OnHexPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                int result;
                if (!int.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result)) e.CancelCommand();
            }
        }

        private void txtHex_TextChanged(object sender, TextChangedEventArgs e)
        {

            // Applies typed hex only when it is six hex digits and was not written by
            // OnColorChanged; shorter values wait for Enter in txtHex_KeyDown.
            if (!CallfromColorChanged)
            {
                if (new Regex("^(([0-9a-fA-F]{2}){3}|([0-9a-fA-F]){3})$").Match((sender as TextBox).Text).Success == true)
                {
                    if ((sender as TextBox).Text.Length == 6)
                    {
                        FireColorChangeEventForUndoRedo();
                        Color = UtilityFunctions.ConvertStringToColor((sender as TextBox).Text);
                    }
                }
            }
        }

        /// <summary>
        /// Rejects each typed chunk that does not parse as hexadecimal.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int result;
            e.Handled = !int.TryParse(e.Text, System.Globalization.NumberStyles.HexNumber, CultureInfo.CurrentCulture, out result);
        }

        private void txtHex_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Context-menu delete: removes the swatch from the saved file and from the list, then
        /// restores the add button if there are fewer than 16 entries and none is present.
        /// </summary>
        private void DeleteEvent(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            if (menu.DataContext != null)
            {

                UtilityFunctions.RemoveAdvancedColorFromFile((menu.DataContext as CustomColor).preDefineColor);
                PreDefinedColorList.Remove(menu.DataContext as CustomColor);
                if (PreDefinedColorList.Count < 16)
                {
                    if (PreDefinedColorList.Any(p => p.isAddBtn) == false)
                    {
                        CustomColor color = new CustomColor();
                        color.isAddBtn = true;
                        color.isTransBtn = false;
                        objPreDefinedColorList.Add(color);
                    }
                }
            }
        }

        /// <summary>
        /// On release over the plane, ColorChangedMouseDown carries the final color of a click or
        /// drag.
        /// </summary>
        private void colorPlane_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ColorChangedMouseDown != null)
                ColorChangedMouseDown.Invoke(this, new EventArgs<Color>(this.Color));
        }

        /// <summary>
        /// Suppresses the context menu on predefined swatches, the first eight slots from
        /// PopulatePreDefinedColors, so only colors added later can be deleted.
        /// </summary>
        private void bdrColor_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if ((sender as Border).DataContext is CustomColor && ((sender as Border).DataContext as CustomColor).isPredefined)
            {
                e.Handled = true;
            }
        }



        #endregion






    }

}
