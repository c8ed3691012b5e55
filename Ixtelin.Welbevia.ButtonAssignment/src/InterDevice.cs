/*
 * A user control that loads profiles for a chosen device into an InterdeviceModel. It does this
 * when it receives an InterdeviceModel as its data context, and again when the user picks a device
 * in the connected-devices combo box. In both cases it asks the profile controller client for that
 * device's profiles, stores them as the model's DeviceProfiles and selects the first one. On a new
 * data context, the first connected device is selected before the lookup. Both paths share the
 * client and the objProfileList field, which is replaced by the list the client returns.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Collections.Generic;
using Contract.Common;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.ButtonAssignment
{
	/// <summary>
	/// Interaction logic for InterDevice.xaml
	/// </summary>
	public partial class InterDevice : UserControl
        , BtnAssignmentScreenInterface
    {
        ProfileControllerClient objProfileControllerClient;
        List<Profile> objProfileList;
		/// <summary>
		/// Initializes a new instance of the <see cref="InterDevice"/> class.
		/// </summary>
		public InterDevice()
		{
			this.InitializeComponent();
            this.DataContextChanged += InterDevice_DataContextChanged;
            this.objProfileControllerClient = new ProfileControllerClient();
            this.objProfileList = new List<Profile>();
        }

        private void InterDevice_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The exact type comparison means a subclass of InterdeviceModel is ignored, as is a
            // null or any other context, leaving it untouched.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(Ixtelin.Welbevia.Model.InterdeviceModel))
			{
                // With no connected devices, no device is selected and no profiles are loaded.
                if (((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).ConnectedDevices.Count != 0)
                {
                    ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).SelectedDevice = ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).ConnectedDevices[0];
                    objProfileList.Clear();
                    objProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).SelectedDevice.Handle);
                    ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).DeviceProfiles = objProfileList;
                    ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).SelectedProfile = ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).DeviceProfiles[0];

                }
            }
        }
        public UserControl GetUiContent()
        {
            // Each call builds a separate control with its own client and profile list rather than
            // returning this instance.
            return new InterDevice();
        }

        private void cmbConnectedDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection skips the reload, so the model keeps the previous device's
            // profiles.
            if(cmbConnectedDevices.SelectedItem != null)
            {
                this.objProfileList.Clear();
                this.objProfileList = objProfileControllerClient.GetProfilesByDeviceHandle(((Contract.Common.Device)(this.cmbConnectedDevices.SelectedItem)).Handle);
                ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).DeviceProfiles = this.objProfileList;
                ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).SelectedProfile = ((Ixtelin.Welbevia.Model.InterdeviceModel)(this.DataContext)).DeviceProfiles[0];
            }
        }
    }
}
