/*
 * A WPF user control for editing a macro's keybinds, whose handlers read and write a Keybinds
 * model held in DataContext. Playback options come from the model's list, and choosing the option
 * with Id 1 shows a repeat counter. The increase, decrease, arrow-key and text handlers keep that
 * counter between 1 and 99 and store it in MacroModel.RepeatCount. Header and label text are
 * loaded from application resources on Loaded and again on each UtilityFunctions.LanguageChange,
 * which is subscribed on Loaded and removed on Unloaded. Cancel asks a configurator host for a
 * plugin view and places it in the window's pluginContent.
 */
namespace Ixtelin.Welbevia.MacroKeybindControl
{
    using Contract.MacroLib;
    using Ixtelin.Welbevia.Common;
    using Ixtelin.Welbevia.Configurator;
    using Ixtelin.Welbevia.Model;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using global::Welbevia.Macros.Plugins.IMacroPluginLib;


    public partial class KeyBindControl : UserControl
    {
        /// <summary>
        /// Defaults to true, and its change callback passes the new value to
        /// OnCanAddRowsPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty CanAddRowsProperty = DependencyProperty.Register("CanAddRows", typeof(bool), typeof(KeyBindControl), new FrameworkPropertyMetadata(true, CanAddRowsPropertyChanged));
        /// <summary>
        /// Registered under the name "InCustomize" used by the wrapper property and defaults to
        /// false; each change reruns OnInCustomizePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty InCustomizeDisplayProperty = DependencyProperty.Register("InCustomize", typeof(bool), typeof(KeyBindControl), new FrameworkPropertyMetadata(false, InCustomizeDisplayPropertyChanged));
        
        private const int minvalue = 1; // Repetition count default minimum Value
        private const int maxvalue = 99; // Repetition count default Maximum Value
        /// <summary>
        /// Read only in KeyBindControl_DataContextChanged, so it must be set to Sequence before a
        /// Keybinds is assigned for the extra playback option to be added.
        /// </summary>
        public MacroType LocalMacroType = MacroType.Normal;

        private bool setPlayBackEnabelDisable = false;
        public KeyBindControl()
        {
            // Must come first, because the SetPlayBackEnabelDisable setter below touches
            // ddlPlayback, which exists only once the XAML is loaded.
            this.InitializeComponent();
            this.LocalMacroType = MacroType.Normal;
            this.Loaded += KeyBindControl_Loaded;
            this.Unloaded += KeyBindControl_Unloaded;
            this.DataContextChanged += KeyBindControl_DataContextChanged;
            SetPlayBackEnabelDisable = false;
        }


        public void SetDeviceName(string deviceName)
        {
            this.txtDeviceName.Text = deviceName;
        }

        /// <summary>
        /// Write-only; storing the flag and setting ddlPlayback.IsEnabled happen together, so the
        /// field holds the value last passed through here.
        /// </summary>
        public bool SetPlayBackEnabelDisable
        {
            set
            {
                setPlayBackEnabelDisable = value;
                ddlPlayback.IsEnabled = value;
            }
        }

        private void KeyBindControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {


            // The exact-type test rejects null and also any subclass of Keybinds.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(Keybinds))
            {
                // Sequence macros get an extra "Play_Sequence" option with Id 4 appended to the
                // model's own list, labelled from the current language resources.
                if (this.LocalMacroType == MacroType.Sequence)
                {
                    ((Keybinds)this.DataContext).MacroModel.PlaybackOptions.Add(new PlaybackOption { Option = Application.Current.TryFindResource("Play_Sequence").ToString(), Id = 4, Key = "Play_Sequence" });

                }
            }
        }

        private void KeyBindControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing here and unsubscribing in KeyBindControl_Unloaded limits the static
            // event's reference to this control to the time it is loaded.
            UtilityFunctions.LanguageChange += this.UtilityFunctions_LanguageChanged;
            // Resource text is looked up again at load time, so the header matches the current
            // InCustomize value and language.
            this.OnInCustomizePropertyChanged(this.InCustomize);
            this.txtProfile.Text = Application.Current.TryFindResource("Playback_Option").ToString().ToUpper();
        }

        private void UtilityFunctions_LanguageChanged()
        {
            this.OnInCustomizePropertyChanged(this.InCustomize);
            this.txtProfile.Text = Application.Current.TryFindResource("Playback_Option").ToString().ToUpper();

            if (this.DataContext != null && this.DataContext is Keybinds)
            {
                // A focused key box is skipped, so text being edited there is not replaced by the
                // translated "Unassigned" placeholder.
                if (!((Keybinds)this.DataContext).SelectedKey.IsFocused)
                {
                    ((Keybinds)this.DataContext).SelectedKey.DefaultValue = Application.Current.TryFindResource("Unassigned").ToString();
                }
                // Each option refreshes its own label in place; the list is not rebuilt, so an
                // added Sequence entry is kept.
                foreach (PlaybackOption p in ((Keybinds)this.DataContext).MacroModel.PlaybackOptions)
                {
                    p.UpdateTranslations();
                }
            }
        }

        private void KeyBindControl_Unloaded(Object sender, RoutedEventArgs e)
        {
            UtilityFunctions.LanguageChange -= this.UtilityFunctions_LanguageChanged;
        }

        private void scrollViewerKeyBinds_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only a scrollbar set to Visible takes over the wheel; with Auto, Hidden or Disabled
            // the event passes on untouched.
            if (this.scrollViewerKeyBinds.VerticalScrollBarVisibility != ScrollBarVisibility.Visible)
            {
                return;
            }

            // Marking the preview event handled keeps inner elements from also scrolling on the
            // same wheel turn.
            e.Handled = true;
            // Subtracting Delta turns a forward wheel notch (Delta 120) into a move of 120 offset
            // units toward the top.
            this.scrollViewerKeyBinds.ScrollToVerticalOffset(scrollViewerKeyBinds.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// RemovedKeybind is assigned first, so it still holds the selected item after that item
        /// leaves GetKeybindItems.
        /// </summary>
        private void RemoveKeybind_Click(object sender, RoutedEventArgs e)
        {
            ((Keybinds)this.DataContext).RemovedKeybind = ((Keybinds)this.DataContext).SelectedKeybind;
            ((Keybinds)this.DataContext).GetKeybindItems.Remove(((Keybinds)this.DataContext).SelectedKeybind);
        }

        private void CancelKeyBind_Click(object sender, RoutedEventArgs e)
        {
            // The button's grandparent is taken as the details panel and its parent as the row
            // Grid; the casts require exactly this nesting.
            var binDetailsPanel = (StackPanel)((FrameworkElement)((Button)sender).Parent).Parent;
            var gridPanel = (Grid)binDetailsPanel.Parent;
            var stkKeybind = (StackPanel)gridPanel.FindName("stkKeybind");
            var closeButton = (Canvas)gridPanel.FindName("BinButton");
            // Hides the details panel and shows again the two elements that BinButton_MouseUp
            // collapses.
            binDetailsPanel.Visibility = Visibility.Collapsed;
            stkKeybind.Visibility = Visibility.Visible;
            closeButton.Visibility = Visibility.Visible;
        }

        private void BinButton_MouseUp(object sender, MouseEventArgs e)
        {
            // The canvas sits directly in the row Grid, where stkKeybind and warningPanel are
            // found by name.
            var gridPanel = (Grid)((Canvas)sender).Parent;
            var stkKeybind = (StackPanel)gridPanel.FindName("stkKeybind");
            var warningPanel = (StackPanel)gridPanel.FindName("warningPanel");
            // Swaps the keybind row and its bin button for the warning panel; CancelKeyBind_Click
            // reverses the first two.
            stkKeybind.Visibility = Visibility.Collapsed;
            ((Canvas)sender).Visibility = Visibility.Collapsed;
            warningPanel.Visibility = Visibility.Visible;
        }

        public bool CanAddRows
        {
            get { return (bool)this.GetValue(CanAddRowsProperty); }
            set { this.SetValue(CanAddRowsProperty, value); }
        }

        /// <summary>
        /// Static callback required by the metadata; it casts the owner and forwards the new value
        /// to the instance method.
        /// </summary>
        private static void CanAddRowsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool output = (bool)e.NewValue;
            ((KeyBindControl)d).OnCanAddRowsPropertyChanged(output);
        }

        private void OnCanAddRowsPropertyChanged(bool isVisible)
        {
        }

        /// <summary>
        /// Gets/Sets if Keybind control is in customize mode
        /// </summary>
        public bool InCustomize
        {
            get { return (bool)this.GetValue(InCustomizeDisplayProperty); }
            set { this.SetValue(InCustomizeDisplayProperty, value); }
        }

        private static void InCustomizeDisplayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool output = (bool)e.NewValue;
            ((KeyBindControl)d).OnInCustomizePropertyChanged(output);
        }

        /// <summary>
        /// Both header strings are fetched at call time, so calling this after a language change
        /// picks up the new text.
        /// </summary>
        private void OnInCustomizePropertyChanged(bool inCustomize)
        {
            if (inCustomize)
            {
                this.HeaderText.Text = Application.Current.TryFindResource("SelectKey").ToString();
                this.InDeviceStack.Visibility = Visibility.Visible;
            }
            else
            {
                this.HeaderText.Text = Application.Current.TryFindResource("MacroChooseDevice").ToString();
                this.InDeviceStack.Visibility = Visibility.Collapsed;
            }
        }

        private void btnAddKeybind_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips IsKeySelected between true and false.
            if (((Keybinds)this.DataContext).IsKeySelected)
            {
                ((Keybinds)this.DataContext).IsKeySelected = false;
            }
            else
            {
                ((Keybinds)this.DataContext).IsKeySelected = true;
            }
        }

        private void btnMacroCancel_Click(object sender, RoutedEventArgs e)
        {
            // Found by name in the hosting window, so the control must sit in a window whose
            // namescope has pluginContent.
            ContentControl pluginContent = (ContentControl)Window.GetWindow(this).FindName("pluginContent");

            // Every click builds and initializes a new host from the base directory before
            // requesting the "MainView" plugin.
            RzConfiguratorHost rzhost = new RzConfiguratorHost();
            var baseDir = UtilityFunctions.GetBaseDirectoryPath();
            rzhost.Initialize(baseDir);
            IMacroPlugin plugin = rzhost.GetModulePlugin(Constants.IXTELIN_MACRO_MODULE, "MainView");

            // When no plugin is returned, the existing content stays and the margin below is
            // applied to it.
            if (plugin != null)
            {
                pluginContent.Content = plugin;
            }

            Thickness marginObj = new Thickness
            {
                Right = ((UserControl)pluginContent.Content).Margin.Right,
                Bottom = ((UserControl)pluginContent.Content).Margin.Bottom,
                Left = ((UserControl)pluginContent.Content).Margin.Left,
                Top = 20.0D,
            };
            // These override the Top of 20 from the initializer, leaving the left and right
            // margins as they were with top 45 and bottom 30.
            marginObj.Bottom = 30D;
            marginObj.Top = 45D;
            ((UserControl)pluginContent.Content).Margin = marginObj;
        }

        /// <summary>
        /// SaveCalled is raised and lowered at once, so it reads false afterwards and only code
        /// reacting to the assignment of true sees the save.
        /// </summary>
        private void btnMacroSave_Click(object sender, RoutedEventArgs e)
        {
            ((Keybinds)this.DataContext).SaveCalled = true;
            ((Keybinds)this.DataContext).SaveCalled = false;
        }

        private void ddlPlayback_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A pure deselection with no added item leaves the repetition panel as it was.
            if (e.AddedItems.Count > 0)
            {
                // Only Id 1 uses a repeat count; any other option, the Sequence option with Id 4
                // included, hides the panel.
                if (((PlaybackOption)e.AddedItems[0]).Id == 1)
                {
                    stkNoOfRepetition.Visibility = Visibility.Visible;  // Gets the number of repeated Macro Play Back Options


                    // Writing the text fires txtRepetitionCount_TextChanged, which clamps the
                    // value and stores it back in RepeatCount.
                    txtRepetitionCount.Text = ((Keybinds)this.DataContext).MacroModel.RepeatCount.ToString();
                }
                else
                {
                    stkNoOfRepetition.Visibility = Visibility.Collapsed;
                }
            }

        }

        private void rptIncrease_Click(object sender, RoutedEventArgs e)
        {
            int enterValue;

            // An empty box counts as 0, so one click on increase gives 1.
            if (txtRepetitionCount.Text != "")
            {
                enterValue = Convert.ToInt32(txtRepetitionCount.Text);
            }
            else
            {
                enterValue = 0;
            }

            // At the maximum the click does nothing: 98 becomes 99, and the next click leaves 99.
            if (enterValue < maxvalue)
            {
                txtRepetitionCount.Text = System.Convert.ToString(enterValue + 1);
            }


        }
        private void rptDecrease_Click(object sender, RoutedEventArgs e)
        {
            int enterValue;
            if (txtRepetitionCount.Text != "")
            {
                enterValue = Convert.ToInt32(txtRepetitionCount.Text);
            }
            else
            {
                enterValue = 0;
            }
            // At 1 the click does nothing, and an empty box, read as 0, is also left unchanged.
            if (enterValue > minvalue)
            {
                txtRepetitionCount.Text = System.Convert.ToString(enterValue - 1);
            }

        }

        /// <summary>
        /// Up and Down raise Click on the increase or decrease button; because IsPressed has a
        /// non-public setter, reflection sets it to show the pressed look until
        /// txtRepetitionCount_PreviewKeyUp clears it.
        /// </summary>
        private void txtRepetitionCount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up)
            {
                // Raise event.
                this.rptIncrease.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                //Change the Color state..
                typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rptIncrease, new object[] { true });
            }
            if (e.Key == System.Windows.Input.Key.Down)
            {
                // Raise event.
                this.rptDecrease.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                //Change the Color state..
                typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rptDecrease, new object[] { true });
            }
        }

        /// <summary>
        /// Clears the pressed look set in txtRepetitionCount_PreviewKeyDown once the arrow key is
        /// released.
        /// </summary>
        private void txtRepetitionCount_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Up)
            {
                //Change the Color state..
                typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rptIncrease, new object[] { false });
            }
            if (e.Key == System.Windows.Input.Key.Down)
            {
                //Change the Color state..
                typeof(System.Windows.Controls.Button).GetMethod("set_IsPressed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rptDecrease, new object[] { false });
            }

        }

        private void txtRepetitionCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stays 0 for empty text, and TryParse also sets it to 0 on failure, so both cases
            // reach the minimum check below.
            int enterValue = 0;

            if (txtRepetitionCount.Text != "")
            {
                if (!(Int32.TryParse(txtRepetitionCount.Text, out enterValue)))
                {
                    // Each assignment to Text reruns this handler for the new value before the
                    // current call resumes.
                    txtRepetitionCount.Text = "2";
                }
            }
            // Minimum to Maximum Value
            if (enterValue > maxvalue)
            {
                txtRepetitionCount.Text = maxvalue.ToString();

            }
            if (enterValue < minvalue)
            {
                txtRepetitionCount.Text = minvalue.ToString();
            }
            // Already Enter Values Get Deleted when you delete the Zero
            txtRepetitionCount.SelectionStart = txtRepetitionCount.Text.Length;
         
            ((Keybinds)this.DataContext).MacroModel.RepeatCount = Convert.ToInt16(txtRepetitionCount.Text);  // Gets/Sets the macro repeate counrt when play back option changed
            // The save button is enabled on any text change that gets this far, including changes
            // from SetPlayBackOption and the selection handler.
            this.btnMacroSave.IsEnabled = true;
        }

        public void SetPlayBackOption(PlaybackOption playBackOption, int repeatCount)
        {
            // Selection is by position, so each option's Id must equal its index in the list; Id 1
            // selects the second entry.
            ddlPlayback.SelectedIndex = playBackOption.Id;
            // When the text changes, txtRepetitionCount_TextChanged clamps the count to 1 through
            // 99 and writes it to the model; a repeatCount of 0 is stored as 1.
            txtRepetitionCount.Text = repeatCount.ToString();
        }
    }
}
