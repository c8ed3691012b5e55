/*
 * Shows at most one product-category image in a WPF control. Assigning ProductCat stores the
 * string and calls Update. Update first collapses all six images through ResetImages, then shows
 * the image whose category matches and fills its background shape with the "solidWindowBackground"
 * resource.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.BasicProductOutlines
{
    public partial class BasicProductOutlines : UserControl
    {
        /// <summary>
        /// Backing value for ProductCat. It stays null until the setter runs, and Update reads it
        /// directly.
        /// </summary>
        private string myProductCat;

        public BasicProductOutlines()
        {
            InitializeComponent();
        }

        public String ProductCat
        {
            get
            {
                return myProductCat;
            }
            set
            {
                myProductCat = value;
                // Every assignment redraws at once, even when the new value equals the old one.
                this.Update();
            }
        }

        public void Update()
        {
            // Collapsing everything first keeps at most one image visible when the category
            // changes.
            ResetImages();

            // The comparison is case-sensitive, so "mouse" matches no branch and leaves all images
            // collapsed. A null value throws here.
            if (myProductCat.Equals("Keyboard"))
            {
                BasicKeyboard.Visibility = Visibility.Visible;
                // FindResource throws if no resource with this key is reachable from the control.
                KeyboardBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
            else if (myProductCat.Equals("Mouse"))
            {
                BasicMouse.Visibility = Visibility.Visible;
                MouseBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
            else if (myProductCat.Equals("Keypad"))
            {
                BasicKeypad.Visibility = Visibility.Visible;
                KeypadBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
            else if (myProductCat.Equals("Mousemat"))
            {
                BasicMousemat.Visibility = Visibility.Visible;
                MouseMatBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
            else if (myProductCat.Equals("Audio"))
            {
                BasicAudio.Visibility = Visibility.Visible;
                AudioBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
            else if (myProductCat.Equals("Systems"))
            {
                BasicSystems.Visibility = Visibility.Visible;
                SystemsBG.Fill = (System.Windows.Media.Brush)this.FindResource("solidWindowBackground");
            }
        }

        /// <summary>
        /// Only visibility is reset here. Background fills set by earlier categories keep the brush
        /// they were given.
        /// </summary>
        private void ResetImages()
        {
            BasicKeyboard.Visibility = Visibility.Collapsed;
            BasicKeypad.Visibility = Visibility.Collapsed;
            BasicSystems.Visibility = Visibility.Collapsed;
            BasicMouse.Visibility = Visibility.Collapsed;
            BasicMousemat.Visibility = Visibility.Collapsed;
            BasicAudio.Visibility = Visibility.Collapsed;
        }
    }
}
