/*
 * Advances a four-step tutorial overlay by one step each time Next is clicked. The step on screen
 * is inferred from which info panel is visible, so those Visibility values are the only step
 * state. Each advance first hides running pointer animations, then points new ones at tabs of the
 * main tab menu according to the view model's plugin type list. It then switches panels, buttons
 * and progress dots, and swaps in a preview image that depends on the theme and culture. The last
 * step replaces Next with Done.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Ixtelin.Welbevia
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Moves from step one to two, two to three, or three to four; when the fourth panel or no
        /// panel is visible, the click only collapses animations. Branches are tested in step order
        /// and each hides the panel it tested, so one click never advances more than one step.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Clears the previous step's pointers before this step shows its own; without it,
            // earlier arrows would stay on screen beside the new ones.
            CollapseAllAnimations();
            if (firstInfoPanel.Visibility == System.Windows.Visibility.Visible)
            {
                // If the named tab control is missing, or its DataContext is null or not a
                // TabMenuVM, no pointers are shown but the step still advances below.
                var mainTab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                if (mainTab != null && mainTab.DataContext != null && mainTab.DataContext is TabMenuVM)
                {
                    // Each type string is upper-cased before comparing, so an entry typed "Mouse"
                    // or "mouse" matches "MOUSE". A pointer is shown for every category with at
                    // least one entry, so several pointers can appear together.
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("MOUSE", animationPointerMouse, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYBOARD").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("KEYBOARD", animationPointerKeyboard, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "AUDIO").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("AUDIO", animationPointerHeadset, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "KEYPAD").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("KEYPAD", animationPointerKeypad, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSEMAT").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("MOUSEMAT", animationPointerMousemat, mainTab);
                    }
                    // The mat category and the combined mouse-and-mat category share the same
                    // pointer element, so when both entries exist that pointer is handed to the
                    // helper twice, once per type string.
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "MOUSE+MAT").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("MOUSE+MAT", animationPointerMousemat, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "CHROMA HDK").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("CHROMA HDK", animationPointerChromaBox, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "SYSTEM").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("SYSTEM", animationPointerCases, mainTab);
                    }
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "ACCESSORY").FirstOrDefault() != null)
                    {
                        DisplayAnimationAndSetLeftPoint("ACCESSORY", animationPointerAccessory, mainTab);
                    }
                }
                // The storyboard is taken from resources by key; FindResource throws
                // ResourceNotFoundException if the key cannot be found, which would end the click
                // before any panel switches.
                Storyboard _storyboard = new Storyboard();
                _storyboard = (Storyboard)FindResource("TutorialBackground.Step1");
                _storyboard.Begin();

                // Every overlay element is set explicitly rather than only the ones that change,
                // so the result does not depend on earlier visibility values.
                firstPage.Visibility = System.Windows.Visibility.Collapsed;
                imagesEllipseGrid.Visibility = System.Windows.Visibility.Visible;
                ellipsePanel.Visibility = System.Windows.Visibility.Visible;
                firstInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                thirdInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                fourthInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                secInfoPanel.Visibility = System.Windows.Visibility.Visible;
                btnSkip.Visibility = System.Windows.Visibility.Collapsed;
                btnBack.Visibility = System.Windows.Visibility.Visible;
                btnNext.Visibility = System.Windows.Visibility.Visible;
                btnDone.Visibility = System.Windows.Visibility.Collapsed;
                // The skip text is visible on the middle steps; step four hides it again.
                skiptxtBlock.Visibility = System.Windows.Visibility.Visible;
                // The dot for the new step gets "#212121" and the other three get "#AFAFAF", so
                // here the second dot stands out. BrushConverter parses each hex string into a new
                // SolidColorBrush.
                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");

                // The preview brush keeps the bitmap at its own pixel size (Stretch.None), centres
                // it horizontally against the top edge, and shifts it 60 device-independent units
                // down, so the image is drawn unscaled.
                ImageBrush img = new ImageBrush();
                img.AlignmentX = AlignmentX.Center;
                img.AlignmentY = AlignmentY.Top;
                img.Stretch = Stretch.None;
                img.Transform = new TranslateTransform(0, 60);
                // The theme selects the Dark or Light folder and the culture setting is appended
                // to the file name. For example, the dark theme with a culture of "en-US" resolves
                // to Images/TutorialImages/Dark/Device_en-US.png in the CommonResources assembly,
                // so each theme and culture pair needs its own file.
                if (_theme == SynapseUiTheme.DarkTheme)
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Dark/Device_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                else
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Light/Device_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                thumbnailContent.Fill = img;
            }
            else if (secInfoPanel.Visibility == System.Windows.Visibility.Visible)
            {
                // Step two to three points only at the profiles tab, and only if an entry of that
                // type exists and its IsDisabled flag is false. No background storyboard is
                // started for this step.
                var mainTab = UtilityFunctions.FindElementByName<TabControl>(MainTabMenu, "MainTab");
                if (mainTab != null && mainTab.DataContext != null && mainTab.DataContext is TabMenuVM)
                {
                    // The entry is looked up twice, first to rule out null and then to read
                    // IsDisabled, so the second lookup relies on the first having found a match.
                    if (((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault() != null)
                    {
                        if (!((TabMenuVM)mainTab.DataContext).GetPluginTypeList.Where(x => x.Type.ToUpper() == "PROFILES").FirstOrDefault().IsDisabled)
                        {
                            DisplayAnimationAndSetLeftPoint("PROFILES", animationPointerProfiles, mainTab);
                        }

                    }
                }
                // Same layout as step two, except that the third panel and the third dot become
                // active.
                firstPage.Visibility = System.Windows.Visibility.Collapsed;
                imagesEllipseGrid.Visibility = System.Windows.Visibility.Visible;
                ellipsePanel.Visibility = System.Windows.Visibility.Visible;
                firstInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                thirdInfoPanel.Visibility = System.Windows.Visibility.Visible;
                fourthInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                secInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                btnSkip.Visibility = System.Windows.Visibility.Collapsed;
                btnBack.Visibility = System.Windows.Visibility.Visible;
                btnNext.Visibility = System.Windows.Visibility.Visible;
                btnDone.Visibility = System.Windows.Visibility.Collapsed;
                skiptxtBlock.Visibility = System.Windows.Visibility.Visible;
                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");

                ImageBrush img = new ImageBrush();
                img.AlignmentX = AlignmentX.Center;
                img.AlignmentY = AlignmentY.Top;
                img.Stretch = Stretch.None;
                // Same brush settings as the previous step; only the file-name prefix differs,
                // here Profiles_.
                img.Transform = new TranslateTransform(0, 60);
                if (_theme == SynapseUiTheme.DarkTheme)
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Dark/Profiles_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                else
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Light/Profiles_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                thumbnailContent.Fill = img;
            }
            else if (thirdInfoPanel.Visibility == System.Windows.Visibility.Visible)
            {
                // The final step chooses no pointers from the plugin list. Instead it shows the
                // dashboard animation directly, after starting the step-four background
                // storyboard.
                Storyboard _storyboard = new Storyboard();
                _storyboard = (Storyboard)FindResource("TutorialBackground.Step4");
                _storyboard.Begin();

                firstPage.Visibility = System.Windows.Visibility.Collapsed;
                imagesEllipseGrid.Visibility = System.Windows.Visibility.Visible;
                ellipsePanel.Visibility = System.Windows.Visibility.Visible;
                firstInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                thirdInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                fourthInfoPanel.Visibility = System.Windows.Visibility.Visible;
                secInfoPanel.Visibility = System.Windows.Visibility.Collapsed;
                btnSkip.Visibility = System.Windows.Visibility.Collapsed;
                btnBack.Visibility = System.Windows.Visibility.Visible;
                // Next is collapsed and Done shown, which ends the forward chain: this handler has
                // no branch for the fourth panel.
                btnNext.Visibility = System.Windows.Visibility.Collapsed;
                btnDone.Visibility = System.Windows.Visibility.Visible;
                // Hidden rather than Collapsed keeps the skip text's layout space reserved, so
                // nearby elements do not shift on the last step.
                skiptxtBlock.Visibility = System.Windows.Visibility.Hidden;
                animationDashboard.Visibility = System.Windows.Visibility.Visible;

                firstEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                secEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                thirdEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#AFAFAF");
                fourthEllipse.Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#212121");

                ImageBrush img = new ImageBrush();
                img.AlignmentX = AlignmentX.Center;
                img.AlignmentY = AlignmentY.Top;
                img.Stretch = Stretch.None;
                img.Transform = new TranslateTransform(0, 60);
                // Picks the third image set by theme and culture, in the same way as the earlier
                // steps.
                if (_theme == SynapseUiTheme.DarkTheme)
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Dark/Synapse_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                else
                {
                    img.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Images/TutorialImages/Light/Synapse_" + ApplicationSetting.GetApplicationSettingInstance().CurrentCulture + ".png", UriKind.Absolute));
                }
                // Replaces the preview brush with a new one on every step, so the thumbnail always
                // shows the image for the step just entered.
                thumbnailContent.Fill = img;
            }
        }
    }
}
