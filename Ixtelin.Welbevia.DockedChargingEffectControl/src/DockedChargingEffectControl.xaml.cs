/*
 * Presents and edits a device's docked charging effect and its color. SetAndLoadDevice reads the
 * stored settings for a device handle and shows them in three radio buttons and a color picker.
 * After that, each button check or picker change works the same way: it re-reads the stored
 * settings, overlays the one changed value on the shared power object, and writes it back through
 * the same client. SetAndLoadDevice should run before those handlers, so that they address the
 * loaded device's handle rather than the DeviceInfo built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.CustomColorControl;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Ixtelin.Welbevia.DockedChargingEffectControl
{
	/// <summary>
	/// Interaction logic for DockedChargingEffectControl.xaml
	/// </summary>
	public partial class DockedChargingEffect : UserControl
	{
		private DeviceInfo objDevice;
		/// <summary>
		/// Outgoing settings object that every write reuses; SetAndLoadDevice sets its Device, and
		/// its other fields are refilled from the backend before each Set.
		/// </summary>
		Contract.PowerManagementLib.PowerManagement power;
		private PowerManagementClient _powerMgmClient;

		public DockedChargingEffect()
		{
			InitializeComponent();
			// Runs right after InitializeComponent, so the current culture's strings are merged
			// into this control's resources once per instance.
			SetLanguageDictionary();
			objDevice = new DeviceInfo();
			_powerMgmClient = new PowerManagementClient();
			power = new Contract.PowerManagementLib.PowerManagement();
			this.Loaded += DockedChargingEffect_Loaded;
		}

		private void DockedChargingEffect_Loaded(object sender, RoutedEventArgs e)
		{
			// Color edits are written back only once this handler is attached on Loaded.
			ColorControl.ColorChanged += ColorControl_ColorChanged;
		}

		/// <summary>
		/// This API shall be called when the container loads the control with device info.
		/// </summary>
		/// <param name="objDevice">The device data.</param>
		public void SetAndLoadDevice(DeviceInfo objDevice)
		{
			
			try
			{   
				RzLogger.WriteLogs("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");
				RzLogger.FunctionExecutionTimeLog("RequestToBackend, " + objDevice.Name + ", Power, SetAndLoadDevice");

				Contract.PowerManagementLib.PowerManagement getPowerManagement;
				// Stored so that the Checked and ColorChanged handlers address this device's
				// handle.
				this.objDevice = objDevice;


				
				getPowerManagement = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
				power.Device = objDevice;
				power.Device.Handle = objDevice.Handle;

				// Maps the stored effect to one radio button: BatteryLevelIndicator to Btn,
				// FollowCurrentLightingEffect to Btn1 and None to Btn2; any other value leaves the
				// buttons unchanged.
				switch (getPowerManagement.DockChargingEffect)
				{
					case Contract.PowerManagementLib.DockChargingEffect.BatteryLevelIndicator:
						Btn.IsChecked = true;
						break;
					case Contract.PowerManagementLib.DockChargingEffect.FollowCurrentLightingEffect:
						Btn1.IsChecked = true;
						break;
					case Contract.PowerManagementLib.DockChargingEffect.None:
						Btn2.IsChecked = true;
						break;
				}

				// Builds an opaque color from the stored RGB bytes, so 255, 0, 0 gives red;
				// FromRgb always sets alpha to 255.
				ColorControl.Color = System.Windows.Media.Color.FromRgb(getPowerManagement.Color.Red, getPowerManagement.Color.Green,
					getPowerManagement.Color.Blue);
			}
			catch (Exception ex)
			{
				// A failure here, including one from the backend call, is logged, and the control
				// keeps whatever state it had reached.
				RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex);
			}
		}
		private void HelpBtn_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// This API shall be used to set the string values.
		/// </summary>
		private void SetLanguageDictionary()
		{
			try
			{

				string curCulture = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture;

				{


					if (!string.IsNullOrEmpty(curCulture))
					{
						// For example, culture en-US gives the StringResources.en-US.xaml
						// dictionary in the CommonResources assembly.
						string uriString = "pack://application:,,,/Ixtelin.Welbevia.CommonResources;component/Strings/StringResources." + curCulture + ".xaml";

						ResourceDictionary strResourceDictinary = new ResourceDictionary();

						strResourceDictinary.Source = new Uri(uriString, UriKind.Absolute);

						this.Resources.MergedDictionaries.Add(strResourceDictinary);
					}
				}
			}
			catch (Exception ex)
			{
				RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + ex);
			}

		}

		private void Btn2_Checked(object sender, RoutedEventArgs e)
		{
			string buttonname = (sender as RadioButton).Name;
			try
			{
				if (power != null && _powerMgmClient != null)
				{
					Contract.PowerManagementLib.PowerManagement getPowerManagement;
					// Re-reads the stored settings, so every field other than the effect is
					// written back as the backend currently holds it.
					getPowerManagement = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
					power.BlinkLedPercentage = getPowerManagement.BlinkLedPercentage;
					power.Color = getPowerManagement.Color;
					power.DockChargingEffect = getPowerManagement.DockChargingEffect;
					power.SleepModeInSeconds = getPowerManagement.SleepModeInSeconds;
					// The effect comes from the sender's name, so all three buttons can share this
					// handler; an unrecognised name keeps the fetched effect, and Set still runs.
					switch (buttonname)
					{ 
						case "Btn":
							power.DockChargingEffect = Contract.PowerManagementLib.DockChargingEffect.BatteryLevelIndicator;
							break;
						case "Btn1":
							power.DockChargingEffect = Contract.PowerManagementLib.DockChargingEffect.FollowCurrentLightingEffect;
							break;
						case "Btn2":
							power.DockChargingEffect = Contract.PowerManagementLib.DockChargingEffect.None;
							break;
					}
					_powerMgmClient.Set(power);
				}
			}
			catch (Exception ex)
			{
				RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex);
			}
		}

		private void ColorControl_ColorChanged(object sender, CustomColorControl.CustomColorPicker.ColorSelectedEventArgs e)
		{
			try
			{
				if (power != null && _powerMgmClient != null)
				{
					Contract.PowerManagementLib.PowerManagement getPowerManagement;
					// Same re-read as in Btn2_Checked; only the red, green and blue components are
					// then replaced, so the picker's alpha is not sent.
					getPowerManagement = _powerMgmClient.GetByDeviceHandle(objDevice.Handle);
					power.BlinkLedPercentage = getPowerManagement.BlinkLedPercentage;
					power.Color = getPowerManagement.Color;
					power.DockChargingEffect = getPowerManagement.DockChargingEffect;
					power.SleepModeInSeconds = getPowerManagement.SleepModeInSeconds;
					power.Color.Red = e.Color.R;
					power.Color.Green = e.Color.G;
					power.Color.Blue = e.Color.B;

					_powerMgmClient.Set(power);
				}
			}
			catch (Exception ex)
			{
				RzLogger.WriteLogs("Device Name: " + objDevice.Name + Environment.NewLine + "Stack Trace: " + Environment.NewLine + ex);
			}
		}
	}
	public enum ChargingEffectOptions
	{
		BatteryLevelIndicator,
		CurrentLightingEffect,
		None
	}
}
