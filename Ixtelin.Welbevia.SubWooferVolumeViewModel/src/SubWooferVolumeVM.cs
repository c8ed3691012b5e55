/*
 * Keeps a subwoofer channel level in sync between the UI and the current device. On construction
 * it builds the relay commands, subscribes to the shared device-events client, reads the current
 * device from application settings and loads the channel level. UI commands write the level back
 * through SetVolume, and VolumeChanged is ignored while a slider drag is in progress. Device
 * volume events reload the level with isCallBack set, which blocks SetVolume so the reload is not
 * sent back to the device. Unloaded unsubscribes and clears Volume.
 */
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Threading.Tasks;
using System.Windows.Input;


namespace Ixtelin.Welbevia.SubWooferVolumeViewModel
{
    public class SubWooferVolumeVM : ObservableObjectModel
    {
        private VolumeLevelModel volume;
        public VolumeLevelModel Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                OnPropertyChanged("Volume");
            }
        }

        DeviceInfo deviceInfo;
        private Profile currentProfile;
        public Profile CurrentProfile
        {
            get { return currentProfile; }
            set
            {
                currentProfile = value;
                OnPropertyChanged("CurrentProfile");
            }
        }

        private bool isDragStarted = false;
        private bool isCallBack = false;

        AudioSpeakerChannelsClient audioSpeakerChannelsClient;
        DeviceEventsClient deviceEventsClient;
        public ICommand VolumeChangedCommand { get; set; }
        public ICommand DragStartedCommand { get; set; }
        public ICommand DragCompletedCommand { get; set; }
        public ICommand VolumeStateChangedCommand { get; set; }
        public ICommand UnLoadedCommand { get; set; }

        public SubWooferVolumeVM()
        {
            OnLoad();
        }

        public async void OnLoad()
        {
            // Held true during setup so a VolumeChanged raised while commands are being bound does
            // not reach SetVolume.
            isDragStarted = true;
            InitializeCommands();
            audioSpeakerChannelsClient = new AudioSpeakerChannelsClient();
            deviceEventsClient = DeviceEventsClient.getInstance();
            deviceEventsClient.OnSpeakerChannelVolumeChanged += DeviceEventsClient_OnSpeakerChannelVolumeChanged;

            deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            isDragStarted = false;

            await LoadSpeakerVolume();
        }
        private void InitializeCommands()
        {
            VolumeChangedCommand = new RelayCommand(VolumeChanged);
            DragStartedCommand = new RelayCommand(DragStarted);
            DragCompletedCommand = new RelayCommand(DragCompleted);
            VolumeStateChangedCommand = new RelayCommand(VolumeStateChanged);
            UnLoadedCommand = new RelayCommand(Unloaded);
        }

        /// <summary>
        /// Null means no load has finished yet, and SetVolume refuses to write until the first load
        /// sets it to false.
        /// </summary>
        private bool? isLoading;
        private async Task LoadSpeakerVolume()
        {
            // Guards against overlapping loads, for example a device event arriving while the
            // initial load is still awaiting.
            if (isLoading == true)
                return;
            // If the request throws, this stays true, so later loads and writes are all skipped.
            isLoading = true;
            var result = await audioSpeakerChannelsClient.GetByDeviceHandle(deviceInfo.Handle);
            if (result != null)
            {
                // A fresh model replaces the old one on every load; if no "SubWoofer" channel is
                // listed, Level keeps its default.
                Volume = new VolumeLevelModel();
                var i = result.SpeakerChannelList.FindIndex(p => p.ID == "SubWoofer");
                if (i >= 0)
                {
                    Volume.Level = Convert.ToInt32(result.SpeakerChannelList[i].Value);
                }
            }
            isLoading = false;
        }
        private void VolumeChanged(object obj)
        {
            if (isDragStarted)
                return;
            SetVolume();
        }

        private void DragStarted(object obj)
        {
            isDragStarted = true;
        }
        private void DragCompleted(object obj)
        {
            isDragStarted = false;
            // While a device-event reload is running, the drag end sends nothing, so the level
            // being reloaded is not written back.
            if (!isCallBack)
                SetVolume();
        }

        private void VolumeStateChanged(object obj)
        {
            SetVolume();
        }

        private void SetVolume()
        {
            if (isLoading == null || isLoading == true || isCallBack || Volume == null)
                return;
            // Level is cast to uint, so in the default unchecked context a negative level wraps to
            // a large value.
            audioSpeakerChannelsClient.Set(deviceInfo.Handle, new Contract.Audio.SpeakerChannelsLib.SpeakerChannel() { ID = "SubWoofer", Value = (uint)Volume.Level });
        }
        private async void DeviceEventsClient_OnSpeakerChannelVolumeChanged(Device device, string id, int volume)
        {
            // Events before the first load or during a reload are dropped.
            if (Volume == null || isCallBack)
                return;
            isCallBack = true;
            await LoadSpeakerVolume();
            isCallBack = false;

        }
        private void Unloaded(object obj)
        {
            // The events client is a shared instance, so detaching here keeps it from calling into
            // this view model after unload.
            deviceEventsClient.OnSpeakerChannelVolumeChanged -= DeviceEventsClient_OnSpeakerChannelVolumeChanged;
            Volume = null;
        }
    }
}
