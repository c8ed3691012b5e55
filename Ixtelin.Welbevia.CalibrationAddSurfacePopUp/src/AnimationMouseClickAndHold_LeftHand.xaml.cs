/*
 * Starts the "AnimateMouse" storyboard when this control loads, so the animation begins without
 * any code outside the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseClickAndHold_LeftHand.xaml
    /// </summary>
    public partial class AnimationMouseClickAndHold_LeftHand : UserControl
    {
        public AnimationMouseClickAndHold_LeftHand()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            // If no resource with this key is found in this control, its ancestors or the
            // application, FindResource throws and the storyboard never starts.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
