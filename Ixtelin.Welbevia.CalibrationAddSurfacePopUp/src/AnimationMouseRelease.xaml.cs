/*
 * Starts the storyboard keyed "AnimateMouse" when this control loads, so its animation plays
 * whenever the control is displayed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseRelease.xaml
    /// </summary>
    public partial class AnimationMouseRelease : UserControl
    {
        public AnimationMouseRelease()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseCalibration_Loaded;
        }
        /// <summary>
        /// Each Loaded event, including one after re-adding the control to a tree, begins the
        /// storyboard again from its start.
        /// </summary>
        void AnimationMouseCalibration_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
