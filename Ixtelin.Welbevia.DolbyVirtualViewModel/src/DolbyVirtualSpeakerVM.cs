/*
 * Backs an on/off switch for the Dolby virtual speaker on the current device. The constructor runs
 * OnLoad, which creates the client, captures the device, wires the command and starts an
 * asynchronous read of the speaker state into IsDolbyEnabled. The command handler writes
 * IsDolbyEnabled back as state 1 or 0, but only once a first read has finished.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ViewModelCommon;
using Contract.Audio.DolbySpeakerLib;

namespace Ixtelin.Welbevia.DolbyVirtualViewModel
{
    public class DolbyVirtualSpeakerVM : ObservableObjectModel
    {
        private bool isDolbyEnabled;
        public bool IsDolbyEnabled
        {
            get => isDolbyEnabled;
            set
            {
                isDolbyEnabled = value;
                OnPropertyChanged(nameof(IsDolbyEnabled));
            }
        }

        private Contract.Common.Profile currentProfile;

        public Contract.Common.Profile CurrentProfile
        {
            get => currentProfile;
            set
            {
                currentProfile = value;
                OnPropertyChanged<Contract.Common.Profile>(nameof(CurrentProfile));
            }
        }
        #region Command
        public ICommand DolbyStateChangedCommand { get; set; }
        #endregion
        #region Private Variables
        private DeviceInfo deviceInfo = null;

        /// <summary>
        /// Null before any load starts, true while a read is in flight and false after it ends; the
        /// command handler treats both null and true as not ready.
        /// </summary>
        private bool? isLoading = null;

        private AudioDolbySpeakerClient dolbySpeakerClient = null;
        #endregion
        public DolbyVirtualSpeakerVM()
        {
            OnLoad();
        }
        /// <summary>
        /// 打开窗体
        /// </summary>
        public async void OnLoad()
        {
            dolbySpeakerClient = new AudioDolbySpeakerClient();
            deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;

            DolbyStateChangedCommand = new RelayCommand(DolbyStateChanged);

            LoadDolbyState();
        }
        /// <summary>
        /// 加载杜比状态
        /// </summary>
        private async void LoadDolbyState()
        {
            //防止重复api重复加载
            if (isLoading != null && isLoading.Value) { return; }
            isLoading = true;
            try
            {
                var dolbySpeaker = await dolbySpeakerClient.GetByDeviceHandle(deviceInfo.Handle);
                // Reset first so that a null result shows the switch as off; only State 1 turns it
                // on, so State 2, for example, reads as off.
                IsDolbyEnabled = false;
                if (dolbySpeaker != null)
                {
                    IsDolbyEnabled = dolbySpeaker.State == 1;
                }
            }
            catch (Exception)
            {
                // The read failed; the switch keeps its current value.
            }
            finally
            {
                // Cleared in finally so that a failed read still unblocks the command handler and
                // later loads.
                isLoading = false;
            }
        }
        /// <summary>
        /// 命令回调方法：杜比改变方法
        /// </summary>
        /// <param name="obj"></param>
        private void DolbyStateChanged(object obj)
        {
            if (isLoading == null || isLoading.Value) { return; }
            DolbySpeaker dolbySpeaker = new DolbySpeaker()
            {
                Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice)
            };
            // Maps the bound switch to the stored value: on sends 1U and off sends 0U. The device
            // comes from the current setting, not from the deviceInfo captured at load.
            dolbySpeaker.State = IsDolbyEnabled ? 1U : 0U;
            dolbySpeakerClient.Set(dolbySpeaker);

        }
    }
}
