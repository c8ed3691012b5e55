/*
 * Shows and changes the logo lighting effect of the current device for the active profile. On
 * load, SetAndLoadDevice fills a LogoLightingEffect through the client's Get call, and
 * LoadLogoLightingEffect turns that stored effect into the state of the on/off toggle and the
 * Breathing and Static buttons. User choices flow the other way: the toggle and effect-button
 * handlers pick a lowercase effect name, and SetLogoLightingEffect sends it through the client's
 * Set call with the device and the profile. The toggle handler reads the effect field, so
 * SetAndLoadDevice must have run first.
 */
namespace Ixtelin.Welbevia.LightingLogoControl
{
    using Contract.Common;
    using Contract.LogoLightingEffectLib;
    using Ixtelin.Welbevia.Common;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    public partial class LightingLogoCtrl : UserControl
    {
        /// <summary>
        /// Device the effects are sent for. The constructor sets it and SetAndLoadDevice replaces
        /// it.
        /// </summary>
        DeviceInfo objDevice;
        /// <summary>
        /// Last effect fetched from the client or chosen by the user. Its Effect string decides
        /// which button the toggle handler restores.
        /// </summary>
        LogoLightingEffect effect;
        LogoLightingClient objLogoLightingClient;
        /// <summary>
        /// Profile attached to every effect that is fetched or sent. OnLoad sets it from the active
        /// profile.
        /// </summary>
        public Profile GetSetProfile { get; set; }

        public LightingLogoCtrl()
        {
            InitializeComponent();
            objDevice = ApplicationSetting.GetApplicationSettingInstance()
                                            .CurrentDevice;
            objLogoLightingClient = new LogoLightingClient();
            Loaded += LightingLogoCtrl_Loaded;
        }

        private async void LightingLogoCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            await OnLoad();
        }
        public async Task OnLoad()
        {
            // The profile must be set before SetAndLoadDevice, which copies it into the effect it
            // fetches.
            GetSetProfile = ApplicationSetting._instance.ActiveProfile;
            await SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance()
                                                   .CurrentDevice);
        }

        private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            HelpBtnTooltip.IsOpen = false;
        }

        /// <summary>
        /// Opens the same tooltip on mouse up, so it also shows after a click. Only MouseLeave
        /// closes it.
        /// </summary>
        private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            HelpBtnTooltip.IsOpen = true;
            HelpBtnTooltip.PlacementTarget = helpBtn;
            HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
        }

        private void btnLightLogoToggle_Click(object sender, RoutedEventArgs e)
        {
            bool isEnabled = btnLightLogoToggle.IsChecked.Value;

            // Enables or disables both effect buttons and clears both checks, so each branch below
            // only sets the one button that should be checked.
            UpdateLightingEffectsOption(isEnabled);

            if (!isEnabled)
            {
                // Turning off sends "none" but leaves effect.Effect unchanged, so turning back on
                // restores the earlier choice.
                SetLogoLightingEffect(EffectType.None.ToString()
                                            .ToLower());
            }
            else
            {
                // The Static button stands for the Starlight effect. For example, a stored
                // "starlight" checks StaticBtn.
                if (effect.Effect == EffectType.Starlight.ToString()
                                            .ToLower())
                {
                    UpdateLightingEffectsOption(isEnabled, StaticBtnChecked: true);
                }
                else if (effect.Effect == EffectType.Breathing.ToString()
                                            .ToLower())
                {
                    UpdateLightingEffectsOption(isEnabled, breathingBtnChecked: true);
                }
                else
                {
                    // With neither Breathing nor Starlight on record, Breathing becomes the
                    // default and is sent at once.
                    UpdateLightingEffectsOption(isEnabled, breathingBtnChecked: true);
                    SetLogoLightingEffect(EffectType.Breathing.ToString()
                                            .ToLower());
                }
            }
        }

        private async void LoadLogoLightingEffect()
        {
            // The toggle is on for any stored effect other than "none". A "none" or null effect
            // switches it off.
            btnLightLogoToggle.IsChecked = effect.Effect != null
                                            && effect.Effect != EffectType.None.ToString()
                                            .ToLower();
            // Breathing or Starlight checks its button with both buttons enabled. Any other value
            // disables both buttons and leaves them unchecked.
            if (effect.Effect == EffectType.Breathing.ToString()
                                            .ToLower())
            {
                UpdateLightingEffectsOption(true, breathingBtnChecked: true);
            }
            else if (effect.Effect == EffectType.Starlight.ToString()
                                            .ToLower())
            {
                UpdateLightingEffectsOption(true, StaticBtnChecked: true);
            }
            else
            {
                UpdateLightingEffectsOption(false);
            }
        }

        private void UpdateLightingEffectsOption(bool isEnabled,
                                                    bool breathingBtnChecked = false,
                                                    bool StaticBtnChecked = false)
        {
            BreathingBtn.IsEnabled = isEnabled;
            StaticBtn.IsEnabled = isEnabled;

            BreathingBtn.IsChecked = breathingBtnChecked;
            StaticBtn.IsChecked = StaticBtnChecked;
        }

        private void LogoLightingEffectsBtn_Checked(object sender, RoutedEventArgs e)
        {
            // Only two options exist, so when BreathingBtn is not checked the handler treats
            // Starlight as the selection.
            string selectedEffect = BreathingBtn.IsChecked.Value
                                        ? EffectType.Breathing.ToString()
                                                .ToLower()
                                        : EffectType.Starlight.ToString()
                                                .ToLower();

            // Kept in the effect field so that turning the toggle off and on again restores this
            // choice.
            effect.Effect = selectedEffect;
            SetLogoLightingEffect(selectedEffect);
        }

        private void SetLogoLightingEffect(string selectedEffect)
        {
            // Builds a new effect instead of reusing the effect field, so the stored choice is not
            // changed here. Each effect sent carries a one-element color list.
            LogoLightingEffect newEffect = new LogoLightingEffect();
            newEffect.Effect = selectedEffect;
            newEffect.Device = UtilityFunctions.ConvertDevice(objDevice);
            newEffect.Profile = GetSetProfile;
            RzColor tmpColor = new RzColor() { Red = 0, Green = 255, Blue = 0 };        //Green by Default
            newEffect.Colors = new List<RzColor>() { tmpColor };

            objLogoLightingClient.Set(newEffect);
        }

        public async Task SetAndLoadDevice(DeviceInfo objDevice) 
        {
            this.objDevice = objDevice;
            this.effect = new LogoLightingEffect();
            this.effect.Device = UtilityFunctions.ConvertDevice(objDevice);
            this.effect.Profile = GetSetProfile;
            // Get fills the effect by reference and may replace the field itself, which is why the
            // null check below is needed.
            objLogoLightingClient.Get(ref this.effect);
            // UI updates go through the Dispatcher and happen only when a DataContext is set.
            Dispatcher.Invoke(new Action(() =>
            {
                if (DataContext != null)
                {
                    if (effect != null) LoadLogoLightingEffect();
                }
            }
            ));
        }
    }
}
