using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Contract.Common;
using Ixtelin.Updater;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// The handlers the constructor (MainWindow.xaml.cs) wires: window load and first-run tutorial,
    /// the device, history, settings, macro, module and account events, and the tray's request to
    /// open a device.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Window

        /// <summary>
        /// Once the window is up: the maximize and restore buttons follow the restored state, the
        /// back and forward arrows follow the history, and the tutorial opens until the user has
        /// dismissed it once (Skip, Done or the link set DashboardTutorialDismiss to "1").
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                btnMax.Visibility = isMaximized ? Visibility.Collapsed : Visibility.Visible;
                btnRestore.Visibility = isMaximized ? Visibility.Visible : Visibility.Collapsed;
                EnableDisableBackForthHistory();

                if (ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss != "1")
                {
                    ShowTutorial();
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the tutorial on its first page (the same page btnBack_Click returns to). The window
        /// cannot be resized meanwhile; the finish handlers allow it again.
        /// </summary>
        private void ShowTutorial()
        {
            CollapseAllAnimations();
            tutorialContainer.Visibility = Visibility.Visible;
            win.ResizeMode = ResizeMode.NoResize;

            firstPage.Visibility = Visibility.Visible;
            firstInfoPanel.Visibility = Visibility.Visible;
            imagesEllipseGrid.Visibility = Visibility.Collapsed;
            ellipsePanel.Visibility = Visibility.Collapsed;
            secInfoPanel.Visibility = Visibility.Collapsed;
            thirdInfoPanel.Visibility = Visibility.Collapsed;
            fourthInfoPanel.Visibility = Visibility.Collapsed;

            btnSkip.Visibility = Visibility.Visible;
            btnBack.Visibility = Visibility.Collapsed;
            btnNext.Visibility = Visibility.Visible;
            btnDone.Visibility = Visibility.Collapsed;
            skiptxtBlock.Visibility = Visibility.Hidden;

            firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
            secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
            thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
            fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
        }

        /// <summary>
        /// Application settings changed (on any thread): the title shows the current device again.
        /// </summary>
        private void MainWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.InvokeAsync(() =>
            {
                txtProductName.Text = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice?.Name?.ToUpper();
            });
        }

        /// <summary>
        /// A page recorded a step in the navigation history (TraceAndUpdateUserNavigationHistory sets
        /// IsHistoryUpdate): the back and forward arrows follow it.
        /// </summary>
        private void ObjUserNavigationHistory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsHistoryUpdate" && objUserNavigationHistory.IsHistoryUpdate)
            {
                Dispatcher.InvokeAsync(EnableDisableBackForthHistory);
            }
        }

        /// <summary>
        /// Stores the chosen language (an account manager language name such as "French" or
        /// "Chinese_Simplified") as the current culture and its index, in the order of
        /// UtilityFunctions.Languages, and saves the settings. An unknown name gives English.
        /// </summary>
        private void SetLanguage(string language)
        {
            string[] cultures = { "en-US", "de-DE", "es-ES", "fr-FR", "ja-JP", "ko-KR", "pt-BR", "ru-RU", "zh-CHS", "zh-CHT" };
            int index = 0;
            Ixtelin.AccountManager.UILanguage accountLanguage;
            UtilityFunctions.Languages uiLanguage;
            if (Enum.TryParse(language, out accountLanguage) && Enum.IsDefined(typeof(Ixtelin.AccountManager.UILanguage), accountLanguage))
            {
                index = (int)accountLanguage;
            }
            else if (Enum.TryParse(language, out uiLanguage) && Enum.IsDefined(typeof(UtilityFunctions.Languages), uiLanguage))
            {
                index = (int)uiLanguage;
            }
            ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex = index;
            ApplicationSetting.GetApplicationSettingInstance().CurrentCulture = cultures[index];
            UtilityFunctions.UpdateSetting();
        }

        #endregion

        #region Devices

        /// <summary>
        /// A device finished loading in the service: its tiles become selectable (a new tile starts
        /// with IsDeviceLoaded false), a device the window had not seen while loading gets its tab
        /// first, and the mouse mat with a power switch (product 104) shows its switch state.
        /// </summary>
        private void OnDevicePluginLoaded(ClientDevice device)
        {
            Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    RzLogger.FunctionExecutionTimeLog("OnDevicePluginLoaded Start");
                    if (!ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.Any(d => d.Handle == device.Handle))
                    {
                        ShowDevicePlugIn(device);
                    }
                    foreach (PluginModel plugin in objTabMenuVM.GetPluginTypeList.Concat(objPluginTypeCollection)
                                                                .SelectMany(t => t.DeviceCollection)
                                                                .Concat(objTabMenuVM.GetAllPlugins)
                                                                .Where(p => p.ProductID == device.Product_ID && p.EditionID == device.Edition_ID)
                                                                .ToList())
                    {
                        plugin.IsDeviceLoaded = true;
                    }
                    HandledMiaMat(device);
                    UpdateDashBoardScreen();
                    RzLogger.FunctionExecutionTimeLog("OnDevicePluginLoaded End");
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
                }
            });
        }

        /// <summary>
        /// The dashboard (SYNAPSE page) lists the devices of the tab menu; when it is the page shown,
        /// it is bound again so that it reads the changed device list.
        /// </summary>
        private void UpdateDashBoardScreen()
        {
            if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.UIType == "SYNAPSE" && pluginContent.Content is FrameworkElement dashboard)
            {
                dashboard.DataContext = null;
                dashboard.DataContext = objTabMenuVM;
            }
        }

        /// <summary>
        /// The tray asked for a device's page: the window comes up as for the SHOW pipe command and
        /// the device's tile becomes the current plugin, which ObjTabMenuVM_PropertyChanged loads.
        /// </summary>
        private void ShowPlugin(Device device)
        {
            try
            {
                Show();
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }
                Activate();
                if (device == null)
                {
                    return;
                }
                PluginModel plugin = objTabMenuVM.GetAllPlugins.FirstOrDefault(p => p.ProductID == device.Product_ID && p.EditionID == device.Edition_ID && p.Handle == device.Handle)
                                     ?? objTabMenuVM.GetAllPlugins.FirstOrDefault(p => p.ProductID == device.Product_ID && p.EditionID == device.Edition_ID);
                if (plugin != null && !plugin.IsDisabled)
                {
                    objTabMenuVM.CurentPlugin = plugin;
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the device detection and device events hubs. Start blocks until a connection is
        /// open or has failed, so it runs on the background worker the constructor starts.
        /// </summary>
        private void OWroker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool detection = _deviceDetectionClient.Start();
            bool events = _deviceEventsClient.Start();
            e.Result = detection && events;
        }

        private void OWroker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                RzLogger.WriteLine("Error while starting the device clients" + e.Error);
            }
            isStart = e.Error == null && (bool)e.Result;
            RzLogger.WriteLine("Device clients started: " + isStart);
        }

        #endregion

        #region Modules

        /// <summary>
        /// A module is being uninstalled: its tile is disabled, and if its page is shown the
        /// dashboard replaces it so that the module's files are no longer in use.
        /// </summary>
        private void MainWindow_OnUninstallStart(string moduleName)
        {
            Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    string code = moduleName?.ToUpper();
                    foreach (PluginModel plugin in objTabMenuVM.GetAllPlugins.Where(p => p.PluginCode == code))
                    {
                        plugin.IsDisabled = true;
                    }
                    if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.PluginCode == code)
                    {
                        MACROSMAIN.Visibility = Visibility.Collapsed;
                        global::Welbevia.Macros.Common.Utilities.EventDelegates.UnregisterShortcut();
                        LoadSynapsePlugin(0, false, -1);
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
                }
            });
        }

        /// <summary>
        /// A module uninstall ended: when it succeeded the module leaves the installed list and its
        /// tile and tab go; when it failed the tile is enabled again.
        /// </summary>
        private void MainWindow_OnUninstallComplete(string moduleName, InstallResult result)
        {
            Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    string code = moduleName?.ToUpper();
                    if (result != InstallResult.Successful)
                    {
                        foreach (PluginModel plugin in objTabMenuVM.GetAllPlugins.Where(p => p.PluginCode == code))
                        {
                            plugin.IsDisabled = false;
                        }
                        return;
                    }
                    ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.RemoveAll(m => string.Equals(m.Name, moduleName, StringComparison.OrdinalIgnoreCase));
                    UtilityFunctions.RemoveWhere(objTabMenuVM.GetAllPlugins, p => p.PluginCode == code);
                    UtilityFunctions.RemoveWhere(objTabMenuVM.GetPluginTypeList, t => t.Type == code);
                    UtilityFunctions.RemoveWhere(objPluginTypeCollection, t => t.Type == code);
                    if (objTabMenuVM.CurentPlugin != null && objTabMenuVM.CurentPlugin.PluginCode == code)
                    {
                        LoadSynapsePlugin(0, false, -1);
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
                }
            });
        }

        #endregion

        #region Macros

        /// <summary>
        /// The macro page asks for the devices panel to bind a macro to device keys: the macro is
        /// kept (the panel reads MacroName and MacroID) and the connected-devices plugin is shown.
        /// </summary>
        private void EventDelegates_OnShowDevicePanelEvent(Guid macroGuid, string macroName)
        {
            Dispatcher.Invoke(() =>
            {
                try
                {
                    MacroGuid = macroGuid;
                    MacroName = macroName;
                    ApplicationSetting.GetApplicationSettingInstance().MacroID = macroGuid;
                    ApplicationSetting.GetApplicationSettingInstance().MacroName = macroName;

                    // The back and forward handlers find this page by its name among the tiles.
                    PluginModel devicesPanel = objTabMenuVM.GetAllPlugins.FirstOrDefault(p => p.Name == "MacroConnectedDevices");
                    if (devicesPanel == null)
                    {
                        devicesPanel = new PluginModel() { Name = "MacroConnectedDevices", PluginCode = "MacroConnectedDevices", Type = "MacroDeviceType", UIType = "MacroDeviceType", PluginCategory = "MODULES" };
                        objTabMenuVM.GetAllPlugins.Add(devicesPanel);
                    }

                    apppath = UtilityFunctions.GetBaseDirectoryPath();
                    RzHost.Initialize(apppath);
                    IRzConfiguratorPlugin plugin = RzHost.GetPlugin("MacroConnectedDevices");
                    if (plugin != null)
                    {
                        MACROSMAIN.Visibility = Visibility.Collapsed;
                        global::Welbevia.Macros.Common.Utilities.EventDelegates.UnregisterShortcut();
                        ((PluginBase)plugin).GetSetPluginModel = devicesPanel;
                        pluginContent.Content = plugin.GetUiContent();
                        ((CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = 0;
                        objPlugin = plugin;
                    }
                }
                catch (Exception ex)
                {
                    RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
                }
            });
        }

        /// <summary>
        /// The macro page has loaded: a page opened from the menu is recorded in the history; one
        /// opened by back or forward already moved the history (isBackOrForward).
        /// </summary>
        private void EventDelegates_OnMainViewLoaded()
        {
            Dispatcher.InvokeAsync(() =>
            {
                if (!isBackOrForward)
                {
                    UpdateUserHistoryForMacro(-1);
                }
                isBackOrForward = false;
            });
        }

        /// <summary>
        /// While a macro records, the title bar and the tab menu are covered (win_SizeChanged keeps
        /// the covers' size), so no navigation interrupts the recording.
        /// </summary>
        private void EventDelegates_OnMacroRecordingStarted()
        {
            Dispatcher.InvokeAsync(() =>
            {
                MainTabMenu.HideProductSelector();
                rectMaskSystemMenu.Width = ActualWidth;
                rectMaskSystemMenu.Height = gridSystemMenu.ActualHeight;
                rectMaskPluginMenu.Width = ActualWidth;
                rectMaskPluginMenu.Height = Math.Max(0, gridPluginMenu.ActualHeight - 3);
                rectMaskSystemMenu.Visibility = Visibility.Visible;
                rectMaskPluginMenu.Visibility = Visibility.Visible;
            });
        }

        private void EventDelegates_OnMacroRecordingStopped()
        {
            Dispatcher.InvokeAsync(() =>
            {
                rectMaskSystemMenu.Visibility = Visibility.Collapsed;
                rectMaskPluginMenu.Visibility = Visibility.Collapsed;
                EnableDisableBackForthHistory();
            });
        }

        #endregion

        #region Account

        private void BtnUserAvatar_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again whenever the button re-enters the tree; the picture is fetched
            // once here and again only when the account asks for it (ReloadProfilePic).
            btnUserAvatar.Loaded -= BtnUserAvatar_Loaded;
            Task.Run(() =>
            {
                LoadAvatar();
            });
        }

        /// <summary>
        /// Fetches the user's picture from the accounts hub (on the calling, non-UI thread) and shows
        /// it on the avatar button. Without a picture the button keeps its content.
        /// </summary>
        private void LoadAvatar()
        {
            try
            {
                byte[] avatar = _accounts?.GetUserAvatar().Result;
                if (avatar == null || avatar.Length == 0)
                {
                    return;
                }
                Dispatcher.Invoke(() =>
                {
                    btnUserAvatar.Content = new Image() { Source = ByteToImage(avatar), Stretch = Stretch.UniformToFill };
                });
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Error while loading the user avatar" + ex);
            }
        }

        #endregion
    }
}
