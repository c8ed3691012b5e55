/*
 * Plays the storyboard keyed "AnimateMouse" once this control is loaded, so the animation starts
 * only when the control is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseCalibration.xaml
    /// </summary>
    public partial class AnimationMouseCalibration : UserControl
    {
        public AnimationMouseCalibration()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent, so the resources declared for
            // this control exist by the time Loaded fires.
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
