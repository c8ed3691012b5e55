/*
 * View model for an equalizer control. It fetches the current device's equalizer from
 * EqualizerClient and fills a preset list with the upper-cased preset modes, adding "CUSTOM" when
 * custom bands are visible. Changes go back to the client through SetEqualizer. UI events arrive
 * through four relay commands: choosing a preset copies that preset's bands into CustomBands,
 * while slider changes are held back during a drag and sent when the drag completes. Two fields
 * act as gates: SetEqualizer sends nothing until a load has finished, and nothing while
 * isDragStarted is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Contract.Audio.EqualizerLib;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.ViewModelCommon;

namespace Ixtelin.Welbevia.EqualizerControlViewModel
{
    public class EqualizerControlVM : ObservableObjectModel
    {
        private ObservableCollection<string> equalizerPresetList = new ObservableCollection<string>();

        public ObservableCollection<string> EqualizerPresetList
        {
            get { return equalizerPresetList; }
            set
            {
                equalizerPresetList = value;
                OnPropertyChanged(nameof(EqualizerPresetList));
            }
        }

        private DeviceInfo deviceInfo;
        private EqualizerModel equalizerModel;

        public EqualizerModel Equalizer
        {
            get
            {
                return equalizerModel;
            }
            set
            {
                equalizerModel = value;
                OnPropertyChanged(nameof(Equalizer));
            }
        }

        // keeps current equalizer object
        private Equalizer equalizer;

        EqualizerClient equalizerClient;

        bool isCustomBandsVisible;
        public bool IsCustomBandsVisible
        {
            get
            {
                return isCustomBandsVisible;
            }
            set
            {
                isCustomBandsVisible = value;
                OnPropertyChanged("IsCustomBandsVisible");
            }
        }

        /// <summary>
        /// Set while a slider drag is in progress. VolumeChanged, SelectedPresetChanged and
        /// SetEqualizer all return early while it is true.
        /// </summary>
        bool isDragStarted;

        ObservableCollection<Band> customBands = new ObservableCollection<Band>();
        public ObservableCollection<Band> CustomBands
        {
            get
            {
                return customBands;
            }
            set
            {
                customBands = value;
                OnPropertyChanged("CustomBands");
            }
        }

        public ICommand SelectPresetChangedCommand { get; set; }
        public ICommand VolumeChangedCommand { get; set; }
        public ICommand DragStartedCommand { get; set; }
        public ICommand DragCompletedCommand { get; set; }

        /// <summary>
        /// Has three states: null means no load has run yet, true means a load is running, and
        /// false means a load has finished. SetEqualizer sends only when it is false.
        /// </summary>
        private bool? isLoading = null;

        public EqualizerControlVM()
        {
            OnLoad();
        }

        /// <summary>
        /// Because this method is async void, the constructor returns before the equalizer has been
        /// fetched.
        /// </summary>
        public async void OnLoad()
        {
            // The flag is held true while the model is replaced, so VolumeChanged or
            // SelectedPresetChanged calls in this window return without sending.
            this.isDragStarted = true;
            equalizerClient = new EqualizerClient();
            deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            InitializeCommands();

            Equalizer = new EqualizerModel();
            this.isDragStarted = false;

            await LoadEqualizer();
        }

        private void InitializeCommands()
        {
            SelectPresetChangedCommand = new RelayCommand(SelectedPresetChanged);
            VolumeChangedCommand = new RelayCommand(VolumeChanged);
            DragStartedCommand = new RelayCommand(DragStarted);
            DragCompletedCommand = new RelayCommand(DragCompleted);
        }

        private async Task LoadEqualizer()
        {
            // A call made while another load is running returns at once. A null value, meaning the
            // first run, proceeds.
            if (isLoading != null && isLoading.Value) return;
            isLoading = true;
            equalizer = await equalizerClient.GetByDeviceHandle(deviceInfo.Handle);
            if (equalizer != null)
            {
                EqualizerPresetList.Clear();
                // Entries are stored in upper case, so later matches against equalizer.Mode ignore
                // case.
                equalizer.PresetBands.ForEach(t => EqualizerPresetList.Add(t.Mode.ToUpper()));
                if (IsCustomBandsVisible)
                {
                    // "CUSTOM" is appended last, because the rest of the class recognises the
                    // custom entry by its position through Last() rather than by its text.
                    EqualizerPresetList.Add("CUSTOM");
                }
                // Selects the entry whose text equals equalizer.Mode ignoring case, so mode "rock"
                // selects "ROCK". The selection becomes null if nothing matches.
                Equalizer.SelectedPreset = EqualizerPresetList.FirstOrDefault(t => { return t.ToString().Equals(equalizer.Mode, StringComparison.CurrentCultureIgnoreCase); });
            }
            // This line is reached even when the fetch returns null. Loading is then marked
            // finished, so SetEqualizer can proceed.
            isLoading = false;
        }

        private void LoadBands(List<Band> bands)
        {
            CustomBands.Clear();
            // Each band is copied into a new instance, so edits made through CustomBands do not
            // touch the source list.
            bands.ForEach(b => CustomBands.Add(new Band
            {
                Decibel = b.Decibel,
                Frequency = b.Frequency
            }));
        }

        private void VolumeChanged(object obj)
        {
            // Slider movements during a drag are ignored. The final values are sent once, by
            // DragCompleted.
            if (isDragStarted) return;
            SetEqualizer();
        }

        private void DragStarted(object obj)
        {
            isDragStarted = true;
        }

        private void DragCompleted(object obj)
        {
            // While custom bands are visible, a drag switches the selection to the last entry of
            // the list. Last() throws on an empty list.
            if (IsCustomBandsVisible)
                Equalizer.SelectedPreset = EqualizerPresetList.Last();
            // The flag is cleared before SetEqualizer runs, because SetEqualizer returns early
            // while a drag is flagged.
            isDragStarted = false;
            SetEqualizer();
        }

        private void SelectedPresetChanged(object obj)
        {
            // A null selection or an active drag leaves the displayed bands unchanged.
            if (Equalizer.SelectedPreset == null || isDragStarted)
                return;

            // Custom
            if (Equalizer.SelectedPreset == EqualizerPresetList.Last() && IsCustomBandsVisible)
            {
                LoadBands(equalizer.CustomBands);
            }
            else
            {
                // Finds the preset whose Mode equals the selected text ignoring case, so "ROCK"
                // matches "rock", and shows a copy of its bands.
                LoadBands(equalizer.PresetBands.FirstOrDefault(t => { return t.Mode.ToString().Equals(Equalizer.SelectedPreset, StringComparison.CurrentCultureIgnoreCase); }).Bands);
            }
            SetEqualizer();
        }

        private void SetEqualizer()
        {
            // Nothing is sent before the first load completes, while a load is running, or during
            // a drag.
            if (isLoading == null || isLoading.Value || isDragStarted) return;
            if (Equalizer.SelectedPreset != null)
                equalizer.Mode = Equalizer.SelectedPreset.ToString().ToLower();
            // Set the value for custom after preset is set.
            if (Equalizer.SelectedPreset == EqualizerPresetList.Last() && IsCustomBandsVisible)
            {
                // Rebuilt from the displayed bands only when the custom entry is selected.
                // Otherwise equalizer.CustomBands keeps its previous contents.
                equalizer.CustomBands = new List<Band>();
                CustomBands.ToList().ForEach(t =>
                {
                    equalizer.CustomBands.Add(new Band
                    {
                        Decibel = t.Decibel,
                        Frequency = t.Frequency
                    });
                });
            }

            // The profile and device are read again from application settings on every send.
            equalizer.Profile = ApplicationSetting._instance.ActiveProfile;
            equalizer.Device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);

            // Sends the whole object at once: mode, custom bands, profile and device.
            equalizerClient.Set(equalizer);
        }
    }
}
