/*
 * Reads the current device's equalizer and speaker-mode state through two clients, shows it as an
 * enhancement choice (0, 1 or 2), a preset list and editable bands, and writes user changes back.
 * OnLoad wires the clients and device events, then LoadEqualizer fetches state and
 * LoadEnhancementAndEqualizer maps it onto SelectedEnhancement, EqualizerPresetList and
 * SelectedPreset. Property setters drive the write path: SelectedEnhancement runs
 * EnhancementChanged, and SelectedPreset runs SelectedPresetChanged, which calls LoadCustomBands
 * and SetEqualizer. The shared flags isLoading, isEnhancementChanged, isDragStarted and isCallBack
 * gate these re-entrant paths so that loads and event-driven refreshes do not write back.
 */
using Contract.Audio.DolbySpeakerLib;
using Contract.Audio.EqualizerLib;
using Contract.Common;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.ViewModelCommon;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Welbevia.AudioEnhancementVM
{
    /// <summary>
    /// Holds both the bound screen state and the `equalizer` contract object that SetEqualizer
    /// sends to the client.
    /// </summary>
    public class AudioEnhancementViewModel : ObservableObjectModel
    {
        #region Properties

        /// <summary>
        /// Upper-cased modes of every preset band the device reports, sorted, with CUSTOM moved to
        /// the end; enhancement 2 builds its choices from it.
        /// </summary>
        private ObservableCollection<string> completePresetList = new ObservableCollection<string>();
        public ObservableCollection<string> CompletePresetList
        {
            get
            { return completePresetList; }
            set
            { 
                completePresetList = value;
                OnPropertyChanged("CompletePresetList");
            }
        }


        /// <summary>
        /// Choices for the current enhancement: three fixed DOLBY* entries, every preset except
        /// DEFAULT, or empty. Several methods treat its last entry as the custom preset.
        /// </summary>
        private ObservableCollection<string> equalizerPresetList = new ObservableCollection<string>();
        public ObservableCollection<string> EqualizerPresetList
        {
            get
            { return equalizerPresetList; }
            set
            {
                equalizerPresetList = value;
                OnPropertyChanged("EqualizerPresetList");
            }
        }


        /// <summary>
        /// Indexes that match the switch in EnhancementChanged: 0 is DEFAULT, 1 the DOLBY* presets,
        /// 2 the other presets.
        /// </summary>
        private ObservableCollection<int> enhancementList = new ObservableCollection<int>();
        public ObservableCollection<int> EnhancementList
        {
            get { return enhancementList; }
            set
            {
                enhancementList = value;
                OnPropertyChanged("EnhancementList");
            }
        }


        /// <summary>
        /// Screen-side model whose SelectedPreset is the working selection; separate from the
        /// `equalizer` field that is read from and sent to the client.
        /// </summary>
        private Ixtelin.Welbevia.Model.EqualizerModel equalizerModel;
        public Ixtelin.Welbevia.Model.EqualizerModel Equalizer
        {
            get { return equalizerModel; }
            set
            {
                equalizerModel = value;
                OnPropertyChanged("Equalizer");
            }
        }


        /// <summary>
        /// Copies of the bands for the shown preset; SetEqualizer copies them back into
        /// equalizer.CustomBands when the last (custom) entry is selected.
        /// </summary>
        private ObservableCollection<Band> customBands = new ObservableCollection<Band>();
        public ObservableCollection<Band> CustomBands
        {
            get { return customBands; }
            set
            {
                customBands = value;
                OnPropertyChanged("CustomBands");

            }
        }


        private int selectedEnhancement;
        public int SelectedEnhancement
        {
            get
            {
                return selectedEnhancement;
            }
            set
            {
                // Setting the same value does nothing; on change EnhancementChanged runs before
                // bindings are notified.
                if (value != selectedEnhancement)
                {
                    selectedEnhancement = value;
                    EnhancementChanged();
                    OnPropertyChanged("SelectedEnhancement");
                }
            }
        }

        private string selectedPreset;
        public string SelectedPreset
        {
            get
            {
                return selectedPreset;
            }
            set
            {
                // Null is ignored, so the previous selection stays; an equal value skips
                // SelectedPresetChanged, which is why some callers invoke it directly.
                if (value != null && value != selectedPreset)
                {
                    selectedPreset = value;
                    SelectedPresetChanged();
                    OnPropertyChanged("SelectedPreset");
                }
            }
        }

        private bool isDolbyEnabled;
        public bool IsDolbyEnabled
        {
            get
            {
                return isDolbyEnabled;
            }
            set
            {
                isDolbyEnabled = value;
                OnPropertyChanged("IsDolbyEnabled");
            }
        }

        private bool isCustomBandsVisible;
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

        private string thxTooltip;
        public string THXToolTip
        {
            get
            {
                return thxTooltip;
            }
            set
            {
                thxTooltip = value;
                OnPropertyChanged("THXToolTip");
            }
        }

        private string dolbyTooltip;
        public string DolbyToolTip
        {
            get
            {
                return dolbyTooltip;
            }
            set
            {
                dolbyTooltip = value;
                OnPropertyChanged("DolbyToolTip");
            }
        }

        private string eqTooltip;
        public string EQToolTip
        {
            get
            {
                return eqTooltip;
            }
            set
            {
                eqTooltip = value;
                OnPropertyChanged("EQToolTip");
            }
        }

        #endregion

        #region Private List Members

        private Ixtelin.Welbevia.Common.DeviceInfo deviceInfo;
        private Equalizer equalizer;
        private EqualizerClient equalizerClient;
        private AudioDolbySpeakerClient dolbySpeakerClient;
        private DeviceEventsClient deviceEventsClient;
        /// <summary>
        /// Last preset chosen under enhancement 1, restored when the user switches back to it.
        /// </summary>
        private string selectedDolbyPreset;
        /// <summary>
        /// Last non-DEFAULT preset chosen under enhancement 2, restored when the user switches back
        /// to it.
        /// </summary>
        private string selectedAudioPreset;
        /// <summary>
        /// Null until the first LoadEqualizer finishes; SetEqualizer refuses to write while null or
        /// true.
        /// </summary>
        private bool? isLoading;
        /// <summary>
        /// True while EnhancementChanged runs, so the SelectedPreset set inside it does not trigger
        /// a second load and write.
        /// </summary>
        private bool isEnhancementChanged;
        /// <summary>
        /// True during a slider drag and during OnLoad setup; suppresses band reloads and writes.
        /// </summary>
        private bool isDragStarted;
        /// <summary>
        /// True while a device-event refresh runs, blocking EnhancementChanged,
        /// SelectedPresetChanged and SetEqualizer so the refresh does not echo back to the device.
        /// </summary>
        private bool isCallBack;
        private bool isDelayIntroduced;

        #endregion


        #region Public Methods

        /// <summary>
        /// OnLoad is async void, so the constructor returns before the first LoadEqualizer
        /// completes.
        /// </summary>
        public AudioEnhancementViewModel()
        {
            OnLoad();
        }

        /// <summary>
        /// Initialize Object and Load Values
        /// </summary>
        public async void OnLoad()
        {
            // Set during setup so that EQValueChanged and SelectedPresetChanged return early;
            // cleared before loading so the first SelectedPreset assignment can fill the bands.
            isDragStarted = true;
            equalizerClient = new EqualizerClient();
            dolbySpeakerClient = new AudioDolbySpeakerClient();
            deviceEventsClient = DeviceEventsClient.getInstance();
            // Handlers are attached to the shared events instance and run the refresh paths at the
            // end of the class.
            deviceEventsClient.OnDolbyStateChanged += DeviceEventsClient_OnDolbyStateChanged;
            deviceEventsClient.OnAudioEqualizerChanged += DeviceEventsClient_OnAudioEqualizerChanged;
            deviceInfo = ApplicationSetting.GetApplicationSettingInstance().CurrentDevice;
            InitializeCommands();
            Equalizer = new Ixtelin.Welbevia.Model.EqualizerModel();
            isDragStarted = false;
            LoadToolTips();
            // Guards against appending 0, 1, 2 again if OnLoad runs a second time.
            if (EnhancementList.Count == 0)
            {
                LoadEnhancementList();
            }
            await LoadEqualizer();
        }

        #endregion

        #region Register Commands

        /// <summary>
        /// Intialize Commands for XAML
        /// </summary>
        void InitializeCommands()
        {
            VolumeChangedCommand = new RelayCommand(new Action<object>(EQValueChanged));
            DragStartedCommand = new RelayCommand(new Action<object>(DragStarted));
            DragCompletedCommand = new RelayCommand(new Action<object>(DragCompleted));
            ResetCustomPresetsCommand = new RelayCommand(new Action<object>(ResetCustomPresets));
        }

        public ICommand EnhancementChangedCommand { get; set; }
        public ICommand SelectPresetChangedCommand { get; set; }
        public ICommand VolumeChangedCommand { get; set; }
        public ICommand DragStartedCommand { get; set; }
        public ICommand DragCompletedCommand { get; set; }
        public ICommand ResetCustomPresetsCommand { get; set; }
        #endregion

        #region Tooltips
        /// <summary>
        /// Load Tooltips
        /// </summary>
        private void LoadToolTips()
        {
            // A missing resource gives empty tooltip text rather than an exception.
            THXToolTip = Convert.ToString(Application.Current.TryFindResource(@"THXToolTip"));
            DolbyToolTip = Convert.ToString(Application.Current.TryFindResource(@"DolbyToolTip"));
            EQToolTip = Convert.ToString(Application.Current.TryFindResource(@"EqualizerHelpToolTip"));
        }
        #endregion

        /// <summary>
        /// Load Enhancement List
        /// </summary>
        private void LoadEnhancementList()
        {
            EnhancementList.Add(0);
            EnhancementList.Add(1);
            EnhancementList.Add(2);
            // -1 matches no case in EnhancementChanged, so nothing loads; LoadEqualizer later sets
            // 0, 1 or 2 from the device state.
            SelectedEnhancement = -1;
        }

        #region Async Methods

        /// <summary>
        /// Load Response
        /// </summary>
        private async Task LoadEqualizer()
        {
            // Overlapping loads return at once; isLoading is cleared in the finally block.
            if (isLoading.HasValue && isLoading.Value)
            {
                return;
            }
            isLoading = true;
            try
            {
                Equalizer equalizer = this.equalizer;
                // A null result keeps the previous this.equalizer, but selectedPreset stays null,
                // so LoadEnhancementAndEqualizer below changes nothing.
                equalizer = await equalizerClient.GetByDeviceHandle(deviceInfo.Handle);
                if (equalizer != null)
                {
                    this.equalizer = equalizer;
                }
                string selectedPreset = null;
                if (equalizer != null)
                {
                    CompletePresetList.Clear();
                    equalizer.PresetBands.ForEach(t =>
                    {
                        CompletePresetList.Add(t.Mode.ToUpper());
                    });
                    // CUSTOM is captured before sorting and moved to the end afterwards. Example:
                    // modes game, custom, default, music sort to CUSTOM, DEFAULT, GAME, MUSIC and
                    // end as DEFAULT, GAME, MUSIC, CUSTOM. This is why "last entry" means custom
                    // elsewhere.
                    string custom = CompletePresetList.FirstOrDefault(a => a.Equals(@"CUSTOM", StringComparison.CurrentCultureIgnoreCase));
                    // A new collection instance is assigned so the setter notifies bindings.
                    CompletePresetList = new ObservableCollection<string>(CompletePresetList.OrderBy(t => t));
                    if (custom != null)
                    {
                        CompletePresetList.Remove(custom);
                        CompletePresetList.Add(custom);
                    }
                    // The list entry matching the device's current mode, ignoring case; null if
                    // the mode is not among the presets.
                    selectedPreset = CompletePresetList.FirstOrDefault(t => t.ToString().Equals(equalizer.Mode, StringComparison.CurrentCultureIgnoreCase));
                }
                DolbySpeaker dolbySpeaker = await dolbySpeakerClient.GetByDeviceHandle(deviceInfo.Handle);
                IsDolbyEnabled = false;
                if (dolbySpeaker != null)
                {
                    //1 State
                    IsDolbyEnabled = dolbySpeaker.State == 1;
                }
                LoadEnhancementAndEqualizer(selectedPreset, IsDolbyEnabled);
            }
            catch (Exception)
            {
                // The read failed; the screen keeps its current values.
            }
            finally
            {
                // Must be reset even after a failed read, or SetEqualizer and later loads would
                // stay blocked.
                isLoading = false;
            }
        }

        /// <summary>
        /// Load Enhancement and Equalizer preset
        /// </summary>
        private void LoadEnhancementAndEqualizer(string selectedPreset, bool isDolbyEnabled)
        {
            // Null input (unknown mode) leaves the enhancement, list and selection unchanged.
            if (selectedPreset == null)
            {
                return;
            }
            List<string> presetList = new List<string>();
            if (isDolbyEnabled)
            {
                // Setting SelectedEnhancement here does not recurse, because EnhancementChanged
                // returns while isLoading or isEnhancementChanged is true.
                IsCustomBandsVisible = false;
                SelectedEnhancement = 1;
                presetList.Add(@"DOLBYGAME");
                presetList.Add(@"DOLBYMOVIE");
                presetList.Add(@"DOLBYMUSIC");
                EqualizerPresetList = new ObservableCollection<string>(presetList);
                if (selectedPreset != null)
                {
                    // EndsWith lets a plain mode match its prefixed entry. Example: "music" or
                    // "dolbymusic" both select "DOLBYMUSIC".
                    Equalizer.SelectedPreset = EqualizerPresetList.FirstOrDefault(t => t.EndsWith(selectedPreset, StringComparison.CurrentCultureIgnoreCase));
                }
                if (Equalizer.SelectedPreset == null)
                {
                    // With no match, index 1 selects DOLBYMOVIE.
                    Equalizer.SelectedPreset = EqualizerPresetList[1];
                }
                if (Equalizer.SelectedPreset != selectedDolbyPreset)
                {
                    selectedDolbyPreset = Equalizer.SelectedPreset;
                }
            }
            else if (!isDolbyEnabled && !selectedPreset.Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase))
            {
                // Any non-DEFAULT mode without the speaker state selects enhancement 2 and lists
                // every preset except DEFAULT, keeping CUSTOM last.
                SelectedEnhancement = 2;
                IsCustomBandsVisible = true;
                CompletePresetList.Where(t => !t.Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase)).ToList().ForEach(p => { presetList.Add(p); });
                EqualizerPresetList = new ObservableCollection<string>(presetList);
                if (selectedPreset != null)
                {
                    Equalizer.SelectedPreset = EqualizerPresetList.FirstOrDefault(t => t.Equals(selectedPreset, StringComparison.CurrentCultureIgnoreCase));
                }
                if (Equalizer.SelectedPreset == null)
                {
                    // With no match in the list, the selection falls back to the literal GAME.
                    Equalizer.SelectedPreset = @"GAME";
                }
                if (Equalizer.SelectedPreset != selectedAudioPreset)
                {
                    selectedAudioPreset = Equalizer.SelectedPreset;
                }
            }
            else if (!isDolbyEnabled && selectedPreset.Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase))
            {
                // Mode DEFAULT selects enhancement 0, with no preset choices and hidden bands.
                IsCustomBandsVisible = false;
                SelectedEnhancement = 0;
                EqualizerPresetList = new ObservableCollection<string>();
                if (selectedPreset != null)
                {
                    Equalizer.SelectedPreset = @"DEFAULT";
                }
            }
            // On the initial load this assignment fills CustomBands, because SelectedPresetChanged
            // does not check isLoading; its SetEqualizer call still returns while isLoading is
            // true.
            SelectedPreset = Equalizer.SelectedPreset;
        }


        #endregion

        #region Equalizer Events

        /// <summary>
        /// Load Bands Response
        /// </summary>
        private void LoadBands(List<Band> bands)
        {
            // An empty band list for the last (custom) entry falls back to the DEFAULT preset's
            // bands.
            if (bands.Count == 0 && Equalizer.SelectedPreset == EqualizerPresetList.LastOrDefault())
            {
                bands = equalizer.PresetBands.FirstOrDefault(t => t.Mode.Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase)).Bands;
            }
            CustomBands = new ObservableCollection<Band>();
            // New Band objects are copied, so slider edits do not touch the lists inside
            // `equalizer` until SetEqualizer copies them back.
            bands.ForEach(b => { CustomBands.Add(new Band { Decibel = b.Decibel, Frequency = b.Frequency }); });
        }

        /// <summary>
        /// Triggered When Equalizer Slider Value Changed
        /// </summary>
        /// <param name="obj">Event Arguments</param>
        private void EQValueChanged(object obj)
        {
            // Value changes during a drag are ignored; DragCompleted sends a single write at the
            // end.
            if (isDragStarted)
            {
                return;
            }
            SetEqualizer();
        }

        /// <summary>
        /// Set DragStarted Flag
        /// </summary>
        /// <param name="obj">Unused</param>
        private void DragStarted(object obj)
        {
            isDragStarted = true;
        }

        /// <summary>
        /// Finalize value after drag completes
        /// </summary>
        private void DragCompleted(object obj)
        {
            // A drag switches the selection to the last (custom) entry. The setter runs while
            // isDragStarted is still true, so SelectedPresetChanged does not reload the bands and
            // overwrite the dragged values; the flag is cleared before SetEqualizer because
            // SetEqualizer returns while it is set.
            Equalizer.SelectedPreset = EqualizerPresetList.LastOrDefault();
            SelectedPreset = Equalizer.SelectedPreset;
            isDragStarted = false;
            SetEqualizer();
        }

        /// <summary>
        /// Reset Presets to default
        /// </summary>
        private void ResetCustomPresets(object obj)
        {
            // Zeroes the stored custom bands, then reselects the last entry. If it is already
            // selected, the setter would ignore the equal value, so SelectedPresetChanged is
            // called directly; either way the bands reload from equalizer.CustomBands and are
            // written.
            equalizer.CustomBands.ForEach(t => { t.Decibel = 0; });
            if (SelectedPreset != EqualizerPresetList.LastOrDefault())
            {
                SelectedPreset = EqualizerPresetList.LastOrDefault();
            }
            else
            {
                SelectedPresetChanged();
            }
        }
        #endregion

        #region Enhancement Events

        /// <summary>
        /// Callback Function fired when enhancement changed.
        /// </summary>
        private void EnhancementChanged()
        {
            // Skipped during loads, device-event refreshes, its own nested calls, or before any
            // preset is known.
            if ((isLoading.HasValue && isLoading.Value) || isEnhancementChanged || Equalizer.SelectedPreset == null || isCallBack)
            {
                return;
            }
            // Blocks SelectedPresetChanged while LoadEnhancementAndEqualizer sets SelectedPreset.
            // The flag is cleared at the end and SelectedPresetChanged is called once explicitly,
            // so bands load and one write happens.
            isEnhancementChanged = true;
            IsCustomBandsVisible = false;
            string selectedPreset = Equalizer.SelectedPreset;
            switch (SelectedEnhancement)
            {
                //SELECTED ENHANCEMENT 0 => default
                case 0:
                    selectedPreset = @"DEFAULT";
                    IsDolbyEnabled = false;
                    LoadEnhancementAndEqualizer(selectedPreset, IsDolbyEnabled);
                    break;

                //SELECTED ENHANCEMENT 1 => dolby preset
                case 1:
                    if (selectedDolbyPreset != null)
                    {
                        selectedPreset = selectedDolbyPreset;
                    }
                    // The comparison removes lower-case "dolby" after lower-casing. Example:
                    // "DOLBYCUSTOM" becomes "custom", so "dolbymovie" is used instead.
                    if (selectedPreset.ToLower().Replace(@"dolby", @"").Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase)
                        || selectedPreset.ToLower().Replace(@"dolby", @"").Equals(@"CUSTOM", StringComparison.CurrentCultureIgnoreCase))
                    {
                        selectedPreset = @"dolbymovie";
                    }
                    else if (!selectedPreset.ToLower().StartsWith(@"dolby", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Example: "GAME" becomes "dolbyGAME", which the EndsWith match in
                        // LoadEnhancementAndEqualizer maps to "DOLBYGAME".
                        selectedPreset = selectedPreset.Insert(0, @"dolby");
                    }
                    IsDolbyEnabled = true;
                    LoadEnhancementAndEqualizer(selectedPreset, IsDolbyEnabled);
                    break;

                //SELECTED ENHANCEMENT 2 => other(audio) preset
                case 2:
                    if (selectedAudioPreset != null)
                    {
                        selectedPreset = selectedAudioPreset;
                    }
                    // Example: "DOLBYMOVIE" becomes "movie", and "DEFAULT" becomes "game". The
                    // lower-case result still matches, because LoadEnhancementAndEqualizer
                    // compares ignoring case.
                    if (selectedPreset.ToLower().Replace(@"dolby", @"").Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        selectedPreset = @"game";
                    }
                    else
                    {
                        selectedPreset = selectedPreset.ToLower().Replace(@"dolby", @"");
                    }
                    IsDolbyEnabled = false;
                    LoadEnhancementAndEqualizer(selectedPreset, IsDolbyEnabled);
                    break;
            }
            isEnhancementChanged = false;
            SelectedPresetChanged();
        }

        /// <summary>
        /// Callback Function fired when selected preset changed.
        /// </summary>
        private void SelectedPresetChanged()
        {
            if (SelectedPreset == null || isDragStarted || isEnhancementChanged || isCallBack)
            {
                return;
            }
            // Records the choice under the active enhancement. DEFAULT is never stored as the
            // audio preset, so switching to enhancement 2 does not restore it.
            Equalizer.SelectedPreset = SelectedPreset;
            if (IsDolbyEnabled)
            {
                selectedDolbyPreset = SelectedPreset;
            }
            else if (!SelectedPreset.Equals(@"DEFAULT", StringComparison.CurrentCultureIgnoreCase))
            {
                selectedAudioPreset = SelectedPreset;
            }
            // Bands are loaded before the write, so SetEqualizer sees the bands of the newly
            // chosen preset.
            LoadCustomBands();
            SetEqualizer();
        }

        /// <summary>
        /// Load custom bands
        /// </summary>
        private void LoadCustomBands()
        {
            // Only enhancement 2 shows bands; in the other enhancements CustomBands keeps its
            // previous content.
            if (IsCustomBandsVisible)
            {
                if (Equalizer.SelectedPreset == EqualizerPresetList.LastOrDefault())
                {
                    LoadBands(equalizer.CustomBands);
                }
                else
                {
                    // Bands of the preset whose mode matches the selection, ignoring case.
                    LoadBands(equalizer.PresetBands.FirstOrDefault(t => t.Mode.ToString().Equals(Equalizer.SelectedPreset, StringComparison.CurrentCultureIgnoreCase)).Bands);
                }
            }
        }

        /// <summary>
        /// Function to Set Equalizer preset
        /// </summary>
        private void SetEqualizer()
        {
            // No write before the first load finishes, during a load, drag or device-event
            // refresh, or without a selection.
            if (!isLoading.HasValue || isLoading.Value || isDragStarted || isCallBack || Equalizer.SelectedPreset == null)
            {
                return;
            }
            if (Equalizer.SelectedPreset != null)
            {
                // The device mode is stored lower-case without the prefix, e.g. "DOLBYMUSIC"
                // becomes "music"; the speaker state is sent separately through State.
                equalizer.Mode = Equalizer.SelectedPreset.ToString().ToLower().Replace(@"dolby", @"");
            }
            // Edited bands are copied back only for the last (custom) entry with bands shown;
            // other presets send the stored custom bands unchanged.
            if (Equalizer.SelectedPreset == EqualizerPresetList.LastOrDefault() && IsCustomBandsVisible)
            {
                equalizer.CustomBands = new List<Band>();
                CustomBands.ToList().ForEach(t =>
                {
                    equalizer.CustomBands.Add(new Band { Decibel = t.Decibel, Frequency = t.Frequency });
                });
            }
            // Both objects are built for the current device from settings, and the speaker state
            // is sent before the equalizer.
            Device device = UtilityFunctions.ConvertDevice(ApplicationSetting.GetApplicationSettingInstance().CurrentDevice);
            DolbySpeaker dolbySpeaker = new DolbySpeaker { Device = device };
            dolbySpeaker.State = (uint)(IsDolbyEnabled ? 1 : 0);
            dolbySpeakerClient.Set(dolbySpeaker);
            equalizer.Device = device;
            equalizerClient.Set(equalizer);
        }

        #endregion

        #region DeviceEvents

        private void DeviceEventsClient_OnAudioEqualizerChanged(Device device)
        {
            // Marshals onto the UI thread. Invoke returns at the lambda's first await, but
            // isCallBack stays set until the reload and LoadCustomBands finish.
            Application.Current.Dispatcher.Invoke(new Action(async () =>
            {
                if (isCallBack || (isLoading.HasValue && isLoading.Value))
                {
                    return;
                }
                isCallBack = true;
                if (!isDelayIntroduced)
                {
                    // Pauses 300 ms on the dispatcher thread before re-reading. isDelayIntroduced
                    // is reset at the end, so every later event pauses again.
                    System.Threading.Thread.Sleep(300);
                    isDelayIntroduced = true;
                }
                await LoadEqualizer();
                // Needed explicitly because isCallBack makes SelectedPresetChanged return, so the
                // reload alone would not refresh CustomBands.
                LoadCustomBands();
                isCallBack = false;
                isDelayIntroduced = false;
            }));
        }

        private void DeviceEventsClient_OnDolbyStateChanged(Device device, bool state)
        {
            Application.Current.Dispatcher.Invoke(new Action(async () =>
            {
                // Events that report the state already shown are ignored.
                if (isCallBack || (isLoading.HasValue && isLoading.Value) || IsDolbyEnabled == state)
                {
                    return;
                }
                isCallBack = true;
                // Set before the reload; LoadEqualizer then overwrites it with the state read from
                // the device.
                IsDolbyEnabled = state;
                if (!isDelayIntroduced)
                {
                    System.Threading.Thread.Sleep(300);
                    isDelayIntroduced = true;
                }
                await LoadEqualizer();
                LoadCustomBands();
                isCallBack = false;
                isDelayIntroduced = false;
            }));
        }
        #endregion
    }
}
