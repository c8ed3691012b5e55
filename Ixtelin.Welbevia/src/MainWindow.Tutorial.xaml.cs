/*
 * Drives backward navigation and exit for a four-step dashboard tutorial drawn over the main
 * window. The visible info panel (first, second, third or fourth) marks the current step. Going
 * back sets panel, button and step-ellipse visibility for the previous step, shows pointers at the
 * matching tabs of the main tab menu, and swaps the thumbnail image by theme and culture.
 * Skipping, finishing or following the hyperlink all end the tutorial the same way and save a
 * dismissal flag. Each pointer grid starts and stops its own storyboard when its visibility
 * changes, through CanvasAnimationIsVisibleChanged.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.DynamicTabMenuControl;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.SettingWindow;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Steps back one step based on which info panel is visible, checked second, third, fourth
        /// in that order; on the first step no branch matches and only CollapseAllAnimations runs.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Called before any branch, so the pointers a branch displays are handled after it.
            CollapseAllAnimations();

            // Second step back to first: plays the reverse background storyboard, shows the first
            // page with Skip and Next, and hides the ellipse grid and panel.
            if (secInfoPanel.Visibility == Visibility.Visible)
            {
                Storyboard _myStoryboard = new Storyboard();
                // FindResource throws if the key is missing, and the as-cast yields null when the
                // resource is not a Storyboard, so the key must name a Storyboard resource.
                _myStoryboard = (this.FindResource("TutorialBackground.Step1Reverse") as Storyboard);
                _myStoryboard.Begin();

                firstPage.Visibility = Visibility.Visible;
                firstInfoPanel.Visibility = Visibility.Visible;
                imagesEllipseGrid.Visibility = Visibility.Collapsed;
                ellipsePanel.Visibility = Visibility.Collapsed;
                thirdInfoPanel.Visibility = Visibility.Collapsed;
                fourthInfoPanel.Visibility = Visibility.Collapsed;
                secInfoPanel.Visibility = Visibility.Collapsed;

                btnSkip.Visibility = Visibility.Visible;
                btnBack.Visibility = Visibility.Collapsed;
                btnNext.Visibility = Visibility.Visible;
                btnDone.Visibility = Visibility.Collapsed;
                // Hidden rather than Collapsed keeps the text block's layout space on the first
                // page.
                skiptxtBlock.Visibility = Visibility.Hidden;

                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
            }
            else if (thirdInfoPanel.Visibility == Visibility.Visible)
            {
                // Third step back to second. Pointers need the "MainTab" TabControl inside
                // MainTabMenu and a TabMenuVM data context; if either is missing, no pointers are
                // shown but the panels still switch.
                TabControl tabControl = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                if (tabControl != null)
                {
                    if (tabControl.DataContext != null && tabControl.DataContext is TabMenuVM)
                    {
                        // Each plugin type present in GetPluginTypeList gets its pointer shown
                        // through DisplayAnimationAndSetLeftPoint. Type is upper-cased before
                        // comparison, so "Mouse" and "MOUSE" both match, and a type that is absent
                        // leaves its pointer untouched.
                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("MOUSE", animationPointerMouse, tabControl);
                        }


                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYBOARD").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("KEYBOARD", animationPointerKeyboard, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "AUDIO").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("AUDIO", animationPointerHeadset, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYPAD").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("KEYPAD", animationPointerKeypad, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSEMAT").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("MOUSEMAT", animationPointerMousemat, tabControl);
                        }

                        // MOUSEMAT and MOUSE+MAT both pass animationPointerMousemat, so when both
                        // types exist the same pointer element is handled twice and the later call
                        // acts last.
                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE+MAT").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("MOUSE+MAT", animationPointerMousemat, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "CHROMA HDK").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("CHROMA HDK", animationPointerChromaBox, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "SYSTEM").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("SYSTEM", animationPointerCases, tabControl);
                        }

                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "ACCESSORY").FirstOrDefault() != null)
                        {
                            DisplayAnimationAndSetLeftPoint("ACCESSORY", animationPointerAccessory, tabControl);
                        }
                    }
                }

                // Unlike the other two branches, no reverse background storyboard is begun when
                // entering the second step.
                firstPage.Visibility = Visibility.Collapsed;
                firstInfoPanel.Visibility = Visibility.Collapsed;
                imagesEllipseGrid.Visibility = Visibility.Visible;
                ellipsePanel.Visibility = Visibility.Visible;
                thirdInfoPanel.Visibility = Visibility.Collapsed;
                fourthInfoPanel.Visibility = Visibility.Collapsed;
                secInfoPanel.Visibility = Visibility.Visible;

                btnSkip.Visibility = Visibility.Collapsed;
                btnBack.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Visible;
                btnDone.Visibility = Visibility.Collapsed;
                skiptxtBlock.Visibility = Visibility.Visible;

                // The step being entered has its ellipse filled "#212121" while the other three
                // get "#AFAFAF"; here the second ellipse is marked.
                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");


                // Builds the thumbnail brush: the image is not scaled (Stretch.None), is centered
                // horizontally, pinned to the top and shifted 60 units down.
                ImageBrush imgBrush = new ImageBrush();
                imgBrush.AlignmentX = AlignmentX.Center;
                imgBrush.AlignmentY = AlignmentY.Top;
                imgBrush.Stretch = Stretch.None;
                imgBrush.Transform = new TranslateTransform(0, 60);
                // The image path combines the theme folder with the current culture; with a
                // culture value "xx" in the dark theme the resource is
                // Images/TutorialImages/Dark/Device_xx.png inside the CommonResources assembly, so
                // an image is needed for each culture and theme in use.
                if (_theme == SynapseUiTheme.Dark)
                {
                    imgBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Dark/Device_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                else
                {
                    imgBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Light/Device_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                thumbnailContent.Fill = imgBrush;
            }
            else if (fourthInfoPanel.Visibility == Visibility.Visible)
            {
                // Fourth step back to third, with the same TabControl and data-context checks as
                // the branch above.
                TabControl tabControl = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                if (tabControl != null)
                {
                    if (tabControl.DataContext != null && tabControl.DataContext is TabMenuVM)
                    {
                        // The PROFILES pointer is shown only when that entry exists and is not
                        // disabled; the lookup runs twice, once to test for the entry and once to
                        // read IsDisabled.
                        if (((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault() != null)
                        {
                            if (!((TabMenuVM)tabControl.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault().IsDisabled)
                            {
                                DisplayAnimationAndSetLeftPoint("PROFILES", animationPointerProfiles, tabControl);
                            }
                        }
                    }
                }
                Storyboard _myStoryboard = new Storyboard();
                _myStoryboard = (this.FindResource("TutorialBackground.Step4Reverse") as Storyboard);
                // Reverses the fourth step's background transition before the third step's panels
                // are shown.
                _myStoryboard.Begin();

                firstPage.Visibility = Visibility.Collapsed;
                firstInfoPanel.Visibility = Visibility.Collapsed;
                imagesEllipseGrid.Visibility = Visibility.Visible;
                ellipsePanel.Visibility = Visibility.Visible;
                thirdInfoPanel.Visibility = Visibility.Visible;
                fourthInfoPanel.Visibility = Visibility.Collapsed;
                secInfoPanel.Visibility = Visibility.Collapsed;

                btnSkip.Visibility = Visibility.Collapsed;
                btnBack.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Visible;
                btnDone.Visibility = Visibility.Collapsed;
                skiptxtBlock.Visibility = Visibility.Visible;

                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                // Marks the third ellipse as the current step.
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");

                ImageBrush imgBrush = new ImageBrush();
                imgBrush.AlignmentX = AlignmentX.Center;
                imgBrush.AlignmentY = AlignmentY.Top;
                imgBrush.Stretch = Stretch.None;
                imgBrush.Transform = new TranslateTransform(0, 60);
                // Same theme and culture selection as the device image, but with the Profiles_
                // prefix.
                if (_theme == SynapseUiTheme.Dark)
                {
                    imgBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Dark/Profiles_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                else
                {
                    imgBrush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Light/Profiles_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                thumbnailContent.Fill = imgBrush;
            }
        }

        /// <summary>
        /// Ends the tutorial from whichever step is showing.
        /// </summary>
        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            Storyboard _myStoryboard = new Storyboard();
            _myStoryboard = (this.FindResource("TutorialBackground.StepFinish") as Storyboard);
            _myStoryboard.Begin();

            // Resizing is turned back on for win when the tutorial ends.
            win.ResizeMode = ResizeMode.CanResize;
            CollapseAllAnimations();
            // The flag is set to "1" before UpdateSetting so the saved settings include the
            // dismissal.
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "1";
            UtilityFunctions.UpdateSetting();

        }

        /// <summary>
        /// Same ending as btnSkip_Click; only the order of CollapseAllAnimations and the resize
        /// restore differs.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Storyboard _myStoryboard = new Storyboard();
            _myStoryboard = (this.FindResource("TutorialBackground.StepFinish") as Storyboard);
            _myStoryboard.Begin();
            CollapseAllAnimations();

            win.ResizeMode = ResizeMode.CanResize;
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "1";
            UtilityFunctions.UpdateSetting();
        }

        /// <summary>
        /// Finish button of the last step; runs the same end-of-tutorial steps as skip.
        /// </summary>
        private void btnDone_Click(object sender, RoutedEventArgs e)
        {
            Storyboard _myStoryboard = new Storyboard();
            _myStoryboard = (this.FindResource("TutorialBackground.StepFinish") as Storyboard);
            _myStoryboard.Begin();

            CollapseAllAnimations();

            win.ResizeMode = ResizeMode.CanResize;
            ApplicationSetting.GetApplicationSettingInstance().DashboardTutorialDismiss = "1";

            UtilityFunctions.UpdateSetting();

        }

        /// <summary>
        /// starts or stops the animation of a pointer grid when its visibility changes
        /// </summary>
        private void CanvasAnimationIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The resource key comes from the sender's name: a grid named "animationPointerMouse"
            // looks up "animationPointerMouseStoryboard". A sender that is not a Grid, or has no
            // name, is ignored.
            var name = (sender as Grid)?.Name;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // TryFindResource returns null for a missing key, so a grid without a matching
            // resource is skipped without error.
            var storyboard = (BeginStoryboard)TryFindResource(string.Concat(name, @"Storyboard"));
            if (storyboard == null)
            {
                return;
            }

            // e.NewValue holds the new IsVisible value: true starts the storyboard, false stops
            // it.
            if (((bool)e.NewValue))
            {
                // Beginning with isControllable set to true is what lets the later Stop on the
                // same element halt this run; a storyboard begun as non-controllable ignores Stop.
                storyboard.Storyboard.Begin(sender as FrameworkElement, true);
            }
            else
            {
                storyboard.Storyboard.Stop(sender as FrameworkElement);
            }
        }
    }
}
