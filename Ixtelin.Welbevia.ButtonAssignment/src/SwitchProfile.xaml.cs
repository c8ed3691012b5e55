/*
 * Shows a profile-switching panel bound to a SwitchProfileModel. When the data context is set, the
 * control is enabled only if the model has profiles. A combo box selection writes the chosen
 * profile back into the model.
 */
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    public partial class SwitchProfile : UserControl, BtnAssignmentScreenInterface
    {
        public SwitchProfile()
        {
            InitializeComponent();
            DataContextChanged += new DependencyPropertyChangedEventHandler(SwitchProfile_DataContextChanged);
        }

        private void SwitchProfile_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The exact type check means a subclass, or any other context, leaves IsEnabled
            // unchanged.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SwitchProfileModel))
            {
                if (((SwitchProfileModel)this.DataContext).AllProfiles.Count == 0)
                {
                    this.IsEnabled = false;
                }
                else if (((SwitchProfileModel)this.DataContext).AllProfiles.Count > 0)
                {
                    this.IsEnabled = true;
                }
            }
        }

        public UserControl GetUiContent()
        {
            // Returns a new control on each call, with no data context set.
            return new SwitchProfile();
        }

        private void cmbProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A pure deselection adds no items, so the model keeps its previous profile.
            if (e.AddedItems.Count > 0)
            {
                ((SwitchProfileModel)this.DataContext).SelectedProfile = (Contract.Common.Profile)e.AddedItems[0];
            }
        }
    }
}
