/*
 * Plays the "AnimateMouse" storyboard when this control loads, starting its animation without any
 * caller having to start it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseCalibration_LeftHand.xaml
    /// </summary>
    public partial class AnimationMouseCalibration_LeftHand : UserControl
    {
        public AnimationMouseCalibration_LeftHand()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup searches this control's resources first, then its ancestors' and the
            // application's, and throws if no match is found.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
