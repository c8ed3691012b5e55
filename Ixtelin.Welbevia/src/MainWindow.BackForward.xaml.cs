/*
 * Implements back and forward navigation through a recorded history of visited views, and loads
 * the profiles view. Each arrow handler finds the history entry flagged IsCurrent and takes the
 * entry next to it. It resolves a PluginModel for that entry from objTabMenuVM, then dispatches on
 * the entry's DeviceName to a module-specific loader or, for device pages, to the basic- or
 * advanced-mode loader. Both of those loaders replace pluginContent.Content with the plugin's UI
 * and push navigation state onto it through SetPluginSelectedTab. The handlers pass 0 for back and
 * 1 for forward, and ProfilesPlugin passes -1.
 */
using Contract.Central;
using Contract.Common;
using Microsoft.Win32;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.SettingsViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtelin.Welbevia.SettingWindow;
using Ixtelin.Welbevia.DynamicTabMenuControl;

namespace Ixtelin.Welbevia
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Moves to the history entry just before the one flagged IsCurrent. Example: with three
        /// entries and the current one at index 2, entry 1 is loaded. If the current one is at 0,
        /// or no entry is flagged (FindIndex gives -1, so the index is -2), nothing is loaded.
        /// </summary>
        private void ctlBFArrowBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The macro panel is hidden first and made visible again only by the macro branch
                // below, so leaving the macro module always hides it.
                MACROSMAIN.Visibility = System.Windows.Visibility.Collapsed;
                int currentIndex = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
                // Shortcuts are dropped before the target is known, and only the macro branch
                // registers them again, so they stay active only while the macro view is shown.
                global::Welbevia.Macros.Common.Utilities.EventDelegates.UnregisterShortcut();
                if (currentIndex - 1 >= 0)
                {
                    // Tab animations are switched off on every tab before the target view loads.
                    objTabMenuVM.GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);
                    UserNavigationModel obModel = objUserNavigationHistory.UserNavigation[currentIndex - 1];
                    if (obModel != null)
                    {
                        // Resolves the PluginModel the target entry refers to; the Chroma,
                        // basic-mode and advanced-mode loaders below receive it.
                        PluginModel CurrentPlugin = null;
                        if (obModel.DeviceName == "MacroConnectedDevices")
                        {
                            CurrentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.Name.Equals("MacroConnectedDevices")).FirstOrDefault();
                        }
                        else if (obModel.DeviceName == "MacroCustomizeDevice")
                        {
                            CurrentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.Name.Equals("MacroCustomizeDevice")).FirstOrDefault();
                        }
                        else
                        {
                            // Entries without device info are matched by comparing each plugin's
                            // PluginCode with the stored DeviceName; the first match wins.
                            if (obModel.DeviceInfo == null)
                            {
                                foreach (var plugin in objTabMenuVM.GetAllPlugins)
                                {
                                    if (plugin.PluginCode != null && plugin.PluginCode == obModel.DeviceName)
                                    {
                                        CurrentPlugin = plugin;
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                // When nothing matches, an empty PluginModel is used, so the later
                                // code gets an object rather than null.
                                if (CurrentPlugin == null)
                                {
                                    CurrentPlugin = new PluginModel();
                                }
                            }
                            else
                            {
                                // Entries with device info are matched on both product and edition
                                // IDs, and the result is null if no plugin has that pair.
                                CurrentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.ProductID.Equals(obModel.DeviceInfo.Product_ID) && p.EditionID.Equals(obModel.DeviceInfo.Edition_ID)).FirstOrDefault();
                            }
                        }
                        // Dispatch on DeviceName: fixed module names get dedicated loaders, and
                        // any other name is a device page routed by the basic-mode setting.
                        if (obModel.DeviceName == "SYNAPSE")
                        {
                            // The trailing 0 marks a back move; the forward handler passes 1 in
                            // the same position.
                            LoadSynapsePlugin(obModel.SubMenuItemIndex, false, 0);

                            HighLightSpecificMainTabMenu(obModel);
                            objPlugin = null;
                        }
                        else if (obModel.DeviceName == "SETTING")
                        {
                            LoadSettingPlugin();
                            // Direction 0 tells the history update that this was a back move.
                            UpdateUserHistoryForSetting(0);
                            UpdatePluginList();
                            objPlugin = null;
                        }
                        else if (obModel.DeviceName == "PROFILES")
                        {
                            // Profiles loads only if a tab of one of the listed device types holds
                            // at least one device; otherwise this branch does nothing and the
                            // current view stays.
                            bool isstatus = objTabMenuVM.GetPluginTypeList.ToList().Where(x => x.Type == "MOUSE" || x.Type == "KEYBOARD" || x.Type == "CHROMA HDK" || x.Type == "AUDIO" || x.Type == "SYSTEM" || x.Type == "MOUSE+MAT").ToList().Any(t => t.DeviceCollection.Count != 0);
                            if (isstatus)
                            {
                                LoadProfilesPlugin(obModel.SelectedGrid, obModel.SubMenuItemIndex, 0);
                                UpdatePluginList();
                                objPlugin = null;
                            }
                        }
                        else if (obModel.DeviceName == Constants.IXTELIN_MACRO_MODULE)
                        {
                            MACROSMAIN.Visibility = System.Windows.Visibility.Visible;
                            // isBackOrForward is raised before the load call, so it is already set
                            // while LoadMacroPlugin runs.
                            isBackOrForward = true;
                            LoadMacroPlugin();
                            UpdateUserHistoryForMacro(0);
                            UpdatePluginList();
                            objPlugin = null;
                            global::Welbevia.Macros.Common.Utilities.EventDelegates.RegisterShortcut();
                            // Every tab is deselected first so that only the macro tab ends up
                            // marked.
                            foreach (PluginTypeModel item in objTabMenuVM.GetPluginTypeList)
                            {
                                item.IsSelected = false;
                            }
                            var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(Constants.IXTELIN_MACRO_MODULE));
                            if (plugin.FirstOrDefault() != null)
                            {
                                plugin.FirstOrDefault().IsSelected = true;
                            }
                        }
                        else if (obModel.DeviceName == "HUE")
                        {
                            isBackOrForward = true;
                            // Unlike the other device branches, the Hue loader receives the view
                            // model's current plugin rather than the PluginModel resolved above.
                            LoadHuePlugin(obModel, objTabMenuVM.CurentPlugin, 0);
                            UpdatePluginList();
                            objPlugin = null;

                            foreach (PluginTypeModel item in objTabMenuVM.GetPluginTypeList)
                            {
                                item.IsSelected = false;
                            }
                            var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals("HUE"));
                            if (plugin.FirstOrDefault() != null)
                            {
                                plugin.FirstOrDefault().IsSelected = true;
                            }
                        }
                        else if (obModel.DeviceName == Constants.IXTELIN_CHROMA_MODULE)
                        {
                            // Uses the same device-presence check as Profiles: Chroma loads only
                            // if one of the listed device types has a device.
                            bool isstatus = objTabMenuVM.GetPluginTypeList.ToList().Where(x => x.Type == "MOUSE" || x.Type == "KEYBOARD" || x.Type == "CHROMA HDK" || x.Type == "AUDIO" || x.Type == "SYSTEM" || x.Type == "MOUSE+MAT").ToList().Any(t => t.DeviceCollection.Count != 0);
                            if (isstatus)
                            {
                                isBackOrForward = true;
                                LoadChromaPlugin(obModel, CurrentPlugin, 0);
                                UpdatePluginList();
                                objPlugin = null;

                                // All tab selections are cleared so that only the Chroma tab is
                                // marked.
                                foreach (PluginTypeModel item in objTabMenuVM.GetPluginTypeList)
                                {
                                    item.IsSelected = false;
                                }
                                var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(Constants.IXTELIN_CHROMA_MODULE));
                                if (plugin.FirstOrDefault() != null)
                                {
                                    plugin.FirstOrDefault().IsSelected = true;
                                }
                            }
                        }
                        else if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                        {
                            LoadPlugin_BasicMode(obModel, CurrentPlugin, 0);
                        }
                        else
                        {
                            LoadPlugin_AdvanceMode(obModel, CurrentPlugin, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during navigation is logged and swallowed, so the window keeps
                // whatever content it had at that moment.
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }


        /// <summary>
        /// Pushes navigation state onto the hosted content: both mouse flags are cleared, the
        /// direction is stored, and SelectedTab is taken from the history entry. If the content
        /// does not implement CommonNavigationalPropertiesInterface, the cast throws and the
        /// failure is only logged.
        /// </summary>
        private void SetPluginSelectedTab(string ContentType, UserNavigationModel obModel, int IsBackForward)
        {
            try
            {
                ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsMouseDown = false;
                ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsMouseUp = false;
                ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsBackForward = IsBackForward;
                ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = obModel.SubMenuItemIndex;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }

        }

        /// <summary>
        /// Moves to the history entry just after the one flagged IsCurrent. Example: with three
        /// entries and the current one at 0, entry 1 is loaded; at index 2 the bound check fails
        /// and nothing happens. If no entry is flagged, FindIndex gives -1, so entry 0 is loaded
        /// when the list is not empty.
        /// </summary>
        private void ctlBFArrowForward_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MACROSMAIN.Visibility = System.Windows.Visibility.Collapsed;
                int currentIndex = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
                global::Welbevia.Macros.Common.Utilities.EventDelegates.UnregisterShortcut();
                if ((currentIndex + 1 <= (objUserNavigationHistory.UserNavigation.Count - 1)) && (currentIndex + 1 >= 0))
                {
                    objTabMenuVM.GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);
                    UserNavigationModel obModel = objUserNavigationHistory.UserNavigation[currentIndex + 1];

                    PluginModel CurrentPlugin = null;
                    // The customise-device page is rebuilt directly from the host plugin,
                    // bypassing the shared plugin resolution and dispatch.
                    if (obModel.DeviceName == "MacroCustomizeDevice")
                    {
                        PluginBase configuratorPlugin = null;
                        IRzConfiguratorPlugin objPlugin = RzHost.GetPlugin("MacroCustomizeDevice");

                        if (objPlugin != null)
                        {
                            configuratorPlugin = (PluginBase)objPlugin;
                        }
                        // The Tag holds MacroGuid twice, joined by a pipe.
                        configuratorPlugin.GetUiContent().Tag = MacroGuid + "|" + MacroGuid;
                        // The data context comes from the application setting singleton, so the
                        // page shows the customise-view state stored there.
                        objPlugin.GetUiContent().DataContext = ApplicationSetting.GetApplicationSettingInstance().MacroCustomizeViewDataContext;
                        pluginContent.Content = objPlugin.GetUiContent();

                        ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = obModel.SubMenuItemIndex;
                        // Returning here skips UpdatePluginList and tab highlighting for this
                        // page.
                        return;
                    }
                    else if (obModel.DeviceName == "MacroConnectedDevices")
                    {
                        CurrentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.Name.Equals("MacroConnectedDevices")).FirstOrDefault();
                    }
                    else
                    {
                        // Resolution matches the back handler: a PluginCode lookup with an empty
                        // fallback when there is no device info, and product plus edition IDs
                        // otherwise.
                        if (obModel.DeviceInfo == null)
                        {
                            foreach (var plugin in objTabMenuVM.GetAllPlugins)
                            {
                                if (plugin.PluginCode != null && plugin.PluginCode == obModel.DeviceName)
                                {
                                    CurrentPlugin = plugin;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            if (CurrentPlugin == null)
                            {
                                CurrentPlugin = new PluginModel();
                            }
                        }
                        else
                        {
                            CurrentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.ProductID.Equals(obModel.DeviceInfo.Product_ID) && p.EditionID.Equals(obModel.DeviceInfo.Edition_ID)).FirstOrDefault();
                        }
                    }

                    if (obModel.DeviceName == "SYNAPSE")
                    {
                        // Passes 1 to mark a forward move.
                        LoadSynapsePlugin(obModel.SubMenuItemIndex, false, 1);
                        HighLightSpecificMainTabMenu(obModel);
                        objPlugin = null;
                    }
                    else if (obModel.DeviceName == "SETTING")
                    {
                        LoadSettingPlugin();
                        // Direction 1 records a forward move in the history update.
                        UpdateUserHistoryForSetting(1);
                        UpdatePluginList();
                        objPlugin = null;
                    }
                    else if (obModel.DeviceName == "PROFILES")
                    {
                        // Same device-presence guard as the back handler; if no listed device type
                        // has a device, forward navigation to Profiles does nothing.
                        bool isstatus = objTabMenuVM.GetPluginTypeList.ToList().Where(x => x.Type == "MOUSE" || x.Type == "KEYBOARD" || x.Type == "CHROMA HDK" || x.Type == "AUDIO" || x.Type == "SYSTEM" || x.Type == "MOUSE+MAT").ToList().Any(t => t.DeviceCollection.Count != 0);
                        if (isstatus)
                        {
                            LoadProfilesPlugin(obModel.SelectedGrid, obModel.SubMenuItemIndex, 1);
                            UpdatePluginList();
                            objPlugin = null;
                        }
                    }
                    else if (obModel.DeviceName == Constants.IXTELIN_MACRO_MODULE)
                    {
                        MACROSMAIN.Visibility = System.Windows.Visibility.Visible;
                        isBackOrForward = true;
                        LoadMacroPlugin();
                        UpdateUserHistoryForMacro(1);
                        UpdatePluginList();
                        objPlugin = null;
                        global::Welbevia.Macros.Common.Utilities.EventDelegates.RegisterShortcut();
                        // Here the macro tab is marked without first clearing the other tabs,
                        // unlike the back handler.
                        var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(Constants.IXTELIN_MACRO_MODULE));
                        if (plugin.FirstOrDefault() != null)
                        {
                            plugin.FirstOrDefault().IsSelected = true;
                        }
                    }
                    else if (obModel.DeviceName == "HUE")
                    {
                        isBackOrForward = true;
                        // As in the back handler, the Hue loader gets the view model's current
                        // plugin, not the one resolved above.
                        LoadHuePlugin(obModel, objTabMenuVM.CurentPlugin, 1);
                        UpdatePluginList();
                        objPlugin = null;

                        foreach (PluginTypeModel item in objTabMenuVM.GetPluginTypeList)
                        {
                            item.IsSelected = false;
                        }
                        var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals("HUE"));
                        if (plugin.FirstOrDefault() != null)
                        {
                            plugin.FirstOrDefault().IsSelected = true;
                        }
                    }
                    else if (obModel.DeviceName == Constants.IXTELIN_CHROMA_MODULE)
                    {
                        bool isstatus = objTabMenuVM.GetPluginTypeList.ToList().Where(x => x.Type == "MOUSE" || x.Type == "KEYBOARD" || x.Type == "CHROMA HDK" || x.Type == "AUDIO" || x.Type == "SYSTEM" || x.Type == "MOUSE+MAT").ToList().Any(t => t.DeviceCollection.Count != 0);
                        if (isstatus)
                        {
                            isBackOrForward = true;
                            LoadChromaPlugin(obModel, CurrentPlugin, 1);
                            UpdatePluginList();
                            objPlugin = null;

                            // Unlike the back handler, other selections are not cleared before
                            // the Chroma tab is marked.
                            var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(Constants.IXTELIN_CHROMA_MODULE));
                            if (plugin.FirstOrDefault() != null)
                            {
                                plugin.FirstOrDefault().IsSelected = true;
                            }
                        }
                    }
                    else if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                    {
                        // Forward moves pass 1 to the mode-specific loaders, which pass it on to
                        // SetPluginSelectedTab.
                        LoadPlugin_BasicMode(obModel, CurrentPlugin, 1);
                    }
                    else
                    {
                        LoadPlugin_AdvanceMode(obModel, CurrentPlugin, 1);
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds a device page in basic mode. The tab whose Type equals the entry's MenuItem
        /// names the plugin to fetch from the host. The view is replaced only when that tab differs
        /// from the MenuItem of the entry still flagged IsCurrent; otherwise the existing content
        /// just receives the tab index.
        /// </summary>
        private void LoadPlugin_BasicMode(UserNavigationModel obModel, PluginModel CurrentPlugin, int IsBackForward)
        {
            var modelTABBASIC = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals(obModel.MenuItem));
            UserNavigationModel obUserCurrentModel;
            // The entry still flagged IsCurrent is read here, so the comparison is made against
            // the view being left.
            obUserCurrentModel = objUserNavigationHistory.UserNavigation[objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true))];

            if (obUserCurrentModel.MenuItem != modelTABBASIC.FirstOrDefault().Type.ToString())
            {
                bottomProductCover.Visibility = System.Windows.Visibility.Visible;
                // This local shadows the objPlugin field and is stored in this.objPlugin only when
                // the host returns a plugin.
                IRzConfiguratorPlugin objPlugin = RzHost.GetPlugin(modelTABBASIC.FirstOrDefault().Type.ToString());
                if (objPlugin != null)
                {
                    ((PluginBase)objPlugin).GetSetPluginModel = CurrentPlugin;
                    pluginContent.Content = objPlugin.GetUiContent();
                    ((UserControl)pluginContent.Content).Loaded += PluginContent_Loaded;
                    this.objPlugin = objPlugin;
                }

                MainTabMenu.HideProductSelector();
                // The content type name passed along is read from whatever content is hosted after
                // the swap.
                Type PluginType = pluginContent.Content.GetType();
                SetPluginSelectedTab(PluginType.FullName.ToString(), obModel, IsBackForward);
                // The entry's MenuItem is overwritten with the plugin's UIType, so the history
                // entry and the tab highlight follow the plugin's own UI type rather than the tab
                // the entry was recorded under.
                if (!obModel.MenuItem.Equals(CurrentPlugin.UIType))
                {
                    obModel.MenuItem = CurrentPlugin.UIType;
                }
                HighLightSpecificMainTabMenu(obModel);
                // The product label is read from the application-wide CurrentDevice, not from the
                // PluginModel passed in.
                txtProductName.Text = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;


            }
            else
            {
                // Same view: only the tab selection and direction are applied to the existing
                // content.
                Type PluginType = pluginContent.Content.GetType();
                SetPluginSelectedTab(PluginType.FullName.ToString(), obModel, IsBackForward);
            }
        }

        /// <summary>
        /// Rebuilds a device page in advanced mode, comparing by device name. The view is rebuilt
        /// only when the resolved plugin's Name differs from the application-wide
        /// CurrentDevice.Name; otherwise only the tab selection and direction are pushed.
        /// </summary>
        private void LoadPlugin_AdvanceMode(UserNavigationModel obModel, PluginModel CurrentPlugin, int IsBackForward)
        {
            if (CurrentPlugin.Name != ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name)
            {
                // The current plugin is updated first, before the host lookup by Name and before
                // txtProductName reads CurrentDevice.
                UpdateCurrentPulgin(CurrentPlugin);
                bottomProductCover.Visibility = System.Windows.Visibility.Visible;
                IRzConfiguratorPlugin objPlugin = RzHost.GetPlugin(CurrentPlugin.Name);
                if (objPlugin != null)
                {
                    ((PluginBase)objPlugin).GetSetPluginModel = CurrentPlugin;
                    pluginContent.Content = objPlugin.GetUiContent();
                    ((UserControl)pluginContent.Content).Loaded += PluginContent_Loaded;
                    this.objPlugin = objPlugin;
                }
                MainTabMenu.HideProductSelector();
                Type PluginType = pluginContent.Content.GetType();
                SetPluginSelectedTab(PluginType.FullName.ToString(), obModel, IsBackForward);
                if (!obModel.MenuItem.Equals(CurrentPlugin.UIType))
                {
                    obModel.MenuItem = CurrentPlugin.UIType;
                }
                HighLightSpecificMainTabMenu(obModel);
                txtProductName.Text = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;

            }
            else
            {
                Type PluginType = pluginContent.Content.GetType();
                SetPluginSelectedTab(PluginType.FullName.ToString(), obModel, IsBackForward);
            }
        }

        /// <summary>
        /// Opens the profiles view at an optional tab. If Profiles is already current and the
        /// hosted content is not the settings window, a positive tab only switches tabs on the
        /// existing content, while 0 or less reloads at tab 0. From the settings window it reloads
        /// at tab 0, and from any other plugin, or none, at the requested tab. Every reload passes
        /// an empty grid and -1 as direction.
        /// </summary>
        private void ProfilesPlugin(int SelectedTab = 0)
        {
            try
            {
                if (objTabMenuVM.CurentPlugin != null)
                {
                    if (objTabMenuVM.CurentPlugin.UIType.Equals("PROFILES"))
                    {
                        // The content type is checked by class name, and settings-window content
                        // is always replaced rather than cast.
                        if (!pluginContent.Content.GetType().Name.Equals("SettingsWindow"))
                        {
                            if (SelectedTab > 0)

                                ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = SelectedTab;
                            else
                            {
                                LoadProfilesPlugin("", 0, -1);
                            }
                        }
                        else
                        {
                            LoadProfilesPlugin("", 0, -1);
                        }
                    }
                    else
                    {
                        LoadProfilesPlugin("", SelectedTab, -1);
                    }

                }
                else
                {
                    LoadProfilesPlugin("", SelectedTab, -1);
                }

            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Replaces the hosted content with the PROFILES plugin and pushes the grid, tab and
        /// direction onto it. The content must be assigned before the three casts at the end,
        /// because they act on pluginContent.Content.
        /// </summary>
        private void LoadProfilesPlugin(string selectedGrid, int SelectedTab, int IsBackForward)
        {
            bottomProductCover.Visibility = System.Windows.Visibility.Collapsed;
            // The profiles plugin becomes the current plugin before the host is touched.
            UpdateCurrentPulgin(GetProfilesPlugin());
            RzLogger.FunctionExecutionTimeLog(" PROFILES Load Request");
            apppath = UtilityFunctions.GetBaseDirectoryPath();
            // Every profiles load initialises the host again from the application base directory
            // before the lookup.
            RzHost.Initialize(apppath);
            IRzConfiguratorPlugin obPlugin = RzHost.GetPlugin("PROFILES");

            if (obPlugin != null)
            {
                ((PluginBase)obPlugin).GetSetPluginModel = GetSynapsePlugin();
                pluginContent.Content = obPlugin.GetUiContent();
                RzLogger.FunctionExecutionTimeLog(" PROFILES Loaded");
            }
            // Clearing the objPlugin field leaves no device plugin recorded while Profiles is
            // shown.
            objPlugin = null;
            // The view binds to the shared tab-menu view model, replacing any data context the
            // plugin UI had.
            obPlugin.GetUiContent().DataContext = objTabMenuVM;
            // All tab selections are cleared so that only the Profiles tab ends up selected.
            foreach (var item in objTabMenuVM.GetPluginTypeList)
            {
                item.IsSelected = false;
            }
            var plugin = objTabMenuVM.GetPluginTypeList.Where(p => p.Type.Equals("PROFILES"));
            if (plugin.FirstOrDefault() != null)
            {
                plugin.FirstOrDefault().IsSelected = true;
            }
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).IsBackForward = IsBackForward;
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = SelectedTab;
            ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedGrid = selectedGrid;
            // The product selector is hidden last, after the view and its navigation state are in
            // place.
            MainTabMenu.HideProductSelector();
        }
    }
}
