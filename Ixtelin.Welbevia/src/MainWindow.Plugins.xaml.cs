/*
 * Builds the PluginModel entries that fill the tab menu, and keeps the tab strip fitting the
 * window width. The factory methods and the loaders for installed and optional modules add models
 * to objTabMenuVM.GetAllPlugins, and UpdatePluginList rebuilds that list from the current plugin
 * types before calling RearrangePluginTiles. Window_SizeChanged moves trailing tab types between
 * objTabMenuVM.GetPluginTypeList and objPluginTypeCollection, recording each hidden tab's right
 * edge in itemsAxis so that growing the window brings tabs back in reverse order, with the
 * DropDown shown while any are hidden. Plugin types are found by reverse lookup in
 * UtilityFunctions.pluginListDictionary, taking the first key mapped to a given number.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia
{
    using Rectangle = System.Windows.Shapes.Rectangle;
    using Module = Ixtelin.Welbevia.Common.Module;

	public partial class MainWindow : Window
	{
        #region :: Private Method ::     
        #region :: :: Getting Plugins Model ::
        /// <summary>
        /// Builds a selected plugin whose Name, Type, UIType and PluginCode all equal the first
        /// dictionary key mapped to 24. That key is the same one UpdatePluginList compares against
        /// before calling this method.
        /// </summary>
        private PluginModel GetProfilePlugin()
        {
            PluginModel objPlugin = new PluginModel()
            {
                IsSelected = true
            };

	        // The lookup scans the dictionary by value and not by key. FirstOrDefault yields null
	        // when no entry maps to 24, so every field set from it would then be null.
	        objPlugin.Name = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault();
	        objPlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault();
	        objPlugin.UIType = objPlugin.Type;
	        objPlugin.PluginCategory = "Profile";
            objPlugin.PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault();

            return objPlugin;
        }

        /// <summary>
        /// The display name is the localized resource for the macro constant, in upper case, while
        /// PluginCode keeps the raw constant. The resource must exist, because TryFindResource
        /// returns null for a missing key and the ToString call would then throw.
        /// </summary>
        private PluginModel GetMacroPlugin()
        {
            PluginModel objPlugin = new PluginModel()
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_MACRO_MODULE
            };

            // Type comes from the first key mapped to 21, the same lookup that LoadModules and
            // LoadOptionalModules use for module tiles.
            objPlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault();
            objPlugin.UIType = objPlugin.Type;

            return objPlugin;
        }

        /// <summary>
        /// Built the same way as the macro plugin, with the chroma constant as both the resource
        /// key and the PluginCode.
        /// </summary>
        private PluginModel GetChromaPlugin()
        {
            PluginModel objPlugin = new PluginModel()
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_CHROMA_MODULE
            };

            objPlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault();
            objPlugin.UIType = objPlugin.Type;

            return objPlugin;
        }

        /// <summary>
        /// Same shape as the chroma and macro plugins, but it also carries fixed product and
        /// edition IDs. The "HUE" resource has to be present, or the ToString call throws.
        /// </summary>
        private PluginModel GetHuePlugin()
        {
            PluginModel objPlugin = new PluginModel()
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource("HUE").ToString().ToUpper(),
                PluginCode = "HUE",
                ProductID = 769u,
                EditionID = 0u,
            };

            objPlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault();
            objPlugin.UIType = objPlugin.Type;

            return objPlugin;
        }

		/// <summary>
		/// Builds the tile for the first dictionary key mapped to 0, named from the "topBarSynapse"
		/// resource. UpdatePluginList adds it when a plugin type has that key.
		/// </summary>
		public PluginModel GetSynapsePlugin()
		{
			PluginModel synapsePlugin = new PluginModel()
			{
				IsSelected = true,
				Name = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper()
			};

			synapsePlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault();
			synapsePlugin.UIType = synapsePlugin.Type;
			synapsePlugin.PluginCategory = "None";
            synapsePlugin.PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault();

            return synapsePlugin;
		}

		/// <summary>
		/// Differs from GetProfilePlugin only in its Name, which comes from the "topBarProfiles"
		/// resource, and in its "MODULES" category. Code, Type and UIType still come from the key
		/// mapped to 24.
		/// </summary>
		public PluginModel GetProfilesPlugin()
		{
			PluginModel profilesPlugin = new PluginModel()
			{
				IsSelected = true,
				Name = Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper(),
				PluginCategory = "MODULES"
			};
            profilesPlugin.PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault();
            profilesPlugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault();
            profilesPlugin.UIType = profilesPlugin.Type;

			return profilesPlugin;
		}
        #endregion

        #region :: :: Preview Mouse Wheel ::
        /// <summary>
        /// Turns the mouse wheel into slider steps while a Slider has keyboard focus. The event is
        /// handled there, so the wheel doesn't also scroll the content behind the slider.
        /// </summary>
        private void Window_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // if it's slider
            var focusedElement = Keyboard.FocusedElement as UIElement;
            // The exact type check skips controls that derive from Slider, so only a plain Slider
            // reacts.
            if (focusedElement != null && focusedElement.GetType() == typeof(Slider))
            {
                Slider control = focusedElement as Slider;
                // Wheel deltas come in multiples of 120 per notch, and the integer division counts
                // notches. A delta of 240 moves the DPI slider by 100 and any other slider by 2,
                // and a partial delta below 120 moves nothing.
                if (control.Name == "DPISlider")            //For DPI slider
                    control.Value += (e.Delta / 120) * 50;
                else
                    control.Value += (e.Delta / 120);       //For Other sider
                e.Handled = true;
            }
        }
        #endregion

        #region :: :: Window Size Changed ::
        // Handling Window Events
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first SizeChanged only sets isLoadedFully at the bottom. Layout starts once a
            // windowWidth baseline exists.
            if (isLoadedFully)
            {
                var windowWidthTemp = Application.Current.MainWindow.Width;
                // The left edge of the window-controls panel, in screen coordinates, is the limit
                // that no tab may cross.
                var windowControlsPoint = WindowControlsPanel.PointToScreen(new Point(0, 0));
                // Shrinking hides tabs from the end of the list, one per pass, until the last
                // visible tab fits or only one type is left.
                if (windowWidthTemp < windowWidth)  // Window is resizing to Smaller size
                {
                    // The tab header elements are found by walking the visual tree of the first
                    // child of MainTabMenu's grid. The loop matches the TabItem whose content has
                    // the same Type as the last entry in the list.
                    var sceleton = (TabControl)((Grid)MainTabMenu.Content).Children[0];
                    while (objTabMenuVM.GetPluginTypeList.Count > 1)
                    {
                        #region :: :: Finding element 
                        var items = UtilityFunctions.FindVisualChildren<TabItem>(sceleton).ToList();
                        var typeName = objTabMenuVM.GetPluginTypeList[objTabMenuVM.GetPluginTypeList.Count - 1].Type;
                        var item = items.Where(item1 => ((PluginTypeModel)item1.Content).Type == typeName).First();
                        Rectangle itemRect = UtilityFunctions.FindVisualChildren<Rectangle>(item).First();
                        System.Windows.Controls.Label itemLabel = UtilityFunctions.FindVisualChildren<System.Windows.Controls.Label>(item).First();
                        #endregion

                        // Check if item can hide
                        if (itemRect.Visibility == Visibility.Visible)
                        {
                            var itemRectPoint = itemRect.PointToScreen(new Point(0, 0));
                            // Example: a tab starting at X 800 with width 100 ends at 900. If the
                            // controls panel starts at 850, the tab moves to the overflow
                            // collection and 900 is pushed for the grow branch to compare later.
                            if ((itemRectPoint.X + itemRect.ActualWidth) > windowControlsPoint.X)
                            {
                                // The order of these steps matters: the type is copied to
                                // objPluginTypeCollection before RemoveAt, so the grow branch can
                                // restore it from the end of that collection.
                                objPluginTypeCollection.Add(objTabMenuVM.GetPluginTypeList.Last());
                                itemRectPoint.X = itemRectPoint.X + itemRect.ActualWidth;
                                itemsAxis.Push(itemRectPoint);

                                objTabMenuVM.GetPluginTypeList.RemoveAt(objTabMenuVM.GetPluginTypeList.Count - 1);

                                DropDown.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                // The first tab that fits ends the loop, since the tabs before it
                                // end further left.
                                break;
                            }
                        }
                        else
                        {
                            var itemLabelPoint = itemLabel.PointToScreen(new Point(0, 0));
                            if ((itemLabelPoint.X + itemLabel.ActualWidth) > windowControlsPoint.X)
                            {
                                objPluginTypeCollection.Add(objTabMenuVM.GetPluginTypeList.Last());
                                itemLabelPoint.X = itemLabelPoint.X + itemLabel.ActualWidth;
                                itemsAxis.Push(itemLabelPoint);

                                objTabMenuVM.GetPluginTypeList.RemoveAt(objTabMenuVM.GetPluginTypeList.Count - 1);

                                DropDown.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    // Widths below kAppWindowWidthMinimum are forced back up to the minimum, and
                    // the stored baseline records the clamped value.
                    if (windowWidthTemp < kAppWindowWidthMinimum)
                    {
                        this.Width = kAppWindowWidthMinimum;
                        windowWidthTemp = kAppWindowWidthMinimum;
                    }

                    windowWidth = windowWidthTemp;
                }
                else if (windowWidthTemp > windowWidth) // Window is resizing to bigger size
                {
                    // The grow branch undoes the shrink in reverse. While the saved right edge
                    // that itemsAxis.First returns lies left of the controls panel, that edge is
                    // dropped and the most recently hidden type goes back to the end of the tab
                    // list. Continuing the example above, the tab whose edge is 900 returns once
                    // the panel starts past 900.
                    while (itemsAxis.Count != 0 && itemsAxis.First().X < windowControlsPoint.X)
                    {
                        itemsAxis.Pop();

                        objTabMenuVM.GetPluginTypeList.Add(objPluginTypeCollection.Last());
                        objPluginTypeCollection.RemoveAt(objPluginTypeCollection.Count - 1);

                        // The DropDown is hidden only after the last overflowed type has been
                        // restored.
                        if (objPluginTypeCollection.Count == 0)
                        {
                            DropDown.Visibility = Visibility.Hidden;
                        }
                    }
                    // A width that hasn't changed falls through both branches and leaves the
                    // baseline as it is.
                    windowWidth = windowWidthTemp;
                }
            }
            isLoadedFully = true;
        }
        #endregion

        #region :: :: Drop Down Menu ::
        /// <summary>
        /// Selects the plugin behind the clicked overflow label. The label's DataContext must be a
        /// PluginModel, and MainTabMenu's DataContext must be the TabMenuVM, or the casts throw.
        /// </summary>
        private void DropDownMenu_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var contentControl = MainTabMenu;
            var vmContext = (TabMenuVM)contentControl.DataContext;
            vmContext.CurentPlugin = (PluginModel)(((Label)sender).DataContext);
        }
        #endregion

        #region :: :: Resize ::
        // Resizing window
        private void WindowResize(double width, double height)
        {
            if (width >= kAppWindowWidthMinimum)
                Width = width;
            else
                Width = kAppWindowWidthMinimum;

            if (height >= kAppWindowHeightMinimum)
                Height = height;
            else
                Height = kAppWindowHeightMinimum;
        }
        #endregion        

        #region :: :: Language ::
        private void SetLanguageDictionary()
        {
        }
        #endregion      

        #region :: :: Load Plugins ::
        #region :: :: :: Load Installed Modules ::
        /// <summary>
        /// This function would load all Installed Modules Detected
        /// </summary>
        private void LoadModules()
        {
            XmlReaderSettings XMLReaderSettingObject = new XmlReaderSettings();
            XMLReaderSettingObject.IgnoreComments = true;

            XmlDocument xmldoc = new XmlDocument();
            try
            {
                using (XmlReader reader = XmlReader.Create(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/InstalledModules.xml", XMLReaderSettingObject))
                {
                    xmldoc.Load(reader);
                    foreach (XmlNode node in xmldoc.DocumentElement.ChildNodes)
                    {
                        // The node has to have a first child, since node.FirstChild is read
                        // without a null check.
                        if (!String.IsNullOrEmpty(node.FirstChild.InnerText))
                        {
                            PluginModel plugin = new PluginModel();

                            plugin.PluginCode = node.FirstChild.InnerText;

                            // Only the "BETA FEEDBACK" entry gets a localized Name here, and the
                            // other entries leave Name unset.
                            if (plugin.PluginCode == "BETA FEEDBACK")
                            {
                                plugin.Name = Application.Current.TryFindResource("BetaFeedBack").ToString().ToUpper();
                            }
                            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault();
                            plugin.UIType = plugin.Type;
                            plugin.PluginCategory = "MODULES";
                            objTabMenuVM.GetAllPlugins.Add(plugin);
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                RzLogger.WriteLogs("Unable to Load Installed Module File");
            }
        }
        
        /// <summary>
        /// This function will load optional module resources 
        /// </summary>
        private void LoadOptionalModuleResources()
        {
            try
            {
                foreach (Module optionalModule in ApplicationSetting._instance.OptionalInstalledModules.OrderBy(m => m.Name))
                {
                    LoadModuleResource(optionalModule);
                }
            }
            catch (FileNotFoundException ex)
            {
                RzLogger.WriteLogs("Unable to Load Optional Module Resources " + ex);
            }
        }

        /// <summary>
        /// This function will load the installed optional modules
        /// </summary>
        private void LoadOptionalModules()
        {
            try
            {
                foreach (Module optionalModule in ApplicationSetting._instance.OptionalInstalledModules.OrderBy(m => m.Name))                
                {
                    PluginModel plugin = new PluginModel();
                    plugin.PluginCode = optionalModule.Name.ToUpper();
                    // The null-conditional call makes a missing resource leave Name null rather
                    // than throw. This differs from the factory methods above.
                    plugin.Name = Application.Current.TryFindResource(optionalModule.Name.ToUpper())?.ToString().ToUpper();
                    plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault();
                    plugin.UIType = plugin.Type;
                    plugin.PluginCategory = "MODULES";
                    // Modules whose localized name contains "CHROMA" are added disabled. A null
                    // Name counts as enabled.
                    plugin.IsDisabled = plugin.Name != null ? plugin.Name.Contains("CHROMA") : false;
                    objTabMenuVM.GetAllPlugins.Add(plugin);
                }
            }
            catch (FileNotFoundException ex)
            {
                RzLogger.WriteLogs("Unable to Load Optional Module. " + ex);
            }           
        }

        /// <summary>
        /// This function would load Module dll individually
        /// </summary>
        /// <param name="m">Module Model</param>
        private void LoadModuleResource(Module m)
        {
            try
            {
                UtilityFunctions.AddModuleResources(m);
            }
            catch (Exception)
            {
                RzLogger.WriteLine("Error while loading resource fror module" + m.Name);
            }
        }
        #endregion
        #endregion   

        #region :: :: Update Plugins Assets ::
        /// <summary>
        /// This function would rearrange the assets in corresponding plugin type
        /// </summary>
        private void UpdatePluginList()
        {
            //Removing Already loaded modules
            UtilityFunctions.RemoveWhere(objTabMenuVM.GetAllPlugins, p => p.UIType != "MODULE" && p.UIType != "MacroDeviceType" && p.UIType != "CUSTOM" && p.UIType != "COMPATIBLE DEVICES" && p.UIType != "MacroCustomizeDeviceType");
            //Adding Back plugins if exists
            foreach (PluginTypeModel plugin in objTabMenuVM.GetPluginTypeList)
            {
                // The nested checks let through only types that match none of the keys mapped to
                // 0, 6, 24 or 25. Each such type adds its whole DeviceCollection under the DEVICES
                // category and skips the special cases.
                if (plugin.Type != UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault())
                {
                    if (plugin.Type != UtilityFunctions.pluginListDictionary.Where(p => p.Value == 6).Select(p => p.Key).FirstOrDefault())
                    {
                        if (plugin.Type != UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault())
                        {
                            if (plugin.Type != UtilityFunctions.pluginListDictionary.Where(p => p.Value == 25).Select(p => p.Key).FirstOrDefault())
                                {
                                foreach (PluginModel pm in plugin.DeviceCollection)
                                {
                                    pm.PluginCategory = "DEVICES";
                                    objTabMenuVM.GetAllPlugins.Add(pm);
                                }
                                continue;
                            }
                        }
                    }
                }

                // The special types add a single generated plugin each: profile for 24, settings
                // for 6, and synapse for 0. A type matching the key for 25 adds nothing.
                if (plugin.Type == UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault())
                {
                    objTabMenuVM.GetAllPlugins.Add(GetProfilePlugin());
                }
                else if (plugin.Type == UtilityFunctions.pluginListDictionary.Where(p => p.Value == 6).Select(p => p.Key).FirstOrDefault())
                {
                    objTabMenuVM.GetAllPlugins.Add(GetSettingsPlugin());
                }
                else if (plugin.Type == UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault())
                {
                    objTabMenuVM.GetAllPlugins.Add(GetSynapsePlugin());
                }
            }
            //Rearrange plugins
            RearrangePluginTiles();
        }
        #endregion

        /// <summary>
        /// Opens the avatar popup. A click while the popup is already open leaves it open.
        /// </summary>
        private void btnUserAvatar_Click(object sender, RoutedEventArgs e)
        {
            if (!rzAvatarPop.IsOpen)
            {
                rzAvatarPop.IsOpen = true;
            }
        }
        #endregion
    }
}
