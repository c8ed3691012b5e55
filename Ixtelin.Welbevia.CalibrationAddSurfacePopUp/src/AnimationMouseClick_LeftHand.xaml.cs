/*
 * Plays the storyboard keyed "AnimateMouse" once the control is loaded, so its animation runs
 * whenever the control appears.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.CalibrationAddSurfacePopUp
{
    /// <summary>
    /// Interaction logic for AnimationMouseClick_LeftHand.xaml
    /// </summary>
    public partial class AnimationMouseClick_LeftHand : UserControl
    {
        public AnimationMouseClick_LeftHand()
        {
            InitializeComponent();
            this.Loaded += AnimationMouseClick_Loaded;
        }
        void AnimationMouseClick_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup is done on Loaded rather than in the constructor, so the storyboard
            // starts only when the control is actually shown.
            Storyboard storyboard = (Storyboard)this.FindResource("AnimateMouse");
            storyboard.Begin();
        }
    }
}
