/*
 * A WPF user control that turns clicks on its tab strip into plugin selection on its TabMenuVM
 * data context. The mouse handler first works out a type code from whichever element was clicked,
 * then looks through the tab items for those whose Typecode matches. Codes that match a resource
 * such as topBarSynapse, topBarProfiles, HUE, the macro or chroma module, or the literal SETTING
 * get a newly built PluginModel as CurentPlugin. Any other tab either opens the product selector
 * adorner, sized to fit the window, or selects that tab's first device. Clicks are ignored while
 * the window's tutorialContainer is visible; that grid is looked up when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Ixtelin.Welbevia.CommonResources;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModel;
using Ixtelin.Welbevia.CommonResources.Common;
using System.Windows.Media;

namespace Ixtelin.Welbevia.DynamicTabMenuControl
{
    public partial class TabMenu : UserControl
    {
        /// <summary>
        /// Found by name in the hosting window on Loaded and null until then; while it is visible,
        /// tab clicks are ignored.
        /// </summary>
        private Grid tutorialContainer;

        public event EventHandler MainTabSelectionChanged;
        /// <summary>
        /// Copies the delegate to a local first, so a handler that unsubscribes between the null
        /// check and the call does not cause a null invocation.
        /// </summary>
        public void OnMainTabSelectionChanged()
        {
            var handler = MainTabSelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public TabMenu()
        {
            InitializeComponent();
            // Starts with no tab selected.
            MainTab.SelectedIndex = -1;
            this.Loaded += TabMenu_Loaded;
        }

        private void TabMenu_Loaded(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            // FindName returns null when the window has no element with that name; the click
            // handler treats null as no tutorial showing.
            tutorialContainer = (Grid)window.FindName("tutorialContainer");
        }

        public void CloseAdorner()
        {
            try
            {
                if ((MainTab == null))
                {
                    return;
                }

                // ContainerFromIndex gives null for items whose container has not been generated
                // yet, so those are skipped rather than passed to Adorners.
                for (int count = 0; count < MainTab.Items.Count; count++)
                {
                    var item = MainTab.ItemContainerGenerator.ContainerFromIndex(count);
                    if (item != null)
                    {
                        Adorners.SetIsVisible((UIElement)item, false);
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("Exception in CloseAdorner: " + ex);
            }
        }

        private void TabMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Returning here leaves the view model untouched, so no plugin changes while the
                // tutorial overlay is up.
                if (tutorialContainer != null && tutorialContainer.Visibility == Visibility.Visible)
                {
                    return;
                }
                // The type code is read from a different place depending on the exact runtime type
                // of the clicked element; the first matching branch wins.
                string typeCode = string.Empty;
                if (e.OriginalSource.GetType() == typeof(Border))
                {
                    // For a Border, the code is the Content of its ContentPresenter child,
                    // converted to a string.
                    typeCode = ((ContentPresenter)((Border)e.OriginalSource).Child).Content.ToString();
                }
                else if (e.OriginalSource.GetType() == typeof(Grid))
                {
                    // For a Grid, the code is the Content of the first child in column 0, which
                    // must be a Label; if there is no such child, ElementAt throws and the
                    // exception is logged below.
                    typeCode = ((Label)((Grid)e.OriginalSource).Children.Cast<UIElement>().Where(i => Grid.GetColumn(i) == 0).ElementAt(0)).Content.ToString();
                }
                else if (e.OriginalSource.GetType() == typeof(Ellipse))
                {
                    // For an Ellipse, the code is the Type, not the Typecode, of its bound
                    // PluginTypeModel.
                    typeCode = ((PluginTypeModel)((Ellipse)e.OriginalSource).DataContext).Type;
                }
                else if (e.OriginalSource.GetType() == typeof(System.Windows.Documents.Run))
                {
                    typeCode = ((System.Windows.Documents.Run)e.OriginalSource).DataContext.ToString();
                }
                else if (((TextBlock)e.OriginalSource).Name.Equals("Count") || ((TextBlock)e.OriginalSource).Name.Equals("EmptyBorder") || ((TextBlock)e.OriginalSource).Name.Equals("EmptyBord")) // required to handle click tab for items
                {
                    // TextBlocks named Count, EmptyBorder or EmptyBord carry the code in Tag
                    // rather than Text.
                    typeCode = ((TextBlock)e.OriginalSource).Tag.ToString();
                }
                else
                {
                    // Any source not matched above is cast to TextBlock; if that cast fails, the
                    // catch below logs it.
                    typeCode = ((TextBlock)e.OriginalSource).Text;
                }

                // When the handler is attached to a TabItem, sender is swapped for MainTab so that
                // the TabControl casts below hold.
                if (sender.GetType() == typeof(TabItem))
                {
                    sender = MainTab;
                }

                if (((TabControl)sender).Items.Count > 0)
                {
                    // Every item whose Typecode equals the code runs the branch below, so
                    // duplicate codes would apply it once for each match.
                    foreach (PluginTypeModel item in ((TabControl)sender).Items)
                    {
                        if (item.Typecode == typeCode)
                        {
                            // Resource strings are upper-cased before comparing, so the code must
                            // already be upper case; only the HUE branch also upper-cases the code
                            // itself.
                            if (typeCode == Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper())
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetSynapsePlugin();
                            }
                            else if (typeCode == "SETTING")
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetSettingsPlugin();
                            }
                            else if (typeCode == Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper())
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetProfilesPlugin();
                            }
                            else if (typeCode == Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper())
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetMacroPlugin();
                            }
                            else if (typeCode.ToUpper() == Application.Current.TryFindResource("HUE").ToString().ToUpper())
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetHuePlugin();
                            }
                            else if (typeCode == Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper())
                            {
                                ((TabMenuVM)DataContext).CurentPlugin = GetChromaPlugin();
                                // Besides setting CurentPlugin, marks the chroma entry in the
                                // plugin type list as selected; nothing happens if none matches.
                                var model = ((TabMenuVM)DataContext).GetPluginTypeList.Where(p => p.Typecode.Equals(Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper())).FirstOrDefault();
                                if (model != null) model.IsSelected = true;
                            }
                            else
                            {
                                // Clears every device selection first, so only the current device
                                // is marked again in the loop further down.
                                UnselectAllPlugins((TabMenuVM)DataContext);

                                ((TabMenuVM)DataContext).ProductSelectorVM.objCollectionPlugin = item.DeviceCollection;

                                // Hides every tab's adorner before possibly showing the one for
                                // the selected tab.
                                for (int count = 0; count < ((TabControl)sender).Items.Count; count++)
                                {
                                    Adorners.SetIsVisible((UIElement)((TabControl)sender).ItemContainerGenerator.ContainerFromIndex(count), false);
                                }

                                // The selected tab's container is used from here on, not the
                                // container of the matched item.
                                var objDepObject = ((TabControl)sender).ItemContainerGenerator.ContainerFromIndex(((TabControl)sender).SelectedIndex);

                                // Items with more than one device open the product selector;
                                // otherwise the tab's first device is selected directly.
                                if (item.Count > 1)
                                {
                                    if (((PluginTypeModel)((TabItem)objDepObject).DataContext).Count > 0)
                                    {
                                        Adorners.SetIsVisible((UIElement)objDepObject, true);
                                        ((FrameworkElement)Adorners.GetInteranlAdorner(objDepObject)).DataContext = DataContext;

                                        // Both origins are taken in screen coordinates, so their
                                        // difference is the tab's offset inside the window
                                        // whatever the window's position.
                                        var itemPoint = ((UIElement)objDepObject).PointToScreen(new Point(0, 0));
                                        var app = Application.Current;
                                        Window mainWindow = app.MainWindow;
                                        var mainWindowPoint = app.MainWindow.PointToScreen(new Point(0, 0));

                                        string type = ((PluginTypeModel)((TabItem)objDepObject).DataContext).Type;

                                        double finalPoint = 0;
                                        // Space left to the right of the tab, e.g. a 1200-wide
                                        // window with the tab 300 in from its left edge gives 900.
                                        double maximumWidth = mainWindow.ActualWidth - (itemPoint.X - mainWindowPoint.X);

                                        foreach (var objPluginList in ((TabMenuVM)DataContext).ProductSelectorVM.objCollectionPlugin)
                                        {
                                            // Marks the entries whose Name equals the current
                                            // device's Name.
                                            if (ApplicationSetting._instance.CurrentDevice.Name == objPluginList.Name)
                                            {
                                                objPluginList.IsSelected = true;
                                            }
                                        }

                                        // The product of the entry count and 266 is capped at the
                                        // space left: 3 entries give 798, which stays within 900,
                                        // while 4 give 1064, which is cut to 900.
                                        finalPoint += (((TabMenuVM)DataContext).ProductSelectorVM.objCollectionPlugin.Count * 266);
                                        if (finalPoint > maximumWidth)
                                        {
                                            finalPoint = maximumWidth;
                                        }
                                        ((TabMenuVM)DataContext).ProductSelectorVM.PointX = finalPoint;
                                    }
                                }
                                else
                                {
                                    // Leaves exactly the plugin types whose Type equals the
                                    // selected tab's Type marked as selected.
                                    foreach (var plugin in ((TabMenuVM)DataContext).GetPluginTypeList)
                                    {
                                        plugin.IsSelected = false;
                                        if (plugin.Type.Equals(((PluginTypeModel)((TabItem)objDepObject).DataContext).Type))
                                        {
                                            plugin.IsSelected = true;
                                        }
                                    }

                                    ((TabMenuVM)DataContext).CurentPlugin = ((PluginTypeModel)((TabItem)objDepObject).DataContext).DeviceCollection.FirstOrDefault();
                                }
                            }
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Every failure in the click path ends here and is only logged, so the selection
                // may be left partly updated.
                RzLogger.WriteLogs("Device Name: TabMenu" + Environment.NewLine +
                               "Exception: " + Environment.NewLine +
                               ex.ToString());
            }
        }

        /// <summary>
        /// Measures text in 12-point Arial of normal style, weight and stretch, using the current
        /// UI culture and left-to-right flow.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            var typeface = new FontFamily("Arial");
            var formattedText = new FormattedText(candidate, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(typeface, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal, typeface), 12, Brushes.Black);

            return new Size(formattedText.Width, formattedText.Height);
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first FrameworkElement of type T
        /// with the given Name, or null if none is found.
        /// </summary>
        public T FindElementByName<T>(FrameworkElement element, string sChildName) where T : FrameworkElement
        {
            T childElement = null;
            try
            {
                var nChildCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(element);
                for (int i = 0; i < nChildCount; i++)
                {
                    // Children that are not FrameworkElements are skipped together with their
                    // whole subtree, since the recursion happens only for non-null children.
                    FrameworkElement child = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as FrameworkElement;

                    if (child != null)
                    {
                        if (child is T && child.Name.Equals(sChildName))
                        {
                            childElement = (T)child;
                            break;
                        }

                        // Recurses into the child before moving to the next sibling, so a deeper
                        // match under an earlier child wins over a later sibling.
                        childElement = this.FindElementByName<T>(child, sChildName);
                        if (childElement != null)
                            break;
                    }
                }

                return childElement;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Stack Trace: " + Environment.NewLine +
                               ex.ToString());
                // Returns the match found before the failure, or null.
                return childElement;
            }
        }

        private void MainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Clears IsSelected on every device of every plugin type in the view model's list.
        /// </summary>
        internal void UnselectAllPlugins(TabMenuVM objTabMenuVM)
        {
            try
            {
                foreach (PluginTypeModel pluginType in objTabMenuVM.GetPluginTypeList)
                {
                    foreach (PluginModel plugin in pluginType.DeviceCollection)
                    {
                        plugin.IsSelected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: TabMenu" + Environment.NewLine +
                               "Exception: " + Environment.NewLine +
                               ex.ToString());
            }
        }

        public void HideProductSelector()
        {
            try
            {
                // Unlike CloseAdorner, each container is passed without a null check, so any
                // exception ends the loop and is only logged.
                for (int count = 0; count < MainTab.Items.Count; count++)
                {
                    Adorners.SetIsVisible((UIElement)MainTab.ItemContainerGenerator.ContainerFromIndex(count), false);
                }
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: TabMenu" + Environment.NewLine +
                               "Exception: " + Environment.NewLine +
                               ex.ToString());
            }
        }

        /// <summary>
        /// Each factory builds a new PluginModel already marked as selected; the values come from
        /// the first key in pluginListDictionary whose value matches the number given, or null if
        /// no key matches.
        /// </summary>
        private PluginModel GetSettingsPlugin()
        {
            // Name, Type and PluginCode all take the same key, the one whose value is 6.
            return new PluginModel
            {
                IsSelected = true,
                Name = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 6).Select(p => p.Key).FirstOrDefault(),
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 6).Select(p => p.Key).FirstOrDefault(),
                PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 6).Select(p => p.Key).FirstOrDefault()
            };
        }

        private PluginModel GetMacroPlugin()
        {
            // Name is the upper-cased macro module resource, while Type uses the key whose value
            // is 21.
            return new PluginModel
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource(Constants.IXTELIN_MACRO_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_MACRO_MODULE,
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault()
            };
        }

        private PluginModel GetChromaPlugin()
        {
            // Same Type lookup (value 21) as the macro and Hue plugins; only Name and PluginCode
            // differ.
            return new PluginModel
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource(Constants.IXTELIN_CHROMA_MODULE).ToString().ToUpper(),
                PluginCode = Constants.IXTELIN_CHROMA_MODULE,
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault()
            };
        }

        private PluginModel GetHuePlugin()
        {
            // PluginCode is the literal HUE, and Name is its resource, upper-cased.
            return new PluginModel
            {
                IsSelected = true,
                Name= Application.Current.TryFindResource("HUE").ToString().ToUpper(),
                PluginCode = "HUE",
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 21).Select(p => p.Key).FirstOrDefault() 
            };
        }

        public PluginModel GetProfilesPlugin()
        {
            // Type and PluginCode use the key whose value is 24; Name is the upper-cased
            // topBarProfiles resource.
            return new PluginModel
            {
                IsSelected = true,
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault(),
                Name = Application.Current.TryFindResource("topBarProfiles").ToString().ToUpper(),
                PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 24).Select(p => p.Key).FirstOrDefault()
            };
        }

        public PluginModel GetSynapsePlugin()
        {
            // Type and PluginCode use the key whose value is 0; Name is the upper-cased
            // topBarSynapse resource.
            return new PluginModel
            {
                IsSelected = true,
                Name = Application.Current.TryFindResource("topBarSynapse").ToString().ToUpper(),
                Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault(),
                PluginCode = UtilityFunctions.pluginListDictionary.Where(p => p.Value == 0).Select(p => p.Key).FirstOrDefault()
            };
        }
    }
}
