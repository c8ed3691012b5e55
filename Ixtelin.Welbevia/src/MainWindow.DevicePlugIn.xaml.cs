/*
 * Reacts to a device being plugged in by updating the tab view model's plugin entries and the
 * application-wide PlugedDevices list on the window's UI thread. The callback queues
 * ShowDevicePlugIn on the dispatcher. Module devices are only recorded before it returns early.
 * Other devices get a category or sub-device entry if they lack one, a field-by-field copy is
 * stored, and, while the tutorial overlay is visible, LayoutUpdated handlers are hooked on the
 * matching tab containers. CheckForChromaDevices runs before the new device joins PlugedDevices
 * and sets whether both Chroma entries are disabled.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Welbevia.Macros.Plugins;
using Ixtelin.Welbevia.ViewModel;

namespace Ixtelin.Welbevia
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Entry point for a plug-in notification; it can be raised off the UI thread, so all view
        /// model and control work is pushed onto the window's Dispatcher.
        /// </summary>
        private void OnDevicePlugin(Contract.Common.Device device)
        {
            try
            {
                // InvokeAsync only queues the lambda and returns, so the catch below covers the
                // scheduling call, while the lambda runs later on the UI thread outside this try
                // block.
                this.Dispatcher.InvokeAsync(() =>
                {
                    Logging.RzLogger.FunctionExecutionTimeLog("OnDevicePlugin Start");
                    ShowDevicePlugIn(device);
                    Logging.RzLogger.FunctionExecutionTimeLog("OnDevicePlugin End");
                });
            }
            catch (Exception ex)
            {
                Logging.RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread. The flags at the end are set even when the device fails the
        /// name/product check, but the module branch returns before reaching them.
        /// </summary>
        private void ShowDevicePlugIn(Contract.Common.Device device)
        {
            // A device with an empty name or a Product_ID of 0 changes no lists; only the two
            // trailing flags are set.
            if (!string.IsNullOrEmpty(device.Name) && device.Product_ID > 0)
            {
                bool isChromaFlag = false;
                // isChromaFlag becomes true only for Type 1 with Product_ID 97 or 98 while
                // DeviceClient reports at most one device. For example, Type 1, Product_ID 98 and
                // a count of 1 give true; the same device with a count of 2 gives false.
                if (device.Type == 1 && DeviceClient.DeviceCount() <= 1)
                {
                    if (device.Product_ID == 98 || device.Product_ID == 97)
                        isChromaFlag = true;
                }
                // Types 1 to 5, 7, 8, 9 and 11 take this path; types 6, 10 and any other value
                // skip the Profiles and Chroma updates here.
                if (device.Type == 5 || device.Type == 1 || device.Type == 2 || device.Type == 3 || device.Type == 7 || device.Type == 8 || device.Type == 9 || device.Type == 4 || device.Type == 11)
                {
                    // Plugging in one of these types re-enables the PROFILES tab entry, which the
                    // module branch below may have disabled.
                    var GetPluginsProfile = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == "PROFILES").FirstOrDefault();
                    if (GetPluginsProfile != null)
                        GetPluginsProfile.IsDisabled = false;

                    var GetChromaPlugin = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == Common.Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
                    if (GetChromaPlugin != null)
                        GetChromaPlugin.IsDisabled = isChromaFlag;

                    var GetInstalledPlugins = objTabMenuVM.GetAllPlugins.Where(u => u.PluginCode == Common.Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
                    if (GetInstalledPlugins != null)
                        GetInstalledPlugins.IsDisabled = isChromaFlag;
                    // CheckForChromaDevices writes the same two IsDisabled values as the lines
                    // above, so its result is what they end up holding. It runs before the device
                    // is added to PlugedDevices, so passing true lets the new device's own
                    // IsChromaEnabled count.
                    CheckForChromaDevices(device, true);
                }
                // Module devices are recorded but get no tab entry, no stored copy and no tutorial
                // animation.
                if (DeviceHelper.GetDeviceInstance(device).IsModule)
                {
                    // The Contains check keeps this branch from adding the same device object
                    // twice when the notification repeats.
                    if (!ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Contains(device))
                        ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Add(device);
                    // A count of 1 here means the module is the only plugged device, so there is
                    // nothing to build profiles for and the PROFILES entry is disabled.
                    if ((ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Count == 1) && DeviceHelper.GetDeviceInstance(device).IsModule)
                    {
                        var GetPluginsProfile = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == "PROFILES").FirstOrDefault();
                        if (GetPluginsProfile != null)
                            GetPluginsProfile.IsDisabled = true;
                    }
                    // This return also skips the onDevicePlugin and IsDevicesExist assignments at
                    // the end of the method.
                    return;
                }
                else
                {
                    var deviceType = device.Type;
                    var deviceInstance = DeviceHelper.GetDeviceInstance(device);
                    // A remap category moves the device into another category's tab, so the lookup
                    // below matches TypeValue against the remapped type instead of device.Type.
                    if (deviceInstance.IsRemapCategory)
                    {
                        deviceType = Convert.ToUInt16(deviceInstance.RemapCategoryType);
                    }
                    // Null means no tab category exists yet for this type, which decides between
                    // adding a whole category and adding a sub-device below.
                    var GetPluginTypeListViewModel = objTabMenuVM.GetPluginTypeList.Where(u => u.TypeValue == deviceType).FirstOrDefault();
                    var featureMode = new Contract.Feature.Mode.FeatureMode();
                    featureMode.Device = device;
                    if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode == true)
                    {
                        featureMode.Mode = (uint)Ixtelin.Welbevia.Common.ProfileMode.BasicMode;
                    }
                    else
                    {
                        featureMode.Mode = (uint)Ixtelin.Welbevia.Common.ProfileMode.AdvanceMode;
                    }

                    // The name is upper-cased on the caller's object before it is added, so the
                    // stored copy below also holds the upper-cased name.
                    if (GetPluginTypeListViewModel == null)
                    {
                        device.Name = device.Name.ToUpper();
                        AddDeviceCategory(device);
                    }
                    else if (GetPluginTypeListViewModel.DeviceCollection.Where(u => u.Name == device.Name).FirstOrDefault() == null)
                    {
                        device.Name = device.Name.ToUpper();
                        AddSubDevice(device);
                    }
                    // Rebuilds the plugin list after any category or sub-device was added above.
                    UpdatePluginList();
                    // The ten listed fields are copied into a fresh Device, so later changes to
                    // the incoming object do not reach the stored entry. Unlike the module branch,
                    // this add has no duplicate check.
                    var newDevice = new Contract.Common.Device();
                    newDevice.Edition_ID = device.Edition_ID;
                    newDevice.Firmware_Version = device.Firmware_Version;
                    newDevice.Handle = device.Handle;
                    newDevice.Layout = device.Layout;
                    newDevice.Name = device.Name;
                    newDevice.Product_ID = device.Product_ID;
                    newDevice.Serial_Number = device.Serial_Number;
                    newDevice.SKU_ID = device.SKU_ID;
                    newDevice.Type = device.Type;
                    newDevice.Vendor_ID = device.Vendor_ID;
                    ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Add(newDevice);
                    // Only while the tutorial overlay is shown: the second panel points at the
                    // device tabs and the third at the Profiles tab. The lookup also needs MainTab
                    // to be found with a TabMenuVM as its DataContext.
                    if (tutorialContainer.Visibility == Visibility.Visible)
                    {
                        if (secInfoPanel.Visibility == Visibility.Visible)
                        {
                            TabControl mainTab = Common.UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                            if (mainTab != null)
                            {
                                if (mainTab.DataContext != null && mainTab.DataContext is TabMenuVM)
                                {
                                    UpdateAnimation(mainTab);
                                }
                            }
                        }
                        else if (thirdInfoPanel.Visibility == Visibility.Visible)
                        {
                            // Same lookup as above; the Profiles pointer needs the real tab
                            // container, which only exists inside the generated MainTab.
                            TabControl mainTab1 = Common.UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                            if (mainTab1 != null)
                            {
                                if (mainTab1.DataContext != null && mainTab1.DataContext is TabMenuVM)
                                {
                                    UpdateAnimationForPROFILES(mainTab1);
                                }
                            }
                        }
                    }
                }
            }
            // Reached for every call except the module branch, including devices rejected by the
            // name/product check.
            onDevicePlugin = true;
            objTabMenuVM.IsDevicesExist = true;
        }

        /// <summary>
        /// Decides whether the Chroma plugin entries are disabled. They stay enabled when the
        /// incoming device (only if isDevicePlugin is true) or any device already in PlugedDevices
        /// is Chroma-enabled.
        /// </summary>
        private void CheckForChromaDevices(Contract.Common.Device device, bool isDevicePlugin = true)
        {
            // Starts as disabled, so with isDevicePlugin false and no Chroma-enabled device in the
            // list, both entries end up disabled.
            bool isChromaFlag = true;
            var deviceInstance = DeviceHelper.GetDeviceInstance(device);
            // For a plug-in, the new device's own capability sets the starting value, e.g. a
            // Chroma-enabled device gives false and the entries are enabled even if the list is
            // empty.
            if (isDevicePlugin)
            {
                isChromaFlag = !deviceInstance.IsChromaEnabled;
            }
            // Any one Chroma-enabled device in the list is enough to enable the entries, so the
            // loop stops at the first match; a true from the line above can still be overridden
            // here.
            foreach (var dev in ApplicationSetting.GetApplicationSettingInstance().PlugedDevices)
            {
                deviceInstance = DeviceHelper.GetDeviceInstance(dev);
                if (deviceInstance.IsChromaEnabled)
                {
                    isChromaFlag = false;
                    break;
                }
            }
            // The value is written to both the category entry and the installed-plugin entry, so
            // the two always agree after this call.
            var GetChromaPlugin = objTabMenuVM.GetPluginTypeList.Where(u => u.Type == Common.Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
            if (GetChromaPlugin != null)
                GetChromaPlugin.IsDisabled = isChromaFlag;

            var GetInstalledPlugins = objTabMenuVM.GetAllPlugins.Where(u => u.PluginCode == Common.Constants.IXTELIN_CHROMA_MODULE).FirstOrDefault();
            if (GetInstalledPlugins != null)
                GetInstalledPlugins.IsDisabled = isChromaFlag;
        }

        /// <summary>
        /// Prepares the tutorial pointer for the Profiles tab by hooking a layout handler on its
        /// container, or hides the pointer when the tab is missing or disabled.
        /// </summary>
        private void UpdateAnimationForPROFILES(TabControl mainTab)
        {
            // Type is compared upper-cased, so "Profiles" and "PROFILES" both match.
            var checkProfileListCount = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault();
            if (checkProfileListCount != null)
            {
                var getListAsDisable = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault();
                if (getListAsDisable != null)
                {
                    // A disabled Profiles tab hides its pointer and returns without setting
                    // updateProfileAnimation.
                    if (getListAsDisable.IsDisabled == true)
                    {
                        animationPointerProfiles.Visibility = Visibility.Collapsed;
                        return;
                    }
                }

                // The tab's index in GetPluginTypeList is used as the item index in MainTab, which
                // holds only while MainTab's items follow that list's order.
                int index = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault());
                // ContainerFromIndex returns null when the tab's container has not been generated
                // yet, and then no handler is attached.
                var targetElement = mainTab.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
                if (targetElement != null)
                {
                    // Removing before adding keeps at most one TargetElement_LayoutUpdated
                    // subscription per container, however often this runs.
                    targetElement.LayoutUpdated -= TargetElement_LayoutUpdated;
                    targetElement.LayoutUpdated += TargetElement_LayoutUpdated;
                }
                // Set whenever the Profiles entry exists and is enabled, even if no container was
                // found to hook.
                updateProfileAnimation = true;
            }
            else
            {
                animationPointerProfiles.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Repeats one pattern for nine type names. A present tab gets DeviceType_LayoutUpdated
        /// hooked on its container and sets updateDeviceTypeAnimation, and an absent one collapses
        /// its pointer. The flag is never cleared here, so one present type leaves it true.
        /// </summary>
        private void UpdateAnimation(TabControl mainTab)
        {
            // No IsDisabled check is made here, unlike the Profiles variant, so disabled device
            // tabs are still hooked.
            var checkListCount1 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault();
            if (checkListCount1 != null)
            {
                int index1 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault());
                var targetElement1 = mainTab.ItemContainerGenerator.ContainerFromIndex(index1) as FrameworkElement;
                if (targetElement1 != null)
                {
                    // All nine device tabs share the same handler; the remove-then-add pair keeps
                    // it attached once per container.
                    targetElement1.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement1.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerMouse.Visibility = Visibility.Collapsed;
            }
            var checkListCount2 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYBOARD").FirstOrDefault();
            if (checkListCount2 != null)
            {
                int index2 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYBOARD").FirstOrDefault());
                var targetElement2 = mainTab.ItemContainerGenerator.ContainerFromIndex(index2) as FrameworkElement;
                if (targetElement2 != null)
                {
                    targetElement2.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement2.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerKeyboard.Visibility = Visibility.Collapsed;
            }

            var checkListCount3 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "AUDIO").FirstOrDefault();
            if (checkListCount3 != null)
            {
                int index3 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "AUDIO").FirstOrDefault());
                var targetElement3 = mainTab.ItemContainerGenerator.ContainerFromIndex(index3) as FrameworkElement;
                if (targetElement3 != null)
                {
                    targetElement3.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement3.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerHeadset.Visibility = Visibility.Collapsed;
            }

            var checkListCount4 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYPAD").FirstOrDefault();
            if (checkListCount4 != null)
            {
                int index4 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYPAD").FirstOrDefault());
                var targetElement4 = mainTab.ItemContainerGenerator.ContainerFromIndex(index4) as FrameworkElement;
                if (targetElement4 != null)
                {
                    targetElement4.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement4.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerKeypad.Visibility = Visibility.Collapsed;
            }
            // MOUSEMAT and MOUSE+MAT share animationPointerMousemat.
            var checkListCount5 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSEMAT").FirstOrDefault();
            if (checkListCount5 != null)
            {
                int index5 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSEMAT").FirstOrDefault());
                var targetElement5 = mainTab.ItemContainerGenerator.ContainerFromIndex(index5) as FrameworkElement;
                if (targetElement5 != null)
                {
                    targetElement5.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement5.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerMousemat.Visibility = Visibility.Collapsed;
            }
            var checkListCount6 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE+MAT").FirstOrDefault();
            if (checkListCount6 != null)
            {
                int index6 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE+MAT").FirstOrDefault());
                var targetElement6 = mainTab.ItemContainerGenerator.ContainerFromIndex(index6) as FrameworkElement;
                if (targetElement6 != null)
                {
                    targetElement6.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement6.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                // If MOUSEMAT exists but MOUSE+MAT does not, this line hides the pointer that the
                // MOUSEMAT block just prepared for.
                animationPointerMousemat.Visibility = Visibility.Collapsed;
            }

            // Matched against the upper-cased Type, so the entry's Type must read "Chroma HDK" in
            // any letter case, space included.
            var checkListCount7 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "CHROMA HDK").FirstOrDefault();
            if (checkListCount7 != null)
            {
                int index7 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "CHROMA HDK").FirstOrDefault());
                var targetElement7 = mainTab.ItemContainerGenerator.ContainerFromIndex(index7) as FrameworkElement;
                if (targetElement7 != null)
                {
                    targetElement7.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement7.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerChromaBox.Visibility = Visibility.Collapsed;
            }
            // A missing SYSTEM entry hides animationPointerCases.
            var checkListCount8 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "SYSTEM").FirstOrDefault();
            if (checkListCount8 != null)
            {
                int index8 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "SYSTEM").FirstOrDefault());
                var targetElement8 = mainTab.ItemContainerGenerator.ContainerFromIndex(index8) as FrameworkElement;
                if (targetElement8 != null)
                {
                    targetElement8.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement8.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                animationPointerCases.Visibility = Visibility.Collapsed;
            }

            var checkListCount9 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "ACCESSORY").FirstOrDefault();
            if (checkListCount9 != null)
            {
                int index9 = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "ACCESSORY").FirstOrDefault());
                var targetElement9 = mainTab.ItemContainerGenerator.ContainerFromIndex(index9) as FrameworkElement;
                if (targetElement9 != null)
                {
                    targetElement9.LayoutUpdated -= DeviceType_LayoutUpdated;
                    targetElement9.LayoutUpdated += DeviceType_LayoutUpdated;
                }
                updateDeviceTypeAnimation = true;
            }
            else
            {
                // Collapsing is the only change for a missing type; pointers for types that are
                // present are not made visible here.
                animationPointerAccessory.Visibility = Visibility.Collapsed;
            }
        }
    }
}
