/*
 * Lists the effect types that can be added to a lighting profile, and manages the layered effect
 * list of the profile selected in the view model held in DataContext. That management covers
 * adding, duplicating, deleting, renaming, hiding and grouping effects. On load it builds a
 * catalogue of eight effect types, enables or disables the Reactive and Ripple entries from the
 * plugged devices and a power switch, and subscribes to profile changes so later additions refresh
 * the catalogue and the delete button. Edits first snapshot the list through
 * ApplyEffectListForUndoRedo or push an undo action, then change the profile and clear
 * IsCommitted. Selection lives in this.SelectedEffect, the profile's SelectedEffect and each
 * effect's IsSelected flag, and the selection handlers update these together.
 */
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.ChromaStudioViewModel;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.EffectPropertiesBase;
using Ixtelin.Synpase3.BreathingEffectProperties;
using Ixtelin.Synpase3.ReactiveEffectProperties;
using Ixtelin.Synpase3.StaticEffectProperties;
using Ixtelin.Welbevia.Logging;
using System.Windows.Threading;
using Contract.Common;
using Ixtelin.Synpase3.SpectrumEffectProperties;
using Ixtelin.Synpase3.FireEffectProperties;
using Ixtelin.Welbevia.ButtonPresets;
using System.Windows.Media.Animation;
using Ixtelin.Synpase3.StarlightEffectProperties;
using Ixtelin.Synpase3.WaveEffectProperties;
using Ixtelin.Synpase3.RippleEffectProperties;
using Ixtelin.Synpase3.AudioMeterEffectProperties;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.PresetGroups;
using UndoMethods;

namespace EffectsLayer
{
    using LightingEffects = Ixtelin.Welbevia.LightingEffectsModel.LightingEffects;

    /// <summary>
    /// Interaction logic for EffectsList.xaml
    /// </summary>
    public partial class EffectsList : UserControl
    {
        /// <summary>
        /// Product ID compared against the plugged devices. When a device with this ID is the only
        /// one plugged in, the enabled state of Reactive and Ripple follows that device's power
        /// switch.
        /// </summary>
        private const int MIA_MOUSE_PRODUCT_ID = 104;

        /// <summary>
        /// Backing store for SupportedEffects. GenerateAvailableEffects replaces it with a new
        /// collection on every run, so any reference taken earlier points at a discarded catalogue.
        /// </summary>
        private ObservableCollection<LightingEffects> objEffectsList;
        /// <summary>
        /// Effect this control last treated as selected. Clicks, right clicks and deletions set it,
        /// and it is copied into the profile's SelectedEffect. itemList_MouseLeftButtonDown
        /// compares against it to detect a selection change.
        /// </summary>
        public LightingEffects SelectedEffect { get; set; }

        /// <summary>
        /// The catalogue of effect types that can be added, not the profile's layers. The list box
        /// shows a name-sorted projection of it rather than the collection itself.
        /// </summary>
        public ObservableCollection<LightingEffects> SupportedEffects
        {
            get
            {
                return objEffectsList;
            }

            set
            {
                objEffectsList = value;
            }
        }

        /// <summary>
        /// Text the name held when a rename began. tbEffectName_LostFocus compares the edited text
        /// with it to detect no change, and writes it back when the new name is blank or
        /// duplicated.
        /// </summary>
        private string oldEffectName;

        /// <summary>
        /// Device event client singleton, kept so the power switch subscription made in the
        /// constructor stays attached to this control.
        /// </summary>
        private DeviceEventsClient dec;

        /// <summary>
        /// Raised with the effect type that is selected after a selection, a type change or a
        /// delete.
        /// </summary>
        public event EventHandler<SelectedEffectEventArgs> EffectChanged;

        /// <summary>
        /// Subscribes to power switch events at once. Everything that reads DataContext waits for
        /// the Loaded event.
        /// </summary>
        public EffectsList()
        {
            InitializeComponent();
            oldEffectName = string.Empty;
            this.Loaded += EffectsListControlLoaded;
            dec = DeviceEventsClient.getInstance();
            dec.OnEventPowerSwitchStateChanged += Dec_OnEventPowerSwitchStateChanged;
        }

        /// <summary>
        /// Copy of the selected profile's effects, taken when a rename starts. A successful rename
        /// pushes an undo action that restores the effect list from this copy.
        /// </summary>
        private LightingStudioProfile profileBeforeChange;
        /// <summary>
        /// Makes its change through Dispatcher.Invoke, so flags bound to the UI are set on the UI
        /// thread whichever thread raises the event. The state is applied only when exactly one
        /// device is plugged in and that device has MIA_MOUSE_PRODUCT_ID. With two devices, or one
        /// other device, the event changes nothing.
        /// </summary>
        private void Dec_OnEventPowerSwitchStateChanged(Contract.Common.Device device, bool state)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ///Mia mouse Changes
                if (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count == 1)
                {
                    var MIAdevice = ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.ToList().Where(o => o.Product_ID == MIA_MOUSE_PRODUCT_ID).FirstOrDefault();
                    if (MIAdevice != null)
                    {
                        // Changes only the current catalogue instances. The next
                        // GenerateAvailableEffects run replaces them and reads the switch state
                        // again through EnableDisableSupportedEffects.
                        SupportedEffects.Where(p => p.EffectType == EffectType.Reactive || p.EffectType == EffectType.Ripple).ToList().ForEach(q => q.IsEnabled = state);
                    }
                }
            }));
        }

        /// <summary>
        /// Rebuilds the catalogue, then hooks the studio model and the device list. Removing the
        /// PropertyChanged handler before adding it keeps a single subscription when Loaded fires
        /// more than once, for example after the control is re-parented.
        /// </summary>
        private void EffectsListControlLoaded(object sender, RoutedEventArgs e)
        {
            EnableDisableSupportedEffects();
            (DataContext as ChromaStudioVM).StudioModel.PropertyChanged -= StudioModel_PropertyChanged;
            (DataContext as ChromaStudioVM).StudioModel.PropertyChanged += StudioModel_PropertyChanged;
            // Any later change to the plugged devices rebuilds the catalogue through
            // PlugedDevices_CollectionChanged.
            ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.CollectionChanged += PlugedDevices_CollectionChanged;
            // Clearing the mirror makes the first list click count as a selection change, because
            // any clicked effect differs from null.
            SelectedEffect = null;
        }

        /// <summary>
        /// Acts only on SelectedLightingProfile changes. It hooks the new profile's
        /// LightingEffectsList so additions reach ListforStackPanel_CollectionChanged, and
        /// recomputes the delete button. Each handler is removed before it is added, so returning
        /// to a profile does not attach it twice. Subscriptions on the previously selected profile
        /// are left in place.
        /// </summary>
        void StudioModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedLightingProfile")
            {
                if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile != null)
                {
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.CollectionChanged -= this.ListforStackPanel_CollectionChanged;
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.CollectionChanged += this.ListforStackPanel_CollectionChanged;

                    // Recomputes the delete button for the newly selected profile's contents and
                    // selection.
                    EnableDisableDeleteMainButton();

                    if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != null)
                    {
                        (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.PropertyChanged -= SelectedEffect_PropertyChanged;
                        (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.PropertyChanged += SelectedEffect_PropertyChanged;  
                    }
                    
                }
            }
        }

        private void SelectedEffect_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
        }


        /// <summary>
        /// With no selected effect, counts top-level items that are plain effects or non-empty
        /// groups. Two or more enables delete, one disables it, and zero leaves the button as it
        /// was. Example: [Static, empty group, group with two effects] counts 2, so delete is
        /// enabled. With a selected effect, the decision goes to EnableDisableDeleteEffectButton
        /// instead.
        /// </summary>
        private void EnableDisableDeleteMainButton()
        {
            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect == null)
            {
                int count = 0;
                foreach (LightingEffects objLighting in ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList))
                {
                    if (!objLighting.IsMainGroup)
                    {
                        count++;
                    }
                    else
                    {
                        // An empty group does not count, since deleting it would not leave the
                        // profile without effects under this rule.
                        if (objLighting.Groupeffects.Count > 0)
                        {
                            count++;
                        }
                    }
                }
                if (count > 1)
                {
                    btnDeleteMain.IsEnabled = true;
                }
                else if (count == 1)
                {
                    btnDeleteMain.IsEnabled = false;
                }
            }
            else
            {
                LightingEffects objLighting = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect;
                EnableDisableDeleteEffectButton(objLighting);
            }
        }

        /// <summary>
        /// Any add, remove or reset in the plugged device list rebuilds the catalogue and
        /// recomputes its enabled flags.
        /// </summary>
        void PlugedDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            EnableDisableSupportedEffects();
        }

        /// <summary>
        /// Creates a new collection of eight catalogue entries, Breathing through Fire. Each entry
        /// has a localized display name and a fixed UniqueEffectString. The list box is bound to an
        /// OrderBy projection, not to the collection, so it does not see later Adds until this
        /// method runs again. IsEnabled changes still show, because the projection yields the same
        /// objects.
        /// </summary>
        private void GenerateAvailableEffects()
        {
            this.SupportedEffects = new ObservableCollection<LightingEffects>();

            LightingEffects breathingeffect = new LightingEffects();
            breathingeffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Breathing);
            breathingeffect.EffectType = EffectType.Breathing;
            breathingeffect.UniqueEffectString = "Breathing";
            SupportedEffects.Add(breathingeffect);

            LightingEffects reactiveEffect = new LightingEffects();
            reactiveEffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Reactive);
            reactiveEffect.EffectType = EffectType.Reactive;
            reactiveEffect.UniqueEffectString = "Reactive";
            SupportedEffects.Add(reactiveEffect);

            LightingEffects rippleEffect = new LightingEffects();
            rippleEffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Ripple);
            rippleEffect.EffectType = EffectType.Ripple;
            rippleEffect.UniqueEffectString = "Ripple";
            SupportedEffects.Add(rippleEffect);

            LightingEffects Spectrumewffect = new LightingEffects();
            Spectrumewffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Spectrum);
            Spectrumewffect.EffectType = EffectType.Spectrum;
            // The UniqueEffectString here is "Spectrum Cycling", not the enum name, so code that
            // matches on it must use this text.
            Spectrumewffect.UniqueEffectString = "Spectrum Cycling";
            SupportedEffects.Add(Spectrumewffect);

            LightingEffects StarlightEffectr = new LightingEffects();
            StarlightEffectr.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Starlight);
            StarlightEffectr.EffectType = EffectType.Starlight;
            StarlightEffectr.UniqueEffectString = "Starlight";
            SupportedEffects.Add(StarlightEffectr);

            LightingEffects Staticeffect = new LightingEffects();
            Staticeffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Static);
            Staticeffect.EffectType = EffectType.Static;
            Staticeffect.UniqueEffectString = "Static";
            SupportedEffects.Add(Staticeffect);

            LightingEffects waveEffect = new LightingEffects();
            waveEffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Wave);
            waveEffect.EffectType = EffectType.Wave;
            waveEffect.UniqueEffectString = "Wave";
            SupportedEffects.Add(waveEffect);

            LightingEffects fireEffect = new LightingEffects();
            fireEffect.EffectName = UtilityFunctions.GetLocalizedValue(EffectType.Fire);
            fireEffect.EffectType = EffectType.Fire;
            fireEffect.UniqueEffectString = "Fire";
            SupportedEffects.Add(fireEffect);

            // Sorting on the localized EffectName means the display order depends on the current
            // language.
            EffectsLst.ItemsSource = SupportedEffects.OrderBy(p=>p.EffectName);
        }

        //To disable and Enable the Effect list in Effects layer
        public void EnableDisableSupportedEffects()
        {
            // Rebuilds the catalogue first, so every call drops the previous IsEnabled flags and
            // works them out again from the devices.
            GenerateAvailableEffects();
            ThreadSafeObservableCollection<Contract.Common.Device> plugedDevices = (ApplicationSetting.GetApplicationSettingInstance().PlugedDevices);
            List<LightingEffects> reactiveEffects = SupportedEffects.Where(p => p.EffectType == EffectType.Reactive || p.EffectType == EffectType.Ripple).ToList();
            // Reactive and Ripple are enabled when at least one plugged device has Type 1, 2 or 4.
            // Otherwise they are disabled, which includes the case of no plugged devices.
            if (plugedDevices.Any(p => p.Type == 1u || p.Type == 2u || p.Type == 4u))
            {
                reactiveEffects.ForEach(q => q.IsEnabled = true);
            }
            else
            {
                reactiveEffects.ForEach(q => q.IsEnabled = false);
            }
            /// to disable the effects based on power switch state
            if (plugedDevices.Count == 1)
            {
                // With exactly one device plugged in, and that device matching the product ID, its
                // power switch state overrides the Type-based result. A null switch leaves the
                // Type-based result. Example: a lone device with that ID whose State converts to
                // false disables both entries even when its Type is 1.
                var device = plugedDevices.Where(o => o.Product_ID == MIA_MOUSE_PRODUCT_ID).FirstOrDefault();
                if (device != null) {
                    PowerSwitchClient client = new PowerSwitchClient();
                    // A new PowerSwitchClient is created on each call, and the switch is looked up
                    // by the device handle.
                    Contract.PowerSwitchLib.PowerSwitch powerSwitch = client.GetByDeviceHandle(device.Handle);
                    if (powerSwitch != null)
                    {
                        reactiveEffects.ForEach(q => q.IsEnabled = Convert.ToBoolean(powerSwitch.State)); 
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the item found by its IsSelected flag through GetSelectedEffect, which can
        /// differ from this.SelectedEffect.
        /// </summary>
        private void deleteEffect_Click(object sender, RoutedEventArgs e)
        {
            LightingEffects effect = GetSelectedEffect();
            if (effect != null)
            {
                DeleteEffect(effect);
            }
        }

        /// <summary>
        /// Scans the selected profile's top-level items and, for each item, its direct children. It
        /// returns the first item whose IsSelected is set. A selected top-level item is returned
        /// before its own children are checked. Only one level of nesting is searched, and the
        /// result is null when nothing is flagged.
        /// </summary>
        public LightingEffects GetSelectedEffect()
        {
            foreach (LightingEffects lightingeffect in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                if (lightingeffect.IsSelected)
                {
                    return lightingeffect;
                }
                else
                {
                    foreach (LightingEffects geeffect in lightingeffect.Groupeffects)
                    {
                        if (geeffect.IsSelected)
                        {
                            return geeffect;
                        }
                    }
                }

            }
            return null;
        }

        //check duplicated effect
        private bool IsDuplicatedName(string name)
        {
            // Compares only top-level GroupName values, exactly and case-sensitively. Names of
            // children and plain effects are not checked.
            LightingEffects leffect = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.FirstOrDefault(p => p.GroupName == name);
            return leffect != null;
        }

        /// <summary>
        /// Appends an increasing counter until IsDuplicatedName reports a free name, and never
        /// returns the base itself. An empty base uses the "NewGroup" application resource, giving
        /// "&lt;text&gt; 1", "&lt;text&gt; 2". A non-empty base gives "Base (1)", "Base (2)".
        /// Example: with a group "Lights (1)" present, GetNewName("Lights") tries "Lights (1)" and
        /// then returns "Lights (2)". A copy of "Lights (1)" becomes "Lights (1) (1)".
        /// </summary>
        private string GetNewName(string currentName)
        {
            string name = "";
            int i = 1;
            while (true)
            {
                if (currentName == "")
                {
                    // When the resource is not found, TryFindResource yields null and
                    // string.Format writes it as empty text, giving " 1".
                    name = string.Format("{0} {1}", (string)Application.Current.TryFindResource("NewGroup"), i);
                }
                else
                {
                    name = string.Format("{0} ({1})", currentName, i);
                }

                if (IsDuplicatedName(name) == false)
                {
                    return name;
                }
                i++;
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null test, so an unsubscribe between the test
        /// and the call cannot leave a null to invoke. Afterwards the delete button is recomputed
        /// for this.SelectedEffect, not for the type carried in the event.
        /// </summary>
        protected virtual void OnSelectedEffectChanged(SelectedEffectEventArgs e)
        {
            EventHandler<SelectedEffectEventArgs> handler = this.EffectChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            EnableDisableDeleteEffectButton(this.SelectedEffect);
        }

        #region Breathing Effect Combinator

        /// <summary>
        /// A left double-click on a name starts a rename. It sets IsRenameEnabled, snapshots the
        /// profile into profileBeforeChange for undo, and records the current TextBox text as
        /// oldEffectName. The TextBox is found through the TextBlock's parent Grid, so the template
        /// must keep both in the same Grid. Focus and SelectAll are queued at Input priority so
        /// they run after the pending layout and binding updates caused by setting IsRenameEnabled.
        /// A collapsed element cannot take focus.
        /// </summary>
        private void tblEffectName_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount == 2)
                {
                    TextBlock tblEffect = sender as TextBlock;
                    if (tblEffect != null)
                    {
                        (tblEffect.DataContext as LightingEffects).IsRenameEnabled = true;
                        profileBeforeChange = new LightingStudioProfile();
                        (DataContext as ChromaStudioVM).CopyPacEffects((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile, profileBeforeChange);
                        var parent = ((Grid)tblEffect.Parent).Children;
                        TextBox textbox = parent.OfType<TextBox>().FirstOrDefault();
                        // FirstOrDefault yields null when the Grid holds no TextBox, and reading
                        // Text would then throw.
                        oldEffectName = textbox.Text;
                        textbox.Dispatcher.BeginInvoke(
                                  System.Windows.Threading.DispatcherPriority.Input,
                                  new ThreadStart(delegate {

                                      textbox.Focus();
                                      textbox.SelectAll();
                                  }));
                    }
                }
            }
        }

        /// <summary>
        /// Clears rename mode on every effect and direct child in every profile, not only the
        /// selected profile.
        /// </summary>
        private void DisableRenaming()
        { 
          foreach(LightingStudioProfile objprofile in (DataContext as ChromaStudioVM).StudioModel.LightingProfiles)
          {
              foreach(LightingEffects objlight in objprofile.LightingEffectsList)
              {
                  objlight.IsRenameEnabled = false;
                  foreach(LightingEffects objchildlight in objlight.Groupeffects)
                  {
                      objchildlight.IsRenameEnabled = false;
                  }
              }
          }
        }

        /// <summary>
        /// Enter or Escape ends rename mode only when the text is not blank. Validation, duplicate
        /// checks and the undo push all happen in tbEffectName_LostFocus, and Escape does not
        /// restore the old name here.
        /// </summary>
        private void tbEffectName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                TextBox textbox = sender as TextBox;
                if (textbox != null)
                {
                    LightingEffects lEffect = textbox.DataContext as LightingEffects;
                    if (textbox.Text.Trim().Length > 0)
                    {
                        lEffect.IsRenameEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the target type from the button Name before the first underscore, so a button
        /// named "Wave_x" changes the effect to Wave. If parsing fails, default(EffectType) is
        /// applied. The clicked button is collapsed. The popup is then closed by walking button,
        /// StackPanel, Border, Popup, so the popup template must keep exactly that nesting or the
        /// casts throw.
        /// </summary>
        private void Breathingeffect_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            LightingEffects effect = (LightingEffects)button.DataContext;
            button.Visibility = System.Windows.Visibility.Collapsed;
            EffectType type;
            Enum.TryParse<EffectType>(button.Name.ToString().Split('_').First(), out type);

            ChangeEffectType(effect, type);

            StackPanel objpanel = button.Parent as StackPanel;
            Border objBorder = (Border)objpanel.Parent;
            System.Windows.Controls.Primitives.Popup pop = (System.Windows.Controls.Primitives.Popup)objBorder.Parent;
            pop.IsOpen = false;

        }

        //Change Effect Type and commit
        private void ChangeEffectType(LightingEffects leffect, EffectType effectType)
        {
            // Pushes the current type before changing it. The undo action calls this method again
            // with that type, so undoing also clears regions and devices and raises EffectChanged.
            UndoRedoManager.Instance().Push<EffectType>((a) =>
            {
                this.ChangeEffectType(leffect, a);
            }, leffect.EffectType, string.Empty);
            leffect.EffectType = effectType;
            leffect.EffectName = UtilityFunctions.GetLocalizedValue(leffect.EffectType);
            // Here UniqueEffectString receives the localized name, whereas
            // GenerateAvailableEffects stores fixed English text.
            leffect.UniqueEffectString = UtilityFunctions.GetLocalizedValue(effectType);
            leffect.IsChangeEffect = true;
            // A type change discards the effect's regions and device list, so the effect has no
            // layout afterwards.
            leffect.RegionsList.Clear();
            leffect.objDevices.Clear();
            // The event carries the new type of the edited effect.
            OnSelectedEffectChanged(new SelectedEffectEventArgs { Effect = leffect.EffectType });
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = (!((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect ?? leffect).RegionsList.Any());
        }

        /// <summary>
        /// A right click on an effect row selects that effect in all three selection stores and
        /// opens its context popup at the pointer. The profile's SelectedEffect is set to null
        /// first, so assigning the effect raises a change notification even when it was already
        /// selected. The event is marked handled for every button, so MouseUp stops bubbling to
        /// ancestor handlers.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Primitives.Popup popup = UtilityFunctions.FindChild((sender as StackPanel), "rzrightclickActionsPop") as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    LightingEffects lEffect = popup.DataContext as LightingEffects;
                    SelectedEffect = lEffect;
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = null;
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = this.SelectedEffect;
                    UnSelectAllEffects();
                    lEffect.IsSelected = true;
                    popup.IsOpen = true;
                    // The pointer position is taken relative to the clicked panel, so the popup
                    // offsets must also be relative to that panel.
                    Point point = Mouse.GetPosition(sender as StackPanel);
                    popup.HorizontalOffset = point.X;
                    popup.VerticalOffset = point.Y;
                    
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// If the effect popup inside this grid is already open, the handler returns, so a right
        /// click that opened an effect menu does not also open the group menu. Otherwise a right
        /// click clears every selection flag and opens the group popup at the pointer.
        /// This.SelectedEffect and the profile's SelectedEffect are left unchanged, and the event
        /// is not marked handled.
        /// </summary>
        private void Group_Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Primitives.Popup popup2 = UtilityFunctions.FindChild((sender as Grid), "rzrightclickActionsPop") as System.Windows.Controls.Primitives.Popup;
            if (popup2 != null)
            {
                if (popup2.IsOpen == true)
                {
                    return;
                }
            }

            System.Windows.Controls.Primitives.Popup popup = UtilityFunctions.FindChild((sender as Grid), "rzrightclickActionsPopGroup") as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                if (e.ChangedButton == MouseButton.Right)
                {
                    UnSelectAllEffects();
                    popup.IsOpen = true;
                    Point point = Mouse.GetPosition(sender as Grid);
                    popup.HorizontalOffset = point.X;
                    popup.VerticalOffset = point.Y;
                }
            }
        }

        /// <summary>
        /// Opens the change-type popup next to the button. Buttons whose Tag matches the effect's
        /// current type (case-insensitive) are skipped and keep their visibility. Each other button
        /// is shown only if an enabled catalogue entry has its type. Example: for a Static effect
        /// with Reactive disabled, the Static button is not touched, Reactive is collapsed and Wave
        /// is shown. First() throws when the grid has no popup named "rzProfileActionsPop".
        /// </summary>
        private void btnEffectAction_Click(object sender, RoutedEventArgs e)
        {
            Grid objgrid = ((Grid)((Button)sender).Parent);

            var popuplst = objgrid.Children.OfType<Popup>().Where(p => p.Name == "rzProfileActionsPop");

            System.Windows.Controls.Primitives.Popup popEffect = popuplst.First();

            var lightingEffect = popEffect.DataContext as LightingEffects;
            if (lightingEffect == null)
            {
                return;
            }
            Border objBorder = popEffect.Child as Border;
            StackPanel objpanel = objBorder.Child as StackPanel;
            // Tag is compared by ToString, so every button in the panel needs a non-null Tag
            // naming an EffectType.
            var buttons = objpanel.Children.OfType<Button>().Where(p => p.Tag.ToString().ToLower() != lightingEffect.EffectType.ToString().ToLower());
            foreach (Button item in buttons)
            {
                item.Visibility = Visibility.Visible;
                if (!(SupportedEffects.Where(p=>p.IsEnabled)).Any(q => q.EffectType.ToString().ToLower() == item.Tag.ToString().ToLower()))
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
            if (popEffect != null)
            {
                popEffect.IsOpen = true;
            }
        }

        /// <summary>
        /// Starts a rename on a double click, the same way tblEffectName_MouseDown does, for
        /// another TextBlock whose parent Grid holds the edit TextBox.
        /// </summary>
        private void EffectName_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount == 2)
                {
                    TextBlock tblEffect = sender as TextBlock;
                    if (tblEffect != null)
                    {
                        (tblEffect.DataContext as LightingEffects).IsRenameEnabled = true;

                        profileBeforeChange = new LightingStudioProfile();
                        (DataContext as ChromaStudioVM).CopyPacEffects((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile, profileBeforeChange);
                        var parent = ((Grid)tblEffect.Parent).Children;
                        TextBox textbox = parent.OfType<TextBox>().FirstOrDefault();
                        oldEffectName = textbox.Text;
                        textbox.Dispatcher.BeginInvoke(
                                  System.Windows.Threading.DispatcherPriority.Input,
                                  new ThreadStart(delegate {

                                      textbox.Focus();
                                      textbox.SelectAll();
                                  }));
                    }
                }
            }
        }

        #endregion Breathing Effect

        #region Context menu

        /// <summary>
        /// Dispatches on the button Name before the first underscore. "Delete" and "Duplicate" act
        /// on the button's effect and return, "Rename" continues below, and any other prefix does
        /// nothing. The popup is closed first in every case, through the same StackPanel, Border,
        /// Popup nesting as Breathingeffect_Click.
        /// </summary>
        private void Renameffect_Click(object sender, RoutedEventArgs e)
        {
            StackPanel objpanel = ((Button)sender).Parent as StackPanel;
            Border objBorder = (Border)objpanel.Parent;
            System.Windows.Controls.Primitives.Popup objpop = (System.Windows.Controls.Primitives.Popup)objBorder.Parent;
            objpop.IsOpen = false;

            string actionparam = ((Button)sender).Name.Split('_').First();
            LightingEffects objLighting = ((Button)sender).DataContext as LightingEffects;
            switch (actionparam)
            {
                case "Delete":
                    DeleteEffect(objLighting);
                    return;
                case "Rename":
                    break;
                case "Duplicate":
                    DuplicateEffect(((Button)sender).DataContext as LightingEffects);
                    return;
                default:
                    return;
            }

            // Rename mode is turned on before the list-box lookup, so the item stays in rename
            // mode even when focus cannot be moved below. Groups record GroupName as the old name
            // and effects record EffectName, matching the text each one edits.
            objLighting.IsRenameEnabled = true;
            if (objLighting.IsMainGroup)
            {
                oldEffectName = objLighting.GroupName;
            }
            else
            {
                oldEffectName = objLighting.EffectName;
            }

            // The TextBox is located through itemList.SelectedIndex, not through objLighting. The
            // list box selection therefore has to point at the item being renamed.
            if (this.itemList.SelectedIndex == -1)
            {
                return;
            }

            ListBoxItem myListBoxItem = this.itemList.ItemContainerGenerator.ContainerFromIndex(this.itemList.SelectedIndex) as ListBoxItem;
            TextBox objEffectBox = myListBoxItem.FindVisualChild<TextBox>();
            if (objEffectBox == null)
            {
                return;
            }
            // The undo snapshot is taken only after a TextBox has been found.
            profileBeforeChange = new LightingStudioProfile();
            (DataContext as ChromaStudioVM).CopyPacEffects((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile, profileBeforeChange);
            objEffectBox.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                           new ThreadStart(delegate {

                               objEffectBox.Focus();
                               objEffectBox.SelectAll();
                           }));
        }

        /// <summary>
        /// Refuses to remove a group that is the only top-level item. It also refuses to remove a
        /// plain effect when GetEffectsCount, the plain top-level effects plus all group children,
        /// is one or less. Example: in [empty group, Static] the count is 1, so Static is kept but
        /// the group can be removed.
        /// </summary>
        public void DeleteEffect(LightingEffects effect)
        {
            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count <= 1 && effect.IsMainGroup)
            {
                return;
            }

            if (effect.IsMainGroup == false)
            {
                if (GetEffectsCount() <= 1)
                {
                    return;
                }
            }

            // A top-level match is snapshotted for undo and removed. The item just above it is
            // then selected, or the new first item when index 0 was removed. EffectChanged is
            // raised with that item's type, or with EffectType.None when the list is now empty.
            // Example: deleting index 2 of four items selects the item now at index 1.
            foreach (LightingEffects lightingeffect in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                if (lightingeffect == effect)
                {
                    (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList, false);
                    // The index is read before Remove, because the neighbour choice below depends
                    // on the removed item's position.
                    int index = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.IndexOf(lightingeffect);
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Remove(lightingeffect);
                    EffectType selectedEffectType;
                    if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count > 0)
                    {
                        if (index > 0)
                        {
                            SelectedEffect = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[index - 1];
                        }
                        else
                        {
                            SelectedEffect = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[0];
                        }
                        
                        (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsEffectDeleteCalled = true;

                        (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = this.SelectedEffect;

                        UnSelectAllEffects();
                        this.SelectedEffect.IsSelected = true;
                        selectedEffectType = this.SelectedEffect.EffectType;
                    }
                    else
                    {
                        (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = null;
                        SelectedEffect = null;
                        selectedEffectType = EffectType.None;
                    }
                    SelectedEffectEventArgs args = new SelectedEffectEventArgs { Effect = selectedEffectType };
                    OnSelectedEffectChanged(args);
                    // Leaves the loop straight after Remove. Continuing to enumerate
                    // LightingEffectsList after changing it would throw.
                    break;
                }
                else
                {
                    // A child match is snapshotted and removed from its group. Selection is not
                    // changed and no EffectChanged is raised in this branch. The break right after
                    // Remove stops the enumeration of the changed Groupeffects.
                    foreach (LightingEffects geleffect in lightingeffect.Groupeffects)
                    {
                        if (geleffect == effect)
                        {
                            (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList, false);
                            lightingeffect.Groupeffects.Remove(geleffect);
                            break;

                        }
                    }
                }
            }
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
        }

        /// <summary>
        /// Builds a copy with copied regions, devices and effect properties, and a copy of each
        /// child. A group gets a new name from GetNewName, and its children take the copy's group
        /// name. An empty GroupName stays empty. The undo snapshot is taken before insertion. A
        /// top-level source has its copy appended to the end of the list, and a child has its copy
        /// appended to the end of its own group.
        /// </summary>
        private void DuplicateEffect(LightingEffects effect)
        {
            if (effect == null)
            {
                return;
            }
            LightingEffects objduplicateLight = new LightingEffects();
            objduplicateLight.EffectName = effect.EffectName;
            objduplicateLight.UniqueEffectString = effect.UniqueEffectString;
            objduplicateLight.EffectType = effect.EffectType;
            objduplicateLight.IsMainGroup = effect.IsMainGroup;
            objduplicateLight.IsVisible = effect.IsVisible;
            // Regions and devices go through the UtilityFunctions copy helpers instead of being
            // assigned, so the copy does not hold the source's list references.
            objduplicateLight.RegionsList = UtilityFunctions.XMLDeepCopy<List<Contract.LightingEffectsLib.EffectRegion>>(effect.RegionsList);
            objduplicateLight.objDevices = UtilityFunctions.DeepCopy<List<DeviceInfo>>(effect.objDevices);
            objduplicateLight.GroupName = string.IsNullOrEmpty(effect.GroupName)? effect.GroupName : GetNewName(effect.GroupName);

            // Properties are copied only for non-group items. A group's children receive their own
            // CopyProperties call in the loop below.
            if (!effect.IsMainGroup)
            {
                CopyProperties(effect, objduplicateLight);
            }

            foreach (LightingEffects objLight in effect.Groupeffects)
            {
                LightingEffects objlightnew = new LightingEffects();
                objlightnew.EffectName = objLight.EffectName;
                objlightnew.UniqueEffectString = objLight.UniqueEffectString;
                objlightnew.IsVisible = objLight.IsVisible;
                objlightnew.EffectType = objLight.EffectType;
                objlightnew.IsMainGroup = objLight.IsMainGroup;
                objlightnew.RegionsList = UtilityFunctions.XMLDeepCopy<List<Contract.LightingEffectsLib.EffectRegion>>(objLight.RegionsList);
                objlightnew.objDevices = UtilityFunctions.DeepCopy<List<DeviceInfo>>(objLight.objDevices);
                CopyProperties(objLight, objlightnew);
                // Children take the duplicated group's new name, so they follow the copy rather
                // than the source group.
                objlightnew.GroupName = objduplicateLight.GroupName;
                objduplicateLight.Groupeffects.Add(objlightnew);
            }
            (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList, false);
            // Leaves the outer loop after adding to LightingEffectsList, because continuing to
            // enumerate a changed collection throws. The inner break does the same for
            // Groupeffects.
            foreach (LightingEffects objLighting in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                if (objLighting == effect)
                {
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Add(objduplicateLight);
                    break;
                }
                else
                {
                    foreach (LightingEffects objgroupEffects in objLighting.Groupeffects)
                    {
                        if (objgroupEffects == effect)
                        {
                            objLighting.Groupeffects.Add(objduplicateLight);
                            break;
                        }
                    }
                }
            }
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
            // The number of items has changed, so the delete button is recomputed.
            EnableDisableDeleteMainButton();
           
        }

        /// <summary>
        /// Dispatches on the exact runtime type of Properties, so a subclass matches no branch. The
        /// first five types go through the generic DeepCopy helper, and the last four call their
        /// own DeepCopy method. For any other type, copiedeffect.Properties is left unchanged. A
        /// null Properties throws at GetType.
        /// </summary>
        private static void CopyProperties(LightingEffects effect, LightingEffects copiedeffect)
        {
            if (effect.Properties.GetType() == typeof(BreathingEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy<BreathingEffectProperties>(effect.Properties as BreathingEffectProperties);
            }
            else if (effect.Properties.GetType() == typeof(ReactiveEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy<ReactiveEffectProperties>(effect.Properties as ReactiveEffectProperties);
            }
            else if (effect.Properties.GetType() == typeof(StaticEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy<StaticEffectProperties>(effect.Properties as StaticEffectProperties);
            }
            else if (effect.Properties.GetType() == typeof(SpectrumEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy<SpectrumEffectProperties>(effect.Properties as SpectrumEffectProperties);
            }
            else if (effect.Properties.GetType() == typeof(FireEffectProperties))
            {
                copiedeffect.Properties = UtilityFunctions.DeepCopy<FireEffectProperties>(effect.Properties as FireEffectProperties);
            }
            else if (effect.Properties.GetType() == typeof(StarlightEffectProperties))
            {
                copiedeffect.Properties = (effect.Properties as StarlightEffectProperties).DeepCopy();
            }
            else if (effect.Properties.GetType() == typeof(WaveEffectProperties))
            {
                copiedeffect.Properties = (effect.Properties as WaveEffectProperties).DeepCopy();
            }
            else if (effect.Properties.GetType() == typeof(RippleEffectProperties))
            {
                copiedeffect.Properties = (effect.Properties as RippleEffectProperties).DeepCopy();
            }
            else if (effect.Properties.GetType() == typeof(AudioMeterEffectProperties))
            {
                copiedeffect.Properties = (effect.Properties as AudioMeterEffectProperties).DeepCopy();
            }
        }
        #endregion Context menu

        #region Stack Panel - DragDrop
        /// <summary>
        /// A group is copied with a CopySingleEffect copy of each child. Any other item copies only
        /// itself.
        /// </summary>
        private LightingEffects CopyEffect(LightingEffects effect)
        {
            LightingEffects objDragged = CopySingleEffect(effect);
            if (effect.IsMainGroup)
            {

                foreach (LightingEffects objLighting in effect.Groupeffects)
                {
                    objDragged.Groupeffects.Add(CopySingleEffect(objLighting));
                }
            }
            return objDragged;
        }

        /// <summary>
        /// Copies only name, type, group name, image, group flag and unique string. Regions,
        /// devices, properties and children keep whatever the LightingEffects constructor gives
        /// them. EffectLst_MouseLeftButtonUp uses it to turn a catalogue entry into a new profile
        /// effect.
        /// </summary>
        private static LightingEffects CopySingleEffect(LightingEffects effect)
        {
            return new LightingEffects { EffectName = effect.EffectName, EffectType = effect.EffectType, GroupName = effect.GroupName, ImageName = effect.ImageName, IsMainGroup = effect.IsMainGroup, UniqueEffectString=effect.UniqueEffectString};
        }

        #endregion Stack Panel - DragDrop

        /// <summary>
        /// Reacts only to Add. It clears IsPartofGroup on the first new item, rebuilds the
        /// catalogue and recomputes the delete button. Only NewItems[0] is handled, so in a
        /// multi-item add only the first item is changed.
        /// </summary>
        private void ListforStackPanel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                (sender as ObservableCollection<LightingEffects>).Where(p => p == e.NewItems[0]).FirstOrDefault().IsPartofGroup = false;
                // Rebuilding here also reapplies the device and power switch rules after an effect
                // is added.
                RefreshEffectList();
                EnableDisableDeleteEffectButton(this.SelectedEffect);
            }
            
        }

        /// <summary>
        /// Empties the current catalogue, then EnableDisableSupportedEffects assigns a new
        /// collection and rebinds the list box to it.
        /// </summary>
        public void RefreshEffectList()
        {
            SupportedEffects.Clear();
            EnableDisableSupportedEffects();
        }

        #region Selection
        /// <summary>
        /// Clears IsSelected and rename mode in every profile, on top-level items and one level of
        /// children. Callers then flag only the item they want selected.
        /// </summary>
        private void UnSelectAllEffects()
        {
            foreach (LightingStudioProfile profile in (DataContext as ChromaStudioVM).StudioModel.LightingProfiles)
            {
                foreach (LightingEffects lEffect in profile.LightingEffectsList)
                {
                    lEffect.IsSelected = false;
                    lEffect.IsRenameEnabled = false;
                    foreach (LightingEffects geffect in lEffect.Groupeffects)
                    {
                        geffect.IsRenameEnabled = false;
                        geffect.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores clicks whose source is of the type named TextBoxView, so clicking inside a name
        /// being edited does not change selection. IsEffectSelectionChanged is set when the
        /// control's mirror differs from the clicked item. The full reselect (profile notification,
        /// flags, EffectChanged and clearing presets) runs only when the profile's SelectedEffect
        /// differs, so clicking the effect already selected does nothing more.
        /// </summary>
        private void itemList_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource.GetType().Name=="TextBoxView")
            {
                return;
            }
            LightingEffects objlighting = ((ListBoxItem)sender).DataContext as LightingEffects;
            if (objlighting == null)
            {
                return;
            }
            if (SelectedEffect != objlighting)
            {
                (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsEffectSelectionChanged = true;
            }
            SelectedEffect = objlighting;
            // The profile's selection is compared separately from this.SelectedEffect, because
            // other handlers can update one without going through this method.
            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect != objlighting)
            {
                //To fire PropertyChangedEvent
                (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = null;
                (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = this.SelectedEffect;

                UnSelectAllEffects();
                objlighting.IsSelected = true;
                SelectedEffectEventArgs args = new SelectedEffectEventArgs { Effect = this.SelectedEffect.EffectType };
                OnSelectedEffectChanged(args);

                // Choosing an effect clears IsSelected on every preset in every group and resets
                // AllPresetsSelected.
                foreach (PresetGroup bgroup in (DataContext as ChromaStudioVM).StudioModel.PresetsGroup)
                {
                    foreach (Presets bpreset in bgroup.PresetsList)
                    {
                        bpreset.IsSelected = false;
                    }
                }
                (DataContext as ChromaStudioVM).StudioModel.AllPresetsSelected = false;
            }
        }
        #endregion Selection

        /// <summary>
        /// Dims the pressed catalogue entry to half opacity. EffectLst_MouseLeftButtonUp and
        /// SetOpacity set it back to full.
        /// </summary>
        private void EffectLst_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LightingEffects objLighting = ((ListBoxItem)sender).DataContext as LightingEffects;
            StackPanel stackPanel = ((ListBoxItem)sender).Template.FindName("EffectsLst", (ListBoxItem)sender) as StackPanel;
            if (stackPanel != null)
            {
                stackPanel.Opacity = 0.5;
            }
        }


        /// <summary>
        /// Releasing the button on a catalogue entry appends a CopySingleEffect copy of it as a new
        /// top-level effect, selects it and clears preset selection. The list is snapshotted for
        /// undo before Add. When the profile's list is hooked, the Add also runs
        /// ListforStackPanel_CollectionChanged. IsCommitted becomes true only when the new effect
        /// has no regions. Exceptions are logged and not rethrown, so steps done before the failure
        /// remain.
        /// </summary>
        private void EffectLst_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                LightingEffects objLighting = ((ListBoxItem)sender).DataContext as LightingEffects;

                if (objLighting != null)
                {
                    StackPanel stackpanel = ((ListBoxItem)sender).Template.FindName("EffectsLst", (ListBoxItem)sender) as StackPanel;
                    if (stackpanel != null)
                    {
                        stackpanel.Opacity = 1;
                    }
                    // Restores every catalogue entry to full opacity before the effect is added.
                    SetOpacity();
                    (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList, false);
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Add(CopySingleEffect(objLighting));
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsEffectAddCalled = true;

                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[(DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count - 1];

                    UnSelectAllEffects();
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.IsSelected = true;
                    EnableDisableDeleteEffectButton((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect);

                    foreach (PresetGroup bgroup in (DataContext as ChromaStudioVM).StudioModel.PresetsGroup)
                    {
                        foreach (Presets bpreset in bgroup.PresetsList)
                        {
                            bpreset.IsSelected = false;
                        }
                    }
                    (DataContext as ChromaStudioVM).StudioModel.AllPresetsSelected = false;
                    (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = (!(DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect.RegionsList.Any());
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Exception in EffectLst_MouseLeftButtonUp" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs in the tunnelling preview phase, so a right click on a child effect's expander
        /// selects it before bubbling handlers such as the group popup handler run. Groups are
        /// ignored. Any exception, such as a non-effect DataContext, is logged.
        /// </summary>
        private void expander_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                LightingEffects lEffect = ((Expander)sender).DataContext as LightingEffects;
                if (lEffect.IsMainGroup)
                {
                    return;
                }
                SelectedEffect = lEffect;
                (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = null;
                (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect = this.SelectedEffect;

                UnSelectAllEffects();
                lEffect.IsSelected = true;

            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Exception in expander_PreviewMouseRightButtonUp" + ex.ToString());
            }

        }
        #region Methods from window

        /// <summary>
        /// Starts a rename from outside the list. It records the old name, takes the undo snapshot,
        /// finds the item's container and queues focus on its TextBox. A grouped effect is found
        /// through the ListBox inside its parent group's container. Containers come from
        /// ItemContainerGenerator, so the rows must already be generated.
        /// </summary>
        public void EnableRename(LightingEffects effect)
        {
            if (effect != null)
            {
                oldEffectName = effect.IsMainGroup ? effect.GroupName : effect.EffectName;
                profileBeforeChange = new LightingStudioProfile();
                (DataContext as ChromaStudioVM).CopyPacEffects((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile, profileBeforeChange);
                if (effect.IsPartofGroup)
                {
                    LightingEffects parenteff = FindParentEffect(effect);
                    if (parenteff != null)
                    {
                        ListBox mylist = (itemList.ItemContainerGenerator.ContainerFromItem(parenteff) as ListBoxItem).FindDescendant<ListBox>();
                        if (mylist != null)
                        {
                            ChangeVisibilty(mylist.ItemContainerGenerator.ContainerFromItem(effect) as ListBoxItem);
                        }
                    }
                }
                else
                {
                    ChangeVisibilty(itemList.ItemContainerGenerator.ContainerFromItem(effect) as ListBoxItem);
                }
                effect.IsRenameEnabled = true;
            }
        }

        /// <summary>
        /// Queues Focus and SelectAll on the first TextBox below the item at Input priority, so
        /// they run after pending layout and binding work.
        /// </summary>
        private static void ChangeVisibilty(ListBoxItem lb_item)
        {
            var descendant = lb_item.FindDescendant<TextBlock>();

            TextBox textbox = lb_item.FindDescendant<TextBox>();
            textbox.Dispatcher.BeginInvoke(
                              System.Windows.Threading.DispatcherPriority.Input,
                              new ThreadStart(delegate {

                                  textbox.Focus();
                                  textbox.SelectAll();
                              }));
        }

        /// <summary>
        /// Returns the top-level item whose Groupeffects holds the effect by reference. Returns
        /// null when the effect is top-level or is not in the selected profile.
        /// </summary>
        private LightingEffects FindParentEffect(LightingEffects effect)
        {
            foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                foreach (LightingEffects objchild in objLight.Groupeffects)
                {
                    if (objchild == effect)
                    {
                        return objLight;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the generated catalogue containers, marks each entry enabled and sets its panel
        /// back to full opacity, undoing the dimming from EffectLst_MouseLeftButtonDown. An
        /// exception, for example from a container not yet generated, is logged and ends the loop.
        /// These enabled flags are overwritten whenever EnableDisableSupportedEffects rebuilds the
        /// catalogue, as itemList_Drop does next.
        /// </summary>
        public void SetOpacity()
        {
            try
            {
                for (int i = 0; i <= EffectsLst.Items.Count - 1; i++)
                {
                    ListBoxItem listbox = EffectsLst.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    /// supported effect Opacity Removal
                    ((LightingEffects)listbox.DataContext).IsEnabled = true;
                    (listbox.Template.FindName("EffectsLst", listbox) as StackPanel).Opacity = 1;
                }
            }
            catch(Exception ex)
            {
                RzLogger.WriteLine("Exception in SetOpacity:" + ex);
            }
        }

        /// <summary>
        /// Public wrapper around DuplicateEffect.
        /// </summary>
        public void DuplicateEffectExtern(LightingEffects effect)
        {
            this.DuplicateEffect(effect);
        }


        #endregion

        /// <summary>
        /// Toggles the profile's SelectedEffect, not the row whose eye was clicked, so that row
        /// must already be selected.
        /// </summary>
        private void Eye_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext == null)
                return;

            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect == null)
                return;

            SetEffectVisibility((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.SelectedEffect);
        }

        /// <summary>
        /// Clears IsCommitted and pushes an undo action that calls this method again, which toggles
        /// visibility back. For a child, showing it also shows its group, and hiding it hides the
        /// group only when every child is hidden. For a group, the new visibility is copied to each
        /// child. Example: in a group with A visible and B hidden, hiding A leaves both hidden, so
        /// the group is hidden.
        /// </summary>
        private void SetEffectVisibility(LightingEffects effect)
        {
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
            UndoRedoManager.Instance().Push<LightingEffects>((a) =>
            {
                this.SetEffectVisibility(a);
            }, effect, string.Empty);
            if (effect.IsVisible)
            {
                effect.IsVisible = false;
            }
            else
            {
                effect.IsVisible = true;
            }

            if (effect.IsPartofGroup)
            {
                foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    if (objLight.Groupeffects.Contains(effect))
                    {
                        if (effect.IsVisible)
                        {
                            objLight.IsVisible = true;
                            return;
                        }
                        // This is reached only for a hide. The group stays visible while any child
                        // is still shown.
                        bool isAllHidden = objLight.Groupeffects.All(p => !p.IsVisible);
                        if (!isAllHidden)
                        {
                            return;
                        }
                        objLight.IsVisible = false;
                        return;

                    }
                }
            }
            else if (effect.IsMainGroup)
            {
                foreach (LightingEffects objLight in effect.Groupeffects)
                {
                    objLight.IsVisible = effect.IsVisible;
                }
            }
        }

        /// <summary>
        /// Ends a rename when the TextBox loses focus. Blank text restores oldEffectName, and
        /// unchanged text just leaves rename mode. Otherwise the name is checked within its own
        /// tier: group names for a group, or the trimmed names of plain effects and group children
        /// for an effect. An accepted name pushes an undo action and clears IsCommitted.
        /// </summary>
        private void tbEffectName_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbx = sender as TextBox;
            textbx.Text = textbx.Text.Trim();
            if (textbx != null)
            {
                LightingEffects lEffect = textbx.DataContext as LightingEffects;
                if (lEffect != null)
                {
                    if (textbx.Text.Trim().Length > 0)
                    {
                        if (lEffect != null)
                        {
                            if (oldEffectName.Trim() == textbx.Text.Trim())
                            {
                                lEffect.IsRenameEnabled = false;
                                return;
                            }
                            List<string> effectlist = new List<string>();
                            if (lEffect.IsMainGroup)
                            {
                                foreach (var p in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Where(p => p.IsMainGroup))
                                {
                                    effectlist.Add(p.GroupName);
                                }
                            }
                            else
                            {
                                foreach (LightingEffects p in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                                {
                                    if (p.IsMainGroup)
                                    {
                                        if (p.Groupeffects != null & p.Groupeffects.Count != 0)
                                        {
                                            foreach (LightingEffects obj in p.Groupeffects)
                                            {
                                                effectlist.Add(obj.EffectName.Trim());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        effectlist.Add(p.EffectName.Trim());
                                    }
                                }
                            }

                            // More than one match is required because the edited item itself is in
                            // the list and counts once when its name holds the new text. Example:
                            // with effects "Wave" and "Fire", renaming Fire to "Wave" lists "Wave"
                            // twice, so the text reverts to "Fire".
                            if ((effectlist.Where(p => p.Trim().Equals(textbx.Text.Trim())).Count() > 1))
                            {
                                textbx.Text = oldEffectName;
                                lEffect.IsRenameEnabled = false;
                                return;
                            }
                            // Copied to a local so the undo lambda keeps this rename's snapshot
                            // after a later rename replaces profileBeforeChange.
                            LightingStudioProfile snapshot = profileBeforeChange;
                            UndoRedoManager.Instance().Push<EffectsList>((a) =>
                            {
                                (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo(snapshot.LightingEffectsList, true);
                            }, this, string.Empty);
                            lEffect.IsRenameEnabled = false;
                            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
                        }

                    }
                    else
                    {
                        textbx.Text = oldEffectName;
                        lEffect.IsRenameEnabled = false;
                    }

                }
            }

        }

        /// <summary>
        /// After a drop on the effect list, restores catalogue opacity, rebuilds the enabled flags,
        /// clears IsCommitted and recomputes delete for itemList.SelectedItem.
        /// </summary>
        private void itemList_Drop(object sender, DragEventArgs e)
        {
            SetOpacity();
            EnableDisableSupportedEffects();

            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
            // To Enable Delete button When button is disable
            EnableDisableDeleteEffectButton((LightingEffects)itemList.SelectedItem);
            // Whatever the recomputation decided, the button ends enabled after a drop.
            if (!btnDeleteMain.IsEnabled)
            {
                btnDeleteMain.IsEnabled = true;
            }
        }

        /// <summary>
        /// Duplicates the item found by its IsSelected flag.
        /// </summary>
        private void btnDuplicateEffect_Click(object sender, RoutedEventArgs e)
        {
            LightingEffects effect = this.GetSelectedEffect();
            if (effect != null)
            {
                DuplicateEffect(effect);
            }
        }

        /// <summary>
        /// Snapshots for undo, then appends an empty group named by GetNewName(""), which is the
        /// "NewGroup" resource text followed by the first free number.
        /// </summary>
        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ChromaStudioVM).ApplyEffectListForUndoRedo((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList, false);
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Add(new LightingEffects { GroupName = GetNewName(""), IsMainGroup = true });
            (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.IsCommitted = false;
        }

        /// <summary>
        /// Restores catalogue opacity when something is dropped on a group expander.
        /// </summary>
        private void Expander_PreviewDrop(object sender, DragEventArgs e)
        {
            SetOpacity();
        }

       

        /// <summary>
        /// When the TextBlock trims text, the tooltip is suppressed unless the text is actually
        /// cut. With TextTrimming.None the tooltip opens as usual.
        /// </summary>
        private void tblEffectName_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if ((sender as TextBlock).TextTrimming != TextTrimming.None)
                e.Handled = !IsTextTrimmed(sender);
        }

        /// <summary>
        /// Measuring with unbounded size puts the full text width in DesiredSize, which is then
        /// compared with the rendered ActualWidth. Example: an ActualWidth of 80 against a desired
        /// width of 120 means the text is trimmed.
        /// </summary>
        private bool IsTextTrimmed(object sender)
        {
            (sender as TextBlock).Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            return (sender as TextBlock).ActualWidth < (sender as TextBlock).DesiredSize.Width;
        }

        /// <summary>
        /// Counts plain effects, meaning group children plus non-group top-level items; group
        /// headers are not counted. Example: [group with two children, Static, empty group] gives
        /// 3.
        /// </summary>
        private int GetEffectsCount()
        {
            int count = 0;
            foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
            {
                if (objLight.IsMainGroup)
                {
                    foreach (LightingEffects objChild in objLight.Groupeffects)
                    {
                        count++;
                    }
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Does nothing for null. Otherwise it enables delete, then turns it off in these cases.
        /// With one top-level item, a group or a lone plain effect cannot be deleted, and a child
        /// can be deleted only when its group has more than one child. With several items, see the
        /// two cases below.
        /// </summary>
        private void EnableDisableDeleteEffectButton(LightingEffects objLighting)
        {
            if (objLighting != null)
            {
                btnDeleteMain.IsEnabled = true;
                if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count == 1)
                {
                    if (objLighting.IsMainGroup)
                    {
                        btnDeleteMain.IsEnabled = false;
                    }
                    else
                    {
                        // With a single top-level item and a selected non-group item, that item is
                        // a child exactly when the lone item is a group.
                        if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[0].IsMainGroup)
                        {
                            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[0].Groupeffects.Count == 1)
                            {
                                btnDeleteMain.IsEnabled = false;
                            }
                            else
                            {
                                btnDeleteMain.IsEnabled = true;
                            }
                        }
                        else
                        {
                            btnDeleteMain.IsEnabled = false;
                        }
                    }
                }
                else
                {
                    int maingrouplen = 0;
                    bool effectScollectionempty = true;
                    foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                    {
                        if (objLight.IsMainGroup)
                        {
                            maingrouplen++;
                        }
                        if (objLight.Groupeffects.Count > 0)
                        {
                            effectScollectionempty = false;
                        }
                    }

                    // All but one item are groups and every group is empty, so the one plain
                    // effect is the last effect. Example: [empty group, empty group, Static] with
                    // Static selected disables delete. Selecting a group in that list keeps delete
                    // enabled.
                    if (maingrouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count - 1 && effectScollectionempty == true)
                    {
                        if (objLighting.IsMainGroup == false)
                        {
                            btnDeleteMain.IsEnabled = false;
                        }
                    }

                    // to disable delete button when all effect are group
                    else if (maingrouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count)
                    {
                        int grouplen = 0;
                        string groupname = string.Empty;
                        foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                        {
                            if (objLight.Groupeffects.Count == 0)
                            {
                                grouplen++;
                            }
                            else
                            {
                                groupname = objLight.GroupName;
                            }
                        }

                        // Exactly one group has children. Any selected item whose GroupName equals
                        // that group's name keeps delete disabled.
                        if (grouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count - 1)
                        {
                            if (objLighting.GroupName == groupname)
                            {
                                btnDeleteMain.IsEnabled = false;
                            }
                        }
                        else
                        {
                            btnDeleteMain.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same rules to the popup's Delete button when the popup opens, then copies
        /// the result to btnDeleteMain. A non-null popup Tag disables Delete when there is a single
        /// top-level item, and exempts the popup from the empty-groups rule. In the all-groups case
        /// the popup's own DataContext group name is compared.
        /// </summary>
        private void rzrightclickActionsPop_Opened(object sender, EventArgs e)
        {
            Popup objpop = sender as Popup;
            // Both buttons start enabled. The branches below only change Delete, and the last line
            // copies its final state to btnDeleteMain.
            this.btnDeleteMain.IsEnabled = ((Button)objpop.FindName("Delete")).IsEnabled = true;
            if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count == 1)
            {
                if (objpop.Tag != null)
                {
                    ((Button)objpop.FindName("Delete")).IsEnabled = false;
                }
                else if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[0].IsMainGroup)
                {
                    if ((DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList[0].Groupeffects.Count == 1)
                    {
                        ((Button)objpop.FindName("Delete")).IsEnabled = false;
                    }
                    else
                    {
                        ((Button)objpop.FindName("Delete")).IsEnabled = true;
                    }

                }
                else
                {
                    ((Button)objpop.FindName("Delete")).IsEnabled = false;
                }
            }
            else
            {
                int maingrouplen = 0;
                bool effectScollectionempty = true;
                foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                {
                    if (objLight.IsMainGroup)
                    {
                        maingrouplen++;
                    }
                    if (objLight.Groupeffects.Count > 0)
                    {
                        effectScollectionempty = false;
                    }
                }
                if (maingrouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count - 1 && effectScollectionempty == true)
                {
                    if (objpop.Tag == null)
                    {
                        ((Button)objpop.FindName("Delete")).IsEnabled = false;
                    }
                }
                else if (maingrouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count)
                {
                    int grouplen = 0;
                    string groupname = string.Empty;

                    foreach (LightingEffects objLight in (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList)
                    {
                        if (objLight.Groupeffects.Count == 0)
                        {
                            grouplen++;
                        }
                        else
                        {
                            groupname = objLight.GroupName;
                        }
                    }

                    if (grouplen == (DataContext as ChromaStudioVM).StudioModel.SelectedLightingProfile.LightingEffectsList.Count - 1)
                    {
                        if ((objpop.DataContext as LightingEffects).GroupName == groupname)
                        {
                            ((Button)objpop.FindName("Delete")).IsEnabled = false;
                        }
                    }
                    else
                    {
                        this.btnDeleteMain.IsEnabled = ((Button)objpop.FindName("Delete")).IsEnabled = true;
                    }
                }
            }
            // btnDeleteMain ends with the same state as the popup's Delete button.
            this.btnDeleteMain.IsEnabled = ((Button)objpop.FindName("Delete")).IsEnabled;
        }

        /// <summary>
        /// Payload of EffectChanged: the effect type now selected, or EffectType.None after
        /// DeleteEffect empties the list.
        /// </summary>
        public class SelectedEffectEventArgs : EventArgs
        {
            public EffectType Effect { get; set; }
        }
    }
}
