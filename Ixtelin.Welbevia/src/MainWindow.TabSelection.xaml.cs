/*
 * Reacts when the side tab menu's selected product or module changes, and loads the matching
 * plugin UI into pluginContent through RzHost. The same class also handles the window buttons, the
 * settings window and direct loaders for the macro, chroma, hue and settings plugins. These
 * members share several fields. objTabMenuVM holds the current selection and objPlugin holds the
 * loaded plugin that maximize and restore notify. isMaximized tracks the window state, and
 * isLoadSynapseFromSettings blocks the selection handler from re-entering. RzHost.Initialize is
 * always called with the base directory before a plugin is fetched from it.
 */
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Common;
using Welbevia.Macros.Plugins.IMacroPluginLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welbevia.Macros.Common.Utilities;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles every property change on the tab menu view model and dispatches on the selected
        /// plugin's UIType, ProductID and PluginCode. It either runs a dedicated loader, starts an
        /// external web address, or builds the plugin UI and places it in pluginContent.
        /// </summary>
        private void ObjTabMenuVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any exception is only logged (see the catch below), so a failure partway through
            // leaves the UI in whatever state the steps before it reached.
            try
            {
                // While isLoadSynapseFromSettings is set, one notification is absorbed by the else
                // branch, which clears the flag and only refreshes the product name. The flag is
                // raised around UpdateCurrentPulgin further down so that a change raised during
                // that call does not start a second load.
                if (!isLoadSynapseFromSettings)
                {
                    // While the tutorial overlay is visible, selection changes are ignored
                    // completely.
                    if (tutorialContainer.Visibility != Visibility.Visible)
                    {
                        // IsDevicesExist notifications never trigger a load. The handler only acts
                        // when a plugin is selected and its device is marked as loaded.
                        if (e.PropertyName != "IsDevicesExist" && (((TabMenuVM)sender).CurentPlugin != null && ((TabMenuVM)sender).CurentPlugin.IsDeviceLoaded))
                        {
                            RzLogger.UIPerformanceTimeLog("Device Selected");
                            // The macro host is hidden on every selection and is made visible
                            // again only in the macro module branch below.
                            MACROSMAIN.Visibility = Visibility.Collapsed;
                            //v2 Shortcut
                            EventDelegates.UnregisterShortcut();

                            // Start and End log entries bracket the whole selection handling, so
                            // the time between them in the log covers loading the plugin.
                            RzLogger.FunctionExecutionTimeLog(@"ObjTabMenuVM_PropertyChanged Start");

                            // RzHost is re-initialized from the base directory on each selection,
                            // before any GetPlugin or GetModulePlugin call in this method.
                            apppath = UtilityFunctions.GetBaseDirectoryPath();

                            RzHost.Initialize(apppath);

                            ((TabMenuVM)sender).GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);

                            if (((TabMenuVM)sender).CurentPlugin != null)
                            {
                                // SYNAPSE and PROFILES use their own loaders. objPlugin is cleared
                                // so that maximize and restore, which check objPlugin for null, do
                                // not notify a plugin that is no longer shown.
                                if (((TabMenuVM)sender).CurentPlugin.UIType == "SYNAPSE")
                                {
                                    SynapsePlugin();
                                    objPlugin = null;
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.UIType == "PROFILES")
                                {
                                    ProfilesPlugin();
                                    objPlugin = null;
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.ProductID == 3u)
                                {
                                    Process.Start("https://www.vendor.example/store");
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.ProductID == 1u)
                                {
                                    Process.Start("https://id.vendor.example/warranty");
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.ProductID == 5u)
                                {
                                    Process.Start("https://vault.vendor.example");
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.ProductID == 2u)
                                {
                                    Process.Start("http://www.vendor.example/welbevia/#welbevia-enabled");
                                }
                                else if (((TabMenuVM)sender).CurentPlugin.ProductID == 4u)
                                {
                                    Process.Start("http://short.vendor.example/feedback");
                                }
                                else
                                {
                                    // objDev is read here, before UpdateCurrentPulgin runs further
                                    // down. The later context capture therefore stores the device
                                    // object as it was when the selection arrived.
                                    DeviceInfo objDev = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
                                    // The feedback entry only opens the feedback view here.
                                    // Because its name differs from the device, it still reaches
                                    // the name check below, which skips the bottom cover for it.
                                    if (((TabMenuVM)sender).CurentPlugin.PluginCode == "BETA FEEDBACK")
                                    {
                                        _accounts.ShowFeedback();
                                    }
                                    else if (((TabMenuVM)sender).CurentPlugin.PluginCode == Constants.IXTELIN_MACRO_MODULE)
                                    {
                                        // For the macro module the macro host becomes visible and
                                        // every side entry is deselected. Only the entry whose
                                        // Type equals the macro module code is then selected; if
                                        // none matches, nothing stays selected.
                                        MACROSMAIN.Visibility = Visibility.Visible;
                                        foreach (var item in objTabMenuVM.GetPluginTypeList)
                                        {
                                            item.IsSelected = false;
                                        }
                                        var query = (from p in objTabMenuVM.GetPluginTypeList
                                                     where p.Type.Equals(Constants.IXTELIN_MACRO_MODULE)
                                                     select p);
                                        if (query.FirstOrDefault() != null)
                                        {
                                            query.FirstOrDefault().IsSelected = true;
                                        }
                                    }
                                    // Reselecting the device that is already current, compared by
                                    // Name, skips the whole reload.
                                    if (((TabMenuVM)sender).CurentPlugin.Name != ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name)
                                    {
                                        IEnumerable<PluginTypeModel> objPlugCollection = null;
                                        if (((TabMenuVM)sender).CurentPlugin.PluginCode != "BETA FEEDBACK" )
                                        {
                                            bottomProductCover.Visibility = Visibility.Visible;
                                        }
                                      
                                        // Selecting a product (any UIType other than MODULE)
                                        // clears the side menu selection and every product and
                                        // device selection in objPluginTypeCollection. It then
                                        // selects the group whose Type equals the UIType, looking
                                        // first in the tab menu list and then in
                                        // objPluginTypeCollection.
                                        if (((TabMenuVM)sender).CurentPlugin.UIType != "MODULE")
                                        {
                                            // deselect all product on side menu
                                            foreach (var item in ((TabMenuVM)sender).GetPluginTypeList)
                                            {
                                                item.IsSelected = false;
                                            }

                                            // turn off all the plugins if we selected other product
                                            foreach (var item in objPluginTypeCollection)
                                            {
                                                item.IsSelected = false;
                                                foreach (var plug in item.DeviceCollection)
                                                {
                                                    plug.IsSelected = false;
                                                }
                                            }

                                            // find the module
                                            objPlugCollection = from p in ((TabMenuVM)sender).GetPluginTypeList
                                                                where p.Type.Equals(((TabMenuVM)sender).CurentPlugin.UIType)
                                                                select p;
                                            if (objPlugCollection.Count() == 0)
                                            {
                                                objPlugCollection = from p in objPluginTypeCollection
                                                                    where p.Type.Equals(((TabMenuVM)sender).CurentPlugin.UIType)
                                                                    select p;
                                            }
                                            objPlugCollection.FirstOrDefault().IsSelected = true;
                                            //v2 Shortcut
                                            EventDelegates.UnregisterShortcut();
                                        }
                                        // The flag is set only for the duration of
                                        // UpdateCurrentPulgin, so any PropertyChanged that call
                                        // raises on this view model lands in the early else branch
                                        // instead of starting a second load.
                                        isLoadSynapseFromSettings = true;
                                        UpdateCurrentPulgin(objTabMenuVM.CurentPlugin);
                                        isLoadSynapseFromSettings = false;

                                        // The plugin is obtained in one of three ways. In basic
                                        // mode it is looked up by UIType. For the macro module it
                                        // is taken from GetModulePlugin and shown directly, with
                                        // obj left null. Otherwise it is looked up by PluginCode.
                                        PluginBase obj = null;
                                        if (ApplicationSetting.GetApplicationSettingInstance().IsBasicMode)
                                        {
                                            //UI type require plugin path only
                                            IRzConfiguratorPlugin obj1 = RzHost.GetPlugin(((TabMenuVM)sender).CurentPlugin.UIType);
                                            if (obj1 != null)
                                            {
                                                obj = (PluginBase)obj1;
                                            }
                                        }
                                        else if (((TabMenuVM)sender).CurentPlugin.UIType == "MODULE" &&
                                          objTabMenuVM.CurentPlugin.PluginCode == Constants.IXTELIN_MACRO_MODULE)
                                        {
                                            // When the device current before the switch is a
                                            // product, rather than SYNAPSE or SETTING, the
                                            // MainPanel's data context decides where the user came
                                            // from. A context other than TabMenuVM means a product
                                            // page, so the device and context are stored for the
                                            // macro module and IsFromDashboard is false. Otherwise
                                            // IsFromDashboard is true.
                                            if (objDev.Name.ToUpper() != "SYNAPSE" && objDev.Name.ToUpper() != "SETTING")
                                            {
                                                if (objTabMenuVM.CurentPlugin.PluginCode == Constants.IXTELIN_MACRO_MODULE)
                                                {

                                                    //Store application device/data context if user navigate from product to macro
                                                    UserControl userControl = UtilityFunctions.FindElementByName<UserControl>(pluginContent, "MainPanel");
                                                    if (userControl.DataContext.GetType() != typeof(TabMenuVM))
                                                    {
                                                        ApplicationSetting.GetApplicationSettingInstance().GetSetDeviceInfo = objDev;
                                                        ApplicationSetting.GetApplicationSettingInstance().MacroDataContext = userControl.DataContext;
                                                        ApplicationSetting.GetApplicationSettingInstance().IsFromDashboard = false;
                                                    }
                                                    else
                                                    {
                                                        ApplicationSetting.GetApplicationSettingInstance().IsFromDashboard = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ApplicationSetting.GetApplicationSettingInstance().IsFromDashboard = true;
                                            }

                                            // The module plugin object itself becomes the content.
                                            // Margins are adjusted for it, and keyboard shortcuts
                                            // are registered again, having been unregistered at
                                            // the start of the handler.
                                            IMacroPlugin modulePlugin = RzHost.GetModulePlugin(((TabMenuVM)sender).CurentPlugin.PluginCode, "MainView");
                                            pluginContent.Content = modulePlugin;
                                            AdjustPluginMargins();

                                            //v2 Shortcut
                                            EventDelegates.RegisterShortcut();
                                        }
                                        else
                                        {
                                            // In the general path the plugin list is refreshed
                                            // before the plugin is fetched by its PluginCode.
                                            UpdatePluginList();
                                            IRzConfiguratorPlugin obj1 = RzHost.GetPlugin((((TabMenuVM)sender).CurentPlugin.PluginCode));

                                            // For a MODULE entry, the side menu ends with only the
                                            // entry whose Type equals the PluginCode selected, or
                                            // with none if there is no match.
                                            if (((TabMenuVM)sender).CurentPlugin.UIType == "MODULE")
                                            {
                                                foreach (var item in objTabMenuVM.GetPluginTypeList)
                                                {
                                                    item.IsSelected = false;
                                                }
                                                var query1 = (from p in objTabMenuVM.GetPluginTypeList
                                                              where p.Type.Equals(((TabMenuVM)sender).CurentPlugin.PluginCode)
                                                              select p);
                                                if (query1.FirstOrDefault() != null)
                                                {
                                                    query1.FirstOrDefault().IsSelected = true;
                                                }
                                            }

                                            if (obj1 != null)
                                            {
                                                obj = (PluginBase)obj1;
                                            }
                                        }
                                        if (obj != null)
                                        {
                                            // When the macro module arrives as a PluginBase, for
                                            // example through the basic mode lookup, the same
                                            // origin context as in the branch above is captured
                                            // before its UI is built.
                                            if (objTabMenuVM.CurentPlugin.PluginCode == Constants.IXTELIN_MACRO_MODULE)
                                            {
                                                UserControl mainPluginContent = UtilityFunctions.FindElementByName<UserControl>(pluginContent, "MainPanel");
                                                //Store application device/data context if user navigate from product to macro
                                                if (mainPluginContent.DataContext.GetType() !=  typeof(TabMenuVM))
                                                {
                                                    ApplicationSetting.GetApplicationSettingInstance().GetSetDeviceInfo = objDev;
                                                    ApplicationSetting.GetApplicationSettingInstance().MacroDataContext =  mainPluginContent.DataContext;
                                                    ApplicationSetting.GetApplicationSettingInstance().IsFromDashboard = false;
                                                }
                                                else
                                                {
                                                    ApplicationSetting.GetApplicationSettingInstance().IsFromDashboard = true;
                                                }
                                            }

                                            // The plugin receives the current plugin model before
                                            // GetUiContent is called, so the UI it returns is
                                            // built for that model.
                                            obj.GetSetPluginModel = objTabMenuVM.CurentPlugin;
                                            //Log text for plugin load
                                            string strProductName = objTabMenuVM.CurentPlugin.UIType == "MODULE" ? objTabMenuVM.CurentPlugin.UIType : objPlugCollection.FirstOrDefault().Type;
                                            RzLogger.FunctionExecutionTimeLog(@"" + strProductName + " Plugin Load Request");
                                            pluginContent.Content = obj.GetUiContent();
                                            ((Common.CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = 0;
                                            RzLogger.FunctionExecutionTimeLog(@"" + strProductName + " Plugin Loaded");
                                            ((UserControl)pluginContent.Content).Loaded += PluginContent_Loaded;
                                            // objPlugin now refers to the shown plugin, so the
                                            // maximize and restore buttons can notify it.
                                            objPlugin = obj;
                                        }
                                        MainTabMenu.HideProductSelector();
                                    }
                                }

                                // Force combo box selection to the selected device
                                objTabMenuVM.CurentPlugin.IsSelected = true;

                                // The product name is shown in upper case. When Name is null the
                                // text becomes null.
                                txtProductName.Text = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name?.ToUpper();
                            }
                            RzLogger.FunctionExecutionTimeLog(@"ObjTabMenuVM_PropertyChanged End");
                        }
                    }
                }
                else
                {

                    isLoadSynapseFromSettings = false;
                    txtProductName.Text = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice?.Name;
                }
            }

            catch (Exception ex)
            {
                // Exceptions are logged with their full text and not rethrown, so a failed load
                // does not crash the window.
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Adjust the margins of the module page shown in the plugin content
        /// </summary>
        private void AdjustPluginMargins()
        {
            // Keeps the content's left and right margins and sets top and bottom by module. The
            // macro module gets top 45 and bottom 20, and anything else gets top 20 and bottom 30.
            // For example, an existing margin of 10,5,10,5 becomes 10,45,10,20 for the macro
            // module.
            var currentMargins = new Thickness();
            currentMargins.Right = ((UserControl)pluginContent.Content).Margin.Right;
            currentMargins.Bottom = ((UserControl)pluginContent.Content).Margin.Bottom;
            currentMargins.Left = ((UserControl)pluginContent.Content).Margin.Left;
            currentMargins.Top = 20;

            if (objTabMenuVM.CurentPlugin.PluginCode == Constants.IXTELIN_MACRO_MODULE)
            {
                currentMargins.Bottom = 20;
                currentMargins.Top = 45;
            }
            else
            {
                currentMargins.Bottom = 30;
            }

            ((UserControl)pluginContent.Content).Margin = currentMargins;
        }

        /// <summary>
        /// Runs when plugin content finishes loading. It passes the current maximize state and the
        /// plugin's sub-menu tab control to objPlugin.
        /// </summary>
        private void PluginContent_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Content whose runtime type name is Ixtelin.Macros.UI.MainControl is skipped, so
                // the macro main control never triggers OnPluginStateChanged.
                if(sender.GetType().ToString() != "Ixtelin.Macros.UI.MainControl")
                    {
                    TabControl obTabControl = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                    if (obTabControl != null)
                    {
                        objPlugin.OnPluginStateChanged(isMaximized, obTabControl);
                    }
                }
                
            }

            catch (Exception ex)
            {
                // Failures while notifying the plugin are logged and swallowed.
                RzLogger.WriteLogs("Stack Trace: " + ex.ToString());
            }

        }

        #region Event Handler

        private void objSlideMenuVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #region Button Events

        /// <summary>
        /// Exit/Minimize to notification tray
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Hide keeps the window, its device clients and the application running. The shutdown
            // in Window_Closed only happens when the window is actually closed.
            this.Hide();
        }

        /// <summary>
        /// Maximize the application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored while the tutorial overlay is visible.
                if(tutorialContainer.Visibility != Visibility.Visible)
                {
                    MainTabMenu.HideProductSelector();
                    Application app = Application.Current;
                    // Toggles the window state and stores the result in IsLastMaximized through
                    // UpdateSetting. Window_Closed reads that flag when deciding whether to save
                    // the window size.
                    if (this.WindowState == WindowState.Maximized)
                    {
                        this.WindowState = WindowState.Normal;
                        ApplicationSetting._instance.IsLastMaximized = false;
                        UtilityFunctions.UpdateSetting();
                    }
                    else
                    {
                        this.WindowState = WindowState.Maximized;
                        ApplicationSetting._instance.IsLastMaximized = true;
                        UtilityFunctions.UpdateSetting();
                        string deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;
                    }
                    // After either branch the maximize button is hidden, the restore button is
                    // shown and isMaximized is set to true.
                    btnMax.Visibility = Visibility.Collapsed;
                    btnRestore.Visibility = Visibility.Visible;
                    isMaximized = true;
                    // The plugin is told about the new state only when both the sub-menu tab
                    // control and objPlugin exist. After the SYNAPSE, PROFILES and direct loaders,
                    // objPlugin is null and nothing is notified.
                    TabControl obTabControl = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                    if (obTabControl != null && objPlugin != null)
                    {
                        objPlugin.OnPluginStateChanged(isMaximized, obTabControl);
                    }
                }
               
            }

            catch (Exception ex)
            {
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }

        }

        /// <summary>
        /// Minimize the application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {

            // Closes the product selector before minimizing, so it is not left open when the
            // window is shown again.
            MainTabMenu.HideProductSelector();
            this.WindowState = WindowState.Minimized;
        }

        #endregion

        #region Mouse Events
        /// <summary>
        /// Any left click on the window closes the product selector.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainTabMenu.HideProductSelector();
        }

        #endregion

        #region Key Events

        private void UpgardeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Calls the Synapse loader with the argument 1, which is passed through unchanged.
            SynapsePlugin(1);

        }

        #endregion

        /// <summary>
        /// On close, saves the window size only when the window was not maximized. This keeps
        /// LastSetAppHeight and LastSetAppWidth at the normal size that btnRestore_Click applies.
        /// It then stops both device clients and shuts down the application.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (!ApplicationSetting._instance.IsLastMaximized)
            {
                ApplicationSetting._instance.LastSetAppHeight = this.ActualHeight;
                ApplicationSetting._instance.LastSetAppWidth = this.ActualWidth;
                UtilityFunctions.UpdateSetting();
            }
            _deviceDetectionClient.Stop();
            _deviceEventsClient.Stop();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Event handler that opens the settings window in Reset mode.
        /// </summary>
        private void OpenSettingsResetWindow(Object sender, EventArgs e)
        {
            OpenSettingsWindow(SettingsWindowMode.Reset);
        }

        /// <summary>
        /// Opens Setting Window
        /// </summary>
        /// <param name="mode">SettingsWindowMode</param>
        private void OpenSettingsWindow(SettingsWindowMode mode)
        {
            try
            {
                if(tutorialContainer.Visibility != Visibility.Visible)
                {
                    MainTabMenu.HideProductSelector();
                    // Records the culture in effect before the settings window opens.
                    this.preLangCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;
                    objSettingWindow = new SettingWindow.MainWindow(mode);
                    objSettingWindow.Owner = Application.Current.MainWindow;
                    // Converts the window's top-left corner from device pixels into
                    // device-independent units, so the offsets below match the WPF Top and Left
                    // coordinates.
                    var point = PointToScreen(new Point(0, 0));
                    var transformToDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                    var mousePoint = transformToDevice.Transform(point);

                    //Setting positon in the center for main window
                    objSettingWindow.Top = (this.ActualHeight / 2) - (objSettingWindow.Height / 2) + mousePoint.Y;
                    // Centers the settings window on this window. For example, a 1000 by 700 main
                    // window whose corner is at (100, 50) and a 600 by 400 settings window give
                    // Top = 350 - 200 + 50 = 200 and Left = 500 - 300 + 100 = 300.
                    objSettingWindow.Left = (this.ActualWidth / 2) - (objSettingWindow.Width / 2) + mousePoint.X;
                    overlayBorder.Visibility = Visibility.Visible;
                    objSettingWindow.Show();


                }
                
            }
            catch (Exception ex)
            {
                // Errors while opening settings are logged and the window simply does not open.
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            OpenSettingsWindow(SettingsWindowMode.Settings);
        }

        /// <summary>
        /// Clicking the overlay closes the open settings window through its own close button
        /// handler, with null arguments.
        /// </summary>
        private void overlayBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (objSettingWindow != null)
                objSettingWindow.Close_Button_Click(null, null);
        }

        #endregion

        /// <summary>
        /// Shows the macro module directly, outside the tab menu selection. The load is skipped
        /// while a SettingsWindow is the content. The rest always runs: it clears objPlugin,
        /// deselects side entries, sets the margins and refreshes the plugin list.
        /// </summary>
        private void LoadMacroPlugin()
        {
            bottomProductCover.Visibility = Visibility.Collapsed;
            if (!pluginContent.Content.GetType().Name.Equals("SettingsWindow"))
            {
                UpdateCurrentPulgin(GetMacroPlugin());
                apppath = UtilityFunctions.GetBaseDirectoryPath();
                RzHost.Initialize(apppath);
                IMacroPlugin obj = RzHost.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");
                if (obj != null)
                {
                    // Content is replaced only when the host returns a module plugin. Otherwise
                    // the previous content stays and receives the margins below.
                    pluginContent.Content = obj;
                }
            }

            objPlugin = null;
            foreach (var item in objTabMenuVM.GetPluginTypeList)
            {
                item.IsSelected = false;
            }
            // The repeated assignments leave the left and right margins unchanged, Top at 45 and
            // Bottom at 30.
            var currentMargins = new Thickness();
            currentMargins.Right = ((UserControl)pluginContent.Content).Margin.Right;
            currentMargins.Bottom = ((UserControl)pluginContent.Content).Margin.Bottom;
            currentMargins.Left = ((UserControl)pluginContent.Content).Margin.Left;
            currentMargins.Top = 20;
            currentMargins.Bottom = 30;
            currentMargins.Top = 45;
            ((UserControl)pluginContent.Content).Margin = currentMargins;
            UpdatePluginList();
        }

        /// <summary>
        /// Makes the chroma plugin current and shows its UI with no check on the existing content.
        /// objPlugin is cleared and every side entry is deselected.
        /// </summary>
        private void LoadChromaPlugin()
        {
            bottomProductCover.Visibility = Visibility.Collapsed;
            UpdateCurrentPulgin(GetChromaPlugin());
            apppath = UtilityFunctions.GetBaseDirectoryPath();
            RzHost.Initialize(apppath);
            IRzConfiguratorPlugin obj = RzHost.GetPlugin(Constants.IXTELIN_CHROMA_MODULE);
            if (obj != null)
            {
                pluginContent.Content = obj.GetUiContent();
            }
            objPlugin = null;
            foreach (var item in objTabMenuVM.GetPluginTypeList)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Navigation variant of the chroma loader. It reloads only when the plugin passed in
        /// differs by name from the current device, and then applies the back/forward flag and the
        /// saved sub-menu index to the new content. Otherwise it only switches the existing
        /// content's tab through SetPluginSelectedTab, keyed by the content's full type name.
        /// </summary>
        private void LoadChromaPlugin(UserNavigationModel obModel, PluginModel CurrentPlugin, int IsBackForward)
        {
            if (CurrentPlugin.Name != ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name)
            {
                bottomProductCover.Visibility = Visibility.Collapsed;
                UpdateCurrentPulgin(GetChromaPlugin());
                apppath = UtilityFunctions.GetBaseDirectoryPath();
                RzHost.Initialize(apppath);
                IRzConfiguratorPlugin obj = RzHost.GetPlugin(Constants.IXTELIN_CHROMA_MODULE);
                if (obj != null)
                {
                    pluginContent.Content = obj.GetUiContent();
                }
                objPlugin = null;
                ((Common.CommonNavigationalPropertiesInterface)pluginContent.Content).IsBackForward = IsBackForward;
                ((Common.CommonNavigationalPropertiesInterface)pluginContent.Content).SelectedTab = obModel.SubMenuItemIndex;

                foreach (var item in objTabMenuVM.GetPluginTypeList)
                {
                    item.IsSelected = false;
                }
            }
            else
            {
                Type type = pluginContent.Content.GetType();
                SetPluginSelectedTab(type.FullName.ToString(), obModel, IsBackForward);
            }
        }

        /// <summary>
        /// Navigation loader for HUE. It reloads when no plugin is passed or the passed plugin is
        /// not named HUE, and otherwise only restores the tab on the existing content. Unlike the
        /// chroma variant, the reload path does not set SelectedTab.
        /// </summary>
        private void LoadHuePlugin(UserNavigationModel obModel, PluginModel CurrentPlugin, int IsBackForward)
        {
            if (CurrentPlugin == null || CurrentPlugin.Name != "HUE")
            {
                bottomProductCover.Visibility = Visibility.Collapsed;
                UpdateCurrentPulgin(GetHuePlugin());
                apppath = UtilityFunctions.GetBaseDirectoryPath();
                RzHost.Initialize(apppath);
                IRzConfiguratorPlugin obj = RzHost.GetPlugin("HUE");
                if (obj != null)
                {
                    pluginContent.Content = obj.GetUiContent();
                }

                objPlugin = null;
                ((Common.CommonNavigationalPropertiesInterface)pluginContent.Content).IsBackForward = IsBackForward;
                foreach (var item in objTabMenuVM.GetPluginTypeList)
                {
                    item.IsSelected = false;
                }
            }
            else
            {
                Type type = pluginContent.Content.GetType();
                SetPluginSelectedTab(type.FullName.ToString(), obModel, IsBackForward);
            }
        }
        /// <summary>
        /// Shows the settings plugin unless a SettingsWindow is already the content. objPlugin is
        /// cleared and every side entry is deselected in either case.
        /// </summary>
        private void LoadSettingPlugin()
        {
            bottomProductCover.Visibility = Visibility.Collapsed;
            if (!pluginContent.Content.GetType().Name.Equals("SettingsWindow"))
            {

                UpdateCurrentPulgin(GetSettingsPlugin());
                apppath = UtilityFunctions.GetBaseDirectoryPath();
                RzHost.Initialize(apppath);
                IRzConfiguratorPlugin obj = RzHost.GetPlugin("SETTING");
                if (obj != null)
                {
                    ((PluginBase)obj).GetSetPluginModel = GetSettingsPlugin();
                    var uiContent = obj.GetUiContent();
                    pluginContent.Content = uiContent;
                    // The settings data is bound to the same instance that is shown.
                    uiContent.DataContext = objSettingsVM.GetSettings;
                }
            }

            objPlugin = null;
            foreach (var item in objTabMenuVM.GetPluginTypeList)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Toggles the window state like the maximize button, but when leaving the maximized state
        /// it restores the size saved in LastSetAppHeight and LastSetAppWidth. Afterwards the
        /// restore button is hidden, the maximize button is shown and isMaximized is false. The
        /// plugin is notified when both objPlugin and its sub-menu tab control exist.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainTabMenu.HideProductSelector();
                Application app = Application.Current;
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                    string deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;
                    this.Height = ApplicationSetting._instance.LastSetAppHeight;
                    this.Width = ApplicationSetting._instance.LastSetAppWidth;
                    ApplicationSetting._instance.IsLastMaximized = false;
                    UtilityFunctions.UpdateSetting();
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                    ApplicationSetting._instance.IsLastMaximized = true;
                    UtilityFunctions.UpdateSetting();
                }
                btnRestore.Visibility = Visibility.Collapsed;
                btnMax.Visibility = Visibility.Visible;
                isMaximized = false;
                TabControl obTabControl = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                if (obTabControl != null && objPlugin != null)
                {
                    objPlugin.OnPluginStateChanged(isMaximized, obTabControl);
                }
            }

            catch (Exception ex)
            {
                // Errors during restore are logged and not rethrown.
                RzLogger.WriteLogs("Exception: " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
