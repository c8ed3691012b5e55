using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ColorPicker
{
    /// <summary>
    /// The colour as six hex digits (RRGGBB) in a text box named txtHex; typing six digits sets
    /// Color, and a new Color rewrites the text.
    /// </summary>
    public partial class HexDisplay : UserControl
    {
        private bool updating;

        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Color), typeof(HexDisplay),
            new FrameworkPropertyMetadata(Colors.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColorChanged));

        public HexDisplay()
        {
            InitializeComponent();
            txtHex.Text = ToHex(Color);
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>"RRGGBB" for the colour (alpha is not shown).</summary>
        public static string ToHex(Color color)
        {
            return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>Six hex digits as an opaque colour; false for anything else.</summary>
        public static bool TryParseHex(string text, out Color color)
        {
            color = Colors.Transparent;
            int value;
            if (text == null || text.Length != 6 || !int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return false;
            color = Color.FromRgb((byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }

        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HexDisplay display = (HexDisplay)d;
            if (display.updating)
                return;
            display.updating = true;
            display.txtHex.Text = ToHex((Color)e.NewValue);
            display.updating = false;
        }

        private void txtHex_TextChanged(object sender, TextChangedEventArgs e)
        {
            Color color;
            if (updating || !TryParseHex(txtHex.Text, out color))
                return;
            updating = true;
            Color = color;
            updating = false;
        }

        private void txtHex_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int digit;
            e.Handled = !int.TryParse(e.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out digit);
        }
    }
}
