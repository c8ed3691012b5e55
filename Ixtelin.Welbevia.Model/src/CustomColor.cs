/*
 * Represents one swatch for either the predefined palette (preDefineColor and
 * preDefineColorBorder) or the custom palette (customCol). It exposes brushes and a visibility
 * derived from those values for binding. The brushes and visibility are computed on every read,
 * and the CustomCol setter raises notifications for the two brushes that depend on customCol.
 */
using Ixtelin.Welbevia.Common;
using System.Windows;
using System.Windows.Media;


namespace Ixtelin.Welbevia.Model
{
    public partial class CustomColor : ObservableObjectModel
    {
        private bool m_isAddBtn;
        public bool isAddBtn
        {
            get { return m_isAddBtn; }
            set
            {
                if (m_isAddBtn != value)
                {
                    var _oldValue = this.m_isAddBtn;
                    m_isAddBtn = value;
                    OnPropertyChanged("isAddBtn", _oldValue, value);
                }
            }
        }
        /// <summary>
        /// Read from IsMapped each time: mapped entries collapse, all others show.
        /// </summary>
        public Visibility IsVisible
        {
            get { return IsMapped == true ? Visibility.Collapsed : Visibility.Visible; }
        }
        public CustomColor()
        {
            IsMapped = false;
        }

        /// <summary>
        /// Builds a new brush on every read; exactly Colors.Gray becomes Transparent, which is how
        /// padded placeholder slots appear empty.
        /// </summary>
        public SolidColorBrush DarkColor
        {
            get
            {
                SolidColorBrush scb = new SolidColorBrush();
                if (customCol!=System.Windows.Media.Colors.Gray)
                {
                    scb.Color = customCol;
                }
                else
                {
                    scb.Color = System.Windows.Media.Colors.Transparent;
                }
                return scb;
            }
        }

        /// <summary>
        /// Negative factors scale each channel toward 0, while zero or positive factors move it
        /// toward 255; alpha is kept. Example: R 100 with -0.5 gives 100 * 0.5 = 50. With 0.5 it
        /// gives (255 - 100) * 0.5 + 100 = 177.5, which the byte cast cuts to 177. Factors from -1
        /// to 1 keep every channel within 0–255.
        /// </summary>
        public static System.Windows.Media.Color ChangeColorBrightness(System.Windows.Media.Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            return System.Windows.Media.Color.FromArgb(color.A, (byte)red, (byte)green, (byte)blue);
        }

        public SolidColorBrush CustomColBrush
        {
            get
            {
                return new SolidColorBrush() { Color = customCol };
            }
        }

        public System.Windows.Media.Color CustomCol
        {
            get
            {
                return customCol;
            }
            set
            {
                if (customCol != value)
                {
                    var _oldValue = customCol;
                    customCol = value;
                    OnPropertyChanged("CustomCol", _oldValue, value);
                    // The old and new values sent for the two derived brushes are freshly built
                    // brushes, not instances any view already holds.
                    OnPropertyChanged("DarkColor", new SolidColorBrush(_oldValue), new SolidColorBrush(value));
                    OnPropertyChanged("CustomColBrush", new SolidColorBrush(_oldValue), new SolidColorBrush(value));
                }
            }
        }

        public SolidColorBrush PreDefineColor
        {
            get
            {
                return new SolidColorBrush() { Color = preDefineColor };
            }
        }

        public SolidColorBrush PreDefineColorBorder
        {
            get
            {
                return new SolidColorBrush() { Color = preDefineColorBorder };
            }
        }
    }
}
