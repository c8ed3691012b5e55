/*
 * Begins the "AnimateMouse" storyboard on Loaded, so the animation runs whenever the control is
 * placed in a visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseClick.xaml
    /// </summary>
    public partial class AnimationMouseClick : UserControl
    {
        public AnimationMouseClick()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseClick_Loaded;
        }
        void AnimationMouseClick_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws unless the resource found under this key is a Storyboard.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
