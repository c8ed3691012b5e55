/*
 * Begins the "AnimateMouse" storyboard once this control is loaded, so the animation starts
 * whenever the control is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseHoldCalibration_LeftHand.xaml
    /// </summary>
    public partial class AnimationMouseHoldCalibration_LeftHand : UserControl
    {
        public AnimationMouseHoldCalibration_LeftHand()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            // The key is resolved through this control's resources, then its ancestors' and the
            // application's, and a missing key throws here.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
