/*
 * Drives a WPF panel where the user picks a macro, a playback option and a repetition count, and
 * writes each choice into the MacrosConfigrationModel held in DataContext. The repetition count is
 * shown in three linked places: a text box, up/down buttons and a slider. Each handler keeps the
 * count within 1–99 and copies it to the other controls and to RepeatCount. Setting the text or
 * the slider value raises the other control's change handler, so the dragStarted flag stops them
 * rewriting each other while the thumb is dragged, and the count is committed once when the drag
 * ends. Adding a macro appends it to the model and switches the main tab menu to the macro module
 * plugin.
 */
using Contract.MacroLib;
using Ixtelin.Welbevia.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;
using System.Reflection;
using Ixtelin.Welbevia.ViewModel;


namespace Ixtelin.Welbevia.ButtonAssignment
{
    /// <summary>
    /// Interaction logic for assignmacro.xaml
    /// </summary>
    public partial class AssignMacro : UserControl, Model.BtnAssignmentScreenInterface
    {
        /// <summary>
        /// Inclusive bounds for the repetition count, used by the buttons, the text check and,
        /// through them, the slider.
        /// </summary>
        private const int minvalue = 1;
        private const int maxvalue = 99;

        private bool dragStarted = false; //whether user has clicked on slider's thumb and started dragging

        MacrosConfigrationModel objMacrosConfigrationModel;
        public AssignMacro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a fresh AssignMacro each call rather than this instance.
        /// </summary>
        public UserControl GetUiContent()
        {
            AssignMacro objAssignMacro = new AssignMacro();
            return objAssignMacro;
        }
        #region Event Handles

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-enabled first, so an earlier Invalid pick does not leave playback disabled after
            // a valid macro is chosen.
            this.ddlPlayback.IsEnabled = true;
            // AddedItems is empty when the selection is cleared, and then the model keeps its
            // previous macro.
            if (e.AddedItems.Count > 0)
            {
                ((MacrosConfigrationModel)this.DataContext).SelectedMacro = (Macro)e.AddedItems[0];
                if (((MacrosConfigrationModel)this.DataContext).SelectedMacro.Type == MacroType.Invalid)
                {
                    this.ddlPlayback.IsEnabled = false;
                }
            }
        }

        private void ddlPlayback_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ((MacrosConfigrationModel)this.DataContext).SelectedPlybackOption = (PlaybackOption)e.AddedItems[0];
                // Only the playback option whose Id is 1 shows the repetition controls; any other
                // option hides them without resetting RepeatCount.
                if (((PlaybackOption)e.AddedItems[0]).Id == 1)
                {
                    this.stkNoOfRepetition.Visibility = Visibility.Visible;
                }
                else
                {
                    this.stkNoOfRepetition.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void rptIncrease_Click(object sender, RoutedEventArgs e)
        {
            int oldvalue;
            // Empty text counts as 0, so Increase then gives 1 and Decrease does nothing.
            if (this.txtRepetitionCount.Text != "")
            {
                oldvalue = Convert.ToInt32(this.txtRepetitionCount.Text);
            }
            else
            {
                oldvalue = 0;
            }
            // At 99 the click is ignored. Setting Text runs TextChanged, which also updates the
            // slider and RepeatCount.
            if (oldvalue < maxvalue)
            {
                this.txtRepetitionCount.Text = Convert.ToString(oldvalue + 1);
                this.singleTickSlider.Value = oldvalue + 1;
            }
        }

        private void rptDecrease_Click(object sender, RoutedEventArgs e)
        {
            int oldvalue;
            if (this.txtRepetitionCount.Text != "")
            {
                oldvalue = Convert.ToInt32(this.txtRepetitionCount.Text);
            }
            else
            {
                oldvalue = 0;
            }
            // Stops at 1, the same value as minvalue.
            if (oldvalue > 1)
            {
                this.txtRepetitionCount.Text = Convert.ToString(oldvalue - 1);
                this.singleTickSlider.Value = oldvalue - 1;
            }
        }

        private void txtRepetitionCount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // The Up and Down keys act as clicks on the buttons. IsPressed has no public
                // setter, so it is set through reflection to make the button look pressed while
                // the key is held.
                this.rptIncrease.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                this.rptIncrease.GetType().GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
                          .Invoke(this.rptIncrease, new object[] { true });
            }
            if (e.Key == Key.Down)
            {
                this.rptDecrease.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                this.rptDecrease.GetType().GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
                          .Invoke(this.rptDecrease, new object[] { true });
            }
        }

        private void txtRepetitionCount_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Releases the pressed look that PreviewKeyDown set for the same key.
            if (e.Key == Key.Up)
            {
                this.rptIncrease.GetType().GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
                     .Invoke(this.rptIncrease, new object[] { false });
            }
            if (e.Key == Key.Down)
            {
                this.rptDecrease.GetType().GetMethod("set_IsPressed", BindingFlags.Instance | BindingFlags.NonPublic)
                     .Invoke(this.rptDecrease, new object[] { false });
            }
        }

        private void txtRepetitionCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skipped during a drag, so slider movement does not feed back through the text into
            // the slider.
            if (!dragStarted)
            {
                int intValue = 0;
                // A failed or skipped parse leaves intValue at 0. Empty text therefore falls
                // through to the minimum check and becomes "1".
                if (txtRepetitionCount.Text != "" && !int.TryParse(txtRepetitionCount.Text, out intValue))
                {
                    txtRepetitionCount.Text = "2";
                }
                // Example: typing "150" parses to 150, above 99, so the text becomes "99". Setting
                // Text runs this handler again with the in-range value.
                if (intValue > maxvalue)
                {
                    txtRepetitionCount.Text = maxvalue.ToString();
                }
                if (intValue < minvalue)
                {
                    txtRepetitionCount.Text = minvalue.ToString();
                }

                // Rewriting Text moves the caret, so it is put back at the end to let the user
                // keep typing.
                txtRepetitionCount.SelectionStart = this.txtRepetitionCount.Text.Length;

                this.singleTickSlider.Value = Convert.ToInt16(this.txtRepetitionCount.Text);

                if (this.DataContext != null)
                {
                    // This is an exact type check, so a DataContext of a derived type is not
                    // updated.
                    if (this.DataContext.GetType() == typeof(MacrosConfigrationModel))
                    {
                        ((MacrosConfigrationModel)this.DataContext).RepeatCount = Convert.ToInt16(this.txtRepetitionCount.Text);
                    }
                }
            }
        }

        private void singleTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            dragStarted = true;
        }

        private void singleTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            // Rounds the slider position half away from zero, so 4.5 becomes 5, then snaps the
            // slider to that whole number.
            this.txtRepetitionCount.Text = Math.Round(this.singleTickSlider.Value, MidpointRounding.AwayFromZero).ToString();
            this.singleTickSlider.Value = Convert.ToInt16(this.txtRepetitionCount.Text);

            if (this.DataContext != null)
            {
                if (this.DataContext.GetType() == typeof(MacrosConfigrationModel))
                {
                    ((MacrosConfigrationModel)this.DataContext).RepeatCount = Convert.ToInt16(this.txtRepetitionCount.Text);
                }
            }
            // Cleared only after the commit, so the text and slider writes above do not trigger
            // the feedback handlers.
            dragStarted = false;// set dragging indicator to false as the dragging operation was ended
        }

        /// <summary>
        /// When the slider is not being dragged, for example on a track click or a value set from
        /// code, the value is rounded into the text and the slider is snapped back to it. Setting
        /// Text also runs TextChanged, which updates RepeatCount.
        /// </summary>
        private void singleTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!dragStarted)
            {
                //update textbox and snap the slider to closest value (when dragging it)
                this.txtRepetitionCount.Text = Math.Round(this.singleTickSlider.Value, MidpointRounding.AwayFromZero).ToString();
                singleTickSlider.Value = Convert.ToInt16(this.txtRepetitionCount.Text);
            }
        }

        #endregion

        private void addNewMacro_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {                     
        }

        private void btnAddMacro_Click(object sender, RoutedEventArgs e)
        {
            // A null result, for example when nothing is added, leaves the model unchanged, but
            // the tab switch below still runs.
            var repResponseStatuesScreen = new MacroClient();
            Macro newMacro = repResponseStatuesScreen.AddNewMacro();

            if (newMacro != null)
            {
                ((MacrosConfigrationModel)this.DataContext).AvailableMacros.Add(newMacro);
                ((MacrosConfigrationModel)this.DataContext).NewMacro = newMacro;
            }

            // Assumes the hosting window contains a TabMenu named MainTabMenu whose DataContext is
            // a TabMenuVM.
            Window window = Window.GetWindow(this);
            DynamicTabMenuControl.TabMenu PluginsMenu = (DynamicTabMenuControl.TabMenu)window.FindName("MainTabMenu");
            TabMenuVM menuVM = (ViewModel.TabMenuVM)PluginsMenu.DataContext;
            // set current plugin to show front page
            foreach (PluginModel model in menuVM.GetAllPlugins)
            {
                // If several plugins share the macro module code, the last match becomes current.
                if (model.PluginCode == Common.Constants.IXTELIN_MACRO_MODULE)
                {
                    menuVM.CurentPlugin = model;
                }
            }
        }
    }
}
