/*
 * Part of the main window that sets up its plugin tiles, its custom title bar and its maximize
 * handling. LoadIxtelinCustomTiles adds five fixed online-service tiles with ProductIDs 1–5 to
 * objTabMenuVM.GetAllPlugins, and RearrangePluginTiles looks up IDs 1, 2 and 3 in that same
 * collection to push them to its end. A Win32 hook added in win_SourceInitialized answers the
 * min/max query so that a maximized window fits the nearest monitor's work area, scaled for DPI.
 * The title-bar handlers share isMouseDown, startPosition and isMaximized: MouseDown arms a drag,
 * MouseMove turns a drag into restore-and-move, and MouseUp and SizeChanged clear the flag.
 */
using Newtonsoft.Json;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.Model;
using Contract.Central;
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using Ixtelin.Welbevia.ViewModel;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Each tile's Type is found by reverse lookup: the first pluginListDictionary key whose
        /// value equals the enum's int, or the key type's default if none matches. UIType copies
        /// Type because RearrangePluginTiles filters on UIType. If a name resource is missing,
        /// TryFindResource returns null and the ToString call throws.
        /// </summary>
        private void LoadIxtelinCustomTiles()
        {
            PluginModel plugin = new PluginModel();
            plugin.Name = Application.Current.TryFindResource("registerProductWarrenty").ToString().ToUpper();
            plugin.ProductID = 1;
            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)UtilityFunctions.PluginTypeEnum.ONLINE_SERVICES).Select(p => p.Key).FirstOrDefault();
            plugin.UIType = plugin.Type;
            plugin.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/register product.png";
            plugin.PluginCategory = "ONLINE SERVICES";
            objTabMenuVM.GetAllPlugins.Add(plugin);

            plugin = new PluginModel();
            plugin.Name = Application.Current.TryFindResource("viewComptatibleDevices").ToString().ToUpper();
            plugin.ProductID = 2;
            // Only this tile takes the BRISARIA_LINKS type rather than ONLINE_SERVICES;
            // RearrangePluginTiles looks for it by that type together with ProductID 2.
            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)UtilityFunctions.PluginTypeEnum.BRISARIA_LINKS).Select(p => p.Key).FirstOrDefault();
            plugin.UIType = plugin.Type;
            plugin.PluginCategory = "ONLINE SERVICES";
            objTabMenuVM.GetAllPlugins.Add(plugin);

            plugin = new PluginModel();
            plugin.Name = Application.Current.TryFindResource("visitIxtelinStore").ToString().ToUpper();
            plugin.ProductID = 3;
            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)UtilityFunctions.PluginTypeEnum.ONLINE_SERVICES).Select(p => p.Key).FirstOrDefault();
            plugin.UIType = plugin.Type;
            plugin.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/ixtelin store.png";
            plugin.PluginCategory = "ONLINE SERVICES";
            objTabMenuVM.GetAllPlugins.Add(plugin);

            plugin = new PluginModel();
            plugin.Name = Application.Current.TryFindResource("visitIxtelinGameStore").ToString().ToUpper();
            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)UtilityFunctions.PluginTypeEnum.ONLINE_SERVICES).Select(p => p.Key).FirstOrDefault();
            plugin.UIType = plugin.Type;
            plugin.ProductID = 4;
            plugin.PluginImagePath = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/PluginImages/ixtelin store.png";
            plugin.PluginCategory = "ONLINE SERVICES";
            objTabMenuVM.GetAllPlugins.Add(plugin);

            plugin = new PluginModel();
            // This tile's name is a literal rather than a resource, so it is not localized.
            plugin.ProductID = 5;
            plugin.Name = "zVAULT";
            plugin.Type = UtilityFunctions.pluginListDictionary.Where(p => p.Value == (int)UtilityFunctions.PluginTypeEnum.ONLINE_SERVICES).Select(p => p.Key).FirstOrDefault();
            plugin.UIType = plugin.Type;
            plugin.PluginCategory = "ONLINE SERVICES";
            objTabMenuVM.GetAllPlugins.Add(plugin);
        }

        /// <summary>
        /// Moves tiles to the end in a fixed order, so the last one moved ends up last. Starting
        /// from [X, P1, P2, P3, P4, P5], where Pn has ProductID n, the moves give [X, P4, P5, P2,
        /// P1, P3]. Any exception, such as Move receiving -1 when a tile is absent, is swallowed,
        /// and moves already made stay in place.
        /// </summary>
        private void RearrangePluginTiles()
        {
            try
            {
                // These Where queries are deferred, so Count() and the later Where calls re-run
                // them against the collection as it is at that moment. IxtelinInsights is
                // different: FirstOrDefault resolves it once, to the first BRISARIA_LINKS tile.
                var SystemTools = objTabMenuVM.GetAllPlugins.Where(p => p.UIType == UtilityFunctions.pluginListDictionary.Where(q => q.Value == (int)UtilityFunctions.PluginTypeEnum.SOFTWARE_SETTINGS).Select(q => q.Key).FirstOrDefault());
                var SupportService = objTabMenuVM.GetAllPlugins.Where(p => p.UIType == UtilityFunctions.pluginListDictionary.Where(q => q.Value == (int)UtilityFunctions.PluginTypeEnum.ONLINE_SERVICES).Select(q => q.Key).FirstOrDefault());
                var IxtelinInsights = objTabMenuVM.GetAllPlugins.Where(p => p.UIType == UtilityFunctions.pluginListDictionary.Where(q => q.Value == (int)UtilityFunctions.PluginTypeEnum.BRISARIA_LINKS).Select(q => q.Key).FirstOrDefault()).FirstOrDefault();

                if (SystemTools.Count() > 0)
                {
                    var sortResult = SystemTools.OrderBy(x => x.Name);
                }

                // The reordering runs only when at least one ONLINE_SERVICES tile exists.
                if (SupportService.Count() > 0)
                {
                    // Move with a target of Count - 1 takes the item out and puts it last. The
                    // BRISARIA_LINKS tile with ProductID 2 goes first, so the tiles moved after it
                    // end up behind it.
                    objTabMenuVM.GetAllPlugins.Move(objTabMenuVM.GetAllPlugins.IndexOf(objTabMenuVM.GetAllPlugins.Where(p => p.ProductID == 2 && p.UIType == UtilityFunctions.pluginListDictionary.Where(q => q.Value == (int)UtilityFunctions.PluginTypeEnum.BRISARIA_LINKS).Select(q => q.Key).FirstOrDefault()).FirstOrDefault()), objTabMenuVM.GetAllPlugins.Count - 1);
                    // When this is the same tile moved just above, it is already last and stays
                    // there.
                    if (IxtelinInsights != null)
                        objTabMenuVM.GetAllPlugins.Move(objTabMenuVM.GetAllPlugins.IndexOf(IxtelinInsights), objTabMenuVM.GetAllPlugins.Count - 1);
                    objTabMenuVM.GetAllPlugins.Move(objTabMenuVM.GetAllPlugins.IndexOf(SupportService.Where(p => p.ProductID == 1).FirstOrDefault()), objTabMenuVM.GetAllPlugins.Count - 1);
                    objTabMenuVM.GetAllPlugins.Move(objTabMenuVM.GetAllPlugins.IndexOf(SupportService.Where(p => p.ProductID == 3).FirstOrDefault()), objTabMenuVM.GetAllPlugins.Count - 1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Selects the plugin whose Name equals the clicked slide-in entry's Name, taking the first
        /// match, or null if none matches. It then unchecks the current-module toggle.
        /// </summary>
        private void ListBox_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ListBoxItem listViewItem = sender as ListBoxItem;
            if (listViewItem != null)
            {
                SlideInMenuModel slidingMenu = listViewItem.Content as SlideInMenuModel;
                String moduleName = slidingMenu.Name;
                objTabMenuVM.CurentPlugin = objTabMenuVM.GetAllPlugins.Where(p => p.Name == moduleName).FirstOrDefault();

                btncurrentModuleButton.IsChecked = false;
            }
        }

        /// <summary>
        /// After the storyboard ends, every tab in the plugin sub-menu is shown at full opacity and
        /// enabled again. Each item is cast to TabItem, so the loop expects the tab items to be
        /// TabItem instances.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            var tabPluginSubMenu = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
            if (tabPluginSubMenu != null)
            {
                for (int i = 0; i < tabPluginSubMenu.Items.Count; i++)
                {
                    (tabPluginSubMenu.Items[i] as TabItem).Opacity = 1.0;
                    (tabPluginSubMenu.Items[i] as TabItem).IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Win32 window-procedure hook. Only 0x0024 (WM_GETMINMAXINFO) is handled. Setting handled
        /// keeps WPF's default processing from overwriting the adjusted MINMAXINFO; every other
        /// message is left for normal handling.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return (IntPtr)0;
        }

        /// <summary>
        /// The HWND exists from SourceInitialized onward, so this is the earliest point where the
        /// hook can be attached, before the first min/max query is answered.
        /// </summary>
        private void win_SourceInitialized(object sender, EventArgs e)
        {
            System.IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Reads the MINMAXINFO that lParam points to and fills in the maximized position and size
        /// and the minimum track size, all in device pixels. It then writes the struct back to the
        /// same memory so Windows uses the new values.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // The device transform comes from the application's main window. M11 and M22 are the
            // DIP-to-pixel scale factors, e.g. 1.5 at 144 DPI.
            Matrix m = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            double dpiWidthFactor = m.M11;
            double dpiHeightFactor = m.M22;
            // If no monitor is found, the struct is written back unchanged.
            if (monitor != System.IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor, so it is the work area's
                // offset from the monitor's edge. With a 40 px taskbar on the left, rcMonitor.left
                // = 0 and rcWork.left = 40, giving x = 40.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                // The maximized size is the work area, e.g. 1920 - 40 = 1880 px wide, so a
                // maximized window does not cover the taskbar.
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);


                // If the window is larger than the work area in pixels, it is shrunk and pinned to
                // the left. At 1.5 scale, a 1400 DIP window is 2100 px, which is more than 1880,
                // so Width becomes 1880 / 1.5 ≈ 1253.3 DIPs.
                if (this.ActualWidth * dpiWidthFactor > mmi.ptMaxSize.x)
                {
                    this.Width = mmi.ptMaxSize.x / dpiWidthFactor;
                    this.Left = 0;
                }
                if (this.ActualHeight * dpiHeightFactor > mmi.ptMaxSize.y)
                {
                    this.Height = mmi.ptMaxSize.y / dpiHeightFactor;
                    // MinHeight is lowered to 100 DIPs below the new height so that the shrunk
                    // height does not fall under the minimum.
                    this.MinHeight = this.Height - 100;
                    this.Top = 0;
                }

                // The minimum track size is converted from DIPs to pixels. Convert.ToInt16 rounds
                // to the nearest whole number and throws OverflowException if the value is above
                // 32767.
                mmi.ptMinTrackSize.x = Convert.ToInt16(this.MinWidth * dpiWidthFactor);
                mmi.ptMinTrackSize.y = Convert.ToInt16(this.MinHeight * dpiHeightFactor);
            }

            Marshal.StructureToPtr(mmi, lParam, true);
        }

        private void win_Loaded(object sender, RoutedEventArgs e)
        {
            // Switches this window to software-only rendering. The cast expects the presentation
            // source to be an HwndSource.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
        }

        /// <summary>
        /// The clicked button is identified by comparing its text with each localized popup label,
        /// and the first match decides the action. The avatar popup is closed after every click,
        /// even one that matches no label.
        /// </summary>
        private void MenuItemClick(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Content.ToString() == System.Windows.Application.Current.TryFindResource("PopUpViewProfile").ToString())
            {
                this._accounts.ShowPage(BrisaRiaPagesEnum.Profile);
            }
            else if (((Button)sender).Content.ToString() == System.Windows.Application.Current.TryFindResource("PopUpChangePassword").ToString())
            {
                this._accounts.ShowPage(BrisaRiaPagesEnum.ChangePassword);
            }
            else if (((Button)sender).Content.ToString() == System.Windows.Application.Current.TryFindResource("PopUpSignOut").ToString())
            {
                this._accounts.Logout();
            }
            else if (((Button)sender).Content.ToString() == System.Windows.Application.Current.TryFindResource("PopUpFeedback").ToString())
            {
                this._accounts.ShowFeedback();
            }
            else if (((Button)sender).Content.ToString() == System.Windows.Application.Current.TryFindResource("PopUpExit").ToString())
            {
                BrisaRiaClientUI.Instance().OnAppExit();
            }

            rzAvatarPop.IsOpen = false;
        }

        /// <summary>
        /// Builds a BitmapImage whose StreamSource is a MemoryStream over the given bytes.
        /// BeginInit and EndInit bracket the property setup, as BitmapImage requires.
        /// </summary>
        private static System.Windows.Media.ImageSource ByteToImage(byte[] imageData)
        {
            BitmapImage biImg = new BitmapImage();
            MemoryStream memStream = new MemoryStream(imageData, 0, imageData.Length);
            memStream.Write(imageData, 0, imageData.Length);
            biImg.BeginInit();
            biImg.StreamSource = memStream;
            biImg.EndInit();

            return biImg;
        }

        /// <summary>
        /// Resizes the overlay masks, saves the window size and updates the maximize state on every
        /// size change.
        /// </summary>
        private void win_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (rectMaskSystemMenu.Visibility == Visibility.Visible)
            {
                // The visible masks stretch to the window's width and to the height of their menu
                // grids; the plugin mask is 3 DIPs shorter than its grid.
                rectMaskSystemMenu.Width = this.ActualWidth;
                rectMaskSystemMenu.Height = gridSystemMenu.ActualHeight;
            }

            if (rectMaskPluginMenu.Visibility == Visibility.Visible)
            {
                rectMaskPluginMenu.Width = this.ActualWidth;
                rectMaskPluginMenu.Height = gridPluginMenu.ActualHeight - 3;
            }

            // The size is saved to the settings only for a non-maximized window while
            // IsLastMaximized is false, so the saved size is the last normal one.
            if (!ApplicationSetting._instance.IsLastMaximized && WindowState != System.Windows.WindowState.Maximized)
            {
                ApplicationSetting._instance.LastSetAppWidth = this.ActualWidth;
                ApplicationSetting._instance.LastSetAppHeight = this.ActualHeight;
                UtilityFunctions.UpdateSetting();
            }

            // When the window has just become maximized, the buttons switch to Restore, and
            // isMouseDown is cleared so that MouseMove does not take the press that caused the
            // maximize as a drag-to-restore.
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                MainTabMenu.HideProductSelector();
                btnMax.Visibility = Visibility.Hidden;
                btnRestore.Visibility = Visibility.Visible;
                isMaximized = true;
                isMouseDown = false;
            }
        }

        /// <summary>
        /// Drag-to-restore. While the window is maximized and the left button is held after a
        /// title-bar press, moving more than 10 DIPs from startPosition restores the window and
        /// starts a drag. A move from (100,5) to (106,13) covers exactly 10 (√(36+64)), so nothing
        /// happens until the cursor passes that distance.
        /// </summary>
        private void gridSystemMenu_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && WindowState == System.Windows.WindowState.Maximized)
            {
                if (isMouseDown)
                {
                    Point mousePosition = e.GetPosition(null);

                    if (Math.Abs(Math.Sqrt(Math.Pow(mousePosition.X - startPosition.X, 2) + Math.Pow(mousePosition.Y - startPosition.Y, 2))) > 10)
                    {
                        var currentWidth = this.ActualWidth;
                        WindowState = System.Windows.WindowState.Normal;
                        Rect workingArea = System.Windows.SystemParameters.WorkArea;

                        // A grab in the left half of the maximized width puts the restored window
                        // at the left edge. Otherwise the window is aligned with the work area's
                        // right edge.
                        if (mousePosition.X < (currentWidth / 2))
                            this.Left = 0;
                        else
                            this.Left = workingArea.Right - this.ActualWidth;

                        this.Top = 0;
                        MainTabMenu.HideProductSelector();
                        System.Windows.Application myApp = System.Windows.Application.Current;
                        string deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;

                        btnRestore.Visibility = Visibility.Hidden;
                        btnMax.Visibility = Visibility.Visible;
                        isMaximized = false;

                        //Code added to update UI whenever resolution change if current page is plugin
                        var tabPluginSubMenu = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                        if (tabPluginSubMenu != null && objPlugin != null)
                        {
                            // The plugin is told about the new size state so that its sub-menu
                            // tabs can adapt.
                            objPlugin.OnPluginStateChanged(isMaximized, tabPluginSubMenu);
                        }

                        // DragMove needs the left button to be down, which the check at the top of
                        // this handler ensures.
                        DragMove();

                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while the tutorial overlay is visible. Any button arms isMouseDown, but
        /// only the left button records startPosition, the reference point for drag-to-restore.
        /// </summary>
        private void gridSystemMenu_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (tutorialContainer.Visibility != System.Windows.Visibility.Visible)
            {
                isMouseDown = true;

                if (e.ChangedButton == MouseButton.Left)
                {
                    startPosition = e.GetPosition(null);
                }

                // A left double-click toggles maximize, but only when the event source is the
                // ListBox named ModulesListBox.
                if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
                {
                    if ((e.Source is ListBox) && (e.Source as ListBox).Name == "ModulesListBox")
                    {
                        if (WindowState == System.Windows.WindowState.Maximized)
                        {
                            MainTabMenu.HideProductSelector();
                            System.Windows.Application myApp = System.Windows.Application.Current;

                            WindowState = System.Windows.WindowState.Normal;
                            string deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;


                            btnRestore.Visibility = Visibility.Hidden;
                            btnMax.Visibility = Visibility.Visible;
                            isMaximized = false;

                            //Code added to update UI whenever resolution change if current page is plugin
                            var tabPluginSubMenu = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                            if (tabPluginSubMenu != null && objPlugin != null)
                            {
                                objPlugin.OnPluginStateChanged(isMaximized, tabPluginSubMenu);
                            }

                        }
                        else
                        {
                            MainTabMenu.HideProductSelector();
                            System.Windows.Application myApp = System.Windows.Application.Current;
                            // Maximizing here also raises SizeChanged, where isMouseDown is
                            // cleared.
                            WindowState = System.Windows.WindowState.Maximized;
                            string deviceName = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name;

                            btnMax.Visibility = Visibility.Hidden;
                            btnRestore.Visibility = Visibility.Visible;
                            isMaximized = true;

                            //Code added to update UI whenever resolution change if current page is plugin
                            var tabPluginSubMenu = this.FindElementByName<TabControl>(pluginContent, "tbPluginSubMenu");
                            if (tabPluginSubMenu != null && objPlugin != null)
                            {
                                objPlugin.OnPluginStateChanged(isMaximized, tabPluginSubMenu);
                            }

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Disarms drag-to-restore, so a later move with the button up cannot restore the window.
        /// </summary>
        private void gridSystemMenu_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }


        /// <summary>
        /// Hides every pointer and the dashboard animation, so that DisplayAnimationAndSetLeftPoint
        /// can then show just one.
        /// </summary>
        private void CollapseAllAnimations()
        {
            animationPointerMouse.Visibility = Visibility.Hidden;
            animationPointerKeyboard.Visibility = Visibility.Hidden;
            animationPointerChromaBox.Visibility = Visibility.Hidden;
            animationPointerKeypad.Visibility = Visibility.Hidden;
            animationPointerMousemat.Visibility = Visibility.Hidden;
            animationPointerHeadset.Visibility = Visibility.Hidden;
            animationPointerCases.Visibility = Visibility.Hidden;
            animationPointerAccessory.Visibility = Visibility.Hidden;
            animationPointerProfiles.Visibility = Visibility.Hidden;
            animationDashboard.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows a pointer and centers it horizontally under the tab whose plugin type matches
        /// `type`, ignoring case. A tab at X = 200 (relative to the window) and 80 DIPs wide gives
        /// Canvas.Left = 240. The matching tab's container must already be generated, because its
        /// position is read from that container.
        /// </summary>
        private void DisplayAnimationAndSetLeftPoint(String type, Grid animationPointer, TabControl mainTab)
        {
            animationPointer.Visibility = Visibility.Visible;
            int index = (mainTab.DataContext as TabMenuVM).GetPluginTypeList.IndexOf((mainTab.DataContext as TabMenuVM).GetPluginTypeList.Where(x => x.Type.ToUpper() == type.ToUpper()).FirstOrDefault());
            FrameworkElement fe = mainTab.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement;
            Point addTabRelativePoint = fe.TransformToAncestor(this).Transform(new Point(0, 0));
            Canvas.SetLeft(animationPointer, addTabRelativePoint.X + (fe.ActualWidth / 2));
        }

        #region Proprietary

        /// <summary>
        /// Integer edges in Win32 RECT field order (left, top, right, bottom), used inside
        /// MONITORINFO.
        /// </summary>
        internal struct RECT
        {
            public int left, top, right, bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
        }

        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Declared as a class so that it is marshaled by reference to GetMonitorInfo. Its field
        /// order and sequential layout match the Win32 MONITORINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal sealed class MONITORINFO
        {
            /// <summary>
            /// cbSize is set to the struct's marshaled size, which Win32 requires before
            /// GetMonitorInfo fills in the rest.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MainWindow.MONITORINFO));
            public MainWindow.RECT rcMonitor = new MainWindow.RECT();
            public MainWindow.RECT rcWork = new MainWindow.RECT();
            public int dwFlags;
        }

        #endregion
    }
}
