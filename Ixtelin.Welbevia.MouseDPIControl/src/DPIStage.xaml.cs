/*
 * Code-behind for a WPF user control that shows a list of mouse DPI stages from a MouseDPIModel
 * and keeps them in step with a backend service. When the DataContext arrives, LoadData copies the
 * device's stored stages into the model. Edits from the X and Y sliders, the per-stage text boxes,
 * the XY checkbox and stage selection are then routed into ObjSensitivity_PropertyChanged. That
 * method rounds each active stage to the model's step size and builds a
 * Contract.DPIStagesLib.DPIStages list. For the active profile it sends the list with
 * DPIStagesControllerClient.Set, followed by SetDPI for the selected stage. Highlighting and row
 * layout are set directly on the generated ListBoxItem templates. The shared flags isFromCallBack
 * and isDragging stop model-driven selections and slider ticks from being sent as user edits.
 */
using Contract.DPIStagesLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Ixtelin.Welbevia.MouseDPIControl
{
    /// <summary>
    /// Interaction logic for DPIStage.xaml
    /// </summary>
    public partial class DPIStages : UserControl
    {
        #region Private Variables

        /// <summary>
        /// Set by either slider's DragStarted and cleared on DragCompleted; while it is true, the
        /// ValueChanged handlers only mirror the value into the stage's text box instead of sending
        /// it.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Reads and writes whole stage lists (GetByDeviceHandle, Set); created once in the
        /// constructor and reused for every push.
        /// </summary>
        private DPIStagesControllerClient objStagesClient = null;
        /// <summary>
        /// Last stage list read from the backend in LoadData; its Active index seeds the model's
        /// selected stage.
        /// </summary>
        private Contract.DPIStagesLib.DPIStages objBackendStagesListLocal = null;
        /// <summary>
        /// Sends a single DPI value for the selected stage in SetDPI, after a stage list push has
        /// completed.
        /// </summary>
        private DPIControllerClient objDPIClient = null;
        /// <summary>
        /// Used by value_PreviewTextInput to filter typing. It accepts an optional leading minus
        /// sign, while the LostFocus and KeyUp handlers accept digits only, so "-5" can be typed
        /// but is rejected on commit.
        /// </summary>
        private readonly Regex _numMatch = new Regex(@"^-?\d+$"); 
        /// <summary>
        /// True while a stage change comes from the model (DPIStages_PropertyChanged, SetStage).
        /// lstItems_SelectionChanged then skips restyling, and ObjSensitivity_PropertyChanged skips
        /// the backend push and resets the flag.
        /// </summary>
        private bool isFromCallBack;
        /// <summary>
        /// Cleared at the end of LoadData and in chkIsXY_Checked.
        /// </summary>
        private bool isLoading=true;
        #endregion

        #region Public Variables
        /// <summary>
        /// GetSetDevice
        /// </summary>
        public DeviceInfo GetSetDevice { get; set; }
        /// <summary>
        /// MouseDPIPare
        /// </summary>
        public MouseDPI MouseDPIPare { get; set; }
        /// <summary>
        /// GetSetProfile
        /// </summary>
        public Contract.Common.Profile GetSetProfile { get; set; }
        #endregion

        /// <summary>
        /// Wires the lifetime events and creates the service clients. StatusChanged on the item
        /// generator is hooked so each stage container gets a Loaded handler that restores the
        /// model's selection once containers exist.
        /// </summary>
        public DPIStages()
        {            
            isFromCallBack = false;
            Loaded += DPIStages_Loaded;
            InitializeComponent();
            objStagesClient = new DPIStagesControllerClient();
            objBackendStagesListLocal = new Contract.DPIStagesLib.DPIStages();
            objDPIClient = new DPIControllerClient();
            isDragging = false;
            this.DataContextChanged += DPIStages_DataContextChanged;
            lstItems.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            // ThemeChange is a static event, so this subscription keeps the control reachable
            // until DPIStages_Unloaded removes it.
            UtilityFunctions.ThemeChange += UtilityFunctions_ThemeChange;
        }

        /// <summary>
        /// Repaints every stage container, because the colors come from theme resources looked up
        /// on each call.
        /// </summary>
        private void UtilityFunctions_ThemeChange(SynapseUiTheme obj)
        {
            ChangeColorOnSelectionChanged();
        }

        /// <summary>
        /// Flushes the model's stages to the backend as the control unloads, using the same
        /// normalize-and-build steps as the X branch of ObjSensitivity_PropertyChanged.
        /// </summary>
        private void DPIStages_Unloaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.ThemeChange -= UtilityFunctions_ThemeChange;

            if (this.DataContext != null)
            {
              Contract.DPIStagesLib.DPIStages  objBackendStagesList = new Contract.DPIStagesLib.DPIStages();
                Contract.DPIStagesLib.DPIStage objDPIStageLocal;

                // A DataContext that is not a MouseDPIModel yields null from the cast, and the
                // loop throws.
                foreach (var obj in (DataContext as MouseDPIModel).Stages)
                {
                    objDPIStageLocal = new Contract.DPIStagesLib.DPIStage();
                    if (obj.IsActive)
                    {
                        // Active stages are capped at Limit.Maximum and snapped up to the step
                        // grid before being sent; inactive stages go out as stored. Example with
                        // Steps 50: X 1234 becomes 1250.
                        double checkValue = obj.X;
                        checkValue = calulateChangedValue(checkValue);
                        obj.X = Convert.ToInt32(checkValue);
                        checkValue = obj.Y;
                        checkValue = calulateChangedValue(checkValue);
                        obj.Y = Convert.ToInt32(checkValue);
                    }
                    // IsXYSensitivity is the independent-axes switch. When it is off, both the
                    // sent Y and the model's Y take X, so the two axes stay equal.
                    if (Convert.ToBoolean(obj.IsXYSensitivity))
                    {
                        {
                            objDPIStageLocal.X = Convert.ToUInt32(obj.X);
                            objDPIStageLocal.Y = Convert.ToUInt32(obj.Y);
                        }
                    }
                    else
                    {
                        {
                            objDPIStageLocal.X = Convert.ToUInt32(obj.X);
                            objDPIStageLocal.Y = Convert.ToUInt32(obj.X);
                            obj.Y = obj.X;
                        }
                    }
                    objDPIStageLocal.Active = obj.IsActive;
                    objDPIStageLocal.Independent = obj.IsXYSensitivity;
                    objBackendStagesList.Stages.Add(objDPIStageLocal);
                }
                objBackendStagesList.Device = GetSetDevice;
                // Selected list index; -1 means nothing is selected.
                objBackendStagesList.Active = lstItems.SelectedIndex;
                objBackendStagesList.Profile = GetSetProfile;
                if (!isFromCallBack)
                {
                    // Pushes only when this control's profile is the application's active profile
                    // by name and a stage is selected. The -1 check keeps ElementAt from being
                    // called with no selection.
                    if (GetSetProfile != null && ApplicationSetting._instance.ActiveProfile.Name == GetSetProfile.Name && objBackendStagesList.Active != -1)
                    {
                        // Set runs on a task, and the continuation calls SetDPI with the selected
                        // stage only if Set ran to completion. The list is a fresh local, so each
                        // push carries its own list.
                        Task.Factory.StartNew(() =>
                        {
                            return objStagesClient.Set(objBackendStagesList);
                        }).ContinueWith((t1) => SetDPI(objBackendStagesList.Stages.ElementAt(objBackendStagesList.Active)), TaskContinuationOptions.OnlyOnRanToCompletion);
                    }
                }
                else
                {
                    // Consumes the callback flag so the next unload or edit is pushed normally.
                    isFromCallBack = false;
                }
            }
        }

        private void DPIStages_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #region Methods 
        /// <summary>
        /// Loads the data
        /// </summary>
        /// <returns></returns>
        async public Task LoadData()
        {
            // Reads the device's stored stages synchronously; the method has no await, so the
            // caller's await finishes once this body has run. GetSetDevice must be set before the
            // DataContext, because its Handle is read here. The model's selected stage is then
            // taken from the backend's Active index before DPIStages_PropertyChanged is attached.
            // The remove-then-add keeps a single subscription when LoadData runs again for the
            // same model.
            objBackendStagesListLocal = objStagesClient.GetByDeviceHandle(GetSetDevice.Handle);
            (DataContext as MouseDPIModel).SelectedSensitivityStageNumber = objBackendStagesListLocal.Active;
            (this.DataContext as MouseDPIModel).PropertyChanged -= DPIStages_PropertyChanged;
            //Attach property changed listener
            (this.DataContext as MouseDPIModel).PropertyChanged += DPIStages_PropertyChanged;

            // Counts stages whose Active flag is set; for example, 3 active stages out of 5 stored
            // gives MouseDPIPare a stage count of 3.
            var objActiveStages = objBackendStagesListLocal.Stages.Where((P) => P.Active == true);

            //Set the no of items
            MouseDPIPare.SetNoOFStagesValue(objActiveStages.Count());
           
            // Copies backend stages into the model by index, so the model's Stages must have at
            // least as many entries as the backend list or indexing throws. X and Y pass through
            // Convert.ToInt32.
            for (int iStartStage = 0; iStartStage <= objBackendStagesListLocal.Stages.Count - 1; iStartStage++)
            {
                (DataContext as MouseDPIModel).Stages[iStartStage].X = Convert.ToInt32(objBackendStagesListLocal.Stages[iStartStage].X);
                (DataContext as MouseDPIModel).Stages[iStartStage].Y = Convert.ToInt32(objBackendStagesListLocal.Stages[iStartStage].Y);
                (DataContext as MouseDPIModel).Stages[iStartStage].IsXYSensitivity = objBackendStagesListLocal.Stages[iStartStage].Independent;
                (DataContext as MouseDPIModel).Stages[iStartStage].IsActive = objBackendStagesListLocal.Stages[iStartStage].Active;
            }
            isLoading = false;
        }

        /// <summary>
        /// Handles Property Changed of DPI Stages
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DPIStages_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected stage matters. It is applied to the list with
            // isFromCallBack set, so the selection and the push inside SetStage are not sent back
            // to the service.
            if (e.PropertyName == "SelectedSensitivityStageNumber")
            {
                isFromCallBack = true;
                SetStage((sender as MouseDPIModel).SelectedSensitivityStageNumber);
                // Cleared again because SetStage returns early on a negative index or an empty
                // list, and then nothing else consumes the flag.
                isFromCallBack = false;
            }
        }

        /// <summary>
        /// Handles the Data Context Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void DPIStages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // Loads the stages for the new model, then clears ThumbText and hooks every
                // stage's PropertyChanged into ObjSensitivity_PropertyChanged.
                await LoadData();
                int activeCount = 0;
                (this.DataContext as MouseDPIModel).ThumbText = string.Empty;
                foreach (var objSensitivity in (DataContext as MouseDPIModel).Stages)
                {
                    // ObjSensitivity_PropertyChanged does work only for a null sender, so events
                    // raised here with a non-null sender do nothing there.
                    objSensitivity.PropertyChanged += ObjSensitivity_PropertyChanged;
                    if (objSensitivity.IsActive)
                    {
                        activeCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Central push routine, called directly with a null sender and the name X or Y after each
        /// edit, selection or checkbox change.
        /// </summary>
        void ObjSensitivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == null && this.DataContext != null)
            {
                Contract.DPIStagesLib.DPIStages objBackendStagesList = new Contract.DPIStagesLib.DPIStages();
                Contract.DPIStagesLib.DPIStage objDPIStageLocal;

                // X branch, used for X edits, checkbox toggles, selection and most text commits.
                // It mirrors X into Y for stages without independent axes.
                if (e.PropertyName == "X")
                {
                    foreach (var obj in (DataContext as MouseDPIModel).Stages)
                    {
                        objDPIStageLocal = new Contract.DPIStagesLib.DPIStage();
                        if (obj.IsActive)
                        {
                            // Rounding example with Limit.Maximum 16000 and Steps 50: 20000 is
                            // capped to 16000 and stays 16000, while 812 rounds up to 850.
                            double checkValue = obj.X;
                            checkValue = calulateChangedValue(checkValue);
                            obj.X = Convert.ToInt32(checkValue);
                            checkValue = obj.Y;
                            checkValue = calulateChangedValue(checkValue);
                            obj.Y = Convert.ToInt32(checkValue);
                        }

                        if (Convert.ToBoolean(obj.IsXYSensitivity))
                        {
                            {
                                objDPIStageLocal.X = Convert.ToUInt32(obj.X);
                                objDPIStageLocal.Y = Convert.ToUInt32(obj.Y);
                            }
                        }
                        else
                        {
                            {
                                objDPIStageLocal.X = Convert.ToUInt32(obj.X);
                                objDPIStageLocal.Y = Convert.ToUInt32(obj.X);
                                obj.Y = obj.X;
                            }
                        }
                        objDPIStageLocal.Active = (obj.IsActive);
                        objDPIStageLocal.Independent = (obj.IsXYSensitivity);

                        objBackendStagesList.Stages.Add(objDPIStageLocal);
                    }
                    objBackendStagesList.Device = GetSetDevice;
                }
                else if (e.PropertyName == "Y")
                {
                    // Y branch: after rounding, it sends every stage's X and Y as stored, whatever
                    // IsXYSensitivity holds, so a Y edit is kept.
                    foreach (var obj in (DataContext as MouseDPIModel).Stages)
                    {
                        objDPIStageLocal = new Contract.DPIStagesLib.DPIStage();
                        if (obj.IsActive)
                        {
                            double checkValue = obj.X;
                            checkValue = calulateChangedValue(checkValue);
                            obj.X = Convert.ToInt32(checkValue);
                            checkValue = obj.Y;
                            checkValue = calulateChangedValue(checkValue);
                            obj.Y = Convert.ToInt32(checkValue);
                        }
                        {
                            {
                                objDPIStageLocal.X = (Convert.ToUInt32(obj.X));
                                objDPIStageLocal.Y = (Convert.ToUInt32(obj.Y));
                            }
                        }

                        objDPIStageLocal.Active = obj.IsActive;
                        objDPIStageLocal.Independent = (Convert.ToBoolean(obj.IsXYSensitivity));
                        objBackendStagesList.Stages.Add(objDPIStageLocal);
                    }
                    objBackendStagesList.Device = GetSetDevice;
                }
                // If the name was neither X nor Y, the stage list is still empty at this point.
                objBackendStagesList.Active = lstItems.SelectedIndex;
                objBackendStagesList.Profile = GetSetProfile;
                if (!isFromCallBack)
                {
                    // Sent only for the application's active profile; for other profiles, edits
                    // stay in the model. RaiseDpiStagesEvent fires before the background push
                    // starts.
                    if (GetSetProfile != null && ApplicationSetting._instance.ActiveProfile.Name == GetSetProfile.Name)
                    {
                        UtilityFunctions.RaiseDpiStagesEvent();
                        // Runs Set off the calling thread. SetDPI follows only after Set ran to
                        // completion, using the stage at the list's selected index.
                        Task.Factory.StartNew(() =>
                        {
                            return objStagesClient.Set(objBackendStagesList);
                        }).ContinueWith((t1) => SetDPI(objBackendStagesList.Stages.ElementAt(objBackendStagesList.Active)), TaskContinuationOptions.OnlyOnRanToCompletion);
                    }
                }
                else
                {
                    // A model-driven change is not sent; the flag is consumed here so later user
                    // edits are pushed.
                    isFromCallBack = false;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fires during generation. Once all containers exist, each one gets a Loaded handler that
        /// reselects the model's stage.
        /// </summary>
        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lstItems.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                var lstitems = from object item in lstItems.Items
                               select lstItems.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;

                foreach(var element in lstitems)
                    element.Loaded += ItemContainerLoaded;
            }
        }

        /// <summary>
        /// Selects the stage stored in the model; -1 means no stage and leaves the selection as it
        /// is. Setting SelectedItem raises lstItems_SelectionChanged.
        /// </summary>
        void ItemContainerLoaded(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as MouseDPIModel).SelectedSensitivityStageNumber != -1)
            {
                lstItems.SelectedItem = (this.DataContext as MouseDPIModel).Stages[(this.DataContext as MouseDPIModel).SelectedSensitivityStageNumber];
            }
        }

        /// <summary>
        /// Handles Data Context Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LstItems_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var dummy = lstItems.DataContext;
        }

        /// <summary>
        /// Marks the event handled so the routed SelectionChanged goes no further up the tree.
        /// </summary>
        void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is a selection made by SetStage for a model change. Skipping here stops
            // ChangeColorOnSelectionChanged from writing the index back into the model.
            if (isFromCallBack)
            {
                e.Handled = true;
                return;
            }            
            ChangeColorOnSelectionChanged();
            e.Handled = true;
        }

        /// <summary>
        /// Restyles every stage container and then the selected one. It copies the selected stage's
        /// X, Y, index and XY mode into the model and the checkbox.
        /// </summary>
        public void ChangeColorOnSelectionChanged()
        {
            foreach (var item in lstItems.Items)
            {
                ListBoxItem lstItem = null;
                if ((item as SensitivityStages).IsActive)
                {
                    (item as SensitivityStages).IsVisible = Visibility.Visible;
                }
                else
                {
                    (item as SensitivityStages).IsVisible = Visibility.Hidden;
                }

                // ContainerFromItem gives null for an item without a generated container;
                // FindVisualChild then returns null and that container's styling is skipped.
                lstItem = lstItems.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(lstItem);
                if (contentPresenter != null)
                {
                    DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                    Border bdr = (Border)myDataTemplate.FindName("bdrMain", contentPresenter);
                    var converter = new System.Windows.Media.BrushConverter();
                    // Colors are read by key from the current theme's resources each time, so a
                    // theme change repaints with the new values.
                    bdr.Background = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorWindowBackground").ToString());

                    var xyGrid = (Grid)myDataTemplate.FindName("XYGrid", contentPresenter);
                    // Single-axis stages show one 50-unit row and hide the X label; independent
                    // stages split into two 30-unit rows and show both labels.
                    if (!(item as SensitivityStages).IsXYSensitivity)
                    {
                        xyGrid.RowDefinitions[1].Height = new GridLength(0);
                        xyGrid.RowDefinitions[0].Height = new GridLength(50);
                        TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                        tempX.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        xyGrid.RowDefinitions[1].Height = new GridLength(30);
                        xyGrid.RowDefinitions[0].Height = new GridLength(30);
                        TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                        tempX.Visibility = Visibility.Visible;
                    }
                    TextBlock txtStage = (TextBlock)myDataTemplate.FindName("txtStage", contentPresenter);
                    txtStage.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorStandardText").ToString());

                    TextBlock txtX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                    txtX.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorStandardText").ToString());

                    TextBlock txtY = (TextBlock)myDataTemplate.FindName("txtBlockY", contentPresenter);
                    txtY.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorStandardText").ToString());

                }
               
                // This block sits inside the loop, so the selected container's highlight and model
                // sync are reapplied after each item is reset; the final look matches a single
                // pass. Writing SelectedSensitivityStageNumber can reach DPIStages_PropertyChanged
                // and SetStage through the model's PropertyChanged.
                if (lstItems.SelectedItem != null)
                {
                    ListBoxItem selectedItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;
                    (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y;
                    (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X;
                    (DataContext as MouseDPIModel).SelectedSensitivityStageNumber = lstItems.SelectedIndex;
                    // When the value changes, this raises chkIsXY_Checked or chkIsXY_Unchecked,
                    // which push the stages again.
                    chkIsXY.IsChecked = (lstItems.SelectedItem as SensitivityStages).IsXYSensitivity;
                    ContentPresenter selectedPresenter = FindVisualChild<ContentPresenter>(selectedItem);
                    DataTemplate myDataTemplate = selectedPresenter.ContentTemplate;
                    Border bdr = (Border)myDataTemplate.FindName("bdrMain", selectedPresenter);
                    var converter = new System.Windows.Media.BrushConverter();
                    // The selected stage uses a fixed highlight color instead of a theme resource,
                    // and its texts take the tile background color.
                    bdr.Background = (Brush)converter.ConvertFrom("#44D62C");

                    TextBlock txtStage = (TextBlock)myDataTemplate.FindName("txtStage", selectedPresenter);
                    txtStage.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("ColorTileBackground").ToString());

                    TextBlock txtX = (TextBlock)myDataTemplate.FindName("txtBlockX", selectedPresenter);
                    txtX.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("ColorTileBackground").ToString());

                    TextBlock txtY = (TextBlock)myDataTemplate.FindName("txtBlockY", selectedPresenter);
                    txtY.Foreground = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("ColorTileBackground").ToString());

                }
            }
            
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own subtree, and the
        /// first match is returned. Returns null for a null start or when nothing matches. For a
        /// ListBoxItem, this finds the ContentPresenter that holds the stage template.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            if (obj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is childItem)
                        return (childItem)child;
                    else
                    {
                        childItem childOfChild = FindVisualChild<childItem>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Focusing a stage's text box makes that stage the selected one: all borders are reset,
        /// the box's stage is selected and highlighted, and the stages are pushed through the X
        /// branch.
        /// </summary>
        void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            foreach (var item in lstItems.Items)
            {
                var lvitem = lstItems.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(lvitem);
                DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                Border bdr = (Border)myDataTemplate.FindName("bdrMain", contentPresenter);
                var converter = new System.Windows.Media.BrushConverter();
                bdr.Background = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorWindowBackground").ToString());
            }
            // The text box's DataContext is its stage, so this selects the row being edited and
            // raises lstItems_SelectionChanged.
            lstItems.SelectedItem = ((TextBox)sender).DataContext;
            ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;

            chkIsXY.IsChecked = (lstItems.SelectedItem as SensitivityStages).IsXYSensitivity;
            ContentPresenter selectedPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
            DataTemplate selectedTemplate = selectedPresenter.ContentTemplate;
            Border selectedBorder = (Border)selectedTemplate.FindName("bdrMain", selectedPresenter);
            var selectedConverter = new System.Windows.Media.BrushConverter();
            selectedBorder.Background = (Brush)selectedConverter.ConvertFrom("#44D62C");
            ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
        }



        /// <summary>
        /// Switches the selected stage to independent X and Y: shows the Y slider and the X label,
        /// splits the rows and hides the X slider's min and max labels.
        /// </summary>
        void chkIsXY_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as MouseDPIModel).ThumbText = "X";
                (this.DataContext as MouseDPIModel).IsXYSensitivity = true;
                YTickSlider.Visibility = Visibility.Visible;
                ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;

                (lstItems.SelectedItem as SensitivityStages).IsXYSensitivity = true;
                ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
                DataTemplate myDataTemplate = contentPresenter.ContentTemplate;

                TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                tempX.Visibility = Visibility.Visible;
                Grid xyGrid = (Grid)myDataTemplate.FindName("XYGrid", contentPresenter);
                xyGrid.RowDefinitions[1].Height = new GridLength(30);
                xyGrid.RowDefinitions[0].Height = new GridLength(30);
                // FindName returns null when the template has no such part or has not been applied
                // yet; the null checks below cover that.
                TextBlock lblMinimum = singleTickSlider.Template.FindName("lblMin", singleTickSlider) as TextBlock;
                TextBlock lblMaximum = singleTickSlider.Template.FindName("lblMax", singleTickSlider) as TextBlock;
                if (lblMinimum != null)
                {
                    lblMinimum.Visibility = Visibility.Hidden;
                }
                if (lblMaximum != null)
                {
                    lblMaximum.Visibility = Visibility.Hidden;
                }
                // The stage is already marked independent, so the X branch sends X and Y
                // separately.
                ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                isLoading = false;
                MouseDPIPare.SetControlsPosition(true);
            }

        }

        /// <summary>
        /// Returns the selected stage to a single shared value, hiding the Y slider and the X label
        /// and showing the min and max labels again.
        /// </summary>
        void chkIsXY_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as MouseDPIModel).ThumbText = string.Empty;
                (this.DataContext as MouseDPIModel).IsXYSensitivity = false;
                YTickSlider.Visibility = Visibility.Hidden;

                (lstItems.SelectedItem as SensitivityStages).IsXYSensitivity = false;
                ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;
                ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
                DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                tempX.Visibility = Visibility.Collapsed;
                Grid xyGrid = (Grid)myDataTemplate.FindName("XYGrid", contentPresenter);
                xyGrid.RowDefinitions[1].Height = new GridLength(0);
                xyGrid.RowDefinitions[0].Height = new GridLength(50);
                TextBlock lblMinimum = singleTickSlider.Template.FindName("lblMin", singleTickSlider) as TextBlock;
                TextBlock lblMaximum = singleTickSlider.Template.FindName("lblMax", singleTickSlider) as TextBlock;
                if (lblMinimum != null)
                {
                    lblMinimum.Visibility = Visibility.Visible;
                }
                if (lblMaximum != null)
                {
                    lblMaximum.Visibility = Visibility.Visible;
                }
                // For this stage, the X branch now copies X into Y, both in the model and in the
                // pushed list.
                ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
        }


        /// <summary>
        /// From here until DragCompleted, ValueChanged only mirrors values into the text box.
        /// </summary>
        void singleTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            isDragging = true;
        }

        /// <summary>
        /// Writes the slider's final value, rounded by Convert.ToInt32, then pushes;
        /// ObjSensitivity_PropertyChanged snaps an active stage to the step grid. Example with
        /// Steps 50: 1234.6 becomes 1235, then 1250.
        /// </summary>
        void singleTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            (lstItems.SelectedItem as SensitivityStages).X = Convert.ToInt32((sender as Slider).Value);
            ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y;
            (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X;
            isDragging = false;
        }


        /// <summary>
        /// Outside a drag, a value change (click, key or binding) is rounded and pushed at once.
        /// During a drag, it only updates the text box.
        /// </summary>
        void singleTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isDragging)
            {
                if (lstItems.SelectedItem != null)
                {
                    // Nothing is sent when the stage already holds the slider's value. The
                    // comparison reads Stages at SelectedSensitivityStageNumber while the write
                    // goes to lstItems.SelectedItem, so both must name the same stage.
                    if ((DataContext as MouseDPIModel).Stages[(DataContext as MouseDPIModel).SelectedSensitivityStageNumber].X != Convert.ToInt32(e.NewValue))
                    {
                        double checkValue = e.NewValue;
                        // Caps at Limit.Maximum and rounds up to the step before the stage is
                        // written.
                        checkValue = calulateChangedValue(checkValue);
                        (lstItems.SelectedItem as SensitivityStages).X = Convert.ToInt32(checkValue);
                        (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y;
                        (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X;
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                    }
                }
            }
            else
            {
                // Mirrors the dragged value into the stage's txtX box, rounded up, so 812.3 shows
                // as 813; step rounding happens only at DragCompleted.
                if (lstItems.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;
                    if (currentListBoxItem != null)
                    {
                        ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
                        DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                        TextBox txtX = (TextBox)myDataTemplate.FindName("txtX", contentPresenter);
                        txtX.Text = Math.Ceiling(e.NewValue).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a Y drag; this uses the same shared isDragging flag as the X slider.
        /// </summary>
        void YTickSlider_DragStarted(object sender, RoutedEventArgs e)
        {
            isDragging = true;
        }

        /// <summary>
        /// Writes the final Y and pushes through the Y branch, which keeps X and Y apart for every
        /// stage.
        /// </summary>
        void YTickSlider_DragCompleted(object sender, RoutedEventArgs e)
        {
            (lstItems.SelectedItem as SensitivityStages).Y = Convert.ToInt32((sender as Slider).Value);
            ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
            (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y;
            (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X;
            isDragging = false;
        }


        void YTickSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isDragging)
            {
                if (lstItems.SelectedItem != null)
                {
                    // Same guard as the X slider: no push when the selected stage already holds
                    // this Y.
                    if ((DataContext as MouseDPIModel).Stages[(DataContext as MouseDPIModel).SelectedSensitivityStageNumber].Y != Convert.ToInt32(e.NewValue))
                    {
                        double checkValue = e.NewValue;
                        checkValue = calulateChangedValue(checkValue);
                        (lstItems.SelectedItem as SensitivityStages).Y = Convert.ToInt32(checkValue);
                        (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y;
                        (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X;
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                    }
                }
            }
            else
            {
                // During a drag, shows the rounded-up Y in the stage's txtY box without sending
                // it.
                if (lstItems.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(lstItems.SelectedItem) as ListBoxItem;
                    if (currentListBoxItem != null)
                    {
                        ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
                        DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                        TextBox txtY = (TextBox)myDataTemplate.FindName("txtY", contentPresenter);
                        txtY.Text = Math.Ceiling(e.NewValue).ToString();
                    }
                }
            }
        }


        /// <summary>
        /// Commits the X text when focus leaves. Empty text becomes Limit.Minimum, text too large
        /// for Int32 becomes Limit.Maximum, and 0 or anything below Limit.Minimum becomes
        /// Limit.Minimum. calulateChangedValue then caps the result and rounds it up to the step.
        /// Example with Minimum 100, Maximum 16000, Steps 50: "" gives 100, "30" gives 100, "1234"
        /// gives 1250 and "99999999999" gives 16000.
        /// </summary>
        void txtX_LostFocus(object sender, RoutedEventArgs e)
        {
            // Digits only: a minus sign let through by value_PreviewTextInput fails here, and the
            // box reverts to the stage's X.
            bool result = Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
            if ((sender as TextBox).Text == string.Empty)
            {
                result = true;
            }
            if (result)
            {
                if ((sender as TextBox).Text == string.Empty)
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                }
                else if (ExceedsInt32((sender as TextBox).Text))
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Maximum.ToString();
                }
                else if (Convert.ToInt32((sender as TextBox).Text) == 0 || Convert.ToInt32((sender as TextBox).Text) < (DataContext as MouseDPIModel).Limit.Minimum)
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                }
                // The text now fits Int32, since the branches above replaced anything too large.
                double checkValue = Convert.ToInt32((sender as TextBox).Text);
                checkValue = calulateChangedValue(checkValue);
                int tempValue;
                (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X = tempValue = Convert.ToInt32(checkValue);
                // The value was written to the selected stage, which TextBox_GotFocus set to this
                // box's stage.
                ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
            else
            {
                (sender as TextBox).Text = (((sender as TextBox).DataContext) as SensitivityStages).X.ToString();
            }
        }

        /// <summary>
        /// Same rules and limits as txtX_LostFocus, applied to Y.
        /// </summary>
        void txtY_LostFocus(object sender, RoutedEventArgs e)
        {
            bool result = Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
            if ((sender as TextBox).Text == string.Empty)
            {
                result = true;
            }

            if (result)
            {
                if ((sender as TextBox).Text == string.Empty)
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                }
                else if (ExceedsInt32((sender as TextBox).Text))
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Maximum.ToString();
                }
                else if (Convert.ToInt32((sender as TextBox).Text) == 0 || Convert.ToInt32((sender as TextBox).Text) < (DataContext as MouseDPIModel).Limit.Minimum)
                {
                    (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                }
                double checkValue = Convert.ToInt32((sender as TextBox).Text);
                checkValue = calulateChangedValue(checkValue);
                int tempValue;
                (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y = tempValue = Convert.ToInt32(checkValue);
                // Pushes through the X branch, which sets Y back to X for a stage without
                // independent axes.
                ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
            else
            {
                (sender as TextBox).Text = (((sender as TextBox).DataContext) as SensitivityStages).Y.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Sets the Selected Stage to the Slider
        /// </summary>
        /// <param name="selectedStageNumber"></param>
        public void SetStage(int selectedStageNumber)
        {
            // Selects a stage by list index and restyles all containers. Negative indexes are
            // ignored, and the index must be below Items.Count.
            if (selectedStageNumber < 0) return;
            if (lstItems.Items.Count > 0)
            {
                foreach (var item in lstItems.Items)
                {
                    ListBoxItem lstItem = null;
                    if ((item as SensitivityStages).IsActive)
                    {
                        (item as SensitivityStages).IsVisible = Visibility.Visible;
                    }
                    else
                    {
                        (item as SensitivityStages).IsVisible = Visibility.Hidden;
                    }

                    // Every item needs a generated container here, because the presenter is used
                    // without a null check.
                    lstItem = lstItems.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    ContentPresenter contentPresenter = FindVisualChild<ContentPresenter>(lstItem);
                    DataTemplate myDataTemplate = contentPresenter.ContentTemplate;
                    Border bdr = (Border)myDataTemplate.FindName("bdrMain", contentPresenter);
                    var converter = new System.Windows.Media.BrushConverter();
                    bdr.Background = (Brush)converter.ConvertFrom(Application.Current.TryFindResource("colorWindowBackground").ToString());

                    var xyGrid = (Grid)myDataTemplate.FindName("XYGrid", contentPresenter);
                    if (!(item as SensitivityStages).IsXYSensitivity)
                    {
                        xyGrid.RowDefinitions[1].Height = new GridLength(0);
                        xyGrid.RowDefinitions[0].Height = new GridLength(50);
                        TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                        tempX.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        xyGrid.RowDefinitions[1].Height = new GridLength(30);
                        xyGrid.RowDefinitions[0].Height = new GridLength(30);
                        TextBlock tempX = (TextBlock)myDataTemplate.FindName("txtBlockX", contentPresenter);
                        tempX.Visibility = Visibility.Visible;
                    }
                }
                // Saves the flag and forces it on while setting SelectedItem, so
                // lstItems_SelectionChanged skips its restyle and model write-back; the caller's
                // value is then restored.
                bool tempIsFromCallBack = isFromCallBack;
                isFromCallBack = true;
                lstItems.SelectedItem = lstItems.Items[selectedStageNumber];
                object selectedItem = lstItems.Items[selectedStageNumber];
                isFromCallBack = tempIsFromCallBack;
                ListBoxItem currentListBoxItem = lstItems.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                ContentPresenter selectedPresenter = FindVisualChild<ContentPresenter>(currentListBoxItem);
                DataTemplate selectedTemplate = selectedPresenter.ContentTemplate;
                Border selectedBorder = (Border)selectedTemplate.FindName("bdrMain", selectedPresenter);

                (DataContext as MouseDPIModel).Y = (selectedItem as SensitivityStages).Y;
                (DataContext as MouseDPIModel).X = (selectedItem as SensitivityStages).X;
                chkIsXY.IsChecked = (selectedItem as SensitivityStages).IsXYSensitivity;

                var selectedConverter = new System.Windows.Media.BrushConverter();
                selectedBorder.Background = (Brush)selectedConverter.ConvertFrom("#44D62C");
                // Under DPIStages_PropertyChanged the flag is true here, so this call only
                // normalizes the stages and clears the flag. When called with the flag false, it
                // pushes to the service.
                ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
            }
        }

        /// <summary>
        /// Caps a value at Limit.Maximum and rounds it up to a multiple of Limit.Steps; values
        /// below Limit.Minimum are not raised here. Example with Maximum 16000 and Steps 50: 1201
        /// gives 1250, 1250 stays 1250 and 17000 gives 16000.
        /// </summary>
        private double calulateChangedValue(object objValue)
        {
            try
            {
                // Convert.ToInt32 rounds to the nearest integer, ties to even, but only for this
                // comparison; the division below uses the unrounded double.
                if (Convert.ToInt32(objValue) > (DataContext as MouseDPIModel).Limit.Maximum)
                {
                    objValue = (DataContext as MouseDPIModel).Limit.Maximum;
                }
                int motion = (DataContext as MouseDPIModel).Limit.Steps;
                return Math.Ceiling(Convert.ToDouble(objValue) / motion) * motion;
            }
            catch (Exception)
            {
                // Any exception, such as an OverflowException from Convert.ToInt32 for a value
                // beyond Int32 range, yields Limit.Minimum.
                return (DataContext as MouseDPIModel).Limit.Minimum;
            }
        }



        /// <summary>
        /// True when the digit text does not fit in an Int32.
        /// </summary>
        internal static bool ExceedsInt32(string text)
        {
            // TryParse also fails on non-digit text, so any unparseable string counts. The callers
            // reach this only after their digits-only check and empty-text branch.
            int parsedValue;
            return !int.TryParse(text, out parsedValue);
        }

        /// <summary>
        /// Sends one stage's X, Y and independent flag as the device's current DPI for this
        /// profile. Called from the continuation after a stage list push succeeds.
        /// </summary>
        private void SetDPI(Contract.DPIStagesLib.DPIStage objDPIStage)
        {
            var dpiStage = new Contract.DPILib.DPI();
            dpiStage.Device = GetSetDevice;
            dpiStage.X = objDPIStage.X;
            dpiStage.Y = objDPIStage.Y;
            dpiStage.Independent = objDPIStage.Independent;
            dpiStage.Profile = GetSetProfile;
            objDPIClient.Set(dpiStage);
        }

        /// <summary>
        /// Tests the text that would result from inserting the typed characters at the caret, and
        /// cancels the input unless it is an optional minus followed by digits. Example: "12" with
        /// the caret at 2 and "a" typed gives "12a", which is blocked; "-" typed at caret 0 gives
        /// "-12", which is allowed.
        /// </summary>
        private void value_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            string potentialTextBoxValue = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            e.Handled = !_numMatch.IsMatch(potentialTextBoxValue);
        }

        /// <summary>
        /// Commits on Enter with the same limits as txtX_LostFocus, choosing X or Y by the text
        /// box's Name, so this handler serves either box.
        /// </summary>
        private void txtX_KeyUp(object sender, KeyEventArgs e)
        {
            bool result = Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
            if ((sender as TextBox).Text == string.Empty)
            {
                result = true;
            }

            // Invalid text (neither digits nor empty) is left as it is unless Enter or Escape is
            // released, which restores the stage's X; Key.Return and Key.Enter are the same key
            // value.
            if (result)
            {
                if (e.Key == Key.Enter)
                {
                    if ((sender as TextBox).Text == string.Empty)
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                    }
                    else if (ExceedsInt32((sender as TextBox).Text))
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Maximum.ToString();
                    }
                    else if (Convert.ToInt32((sender as TextBox).Text) == 0 || Convert.ToInt32((sender as TextBox).Text) < (DataContext as MouseDPIModel).Limit.Minimum)
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                    }
                    double checkValue = Convert.ToInt32((sender as TextBox).Text);
                    checkValue = calulateChangedValue(checkValue);
                    int tempValue;
                    if ((sender as TextBox).Name == "txtX")
                    {
                        (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X = tempValue = Convert.ToInt32(checkValue);
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                    }
                    else if ((sender as TextBox).Name == "txtY")
                    {
                        (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y = tempValue = Convert.ToInt32(checkValue);
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                    }
                }
                else if (e.Key == Key.Back || e.Key == Key.Tab)
                {
                    if (e.Key == Key.Back && (sender as TextBox).Text != string.Empty)
                    {
                        Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
                    }
                    if (e.Key == Key.Tab)
                    {
                        Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
                    }
                }
            }
            else if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                (sender as TextBox).Text = (((sender as TextBox).DataContext) as SensitivityStages).X.ToString();
            }
        }

        /// <summary>
        /// Mirrors txtX_KeyUp; on invalid text, Enter or Escape restores the stage's Y instead.
        /// </summary>
        private void txtY_KeyUp(object sender, KeyEventArgs e)
        {

            bool result = Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
            if ((sender as TextBox).Text == string.Empty)
            {
                result = true;
            }
            if (result)
            {
                if (e.Key == Key.Enter)
                {
                    if ((sender as TextBox).Text == string.Empty)
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                    }
                    else if (ExceedsInt32((sender as TextBox).Text))
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Maximum.ToString();
                    }
                    else if (Convert.ToInt32((sender as TextBox).Text) == 0 || Convert.ToInt32((sender as TextBox).Text) < (DataContext as MouseDPIModel).Limit.Minimum)
                    {
                        (sender as TextBox).Text = (DataContext as MouseDPIModel).Limit.Minimum.ToString();
                    }
                    double checkValue = Convert.ToInt32((sender as TextBox).Text);
                    checkValue = calulateChangedValue(checkValue);
                    int tempValue;
                    if ((sender as TextBox).Name == "txtX")
                    {
                        (DataContext as MouseDPIModel).X = (lstItems.SelectedItem as SensitivityStages).X = tempValue = Convert.ToInt32(checkValue);
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("X"));
                    }
                    else if ((sender as TextBox).Name == "txtY")
                    {
                        (DataContext as MouseDPIModel).Y = (lstItems.SelectedItem as SensitivityStages).Y = tempValue = Convert.ToInt32(checkValue);
                        ObjSensitivity_PropertyChanged(null, new PropertyChangedEventArgs("Y"));
                    }
                }
                else if (e.Key == Key.Back || e.Key == Key.Tab)
                {
                    if (e.Key == Key.Back && (sender as TextBox).Text != string.Empty)
                    {
                        Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
                    }
                    if (e.Key == Key.Tab)
                    {
                        Regex.IsMatch((sender as TextBox).Text, "^\\d+$");
                    }
                }
            }
            else if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                (sender as TextBox).Text = (((sender as TextBox).DataContext) as SensitivityStages).Y.ToString();
            }
        }

        /// <summary>
        /// Marks Space and Return handled before the TextBox processes them, so no space is
        /// inserted. KeyUp is a separate event, so the Enter commit in the KeyUp handlers still
        /// runs.
        /// </summary>
        private void txtX_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                e.Handled = true;
            }
        }

        private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }
    }
}
