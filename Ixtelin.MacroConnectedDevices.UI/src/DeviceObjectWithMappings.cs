using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Welbevia.Macros.Plugins.IMacroPluginLib;

namespace Ixtelin.MacroConnectedDevices.UI
{
    /// <summary>
    /// The view model a device's plug-in shows the device's keys with, for the macro screens: the
    /// plug-in the configurator gives the macro screens for the device (one shared instance, or a
    /// new one for devices that host their whole plug-in view there) and its view model, holding
    /// the mappings of the device's active profile.
    /// </summary>
    public class DeviceObjectWithMappings
    {
        /// <summary>
        /// The device's view model with its mappings; null for an entry without a product (no
        /// device) or a device whose plug-in cannot be loaded.
        /// </summary>
        public object GetPluginViewModelWithMappings(uint productId, DeviceInfo device)
        {
            if (productId == 0 || device == null)
            {
                return null;
            }

            // The plug-in manager finds the device's plug-in by the application's current device.
            ApplicationSetting.GetApplicationSettingInstance().CurrentDevice = device;
            RzConfiguratorHost host = new RzConfiguratorHost();
            host.Initialize(UtilityFunctions.GetBaseDirectoryPath());
            MacroPluginDeviceType pluginType = DeviceHelper.GetDeviceInstance(device).ShowMainControl ? MacroPluginDeviceType.Toggled : MacroPluginDeviceType.Standard;
            PluginBase plugin = host.GetPluginForMacro(string.Empty, pluginType) as PluginBase;
            object viewModel = plugin?.GetUiContent()?.DataContext;
            if (viewModel == null)
            {
                RzLogger.WriteLine("DeviceObjectWithMappings", "No plug-in view model for product " + productId);
                return null;
            }

            // The customize view loads the mappings of a profile into the view model.
            ICustomizeView customizeView = plugin.GetCustomizeView();
            Profile activeProfile = new ProfileControllerClient().GetActiveProfileByDeviceHandle(device.Handle);
            if (customizeView != null && activeProfile != null)
            {
                customizeView.SetProfileOnProfileChangeMapping(activeProfile.ProfileId, viewModel);
            }
            return viewModel;
        }
    }
}
