/*
 * Plays the "AnimateMouse" storyboard from the Loaded event, so the animation runs whenever this
 * control appears on screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseRelease_LeftHand.xaml
    /// </summary>
    public partial class AnimationMouseRelease_LeftHand : UserControl
    {
        public AnimationMouseRelease_LeftHand()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws when the key cannot be resolved, and the cast throws if the
            // resource is not a Storyboard.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
