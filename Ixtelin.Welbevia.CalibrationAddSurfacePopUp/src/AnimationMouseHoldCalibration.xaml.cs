/*
 * Runs the "AnimateMouse" storyboard from the Loaded event, so the animation begins as soon as
 * this control is displayed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseHoldCalibration.xaml
    /// </summary>
    public partial class AnimationMouseHoldCalibration : UserControl
    {
        public AnimationMouseHoldCalibration()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws unless the resource found under "AnimateMouse" is a Storyboard, so
            // the key must name one.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
