/*
 * Defines the multimedia user control, which loads its XAML layout when constructed and also
 * implements the screen interface itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for multimedia.xaml
    /// </summary>
    public partial class MultiMedia : UserControl, BtnAssignmentScreenInterface
    {
        private MultimediaModel objMultimediaModel = null;

        public MultiMedia()
        {
            this.InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Builds a new control on every call instead of returning this instance, unlike
            // RzMultiMediaUI, which reuses its single panel.
            return new MultiMedia();
        }
        #region "Event"
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion"Event"
    }
}
