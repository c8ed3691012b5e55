/*
 * Shows plugins in three lists split by category, plus a welcome message and a four-step
 * onboarding tutorial. On load it builds three filtered views over the view model's plugin
 * collection and hands them to list boxes. Clicking a plugin marks it selected, stores it as the
 * view model's current plugin and raises PluginSelected with its name. The tutorial step is known
 * only from which info panel is visible: Next and Back read that to pick the following step, while
 * Skip and the hyperlink hide the tutorial and store a dismissal flag through the
 * ApplicationSetting singleton.
 */
namespace Ixtelin.Welbevia.Dashboard
{
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Logging;
    using Ixtelin.Welbevia.Model;
    using Ixtelin.Welbevia.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Interaction logic for CtlDashboard.xaml
    /// </summary>
    public partial class CtlDashboard : UserControl
    {
        /// <summary>
        /// Header grid of the first tab in the host window's TabControl. It is set on load only
        /// while the tutorial flag is "0" and stays null otherwise, so every tutorial handler
        /// checks it before toggling its second child.
        /// </summary>
        public Grid HeaderGrid = null;

        /*WPF Binding props*/
        /// <summary>
        /// List of plugins
        /// </summary>
        public System.ComponentModel.ICollectionView DevicePlugins { get; set; }

        /// <summary>
        /// View over the same plugin collection as DevicePlugins, filtered to the MODULES category.
        /// </summary>
        public System.ComponentModel.ICollectionView ModulePlugins { get; set; }

        /// <summary>
        /// View over the same plugin collection, filtered to ONLINE SERVICES and sorted by
        /// ProductID.
        /// </summary>
        public System.ComponentModel.ICollectionView OnlinePlugins { get; set; }

        public CtlDashboard()
        {
            InitializeComponent();
            // View setup waits for Loaded so that the parent window and the inherited DataContext
            // can be reached; the constructor cannot rely on either.
            this.Loaded += this.CtlDashboard_Loaded;

            /*Displays welcome message on dashboard*/
            if (ApplicationSetting.GetApplicationSettingInstance().WelcomeDismiss == "1")
            {
                // The setting is a string flag and only the exact value "1" hides the message; any
                // other value, null included, leaves its visibility as declared.
                this.welcomeMessage.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        private void CtlDashboard_Loaded(object sender, RoutedEventArgs e)
        {

            // The header grid is needed only while the tutorial can still run. Any value other
            // than "0" skips the lookup and leaves HeaderGrid null, which turns off the header
            // toggling in the tutorial handlers.
            if (ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss == "0")
            {
                // Walks a fixed layout: the window's element named pluginContent, its content as a
                // UserControl, that control's content as a Grid, the grid's first child as a
                // TabControl, then its first item. Any change to that layout changes what this
                // chain finds.
                var aaa = ((((((System.Windows.Controls.ContentControl)System.Windows.Window.GetWindow(this).FindName("pluginContent")).Content as System.Windows.Controls.UserControl)).Content as Grid).Children[0] as TabControl).Items[0] as TabItem;
                this.HeaderGrid = aaa.Header as Grid;
            }

            // DataContext is expected to be a TabMenuVM. Its GetAllPlugins collection is the
            // single source shared by all three views below.
            var allPlugins = (DataContext as TabMenuVM).GetAllPlugins;
            // Separate views over one collection let each list apply its own filter and sort
            // without affecting the others.
            DevicePlugins = new CollectionViewSource() { Source = allPlugins }.View;
            // The view calls the filter once per item and keeps an item only when the predicate
            // returns true.
            DevicePlugins.Filter = new Predicate<object>(DeviceFilter);

            ModulePlugins = new CollectionViewSource() { Source = allPlugins }.View;
            ModulePlugins.Filter = new Predicate<object>(ModuleFilter);

            OnlinePlugins = new CollectionViewSource() { Source = allPlugins }.View;
            OnlinePlugins.Filter = new Predicate<object>(OnlineFilter);
            // The sort property is resolved by name at runtime, so renaming ProductID on the model
            // also requires changing this string.
            OnlinePlugins.SortDescriptions.Clear();
            OnlinePlugins.SortDescriptions.Add(new System.ComponentModel.SortDescription("ProductID", System.ComponentModel.ListSortDirection.Ascending));

            // The lists receive the views directly instead of through bindings, so the three
            // properties are read only here.
            PluginList.ItemsSource = DevicePlugins;
            PluginListModules.ItemsSource = ModulePlugins;
            PluginListOnlineServices.ItemsSource = OnlinePlugins;

        }

        private bool DeviceFilter(object item)
        {
            PluginModel plugin = item as PluginModel;
            // string.Equals is an exact, case-sensitive match, so "Devices" is excluded. A null
            // category makes ?. yield null and ?? turns that into false, which also excludes the
            // item.
            return plugin.PluginCategory?.Equals("DEVICES") ?? false;
        }

        private bool ModuleFilter(object item)
        {
            PluginModel plugin = item as PluginModel;
            // Same rule as DeviceFilter with "MODULES": exact case and null categories excluded.
            return plugin.PluginCategory?.Equals("MODULES") ?? false;
        }

        private bool OnlineFilter(object item)
        {
            PluginModel plugin = item as PluginModel;
            // Same rule with "ONLINE SERVICES", including the inner space and the upper case.
            return plugin.PluginCategory?.Equals("ONLINE SERVICES") ?? false;
        }

        public bool isFromMacroSelectDevice { get; set; }

        /// <summary>
        /// Collapses the welcome message and the ModuleStack and StackServices elements. Nothing in
        /// this control makes them visible again.
        /// </summary>
        public void HideForMacroSelectDevice()
        {
            this.welcomeMessage.Visibility = Visibility.Collapsed;
            this.ModuleStack.Visibility = Visibility.Collapsed;
            this.StackServices.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Dashboard list scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceListScroll_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // The handler must be attached to a ScrollViewer. Any other sender throws on this
                // cast, and the exception is logged rather than rethrown.
                ScrollViewer scrollViewr = (ScrollViewer)sender;
                // Delta is positive when the wheel turns away from the user, so subtracting it
                // scrolls up. For example, offset 300 with Delta 120 becomes 180.
                scrollViewr.ScrollToVerticalOffset(scrollViewr.VerticalOffset - e.Delta);
                // Marking the event handled stops the normal wheel handling from scrolling a
                // second time.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: CtlDashboard" + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void dismissLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The flag is set to "1", the value the constructor checks, so the message stays
                // hidden for later instances.
                ApplicationSetting.GetApplicationSettingInstance().WelcomeDismiss = "1";
                this.welcomeMessage.Visibility = Visibility.Collapsed;
                // UpdateSetting is called after the in-memory flag has changed, so it sees the new
                // value.
                UtilityFunctions.UpdateSetting();
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: CtlDashboard" + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Event handler fires when user selects a plugin from list
        /// </summary>
        /// <param name="sender">object that raised event</param>
        /// <param name="e">event parameters</param>
        private void PluginList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Compares exact types, so the handler acts only when the sender is exactly
                // ListBoxItem and does nothing for subclasses or other senders.
                if (sender.GetType() == typeof(ListBoxItem))
                {
                    PluginModel plugin = ((ListBoxItem)sender).DataContext as PluginModel;
                    // The plugin is flagged and stored as the view model's current plugin before
                    // the event is raised, so subscribers already see it as current. The event
                    // itself carries only the plugin's Name.
                    plugin.IsSelected = true;
                    (this.DataContext as TabMenuVM).CurentPlugin = plugin;
                    this.OnPluginSelected(new SelectedPluginEventArgs() { SelectedPlugin = plugin.Name });
                }
                
            }
            catch (Exception ex)
            {
                RzLogger.WriteLogs("Device Name: CtlDashboard" + Environment.NewLine + "Exception: " + Environment.NewLine + ex.ToString());
            }
        }

        private void PluginList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        public event EventHandler<SelectedPluginEventArgs> PluginSelected; //plugin selected.

        protected virtual void OnPluginSelected(SelectedPluginEventArgs e) //throw event plugin selected
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot turn it into null.
            EventHandler<SelectedPluginEventArgs> handler = PluginSelected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Moves the tutorial forward one step, choosing the branch from whichever info panel is
        /// visible: first to second, second to third, third to fourth. When the fourth panel is
        /// showing, no branch matches, and only the animation reset and header collapse below take
        /// effect.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            
            // Only a null DataContext is ruled out; the casts below assume it is a TabMenuVM.
            if (this.DataContext != null)
            {
                (this.DataContext as TabMenuVM).GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);

                // The header's second child is collapsed at every step and shown again only when
                // the fourth step opens.
                if (HeaderGrid != null)
                {
                    (HeaderGrid.Children[1] as Grid).Visibility = Visibility.Collapsed;
                }

                // The checks run in order, and each branch hides the panel it tested, so exactly
                // one step advances per click.
                if (this.firstInfoPanel.Visibility == Visibility.Visible)
                {
                    // Finds the first plugin type whose Type is "MOUSE" in any case through
                    // ToUpper and animates it for step two. The query runs twice, once to test and
                    // once to set.
                    if ((this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault() != null)
                    {
                        (this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault().ShowAnimation = true;
                    }

                    // Leaving the first page reveals the image and step-indicator area that the
                    // remaining steps share.
                    this.firstPage.Visibility = Visibility.Collapsed;
                    this.imagesEllipseGrid.Visibility = Visibility.Visible;
                    this.ellipsePanel.Visibility = Visibility.Visible;
                    this.firstInfoPanel.Visibility = Visibility.Collapsed;

                    this.thirdInfoPanel.Visibility = Visibility.Collapsed;
                    this.fourthInfoPanel.Visibility = Visibility.Collapsed;

                    this.secInfoPanel.Visibility = Visibility.Visible;
                    this.btnSkip.Visibility = Visibility.Collapsed;
                    this.btnBack.Visibility = Visibility.Visible;

                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnDone.Visibility = Visibility.Collapsed;
                    this.skiptxtBlock.Visibility = Visibility.Visible;

                    // The ellipses act as a step indicator: the one filled with #6D6D6F marks the
                    // current step and the others use #BDBDBD. Here the second step is marked.
                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");

                    // The thumbnail comes from the CommonResources assembly by pack URI; the part
                    // number in the file name matches the step being shown.
                    this.thumbnailContent.Fill = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Onboarding-thumb-part2.png")) };
                }
                else if (this.secInfoPanel.Visibility == Visibility.Visible)
                {
                    // Step three animates the plugin type whose Type is "PROFILES" in any case,
                    // after the earlier reset has cleared the mouse animation.
                    if ((this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault() != null)
                    {
                        (this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault().ShowAnimation = true;
                    }
                    this.firstPage.Visibility = Visibility.Collapsed;
                    this.imagesEllipseGrid.Visibility = Visibility.Visible;
                    this.ellipsePanel.Visibility = Visibility.Visible;
                    this.firstInfoPanel.Visibility = Visibility.Collapsed;

                    this.thirdInfoPanel.Visibility = Visibility.Visible;
                    this.fourthInfoPanel.Visibility = Visibility.Collapsed;
                    this.secInfoPanel.Visibility = Visibility.Collapsed;
                    this.btnSkip.Visibility = Visibility.Collapsed;
                    this.btnBack.Visibility = Visibility.Visible;

                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnDone.Visibility = Visibility.Collapsed;
                    this.skiptxtBlock.Visibility = Visibility.Visible;

                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");

                    this.thumbnailContent.Fill = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Onboarding-thumb-part3.png")) };
                }
                else if (this.thirdInfoPanel.Visibility == Visibility.Visible)
                {

                    // The final step shows the header's second child that the earlier steps kept
                    // collapsed.
                    if (HeaderGrid != null)
                    {
                        (HeaderGrid.Children[1] as Grid).Visibility = Visibility.Visible;
                    }

                    this.firstPage.Visibility = Visibility.Collapsed;
                    this.imagesEllipseGrid.Visibility = Visibility.Visible;
                    this.ellipsePanel.Visibility = Visibility.Visible;
                    this.firstInfoPanel.Visibility = Visibility.Collapsed;

                    this.thirdInfoPanel.Visibility = Visibility.Collapsed;
                    this.fourthInfoPanel.Visibility = Visibility.Visible;
                    this.secInfoPanel.Visibility = Visibility.Collapsed;
                    this.btnSkip.Visibility = Visibility.Collapsed;
                    this.btnBack.Visibility = Visibility.Visible;

                    // On the last step Next gives way to Done. The skip text becomes Hidden rather
                    // than Collapsed, so it keeps its layout space.
                    this.btnNext.Visibility = Visibility.Collapsed;
                    this.btnDone.Visibility = Visibility.Visible;
                    this.skiptxtBlock.Visibility = Visibility.Hidden;

                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");

                    this.thumbnailContent.Fill = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Onboarding-thumb-part4.png")) };
                }
            }
        }


        /// <summary>
        /// Moves the tutorial back one step using the same visibility test as Next: second to first
        /// page, third to second, fourth to third. On the first page no branch matches.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            
            if (this.DataContext != null)
            {
                (this.DataContext as TabMenuVM).GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);

                if (HeaderGrid != null)
                {
                    (HeaderGrid.Children[1] as Grid).Visibility = Visibility.Collapsed;
                }

                // Going back to the first page shows Skip, hides Back and collapses the image and
                // indicator area.
                if (this.secInfoPanel.Visibility == Visibility.Visible)
                {
                    this.firstPage.Visibility = Visibility.Visible;
                    this.firstInfoPanel.Visibility = Visibility.Visible;
                    this.imagesEllipseGrid.Visibility = Visibility.Collapsed;
                    this.ellipsePanel.Visibility = Visibility.Collapsed;
                    this.thirdInfoPanel.Visibility = Visibility.Collapsed;
                    this.fourthInfoPanel.Visibility = Visibility.Collapsed;
                    this.secInfoPanel.Visibility = Visibility.Collapsed;
                    this.btnSkip.Visibility = Visibility.Visible;
                    this.btnBack.Visibility = Visibility.Collapsed;

                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnDone.Visibility = Visibility.Collapsed;
                    this.skiptxtBlock.Visibility = Visibility.Hidden;

                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                }
                else if (this.thirdInfoPanel.Visibility == Visibility.Visible)
                {


                    // Returning to step two animates the MOUSE plugin type again, mirroring the
                    // forward step.
                    if ((this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault() != null)
                    {
                        (this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault().ShowAnimation = true;
                    }

                    this.firstPage.Visibility = Visibility.Collapsed;
                    this.firstInfoPanel.Visibility = Visibility.Collapsed;
                    this.imagesEllipseGrid.Visibility = Visibility.Visible;
                    this.ellipsePanel.Visibility = Visibility.Visible;
                    this.thirdInfoPanel.Visibility = Visibility.Collapsed;
                    this.fourthInfoPanel.Visibility = Visibility.Collapsed;

                    this.secInfoPanel.Visibility = Visibility.Visible;
                    this.btnSkip.Visibility = Visibility.Collapsed;
                    this.btnBack.Visibility = Visibility.Visible;

                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnDone.Visibility = Visibility.Collapsed;
                    this.skiptxtBlock.Visibility = Visibility.Visible;

                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");

                    this.thumbnailContent.Fill = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Onboarding-thumb-part2.png")) };
                }
                else if (this.fourthInfoPanel.Visibility == Visibility.Visible)
                {
                    // Returning to step three animates the PROFILES plugin type again, mirroring
                    // the forward step.
                    if ((this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault() != null)
                    {
                        (this.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault().ShowAnimation = true;
                    }


                    this.firstPage.Visibility = Visibility.Collapsed;
                    this.firstInfoPanel.Visibility = Visibility.Collapsed;
                    this.imagesEllipseGrid.Visibility = Visibility.Visible;
                    this.ellipsePanel.Visibility = Visibility.Visible;
                    this.thirdInfoPanel.Visibility = Visibility.Visible;
                    this.fourthInfoPanel.Visibility = Visibility.Collapsed;
                    this.secInfoPanel.Visibility = Visibility.Collapsed;
                    this.btnSkip.Visibility = Visibility.Collapsed;
                    this.btnBack.Visibility = Visibility.Visible;

                    this.btnNext.Visibility = Visibility.Visible;
                    this.btnDone.Visibility = Visibility.Collapsed;
                    this.skiptxtBlock.Visibility = Visibility.Visible;

                    this.firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");
                    this.thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#6D6D6F");
                    this.fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#BDBDBD");

                    this.thumbnailContent.Fill = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/Onboarding-thumb-part3.png")) };
                }
            }
        }

        /// <summary>
        /// Ends the tutorial by clearing every plugin-type animation, collapsing the header child
        /// and hiding the whole tutorial grid.
        /// </summary>
        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as TabMenuVM).GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);

               
            }


            // This check sits outside the DataContext test, so the header child is collapsed even
            // when no view model is set.
            if (HeaderGrid != null)
            {
                (HeaderGrid.Children[1] as Grid).Visibility = Visibility.Collapsed;
            }

            this.tutorialGrid.Visibility = Visibility.Collapsed;
            // Storing "1" makes the next Loaded skip the header lookup, so the tutorial state is
            // not rebuilt.
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "1";

            UtilityFunctions.UpdateSetting();
        }

        /// <summary>
        /// Has the same effect as Skip: animations cleared, header child collapsed, tutorial hidden
        /// and the dismissal flag stored.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as TabMenuVM).GetPluginTypeList.ToList().ForEach(x => x.ShowAnimation = false);


            }

            if (HeaderGrid != null)
            {
                (HeaderGrid.Children[1] as Grid).Visibility = Visibility.Collapsed;
            }

            this.tutorialGrid.Visibility = Visibility.Collapsed;
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "1";
            
            UtilityFunctions.UpdateSetting();
        }
    }
}
