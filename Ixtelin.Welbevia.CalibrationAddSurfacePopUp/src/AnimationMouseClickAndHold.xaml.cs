/*
 * Starts the "AnimateMouse" storyboard from the Loaded event, so the animation plays as soon as
 * this control is shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseClickAndHold.xaml
    /// </summary>
    public partial class AnimationMouseClickAndHold : UserControl
    {
        public AnimationMouseClickAndHold()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        /// <summary>
        /// Loaded can fire again when the control is re-added to a tree, and each time the
        /// storyboard is begun again from its start.
        /// </summary>
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
