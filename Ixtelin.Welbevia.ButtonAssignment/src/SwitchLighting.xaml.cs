/*
 * Code-behind for a lighting selection control: the combo box selection is written to the bound
 * SwitchLightingModel and, by its Guid, to the shared application settings.
 */
using Ixtelin.Welbevia.Model;
using System.Windows.Controls;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for SwitchLighting.xaml
    /// </summary>
    public partial class SwitchLighting : UserControl, BtnAssignmentScreenInterface
    {
        public SwitchLighting()
        {
            InitializeComponent();
        }

        public UserControl GetUiContent()
        {
            // Builds a new control on each call rather than returning this instance.
            return new SwitchLighting();
        }

        private void cmbLightpacs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores changes that only remove items, such as a cleared selection.
            if (e.AddedItems.Count > 0)
            {
                ((SwitchLightingModel)this.DataContext).SelectedLightpac = (LightingEffects)e.AddedItems[0];
                ApplicationSetting.GetApplicationSettingInstance().SelectedLightingPac = ((LightingEffects)e.AddedItems[0]).Guid;
            }
        }
    }
}
