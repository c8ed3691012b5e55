/*
 * Code-behind for a WPF panel that assigns a keymap-switch action to a button, writing each choice
 * straight into its SwitchKeymapModel data context. When that model is attached, the panel enables
 * itself only if the model has keymaps, and it greys out the next or previous option depending on
 * the binding slot. Each Checked handler stores one KeymapAssignmentType, and the profile combo
 * box passes its chosen KeyMapEntity to the model.
 */
using Contract.MappingsLib;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.SwitchKeymapModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for SwitchKeymap.xaml
    /// </summary>
    public partial class SwitchKeymap : UserControl, BtnAssignmentScreenInterface
    {
        public SwitchKeymap()
        {
            InitializeComponent();

            // Subscribed here so that panel and button state is recomputed every time a new model
            // is attached.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(SwitchKeymap_DataContextChanged);
            
        }

        /// <summary>
        /// Acts only when DataContext is exactly SwitchKeymapModel; a null value or any other type,
        /// including a subclass, leaves enablement as it was.
        /// </summary>
        private void SwitchKeymap_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(SwitchKeymapModel.SwitchKeymapModel))
            {
                if (((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).AllKeymaps.Count == 0)
                {
                    this.IsEnabled = false;
                }
                else if (((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).AllKeymaps.Count > 0)
                {
                    this.IsEnabled = true;
                }

                // Example: Slot EXTRA disables Next and enables Previous, Slot LEFT enables Next
                // and disables Previous, and any other slot enables both.
                if (((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).Slot == BindingSlot.EXTRA)
                {
                    this.btnNextKeymap.IsEnabled = false;
                }
                else
                {
                    this.btnNextKeymap.IsEnabled = true;
                }

                if (((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).Slot == BindingSlot.LEFT)
                {
                    this.btnPrevKeymap.IsEnabled = false;
                }
                else
                {
                    this.btnPrevKeymap.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Returns a fresh SwitchKeymap on each call rather than this instance.
        /// </summary>
        public UserControl GetUiContent()
        {
            return new SwitchKeymap();
        }

        private void cmbProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection leaves AddedItems empty, so the model keeps its previous keymap;
            // only the first added item is used.
            if (e.AddedItems.Count > 0)
            {
                ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).SelectedKeymap = (Ixtelin.Welbevia.Common.KeyMapEntity)e.AddedItems[0];
            }
        }

        /// <summary>
        /// Each Checked handler records one assignment mode on the model, and a null or different
        /// DataContext makes this line throw.
        /// </summary>
        private void btnNextKeymap_Checked(object sender, RoutedEventArgs e)
        {
            ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).KeymapAssignmentTypeProp = KeymapAssignmentType.Next;
        }

        private void btnPrevKeymap_Checked(object sender, RoutedEventArgs e)
        {
            ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).KeymapAssignmentTypeProp = KeymapAssignmentType.Previous;
        }

        private void btnSpecificKeymap_Checked(object sender, RoutedEventArgs e)
        {
            ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).KeymapAssignmentTypeProp = KeymapAssignmentType.KeymapSwitch;
        }

        private void cmbKeymaps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnCycleDownKeymap_Checked(object sender, RoutedEventArgs e)
        {
            ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).KeymapAssignmentTypeProp = KeymapAssignmentType.CycleDown;
        }

        private void btnCycleUpKeymap_Checked(object sender, RoutedEventArgs e)
        {
            ((Ixtelin.Welbevia.SwitchKeymapModel.SwitchKeymapModel)this.DataContext).KeymapAssignmentTypeProp = KeymapAssignmentType.CycleUp;
        }
    }
}
