/*
 * Shows and edits a mouse's DPI sensitivity through a MouseDPIModel held in DataContext. OnLoad
 * reads the active profile and current device and calls SetAndLoadDevice, which loads DPI values
 * and limits from the service clients. Based on the saved SensitivityMode, it then places either a
 * WithoutStages or a DPIStages child in ControlContent, bound to the same model.
 * StagesToggleButton_Click switches that mode, saves it and rebuilds the child in the same way.
 * While the control is loaded, DPI and stage events for the current device's Product_ID are
 * dispatched to the UI thread and written into the model, and the stage combo box sets how many
 * stages are shown and active.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.Model;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtelin.Welbevia.MouseDPIControl
{
	/// <summary>
	/// Interaction logic for MouseDPI.xaml
	/// </summary>
	public partial class MouseDPI : UserControl
	{
		/// <summary>
		/// The three service clients are created once in the constructor, and dec is the instance
		/// returned by DeviceEventsClient.getInstance().
		/// </summary>
		DPILimitsControllerClient objLimitClient;
		DPIControllerClient objDPIClient;
		DeviceUISettingsClient objDeviceSettingsClient;
		Ixtelin.Welbevia.Model.MouseDPIModel objMouseDPI;
		/// <summary>
		/// The device last passed to SetAndLoadDevice. StagesToggleButton_Click reads its Handle
		/// and Product_ID, so SetAndLoadDevice must run before the toggle is used.
		/// </summary>
		DeviceInfo objDevice;
		DeviceEventsClient dec;

		/// <summary>
		/// Set in OnLoad and handed to each WithoutStages or DPIStages child as it is created.
		/// </summary>
		public Contract.Common.Profile GetSetProfile { get; set; }
		public MouseDPI()
		{
			InitializeComponent();
			objLimitClient = new DPILimitsControllerClient();
			objDPIClient = new DPIControllerClient();
			objDeviceSettingsClient = new DeviceUISettingsClient();
			dec = DeviceEventsClient.getInstance();

			objMouseDPI = null;
			StagesToggleButton.IsChecked = false;

			// Subscriptions are made in Loaded and removed in Unloaded, so the control receives no
			// device or language events while it is out of the visual tree and subscribes again
			// each time it is loaded.
			Loaded += MouseDPI_Loaded;
			Unloaded += MouseDPI_Unloaded;
		}

		/// <summary>
		/// Asks every stage to refresh its translated text. The is-check also excludes null, so
		/// nothing happens unless a MouseDPIModel is bound.
		/// </summary>
		private void UtilityFunctions_LanguageChange()
		{
			if (DataContext != null && DataContext is MouseDPIModel)
			{
				foreach (var stage in (DataContext as MouseDPIModel).Stages)
				{
					stage.UpdateTranslations();
				}
			}
		}

		private void MouseDPI_Unloaded(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.LanguageChange -= UtilityFunctions_LanguageChange;

			dec.OnDPIStageChanged -= Dec_OnDPIStageChanged;
			dec.OnDPIChanged -= Dec_OnDPIChanged;
			DataContextChanged -= MouseDPI_DataContextChanged;
		}

		private void MouseDPI_Loaded(object sender, RoutedEventArgs e)
		{
			UtilityFunctions.LanguageChange += UtilityFunctions_LanguageChange;

			dec.OnDPIStageChanged += Dec_OnDPIStageChanged;
			dec.OnDPIChanged += Dec_OnDPIChanged;
			DataContextChanged += MouseDPI_DataContextChanged;
		}

		/// <summary>
		/// The profile is read before the device is loaded because SetAndLoadDevice copies
		/// GetSetProfile into the child control it creates.
		/// </summary>
		public void OnLoad()
		{
			GetSetProfile = ApplicationSetting._instance.ActiveProfile;
			SetAndLoadDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
		}


		/// <summary>
		/// Events for other devices are dropped before dispatching. The Product_ID is checked again
		/// on the UI thread because the current device may change before Invoke runs. Only stages
		/// mode reacts. activeStageNumber is a zero-based index into Stages, so 2 selects the third
		/// stage and copies its X and Y to the top-level values.
		/// </summary>
		private void Dec_OnDPIStageChanged(Contract.Common.Device d, int activeStageNumber)
		{
			if (d.Product_ID != ApplicationSetting._instance.CurrentDevice.Product_ID)
			{
				return;
			}
			Application.Current.Dispatcher.Invoke(() =>
			{
				if (ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Product_ID == d.Product_ID)
				{

					MouseDPIModel model = (MouseDPIModel)DataContext;
					if (model != null && model.IsStages)
					{
						model.SelectedSensitivityStageNumber = activeStageNumber;
						model.X = model.Stages[activeStageNumber].X;
						model.Y = model.Stages[activeStageNumber].Y;

						if (ControlContent.Content != null && ControlContent.Content is DPIStages)
						{
							((DPIStages)ControlContent.Content).ChangeColorOnSelectionChanged();
						}

						// SetStageLocal casts the content to DPIStages and logs an error rather
						// than throwing if it is anything else.
						SetStageLocal(activeStageNumber);
					}
				}
			});
		}
		
		/// <summary>
		/// The device comparison happens inside the dispatched block. Convert.ToInt32 on a uint
		/// throws OverflowException for values above int.MaxValue.
		/// </summary>
		private void Dec_OnDPIChanged(Contract.Common.Device currentDevice, uint x, uint y)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{

				DeviceInfo currentDevice2 = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
				MouseDPIModel model = (MouseDPIModel)DataContext;
				if (currentDevice.Product_ID == currentDevice2.Product_ID)
				{
					if (model != null)
					{
						// A negative number means no stage is selected.
						int activeStage = model.SelectedSensitivityStageNumber;
						// The reported value is written into the selected stage, if any, and into
						// the top-level X/Y, so the stage list and the main value stay equal.
						if (activeStage >= 0)
						{
							model.Stages[activeStage].X = Convert.ToInt32(x);
							model.Stages[activeStage].Y = Convert.ToInt32(y);
						}
						model.X = Convert.ToInt32(x);
						model.Y = Convert.ToInt32(y);
					}
				}
			});
		}


		/// <summary>
		/// Keeps IsStages equal to the saved SensitivityMode whenever a new model is bound. The
		/// hard cast throws if the new DataContext is not a MouseDPIModel.
		/// </summary>
		private void MouseDPI_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			//Apply local settings on UI elements properties
			if (this.DataContext != null)
				((MouseDPIModel)this.DataContext).IsStages = ApplicationSetting.GetApplicationSettingInstance().SensitivityMode;
		}

		/// <summary>
		/// Because the method is async void, any failure must be handled here. Exceptions from the
		/// awaited call, and exceptions thrown inside the dispatched block (which Dispatcher.Invoke
		/// rethrows), are logged with the device name and are not passed on.
		/// </summary>
		public async void SetAndLoadDevice(DeviceInfo objDevice)
		{
			try
			{
				this.objDevice = objDevice;
				var objDPI = await objDPIClient.GetByDeviceHandle(this.objDevice.Handle);
				// Dispatcher.Invoke runs the model and child updates on the control's thread,
				// whatever thread the await resumed on.
				this.Dispatcher.Invoke(() =>
				{
					// If no model is bound yet, the fetched DPI values are discarded.
					if (DataContext == null)
						return;
					((MouseDPIModel)DataContext).X = Convert.ToInt32(objDPI.X);
					((MouseDPIModel)DataContext).Y = Convert.ToInt32(objDPI.Y);
					((MouseDPIModel)DataContext).IsXYSensitivity = Convert.ToBoolean(objDPI.Independent);
					objMouseDPI = (MouseDPIModel)DataContext;
					var objDeviceLimits = new Contract.DPILimitsLib.DPILimits();
					// This limits call is synchronous and runs on the UI thread. The DPILimits
					// created on the line above is replaced at once.
					objDeviceLimits = objLimitClient.GetByDeviceHandle(this.objDevice.Handle);
					if (DataContext == null)
						return;
					((MouseDPIModel)DataContext).Limit.Maximum = Convert.ToInt32(objDeviceLimits.Maximum);
					((MouseDPIModel)DataContext).Limit.Minimum = Convert.ToInt32(objDeviceLimits.Minimum);
					((MouseDPIModel)DataContext).Limit.Steps = Convert.ToInt32(objDeviceLimits.Step);
					((MouseDPIModel)DataContext).IsStages = ApplicationSetting.GetApplicationSettingInstance().SensitivityMode;
					// Chooses the child view. Both branches set XYVisible and toggle state so the
					// UI matches the mode.
					if (!((MouseDPIModel)DataContext).IsStages)
					{
						WithoutStages objWithoutStages = new WithoutStages();
						// XYVisible defaults to false for these four Product_ID values and to true
						// otherwise. The DeviceInstance lookup below overrides this default
						// whenever it returns an instance.
						if (this.objDevice.Product_ID == 99 || this.objDevice.Product_ID == 97 || this.objDevice.Product_ID == 98 || this.objDevice.Product_ID == 106)
						{
							((MouseDPIModel)DataContext).XYVisible = false;
						}
						else
						{
							((MouseDPIModel)DataContext).XYVisible = true;
						}

						Ixtelin.Welbevia.Common.DeviceInstance instance = Ixtelin.Welbevia.Common.DeviceHelper.GetDeviceInstance(Ixtelin.Welbevia.Common.UtilityFunctions.ConvertDevice(objDevice));
						if (instance != null)
						{
							((MouseDPIModel)DataContext).XYVisible = instance.XYVisible;
						}

						objWithoutStages.GetSetDevice = this.objDevice;
						objWithoutStages.GetSetProfile = GetSetProfile;
						objWithoutStages.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
						objWithoutStages.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
						ControlContent.Content = objWithoutStages;
						// The child gets the same model object, so its edits and this control's
						// event updates act on the same data.
						objWithoutStages.DataContext = DataContext;
						StagesToggleButton.IsChecked = false;

						// The stage-count picker only applies in stages mode.
						txtStagesLabel.Visibility = Visibility.Hidden;
						cmbStages.Visibility = Visibility.Hidden;
					}
					else
					{
						DPIStages objDPIStages = new DPIStages();
						if (this.objDevice.Product_ID == 99 || this.objDevice.Product_ID == 97 || this.objDevice.Product_ID == 98 || this.objDevice.Product_ID == 106)
						{
							((MouseDPIModel)DataContext).XYVisible = false;
						}
						else
						{
							((MouseDPIModel)DataContext).XYVisible = true;
						}

						Ixtelin.Welbevia.Common.DeviceInstance instance = Ixtelin.Welbevia.Common.DeviceHelper.GetDeviceInstance(Ixtelin.Welbevia.Common.UtilityFunctions.ConvertDevice(objDevice));
						if (instance != null)
						{
							((MouseDPIModel)DataContext).XYVisible = instance.XYVisible;
						}

						// Gives DPIStages a reference back to this control.
						objDPIStages.MouseDPIPare = this;
						objDPIStages.GetSetDevice = this.objDevice;
						objDPIStages.GetSetProfile = GetSetProfile;
						objDPIStages.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
						objDPIStages.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
						ControlContent.Content = objDPIStages;
						objDPIStages.DataContext = DataContext;
						objMouseDPI = (MouseDPIModel)DataContext;
						objDPIStages.DataContext = DataContext;
						StagesToggleButton.IsChecked = true;

						txtStagesLabel.Visibility = Visibility.Visible;
						cmbStages.Visibility = Visibility.Visible;
					}

				});
			}
			catch (Exception ex)
			{
				RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine +
					"Exception: " + Environment.NewLine
					+ ex.ToString());
			}
		}


		private void HelpBtn_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Called after the button has already changed IsChecked, so the new state is read and
		/// saved through UtilityFunctions.UpdateSetting before the child view is rebuilt.
		/// </summary>
		private async void StagesToggleButton_Click(object sender, RoutedEventArgs e)
		{
			((MouseDPIModel)this.DataContext).IsAnimation = true;

			// A null IsChecked is boxed as null, and Convert.ToBoolean returns false for it, so it
			// is treated as non-stage mode.
			ApplicationSetting.GetApplicationSettingInstance().SensitivityMode = Convert.ToBoolean(StagesToggleButton.IsChecked);
			UtilityFunctions.UpdateSetting();

			// Limits are fetched again only when Maximum is exactly 1000. Any other value keeps
			// the limits already in the model.
			if (((MouseDPIModel)this.DataContext).Limit.Maximum == 1000)
			{
				var objDeviceLimits = new Contract.DPILimitsLib.DPILimits();
				objDeviceLimits = objLimitClient.GetByDeviceHandle(objDevice.Handle);
				((MouseDPIModel)this.DataContext).Limit.Maximum = Convert.ToInt32(objDeviceLimits.Maximum);
				((MouseDPIModel)this.DataContext).Limit.Minimum = Convert.ToInt32(objDeviceLimits.Minimum);
				((MouseDPIModel)this.DataContext).Limit.Steps = Convert.ToInt32(objDeviceLimits.Step);
			}

			if (!Convert.ToBoolean(StagesToggleButton.IsChecked))
			{
				WithoutStages objWithoutStages = new WithoutStages();
				if (this.objDevice.Product_ID == 99 || this.objDevice.Product_ID == 97 || this.objDevice.Product_ID == 98 || this.objDevice.Product_ID == 106)
				{
					((MouseDPIModel)this.DataContext).XYVisible = false;
				}
				else
				{
					((MouseDPIModel)this.DataContext).XYVisible = true;
				}

				Ixtelin.Welbevia.Common.DeviceInstance instance = Ixtelin.Welbevia.Common.DeviceHelper.GetDeviceInstance(Ixtelin.Welbevia.Common.UtilityFunctions.ConvertDevice(objDevice));
				if (instance != null)
				{
					((MouseDPIModel)this.DataContext).XYVisible = instance.XYVisible;
				}

				objWithoutStages.GetSetDevice = this.objDevice;
				objWithoutStages.GetSetProfile = GetSetProfile;
				objWithoutStages.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				objWithoutStages.DataContext = DataContext;
				objWithoutStages.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
				ControlContent.Content = objWithoutStages;

				this.objMouseDPI = (MouseDPIModel)this.DataContext;
				txtStagesLabel.Visibility = Visibility.Hidden;
				cmbStages.Visibility = Visibility.Hidden;
			}
			else
			{
				DPIStages objDPIStages = new DPIStages();

				if (this.objDevice.Product_ID == 99 || this.objDevice.Product_ID == 97 || this.objDevice.Product_ID == 98 || this.objDevice.Product_ID == 106)
				{
					((MouseDPIModel)this.DataContext).XYVisible = false;
				}
				else
				{
					((MouseDPIModel)this.DataContext).XYVisible = true;
				}

				Ixtelin.Welbevia.Common.DeviceInstance instance = Ixtelin.Welbevia.Common.DeviceHelper.GetDeviceInstance(Ixtelin.Welbevia.Common.UtilityFunctions.ConvertDevice(objDevice));
				if (instance != null)
				{
					((MouseDPIModel)this.DataContext).XYVisible = instance.XYVisible;
				}

				objDPIStages.MouseDPIPare = this;
				objDPIStages.GetSetDevice = this.objDevice;
				objDPIStages.GetSetProfile = GetSetProfile;
				objDPIStages.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
				objDPIStages.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
				ControlContent.Content = objDPIStages;
				objDPIStages.DataContext = DataContext;
				objDPIStages.DataContextChanged += ObjDPIStages_DataContextChanged;
				this.objMouseDPI = (MouseDPIModel)this.DataContext;
				txtStagesLabel.Visibility = Visibility.Visible;
				cmbStages.Visibility = Visibility.Visible;
				
			}

		}

		private void ObjDPIStages_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}


		/// <summary>
		/// Parses the chosen item as a stage count N. Stages 0 to N−1 are shown and made active,
		/// and the rest are collapsed and made inactive. For example, with 5 stages and N=3, stages
		/// 3 and 4 are hidden. Content must be a DPIStages, so this only works in stages mode.
		/// </summary>
		private void cmbStages_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (ControlContent.Content != null && cmbStages.SelectedItem != null)
			{
				int selItemnumberOfStages = Convert.ToInt32((cmbStages.SelectedItem as ComboBoxItem).Content);
				for (int i = 0; i <= selItemnumberOfStages - 1; i++)
				{
					((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsVisible = Visibility.Visible;
					((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsActive = true;
				}
				for (int i = selItemnumberOfStages; i <= ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages.Count - 1; i++)
				{
					((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsVisible = Visibility.Collapsed;
					((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).Stages[i].IsActive = false;
				}

				// A negative selection returns before SetStage and SetNoOFStagesValue. A selection
				// beyond the new count is clamped: stage 4 with N=3 becomes 2.
				int selStage = ((MouseDPIModel)((DPIStages)ControlContent.Content).DataContext).SelectedSensitivityStageNumber;
				if (selStage < 0)
					return;
				if (selStage > selItemnumberOfStages - 1)
					selStage = selItemnumberOfStages - 1;

				((DPIStages)ControlContent.Content).SetStage(selStage);
				// Passes SelectedIndex + 2, which equals N only if the combo items start at 2 and
				// go up by one.
				this.SetNoOFStagesValue((cmbStages.SelectedIndex + 2));
			}
			// Marks the routed SelectionChanged as handled so parent elements do not react to it.
			e.Handled = true;
		}


		public void SetStageLocal(int stageNumber)
		{
			try
			{
				((DPIStages)ControlContent.Content).SetStage(stageNumber);
				((DPIStages)ControlContent.Content).ChangeColorOnSelectionChanged();
			}
			catch (Exception ex)
			{
				RzLogger.WriteLine("Function SetStageLocal" + Environment.NewLine + ex.ToString());
			}
		}

		/// <summary>
		/// Selects the matching item by value and by comparing each item's text, then records the
		/// count in the model. A selection change made here can raise cmbStages_SelectionChanged
		/// again.
		/// </summary>
		public void SetNoOFStagesValue(int numberOfStages)
		{
			cmbStages.SelectedValue = numberOfStages;
			foreach (ComboBoxItem cboItem in cmbStages.Items)
			{
				if (cboItem.Content.ToString() == numberOfStages.ToString())
				{
					cboItem.IsSelected = true;
				}
			}
			((MouseDPIModel)this.DataContext).NumberOfStages = numberOfStages;
		}

		public void SetControlsPosition(bool isChecked)
		{
		}

		/// <summary>
		/// The help tooltip opens to the right of the button on hover and on mouse-up, and closes
		/// when the pointer leaves.
		/// </summary>
		private void helpBtn_MouseEnter(object sender, MouseEventArgs e)
		{
			HelpBtnTooltip.IsOpen = true;
			HelpBtnTooltip.PlacementTarget = helpBtn;
			HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
		}

		private void helpBtn_MouseLeave(object sender, MouseEventArgs e)
		{
			HelpBtnTooltip.IsOpen = false;
		}

		private void helpBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			HelpBtnTooltip.IsOpen = true;
			HelpBtnTooltip.PlacementTarget = helpBtn;
			HelpBtnTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
		}

		/// <summary>
		/// The event is handled so a parent ScrollViewer does not scroll. One standard notch (Delta
		/// ±120) moves the slider by ±1. Integer division turns smaller deltas such as 60 into 0.
		/// The slider keeps Value within its Minimum and Maximum.
		/// </summary>
		private void Slider_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			e.Handled = true;
			Slider s = (Slider)sender;
			s.Value += (e.Delta / 120);
		}
	}
}
